using Framework;
using Framework.Core;
using Framework.UI;
using TMPro;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// Pause prompt of a run, shown with the mission's MissionResultInfo. Resume (also the back
	/// button), retry and quit each report to the HUD with this screen as sender, then close it.
	/// Retry and quit leave the run, so they give time back its normal scale first; resume leaves
	/// it to the HUD's countdown.
	/// </summary>
	public class PauseScreen : View
	{
		public event SenderEventHandler OnResume;
		public event SenderEventHandler OnRetry;
		public event SenderEventHandler OnQuit;

		[SerializeField]
		private TextMeshProUGUI objectiveText = null;

		public override void Init(IViewInfo viewInfo)
		{
			base.Init(viewInfo);

			MissionResultInfo info = viewInfo as MissionResultInfo;
			if (objectiveText != null && info != null)
			{
				objectiveText.text = info.Mission.Description;
			}
		}

		public override void Start()
		{
			base.Start();
			GameManager.Instance.AndroidBackButtonPressed += ResumePressed;
		}

		public override void OnDestroy()
		{
			GameManager.Instance.AndroidBackButtonPressed -= ResumePressed;
			base.OnDestroy();
		}

		public void ResumePressed()
		{
			Close(OnResume);
		}

		public void RetryPressed()
		{
			TimeManager.SetTarget(1f, 0f);
			Close(OnRetry);
		}

		public void QuitPressed()
		{
			TimeManager.SetTarget(1f, 0f);
			Close(OnQuit);
		}

		private void Close(SenderEventHandler choice)
		{
			GameManager.Instance.AndroidBackButtonPressed -= ResumePressed;
			UIManager.CloseView(this);
			if (choice != null)
			{
				choice(this);
			}
		}
	}
}
