using UnityEngine;

namespace Framework.Camera
{
	/// <summary>
	/// Recoil is a shaker that simulate at firearm with a proper recoil. Upon push operation,
	/// the recoil is applied and the behavior expect the client to stop the shaker after.
	/// </summary>
	[AddComponentMenu("")]
	[Descriptor(Name = "Recoil Shaker", Description = "Push the camera back, in a firearm recoil fashion.")]
	public class CameraRecoilShaker : CameraShaker
	{
		/// <summary>
		/// Is the shaker running.
		/// </summary>
		private bool running;
		
		/// <summary>
		/// The current timer of the shaker.
		/// </summary>
		private float timer;

		/// <summary>
		/// The intensity of the position recoil movement
		/// </summary>
		[Inspect]
		public float positionStrength = 5.0f;

		/// <summary>
		/// The intensity of the rotation recoil movement
		/// </summary>
		[Inspect]
		public float rotationStrength = 25.0f;
		
		/// <summary>
		/// Duration of the recoil upon push operation.
		/// </summary>
		[Inspect]
		public float time = 5.0f;

		#if UNITY_EDITOR
		void OnGUI()
		{
			if (GUI.Button(new Rect(100, 100, 100, 100), "Fire"))
			{
				this.Push();
			}
		}
		#endif
		
		/// <summary>
		/// Pushing again mid-recoil resets the timer to the full duration and replays the recoil
		/// from the start.
		/// </summary>
		public void Push()
		{
			running = true;
			timer = this.time;
		}
		
		public override CameraTransform Process(CameraTransform transform)
		{
			if (!running)
			{
				return transform;
			}
			
			// Percent of time where the function click to 1.0f, in the center of its time.
			float focalTime = (time * 0.3f);

			// Time of translation of the half wavelength.
			float timeFocalRecoil = (time * 0.7f);
			
			// Percentage of progression in the translation (0.0f to 1.0f).
			float lambda;
			
			// Convert the real time to a percent of progression
			if (timer > timeFocalRecoil)
			{
				// Kick phase covers the first 30% of the duration: with time 5 it lasts 1.5 s, and
				// lambda rises from 0 to 1 as the timer goes from 5 to 3.5.
				lambda = (focalTime - (timer - timeFocalRecoil)) / focalTime;
			}
			
			// Release
			else
			{
				// Release phase: lambda falls from 1 at timer 3.5 back to 0 at timer 0.
				lambda = timer / timeFocalRecoil;
			}

			// 0 to 1 half wave-length
			float back = -Mathf.Sin(lambda * Mathf.PI / 2) * Time.deltaTime;

			// The push is along the camera's local Z before the pitch is added, so it moves back
			// against the current view direction.
			transform.position += transform.rotation * new Vector3(0.0f, 0.0f, back * this.positionStrength);
      		transform.rotation *= Quaternion.Euler(new Vector3(back * this.rotationStrength, 0.0f, 0.0f));
			
			// Stops on the first frame the timer reaches zero or below.
			timer -= Time.deltaTime;
			
			if (timer <= 0.0f)
			{
				running = false;
			}
			
			return transform;
		}
	}
}
