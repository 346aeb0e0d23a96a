using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests.Start
{
	/// <summary>
	/// J1, J2 and J4's back key, played through the player program itself (Player.dll, built
	/// beside the tests): typed commands on its standard input, the log and the `screen` listings
	/// on its output.
	/// </summary>
	[Xunit.Collection(BootedGame.Name)]
	public class PlayerFlowTests : IDisposable
	{
		private readonly BootedGame game;
		private readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", "player-" + Guid.NewGuid().ToString("N"));

		public PlayerFlowTests(BootedGame game)
		{
			this.game = game;
		}

		// The first start: the boot, the age gate, the tutorial's first mission (its prompts answered
		// by the moves they ask, a pause by the back key), its result; the second mission through the
		// team (its power prompt answered), its result; back to the chapters and the navigation
		// tutorial, where the back key asks before leaving; a second back key cancels that alert, and the alert's
		// Confirm quits (no command runs after it).
		private const string FirstStart = @"frames 10
screen
frames 1090
screen
tap AgeGateConfirm
frames 30
tap Hitbox
frames 60
screen
tap Hitbox
frames 330
tap TapToContinue
frames 250
screen
left
frames 60
up
frames 60
down
frames 20
escape
frames 5
screen
tap Resume
frames 400
screen
tap Continue
frames 400
screen
tap Play
frames 60
tap Hitbox
frames 60
tap Hitbox
frames 60
tap ConfirmTeam
frames 60
screen
tap Hitbox
frames 400
tap TapToContinue
frames 300
screen
tap HeroPower
frames 700
screen
tap Continue
frames 30
tap RecapContinue
frames 220
tap Play
frames 1000
tap NavTapToContinue
frames 30
tap NavTapToContinue
frames 30
tap NavTapToContinue
frames 30
screen
escape
frames 10
screen
escape
frames 10
screen
escape
frames 10
tap AlertConfirm
frames 10
screen
quit
";

		// The second start reads the save; the back key takes the missions back to the chapters.
		private const string SecondStart = @"frames 1100
screen
tap JokerChapterButton
frames 60
screen
escape
frames 1100
screen
quit
";

		[Fact]
		public void TheWholeFlowPlaysFromTypedCommands_AndASecondStartKeepsTheProgress()
		{
			string first = Play(FirstStart);
			InOrder(first,
				"> view SplashScreen", "> view ChapterSelectionScreen", "> view AgeGateScreen",
				"> view MissionSelectionScreen", "mission_name=Run", "\"Change lane\"",
				"> view PauseScreen", "> view MissionOverScreen", "mission.joker.win", "ftue.STEP_1_2",
				"> view MissionResultScreen", "\"Completed!\"", "tap Play",
				"> view TeamSelectionScreen", "mission_name=Catch up", "\"Hero power\"", "mission.joker.win", "ftue.STEP_1_3",
				"> view ChapterSelectionScreen", "> view GenericAlertScreen", "\"Leaving the game\"", "> view ChapterSelectionScreen");
			string afterTheAlert = first.Substring(first.IndexOf("\"Leaving the game\"", StringComparison.Ordinal));
			Assert.DoesNotContain("GenericAlertScreen", afterTheAlert);
			Assert.Equal(2, afterTheAlert.Split("> view ChapterSelectionScreen").Length);
			Assert.DoesNotContain("> nothing to tap", first);
			Assert.DoesNotContain("Exception", first);
			string[] progress = LevelAndXp(first, first.LastIndexOf("> view ChapterSelectionScreen", StringComparison.Ordinal));
			Assert.Equal("\"1\"", progress[0]);

			string second = Play(SecondStart);
			Assert.Equal(progress, LevelAndXp(second, second.IndexOf("> view ChapterSelectionScreen", StringComparison.Ordinal)));
			Assert.DoesNotContain("AgeGateScreen", second);
			Assert.DoesNotContain("ftue.start", second);
			InOrder(second, "> view ChapterSelectionScreen", "> view MissionSelectionScreen", "> view ChapterSelectionScreen");
		}

		// A start on the save that the tutorial's play made (TutorialPlayer, in the booted game): the chapter made
		// after the tutorial's (its button is its villain's), one of its missions through the team to a run.
		private const string AfterTheTutorial = @"frames 1100
screen
tap {0}
frames 100
screen
tap Play
frames 60
tap StartButton
frames 400
tap TapToContinue
frames 300
screen
quit
";

		[Fact]
		public void AStartAfterThePlayedTutorial_KeepsItDone_AndRunsTheGeneratedChaptersMissionWithTheNormalHud()
		{
			Screens.ScreenDriver.Reset(game);
			IXSARIA.UserManager user = IXSARIA.UserManager.Instance;
			GridBasedRunner.Chapter generated = user.GetChapterAtIndex(user.GeneratedChapter);
			string button = TutorialPlayer.ChapterButtons[(int)generated.VillainType - 1];
			Directory.CreateDirectory(dataPath);
			foreach (string file in Directory.GetFiles(game.DataPath))
			{
				File.Copy(file, Path.Combine(dataPath, Path.GetFileName(file)));
			}

			string output = Play(string.Format(AfterTheTutorial, button));
			InOrder(output, "> view ChapterSelectionScreen", "tap " + button, "> view MissionSelectionScreen",
				"\"Chapter " + (user.GeneratedChapter + 1) + "\"", "mission." + generated.VillainType.ToString().ToLower() + ".start", "> view IngameHudScreen");
			Assert.DoesNotContain("ftue.", output);
			Assert.DoesNotContain("FtueHudScreen", output);
			Assert.DoesNotContain("Exception", output);
		}

		/// <summary>Runs the player on the test's save folder with the commands; its output.</summary>
		private string Play(string commands)
		{
			ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
				WorkingDirectory = AppContext.BaseDirectory
			};
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
			start.Environment["PERSISTENT_DATA_PATH"] = dataPath;
			// The player's system language is the machine's; the flow reads the English texts.
			start.Environment["LC_ALL"] = "C";
			using (Process player = Process.Start(start))
			{
				player.StandardInput.Write(commands);
				player.StandardInput.Close();
				System.Threading.Tasks.Task<string> output = player.StandardOutput.ReadToEndAsync();
				Assert.True(output.Wait(TimeSpan.FromSeconds(90)), "the player did not end");
				player.WaitForExit();
				Assert.Equal(0, player.ExitCode);
				return output.Result;
			}
		}

		/// <summary>The chapter screen's level, XP, next level's XP and "collect more" texts shown after `at`.</summary>
		private static string[] LevelAndXp(string output, int at)
		{
			Assert.True(at >= 0, "no chapter screen");
			return output.Substring(at).Split('\n').SkipWhile(l => !l.Contains("tap JokerChapterButton")).Skip(1).Take(4).Select(l => l.TrimStart('>', ' ').Trim()).ToArray();
		}

		private static void InOrder(string output, params string[] parts)
		{
			int at = 0;
			foreach (string part in parts)
			{
				int found = output.IndexOf(part, at, StringComparison.Ordinal);
				Assert.True(found >= 0, "'" + part + "' not found after: " + output.Substring(Math.Max(0, at - 300), Math.Min(300, at)));
				at = found + part.Length;
			}
		}

		public void Dispose()
		{
			try { Directory.Delete(dataPath, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
		}
	}
}
