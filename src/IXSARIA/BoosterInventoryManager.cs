/*
 * Keeps a count of boosters per type in a serialized dictionary and writes every change to the
 * active preference profile, under a key made of a fixed prefix and the enum name. Start loads the
 * stored counts by passing them through AddBooster. Loaded counts are therefore summed onto any
 * counts already set in the dictionary, and each sum is written back at once.
 */
using UnityEngine;
using System;
using Framework;
using Framework.Core;

namespace IXSARIA
{
	public class BoosterInventoryManager : Framework.Manager<BoosterInventoryManager> 
	{
		[System.Serializable]
		public class BoostersDictionary : UDictionary<BoostersType, int>
		{

		}

		private const string BOOSTER_SAVE = "booster_";
		[SerializeField]
		public BoostersDictionary Boosters = new BoostersDictionary();

		void Start()
		{
			Load();
		}

		public void AddBooster(BoostersType type, int nbToAdd)
		{
			int cptBoost;
			if (Boosters.TryGetValue(type, out cptBoost))
			{
				Boosters[type] = cptBoost + nbToAdd;
			}
			else
			{
				Boosters.Add(type, nbToAdd);
			}
			Save(type, Boosters[type]);
		}

		public void RemoveBooster(BoostersType type, int nbToRemove = 1)
		{
			int cptBoost;
			if (Boosters.TryGetValue(type, out cptBoost))
			{
				int cptTotal = cptBoost - nbToRemove;
				// Removing more than is held clamps to zero: with 3 held, removing 5 stores 0. A
				// type that was never added is left untouched and is not saved.
				Boosters[type] = cptTotal < 0 ? 0 : cptTotal;
				Save(type, Boosters[type]);
			}
		}

		public int GetTotalBoosterType(BoostersType boosterType)
		{
			int total;
			if (Boosters.TryGetValue(boosterType, out total))
			{
				return total;
			}

			return 0;
		}

		private void Load()
		{
			System.Array boosterTypes = System.Enum.GetValues(typeof(BoostersType));
			for (int i = 0; i < boosterTypes.Length; i++)
			{
				string nameToSave = BOOSTER_SAVE + boosterTypes.GetValue(i);
				if (Preference.ActiveProfile.HasKey(nameToSave))
				{
					AddBooster((BoostersType)boosterTypes.GetValue(i), Preference.ActiveProfile.GetValue<Int32>(nameToSave));
				}
			}
		}

		private void Save(BoostersType type, int nbElement)
		{
			Preference.ActiveProfile.SetValue(BOOSTER_SAVE + type.ToString(), nbElement);
		}
	}
}
