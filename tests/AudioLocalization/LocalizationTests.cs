/*
 * Checks two things with fresh engine state from EngineTest: how the loaded locale is picked from
 * the saved profile value, the system language and the fallbacks, and what a TextID resolves to
 * when its bundle or id is missing.
 */
using Framework.Core;
using Framework.Localization;
using UnityEngine;
using Xunit;

namespace Game.Tests.AudioLocalization
{
	/// <summary>The rules J5 rests on: which locale is loaded, and what a text id gives.</summary>
	public class LocalizationTests : EngineTest
	{
		/// <summary>
		/// Traced cases: nothing saved with a Spanish system gives es_ES, while Chinese falls back
		/// to en. A saved de beats a French system. A saved fr_CA falls back to fr. A saved pt_BR
		/// gives en, not the French system language.
		/// </summary>
		[Theory]
		[InlineData(null, SystemLanguage.Spanish, "es_ES", "emblema")]
		[InlineData(null, SystemLanguage.Chinese, "en", "emblem")]
		[InlineData("de", SystemLanguage.French, "de", "Emblem")]
		[InlineData("fr_CA", SystemLanguage.English, "fr", "emblème")]
		[InlineData("pt_BR", SystemLanguage.French, "en", "emblem")]
		public void ProfileLoad_LoadsTheSavedLocaleElseTheSystemOne_WithFallbacks(string saved, SystemLanguage system, string language, string emblem)
		{
			EngineLoop.SystemLanguage = system;
			Preference.Load();
			if (saved != null)
			{
				Preference.ActiveProfile.SetValue("LOCALE", saved);
				Preference.Save();
			}
			// The manager is created after the saved value is written. The assertions follow the
			// second Preference.Load, which runs with the manager present.
			new GameObject("Localization").AddComponent<LocalizationManager>();

			Preference.Load();

			Assert.Equal(language, LocalizationManager.Language);
			Assert.Equal(emblem, LocalizationManager.GetText("_Common", "Emblem"));
		}

		/// <summary>
		/// An unknown id gives "Text Not Found", and an unknown bundle gives "Bundle Not Found". An
		/// empty id gives the temporary text with " *" appended, so "Later" becomes "Later *".
		/// </summary>
		[Theory]
		[InlineData("_Common", "NoSuchId", "Text Not Found")]
		[InlineData("NoSuchBundle", "Emblem", "Bundle Not Found")]
		[InlineData("_Common", "", "Later *")]
		public void TextID_GivesTheTextOfItsBundleAndId(string bundle, string id, string expected)
		{
			LocalizationManager.Load("en");
			Assert.Equal(expected, (string)new TextID { bundleID = bundle, id = id, temporary = "Later" });
		}
	}
}
