using UnityEngine;

namespace Framework.Camera
{
	/// <summary>
	/// The reference is used to transform the world space of the target, into a local space.
	/// </summary>
	[AddComponentMenu("")]
	[Descriptor(Name = "Reference Positioner", Description = "Take a target and apply it to the local space of another.")]
	public class CameraReferencePositioner : CameraPositioner
	{
		[Inspect]
		[CreateDerived]
		public CameraTarget target;
		
		[Inspect]
		[CreateDerived]
		public CameraTarget reference;

		public override CameraTransform Process(CameraTransform transform)
		{
			if (target != null)
			{
				transform.position = target.GetPosition();
			}

			if (reference != null)
			{
				// Only rotates about the world origin; the reference position is never added. With
				// no target, the incoming camera position is rotated instead.
				transform.position = (reference.GetOrientation() * (transform.position));
			}

			return transform;
		}
	}
}
