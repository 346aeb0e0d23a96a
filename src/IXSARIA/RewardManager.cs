/*
 * Hands out level-up, mission and challenge rewards and remembers which blind bags from the pool
 * have been redeemed. A reward id is resolved in rewardList and routed to the level-up or mission
 * flow; each flow shows a prompt view through UIManager and subscribes to OnClosedView so
 * OnRewardGiven fires when that screen closes, then unsubscribes. Redeemed blind bags are stored
 * as indices into blindBagsList in the active profile, loaded in Start and rewritten on each
 * redemption. Locked hero abilities are queued per hero in abilitiesToUnlock, and a hero's queue
 * becomes selectable when the hero is permanently unlocked or its costume unlock event arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Framework.UI;
using Framework.Core;
using GridBasedRunner;
using Framework;
using System;

namespace IXSARIA
{
	[Serializable]
	public class RewardManager : Manager<RewardManager>
	{
		[Serializable]
		public class BoostersDictionary : UDictionary<BoostersType,GameObject>{}

		[Serializable]
		public class EmblemsDictionary : UDictionary<string,GameObject>{}

        [Serializable]
        public class ChallengeRewardDictionary : UDictionary<LevelBlindBagGroup, float> { }

		private const string REDEEMED_LEVEL_UPS_KEY = "LevelUpsRedeemed";

		public GenericEventHandler OnRewardGiven;
		public GenericEventHandler OnRewardLoopComplete;

		public BoostersDictionary boosterPrefabs = new BoostersDictionary();
		public EmblemsDictionary emblemPrefabs = new EmblemsDictionary();

        public ChallengeRewardDictionary challengeRewardSystem = new ChallengeRewardDictionary();

		public List<Reward> rewardList;
		public List<BlindBagReward> blindBagsList;

		[SerializeField]
		private Framework.Utilities.SequencialRandom<Skill> abilitiesToUnlock = new Framework.Utilities.SequencialRandom<Skill>(true);
		private System.Type screenForRewardEnd;
		/// <summary>
		/// Holds positions in blindBagsList, not blind bag ids, so reordering that list changes
		/// which bags count as redeemed.
		/// </summary>
		private List<int> redeemedLevelUps = new List<int>();
		
		public void Start()
		{
			Manager<UserManager>.Instance.OnCostumeUnlocked += UnlockHeroAbilities;

			if(Preference.ActiveProfile.HasKey(REDEEMED_LEVEL_UPS_KEY))
			{
				redeemedLevelUps = Preference.ActiveProfile.GetValue<List<int>>(REDEEMED_LEVEL_UPS_KEY);
				
				//When HasKey is called, sometimes it'll return true for non-exisitng preferences. This is a workaround
				if(redeemedLevelUps == null) redeemedLevelUps = new List<int>();
			}
		}

		/// <summary>
		/// For each playable hero, abilities not yet unlocked are pushed from last to first into
		/// one column keyed by the hero's id; a hero with nothing locked gets no column.
		/// </summary>
		public void BuildAbilitiesToUnlockList(List<SerializableGuid> unlockedAbilities)
		{
			List<Hero> heroList = Manager<DataManager>.Instance.PlayableHeroes;

			for(int heroId = 0; heroId < heroList.Count; heroId++)
			{
				Hero currentHero = heroList[heroId];

				Column<Skill> column = null;

				for(int i = currentHero.Abilitys.Count-1; i >= 0; i--)
				{
					if(!unlockedAbilities.Contains(currentHero.Abilitys[i].Id))
					{
						if(column == null)
						{
							column = new Column<Skill>();
							column.Id = currentHero.Id;
						}
						
						column.Push(currentHero.Abilitys[i]);
					}
				}
				
				if(column != null)
				{
					abilitiesToUnlock.AddColumn(column);

					//If the character is permanently unlocked, do it here.
					if(currentHero.IsPermanentlyUnlocked)
					{
						abilitiesToUnlock.ForceAddSelection(currentHero.Id);
					}
				}
			}
		}
		
		public Skill GetRandomAbility()
		{
			return abilitiesToUnlock.PullObject();
		}

		public void UnlockHeroAbilities(object sender, Hero hero)
		{
			abilitiesToUnlock.ForceAddSelection(hero.Id);
		}

		/// <summary>
		/// Linear search comparing the string form of each Id; returns null when nothing matches.
		/// </summary>
		private Reward GetRewardById(string id)
		{
			for(int i = 0; i < rewardList.Count; i++)
			{
				if(rewardList[i].Id.ToString() == id)
				{
					return rewardList[i];
				}
			}

			return null;
		}

        public BlindBagReward GetBlindBagForChallenge()
        {
            // One uniform draw picks the group: up to 0.35 gives I, up to 0.65 J, up to 0.85 K,
            // above that L, e.g. 0.7 selects K, so about 35, 30, 20 and 15 percent. The bag is
            // fetched with redeem false, so challenge rewards are not recorded as redeemed.
            LevelBlindBagGroup group = LevelBlindBagGroup.NONE;

            float value = UnityEngine.Random.value;
            
            if (value <= 0.35)
                group = LevelBlindBagGroup.GROUP_I;
            else if(value > 0.35 && value <= 0.65)
                group = LevelBlindBagGroup.GROUP_J;
            else if(value > 0.65 && value <= 0.85)
                group = LevelBlindBagGroup.GROUP_K;
            else
                group = LevelBlindBagGroup.GROUP_L;

            return GetBlindBagFromGroup(group, false);
        }

		public void GiveReward(string rewardId)
		{
			Reward reward = GetRewardById(rewardId);

			// An unknown id yields null, which matches neither type, so nothing is given.
			if(reward is LevelReward)
			{
				GiveLevelUpReward(reward as LevelReward);
			}
			else if(reward is MissionReward)
			{
				GiveMissionReward(reward as MissionReward);
			}
		}

		public void GiveMissionReward(MissionReward reward)
		{
			GiveBlindBags(reward.BlindBags);
			reward.RewardGiven();		

			Preference.Save();
		}

		private void OnClosedBlindBagsView(IView screen, IViewInfo viewInfo)
		{
			// The handler removes itself on the first BlindBag screen close, so OnRewardGiven
			// fires once per subscription.
			if(screen.GetType() == typeof(BlindBag))
			{
				UIManager.OnClosedView -= OnClosedBlindBagsView;
				
				if(OnRewardGiven != null)OnRewardGiven();
			}
		}

		public void GiveLevelUpReward(LevelReward reward)
		{
			//If we're not giving any blindbags, fire an event after the message.
			if((reward.BlindBags == null || reward.BlindBags.Count < 1) && reward.group == EconomyManager.BlindBagGroup.Common)
			{
				UIManager.OnClosedView += OnClosedLevelUpView;
			}
			
			LevelUpViewInfo viewInfo = new LevelUpViewInfo(reward);

			UIManager.ShowView<LevelUpScreen>(ViewLayers.Prompt, viewInfo);
		}
		
		private void OnClosedLevelUpView(IView screen, IViewInfo viewInfo)
		{
			if(screen.GetType() == typeof(LevelUpScreen))
			{
				UIManager.OnClosedView -= OnClosedLevelUpView;
				
				if(OnRewardGiven != null)OnRewardGiven();
			}
		}

		public BlindBagReward GetBlindBagFromGroup(LevelBlindBagGroup group, bool redeem = true)
		{
			// Candidates are the group's unredeemed bags keyed by their list index. Unity's
			// Random.value can return exactly 1.0, giving index == Count, so it is stepped back;
			// e.g. 4 candidates and 0.6 give index 2. With none available it logs an error and
			// returns null.
			Dictionary<int,BlindBagReward> itemHaveList = new Dictionary<int, BlindBagReward>();

			for(int i = 0; i < blindBagsList.Count; i++)
			{
				BlindBagReward blindBag = blindBagsList[i];
				
				if(blindBag.group == group && !IsRewardRedeemed(i))
				{
					itemHaveList.Add(i,blindBag);
				}
			}

			if(itemHaveList.Count == 0)
			{
				Debug.LogError("There's no available rewards for this group... This should never happen!");
				return null;
			}
			
			int index = (int)(UnityEngine.Random.value * itemHaveList.Count);
			
			if(index == itemHaveList.Count)
			{
				index--;
			}

			if(redeem)
			{
				RedeemLevelUpReward(itemHaveList.ElementAt(index).Key);
			}

			return itemHaveList.ElementAt(index).Value;
		}

		private void RedeemLevelUpReward(int id)
		{		
			// The whole list is written back to the profile on each redemption so the next Start
			// reloads it.
			redeemedLevelUps.Add(id);
			Preference.ActiveProfile.SetValue(REDEEMED_LEVEL_UPS_KEY, redeemedLevelUps);
		}

		private bool IsRewardRedeemed(int index)
		{
			return redeemedLevelUps.Contains(index);
		}

		public GameObject GetBoosterPrefab(BoostersType type){

			GameObject booster = null;

			boosterPrefabs.TryGetValue(type, out booster);

			return booster;
		}

		public GameObject GetRandomEmblem(out string heroName)
		{
			List<string> availableEmblems = Manager<DataManager>.Instance.HeroesWithCostumesToUnlock;
			heroName = null;

			if(availableEmblems.Count <= 0) return null;

			// Same scaling as the blind bag pick: a draw of exactly 1.0 would land one past the
			// end and is pulled back to the last hero.
			int randomEmblem = (int)(UnityEngine.Random.value * availableEmblems.Count);

			if(randomEmblem >= availableEmblems.Count)
			{
				randomEmblem-=1;
			}

			heroName = availableEmblems[randomEmblem];

			GameObject emblem = null;

			emblemPrefabs.TryGetValue(heroName, out emblem);

			return emblem;
		}

		public GameObject GetEmblem(string heroName)
		{			
			GameObject emblem = null;
			
			emblemPrefabs.TryGetValue(heroName, out emblem);
			
			return emblem;
		}

		private BlindBagReward GetBlindBagById(string id)
		{
			for(int i = 0; i < blindBagsList.Count; i++)
			{
				if(blindBagsList[i].Id.ToString() == id)
				{
					return blindBagsList[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Ids that match no blind bag add null entries to the list shown. Unlike the other
		/// overload, this one only shows the view and does not register pending bags or save.
		/// </summary>
		public void GiveBlindBags(List<string> blindBagsId)
		{
			List<BlindBagReward> blindBags = new List<BlindBagReward>();

			for(int i = 0; i < blindBagsId.Count; i++)
			{
				blindBags.Add(GetBlindBagById(blindBagsId[i]));
			}
			
			UIManager.OnClosedView += OnClosedBlindBagsView;

			BlindBagViewInfo blindbagViewInfo = new BlindBagViewInfo(blindBags);

			UIManager.ShowView<BlindBag>(ViewLayers.Prompt, blindbagViewInfo);
		}

		/// <summary>
		/// The view gets its own copy of the list; the bags are registered as pending with
		/// UserManager and saved before the view is shown.
		/// </summary>
		public void GiveBlindBags(List<BlindBagReward> blindBags)
		{
			List<BlindBagReward> localBlindBagList = new List<BlindBagReward>();
			localBlindBagList.AddRange(blindBags);

			Manager<UserManager>.Instance.AddPendingBlindBags(blindBags);
			Preference.Save();
			
			UIManager.OnClosedView += OnClosedBlindBagsView;
			
			BlindBagViewInfo blindbagViewInfo = new BlindBagViewInfo(localBlindBagList);
			
			UIManager.ShowView<BlindBag>(ViewLayers.Prompt, blindbagViewInfo);
		}

		/// <summary>
		/// Only one end screen is remembered; the listener stays subscribed until a screen of
		/// exactly that type closes.
		/// </summary>
		public void ListenForRewardEnd(Type endScreen)
		{
			screenForRewardEnd = endScreen;
			UIManager.OnClosedView += OnClosedView;
		}

		public Ability GetRandomUnlockableSkill()
		{
			return null;
		}

		private void OnClosedView(IView screen, IViewInfo viewInfo)
		{
			if(screen.GetType() != screenForRewardEnd)
			{
				return;
			}

			if(OnRewardLoopComplete != null)OnRewardLoopComplete();

			UIManager.OnClosedView -= OnClosedView;
		}
	}
}
