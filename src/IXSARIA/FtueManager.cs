/*
 * Tracks the player's first-time-user-experience step and which one-off tutorials have been shown.
 * Init reads UserManager's chapter list to derive the current step from completed FTUE missions,
 * sends analytics for a fresh start, loads the tutorial flags from the active preference profile
 * and can apply a forced step for testing. StepCompleted then advances the step one value at a
 * time and unlocks the next chapter at fixed steps. Each tutorial property writes through to the
 * profile and saves at once.
 */
using UnityEngine;
using GridBasedRunner;

namespace IXSARIA
{
	public class FtueManager : Framework.Manager<FtueManager>
	{
		private const string NAV_TUTO_SAVE_ID = "isNavTutoShowed";
		private const string SHIELD_TUTO_SAVE_ID = "isShieldTutoShowed";
		private const string FURY_TUTO_SAVE_ID = "isFuryTutoShowed";
		private const string CUSTO_TUTO_SAVE_ID = "isCustoTutoShowed";
		private const string DJUMP_TUTO_SAVE_ID = "isDJumpTutoShowed";

		/// <summary>
		/// Raised when the navigation tutorial is marked shown, including once during Init if it
		/// was already shown, so listeners added after Init miss that call.
		/// </summary>
		public Framework.GenericEventHandler OnNavTutoShown;

		[SerializeField]
		private Hero heroRequiredForCustoTuto;
		[SerializeField]
		private int abilityIdRequiredForCustoTuto;
		public bool blockBackButton;
		public bool forceTutoStep;
		public EFtueStep forcedStep;
		/// <summary>
		/// Moved by adding one to its underlying enum value, so the step order depends on EFtueStep
		/// values being consecutive.
		/// </summary>
		private EFtueStep currentStep;
		private bool isNavTutoShowed;
		private bool isShieldTutoShowed;
		private bool isFuryTutoShowed;
		private bool isCustoTutoShowed;
		private bool isDJumpTutoShowed;

		public void Init()
		{
			SetCurrentState();
			// Only a player with no completed FTUE mission sends the start events; a player who is
			// resuming sends none.
			if (currentStep == EFtueStep.STEP_1_1)
			{
				Swrve.Instance.SendEvent("ftue.start");
				Swrve.Instance.SendEvent("ftue." + currentStep.ToString());
			}
			isNavTutoShowed = false;
			// A flag missing from the profile counts as not shown.
			if (Framework.Core.Preference.ActiveProfile.HasKey(NAV_TUTO_SAVE_ID))
			{
				isNavTutoShowed = Framework.Core.Preference.ActiveProfile.GetValue<bool>(NAV_TUTO_SAVE_ID);
			}
			if (OnNavTutoShown != null && isNavTutoShowed)
			{
				OnNavTutoShown();
			}
			isShieldTutoShowed = false;
			if (Framework.Core.Preference.ActiveProfile.HasKey(SHIELD_TUTO_SAVE_ID))
			{
				isShieldTutoShowed = Framework.Core.Preference.ActiveProfile.GetValue<bool>(SHIELD_TUTO_SAVE_ID);
			}
			isFuryTutoShowed = false;
			if (Framework.Core.Preference.ActiveProfile.HasKey(FURY_TUTO_SAVE_ID))
			{
				isFuryTutoShowed = Framework.Core.Preference.ActiveProfile.GetValue<bool>(FURY_TUTO_SAVE_ID);
			}
			isCustoTutoShowed = false;
			if (Framework.Core.Preference.ActiveProfile.HasKey(CUSTO_TUTO_SAVE_ID))
			{
				isCustoTutoShowed = Framework.Core.Preference.ActiveProfile.GetValue<bool>(CUSTO_TUTO_SAVE_ID);
			}
			isDJumpTutoShowed = false;
			if (Framework.Core.Preference.ActiveProfile.HasKey(DJUMP_TUTO_SAVE_ID))
			{
				isDJumpTutoShowed = Framework.Core.Preference.ActiveProfile.GetValue<bool>(DJUMP_TUTO_SAVE_ID);
			}
			// Override applied after loading: DONE completes the whole FTUE, and any other step
			// rewrites mission progress to match it.
			if (forceTutoStep)
			{
				currentStep = forcedStep;
				if (currentStep == EFtueStep.DONE)
				{
					HackToSkipTuto();
				}
				else
				{
					HackToForceStep();
				}
			}
		}

		/// <summary>
		/// Counts completed FTUE missions in chapter and mission order and stops at the first
		/// incomplete one. Example: two completed missions followed by an open one leave
		/// currentStep two values past STEP_1_1, and any completed mission after the open one is
		/// not counted.
		/// </summary>
		private void SetCurrentState()
		{
			currentStep = EFtueStep.STEP_1_1;
			for (int i = 0; i < Framework.Manager<UserManager>.Instance.NumNonProceduralChapters; i++)
			{
				if (Framework.Manager<UserManager>.Instance.GetChapterAtIndex(i).IsFtue)
				{
					for (int j = 0; j < Framework.Manager<UserManager>.Instance.GetChapterAtIndex(i).Missions.Count; j++)
					{
						if (Framework.Manager<UserManager>.Instance.GetChapterAtIndex(i).Missions[j].IsCompleted)
						{
							currentStep += 1;
							continue;
						}
						return;
					}
				}
			}
		}

		/// <summary>
		/// Advances one step. After STEP_1_4 it first unlocks chapter index 1 and that chapter's
		/// first mission, and after STEP_2_5 it does the same for chapter index 2, saving missions
		/// each time. At DONE it does nothing. The analytics event names the new step, and reaching
		/// DONE updates the tryout and sends the end event.
		/// </summary>
		public void StepCompleted()
		{
			if (currentStep == EFtueStep.STEP_1_4)
			{
				Framework.Manager<UserManager>.Instance.GetChapterAtIndex(1).Locked = false;
				Framework.Manager<UserManager>.Instance.GetChapterAtIndex(1).Missions[0].IsLocked = false;
				Framework.Manager<UserManager>.Instance.SaveAllMissionsData();
			}
			else if (currentStep == EFtueStep.STEP_2_5)
			{
				Framework.Manager<UserManager>.Instance.GetChapterAtIndex(2).Locked = false;
				Framework.Manager<UserManager>.Instance.GetChapterAtIndex(2).Missions[0].IsLocked = false;
				Framework.Manager<UserManager>.Instance.SaveAllMissionsData();
			}
			if (currentStep != EFtueStep.DONE)
			{
				currentStep += 1;
				Swrve.Instance.SendEvent("ftue." + currentStep.ToString());
				if (currentStep == EFtueStep.DONE)
				{
					Framework.Manager<UserManager>.Instance.UpdateTryout();
					Swrve.Instance.SendEvent("ftue.end");
				}
			}
		}

		public EFtueStep CurrentStep
		{
			get
			{
				return currentStep;
			}
		}

		public bool IsNavTutoShowed
		{
			get
			{
				return isNavTutoShowed;
			}
			// Fires OnNavTutoShown only when set to true, then persists the flag and saves on
			// every assignment; the other tutorial setters persist the same way without an event.
			set
			{
				isNavTutoShowed = value;
				if (OnNavTutoShown != null && isNavTutoShowed)
				{
					OnNavTutoShown();
				}
				Framework.Core.Preference.ActiveProfile.SetValue(NAV_TUTO_SAVE_ID, isNavTutoShowed);
				Framework.Core.Preference.Save();
			}
		}

		public bool IsShieldTutoShowed
		{
			get
			{
				return isShieldTutoShowed;
			}
			set
			{
				isShieldTutoShowed = value;
				Framework.Core.Preference.ActiveProfile.SetValue(SHIELD_TUTO_SAVE_ID, isShieldTutoShowed);
				Framework.Core.Preference.Save();
			}
		}

		public bool IsDoubleJumpTutoShowed
		{
			get
			{
				return isDJumpTutoShowed;
			}
			set
			{
				isDJumpTutoShowed = value;
				Framework.Core.Preference.ActiveProfile.SetValue(DJUMP_TUTO_SAVE_ID, isDJumpTutoShowed);
				Framework.Core.Preference.Save();
			}
		}

		public bool IsFuryTutoShowed
		{
			get
			{
				return isFuryTutoShowed;
			}
			set
			{
				isFuryTutoShowed = value;
				Framework.Core.Preference.ActiveProfile.SetValue(FURY_TUTO_SAVE_ID, isFuryTutoShowed);
				Framework.Core.Preference.Save();
			}
		}

		public bool IsCustoTutoShowed
		{
			get
			{
				return isCustoTutoShowed;
			}
			set
			{
				isCustoTutoShowed = value;
				Framework.Core.Preference.ActiveProfile.SetValue(CUSTO_TUTO_SAVE_ID, isCustoTutoShowed);
				Framework.Core.Preference.Save();
			}
		}

		/// <summary>
		/// Reads the required level of the ability at index abilityIdRequiredForCustoTuto on the
		/// configured hero. Example: a required level of 5 and a player level of 5 give true unless
		/// the tutorial was already shown.
		/// </summary>
		public bool IsCustoTutoReady()
		{
			int requiredLevel = heroRequiredForCustoTuto.Abilitys[abilityIdRequiredForCustoTuto].RequiredLevel;
			return !isCustoTutoShowed && Framework.Manager<UserManager>.Instance.CurrentLevel >= requiredLevel;
		}

		public Hero HeroRequiredForCustoTuto
		{
			get
			{
				return heroRequiredForCustoTuto;
			}
		}

		public int AbilityIdRequiredForCustoTuto
		{
			get
			{
				return abilityIdRequiredForCustoTuto;
			}
		}

		/// <summary>
		/// Marks every FTUE chapter and its missions unlocked and completed. It then unlocks only
		/// the first locked non-FTUE chapter and that chapter's first mission, and saves the
		/// profile.
		/// </summary>
		private void HackToSkipTuto()
		{
			for (int i = 0; i < Framework.Manager<UserManager>.Instance.NumNonProceduralChapters; i++)
			{
				Chapter chapter = Framework.Manager<UserManager>.Instance.GetChapterAtIndex(i);
				if (chapter.IsFtue)
				{
					chapter.Locked = false;
					chapter.Complete = true;
					for (int j = 0; j < chapter.Missions.Count; j++)
					{
						chapter.Missions[j].IsLocked = false;
						chapter.Missions[j].IsCompleted = true;
					}
					continue;
				}
				if (chapter.Locked)
				{
					chapter.Locked = false;
					chapter.Missions[0].IsLocked = false;
					break;
				}
			}
			Framework.Manager<UserManager>.Instance.SaveProfile(false);
		}

		/// <summary>
		/// Locks and clears every chapter, then walks missions in chapter order and unlocks
		/// currentStep's underlying value plus one of them. All but the last unlocked mission are
		/// completed. Example: value 2 unlocks three missions, completes the first two and returns
		/// with the third open.
		/// </summary>
		private void HackToForceStep()
		{
			for (int i = 0; i < Framework.Manager<UserManager>.Instance.NumNonProceduralChapters; i++)
			{
				Chapter chapter = Framework.Manager<UserManager>.Instance.GetChapterAtIndex(i);
				chapter.Locked = true;
				chapter.Complete = false;
				for (int j = 0; j < chapter.Missions.Count; j++)
				{
					chapter.Missions[j].IsLocked = true;
					chapter.Missions[j].IsCompleted = false;
				}
			}
			int missionsToUnlock = (int)(currentStep + 1);
			for (int k = 0; k < Framework.Manager<UserManager>.Instance.NumNonProceduralChapters; k++)
			{
				Chapter chapter = Framework.Manager<UserManager>.Instance.GetChapterAtIndex(k);
				chapter.Locked = false;
				for (int l = 0; l < chapter.Missions.Count; l++)
				{
					chapter.Missions[l].IsLocked = false;
					missionsToUnlock--;
					if (missionsToUnlock < 1)
					{
						return;
					}
					chapter.Missions[l].IsCompleted = true;
				}
				// Reached only when every mission of this chapter was passed without returning.
				chapter.Complete = true;
			}
			Framework.Manager<UserManager>.Instance.SaveAllMissionsData();
		}

		/// <summary>
		/// Cheat bound to L with LeftControl. It completes every chapter except the last, then
		/// marks the second-to-last chapter and its final mission incomplete before saving.
		/// </summary>
		[Framework.Cheat.Cheat("Force Last Mission", KeyCode.L, KeyCode.LeftControl)]
		public static void HackToForceLastMission()
		{
			for (int i = 0; i < Framework.Manager<UserManager>.Instance.NumNonProceduralChapters - 1; i++)
			{
				Chapter chapter = Framework.Manager<UserManager>.Instance.GetChapterAtIndex(i);
				chapter.Locked = false;
				chapter.Complete = true;
				for (int j = 0; j < chapter.Missions.Count; j++)
				{
					chapter.Missions[j].IsLocked = false;
					chapter.Missions[j].IsCompleted = true;
				}
			}
			Chapter lastMissionChapter = Framework.Manager<UserManager>.Instance.GetChapterAtIndex(Framework.Manager<UserManager>.Instance.NumNonProceduralChapters - 2);
			lastMissionChapter.Complete = false;
			lastMissionChapter.Missions[lastMissionChapter.Missions.Count - 1].IsCompleted = false;
			Framework.Manager<UserManager>.Instance.SaveAllMissionsData();
		}
	}
}
