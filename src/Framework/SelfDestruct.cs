using UnityEngine;

using DebugView;

using Framework.Core;

namespace Framework
{
	/// <summary>
	/// Self destruct.
	/// A simple timer to destroy an object after a certain amount of time.
	/// </summary>
	[AdvancedInspector]
	public class SelfDestruct : MonoBehaviour
	{
		private float timer;

		[Inspect] public float delay = 10;

		private void OnEnable()
		{
			// Reset on each enable, so a pooled object gets the full delay again.
			timer = delay;
		}

		private void Update()
		{
			timer -= Time.deltaTime;

			if (timer <= 0)
			{
				// Sent back to the pool rather than destroyed, and called every frame until this
				// object is disabled.
				ObjectPoolController.Destroy(gameObject);
			}
		}
	}
}
