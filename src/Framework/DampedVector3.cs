using System;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// A position that follows its Target like a damped spring: each ApplyDamping moves Value
	/// toward Target with Vector3.SmoothDamp over the frame's delta time, Damping being the smooth
	/// time and Velocity the spring's state.
	/// </summary>
	[Serializable]
	public class DampedVector3
	{
		public Vector3 Target;
		public Vector3 Value;
		public Vector3 Velocity;
		public float Damping;

		public void ApplyDamping()
		{
			Value = Vector3.SmoothDamp(Value, Target, ref Velocity, Damping);
		}

		/// <summary>
		/// Jumps to the value at rest: Value and Target take it, Velocity is cleared.
		/// </summary>
		public void ForceImediateValue(Vector3 value)
		{
			Target = value;
			Value = value;
			Velocity = Vector3.zero;
		}
	}
}
