/*
 * Builds one camera pose from up to three child targets, each of which supplies only the axes its
 * mask selects. Targets are applied in the order A, B, C, so when two masks share an axis the
 * later target's value wins. An axis that no assigned target selects, or whose target is null,
 * stays at zero. Position copies components directly, while orientation copies Euler angle
 * components in degrees and then rebuilds a rotation from them.
 */
using System;
using UnityEngine;

namespace Framework.Camera
{
	[Descriptor(Name = "Axis Splitter Target")]
	[AddComponentMenu("")]
	public class CameraAxisSplitterTarget : CameraTarget
	{
		[SerializeField]
		[Inspect]
		[CreateDerived]
		private CameraTarget targetA;
		
		[Descriptor(Name = "Target A Axis")]
		[Enum(true)]
		[Inspect]
		[SerializeField]
		private Axis targetAAxis;

		[Inspect]
		[SerializeField]
		[CreateDerived]
		private CameraTarget targetB;
		
		[Descriptor(Name = "Target B Axis")]
		[Enum(true)]
		[SerializeField]
		[Inspect]
		private Axis targetBAxis;

		[SerializeField]
		[CreateDerived]
		[Inspect]
		private CameraTarget targetC;
		
		[Descriptor(Name = "Target C Axis")]
		[SerializeField]
		[Enum(true)]
		[Inspect]
		private Axis targetCAxis;


		public override UnityEngine.Vector3 GetPosition()
		{
			UnityEngine.Vector3 position = UnityEngine.Vector3.zero;

			if (targetA != null)
			{
				Assign(targetAAxis, ref position, targetA.GetPosition());
			}

			if (targetB != null)
			{
				Assign(targetBAxis, ref position, targetB.GetPosition());
			}

			if (targetC != null)
			{
				Assign(targetCAxis, ref position, targetC.GetPosition());
			}

			return position;
		}

		/// <summary>
		/// Copies each component whose flag is set in the mask and leaves the others untouched. For
		/// example, A with X|Z and B with Y gives (A.x, B.y, A.z).
		/// </summary>
		private void Assign(Axis axis, ref Vector3 output, Vector3 input)
		{
			if ((axis & Axis.X) == Axis.X)
			{
				output.x = input.x;
			}
			if ((axis & Axis.Y) == Axis.Y)
			{
				output.y = input.y;
			}
			if ((axis & Axis.Z) == Axis.Z)
			{
				output.z = input.z;
			}
		}

		public override UnityEngine.Quaternion GetOrientation()
		{
			// Starts from zero angles, so an axis that no target selects produces no rotation
			// about that axis.
			UnityEngine.Vector3 orientation = UnityEngine.Vector3.zero;

			if (targetA != null)
			{
				Assign(targetAAxis, ref orientation, targetA.GetOrientation().eulerAngles);
			}

			if (targetB != null)
			{
				Assign(targetBAxis, ref orientation, targetB.GetOrientation().eulerAngles);
			}

			if (targetC != null)
			{
				Assign(targetCAxis, ref orientation, targetC.GetOrientation().eulerAngles);
			}

			// The mixed angles come from separate rotations, so the result matches none of the
			// child targets unless one mask covers all three axes.
			return Quaternion.Euler(orientation);
		}
	}
}
