/*
 * Combines a list of sub-targets into one camera target. The position is the mean of their
 * positions, and the orientation is the product of their orientations taken in list order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Camera
{
	[AddComponentMenu("")]
	[Descriptor(Name = "Multi Target", Description = "Returns the average of all sub-targets")]
	public class CameraMultiTarget : CameraTarget
	{
		[SerializeField]
		private List<CameraTarget> targets = new List<CameraTarget>();

		[Inspect, CreateDerived]
		public List<CameraTarget> Targets
		{
			get { return targets; }
			set { targets = value; }
		}


		#region Unity Methods
		private void OnDrawGizmos()
		{
			if (targets.Count == 0)
			{
				return;
			}

			Gizmos.color = new Color(0f, 1f, 0.25f, 0.5f);
			Gizmos.DrawSphere(GetPosition(), 0.1f);
		}
		#endregion

		/// <summary>
		/// Returns the plain mean of the sub-target positions. Targets at (0,0,0) and (2,0,4) give
		/// (1,0,2). An empty list gives the world origin.
		/// </summary>
		public override Vector3 GetPosition()
		{
			int amounts = 0;
			Vector3 position = Vector3.zero;
			for (int i = 0, amount = targets.Count; i < amount; i++)
			{
				CameraTarget target = targets[i];
				position += target.GetPosition();
				amounts++;
			}

			// Dividing by at least one keeps an empty list from dividing by zero, so it yields the
			// zero vector.
			position /= Mathf.Max(amounts, 1);

			return position;
		}

		public override Quaternion GetOrientation()
		{
			Quaternion combined = Quaternion.identity;
			for (int i = 0, amount = targets.Count; i < amount; i++)
			{
				CameraTarget target = targets[i];
				// Quaternion multiplication is not commutative, so reordering the list changes the
				// combined orientation.
				combined *= target.GetOrientation();
			}

			return combined;
		}
	}
}
