using System;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// A gauge that its owner fills toward maxValue (usually by the frame time). Use empties it;
	/// OnReady is raised by every Fill or SetReady that leaves it full, until Use empties it again.
	/// </summary>
	[Serializable]
	public class Cooldown
	{
		public float maxValue;

		private float value;

		public event GenericEventHandler OnReady;

		/// <summary>
		/// The filled part, from 0 to 1; a cooldown with no length is always ready.
		/// </summary>
		public float PercentReady
		{
			get { return maxValue > 0f ? Mathf.Clamp01(value / maxValue) : 1f; }
		}

		/// <summary>
		/// Empties the gauge, so it has to fill again before the next OnReady.
		/// </summary>
		public void Use()
		{
			value = 0f;
		}

		public void Fill(float amount)
		{
			value = Mathf.Min(value + amount, maxValue);
			if (value >= maxValue && OnReady != null)
				OnReady();
		}

		public void SetReady()
		{
			value = maxValue;
			if (OnReady != null)
				OnReady();
		}
	}
}
