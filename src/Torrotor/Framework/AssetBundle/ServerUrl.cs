namespace Torrotor.Framework.AssetBundle
{
	/// <summary>
	/// Base address of an asset bundle server; Combine appends path parts with single slashes.
	/// </summary>
	public struct ServerUrl
	{
		private readonly string url;

		public ServerUrl(string url)
		{
			this.url = url;
		}

		public ServerUrl Combine(params string[] parts)
		{
			string result = url.TrimEnd('/');
			foreach (string part in parts)
			{
				result += "/" + part.Trim('/');
			}
			return new ServerUrl(result);
		}

		public static implicit operator string(ServerUrl obj)
		{
			return obj.url;
		}

		public override string ToString()
		{
			return url;
		}
	}
}
