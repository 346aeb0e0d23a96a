using System;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// A value that follows its Target like a damped spring: each ApplyDamping moves Value toward
	/// Target with Mathf.SmoothDamp over the frame's delta time, Damping being the smooth time and
	/// Velocity the spring's state.
	/// </summary>
	[Serializable]
	public class DampedFloat
	{
		public float Target;
		public float Value;
		public float Velocity;
		public float Damping;

		public void ApplyDamping()
		{
			Value = Mathf.SmoothDamp(Value, Target, ref Velocity, Damping);
		}

		/// <summary>
		/// Jumps to the value at rest: Value and Target take it, Velocity is cleared.
		/// </summary>
		public void ForceImediateValue(float value)
		{
			Target = value;
			Value = value;
			Velocity = 0f;
		}
	}
}
