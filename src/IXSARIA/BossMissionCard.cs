using GridBasedRunner;

namespace IXSARIA
{
	/// <summary>
	/// Card of a boss mission; it shows and plays the mission as any mission card. The screen has
	/// no locked boss card, so a locked boss mission shows its lock on this one, with no play
	/// button, as the locked card does.
	/// </summary>
	public class BossMissionCard : MissionCard
	{
		public new void Init(Mission mission, int? missionId = null)
		{
			base.Init(mission, missionId);

			bool locked = mission.IsLocked && !MissionSelectionScreen.forceUnlockMissions;
			this.lockedButton.SetActive(locked);
			if (locked)
			{
				this.playButton.gameObject.SetActive(false);
			}
		}
	}
}
