using UnityEngine;
using Framework.Core;

namespace Framework.FX
{
	/// <summary>
	/// An effect prefab and how it is spawned: on a target, which it follows, or at a place.
	/// The instance is removed after its duration, or, with no duration, once its particles stop.
	/// </summary>
	[CreateAssetMenu]
	public class FXDefinition : ScriptableObject
	{
		public GameObject prefab;
		public Vector3 offset;
		public bool followTarget = true;
		/// <summary>
		/// Seconds the instance lives; zero or less leaves it to its particles (SelfDestructFX).
		/// </summary>
		public float duration;

		public GameObject Spawn(GameObject target)
		{
			return Spawn(target, duration);
		}

		public GameObject Spawn(GameObject target, float duration)
		{
			GameObject instance = Create(target.transform.TransformPoint(offset), target.transform.rotation);
			if (instance == null)
				return null;
			if (followTarget)
				instance.transform.parent = target.transform;
			Remove(instance, duration);
			return instance;
		}

		public GameObject Spawn(Vector3 position, Quaternion rotation, bool selfDestruct)
		{
			GameObject instance = Create(position + offset, rotation);
			if (instance != null && selfDestruct)
				Remove(instance, duration);
			return instance;
		}

		private GameObject Create(Vector3 position, Quaternion rotation)
		{
			if (prefab == null)
				return null;
			return ObjectPoolController.Instantiate(prefab, position, rotation);
		}

		private static void Remove(GameObject instance, float duration)
		{
			if (duration > 0)
				Destroy(instance, duration);
			else if (instance.GetComponent<SelfDestructFX>() == null)
				instance.AddComponent<SelfDestructFX>();
		}
	}
}
