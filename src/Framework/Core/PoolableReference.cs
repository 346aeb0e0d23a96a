using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// A reference to a component on a pooled object that turns null once the object goes back
	/// to its pool, so a reused instance is never mistaken for the one that was referenced.
	/// </summary>
	public class PoolableReference<T> where T : Component
	{
		private T reference;
		private PoolableObject poolable;
		private int recycleCount;

		public T Get()
		{
			if (reference == null)
				return null;
			if (poolable != null && poolable.recycleCount != recycleCount)
			{
				reference = null;
				poolable = null;
			}
			return reference;
		}

		/// <summary>
		/// Keeps the component; one on an object without PoolableObject is only kept when
		/// allowNonPoolable is true (it then goes null only when destroyed).
		/// </summary>
		public void Set(T value, bool allowNonPoolable)
		{
			reference = null;
			poolable = null;
			if (value == null)
				return;
			PoolableObject found = value.GetComponent<PoolableObject>();
			if (found == null && !allowNonPoolable)
			{
				Debug.LogError("PoolableReference: " + value.name + " has no PoolableObject.");
				return;
			}
			reference = value;
			poolable = found;
			if (found != null)
				recycleCount = found.recycleCount;
		}
	}
}
