/*
 * ScriptableObject holding the locale names that LocalizationManager returns from Locales.
 */
using UnityEngine;

namespace Framework.Localization
{
	public class SupportedLocales : ScriptableObject
	{
		public string[] locales;
	}
}
