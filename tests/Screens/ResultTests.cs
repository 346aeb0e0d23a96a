using System.Collections.Generic;
using System.Linq;
using Framework.UI;
using GridBasedRunner;
using IXSARIA;
using TMPro;
using UnityEngine;
using Xunit;
using static Game.Tests.Screens.ScreenDriver;

namespace Game.Tests.Screens
{
	/// <summary>
	/// The results of the generated chapter's missions, played to a win or a loss. Expectations come from the XP and
	/// level read before the run (play before this test may have raised them), and from what the run collected.
	/// </summary>
	[Collection(BootedGame.Name)]
	public class ResultTests
	{
		private readonly BootedGame game;

		public ResultTests(BootedGame game)
		{
			this.game = game;
			Reset(game);
		}

		private bool Ended(MissionResultScreen result)
		{
			return result.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("End");
		}

		/// <summary>The tally counts the run's tokens and the bonuses into XP; a level crossed stops the bar at it until its reward is claimed.</summary>
		[Fact]
		public void Result_OfAWonMission_CountsItsTokensIntoXp_StopsTheBarAtALevelForItsReward_AndPlayGoesBackToTheMissions()
		{
			UserManager user = UserManager.Instance;
			int xp = 0, level = 0, chapter = 0, progress = 0;
			MissionResultScreen result = MissionPlayer.Win(game, () =>
			{
				xp = user.Xp;
				level = user.CurrentLevel;
				chapter = user.GeneratedChapter;
				progress = user.GeneratedMission;
			});
			Mission mission = GameManager.Instance.CurrentMission;
			Assert.True(mission.IsCompleted, "the run was not won: " + mission.Name + " " + mission.AmountCollected + "/" + mission.AmounToCollect + " " + mission.DistanceTraveled + "/" + mission.DistanceToTravel);
			int tokens = mission.Tokens, bonus = mission.MissionBonusTokens, firstTry = mission.Attemps == 1 ? mission.FirstTryBonusTokens : 0;
			int won = tokens + bonus + firstTry, rewardXp = 0;
			// The XP is counted in by the bar, after the screen came: here it is still the XP before the run.
			Assert.Equal(xp, user.Xp);
			if (user.WillLevelUp(xp + won))
			{
				WaitFor<LevelUpScreen>(game);
				Assert.Equal(user.XpLevels[level].XpRequired, user.Xp);
				Assert.Equal(user.Xp.ToString(), Text(result, "Level/CurrentXP"));
				Assert.False(Ended(result));
				rewardXp = ClaimLevelUp(game);
			}
			Assert.True(game.FramesUntil(() => Ended(result), 600));

			Assert.Equal(xp + won + rewardXp, user.Xp);
			Assert.Equal(won.ToString(), Text(result, "Details/TotalTokens"));
			Assert.Equal("+ " + bonus, Text(result, "Details/MissionBonus"));
			Assert.Equal("+ " + tokens, Text(result, "Details/CollectedTokens"));
			Assert.Equal("+ " + firstTry, Text(result, "Details/FirstTryBonus"));
			Assert.Equal(user.CurrentLevel.ToString(), Text(result, "Level/LevelText"));
			Assert.NotEqual(chapter * 100 + progress, user.GeneratedChapter * 100 + user.GeneratedMission);

			// The buttons come in with the animation's end.
			Tap("Play");
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<MissionSelectionScreen>() != null || UIManager.GetInstance<ChapterSelectionScreen>() != null));
		}

		/// <summary>
		/// A lost mission of a generated chapter leaves the chapter's progress, and its collected tokens still count:
		/// Skip gives them at once, the stopped tally gives nothing more, and Retry plays the mission again.
		/// </summary>
		[Fact]
		public void Result_OfALostGeneratedMission_KeepsTheChapterProgress_AndSkipGivesItsXpOnce()
		{
			UserManager user = UserManager.Instance;
			int xp = user.Xp, progress = user.GeneratedMission;
			MissionResultScreen result = MissionPlayer.Play(game, false);
			Mission mission = GameManager.Instance.CurrentMission;
			Assert.False(mission.IsCompleted);
			int tokens = mission.Tokens;
			Assert.True(game.FramesUntil(() => Text(result, "Details/CollectedTokens") != string.Empty, 600));
			// The objective bar has filled to the progress made, which Skip shows too.
			ProgressBarFilling bar = result.GetComponentInChildren<ProgressBarFilling>();
			float filled = bar.percent;

			Tap("Skip");
			Assert.Equal(bar.percent, filled);
			Assert.Equal(xp + tokens, user.Xp);
			Assert.Equal(tokens.ToString(), Text(result, "Details/TotalTokens"));
			Assert.Equal((xp + tokens).ToString(), Text(result, "Level/CurrentXP"));
			game.Frames(150);
			Assert.Equal(xp + tokens, user.Xp);
			Assert.Equal(progress, user.GeneratedMission);
			Tap("Retry");
			WaitFor<TeamSelectionScreen>(game);
		}

		/// <summary>
		/// Claims the level-up shown: an ability reward shows its ability, unlocked as it shows, and closes on a
		/// second claim; a bag reward opens its bag. The reward stays pending in the save until it is claimed.
		/// </summary>
		/// <returns>The XP the reward gave.</returns>
		internal static int ClaimLevelUp(BootedGame game)
		{
			LevelUpScreen screen = WaitFor<LevelUpScreen>(game);
			UserManager user = UserManager.Instance;
			LevelReward reward = (LevelReward)user.XpLevels[user.CurrentLevel - 1].Reward;
			Assert.Single(Pending(), reward.Id.ToString());
			int xp = user.Xp;
			Tap("Claim");
			if (reward.group == EconomyManager.BlindBagGroup.Common && (reward.RandomAbility || reward.Abilities.Count > 0))
			{
				Skill ability = DataManager.Instance.PlayableHeroes.SelectMany(h => h.Abilitys).First(a => a.SkillName == screen.transform.Find("RewardText").GetComponent<TextMeshProUGUI>().text);
				Assert.False(ability.IsLocked);
				Assert.Same(ability.Icon.Object, screen.transform.Find("AbilityIcon").GetComponentInChildren<UnityEngine.UI.RawImage>().texture);
				Tap("Claim");
				Assert.NotNull(UIManager.GetInstance<LevelUpScreen>());
				Assert.True(game.FramesUntil(() => screen.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("IDLE")));
				Tap("Claim");
				Assert.True(game.FramesUntil(() => UIManager.GetInstance<LevelUpScreen>() == null));
			}
			else
			{
				Assert.True(game.FramesUntil(() => UIManager.GetInstance<LevelUpScreen>() == null));
				Assert.True(OpenBlindBags(game) > 0);
			}
			Assert.DoesNotContain(reward.Id.ToString(), Pending());
			return user.Xp - xp;
		}

		private static List<string> Pending()
		{
			return Framework.Core.Preference.ActiveProfile.HasKey("PendingRewards") ? Framework.Core.Preference.ActiveProfile.GetValue<List<string>>("PendingRewards") : new List<string>();
		}

		private static string Text(Component root, string path)
		{
			return root.transform.Find(path).GetComponent<TextMeshProUGUI>().text;
		}
	}

	/// <summary>
	/// Plays the generated chapter's current mission as a player does: its villain's chapter button, Play, Start, the
	/// run, and the screens after it up to the mission's result. To win, the player moves out of the way of what its
	/// lane holds close ahead (jumps, slides or changes lane), goes to the lane of a mission item ahead and throws the
	/// ability at it if only the ability collects it; to lose, it goes to the lanes where obstacles stand and throws the ability at them, and the team
	/// runs into those it could not destroy.
	/// </summary>
	internal static class MissionPlayer
	{
		/// <summary>Plays to a win, in a few tries (the track is drawn at random); `before` reads the state before each.</summary>
		public static MissionResultScreen Win(BootedGame game, System.Action before)
		{
			for (int i = 0; ; i++)
			{
				before();
				MissionResultScreen result = Play(game, true);
				if (GameManager.Instance.CurrentMission.IsCompleted || i == 2)
					return result;
				Reset(game);
			}
		}

		public static MissionResultScreen Play(BootedGame game, bool win)
		{
			UserManager user = UserManager.Instance;
			Chapter chapter = user.GetChapterAtIndex(user.GeneratedChapter);
			Show<ChapterSelectionScreen>(game, ViewLayers.Main);
			Tap(Start.TutorialPlayer.ChapterButtons[(int)chapter.VillainType - 1]);
			WaitFor<MissionSelectionScreen>(game);
			Tap("Play");
			WaitFor<TeamSelectionScreen>(game);
			Tap("StartButton");
			for (int i = 0; i < 3000 && UIManager.GetInstance<MissionResultScreen>() == null; i++)
			{
				if (GameObject.Find("TapToContinue/TapPrompt") != null)
					EngineLoop.Click("TapToContinue");
				else if (UIManager.GetInstance<ReviveScreen>() != null)
					EngineLoop.Click("SkipRevive");
				else if (UIManager.GetInstance<MissionOverScreen>() != null)
					EngineLoop.Click("Continue");
				else if (UIManager.GetInstance<ChallengesRecapScreen>() != null)
					EngineLoop.Click("RecapContinue");
				else if (Runner.Instance != null && Runner.Instance.CurrentModule != null)
				{
					int lane = Runner.Instance.Coord.X;
					if (win)
						Move(lane);
					else if (Blocked(lane, 2))
						EngineLoop.PressKey(KeyCode.Space);
					else if (Blocked(lane == 0 ? 1 : lane - 1, 2) || Blocked(lane == 2 ? 1 : lane + 1, 2))
						EngineLoop.PressKey(lane > 0 && Blocked(lane - 1, 2) ? KeyCode.LeftArrow : KeyCode.RightArrow);
				}
				game.Frames(2);
			}
			return WaitFor<MissionResultScreen>(game);
		}

		private static void Move(int lane)
		{
			for (int d = 0; d <= 2; d++)
			{
				Obstacle obstacle = Run.RunDriver.At(lane, d) as Obstacle;
				if (obstacle == null || obstacle.canGoThrough)
					continue;
				if (obstacle.canJumpOver || obstacle.canSlideUnder)
				{
					if (d > 0)
						EngineLoop.PressKey(obstacle.canJumpOver ? KeyCode.UpArrow : KeyCode.DownArrow);
				}
				else if (lane > 0 && !Blocked(lane - 1, d))
					EngineLoop.PressKey(KeyCode.LeftArrow);
				else if (lane < 2 && !Blocked(lane + 1, d))
					EngineLoop.PressKey(KeyCode.RightArrow);
				return;
			}
			for (int d = 1; d <= 8; d++)
			{
				for (int other = 0; other < 3; other++)
				{
					for (int height = 0; height < 4; height++)
					{
						MissionToken target = Run.RunDriver.At(other, d, height) as MissionToken;
						if (target == null)
							continue;
						if (other == lane && d <= 5 && target.CanOnlyUseAbilityToCollect)
							EngineLoop.PressKey(KeyCode.Space);
						else if (other != lane && !Blocked(other < lane ? lane - 1 : lane + 1, 1))
							EngineLoop.PressKey(other < lane ? KeyCode.LeftArrow : KeyCode.RightArrow);
						return;
					}
				}
			}
		}

		/// <summary>Whether an obstacle stands in the lane from the cell before `ahead` to three cells past it.</summary>
		private static bool Blocked(int lane, int ahead)
		{
			for (int d = System.Math.Max(0, ahead - 1); d <= ahead + 3; d++)
			{
				Obstacle obstacle = Run.RunDriver.At(lane, d) as Obstacle;
				if (obstacle != null && !obstacle.canGoThrough)
					return true;
			}
			return false;
		}
	}
}
