using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Localization
{
	/// <summary>
	/// A named group of translations in one language: each id with its pair.
	/// </summary>
	[Serializable]
	public sealed class LocalizationBundle
	{
		[Serializable]
		public sealed class Entry
		{
			public string id = string.Empty;
			public LocalizationPair pair;
		}

		[SerializeField]
		private string name = string.Empty;

		[SerializeField]
		private List<Entry> entries = new List<Entry>();

		public string Name
		{
			get { return name; }
		}

		public bool TryGetPair(string id, out LocalizationPair pair)
		{
			Entry entry = entries.Find(e => e.id == id);
			pair = entry != null ? entry.pair : null;
			return pair != null;
		}
	}
}
