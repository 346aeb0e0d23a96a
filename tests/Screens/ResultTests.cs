using Framework.UI;
using GridBasedRunner;
using IXSARIA;
using TMPro;
using UnityEngine;
using Xunit;
using static Game.Tests.Screens.ScreenDriver;

namespace Game.Tests.Screens
{
	[Collection(BootedGame.Name)]
	public class ResultTests : System.IDisposable
	{
		private readonly BootedGame game;
		private readonly int played;
		private readonly int xp;
		/// <summary>The level before the last: its level-up gives a bag (group K), which no play before the tests draws.</summary>
		private readonly int level;

		public ResultTests(BootedGame game)
		{
			this.game = game;
			Reset(game);
			played = UserManager.Instance.CurrentLevel;
			xp = UserManager.Instance.Xp;
			level = UserManager.Instance.XpLevels.Count - 1;
		}

		/// <summary>Back to the level and XP that play left.</summary>
		public void Dispose()
		{
			UserManager.Instance.CurrentLevel = played;
			UserManager.Instance.Xp = xp;
		}

		/// <summary>
		/// The first mission of the chapter made after the tutorial's (its missions give 50 bonus, 20 first-try),
		/// won on the first try, with the XP a little below the next level.
		/// </summary>
		private Mission WinFirstMission(int tokens, int xpBelowNextLevel)
		{
			UserManager user = UserManager.Instance;
			user.CurrentLevel = level;
			user.Xp = user.XpLevels[level].XpRequired - xpBelowNextLevel;
			Chapter chapter = user.GetChapterAtIndex(user.GeneratedChapter);
			Mission mission = chapter.Missions[0];
			GameManager.Instance.CurrentChapter = chapter;
			GameManager.Instance.CurrentMission = mission;
			mission.ResetMission();
			mission.Attemps = 1;
			mission.Tokens = tokens;
			mission.MissionCleared();
			return mission;
		}

		private MissionResultScreen ShowResult()
		{
			GameManager.Instance.ShowMissionResultScreen();
			return WaitFor<MissionResultScreen>(game);
		}

		private bool Ended(MissionResultScreen result)
		{
			return result.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("End");
		}

		/// <summary>Claims the level-up prompt, then opens the blind bag it gives.</summary>
		private int ClaimLevelUp()
		{
			WaitFor<LevelUpScreen>(game);
			Tap("Claim");
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<LevelUpScreen>() == null));
			int bagTokens = OpenBlindBags(game);
			Assert.True(bagTokens > 0);
			return bagTokens;
		}

		[Fact]
		public void Result_CountsTheTokensIntoXp_AndPlayGoesBackToTheMissions()
		{
			WinFirstMission(10, 100);
			int start = UserManager.Instance.Xp;
			MissionResultScreen result = ShowResult();
			Assert.True(game.FramesUntil(() => Ended(result), 600));

			Assert.Equal(start + 80, UserManager.Instance.Xp);
			Assert.Equal("80", Text(result, "Details/TotalTokens"));
			Assert.Equal("+ 50", Text(result, "Details/MissionBonus"));
			Assert.Equal("+ 20", Text(result, "Details/FirstTryBonus"));

			// The buttons come in with the animation's end.
			Tap("Play");
			WaitFor<MissionSelectionScreen>(game);
		}

		/// <summary>A lost mission of a generated chapter leaves the chapter's progress: Retry plays it again.</summary>
		[Fact]
		public void Result_OfALostGeneratedMission_KeepsTheChapterProgress()
		{
			UserManager user = UserManager.Instance;
			int progress = user.GeneratedMission;
			Chapter chapter = user.GetChapterAtIndex(user.GeneratedChapter);
			GameManager.Instance.CurrentChapter = chapter;
			GameManager.Instance.CurrentMission = chapter.Missions[0];
			chapter.Missions[0].ResetMission();
			MissionResultScreen result = ShowResult();
			Assert.True(game.FramesUntil(() => Ended(result), 600));

			Assert.Equal(progress, user.GeneratedMission);
			Tap("Retry");
			WaitFor<TeamSelectionScreen>(game);
		}

		[Fact]
		public void Result_StopsTheBarAtTheNextLevel_ForTheLevelUpReward()
		{
			WinFirstMission(0, 10);
			int start = UserManager.Instance.Xp;
			MissionResultScreen result = ShowResult();

			int bagTokens = ClaimLevelUp();
			Assert.True(game.FramesUntil(() => Ended(result), 600));

			Assert.Equal(start + 70 + bagTokens, UserManager.Instance.Xp);
			Assert.Equal(level + 1, UserManager.Instance.CurrentLevel);
			Assert.Equal((level + 1).ToString(), Text(result, "Level/LevelText"));
			Assert.Equal((start + 70 + bagTokens).ToString(), Text(result, "Level/CurrentXP"));
		}

		[Fact]
		public void Result_SkipGivesOnlyTheXpNotGivenYet()
		{
			WinFirstMission(0, 10);
			int start = UserManager.Instance.Xp;
			MissionResultScreen result = ShowResult();
			WaitFor<LevelUpScreen>(game);

			Tap("Skip");
			Assert.Equal(start + 70, UserManager.Instance.Xp);
			int bagTokens = ClaimLevelUp();
			Assert.Equal(start + 70 + bagTokens, UserManager.Instance.Xp);
		}

		private static string Text(Component root, string path)
		{
			return root.transform.Find(path).GetComponent<TextMeshProUGUI>().text;
		}
	}
}
