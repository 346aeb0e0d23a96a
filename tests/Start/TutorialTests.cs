using System.Linq;
using IXSARIA;
using Xunit;

namespace Game.Tests.Start
{
	/// <summary>
	/// J45's tutorial, in the shared booted game as TutorialPlayer played it from the fresh save before any test.
	/// </summary>
	[Collection(BootedGame.Name)]
	public class TutorialTests
	{
		[Fact]
		public void TheTutorialsFourThenFiveMissionsAreWonInPlay_EachResultSaved_UntilDone()
		{
			Assert.Equal(new[] { 0, 0, 0, 0, 1, 1, 1, 1, 1 }, TutorialPlayer.Wins.Select(w => w.Chapter));
			Assert.Equal(Enumerable.Range((int)EFtueStep.STEP_1_2, 9).Select(s => (EFtueStep)s), TutorialPlayer.Wins.Select(w => w.StepAfter));
			Assert.All(TutorialPlayer.Wins, w => Assert.True(w.Saved, w.Mission.name + "'s win was not saved"));
			Assert.Equal(EFtueStep.DONE, FtueManager.Instance.CurrentStep);
			Assert.True(UserManager.Instance.GetChapterAtIndex(1).Complete);
			Assert.True(Framework.Core.Preference.ActiveProfile.GetValue<bool>("isNavTutoShowed"));
		}

		/// <summary>
		/// The prompts on the tutorial's track hold the run until their move (the lane change, jump and slide of the
		/// first mission, the power of the second, the hero swap of the third, the ability of the second chapter's
		/// targets); the shield step gives its shield though none is in stock; the power button stays off in the first
		/// mission even with the gauge full; no hero button is offered before the swap's mission, and then it is.
		/// </summary>
		[Fact]
		public void TheTutorialsPromptsHoldTheRunUntilTheirMove_AndItsBoostersAndPowerButtonFollowItsSteps()
		{
			Assert.Equal(new[]
			{
				(EFtueStep.STEP_1_1, EFtueActionType.CHANGE_LANE), (EFtueStep.STEP_1_1, EFtueActionType.JUMP), (EFtueStep.STEP_1_1, EFtueActionType.SLIDE),
				(EFtueStep.STEP_1_2, EFtueActionType.POWER), (EFtueStep.STEP_1_3, EFtueActionType.SWAP), (EFtueStep.STEP_2_2, EFtueActionType.ABILITY)
			}, TutorialPlayer.Prompts.Select(p => (p.Step, p.Action)));
			Assert.All(TutorialPlayer.Prompts, p => Assert.True(p.Held && p.WentOn, p.Action + " did not hold the run until its move"));

			Assert.Equal(0, TutorialPlayer.ShieldsAtTheShieldStep);
			Assert.True(TutorialPlayer.Runs.Single(r => r.Step == EFtueStep.STEP_1_3).Shield);
			TutorialPlayer.Run first = TutorialPlayer.Runs.First();
			Assert.Equal(EFtueStep.STEP_1_1, first.Step);
			Assert.True(first.GaugeFull);
			Assert.False(first.PowerButtonOn);
			Assert.All(TutorialPlayer.Runs.Where(r => r.Step <= EFtueStep.SWAP_HERO), r => Assert.False(r.HeroButtonShown, "a hero button at " + r.Step));
			Assert.True(TutorialPlayer.Runs.Single(r => r.Step == EFtueStep.STEP_1_3).HeroButtonShown);
		}

		/// <summary>
		/// J31, J43: each level that the tutorial's play crosses shows its level-up once, the one that the last mission's
		/// bag reaches on the chapter screen too; the two unlockable abilities are each given by one level, once.
		/// </summary>
		[Fact]
		public void EachLevelUpOfTheTutorialShowsOnce_AndGivesItsAbilityOnce()
		{
			Assert.Equal(1, TutorialPlayer.MostLevelUpsAtOnce);
			var unlocked = UserManager.Instance.UnlockedAbilities;
			Assert.Equal(unlocked.Distinct().Count(), unlocked.Count);
			Assert.All(DataManager.Instance.UnlockableAbilities, a => Assert.Contains(a.Id, unlocked));
		}
	}
}
