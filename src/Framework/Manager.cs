using UnityEngine;

namespace Framework
{
	/// <summary>
	/// What the Universe calls on every manager it keeps, before their Start.
	/// </summary>
	public interface IManager
	{
		void Deserialize();
	}

	/// <summary>
	/// Base of the singleton managers. Several managers declare their own Awake without calling
	/// a base one, so the instance is found on first use rather than registered in Awake.
	/// </summary>
	public class Manager<T> : MonoBehaviour, IManager where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
				}
				return instance;
			}
		}

		/// <summary>
		/// Reads the manager's saved state from the active profile; called by the Universe once
		/// the profile is loaded.
		/// </summary>
		public virtual void Deserialize()
		{
		}
	}
}
