namespace Framework.Core
{
	/// <summary>
	/// Tells when a level has finished loading.
	/// </summary>
	public static class Preloader
	{
		public static event GenericEventHandler OnLoaded;
	}
}
