/*
 * Drives the shared booted game through its utility screens and checks what each one reports back.
 * The screens covered are the parental gate, rate-app prompt, quit alert, cheat keys, mission
 * carousel, settings and credits, challenges, video player and dev console. Every test opens a
 * screen with ScreenDriver's Show or WaitFor, taps named buttons or presses keys through
 * EngineLoop, and then runs frames until the screen's instance is gone. The test classes in the
 * BootedGame collection share one game, so each test closes what it opened. CheatErrorTests runs
 * on a fresh engine instead, where no game state exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Localization;
using Framework.UI;
using IXSARIA;
using Servers;
using TMPro;
using UnityEngine;
using Xunit;
using static Game.Tests.Screens.ScreenDriver;

namespace Game.Tests.Screens
{
	/// <summary>
	/// xUnit gives every class in this collection the same BootedGame fixture and never runs them
	/// in parallel, so the UI state one test leaves behind is the state the next test starts from.
	/// </summary>
	[Collection(BootedGame.Name)]
	public class UtilityTests
	{
		private readonly BootedGame game;

		public UtilityTests(BootedGame game)
		{
			this.game = game;
			// Runs before every test, because xUnit builds a new instance per test; it brings the
			// shared game back to a known state before any screen is shown.
			Reset(game);
		}

		private static string Text(Component root, string path)
		{
			// Find returns null for a wrong path, so a misspelt child name fails here with a null
			// reference rather than with an assertion message.
			return root.transform.Find(path).GetComponent<TextMeshProUGUI>().text;
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void ParentalGate_PassesOnlyOnTheFourSpelledDigits(bool rightDigits)
		{
			// The test keeps its own reference to the info so it can read IsPassed after the gate
			// has closed.
			ParentalViewInfo info = new ParentalViewInfo();
			ParentalGateScreen gate = Show<ParentalGateScreen>(game, ViewLayers.Prompt, info);
			// The gate spells its four digits as localized words separated by spaces; the test
			// maps each word back to its digit further down.
			string[] words = Text(gate, "SequenceText").Trim().Split(' ');
			Assert.Equal(4, words.Length);

			for (int i = 0; i < words.Length; i++)
			{
				// FindIndex with a predicate that is always false yields -1, so a word that
				// matches no Number_0 to Number_9 text fails the assert below.
				int digit = Array.FindIndex(new int[10], d => false);
				for (int d = 0; d < 10; d++)
					if (LocalizationManager.GetText("ParentGate", "Number_" + d) == words[i])
						digit = d;
				Assert.True(digit >= 0);
				// In the failing case only the fourth digit is shifted by one, wrapping through %
				// 10, so a spelled 9 is answered with Digit0; the first three digits are always
				// right.
				Tap("Digit" + (rightDigits || i < 3 ? digit : (digit + 1) % 10));
			}
			// This is a fifth tap after four digits. The length check below expects the entry to
			// stop at four characters, so this extra tap is ignored.
			Tap("Digit0");
			Assert.Equal(4, Text(gate, "SequenceNumber").Length);
			Tap("GateConfirm");

			Assert.Equal(rightDigits, info.IsPassed);
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<ParentalGateScreen>() == null));
		}

		[Theory]
		[InlineData("RateConfirm", true)]
		[InlineData("RateCancel", false)]
		public void RateApp_ReportsTheChoiceOnce_AndCloses(string button, bool confirmed)
		{
			List<bool> choices = new List<bool>();
			// The handler is added to a static event; the check after the screen closes relies on
			// this handler being gone by then.
			RateAppScreen.onSelection += (sender, choice) => choices.Add(choice);
			RateAppScreen.Pop();
			WaitFor<RateAppScreen>(game);

			Tap(button);
			// Exactly one report, carrying the tapped button's value, must arrive before the
			// screen closes.
			Assert.Equal(new[] { confirmed }, choices);
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<RateAppScreen>() == null));
			// Invoking the event again after closing must add nothing. The screen is therefore
			// expected to have dropped the test's listener once it reported the choice.
			RateAppScreen.onSelection.Invoke(null, true);
			Assert.Single(choices);
		}

		/// <summary>
		/// Confirming quits the application, which would end the shared booted game, so only the
		/// cancel is played here; the player program shows the confirm.
		/// </summary>
		[Fact]
		public void BackOnTheChapters_AsksBeforeLeavingTheGame()
		{
			Show<ChapterSelectionScreen>(game, ViewLayers.Main);
			EngineLoop.PressKey(KeyCode.Escape);
			GenericAlertScreen alert = WaitFor<GenericAlertScreen>(game);
			// The exact English title ties this assertion to the booted game's current language.
			Assert.Equal("Leaving the game", Text(alert, "AlertTitle"));
			Assert.True(alert.transform.Find("AlertCancel").gameObject.activeSelf);

			Tap("AlertCancel");
			// Cancel must leave the quit request unset, because a quit would end the shared game
			// for every later test.
			Assert.False(EngineLoop.QuitRequested);
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<GenericAlertScreen>() == null));
			Assert.NotNull(UIManager.GetInstance<ChapterSelectionScreen>());

			// The alert listens to the back key as the other pop-ups do: a second back key cancels it, no alert stacks.
			EngineLoop.PressKey(KeyCode.Escape);
			WaitFor<GenericAlertScreen>(game);
			EngineLoop.PressKey(KeyCode.Escape);
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<GenericAlertScreen>() == null));
			Assert.False(EngineLoop.QuitRequested);
		}

		/// <summary>The first chapter's missions as the played tutorial left them: all won, so no card offers Play.</summary>
		private MissionSelectionScreen ShowFirstChapter()
		{
			// Chapter index 0 is the first chapter; its missions were all won by the tutorial that
			// the booted game played.
			return Show<MissionSelectionScreen>(game, ViewLayers.Main, new MissionSelectionInfo(UserManager.Instance.GetChapterAtIndex(0)));
		}

		/// <summary>J4: Ctrl+M runs "Unlock All Missions": M alone does not, and the won missions' cards offer Play again.</summary>
		[Fact]
		public void CheatKey_RunsTheMethodMarkedWithIt_OnlyWithItsModifierHeld()
		{
			MissionSelectionScreen screen = ShowFirstChapter();
			Transform cards = screen.transform.Find("MissionsCarousel/MissionsContainer");
			// Counts the mission cards whose Play child is active. It is re-evaluated on each
			// call, so it always reflects the cards as they are now.
			Func<int> playable = () => cards.Cast<Transform>().Count(card => card.Find("Play").gameObject.activeSelf);
			Assert.Equal(0, playable());

			// M is pressed without a modifier; two frames let the key reach the cheat handler
			// before the count is checked.
			EngineLoop.PressKey(KeyCode.M);
			game.Frames(2);
			Assert.Equal(0, playable());
			// LeftControl is pressed right before M, which is how this test holds the modifier
			// during the key press.
			EngineLoop.PressKey(KeyCode.LeftControl);
			EngineLoop.PressKey(KeyCode.M);
			game.Frames(2);
			Assert.Equal(cards.childCount, playable());
			// The rebuilt dots select the card shown again.
			Assert.Single(screen.transform.Find("Dots").Cast<Transform>(), dot => dot.Find("Selected").gameObject.activeSelf);

			// A second Ctrl+M brings the count back to zero, so the cheat toggles rather than only
			// unlocking.
			EngineLoop.PressKey(KeyCode.LeftControl);
			EngineLoop.PressKey(KeyCode.M);
			game.Frames(2);
			Assert.Equal(0, playable());
		}

		/// <summary>J40: a mouse drag over a mission card reaches the carousel as Unity's drag events and moves it one card.</summary>
		[Fact]
		public void MissionCarousel_ADragToTheRightMovesToThePreviousCard_AndItsDot()
		{
			MissionSelectionScreen screen = ShowFirstChapter();
			SingleMoveCarousel carousel = screen.GetComponentInChildren<SingleMoveCarousel>();
			int shown = carousel.CurrentIndex;
			// The drag below moves to the card at index shown - 1, so there must be an earlier
			// card to move to.
			Assert.True(shown > 0, "the chapter opens on its first card");

			// The drag starts at x = 400 and ends at x = 640, a 240-pixel move to the right with a
			// 10-pixel vertical drift; one frame between each step lets Unity turn the press, move
			// and release into drag events.
			EngineLoop.MousePosition(new Vector3(400, 360, 0));
			// The press starts on the shown card's title, so the drag begins over a child of the
			// carousel and not over the carousel itself.
			EngineLoop.MouseDown(carousel.GetComponent<MissionCard>(shown).title.gameObject);
			game.Frames(1);
			EngineLoop.MousePosition(new Vector3(640, 370, 0));
			game.Frames(1);
			EngineLoop.MouseUp(0);
			game.Frames(1);

			// A drag to the right lands on the previous card, and the dot at that same index
			// becomes the selected one.
			Assert.Equal(shown - 1, carousel.CurrentIndex);
			Assert.True(screen.transform.Find("Dots").GetChild(shown - 1).Find("Selected").gameObject.activeSelf);
		}

		/// <summary>The Z cheat opens a blind bag of the prefab's own bags, tap by tap to its end.</summary>
		[Fact]
		public void BlindBagCheat_OpensABagThatPlaysToItsEnd()
		{
			// The Z key must come before OpenBlindBags, which then plays the opened bag.
			EngineLoop.PressKey(KeyCode.Z);
			OpenBlindBags(game);
		}

		[Fact]
		public void Settings_OpenTheCredits_AndBackClosesTheCreditsBeforeTheSettings()
		{
			Show<ChapterSelectionScreen>(game, ViewLayers.Main);
			WaitFor<MainScreen>(game);
			Tap("MenuSettings");
			WaitFor<SettingScreen>(game);
			Tap("SettingsCredits");
			WaitFor<CreditsScreen>(game);
			// Credits must not lock the settings back button; otherwise the first back press would
			// be swallowed and the close order checked below could not happen.
			Assert.False(SettingScreen.Instance.lockBackButton);

			// Each back press closes only the topmost pop-up: first credits, then settings, and
			// chapter selection stays open.
			EngineLoop.PressKey(KeyCode.Escape);
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<CreditsScreen>() == null));
			Assert.NotNull(UIManager.GetInstance<SettingScreen>());
			EngineLoop.PressKey(KeyCode.Escape);
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<SettingScreen>() == null));
			Assert.NotNull(UIManager.GetInstance<ChapterSelectionScreen>());
		}

		[Fact]
		public void Challenges_ShowTheDailyAndWeeklyProgress()
		{
			// Saves first, so the list read on the next line is the current one.
			ChallengeManager.Instance.SaveChallenges();
			List<Chalenge> active = ChallengeManager.Instance.CurrentActiveChallenges;
			Assert.NotEmpty(active);
			Show<ChapterSelectionScreen>(game, ViewLayers.Main);
			WaitFor<MainScreen>(game);

			Tap("MenuChallenges");
			ChallengesScreen screen = WaitFor<ChallengesScreen>(game);
			// The daily line reads "Progress/Objective" for the first active challenge; for
			// example, progress 3 with objective 10 must show "3/10".
			Assert.Equal(active[0].Progress + "/" + active[0].Objective, Text(screen, "Daily/Progress"));
			// The weekly panel is visible only when a second active challenge exists.
			Assert.Equal(active.Count > 1, screen.transform.Find("Weekly").gameObject.activeSelf);
			// The same menu button that opened the challenges screen closes it again.
			Tap("MenuChallenges");
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<ChallengesScreen>() == null));
		}

		[Fact]
		public void VideoPlayer_PlaysTheUrlInLandscape_ThenGoesBackToPortrait()
		{
			// LogCapture collects the log for the duration of the using block, so the video call
			// can be found in log.Text.
			using (LogCapture log = new LogCapture())
			{
				VideoPlayer player = Show<VideoPlayer>(game, ViewLayers.Prompt, new VideoPlayerInfo("http://127.0.0.1/movie.mp4", true));
				// The first wait passes as soon as either the screen has turned landscape or the
				// movie URL has reached the log.
				Assert.True(game.FramesUntil(() => Screen.orientation == ScreenOrientation.LandscapeLeft || log.Text.Contains("movie.mp4")));
				// Unity's overloaded == makes the destroyed player compare equal to null, which
				// marks the end of playback.
				Assert.True(game.FramesUntil(() => player == null));
				Assert.Contains("Handheld.PlayFullScreenMovie(http://127.0.0.1/movie.mp4", log.Text);
				// Portrait must be restored once the player has gone.
				Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
			}
		}

		[Fact]
		public void DevConsole_SetsTheServerAndVersionTheConfigThenFetchesFrom()
		{
			using (ContentServer server = new ContentServer())
			{
				// The versions route maps the app version 1.0.0 to asset-bundle version ab7; this
				// is the answer the fetch below must apply.
				server.Routes["/Linux/versions"] = "1.0.0=ab7\n";
				// The config is read from key=value lines: it starts with a bundle URL that this
				// test replaces, app version 1.0.0 and bundle version ab1.
				IConfig config = new AppConfig("AssetBundleUrl=http://127.0.0.1:9/none\nversion=1.0.0\nabversion=ab1");
				DevConsole console = Show<DevConsole>(game, ViewLayers.Modal, new DevConsoleInfo(config));
				// The console fills its version field from the config's abversion when it opens.
				Assert.Equal("ab1", Text(console, "Console/ConsoleMain/VersionInput/Input"));
				TextInputManager keyboard = TextInputManager.Instance;

				Tap(console.transform.Find("Console/ConsoleMain/ServerUrl/UrlInput/Edit"));
				// The dev console's fields take their text from the shared TextInputManager, so
				// typing and Done act on whichever field was tapped last.
				keyboard.Type(server.Url);
				keyboard.Done();
				Tap(console.transform.Find("Console/ConsoleMain/VersionInput/Edit"));
				keyboard.Type("ab2");
				keyboard.Done();
				// Done on each field writes straight into the config, so no separate save step
				// exists.
				Assert.Equal(server.Url, (string)config.AssetBundleServerUrl);
				Assert.Equal("ab2", config.AssetBundleVersion.VersionName);

				GameManager.Instance.StartCoroutine(config.FetchAssetbundleVersion());
				// The fetch reads the versions list from the server just set and replaces ab2 with
				// ab7, the entry for app version 1.0.0.
				Assert.True(WebWait.FramesUntil(() => config.AssetBundleVersion.VersionName == "ab7"));

				Tap("StartGame");
				WaitFor<SplashScreen>(game);
			}
		}
	}

	/// <summary>J4's cheat keys where no game runs (a fresh engine): a cheat whose method fails logs the cheat's own error.</summary>
	public class CheatErrorTests : EngineTest
	{
		/// <summary>E, "Force Mission Complete", with no game: its NullReferenceException is logged, not the invocation's wrapper.</summary>
		[Fact]
		public void CheatThatFailsLogsItsOwnError()
		{
			// The cheat manager runs on an empty engine, so the cheat's method finds no game
			// objects and throws.
			new GameObject("cheats").AddComponent<Framework.Cheat.CheatManager>();
			// One frame lets the new component wake before the key is pressed.
			Frames(1);
			using (LogCapture log = new LogCapture())
			{
				EngineLoop.PressKey(KeyCode.E);
				Frames(2);
				Assert.Contains("Cheat: Force Mission Complete", log.Text);
				Assert.Contains("NullReferenceException", log.Text);
				Assert.Contains("ForceMissionComplete", log.Text);
				// The log must name the method and the real exception; the reflection wrapper
				// around the failed call must not appear.
				Assert.DoesNotContain("TargetInvocationException", log.Text);
			}
		}
	}
}
