using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// Marks a prefab whose instances ObjectPoolController reuses: destroying an instance through
	/// the controller deactivates it and keeps it for the next Instantiate.
	/// </summary>
	public class PoolableObject : MonoBehaviour
	{
		/// <summary>
		/// How many inactive instances Preload makes.
		/// </summary>
		public int preloadCount = 1;

		/// <summary>
		/// The pool this instance belongs to; null on the prefab itself.
		/// </summary>
		internal ObjectPoolController.ObjectPool pool;

		/// <summary>
		/// How many times this instance went back to its pool (PoolableReference checks it).
		/// </summary>
		internal int recycleCount;
	}
}
