/*
 * Holds designer-set lists of heroes, bios and skills and answers lookups over them by guid, by
 * name or by skill id. One helper gathers locked content that is not temporarily unlocked. Both
 * the random reward pick and the guid lookup call that helper, so they only see content still to
 * unlock. A cheat adds each such costume and ability to the user manager's temporarily unlocked
 * objects.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections.Generic;
using Framework;
using Framework.Core;
using Framework.Cheat;
using GridBasedRunner;
using IXSARIA.Procedural;

namespace IXSARIA
{
	[System.Serializable]
	public class DataManager : Manager<DataManager>
	{
		public IXSARIAProceduralData IXSARIAProceduralData;

		[SerializeField]
		private List<Bio> bios;

		/// <summary>
		/// FormerlySerializedAs keeps values that were saved under the old field name allHeroes
		/// when this field is loaded.
		/// </summary>
		[FormerlySerializedAs("allHeroes")]
		[SerializeField]
		private List<Hero> playableHeroes;

		[SerializeField]
		private List<Skill> unlockableAbilities;

		[SerializeField]
		private List<Skill> defaultAbilities;

		public List<Skill> UnlockableAbilities
		{
			get { return unlockableAbilities; }
		}

		public List<Skill> DefaultAbilities
		{
			get { return defaultAbilities; }
		}

		public List<Bio> Bios
		{
			get
			{
				return bios;
			}
		}

		/// <summary>
		/// Builds a fresh list on each get. As a side effect it sets the static
		/// costumesAvailableForUnlock flag: true when at least one hero has locked costumes, false
		/// when none do.
		/// </summary>
		public List<string> HeroesWithCostumesToUnlock
		{
			get
			{
				List<string> heroesWithUnlockableCostumes = new List<string>();
				for (int i = 0; i < PlayableHeroes.Count; i++)
				{
					Hero hero = PlayableHeroes[i];
					if (hero.LockedCostumes > 0)
					{
						heroesWithUnlockableCostumes.Add(hero.heroName);
					}
				}

				if (heroesWithUnlockableCostumes.Count <= 0)
				{
					costumesAvailableForUnlock = false;
				}
				else
				{
					costumesAvailableForUnlock = true;
				}

				return heroesWithUnlockableCostumes;
			}
		}

		/// <summary>
		/// Starts true and changes only when HeroesWithCostumesToUnlock is read, so it can be out
		/// of date until then.
		/// </summary>
		public static bool costumesAvailableForUnlock = true;

		public List<Hero> PlayableHeroes
		{
			get
			{
				return playableHeroes;
			}
		}
        
		[Cheat("UnLockAll ability and costumes", KeyCode.U, KeyCode.None)]
		public static void UnLockAllCheat()
		{
			for (int i = 0; i < IXSARIA.DataManager.Instance.playableHeroes.Count; i++)
			{
				Hero hero = IXSARIA.DataManager.Instance.playableHeroes[i];

				for (int j = 0; j < hero.Costumes.Count; j++)
				{
					Costume costume = hero.Costumes[j];
					if (costume.IsLocked && !costume.isTemporarlyUnlocked)
					{
						Manager<UserManager>.Instance.TemporaryUnlockedObjects.Add(costume);
					}
				}

				for (int j = 0; j < hero.Abilitys.Count; j++)
				{
					Ability ability = hero.Abilitys[j];
					if (ability.IsLocked && !ability.isTemporarlyUnlocked)
					{
						Manager<UserManager>.Instance.TemporaryUnlockedObjects.Add(ability);
					}
				}
			}
		}

		/// <summary>
		/// Fills a fixed three-slot array in guid order, and unmatched guids and unused slots stay
		/// null. For example, two guids fill slots 0 and 1 and leave slot 2 null.
		/// </summary>
		public Hero[] BuildTeam(List<SerializableGuid> guids)
		{
			Hero[] temp = new Hero[3];

				for (int i = 0; i < guids.Count; i++)
				{
					temp[i] = GetHeroByGuid(guids[i]);
				}

			return temp;
		}

		/// <summary>
		/// Returns the first hero, in list order, that owns an ability with the same id as the
		/// skill, or null.
		/// </summary>
		public Hero FindHeroWithSkill(Skill skill)
		{
			for (int i = 0; i < PlayableHeroes.Count; i++)
			{
				Hero h = PlayableHeroes[i];
				for (int j = 0; j < h.Abilitys.Count; j++)
				{
					if (h.Abilitys[j].Id.Equals(skill.Id))
					{
						return h;
					}
				}
			}

			return null;
		}

		public iUnlockable GetARandomLockediUnlockable()
		{
			List<iUnlockable> ListCostumes;
			List<iUnlockable> ListAbilities;

			GetAvailableUnlockables(out ListCostumes, out ListAbilities);

			bool availableCostumes = ListCostumes.Count > 0;
			bool availableAbilities = ListAbilities.Count > 0;

			// Costumes are picked about 40% of the time when any exist, and always when no ability
			// is left; otherwise an ability is tried. Null comes back when neither list has items.
			bool pickCostume = availableCostumes && (UnityEngine.Random.Range(0f, 1f) > 0.6f || !availableAbilities);

			if (pickCostume)
			{
				// The int overload of Random.Range excludes its upper bound, so with 3 costumes
				// the index is 0, 1 or 2. RoundToInt leaves that int unchanged.
				int randomInt = Mathf.RoundToInt(UnityEngine.Random.Range(0, ListCostumes.Count));
				return ListCostumes[randomInt];
			}
			else if (availableAbilities)
			{
				int randomInt = Mathf.RoundToInt(UnityEngine.Random.Range(0, ListAbilities.Count));
				return ListAbilities[randomInt];
			}

			return null;
		}

		public Hero GetHeroByGuid(SerializableGuid guid)
		{
			for (int i = 0; i < PlayableHeroes.Count; i++)
			{
				Hero h = PlayableHeroes[i];
				if (h.Id.Equals(guid))
				{
					return h;
				}
			}

			return null;
		}

		public Hero GetHeroByName(string heroName)
		{
			for (int i = 0; i < PlayableHeroes.Count; i++)
			{
				Hero h = PlayableHeroes[i];
				if (h.heroName == heroName)
				{
					return h;
				}
			}

			return null;
		}

		/// <summary>
		/// Searches only locked content that is not temporarily unlocked, abilities first and then
		/// costumes, so anything already unlocked gives null. joinedList is the abilities list
		/// itself, extended in place.
		/// </summary>
		public iUnlockable GetUnlockableById(SerializableGuid guid)
		{
			List<iUnlockable> ListCostumes;
			List<iUnlockable> ListAbilities;

			GetAvailableUnlockables(out ListCostumes, out ListAbilities);
			List<iUnlockable> joinedList = ListAbilities;

			joinedList.AddRange(ListCostumes);

			for (int i = 0; i < joinedList.Count; i++)
			{
				if (joinedList[i].Id.Equals(guid))
				{
					return joinedList[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Costumes are gathered for every hero, even a locked one, but abilities are gathered only
		/// from unlocked heroes, so a locked hero's abilities are never offered.
		/// </summary>
		void GetAvailableUnlockables(out List<iUnlockable> iUnlockableCostumes, out List<iUnlockable> iUnlockableAbilities)
		{
			iUnlockableCostumes = new List<iUnlockable>();
			iUnlockableAbilities = new List<iUnlockable>();

			for (int i = 0; i < playableHeroes.Count; i++)
			{
				Hero hero = playableHeroes[i];

				for (int j = 0; j < hero.Costumes.Count; j++)
				{
					Costume costume = hero.Costumes[j];
					if (costume.IsLocked && !costume.isTemporarlyUnlocked)
					{
						iUnlockableCostumes.Add(costume);
					}
				}

				if (hero.IsLocked)
				{
					continue;
				}

				for (int j = 0; j < hero.Abilitys.Count; j++)
				{
					Ability ability = hero.Abilitys[j];
					if (ability.IsLocked && !ability.isTemporarlyUnlocked)
					{
						iUnlockableAbilities.Add(ability);
					}
				}
			}			
		}
	}
}
