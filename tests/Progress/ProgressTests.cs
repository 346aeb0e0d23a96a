using System;
using System.Collections.Generic;
using System.Linq;
using Framework;
using Framework.Core;
using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
	/// <summary>
	/// The progress managers of the boot prefab with its data, without the UI
	/// (Resources/Progress/Managers): each Boot is a start of the game reading the saved profile.
	/// </summary>
	public class ProgressTests : EngineTest
	{
		private static void Boot()
		{
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Progress/Managers")).name = "GameManager";
			Frames(2);
		}

		private static void Restart()
		{
			EngineLoop.Reset();
			Boot();
		}

		private static UserManager User { get { return Manager<UserManager>.Instance; } }
		private static RewardManager Rewards { get { return Manager<RewardManager>.Instance; } }
		private static BoosterInventoryManager Boosters { get { return Manager<BoosterInventoryManager>.Instance; } }

		private static Hero GetHero(string name)
		{
			return Manager<DataManager>.Instance.GetHeroByName(name);
		}

		/// <summary>J2: XP and level (as the result screen saves them), team, emblems, league fury and age gate come back at the next start.</summary>
		[Fact]
		public void ProgressIsSavedAndReadBackAtTheNextStart()
		{
			Boot();
			Assert.Equal(1, User.CurrentLevel);
			List<SerializableGuid> team = new List<SerializableGuid> { GetHero("Cyborg").Id, GetHero("Firestorm").Id, GetHero("Batman").Id };
			GameManager.Instance.Team = Manager<DataManager>.Instance.BuildTeam(team);
			User.PreSaveXp(150);
			User.AddEmblem("Batman", 2);
			User.UpdateLeagueFuryCharge(4);
			User.AgeGatePassed = true;
			User.SaveProfile();

			Restart();
			Assert.Equal(150, User.Xp);
			Assert.Equal(2, User.CurrentLevel);
			Assert.Equal(team, GameManager.Instance.Team.Select(h => h.Id).ToList());
			Assert.Equal(2, User.GetEmblemAmount(GetHero("Batman")));
			Assert.Equal(4, User.LeagueFuryCharge);
			Assert.True(User.AgeGatePassed);
		}

		/// <summary>J32: a group gives each of its bags once (redeemed bags are saved), then none; challenge bags redeem nothing.</summary>
		[Fact]
		public void BlindBagsAreDrawnFromTheGroupAmongThoseNotRedeemed()
		{
			Boot();
			for (int i = 0; i < 20; i++)
			{
				Assert.NotNull(Rewards.GetBlindBagForChallenge());
			}
			BlindBagReward first = Rewards.GetBlindBagFromGroup(LevelBlindBagGroup.GROUP_L);
			Preference.Save();

			Restart();
			BlindBagReward second = Rewards.GetBlindBagFromGroup(LevelBlindBagGroup.GROUP_L);
			Assert.Equal(LevelBlindBagGroup.GROUP_L, first.group);
			Assert.Equal(LevelBlindBagGroup.GROUP_L, second.group);
			Assert.NotEqual(first.Id, second.Id);
			Assert.Null(Rewards.GetBlindBagFromGroup(LevelBlindBagGroup.GROUP_L));
			Assert.NotNull(Rewards.GetBlindBagFromGroup(LevelBlindBagGroup.GROUP_I, false));
		}

		/// <summary>J33: bags add boosters, a run uses one of each booster taken, counts never go below 0, and they are saved.</summary>
		[Fact]
		public void BoostersAreCountedUsedInARunAndSaved()
		{
			Boot();
			Boosters.AddBooster(BoostersType.DOUBLE_JUMP, 2);
			Boosters.AddBooster(BoostersType.REVIVES, 1);
			GameManager.Instance.AddBooster(BoostersType.DOUBLE_JUMP);
			GameManager.Instance.AddBooster(BoostersType.DOUBLE_JUMP);
			GameManager.Instance.ActivateBoosters();
			Boosters.RemoveBooster(BoostersType.REVIVES, 3);
			Assert.True(GameManager.Instance.HaveDoubleJump());
			Preference.Save();

			Restart();
			Assert.Equal(1, Boosters.GetTotalBoosterType(BoostersType.DOUBLE_JUMP));
			Assert.Equal(0, Boosters.GetTotalBoosterType(BoostersType.REVIVES));
			Assert.Equal(0, Boosters.GetTotalBoosterType(BoostersType.SHIELD));
		}

		/// <summary>J34: challenges start only once the navigation tutorial is shown, two at a time, in list order, and are saved.</summary>
		[Fact]
		public void ChallengesStartAfterTheNavigationTutorial()
		{
			Boot();
			Assert.Empty(Manager<ChallengeManager>.Instance.CurrentActiveChallenges);

			Manager<FtueManager>.Instance.IsNavTutoShowed = true;
			string[] active = Manager<ChallengeManager>.Instance.CurrentActiveChallenges.Select(c => c.name).ToArray();
			Assert.Equal(new[] { "CollectTokens", "CompleteMissions" }, active);

			Restart();
			Manager<ChallengeManager>.Instance.LoadChallenges();
			Assert.Equal(active, Manager<ChallengeManager>.Instance.CurrentActiveChallenges.Select(c => c.name).ToArray());
		}

		/// <summary>J35: emblems unlock the next costume once the hero holds enough, and raise the unlock once.</summary>
		[Fact]
		public void EmblemsUnlockCostumes()
		{
			Boot();
			Hero batman = GetHero("Batman");
			Costume dark = batman.Costumes[1];
			List<Hero> unlocked = new List<Hero>();
			User.OnCostumeUnlocked += (sender, hero) => unlocked.Add(hero);

			User.AddEmblem(batman, 2);
			Assert.True(dark.IsLocked);
			Assert.Empty(unlocked);
			User.AddEmblem("Batman");
			Assert.False(dark.IsLocked);
			Assert.Equal(new[] { batman }, unlocked);
			Assert.Equal(0, batman.LockedCostumes);
			Assert.DoesNotContain("Batman", Manager<DataManager>.Instance.HeroesWithCostumesToUnlock);
		}

		/// <summary>J35: level-up abilities come one by one from the unlocked heroes' abilities not yet owned, then none.</summary>
		[Fact]
		public void AbilitiesUnlockOneByOne()
		{
			Boot();
			List<Skill> pulled = new List<Skill>();
			for (Skill skill = Rewards.GetRandomAbility(); skill != null; skill = Rewards.GetRandomAbility())
			{
				Assert.DoesNotContain(skill.Id, User.UnlockedAbilities);
				User.UnlockAbility(skill);
				Assert.Contains(skill.Id, User.UnlockedAbilities);
				pulled.Add(skill);
			}
			Assert.Equal(new[] { "LaserHack", "Roll" }, pulled.Select(s => s.name).OrderBy(n => n).ToArray());
		}

		/// <summary>J35: the daily tryout is kept, and usable, for 24 hours from its start across restarts, then replaced by a new one started at the last noon.</summary>
		[Theory]
		[InlineData(1, true)]
		[InlineData(25, false)]
		public void DailyTryoutLastsItsTime(int hoursAgo, bool kept)
		{
			Guid darkCostume = new Guid("bc1de482-8459-5d8a-af42-777e992d84f7");
			DateTime start = DateTime.Now.AddHours(-hoursAgo);
			Preference.Load();
			Preference.ActiveProfile.SetValue("freeTryout", new UnlockablePP { Id = darkCostume, startTime = start });
			Preference.Save();

			Boot();
			UnlockablePP tryout = User.FreeTryoutUnlockable.unlockablePP;
			Assert.Equal(kept, tryout.startTime == start);
			Assert.True(DateTime.Now - tryout.startTime <= TimeSpan.FromDays(1));
			Assert.Equal(kept, User.FreeTryoutUnlockable.Unlockable.Id.Equals((SerializableGuid)darkCostume));
			Assert.Equal(new[] { User.FreeTryoutUnlockable.Unlockable }, User.TemporaryUnlockedObjects);
			if (!kept)
			{
				Assert.Equal(12, tryout.startTime.Hour);
			}
		}
	}
}
