using System.Globalization;
using UnityEngine;

namespace Framework.Localization
{
	/// <summary>
	/// The device's language settings, read from the player's system language.
	/// </summary>
	public static class MiscWrapper
	{
		/// <summary>
		/// The language's English name, e.g. "French".
		/// </summary>
		public static string GetLanguage()
		{
			return Application.systemLanguage.ToString();
		}

		/// <summary>
		/// The language's ISO code, e.g. "fr"; empty when unknown.
		/// </summary>
		public static string GetLocaleCode()
		{
			string language = GetLanguage();
			foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
			{
				if (culture.EnglishName == language)
				{
					return culture.TwoLetterISOLanguageName;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// The device's country code; the player reports none.
		/// </summary>
		public static string GetCountryCode()
		{
			return string.Empty;
		}
	}
}
