using System;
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
	[Collection(BootedGame.Name)]
	public class ProgressTests
	{
		private readonly BootedGame game;

		public ProgressTests(BootedGame game)
		{
			this.game = game;
			Reset(game);
		}

		[Fact]
		public void LevelUp_AnAbilityRewardIsUnlocked_AndTheSecondClaimClosesIt()
		{
			LevelReward reward = Resources.Load<LevelReward>("Screens/AbilityReward");
			Skill ability = reward.Abilities[0];
			UserManager.Instance.UnlockedAbilities.Remove(ability.Id);
			bool loopDone = false;
			global::Framework.GenericEventHandler onDone = () => loopDone = true;
			RewardManager.Instance.OnRewardLoopComplete += onDone;
			try
			{
				RewardManager.Instance.GiveLevelUpReward(reward);
				LevelUpScreen screen = WaitFor<LevelUpScreen>(game);
				Assert.False(ability.IsLocked);
				Assert.Equal("Batarang", screen.transform.Find("RewardText").GetComponent<TextMeshProUGUI>().text);

				Assert.Same(ability.Icon.Object, screen.transform.Find("AbilityIcon").GetComponentInChildren<UnityEngine.UI.RawImage>().texture);

				Tap("Claim");
				Tap("Claim");
				Assert.NotNull(UIManager.GetInstance<LevelUpScreen>());
				Assert.True(game.FramesUntil(() => screen.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("IDLE")));
				Tap("Claim");
				Assert.True(game.FramesUntil(() => UIManager.GetInstance<LevelUpScreen>() == null));
				Assert.True(loopDone);
			}
			finally
			{
				RewardManager.Instance.OnRewardLoopComplete -= onDone;
			}
		}

		/// <summary>
		/// The game's bags reveal their items tap by tap and grant them; the emblem that pays for a hero's
		/// last costume shows it unlocked, the next bag says how many are left, and no bag stays pending.
		/// </summary>
		[Fact]
		public void BlindBag_RevealsItsItemsTapByTap_AndItsEmblemUnlocksTheLastCostume()
		{
			Hero batman = DataManager.Instance.GetHeroByName("Batman");
			Costume last = batman.Costumes[batman.Costumes.Count - 1];
			// Emblems picked up in runs, one short of the last costume.
			while (UserManager.Instance.GetEmblemAmount(batman) < last.RequiredEmblems - 1)
			{
				GameManager.Instance.EmblemCollected(batman);
			}
			Assert.True(last.IsLocked);
			List<BlindBagReward> bags = new List<string> { "GROUP_I_1", "GROUP_I_2", "GROUP_J_1" }.ConvertAll(b => Resources.Load<BlindBagReward>("Progress/BlindBags/" + b));
			int shields = BoosterInventoryManager.Instance.GetTotalBoosterType(BoostersType.SHIELD);
			int xp = UserManager.Instance.Xp;

			RewardManager.Instance.GiveBlindBags(bags);
			BlindBag view = WaitFor<BlindBag>(game);
			TextMeshProUGUI needMore = view.transform.Find("NeedMore").GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI remaining = view.transform.Find("RemainingBags").GetComponent<TextMeshProUGUI>();
			for (int taps = 0; taps < 20 && remaining.text == ""; taps++)
			{
				Tap("Tap");
				game.Frames(40);
			}
			Assert.Equal("Unlocked!", needMore.text);
			Assert.Matches("^<color=#[0-9a-f]{8}>1</color> bags left$", remaining.text);
			OpenBlindBags(game);

			Assert.False(last.IsLocked);
			Assert.Equal(xp + bags.Sum(b => b.tokensNumber), UserManager.Instance.Xp);
			Assert.Equal(shields + 1, BoosterInventoryManager.Instance.GetTotalBoosterType(BoostersType.SHIELD));
			Assert.Empty(global::Framework.Core.Preference.ActiveProfile.GetValue<List<string>>("PendingBlindBags"));
		}

		[Fact]
		public void HeroCustomization_EquipsTheChosenCostume()
		{
			List<Hero> team = new List<Hero>(GameManager.Instance.Team);
			Hero batman = team[0];
			Costume worn = batman.CurrentCostume;
			try
			{
				HeroCustomizationScreen screen = Show<HeroCustomizationScreen>(game, ViewLayers.Prompt, new HeroCustomizationInfo(team));
				Assert.Equal((string)batman.HeroNameTextID, screen.transform.Find("HeroName").GetComponent<TextMeshProUGUI>().text);
				Assert.Equal("Batcycle", screen.transform.Find("HeroPowerDesc").GetComponent<TextMeshProUGUI>().text);

				Tap("CostumesTab");
				Carousel carousel = screen.GetComponentInChildren<Carousel>();
				Assert.Equal(batman.Costumes.Count, carousel.GetSize());
				CostumeItem other = null;
				for (int i = 0; i < carousel.GetSize(); i++)
				{
					CostumeItem item = carousel.GetComponent<CostumeItem>(i);
					Assert.Equal(item.GetCostumeData() != worn && !item.GetCostumeData().IsLocked, item.GetButton().interactable);
					if (item.GetCostumeData() != worn)
						other = item;
				}
				UserManager.Instance.AddTemporaryUnlocked(other.GetCostumeData());
				other.RefreshItemState(batman);

				Tap(other.GetButton());
				Assert.Same(other.GetCostumeData(), batman.CurrentCostume);
				Assert.False(other.GetButton().interactable);

				Tap("HeroesBack");
				Assert.True(game.FramesUntil(() => UIManager.GetInstance<HeroCustomizationScreen>() == null));
			}
			finally
			{
				UserManager.Instance.TemporaryUnlockedObjects.Clear();
				batman.CurrentCostume = worn;
			}
		}

		[Fact]
		public void DailyTryout_AppliesAHeroNotInTheTeam_ThroughTheSwapPrompt()
		{
			Hero[] team = (Hero[])GameManager.Instance.Team.Clone();
			Hero outsider = DataManager.Instance.PlayableHeroes.Find(h => Array.IndexOf(team, h) < 0);
			UnlockablePP pp = new UnlockablePP { Id = outsider.Costumes[0].Id, startTime = DateTime.Now.AddHours(-20) };
			TryoutViewInfo info = new TryoutViewInfo { tryout = new Tryout(pp, outsider.Costumes[0]) };
			try
			{
				DailyTryoutScreen daily = Show<DailyTryoutScreen>(game, ViewLayers.Prompt, info);
				string countdown = daily.transform.Find("TryoutPanel/Countdown").GetComponent<TextMeshProUGUI>().text;
				Assert.Matches("^0[34]:[0-5][0-9]:[0-5][0-9]$", countdown);
				Assert.Equal("The classic Cyborg armour.", daily.transform.Find("TryoutPanel/TryoutDescription").GetComponent<TextMeshProUGUI>().text);

				Tap("ApplyTryout");
				SwapHeroTryOutScreen swap = WaitFor<SwapHeroTryOutScreen>(game);
				Assert.False(daily.transform.Find("TryoutPanel/ApplyTryout").gameObject.activeSelf);
				Assert.False(swap.transform.Find("SwapConfirm").gameObject.activeSelf);

				Tap("Slot2");
				Tap("SwapConfirm");
				Assert.Same(outsider, GameManager.Instance.Team[1]);
				Assert.Same(team[0], GameManager.Instance.Team[0]);
				Assert.True(game.FramesUntil(() => UIManager.GetInstance<SwapHeroTryOutScreen>() == null));
			}
			finally
			{
				GameManager.Instance.Team = team;
			}
		}
	}
}
