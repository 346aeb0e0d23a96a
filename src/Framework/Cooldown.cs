using System;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// A gauge that its owner fills toward maxValue (usually by the frame time). Use empties it;
	/// OnReady is raised once, when a Fill or SetReady makes it full.
	/// </summary>
	[Serializable]
	public class Cooldown
	{
		public float maxValue;

		private float value;
		private bool ready;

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
			ready = false;
		}

		public void Fill(float amount)
		{
			if (ready)
				return;
			value = Mathf.Min(value + amount, maxValue);
			if (value >= maxValue)
				BecomeReady();
		}

		public void SetReady()
		{
			value = maxValue;
			if (!ready)
				BecomeReady();
		}

		private void BecomeReady()
		{
			ready = true;
			if (OnReady != null)
				OnReady();
		}
	}
}
