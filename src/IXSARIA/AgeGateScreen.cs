using Framework.UI;

namespace IXSARIA
{
	/// <summary>
	/// Age gate shown on the first boot; the answer is saved, so it is not asked again. The chapter
	/// selection waits for it to close before giving the pending rewards.
	/// </summary>
	public class AgeGateScreen : View
	{
		public void OnConfirm()
		{
			UserManager.Instance.AgeGatePassed = true;
			UIManager.CloseView(this);
		}
	}
}
