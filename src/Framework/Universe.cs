using System;
using UnityEngine;
using Framework.Core;
using Framework.AssetBundle;

namespace Framework
{
	/// <summary>
	/// Root of the boot object. Keeps the managers beside it alive across scene loads, loads the
	/// profile and hands it to the managers (Deserialize) before their Start, and runs coroutines
	/// for objects that are not behaviours.
	/// </summary>
	public class Universe : MonoBehaviour
	{
		/// <summary>
		/// Resources path of the boot prefab holding the Universe and the managers.
		/// </summary>
		private const string BOOT_PREFAB = "GameManager";

		private static Universe instance;

		/// <summary>
		/// Optional prefab of data managers, instantiated under the Universe on demand.
		/// </summary>
		public GameObject dataManagerPrefab;

		private GameObject dataManager;

		public static Universe Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<Universe>();
				}
				return instance;
			}
		}

		void Awake()
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Runs before the Start of the managers that follow it on the boot object.
		/// </summary>
		void Start()
		{
			Preference.Load();

			foreach (IManager manager in GetComponentsInChildren<IManager>(true))
			{
				manager.Deserialize();
			}

			// The bundle list (or the offline fallback) raises OnUpdated, which loads the audio and localization.
			AssetBundleDatabase.UpdateBundles();
		}

		/// <summary>
		/// Instantiates the data manager prefab under the Universe, once.
		/// </summary>
		public void InstanciateDataManager()
		{
			if (dataManager == null && dataManagerPrefab != null)
			{
				dataManager = Instantiate(dataManagerPrefab);
				dataManager.transform.SetParent(transform);
			}
		}

		/// <summary>
		/// Makes sure a manager of the given type exists when a scene is played without the boot
		/// scene: loads the boot prefab, and adds the manager to it if the prefab lacks one.
		/// </summary>
		public static void EditorLoad(Type type)
		{
			if (Instance == null)
			{
				GameObject boot = Instantiate(Resources.Load<GameObject>(BOOT_PREFAB));
				boot.name = BOOT_PREFAB;
			}

			foreach (Component component in Instance.GetComponentsInChildren<Component>(true))
			{
				if (type.IsInstanceOfType(component))
					return;
			}
			Instance.gameObject.AddComponent(type);
		}
	}
}
