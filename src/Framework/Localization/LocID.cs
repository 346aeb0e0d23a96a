using System;

namespace Framework.Localization
{
	/// <summary>
	/// Names a localized entry: the bundle it lives in and its id in that bundle.
	/// </summary>
	[Serializable]
	public abstract class LocID
	{
		public string bundleID = string.Empty;
		public string id = string.Empty;

		/// <summary>
		/// The metadata of the entry in the current language; null when there is none.
		/// </summary>
		public LocalizationMetadata Metadata
		{
			get { return LocalizationManager.GetMetadata(bundleID, id); }
		}
	}
}
