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
		/// </summary>
		public void Unlock()
		{
			if (Reward != null)
			{
				Reward.GetReward();
			}
		}
	}
}
