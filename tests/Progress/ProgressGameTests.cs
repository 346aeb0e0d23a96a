using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Framework;
using Framework.Core;
using Framework.UI;
using Game.Tests.Run;
using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using Xunit;
using static Game.Tests.Screens.ScreenDriver;

namespace Game.Tests.Progress
{
	/// <summary>
	/// Rewards, level-ups and challenges in the shared booted game, with their views.
	/// </summary>
	[Xunit.Collection(BootedGame.Name)]
	public class ProgressGameTests
	{
		private readonly BootedGame game;

		public ProgressGameTests(BootedGame game)
		{
			this.game = game;
			Settle(game);
		}

		/// <summary>Brings the game past its tutorial (played once per test run), then closes every view.</summary>
		internal static void Settle(BootedGame game)
		{
			Reset(game);
		}

		private static UserManager User { get { return Manager<UserManager>.Instance; } }

		private static List<string> Saved(string key)
		{
			return Preference.ActiveProfile.HasKey(key) ? Preference.ActiveProfile.GetValue<List<string>>(key) : new List<string>();
		}

		/// <summary>J31: tokens given as XP that reach the level's requirement raise the level, show its reward and tell the analytics.</summary>
		[Fact]
		public void XpReachingTheLevelRequirementLevelsUpAndShowsTheReward()
		{
			// The level before the last, whose reward is a bag drawn only on claim: this level-up hands out nothing.
			int played = User.CurrentLevel, xp = User.Xp;
			int level = User.XpLevels.Count - 1;
			User.CurrentLevel = level;
			User.Xp = User.XpLevels[level - 1].XpRequired;
			Assert.False(User.MaxedUp);
			int events = SwrveComponent.Instance.SDK.NamedEvents.Count;

			try
			{
				User.GetXp(User.XpLevels[level].XpRequired - User.Xp - 1);
				Assert.Equal(level, User.CurrentLevel);
				User.GetXp(1);

				Assert.Equal(level + 1, User.CurrentLevel);
				Assert.True(game.FramesUntil(() => UIManager.GetInstance<LevelUpScreen>() != null), "no level-up screen");
				var sent = SwrveComponent.Instance.SDK.NamedEvents.Skip(events).Single(e => e.Name == "level_up");
				Assert.Equal((level + 1).ToString(), sent.Payload["level"]);
				game.CloseAll<LevelUpScreen>();
			}
			finally
			{
				// Back to the level play left.
				User.CurrentLevel = played;
				User.Xp = xp;
			}
		}

		/// <summary>J32: every pending reward is given at the next chance, one after the other; each waits until its blind bags are closed.</summary>
		[Fact]
		public void PendingRewardsAreAllGivenAtTheNextChance()
		{
			Reward mission = Manager<RewardManager>.Instance.rewardList.OfType<MissionReward>().First();
			Reward level = Resources.Load<LevelReward>("Progress/Rewards/Level2");
			User.AddPendingReward(mission);
			User.AddPendingReward(level);
			Preference.Save();
			bool done = false;
			new GameObject("host").AddComponent<CoroutineComponent>().StartCoroutine(Give(() => done = true));

			int bags = 0;
			int levelUps = 0;
			for (int i = 0; i < 10 && !done; i++)
			{
				Assert.True(game.FramesUntil(() => done || UIManager.GetInstance<BlindBag>() != null || UIManager.GetInstance<LevelUpScreen>() != null), "the rewards stopped");
				if (UIManager.GetInstance<LevelUpScreen>() != null)
				{
					levelUps++;
					Tap(WaitFor<LevelUpScreen>(game).transform.Find("Claim"));
					WaitFor<BlindBag>(game);
					Assert.False(done);
				}
				if (UIManager.GetInstance<BlindBag>() != null)
				{
					bags++;
					UIManager.CloseView(WaitFor<BlindBag>(game));
					game.Frames(2);
				}
			}
			Assert.True(done);
			Assert.Equal(1, levelUps);
			Assert.True(bags >= 2);
			Assert.DoesNotContain(mission.Id.ToString(), Saved("PendingRewards"));
			Assert.DoesNotContain(level.Id.ToString(), Saved("PendingRewards"));
		}

		private static IEnumerator Give(System.Action done)
		{
			yield return User.GivePendingRewards();
			done();
		}

		/// <summary>J34: a run counts the challenge's events (the obstacles the batarang destroys, a challenge the tutorial left open); reaching the objective completes it, and the end of the run gives its blind bag and fills its slot.</summary>
		[Fact]
		public void ChallengeProgressesInARunAndCompletesWithABlindBag()
		{
			ChallengeManager challenges = Manager<ChallengeManager>.Instance;
			GamePlayChalenge destroy = challenges.CurrentActiveChallenges.OfType<GamePlayChalenge>().Single(c => c.challengeType == Challenge.ChallengeType.Target);
			destroy.SetProgress(destroy.Objective - 2);
			int pendingBags = Saved("PendingBlindBags").Count;
			try
			{
				RunDriver.StartRun(game, "Run/Plain");
				Hero batman = Resources.Load<Hero>("Heroes/Batman");
				batman.Activate();
				RunDriver.RunPastStart(game);
				for (int left = 1; left >= 0; left--)
				{
					Assert.True(game.FramesUntil(() => batman.CurrentAbility.Cooldown.PercentReady >= 1f, 400), "the batarang never recharged");
					RunDriver.PlaceAhead<Obstacle>("Run/Items/Wall", 6);
					EngineLoop.PressKey(KeyCode.Space);
					Assert.True(game.FramesUntil(() => destroy.Progress == destroy.Objective - left, 60), "the obstacle destroyed was not counted");
					Assert.Equal(left == 0, destroy.IsComplete);
				}
			}
			finally
			{
				RunDriver.EndRun(game);
			}
			Assert.DoesNotContain(destroy, challenges.CurrentActiveChallenges);
			Assert.All(challenges.CurrentActiveChallenges, c => Assert.False(c.IsComplete));
			Assert.Equal(pendingBags + 1, Saved("PendingBlindBags").Count);
			Assert.Contains(destroy.guid, Preference.ActiveProfile.GetValue<List<SerializableGuid>>("ChallengesComplete"));
		}
	}
}
