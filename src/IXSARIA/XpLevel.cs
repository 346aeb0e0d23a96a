using Framework;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// One entry of the level table: the XP needed to leave the level and the reward given when
	/// it is left.
	/// </summary>
	[CreateAssetMenu()]
	public class XpLevel : ScriptableObject
	{
		public int XpRequired;
		public Reward Reward;

		/// <summary>
		/// Called by UserManager when the player levels past this entry; hands out its reward.
		/// The reward stays pending until it is claimed, so a quit before that gives it at the
		/// next start; a mission's result has made it pending already, and it is pending once.
		/// </summary>
		public void Unlock()
		{
			if (Reward != null)
			{
				Manager<UserManager>.Instance.PendingRewardGiven(Reward);
				Manager<UserManager>.Instance.AddPendingReward(Reward);
				Reward.GetReward();
			}
		}
	}
}
