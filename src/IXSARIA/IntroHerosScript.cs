using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// Added to the two intro heroes when the run starts: they run off ahead of the runner and
	/// are removed.
	/// </summary>
	public class IntroHerosScript : MonoBehaviour
	{
		public float SpeedFactor = 1.5f;
		public float LifeTime = 2f;

		void Update()
		{
			float speed = Runner.Instance != null ? Runner.Instance.Speed.Value : 0f;
			transform.position += Vector3.forward * speed * SpeedFactor * Time.deltaTime;

			LifeTime -= Time.deltaTime;
			if (LifeTime <= 0)
			{
				Destroy(gameObject);
			}
		}
	}
}
