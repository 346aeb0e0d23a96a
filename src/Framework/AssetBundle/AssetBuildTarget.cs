namespace Framework.AssetBundle
{
	/// <summary>
	/// The platform a package was built for; its number ends the server's list path.
	/// </summary>
	public enum AssetBuildTarget
	{
		Android,
		BlackBerry,
		iPhone,
		StandaloneLinuxUniversal,
		StandaloneOSXUniversal,
		WebPlayer,
		PS3,
		StandaloneWindows,
		WP8Player,
		XBOX360,
	}
}
