/*
 * Reads the Resources asset once, in the constructor, and builds an AppConfig from its text. Every
 * IConfig member then passes straight through to that single AppConfig, and Version has no setter.
 * FetchAssetbundleVersion returns AppConfig's own enumerator, which the caller runs.
 */
using System.Collections;
using UnityEngine;
using AssetBundle = Torrotor.Framework.AssetBundle;

namespace IXSARIA
{
	/// <summary>
	/// The config the game boots with: the AppConfig read from the Resources asset "AppConfig".
	/// </summary>
	public class DefaultAppConfig : IConfig
	{
		private const string PATH = "AppConfig";

		private readonly AppConfig config;

		public DefaultAppConfig()
		{
			config = new AppConfig(Resources.Load<AppConfigAsset>(PATH).text);
		}

		public AssetBundle.ServerUrl AssetBundleServerUrl
		{
			get { return config.AssetBundleServerUrl; }
			set { config.AssetBundleServerUrl = value; }
		}

		public AssetBundle.AssetBundleVersion AssetBundleVersion
		{
			get { return config.AssetBundleVersion; }
			set { config.AssetBundleVersion = value; }
		}

		public AssetBundle.ServerUrl DlcServerUrl
		{
			get { return config.DlcServerUrl; }
			set { config.DlcServerUrl = value; }
		}

		public GameVersion Version
		{
			get { return config.Version; }
		}

		public IEnumerator FetchAssetbundleVersion()
		{
			return config.FetchAssetbundleVersion();
		}
	}
}
