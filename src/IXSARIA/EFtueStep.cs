namespace IXSARIA
{
	/// <summary>
	/// Tutorial progress: one step per tutorial mission, in play order (FtueManager adds one per
	/// mission completed), then DONE. The intro names are the same steps seen from the run and
	/// the mission screens, so both names compare alike.
	/// </summary>
	public enum EFtueStep
	{
		STEP_1_1 = 0,
		BEGIN = STEP_1_1,
		LETS_RUN = STEP_1_1,
		STEP_1_2 = 1,
		STEP_1 = STEP_1_2,
		INTRO_MISSION_SELECTED_1 = STEP_1_2,
		SWAP_HERO = STEP_1_2,
		STEP_1_3 = 2,
		INTRO_MISSION_FAILED_2 = STEP_1_3,
		STEP_1_4 = 3,
		INTRO_3 = STEP_1_4,
		FURY = STEP_1_4,
		STEP_2_1 = 4,
		STEP_2_2 = 5,
		STEP_2_3 = 6,
		STEP_2_4 = 7,
		STEP_2_5 = 8,
		DONE = 9
	}
}
