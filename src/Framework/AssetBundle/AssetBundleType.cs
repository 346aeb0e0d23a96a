namespace Framework.AssetBundle
{
	/// <summary>
	/// What a downloaded package holds, read from its descriptor.
	/// </summary>
	public enum AssetBundleType
	{
		Scenes,
		Localization,
		Musics,
		Audios,
	}
}
