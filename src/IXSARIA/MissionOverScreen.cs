using Framework;
using Framework.UI;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// Shown at the end of a run with whether the mission is complete; continue raises OnSkip and
	/// closes it.
	/// </summary>
	public class MissionOverScreen : View
	{
		public event GenericEventHandler OnSkip;

		[SerializeField]
		private GameObject completePanel = null;
		[SerializeField]
		private GameObject failedPanel = null;

		public override void Init(IViewInfo viewInfo)
		{
			base.Init(viewInfo);

			bool isComplete = (viewInfo as MissionOverInfo).IsComplete;
			completePanel.SetActive(isComplete);
			failedPanel.SetActive(!isComplete);
		}

		public void SkipPressed()
		{
			UIManager.CloseView(this);
			if (OnSkip != null)
			{
				OnSkip();
			}
		}
	}
}
