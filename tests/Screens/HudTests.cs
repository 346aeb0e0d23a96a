/*
 * Drives the in-game HUD and the screens after it, by taps in the booted game. StartMission opens
 * the team screen for a mission and taps Start, then waits for the objective intro. PlayIntro
 * dismisses the objective and waits out the countdown. Each test then taps HUD buttons and waits
 * for the next screen. The constructor and Dispose both reset the screens. Dispose also restores
 * TimeManager's target, loads EmptyScene and steps two frames, so no run carries into the next
 * test.
 */
using Framework.UI;
using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.Screens.ScreenDriver;

namespace Game.Tests.Screens
{
	[Collection(BootedGame.Name)]
	public class HudTests : System.IDisposable
	{
		private readonly BootedGame game;

		public HudTests(BootedGame game)
		{
			this.game = game;
			Reset(game);
		}

		public void Dispose()
		{
			Reset(game);
			Framework.Core.TimeManager.SetTarget(1f, 0f);
			SceneManager.LoadScene("EmptyScene");
			game.Frames(2);
		}

		/// <summary>Starts a mission of the chapters after the tutorial from the team screen's start button.</summary>
		private T StartMission<T>(string mission = "Level/Missions/Travel") where T : IngameHudScreen
		{
			// The chapter is taken from the mission so the two agree before the team screen reads
			// them.
			GameManager.Instance.CurrentMission = Resources.Load<Mission>(mission);
			GameManager.Instance.CurrentChapter = GameManager.Instance.CurrentMission.Chapter;
			Show<TeamSelectionScreen>(game, ViewLayers.Main);
			Tap("StartButton");
			T hud = WaitFor<T>(game);
			Assert.True(game.FramesUntil(() => hud.missionObjectiveAnimator.gameObject.activeSelf, 600), "no objective intro");
			return hud;
		}

		/// <summary>Taps the objective away and waits out the 3-2-1 countdown.</summary>
		private void PlayIntro(IngameHudScreen hud)
		{
			GameObject prompt = hud.transform.Find("TapToContinue/TapPrompt").gameObject;
			Assert.True(game.FramesUntil(() => prompt.activeSelf, 120), "the objective never asked for a tap");
			Tap("TapToContinue");
			// The runner already runs when the countdown shows 3. The pause button only becomes
			// interactable once the countdown ends, within 200 frames.
			Assert.True(Runner.Instance.IsRunning);
			Assert.Equal("3", hud.transform.Find("Countdowns/IntroCountdown/Number").GetComponent<TMPro.TextMeshProUGUI>().text);
			Assert.True(game.FramesUntil(() => hud.transform.Find("Top/Pause").GetComponent<UButton>().interactable, 200), "the countdown never ended");
		}

		[Fact]
		public void Hud_ObjectiveCountdownThenPauseAndResume()
		{
			IngameHudScreen hud = StartMission<IngameHudScreen>();
			PlayIntro(hud);

			Tap("Pause");
			WaitFor<PauseScreen>(game);
			Assert.True(GameManager.Instance.IsPaused);
			Tap("Resume");
			Assert.True(game.FramesUntil(() => !GameManager.Instance.IsPaused, 200));
			Assert.True(Runner.Instance.IsRunning);
		}

		/// <summary>Pause, then Retry or Quit: time runs again, and Retry starts the same mission again from the team screen, Quit goes back to the chapters.</summary>
		[Theory]
		[InlineData("PauseRetry")]
		[InlineData("PauseQuit")]
		public void Hud_PauseThenRetryOrQuitLeavesTheRun_AndANewRunStarts(string choice)
		{
			IngameHudScreen hud = StartMission<IngameHudScreen>();
			PlayIntro(hud);
			Mission mission = GameManager.Instance.CurrentMission;

			Tap("Pause");
			WaitFor<PauseScreen>(game);
			Tap(choice);
			// Either choice sets Time.timeScale back to 1 within the tap itself.
			Assert.Equal(1f, Time.timeScale);
			if (choice == "PauseQuit")
			{
				WaitFor<ChapterSelectionScreen>(game);
				return;
			}
			WaitFor<TeamSelectionScreen>(game);
			// Retry keeps the same mission. The new run must get 30 units past its start within
			// 300 frames, showing that it is not frozen.
			Assert.Same(mission, GameManager.Instance.CurrentMission);
			Tap("StartButton");
			hud = WaitFor<IngameHudScreen>(game);
			Assert.True(game.FramesUntil(() => hud.missionObjectiveAnimator.gameObject.activeSelf, 600), "no objective intro");
			PlayIntro(hud);
			float start = Runner.Instance.transform.position.z;
			Assert.True(game.FramesUntil(() => Runner.Instance.transform.position.z > start + 30, 300), "the new run did not go on");
		}

		[Fact]
		public void Hud_ThePowerButtonDoesNothingBeforeTheGaugeIsFull_AndASideButtonSwapsTheHero()
		{
			IngameHudScreen hud = StartMission<IngameHudScreen>();
			PlayIntro(hud);
			Hero first = Runner.Instance.CurrentHero;
			Hero left = GameManager.Instance.Team[1];

			// The left button makes Team[1] current, and the button then shows the hero who was
			// swapped out.
			Tap("LeftHeroButton");
			Assert.Same(left, Runner.Instance.CurrentHero);
			Assert.Same(first, hud.transform.Find("Left/LeftHeroButton").GetComponent<HeroButton>().DisplayedHero);

			// The gauge the run started with is not full: the button does nothing (a full one: HeroTests).
			Assert.True(GameManager.Instance.CurrentPower < GameManager.Instance.MaxPower);
			Tap("HeroPower");
			// The left hero's power never enters use.
			Assert.False(left.CurrentPower.IsInUse);
		}

		/// <summary>A power used while the side buttons wait out a swap: they come back at the power's end, and the next swap hides them again.</summary>
		[Fact]
		public void Hud_APowerUsedRightAfterASwap_LeavesTheNextSwapHidingTheSideButtons()
		{
			IngameHudScreen hud = StartMission<IngameHudScreen>();
			PlayIntro(hud);
			GameManager gm = GameManager.Instance;
			Animator side = hud.transform.Find("Left").GetComponent<Animator>();
			// Up to ten times, a power cell is placed two cells ahead and played for 8 frames,
			// stopping once the gauge is full. A predicate that never holds makes PlayUntil play
			// its whole frame limit.
			for (int i = 0; i < 10 && gm.CurrentPower < gm.MaxPower; i++)
			{
				Run.RunDriver.PlaceAhead<PowerCell>("Run/Items/PowerCell", 2);
				Run.RunDriver.PlayUntil(game, () => false, 8);
			}

			Tap("LeftHeroButton");
			// The swap puts the side panel into Hide. A power used at that moment must still let
			// it return to Show within 400 frames, and the next swap hides it again.
			Assert.True(side.GetCurrentAnimatorStateInfo(0).IsName("Hide"));
			Tap("HeroPower");
			Assert.True(gm.CurrentPower < gm.MaxPower, "the power was not used");
			Assert.True(Run.RunDriver.PlayUntil(game, () => side.GetCurrentAnimatorStateInfo(0).IsName("Show"), 400), "the side buttons never came back");
			Tap("LeftHeroButton");
			Assert.True(side.GetCurrentAnimatorStateInfo(0).IsName("Hide"));
		}

		[Fact]
		public void Hud_AFinishedMissionEndsOnTheResults()
		{
			IngameHudScreen hud = StartMission<IngameHudScreen>();
			PlayIntro(hud);

			// Forcing completion skips play. The over screen's Complete panel, the challenges
			// recap and the results then follow in that order.
			IngameHudScreen.ForceMissionComplete();
			MissionOverScreen over = WaitFor<MissionOverScreen>(game);
			Assert.True(over.transform.Find("Complete").gameObject.activeSelf);
			Tap("Continue");
			// The recap shows Challenge1 only if challenges are active, so that is checked first.
			Assert.NotEmpty(ChallengeManager.Instance.CurrentActiveChallenges);
			ChallengesRecapScreen recap = WaitFor<ChallengesRecapScreen>(game);
			Assert.True(recap.transform.Find("Challenge1").gameObject.activeSelf);
			Tap("RecapContinue");
			WaitFor<MissionResultScreen>(game);
		}

		[Fact]
		public void Hud_ALostBossMissionShowsTheNewspaperThenTheResults()
		{
			// The boss of the chapter made after the tutorial's, which no play has won.
			Chapter chapter = UserManager.Instance.GetChapterAtIndex(UserManager.Instance.GeneratedChapter);
			Mission boss = chapter.Missions.Find(m => m.Mission_Type == Mission.MissionType.Boss);
			GameManager.Instance.CurrentChapter = chapter;
			GameManager.Instance.CurrentMission = boss;

			// Failing the boss mission shows the newspaper with its failure headline before the
			// results, and the newspaper closes afterwards.
			GameManager.Instance.MissionFailed();
			NewspaperScreen newspaper = WaitFor<NewspaperScreen>(game);
			Assert.Equal("The villain got away!", newspaper.transform.Find("NewspaperTitle").GetComponent<TMPro.TextMeshProUGUI>().text);
			Tap("NewspaperClose");

			WaitFor<MissionResultScreen>(game);
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<NewspaperScreen>() == null));
		}

		[Fact]
		public void NavigationTutorial_StepsThroughItsPages_AndIsSavedAsShown()
		{
			FtueNavScreen nav = Show<FtueNavScreen>(game, ViewLayers.Prompt);
			// On each of three pages, the first tap shows NavAnimN and, 35 frames later, a second
			// tap hides it.
			for (int page = 1; page <= 3; page++)
			{
				GameObject anim = nav.transform.Find("NavAnims/NavAnim" + page).gameObject;
				Tap("NavTapToContinue");
				Assert.True(anim.activeSelf);
				game.Frames(35);
				Tap("NavTapToContinue");
				Assert.False(anim.activeSelf);
			}

			// After the last page the screen closes, and the shown flag is stored both on
			// FtueManager and in the active profile.
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<FtueNavScreen>() == null));
			Assert.True(FtueManager.Instance.IsNavTutoShowed);
			Assert.True(Framework.Core.Preference.ActiveProfile.GetValue<bool>("isNavTutoShowed"));
		}
	}
}
