/*
 * Turns a bundle and id into localized text through LocalizationManager.GetText, falling back to
 * the temporary text plus a marker.
 */
using System;

namespace Framework.Localization
{
	[Serializable]
	public sealed class TextID : LocID
	{
		/// <summary>
		/// Suffixes for an empty id and for an empty or "N/A" lookup, e.g. temporary "Play" with no
		/// id gives "Play *".
		/// </summary>
		public const string NO_ID = " *";
		public const string NO_LOC = " #";

		public string temporary = string.Empty;

		public override string ToString()
		{
			if (id != string.Empty)
			{
				string loc = LocalizationManager.GetText(bundleID, id);
				if (loc == string.Empty || loc == "N/A")
					return temporary + NO_LOC;

				return loc;
			}
			return temporary + NO_ID;
		}

		public static implicit operator string(TextID id)
		{
			return id.ToString();
		}
	}
}
