using System.Collections;
using AssetBundle = Torrotor.Framework.AssetBundle;

namespace IXSARIA
{
	/// <summary>
	/// The settings the game boots with: server addresses and versions.
	/// </summary>
	public interface IConfig
	{
		AssetBundle.ServerUrl AssetBundleServerUrl { get; set; }
		AssetBundle.AssetBundleVersion AssetBundleVersion { get; set; }
		AssetBundle.ServerUrl DlcServerUrl { get; set; }
		GameVersion Version { get; }

		/// <summary>
		/// Asks the asset bundle server which bundle version goes with this game version.
		/// </summary>
		IEnumerator FetchAssetbundleVersion();
	}
}
