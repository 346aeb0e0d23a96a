namespace Framework.AssetBundle
{
	/// <summary>
	/// Where AssetBundleDatabase.UpdateBundles is in its sequence.
	/// </summary>
	public enum AssetBundleSteps
	{
		Launching,
		Getting,
		Loading,
		Downloading,
		Loaded,
	}
}
