/*
 * Edits asset-bundle settings on a shared IConfig before the game boots. Initialize fills the
 * server URL field and the version input from the config, and edits write new ServerUrl and
 * AssetBundleVersion objects back into it. OnStartClick runs the callback given to Initialize and
 * then destroys the console.
 */
using UnityEngine;
using System;
using Framework.UI;
using System.IO;
using Torrotor.Framework.AssetBundle;

namespace IXSARIA
{
	public class DevConsolePrefab : MonoBehaviour {

		[SerializeField]
		private UInputField assetBundleVersionInput;
		[SerializeField]
		private DevConsoleServerUrl assetBundleServerUrl;

		[SerializeField]
		private GameObject mainContainer;

		[SerializeField]
		private GameObject startLocalServerBtn;

		private Action callback;

		private FileInfo saveGameFileInfo;

		private FileInfo inventorySaveFileInfo;

		private IConfig config;

		private int deleteSaveClickCount = 0;

		void Awake() {
			// Kept across scene loads until OnStartClick destroys it.
			DontDestroyOnLoad(gameObject);

      saveGameFileInfo = new FileInfo(Path.Combine(Application.persistentDataPath, "mainsave.bytes"));
			inventorySaveFileInfo = new FileInfo(Path.Combine(Application.persistentDataPath, "inventory.bytes"));
		}

		public void Initialize(IConfig config, Action callback) {

			this.callback = callback;
			this.config = config;

			// The local server button is always hidden when the console initializes.
			startLocalServerBtn.SetActive(false);

			assetBundleServerUrl.Init(config.AssetBundleServerUrl, (a) => {
				config.AssetBundleServerUrl = new Torrotor.Framework.AssetBundle.ServerUrl(a);
			});
			
			assetBundleVersionInput.Input.text = config.AssetBundleVersion.VersionName;
		}

		/// <summary>
		/// Each call replaces the config's version with one built from the given text.
		/// </summary>
		public void VersionTextUpdate(object obj, string version) {
			config.AssetBundleVersion = new AssetBundleVersion(version);
		}

		/// <summary>
		/// Initialize must have run first; otherwise callback is null.
		/// </summary>
		public void OnStartClick() {
			callback();
			Destroy(gameObject);
		}
		
		public void BootGame() {
			GameManager.Instance.BootGame();
		}
	} 
}
