using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Framework.UI;
using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.Start
{
	/// <summary>
	/// Plays the shared booted game through its tutorial as a player does: it looks at the views on screen and taps
	/// what they offer (the tutorial's hand, the team's start, the results' Play ...), and in a run it uses the
	/// ability when the mission asks for targets. It plays once per test run, from the booted game's fresh save,
	/// until the tutorial is done and the chapters are back; each won mission is noted with what its result saved.
	/// </summary>
	internal static class TutorialPlayer
	{
		/// <summary>A mission won in the tutorial: its chapter, the step after it and whether the save holds the win.</summary>
		public struct Win
		{
			public Mission Mission;
			public int Chapter;
			public EFtueStep StepAfter;
			public bool Saved;
		}

		public static readonly List<Win> Wins = new List<Win>();

		private static readonly string[] ChapterButtons = { "JokerChapterButton", "LexChapterButton", "DarkseidChapterButton" };

		/// <summary>Plays the tutorial unless it is done already; then the chapter screen is up.</summary>
		public static void PlayOnce(BootedGame game)
		{
			Assert.True(game.FramesUntil(() => FtueManager.Instance != null && UserManager.Instance != null), "the game never booted");
			if (FtueManager.Instance.CurrentStep == EFtueStep.DONE)
				return;
			Assert.True(game.FramesUntil(() => !Shown<SplashScreen>() && !Shown<LoadingScreen>() && !UIManager.Transitioning, 2000), "the boot never ended");
			if (!Shown<ChapterSelectionScreen>())
			{
				// Another test left a run or other views: back to the chapters as the game's Quit buttons go.
				if (Runner.Instance != null)
					GameManager.Instance.StopGame();
				game.CloseAll<IView>();
				LoadingScreen.TransitionTo("EmptyScene", typeof(ChapterSelectionScreen), ViewLayers.Main);
			}
			for (int i = 0; i < 3000 && !Done(); i++)
			{
				Act(game);
			}
			Assert.True(Done(), "the tutorial did not end; views: " + string.Join(", ", System.Array.ConvertAll(UIManager.GetInstances<IView>(), v => v.GetType().Name)));
		}

		private static bool Done()
		{
			return FtueManager.Instance.CurrentStep == EFtueStep.DONE && Shown<ChapterSelectionScreen>() && !Shown<BlindBag>() && !Shown<LevelUpScreen>();
		}

		private static bool Shown<T>() where T : class, IView
		{
			return UIManager.GetInstance<T>() != null;
		}

		/// <summary>One look at the screen and what a player does about it.</summary>
		private static void Act(BootedGame game)
		{
			if (UIManager.Transitioning)
				game.Frames(10);
			else if (Shown<BlindBag>())
				TapOrWait(game, "Tap", 40);
			else if (Shown<LevelUpScreen>())
				TapOrWait(game, "Claim", 60);
			else if (Shown<AgeGateScreen>())
				TapOrWait(game, "AgeGateConfirm", 30);
			else if (Shown<FtueNavScreen>())
				TapOrWait(game, "NavTapToContinue", 35);
			else if (Shown<HeroSelectionScreen>())
				TapOrWait(game, "ConfirmTeam", 60);
			else if (Shown<FtueScreen>())
				TapOrWait(game, EngineLoop.Click("InfoTap") ? null : "Hitbox", 60);
			else if (Shown<HeroCustomizationScreen>())
				TapOrWait(game, "HeroesBack", 60);
			else if (Shown<MissionOverScreen>())
				TapOrWait(game, "Continue", 30);
			else if (Shown<ChallengesRecapScreen>())
				TapOrWait(game, "RecapContinue", 30);
			else if (Shown<ReviveScreen>())
				TapOrWait(game, "SkipRevive", 30);
			else if (Shown<MissionResultScreen>())
				Result(game);
			else if (IngameHudScreen.Instance != null)
				Run(game);
			else if (Shown<TeamSelectionScreen>())
				TapOrWait(game, "StartButton", 60);
			else if (Shown<MissionSelectionScreen>())
				TapOrWait(game, "Play", 60);
			else if (Shown<ChapterSelectionScreen>())
				TapOrWait(game, System.Array.Find(ChapterButtons, b => GameObject.Find(b) != null), 100);
			else
				game.Frames(30);
		}

		private static void TapOrWait(BootedGame game, string name, int frames)
		{
			if (name != null)
				EngineLoop.Click(name);
			game.Frames(frames);
		}

		/// <summary>Notes a won mission and what its result saved, then goes on with Play once the results are counted.</summary>
		private static void Result(BootedGame game)
		{
			Mission mission = GameManager.Instance.CurrentMission;
			if (!mission.IsCompleted || GameObject.Find("Play") == null)
			{
				game.Frames(30);
				return;
			}
			Wins.Add(new Win
			{
				Mission = mission,
				Chapter = GameManager.Instance.CurrentChapter.Index,
				StepAfter = FtueManager.Instance.CurrentStep,
				Saved = SavedAsCompleted(mission)
			});
			TapOrWait(game, "Play", 60);
		}

		/// <summary>The intro's tap, then the run; a player uses the ability when targets are to be hit.</summary>
		private static void Run(BootedGame game)
		{
			if (GameObject.Find("TapToContinue/TapPrompt") != null)
				EngineLoop.Click("TapToContinue");
			else if (GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Target)
				EngineLoop.PressKey(KeyCode.Space);
			game.Frames(30);
		}

		/// <summary>Whether the profile file on disk has the mission as completed.</summary>
		private static bool SavedAsCompleted(Mission mission)
		{
			string path = Path.Combine(Application.persistentDataPath, "mainsave.bytes");
			using (JsonDocument save = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonElement chapter in save.RootElement.GetProperty("userMissions").EnumerateArray())
				{
					foreach (JsonElement saved in chapter.GetProperty("missions").EnumerateArray())
					{
						if (saved.GetProperty("ID").GetString() == mission.Id.ToString() && saved.GetProperty("IsCompleted").GetBoolean())
							return true;
					}
				}
			}
			return false;
		}
	}
}
