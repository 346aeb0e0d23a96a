/*
 * Adds a random offset inside a sphere of radius intensity, picking a new one each time more than
 * frequency seconds pass and holding it in between.
 */
using System;
using UnityEngine;

namespace Framework.Camera
{
	/// <summary>
	/// A random shaker.
	/// </summary>
	
	[AddComponentMenu("")]
	[Descriptor(Name = "Random Shaker")]
	public class CameraRandomShaker : CameraShaker
	{
		[RangeValue(0f, 100f)]
		[Inspect]
		public float frequency = 0.5f;
		
		[Inspect, RangeValue(0f, 100f)]
		public float intensity = 0.5f;

		private float delay = 0f;

		private Vector3 offset = new Vector3();

		public override CameraTransform Process(CameraTransform transform)
		{
			delay += Time.deltaTime;
			if( delay > frequency ) {
				// frequency acts as an interval in seconds, not as a rate.
				delay = 0f;
				offset = UnityEngine.Random.insideUnitSphere * intensity;
			}			

			transform.position += offset;

			return transform;
		}
	}
}
