using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// A behaviour that registers itself while enabled, so every live instance of a type can be
	/// listed without searching the scene. Subclasses that need OnEnable or OnDisable override
	/// them and call the base.
	/// </summary>
	public class RegisteredMonoBehaviour : MonoBehaviour
	{
		private static List<RegisteredMonoBehaviour> instances = new List<RegisteredMonoBehaviour>();

		protected virtual void OnEnable()
		{
			if (!instances.Contains(this))
				instances.Add(this);
		}

		protected virtual void OnDisable()
		{
			instances.Remove(this);
		}

		/// <summary>
		/// The enabled instances of T, in the order they were enabled.
		/// </summary>
		public static T[] GetInstances<T>() where T : RegisteredMonoBehaviour
		{
			instances.RemoveAll(i => i == null);
			List<T> result = new List<T>();
			foreach (RegisteredMonoBehaviour instance in instances)
			{
				T typed = instance as T;
				if (typed != null)
					result.Add(typed);
			}
			return result.ToArray();
		}
	}
}
