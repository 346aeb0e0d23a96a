/*
 * Places copies of a template along a spline and destroys them along with this object. Awake sizes
 * the instances array and starts the Spawn coroutine. Spawn creates one copy per frame, either at
 * evenly spread normalised positions (Count) or at fixed distance steps (Distance). OnDestroy
 * removes whatever was created.
 */
using System.Collections;
using UnityEngine;

namespace Framework.Pathing
{
	public class SplineSpawner : MonoBehaviour
	{
		public enum SpawnType
		{
			Count,
			Distance
		}

		[SerializeField]
		private GameObject	template = null;

		[SerializeField]
		private Spline	spline = null;

		[SerializeField]
		private SpawnType type = SpawnType.Count;

		private GameObject[]	instances;

		[SerializeField]
		private bool isActive = true;

		//////////////////////////////////////////////////////////////////////////
		/// Count
		//////////////////////////////////////////////////////////////////////////

		[SerializeField, Inspect("IsSpawnCount")]
		private int		count = 5;

		//////////////////////////////////////////////////////////////////////////
		/// Distance
		//////////////////////////////////////////////////////////////////////////

		[SerializeField, Inspect("IsSpawnCount", false)]
		private float	distance = 5;

		public bool IsSpawnCount() { return type == SpawnType.Count; }
		
		void Awake()
		{
			// With no template or spline, or when inactive, instances stays null, and OnDestroy
			// returns early for that case.
			if (template == null || spline == null || !isActive) { return; }
			if (type == SpawnType.Count)
			{
				instances = new GameObject[count];
			}
			else
			{
				// The division truncates, so a 23-unit spline with distance 5 gets 4 slots at 0,
				// 5, 10 and 15. Spawn recomputes the same bound, so it must match this size.
				instances = new GameObject[(int)(spline.TotalLength / distance)];
			}

			StartCoroutine(Spawn());
		}
		
		IEnumerator Spawn()
		{
			// Nothing spawns until the frame after Awake, and each later copy waits another frame.
			// The object can therefore be destroyed with instances only partly filled, and
			// OnDestroy skips the empty slots.
			yield return null;

			if (type == SpawnType.Count)
			{
				for (var i = 0; i < count; ++i)
				{
					// Spreads count points over the normalised range 0..1 so the first and last
					// land on the spline ends; with count 5, t is 0, 0.25, 0.5, 0.75, 1. A count
					// of 1 places its one instance at the start.
					var position = spline.Evaluate(i / (float)Mathf.Max(count - 1, 1));
					instances[i] = Instantiate(template, position, Quaternion.identity) as GameObject;
                    
					yield return null;
				}
			}
			else
			{
				var total = spline.TotalLength;
				for (var i = 0; i < (int)(total / distance); ++i)
				{
					var position = spline.GetPosition(i * distance);
					instances[i] = Instantiate(template, position, Quaternion.identity) as GameObject;

					yield return null;
				}
			}
		}
		
		void OnDestroy()
		{
			if (instances == null) { return; }
			for (var i = 0; i < instances.Length; ++i)
			{
				if (instances[i] == null) { continue; }
				Destroy(instances[i]);
				instances[i] = null;
			}
		}
	}
}
