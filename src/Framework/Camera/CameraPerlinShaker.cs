/*
 * Offsets the camera by smooth Perlin noise sampled along time, one sample per axis, centred on
 * zero and scaled per axis and by intensity.
 */
using UnityEngine;

namespace Framework.Camera
{
	[Descriptor(Name = "Perlin Shaker")]
	[AddComponentMenu("")]
	public class CameraPerlinShaker : CameraShaker
	{
		[RangeValue(0f, 100f)]
		[Inspect]
		public float frequency = 0.5f;

		[RangeValue(0f, 100f)]
		[Inspect]
		public float intensity = 0.5f;

		[Inspect]
		public Vector3 axes = Vector3.one;

		public override CameraTransform Process(CameraTransform transform)
		{
			float seed = Time.time * frequency;

			Vector3 shake = new Vector3(
				(Mathf.PerlinNoise(0f, seed) - 0.5f) * axes.x,
				(Mathf.PerlinNoise(seed, 0f) - 0.5f) * axes.y,
				(Mathf.PerlinNoise(seed, seed) - 0.5f) * axes.z
				) * intensity;

			// Rotating the shake by the camera rotation makes axes act in camera-local terms.
			transform.position += (transform.rotation * shake);

			return transform;
		}

	}
}
