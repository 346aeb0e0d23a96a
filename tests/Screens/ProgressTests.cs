/*
 * Checks reward and hero screens against the state that earlier play left: blind bags granted
 * through RewardManager, hero customization, and the daily tryout with its swap prompt. Counts are
 * snapshotted before acting and compared afterwards, since the shared booted game keeps progress
 * between tests. Team changes are undone in finally blocks.
 */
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

		/// <summary>
		/// The game's bags reveal their items tap by tap and grant them; an emblem (given while a hero has a costume to
		/// unlock) shows the costume it works toward, as unlocked once the hero's emblems pay for it (the emblems that play
		/// gave before count), the next bag says how many are left, and no bag stays pending.
		/// </summary>
		[Fact]
		public void BlindBag_RevealsItsItemsTapByTap_AndItsEmblemShowsTheCostumeItWorksToward()
		{
			List<Hero> heroes = DataManager.Instance.PlayableHeroes;
			// The snapshot follows PlayableHeroes order, so emblems[i] pairs with heroes[i].
			List<int> emblems = heroes.ConvertAll(h => UserManager.Instance.GetEmblemAmount(h));
			List<BlindBagReward> bags = new List<string> { "GROUP_I_1", "GROUP_I_2", "GROUP_J_1" }.ConvertAll(b => Resources.Load<BlindBagReward>("Progress/BlindBags/" + b));
			int shields = BoosterInventoryManager.Instance.GetTotalBoosterType(BoostersType.SHIELD);
			int xp = UserManager.Instance.Xp;

			RewardManager.Instance.GiveBlindBags(bags);
			BlindBag view = WaitFor<BlindBag>(game);
			TextMeshProUGUI needMore = view.transform.Find("NeedMore").GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI remaining = view.transform.Find("RemainingBags").GetComponent<TextMeshProUGUI>();
			// A bag's emblem goes to a hero with a costume still to unlock; play may have unlocked them all.
			bool costumesLeft = DataManager.Instance.HeroesWithCostumesToUnlock.Count > 0;
			// Taps until NeedMore shows text. If no hero has a costume left, no emblem will come,
			// so the loop stops once the next-bag counter appears instead. The loop is capped at
			// 20 taps, 40 frames apart.
			for (int taps = 0; taps < 20 && needMore.text == "" && (costumesLeft || remaining.text == ""); taps++)
			{
				Tap("Tap");
				game.Frames(40);
			}
			// won is the first hero whose emblems rose, or -1 if none did.
			int won = heroes.FindIndex(h => UserManager.Instance.GetEmblemAmount(h) > emblems[heroes.IndexOf(h)]);
			Assert.Equal(costumesLeft, won >= 0);
			if (won >= 0)
			{
				int held = UserManager.Instance.GetEmblemAmount(heroes[won]);
				// The target is the first costume needing more emblems than the hero held before.
				// With 3 held and requirements of 2 and 5, it is the 5 one: holding 6 afterwards
				// reads "Unlocked!", holding 4 reads "Get 1 more".
				Costume costume = heroes[won].Costumes.Find(c => c.RequiredEmblems > emblems[won]);
				if (held >= costume.RequiredEmblems)
				{
					Assert.Equal("Unlocked!", needMore.text);
					Assert.False(costume.IsLocked);
				}
				else
					Assert.Equal("Get " + (costume.RequiredEmblems - held) + " more <color=#ece654>emblems</color>", needMore.text);
			}
			for (int taps = 0; taps < 20 && remaining.text == ""; taps++)
			{
				Tap("Tap");
				game.Frames(40);
			}
			// The counter's color is any eight hex digits. OpenBlindBags then opens whatever is
			// left.
			Assert.Matches("^<color=#[0-9a-f]{8}>1</color> bags left$", remaining.text);
			OpenBlindBags(game);

			// XP rises by the sum of the bags' tokensNumber, shields by one, and PendingBlindBags
			// ends empty.
			Assert.Equal(xp + bags.Sum(b => b.tokensNumber), UserManager.Instance.Xp);
			Assert.Equal(shields + 1, BoosterInventoryManager.Instance.GetTotalBoosterType(BoostersType.SHIELD));
			Assert.Empty(global::Framework.Core.Preference.ActiveProfile.GetValue<List<string>>("PendingBlindBags"));
		}

		/// <summary>A costume that play unlocked (emblems, or the daily tryout's) is worn on its tap; the one worn before goes back on the same way.</summary>
		[Fact]
		public void HeroCustomization_EquipsTheChosenCostume()
		{
			List<Hero> team = new List<Hero>(GameManager.Instance.Team);
			Hero batman = team[0];
			Costume worn = batman.CurrentCostume;
			HeroCustomizationScreen screen = Show<HeroCustomizationScreen>(game, ViewLayers.Prompt, new HeroCustomizationInfo(team));
			Assert.Equal((string)batman.HeroNameTextID, screen.transform.Find("HeroName").GetComponent<TextMeshProUGUI>().text);
			Assert.Equal("Batcycle", screen.transform.Find("HeroPowerDesc").GetComponent<TextMeshProUGUI>().text);

			Tap("CostumesTab");
			Carousel carousel = screen.GetComponentInChildren<Carousel>();
			Assert.Equal(batman.Costumes.Count, carousel.GetSize());
			CostumeItem other = null, wornItem = null;
			for (int i = 0; i < carousel.GetSize(); i++)
			{
				CostumeItem item = carousel.GetComponent<CostumeItem>(i);
				// A costume's button is interactable only when the costume is unlocked and not the
				// one worn.
				Assert.Equal(item.GetCostumeData() != worn && !item.GetCostumeData().IsLocked, item.GetButton().interactable);
				if (item.GetCostumeData() == worn)
					wornItem = item;
				else if (!item.GetCostumeData().IsLocked)
					other = item;
			}
			Assert.True(other != null, "play unlocked no other costume of Batman");

			// Equipping the other costume disables its button and enables the worn one's; tapping
			// that one puts the first costume back.
			Tap(other.GetButton());
			Assert.Same(other.GetCostumeData(), batman.CurrentCostume);
			Assert.False(other.GetButton().interactable);
			Assert.True(wornItem.GetButton().interactable);
			Tap(wornItem.GetButton());
			Assert.Same(worn, batman.CurrentCostume);

			Tap("HeroesBack");
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<HeroCustomizationScreen>() == null));
		}

		[Fact]
		public void DailyTryout_AppliesAHeroNotInTheTeam_ThroughTheSwapPrompt()
		{
			// A copy of the team is kept so the finally block can restore it as it was.
			Hero[] team = (Hero[])GameManager.Instance.Team.Clone();
			Hero outsider = DataManager.Instance.PlayableHeroes.Find(h => Array.IndexOf(team, h) < 0);
			// The tryout began 20 hours ago; the countdown must read between 03:00:00 and
			// 04:59:59.
			UnlockablePP pp = new UnlockablePP { Id = outsider.Costumes[0].Id, startTime = DateTime.Now.AddHours(-20) };
			TryoutViewInfo info = new TryoutViewInfo { tryout = new Tryout(pp, outsider.Costumes[0]) };
			try
			{
				DailyTryoutScreen daily = Show<DailyTryoutScreen>(game, ViewLayers.Prompt, info);
				string countdown = daily.transform.Find("TryoutPanel/Countdown").GetComponent<TextMeshProUGUI>().text;
				Assert.Matches("^0[34]:[0-5][0-9]:[0-5][0-9]$", countdown);
				Assert.Equal("The classic Cyborg armour.", daily.transform.Find("TryoutPanel/TryoutDescription").GetComponent<TextMeshProUGUI>().text);

				// Applying hides the apply button, and the swap prompt keeps SwapConfirm hidden
				// until a slot is picked.
				Tap("ApplyTryout");
				SwapHeroTryOutScreen swap = WaitFor<SwapHeroTryOutScreen>(game);
				Assert.False(daily.transform.Find("TryoutPanel/ApplyTryout").gameObject.activeSelf);
				Assert.False(swap.transform.Find("SwapConfirm").gameObject.activeSelf);

				// Slot2 replaces Team[1] and leaves Team[0] in place.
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
