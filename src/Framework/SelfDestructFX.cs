using UnityEngine;

namespace Framework
{
	/// <summary>
	/// Destroys its object once none of its particle systems is playing.
	/// </summary>
	public class SelfDestructFX : MonoBehaviour
	{
		private void LateUpdate()
		{
			foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
			{
				if (particles.isPlaying)
					return;
			}
			Destroy(gameObject);
		}
	}
}
