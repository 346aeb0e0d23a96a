using System.Collections.Generic;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// Instantiates and destroys prefabs, reusing the instances of prefabs that carry a
	/// PoolableObject. Other prefabs are instantiated and destroyed as usual.
	/// </summary>
	public static class ObjectPoolController
	{
		/// <summary>
		/// The instances of one poolable prefab.
		/// </summary>
		public class ObjectPool
		{
			private readonly PoolableObject prefab;
			private readonly List<PoolableObject> inactive = new List<PoolableObject>();

			public ObjectPool(PoolableObject prefab)
			{
				this.prefab = prefab;
			}

			public PoolableObject[] GetInactiveObjects()
			{
				inactive.RemoveAll(o => o == null);
				return inactive.ToArray();
			}

			internal GameObject Take(Vector3 position, Quaternion rotation)
			{
				inactive.RemoveAll(o => o == null);
				PoolableObject instance;
				if (inactive.Count > 0)
				{
					instance = inactive[inactive.Count - 1];
					inactive.RemoveAt(inactive.Count - 1);
					instance.transform.position = position;
					instance.transform.rotation = rotation;
					instance.gameObject.SetActive(true);
				}
				else
				{
					instance = Create(position, rotation, true);
				}
				return instance.gameObject;
			}

			internal void Put(PoolableObject instance)
			{
				instance.recycleCount++;
				instance.gameObject.SetActive(false);
				if (!inactive.Contains(instance))
					inactive.Add(instance);
			}

			internal void Fill()
			{
				inactive.RemoveAll(o => o == null);
				while (inactive.Count < prefab.preloadCount)
				{
					inactive.Add(Create(prefab.transform.position, prefab.transform.rotation, false));
				}
			}

			private PoolableObject Create(Vector3 position, Quaternion rotation, bool active)
			{
				// The prefab is switched off while copied, so an instance wakes only once it is taken.
				bool prefabActive = prefab.gameObject.activeSelf;
				prefab.gameObject.SetActive(false);
				GameObject instance = Object.Instantiate(prefab.gameObject, position, rotation);
				prefab.gameObject.SetActive(prefabActive);
				PoolableObject poolable = instance.GetComponent<PoolableObject>();
				poolable.pool = this;
				if (active)
					instance.SetActive(true);
				return poolable;
			}

			/// <summary>
			/// Destroys the inactive instances and forgets the pool.
			/// </summary>
			public void Dispose()
			{
				foreach (PoolableObject instance in inactive)
				{
					if (instance != null)
						Object.Destroy(instance.gameObject);
				}
				inactive.Clear();
				pools.Remove(prefab);
			}
		}

		private static readonly Dictionary<PoolableObject, ObjectPool> pools = new Dictionary<PoolableObject, ObjectPool>();

		public static ObjectPool GetPool(PoolableObject prefab)
		{
			ObjectPool pool;
			if (!pools.TryGetValue(prefab, out pool))
			{
				pool = new ObjectPool(prefab);
				pools[prefab] = pool;
			}
			return pool;
		}

		/// <summary>
		/// Makes the prefab's preload count of inactive instances at once; nothing is left to wait
		/// for, so a coroutine yielding the result goes on next frame.
		/// </summary>
		public static object Preload(GameObject prefab)
		{
			PoolableObject poolable = prefab.GetComponent<PoolableObject>();
			if (poolable != null)
				GetPool(poolable).Fill();
			return null;
		}

		public static GameObject Instantiate(GameObject prefab)
		{
			return Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
		}

		public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			PoolableObject poolable = prefab.GetComponent<PoolableObject>();
			if (poolable == null)
				return InstantiateWithoutPool(prefab, position, rotation);
			return GetPool(poolable).Take(position, rotation);
		}

		public static GameObject InstantiateWithoutPool(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			return Object.Instantiate(prefab, position, rotation);
		}

		/// <summary>
		/// Puts a pooled instance back in its pool; destroys anything else.
		/// </summary>
		public static void Destroy(GameObject instance)
		{
			PoolableObject poolable = instance.GetComponent<PoolableObject>();
			if (poolable != null && poolable.pool != null)
				poolable.pool.Put(poolable);
			else
				Object.Destroy(instance);
		}
	}
}
