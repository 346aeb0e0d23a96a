using System;

namespace Torrotor.Framework.AssetBundle
{
	/// <summary>
	/// The loaded asset bundle set; disposing it unloads its bundles.
	/// </summary>
	public interface IAssetBundleModule : IDisposable
	{
	}
}
