/*
 * Missile that checks, after each base physics step, whether it is within Range of the runner and
 * trips the runner the first time it is; didHit blocks any later hit.
 */
using System;
using UnityEngine;
using GridBasedRunner;

namespace IXSARIA
{
	public class LoboBullet : GridBasedRunner.Missile
	{
		public float Range;
		private bool didHit;

		protected override void FixedUpdate()
		{
			base.FixedUpdate();
			this.DetectHitPlayer();
		}

		private void DetectHitPlayer()
		{
			if (didHit)
			{
				return;
			}
			// Full world-space distance between the two positions, not a grid distance.
			float magnitude = (transform.position - Runner.Instance.transform.position).magnitude;
			if (magnitude < Range)
			{
				Runner.Instance.Hit(null, BlockingType.Trip, false);
				didHit = true;
			}
		}
	}
}
