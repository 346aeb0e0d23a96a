/*
 * Keeps up to two active challenges, picked in list order from Challenges, and stores completed
 * guids and active guid and progress pairs in the active preference profile. Loading waits until
 * the FTUE manager reports that the nav tutorial was shown. It then restores completion flags and
 * active progress, and saves at once. Each save retires finished active challenges into the
 * completed list, queues one blind-bag reward per retired challenge, refills the empty slots and
 * writes both lists.
 */
using UnityEngine;
using System.Collections.Generic;
using GridBasedRunner;
using System.Linq;
using Framework;
using Framework.Core;
using Framework.Cheat;

namespace IXSARIA
{
	/// <summary>
	/// Saved form of an active challenge: which challenge it is, by guid, and how far it had
	/// progressed.
	/// </summary>
	public class SavedChallenge
	{
		public SerializableGuid guid;
		public int progress;
	}

	[System.Serializable]
	public class ChallengeManager : Framework.Manager<ChallengeManager>
	{
		private const string ACTIVE_CHALLENGES = "ActiveChallenges";
		private const string CHALLENGES_COMPLETE = "ChallengesComplete";
		private const int NumberOfActiveChallenges = 2;

		public List<Chalenge> Challenges;
		public List<Chalenge> CurrentActiveChallenges = new List<Chalenge>();
		/// <summary>
		/// Guids of finished challenges. It is reloaded from the profile, appended to by
		/// SaveChallenges and written back whole.
		/// </summary>
		List<SerializableGuid> completedChallenges = new List<SerializableGuid>();
		/// <summary>
		/// Static, so the alternation between slots carries over from one use of the cheat to the
		/// next.
		/// </summary>
		static int cheatIndex = 0;

		/// <summary>
		/// Scans Challenges in list order and returns the earliest entry that is not complete, not
		/// skipped and not already active, or null when none qualifies.
		/// </summary>
		private Chalenge FirstNonCompleteNonActiveChallenge
		{
			get
			{
				foreach (Chalenge c in Challenges)
				{
					if (!c.IsComplete && !c.SkipChallenge && !CurrentActiveChallenges.Contains(c))
					{
						return c;
					}
				}

				return null;
			}
		}

		public void Start()
		{
			if (Manager<FtueManager>.Instance.IsNavTutoShowed)
			{
				StartChallenges();
			}
			else
			{
				Manager<FtueManager>.Instance.OnNavTutoShown += StartChallenges;
			}
		}

		void StartChallenges()
		{
			// Assigning null removes every handler on the event, so a later raise cannot start the
			// challenges a second time.
			Manager<FtueManager>.Instance.OnNavTutoShown = null;
			LoadChallenges();
			// Saving right after loading retires any challenge that is already complete, fills the
			// empty slots and writes the result back.
			SaveChallenges();
		}

		public void LoadChallenges()
		{
			//get the completed challenges
			if (Preference.ActiveProfile.HasKey(CHALLENGES_COMPLETE))
			{
				completedChallenges = Preference.ActiveProfile.GetValue<List<SerializableGuid>>(CHALLENGES_COMPLETE);

                for (int i = 0; i < completedChallenges.Count; i++)
				{
					Chalenge chalenge = GetChallengeById(completedChallenges[i]);
                    // A saved guid with no matching challenge gives null and is skipped.
                    if (chalenge != null)
                    {
                        chalenge.IsComplete = true;
                    }
                }
			}

			//get what challenges are active
			CurrentActiveChallenges = new List<Chalenge>();

			if (Preference.ActiveProfile.HasKey(ACTIVE_CHALLENGES))
			{
				List<SavedChallenge> activeChallenges = Preference.ActiveProfile.GetValue<List<SavedChallenge>>(ACTIVE_CHALLENGES);

                for (int i = 0; i < activeChallenges.Count; i++)
				{
					// A saved entry is dropped when its guid has no match or its challenge is not
					// a GamePlayChalenge; the next save rewrites the list without it.
					GamePlayChalenge c = GetChallengeById(activeChallenges[i].guid) as GamePlayChalenge;
					if (c == null)
					{
						continue;
					}

					// Defaults are reset before the stored progress is applied, so the progress
					// comes only from the save.
					c.SetDefaultValues();
					c.SetProgress(activeChallenges[i].progress);

					if (!c.IsActive)
					{
						c.Start();
					}

					CurrentActiveChallenges.Add(c);
				}
			}
		}

		public void SaveChallenges()
		{
			SavedChallenge c;
			List<SavedChallenge> activeChallenges = new List<SavedChallenge>();

			//if any of the challenges are finished, move them to the completed list and them give the player a reward for that challenge
			if (CurrentActiveChallenges.Count >= 2 && CurrentActiveChallenges[1].IsComplete)
			{
				completedChallenges.Add(CurrentActiveChallenges[1].guid);
				CurrentActiveChallenges.RemoveAt(1);

				//award
				BlindBagReward blindBag = Manager<RewardManager>.Instance.GetBlindBagForChallenge();
				Manager<UserManager>.Instance.AddPendingBlindBag(blindBag);
			}

			if (CurrentActiveChallenges.Count >= 1 && CurrentActiveChallenges[0].IsComplete)
			{
				completedChallenges.Add(CurrentActiveChallenges[0].guid);
				CurrentActiveChallenges.RemoveAt(0);

				//award
				BlindBagReward blindBag = Manager<RewardManager>.Instance.GetBlindBagForChallenge();
				Manager<UserManager>.Instance.AddPendingBlindBag(blindBag);
			}

			Preference.ActiveProfile.SetValue(CHALLENGES_COMPLETE, completedChallenges);
			Preference.Save();

			// Refilling happens before the active list is serialized, so newly picked challenges
			// are saved with progress 0.
			AquireChallenges();

			//save all the current active challenges
			for (int i = 0; i < CurrentActiveChallenges.Count; i++)
			{
				c = new SavedChallenge();
				c.guid = CurrentActiveChallenges[i].guid;
				c.progress = CurrentActiveChallenges[i].Progress;

				activeChallenges.Add(c);
			}

			Preference.ActiveProfile.SetValue(ACTIVE_CHALLENGES, activeChallenges);
			Preference.Save();
		}

		/// <summary>
		/// Adds challenges until two are active or none qualify. Each new one is reset, given zero
		/// progress and started if it is not already active.
		/// </summary>
		public void AquireChallenges()
		{
			//aquire
			Chalenge c = FirstNonCompleteNonActiveChallenge;

			//fill up the challenges
			while (CurrentActiveChallenges.Count < NumberOfActiveChallenges && c != null )
			{
				// The first lookup only guards loop entry. The property is queried again on each
				// pass because the previous pick is now active and excluded.
				c = FirstNonCompleteNonActiveChallenge;
				if (c == null)
				{
					break;
				}
				CurrentActiveChallenges.Add(c);

				(c as GamePlayChalenge).SetDefaultValues();
				(c as GamePlayChalenge).SetProgress(0);

				if (!c.IsActive)
				{
					c.Start();
				}
			}
		}

		/// <summary>
		/// Linear search by guid that returns the first match or null; callers treat null as an
		/// unknown saved entry.
		/// </summary>
		Chalenge GetChallengeById(SerializableGuid guid)
		{
			for (int i = 0; i < Challenges.Count; i++)
			{
				if (Challenges[i].guid.Equals(guid))
				{
					return Challenges[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Sets the active challenge at cheatIndex to its objective and completes it, then toggles
		/// cheatIndex between 0 and 1 so that repeated use alternates between the two slots.
		/// </summary>
		[Cheat("Complete Challenge", KeyCode.C, KeyCode.None)]
		public static void CompleteChallenge()
		{
            ((Manager<ChallengeManager>.Instance.CurrentActiveChallenges[cheatIndex] as GamePlayChalenge)).SetDefaultValues();
			((Manager<ChallengeManager>.Instance.CurrentActiveChallenges[cheatIndex] as GamePlayChalenge)).SetProgress(((Manager<ChallengeManager>.Instance.CurrentActiveChallenges[cheatIndex] as GamePlayChalenge)).Objective);
			((Manager<ChallengeManager>.Instance.CurrentActiveChallenges[cheatIndex] as GamePlayChalenge)).Complete();
			if (cheatIndex <= 0)
			{
				cheatIndex++;
			}
			else
			{
				cheatIndex--;
			}
		}
	}
}
