using UnityEngine;
using Framework.Core;

namespace Framework.Pooling
{
	/// <summary>
	/// Spawns and removes objects through ObjectPoolController, so poolable prefabs are reused.
	/// </summary>
	public static class Pool
	{
		public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			return ObjectPoolController.Instantiate(prefab, position, rotation);
		}

		public static void Destroy(GameObject instance)
		{
			ObjectPoolController.Destroy(instance);
		}
	}
}
