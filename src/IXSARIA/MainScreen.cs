using Framework.UI;

namespace IXSARIA
{
	/// <summary>
	/// The menu section the main screen last went to.
	/// </summary>
	public enum MainMenuState
	{
		MISSIONS,
		BIOS,
		NEWS,
		COMICS
	}

	/// <summary>
	/// Menu bar kept on the Prompt layer over the menu screens: it goes to the missions, news and
	/// comics sections and opens the challenges and the settings. State tells the section being
	/// gone to, which the leaving screen's outro reads.
	/// </summary>
	public class MainScreen : View
	{
		private static MainScreen instance;

		private MainMenuState state = MainMenuState.MISSIONS;

		public static MainScreen Instance
		{
			get { return instance; }
		}

		public MainMenuState State
		{
			get { return state; }
		}

		public void Awake()
		{
			instance = this;
		}

		public override void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
			base.OnDestroy();
		}

		public void OnMissions()
		{
			GoTo(MainMenuState.MISSIONS, typeof(ChapterSelectionScreen));
		}

		public void OnNews()
		{
			GoTo(MainMenuState.NEWS, typeof(NewsScreen));
		}

		public void OnComics()
		{
			GoTo(MainMenuState.COMICS, typeof(ComicsScreen));
		}

		/// <summary>
		/// Opens the challenges, or closes them when they are open.
		/// </summary>
		public void OnChallenges()
		{
			if (UIManager.GetInstance<ChallengesScreen>() != null)
			{
				UIManager.CloseAllViewOfType<ChallengesScreen>();
				return;
			}

			UIManager.ShowView<ChallengesScreen>(ViewLayers.Prompt);
		}

		public void OnSettings()
		{
			UIManager.ShowView<SettingScreen>(ViewLayers.Prompt);
		}

		private void GoTo(MainMenuState newState, System.Type screen)
		{
			// The section already shown is not loaded again.
			if (UIManager.GetInstance(screen) != null)
			{
				return;
			}

			state = newState;
			LoadingScreen.TransitionTo(screen, ViewLayers.Main);
		}
	}
}
