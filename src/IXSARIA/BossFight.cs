using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// Root of the boss fight prefab (its quick-time event canvas). The fight lasts while it
	/// lives; EndFight wins the mission through the animator's cleared state (ClearedMissionState),
	/// or loses it.
	/// </summary>
	public class BossFight : MonoBehaviour
	{
		public static BossFight Instance;
		public static bool isFighting;

		void Awake()
		{
			Instance = this;
			isFighting = true;
		}

		public void EndFight(bool won)
		{
			isFighting = false;

			if (won)
			{
				GetComponent<Animator>().Play("Cleared");
				return;
			}

			GameManager.Instance.CurrentMission.MissionLost();
			Destroy(gameObject);
		}

		void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
				isFighting = false;
			}
		}
	}
}
