/*
 * Supplies a camera target from a referenced GameObject. The position is the object's position
 * plus an offset, applied in world axes or rotated by this target's orientation. The orientation
 * treats the same offset as Euler angles on top of the object's rotation.
 */
using UnityEngine;
using Framework.Logic;

namespace Framework.Camera
{
	[Descriptor(Name = "GameObject Target")]
	[AddComponentMenu("")]
	public class CameraGameObjectTarget : CameraTarget
	{
		[Inspect]
		public Space space;

		[Inspect]
		public GameObjectReference target = new GameObjectReference();

		[Inspect]
		public Vector3 offset = Vector3.zero;

		#region Unity Methods
		private void OnDrawGizmos()
		{
			if (target == null)
			{
				return;
			}

			Gizmos.color = new Color(0f, 1f, 0f, 0.5f);
			Gizmos.DrawSphere(GetPosition(), 0.1f);
		}
		#endregion

		public override Vector3 GetPosition()
		{
			// A missing object makes both methods fall back to the origin and the identity
			// rotation.
			var obj = (GameObject)target;
			if (obj == null)
			{
				return Vector3.zero;
			}

			if (space == Space.World)
			{ return obj.transform.position + offset; }

			return GetOrientation() * offset + obj.transform.position;
		}

		public override Quaternion GetOrientation()
		{
			var obj = (GameObject)target;
			if (obj == null)
			{
				return Quaternion.identity;
			}

			return Quaternion.Euler(offset) * obj.transform.rotation;
		}
	}
}
