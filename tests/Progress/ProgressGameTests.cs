using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Framework;
using Framework.Core;
using Framework.UI;
using Game.Tests.Screens;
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

		/// <summary>
		/// J31, J32: a level reached in play (missions of the generated chapter won until one is) tells the analytics and
		/// shows its reward, which stays pending in the save until it is claimed: a quit before the claim leaves it to the
		/// chapter screen, which gives it at the next chance, once.
		/// </summary>
		[Fact]
		public void ALevelReachedInPlay_IsToldToTheAnalytics_AndItsRewardIsPendingUntilClaimed()
		{
			int level = User.CurrentLevel;
			int events = SwrveComponent.Instance.SDK.NamedEvents.Count;
			// Each win gives 70 XP or more: a few wins reach the next level (300 XP at most), unless the last is reached already.
			for (int i = 0; i < 8 && !User.MaxedUp && User.CurrentLevel == level; i++)
			{
				Reset(game);
				MissionResultScreen result = MissionPlayer.Play(game, true);
				game.FramesUntil(() => UIManager.GetInstance<LevelUpScreen>() != null || result.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("End"), 900);
			}
			if (level > User.XpLevels.Count - 1)
			{
				Assert.Null(UIManager.GetInstance<LevelUpScreen>());
				return;
			}
			Assert.Equal(level + 1, User.CurrentLevel);
			WaitFor<LevelUpScreen>(game);
			// The result's bar stopped at the level reached, for its reward.
			Assert.Equal(User.XpLevels[level].XpRequired, User.Xp);
			Assert.NotNull(UIManager.GetInstance<MissionResultScreen>());
			var sent = SwrveComponent.Instance.SDK.NamedEvents.Skip(events).Single(e => e.Name == "level_up");
			Assert.Equal((level + 1).ToString(), sent.Payload["level"]);
			Reward reward = User.XpLevels[level].Reward;
			Assert.Single(Saved("PendingRewards"), reward.Id.ToString());

			if (reward.RandomAbility || reward.Abilities.Count > 0)
			{
				// An ability reward unlocks its ability as it shows: shown again after a quit it would unlock again.
				Screens.ResultTests.ClaimLevelUp(game);
				return;
			}
			// Left unclaimed (the game stopped and its views closed, as on a quit): the save keeps it, and the chapter
			// screen gives it at the next chance, once.
			GameManager.Instance.StopGame();
			game.CloseAll<IView>();
			Assert.Single(Saved("PendingRewards"), reward.Id.ToString());
			LoadingScreen.TransitionTo("EmptyScene", typeof(ChapterSelectionScreen), ViewLayers.Main);
			Screens.ResultTests.ClaimLevelUp(game);
			game.CloseAll<IView>();
			Show<ChapterSelectionScreen>(game, ViewLayers.Main);
			game.Frames(30);
			Assert.Null(UIManager.GetInstance<LevelUpScreen>());
		}

		/// <summary>
		/// J34: a run counts the challenge's events (the obstacles that the thrown ability destroys, for the challenge the
		/// tutorial left open); the objective reached completes it, and the end of the run (the result left) gives its blind bag.
		/// </summary>
		[Fact]
		public void ChallengeProgressesInARunAndCompletesWithABlindBag()
		{
			ChallengeManager challenges = Manager<ChallengeManager>.Instance;
			GamePlayChalenge destroy = challenges.CurrentActiveChallenges.OfType<GamePlayChalenge>().SingleOrDefault(c => c.challengeType == Challenge.ChallengeType.Target);
			Assert.True(destroy != null || Preference.ActiveProfile.HasKey("ChallengesComplete"), "the obstacles challenge is neither open nor complete");
			if (destroy == null)
				return;
			int progress = destroy.Progress, pendingBags = Saved("PendingBlindBags").Count, destroyed = 0;
			ObjectEventHandler count = (sender, gpi) => destroyed += gpi is Obstacle ? 1 : 0;
			GameManager.Instance.OnRunnerGpiDestroyed += count;
			MissionResultScreen result;
			try
			{
				result = MissionPlayer.Play(game, false);
			}
			finally
			{
				GameManager.Instance.OnRunnerGpiDestroyed -= count;
			}
			Assert.True(destroyed > 0, "the run destroyed no obstacle");
			Assert.Equal(System.Math.Min(progress + destroyed, destroy.Objective), destroy.Progress);
			Assert.Equal(destroy.Progress == destroy.Objective, destroy.IsComplete);
			// The run ends when the result is left.
			Assert.True(game.FramesUntil(() => result.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("End"), 900));
			Tap("Retry");
			WaitFor<TeamSelectionScreen>(game);
			if (destroy.IsComplete)
			{
				Assert.DoesNotContain(destroy, challenges.CurrentActiveChallenges);
				Assert.Equal(pendingBags + 1, Saved("PendingBlindBags").Count);
				Assert.Contains(destroy.guid, Preference.ActiveProfile.GetValue<List<SerializableGuid>>("ChallengesComplete"));
			}
		}
	}
}
