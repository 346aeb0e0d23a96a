using System;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// The boss of a boss mission: it runs the grid ahead of the runner like a missile, and when
	/// the mission's distance is covered it stops and the fight (the quick-time targets of the
	/// BossFightPrefab) begins. Its Life is what the targets take away.
	/// </summary>
	public class Boss : Missile
	{
		public static Boss CurrentBoss;

		public float Life = 3;
		/// <summary>
		/// Seconds a quick-time target stays up, and the range of its size.
		/// </summary>
		public float TargetLifeTime = 2;
		public float TargetMinSize = 0.8f;
		public float TargetMaxSize = 1.2f;

		[NonSerialized]
		public bool BossFightStarted;

		void Awake()
		{
			CurrentBoss = this;
		}

		protected override void FixedUpdate()
		{
			base.FixedUpdate();

			if (BossFightStarted || GameManager.Instance == null || GameManager.Instance.CurrentMission == null)
				return;

			Mission mission = GameManager.Instance.CurrentMission;
			if (mission.DistanceTraveled >= mission.DistanceToTravel)
				StartFight();
		}

		public void StartFight()
		{
			BossFightStarted = true;
			speed.Target = 0;

			if (Runner.Instance != null)
				Runner.Instance.StopRunning();
			if (IngameHudScreen.Instance != null)
				IngameHudScreen.Instance.HideForBoss();

			GameObject fight = Instantiate(GameManager.Instance.BossFightPrefab);
			RunnerGameManager.AllObjects.Add(fight);
		}

		void OnDestroy()
		{
			if (CurrentBoss == this)
				CurrentBoss = null;
		}
	}
}
