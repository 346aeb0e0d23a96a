/*
 * Parses newline-separated key=value text into asset bundle, DLC and game version settings.
 * FetchAssetbundleVersion is a coroutine that can later replace AssetBundleVersion with the value
 * that a server lists for this game version. It needs AssetBundleServerUrl and Version to be set
 * by the config text first.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Experimental.Networking;
using AssetBundle = Torrotor.Framework.AssetBundle;

namespace IXSARIA {
	public sealed class AppConfig: IConfig {
		public AppConfig(string config) {
			Parse(config);
		}
    
		public AssetBundle.ServerUrl AssetBundleServerUrl { get; set; }
		public AssetBundle.AssetBundleVersion AssetBundleVersion { get; set; }
		public AssetBundle.ServerUrl DlcServerUrl { get; set; }
		public GameVersion Version { get; private set; }

		/// <summary>
		/// Keys are matched case-insensitively and unknown keys are ignored. When a key repeats,
		/// the later line wins. A value is only the text between the first '=' and any second one.
		/// </summary>
		private void Parse(string source) {
			var configs = source.Split ('\n');
			foreach (var item in configs) {
				var keyValue = item.Split ('=');
				switch (keyValue[0].ToLower()) {
				case "assetbundleurl":
					AssetBundleServerUrl = new AssetBundle.ServerUrl (keyValue[1]);
					break;
				case "dlcurl":
					// The exact token {streaming} maps the DLC URL to the platform's streaming
					// assets folder.
					if (keyValue[1] == "{streaming}") {
						DlcServerUrl = new AssetBundle.ServerUrl (Application.streamingAssetsPath);
					} else {
						DlcServerUrl = new AssetBundle.ServerUrl (keyValue[1]);
					}
					break;
				case "version":
					Version = new GameVersion (keyValue[1]);
					break;
				case "abversion":
					AssetBundleVersion = new AssetBundle.AssetBundleVersion (keyValue[1]);
					break;
				}
			}
		}

		/// <summary>
		/// Must run through StartCoroutine. The request goes to
		/// &lt;AssetBundleServerUrl&gt;/&lt;platform&gt;/versions.
		/// </summary>
		public IEnumerator FetchAssetbundleVersion() {
			var platformName = AssetBundle.PlatformNameUtil.GetPlatformForAssetBundles(Application.platform);
			var url = AssetBundleServerUrl.Combine (platformName, "versions");
			var request = UnityWebRequest.Get ((string)url);
			yield return request.Send ();
			if (request.isError) {
				throw new System.Exception (string.Format ("Assetbundle version fetch at {0} failed with error: {1}", url, request.error));
			}
			var source = request.downloadHandler.text;
			var lines = source.Split ('\n');
			// The first line whose key equals Version exactly wins: with Version "1.2.0", the line
			// "1.2.0=5" sets the bundle version from "5". If no line matches, the value from the
			// config stays.
			foreach (var item in lines) {
				var values = item.Split ('=');
				if (values[0] == (string)Version) {
					AssetBundleVersion = new AssetBundle.AssetBundleVersion (values[1]);
					request.Dispose ();
					yield break;
				}
			}

			request.Dispose ();
		}
	}
}
