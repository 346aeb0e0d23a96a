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
	/// what they offer (the tutorial's hand, the team's start, the results' Play ...); in a run it makes the move a
	/// track prompt asks for, and throws the ability at a target close ahead. It plays once per test run, from the
	/// booted game's fresh save, until the tutorial is done and the chapters are back. It notes each won mission
	/// with what its result saved, each prompt with how it held the run, and each run's start.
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

		/// <summary>A track prompt: whether the run stayed held while it asked, and went on after the move asked.</summary>
		public struct Prompt
		{
			public EFtueStep Step;
			public EFtueActionType Action;
			public bool Held;
			public bool WentOn;
		}

		/// <summary>A run: whether it started with a shield, whether the power button was on with the gauge full while no prompt asked for it, and whether a hero button could be tapped.</summary>
		public class Run
		{
			public EFtueStep Step;
			public bool Shield;
			public bool GaugeFull;
			public bool PowerButtonOn;
			public bool HeroButtonShown;
		}

		/// <summary>A chapter's cinematic met over its missions: whether it started on its shot, and went at a tap.</summary>
		public class Cinematic
		{
			public int Chapter;
			public bool StartedOnItsShot;
			public bool GoneAfterATap;
		}

		public static readonly List<Cinematic> Cinematics = new List<Cinematic>();

		public static readonly List<Win> Wins = new List<Win>();
		public static readonly List<Prompt> Prompts = new List<Prompt>();
		public static readonly List<Run> Runs = new List<Run>();

		/// <summary>The most level-up screens on screen at once.</summary>
		public static int MostLevelUpsAtOnce;

		/// <summary>The shields in stock when the team screen showed its shield step.</summary>
		public static int ShieldsAtTheShieldStep = -1;

		private static IngameHudScreen runHud;

		/// <summary>The chapter screen's button of each villain's chapter, in the order of EVillain after NONE.</summary>
		public static readonly string[] ChapterButtons = { "JokerChapterButton", "LexChapterButton", "DarkseidChapterButton" };

		/// <summary>Plays the booted game's fresh save through the tutorial; then the chapter screen is up.</summary>
		public static void Play(BootedGame game)
		{
			Assert.True(game.FramesUntil(() => FtueManager.Instance != null && UserManager.Instance != null), "the game never booted");
			Assert.True(game.FramesUntil(() => !Shown<SplashScreen>() && !Shown<LoadingScreen>(), 2000), "the boot never ended");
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
			if (Shown<TeamSelectionScreen>() && FtueManager.Instance.CurrentStep == EFtueStep.STEP_1_3 && ShieldsAtTheShieldStep < 0)
				ShieldsAtTheShieldStep = BoosterInventoryManager.Instance.GetTotalBoosterType(BoostersType.SHIELD);
			Framework.Audio.AudioTagRef cinematic = Object.FindObjectOfType<Framework.Audio.AudioTagRef>();
			if (cinematic != null && Shown<MissionSelectionScreen>())
				SkipCinematic(game, cinematic);
			else if (Shown<BlindBag>())
				TapOrWait(game, "Tap", 40);
			else if (Shown<LevelUpScreen>())
			{
				MostLevelUpsAtOnce = Mathf.Max(MostLevelUpsAtOnce, UIManager.GetInstances<LevelUpScreen>().Length);
				TapOrWait(game, "Claim", 60);
			}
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
				PlayRun(game);
			else if (Shown<TeamSelectionScreen>())
				TapOrWait(game, "StartButton", 60);
			else if (Shown<MissionSelectionScreen>())
				TapOrWait(game, "Play", 60);
			else if (Shown<ChapterSelectionScreen>())
				TapOrWait(game, System.Array.Find(ChapterButtons, b => GameObject.Find(b) != null), 100);
			else
				game.Frames(30);
		}

		/// <summary>Notes the cinematic over a chapter's missions, then taps the screen to skip it.</summary>
		private static void SkipCinematic(BootedGame game, Framework.Audio.AudioTagRef cinematic)
		{
			Animator animator = cinematic.GetComponentInChildren<Animator>();
			Cinematic seen = new Cinematic { Chapter = GameManager.Instance.CurrentChapter.Index };
			seen.StartedOnItsShot = animator.GetCurrentAnimatorStateInfo(0).IsName("Start") && animator.transform.Find("Shot").gameObject.activeSelf;
			EngineLoop.MouseDown(0);
			game.Frames(2);
			EngineLoop.MouseUp(0);
			seen.GoneAfterATap = cinematic == null;
			Cinematics.Add(seen);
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

		/// <summary>The intro's tap, then the run: the move a prompt asks for, the ability at a target close ahead.</summary>
		private static void PlayRun(BootedGame game)
		{
			if (runHud != IngameHudScreen.Instance && Runner.Instance != null)
			{
				runHud = IngameHudScreen.Instance;
				Runs.Add(new Run { Step = FtueManager.Instance.CurrentStep, Shield = Runner.Instance.HaveShield });
			}
			Run run = Runs[Runs.Count - 1];
			GameObject power = GameObject.Find("Bottom/HeroPower");
			if (GameManager.Instance.CurrentPower >= GameManager.Instance.MaxPower)
			{
				run.GaugeFull = true;
				run.PowerButtonOn |= power != null && power.GetComponent<UButton>().interactable && GameObject.Find("ActionInfo") == null;
			}
			run.HeroButtonShown |= GameObject.Find("LeftHeroButton") != null || GameObject.Find("FtueLeftHeroButton") != null;

			if (GameObject.Find("TapToContinue/TapPrompt") != null)
				EngineLoop.Click("TapToContinue");
			else if (GameObject.Find("ActionInfo") != null)
				Answer(game);
			else if (TargetAhead())
				EngineLoop.PressKey(KeyCode.Space);
			game.Frames(10);
		}

		/// <summary>Reads the prompt's move from its hand animation, waits a while, then makes the move.</summary>
		private static void Answer(BootedGame game)
		{
			EFtueActionType action = (EFtueActionType)System.Array.FindIndex((EFtueActionType[])System.Enum.GetValues(typeof(EFtueActionType)), a => GameObject.Find("ActionInfo/Hand_" + a) != null);
			game.Frames(30);
			bool held = !Runner.Instance.IsRunning;
			switch (action)
			{
				case EFtueActionType.CHANGE_LANE:
					EngineLoop.PressKey(KeyCode.LeftArrow);
					break;
				case EFtueActionType.JUMP:
					EngineLoop.PressKey(KeyCode.UpArrow);
					break;
				case EFtueActionType.SLIDE:
					EngineLoop.PressKey(KeyCode.DownArrow);
					break;
				case EFtueActionType.ABILITY:
					EngineLoop.PressKey(KeyCode.Space);
					break;
				case EFtueActionType.SWAP:
					EngineLoop.Click("FtueLeftHeroButton");
					break;
				case EFtueActionType.POWER:
					EngineLoop.Click("HeroPower");
					break;
			}
			Prompts.Add(new Prompt { Step = FtueManager.Instance.CurrentStep, Action = action, Held = held, WentOn = game.FramesUntil(() => Runner.Instance.IsRunning, 10) });
		}

		/// <summary>A target that only the ability collects, a few cells ahead in the runner's lane.</summary>
		private static bool TargetAhead()
		{
			Vector3 runner = Runner.Instance.transform.position;
			return System.Array.Exists(Object.FindObjectsOfType<MissionToken>(), t => t.CanOnlyUseAbilityToCollect
				&& Mathf.Abs(t.transform.position.x - runner.x) < 1f && t.transform.position.z - runner.z > 0 && t.transform.position.z - runner.z < 12f);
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
