using Framework.UI;

namespace IXSARIA
{
	/// <summary>
	/// Settings on the Prompt layer: opens the credits and the rating prompt. lockBackButton keeps
	/// the back button from closing it while the credits open over it.
	/// </summary>
	public class SettingScreen : View
	{
		private static SettingScreen instance;

		public bool lockBackButton = false;

		public static SettingScreen Instance
		{
			get { return instance; }
		}

		public void Awake()
		{
			instance = this;
		}

		public override void Start()
		{
			base.Start();
			GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;
		}

		public override void OnDestroy()
		{
			GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;
			if (instance == this)
			{
				instance = null;
			}
			base.OnDestroy();
		}

		private void OnAndroidBackButtonPressed()
		{
			if (!lockBackButton && UIManager.GetInstance<CreditsScreen>() == null)
			{
				OnClose();
			}
		}

		public void OnCredits()
		{
			lockBackButton = true;
			UIManager.ShowView<CreditsScreen>(ViewLayers.Prompt);
		}

		public void OnRateApp()
		{
			RateAppScreen.Pop();
		}

		public void OnClose()
		{
			UIManager.CloseView(this);
		}
	}
}
