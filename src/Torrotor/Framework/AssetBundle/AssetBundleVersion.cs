namespace Torrotor.Framework.AssetBundle
{
	/// <summary>
	/// Name of the asset bundle set to use, as listed in the server's versions file.
	/// </summary>
	public struct AssetBundleVersion
	{
		private readonly string versionName;

		public AssetBundleVersion(string versionName)
		{
			this.versionName = versionName;
		}

		public string VersionName
		{
			get
			{
				return versionName;
			}
		}
	}
}
