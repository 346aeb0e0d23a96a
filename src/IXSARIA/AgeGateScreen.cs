using Framework.UI;

namespace IXSARIA
{
	/// <summary>
	/// Age gate shown on the first boot; the chapter selection waits for it to close before giving
	/// the pending rewards.
	/// </summary>
	public class AgeGateScreen : View
	{
		public void OnConfirm()
		{
			UIManager.CloseView(this);
		}
	}
}
