using System.Collections.Generic;
using UnityEngine;

namespace Framework.Localization
{
	/// <summary>
	/// The translations of one locale, named by its code ("en", "fr", "es_ES" ...), as bundles.
	/// </summary>
	public class Language : ScriptableObject
	{
		[SerializeField]
		private LocalizationMetadata metadata;

		[SerializeField]
		private List<LocalizationBundle> bundles = new List<LocalizationBundle>();

		public LocalizationMetadata Metadata
		{
			get { return metadata; }
		}

		public bool TryGetBundle(string bundleID, out LocalizationBundle bundle)
		{
			bundle = bundles.Find(b => b.Name == bundleID);
			return bundle != null;
		}
	}
}
