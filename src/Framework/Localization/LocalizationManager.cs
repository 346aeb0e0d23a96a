/*
 * Loads a Language asset for a locale and answers lookups of localized text, textures, bundles and
 * metadata from it. Awake reads the supported-locale list and subscribes to asset-bundle updates
 * and profile loads, and both lead to the parameterless Load. That Load takes the device locale,
 * lets a value saved in the active profile override it, and calls Load(string). Load(string) maps
 * the code to a SystemLanguage, searches the localization asset bundle and then Resources under
 * ever broader names down to en, keeps a clone of the result, saves the name, raises
 * OnLocalizationLoaded and refreshes each registered TextLocalization. All lookup state is static
 * and shared by every caller.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Framework.Core;
using Framework.AssetBundle;
using Framework.UI;

namespace Framework.Localization
{
	/// <summary>
	/// Localization manager.
	/// </summary>
	[AdvancedInspector]
	public class LocalizationManager : Manager<LocalizationManager>
	{
		/// <summary>
		/// Profile key under which the locale name is written by Load(string) and SaveLocale and
		/// read back by the parameterless Load.
		/// </summary>
		private const string KEY = "LOCALE";

		/// <summary>
		/// Set to true at the end of each Load(string) call.
		/// </summary>
		public static bool languageHasBeenLoaded = false;

		/// <summary>
		/// Resources folder prefix; Language assets are loaded as PATH plus the locale name, e.g.
		/// "Localization/fr_FR".
		/// </summary>
		public const string PATH = "Localization/";
		public const string LOCALES = "SupportedLocales";
		public const string DEFAULT_LANGUAGE = "en";
		/// <summary>
		/// Maps language names to locale codes. Load(string) searches it by value and parses the
		/// first word of the matching name as a SystemLanguage, e.g. "fr_CA" → "French Canada" →
		/// French; GetLocaleName searches it ignoring case.
		/// </summary>
		private static Dictionary<string, string> conversionTable = new Dictionary<string, string>()
		{
			{ "Arabic", "ar" },
			{ "Basque", "bs" },
			{ "Belarusian", "be" },
			{ "Bulgarian", "bg" },
			{ "Catalan", "ca" },
			{ "Chinese", "zh" },
			{ "Chinese China", "zh_CN" },
			{ "Chinese Taiwan", "zh_Hant_TW" },
			{ "Chinese Hong Kong", "zh_Hant_HK" },
			{ "Czech", "cs" },
			{ "Danish", "da" },
			{ "Dutch", "nl" },
			{ "English", "en" },
			{ "English United States", "en_US" },
			{ "English Australia", "en_AU" },
			{ "English Canada", "en_CA" },
			{ "English Hong Kong", "en_HK" },
			{ "English Malaysia", "en_MY" },
			{ "English Singapore", "en_SG" },
			{ "English Great Britain", "en_GB" },
			{ "Estonian", "et" },
			{ "Finnish", "fi" },
			{ "French", "fr" },
			{ "French France", "fr_FR" },
			{ "French Canada", "fr_CA" },
			{ "German", "de" },
			{ "German Germany", "de_DE" },
			{ "Greek", "el" },
			{ "Greek Greece", "el_GR" },
			{ "Hebrew", "iw" },
			{ "Hungarian", "hu" },
			{ "Icelandic", "is" },
			{ "Indonesian", "in" },
			{ "Italian", "it" },
			{ "Italian Italy", "it_IT" },
			{ "Japanese", "ja" },
			{ "Korean", "ko" },
			{ "Korean Korea", "ko_KR" },
			{ "Latvian", "lv" },
			{ "Lithuanian", "lt" },
			{ "Norwegian", "no" },
			{ "Polish", "pl" },
			{ "Polish Poland", "pl_PL" },
			{ "Portuguese", "pt" },
			{ "Portuguese Portugual", "pt_PT" },
			{ "Portuguese Brazil", "pt_BR" },
			{ "Romanian", "ro" },
			{ "Russian", "ru" },
			{ "Russian Russia", "ru_RU" },
			{ "SerboCroatian", "sr" },
			{ "Slovak", "sk" },
			{ "Slovenian", "sl" },
			{ "Spanish", "es" },
			{ "Spanish Spain", "es_ES" },
			{ "Spanish Mexico", "es_MX" },
			{ "Swedish", "sv" },
			{ "Thai", "th" },
			{ "Turkish", "tr" },
			{ "Turkish Turkey", "tr_TR" },
			{ "Ukrainian", "uk" },
			{ "Vietnamese", "vi" }
		};
		/// <summary>
		/// Maps short or variant codes to the asset name tried after the two-letter attempt in
		/// Load(string), e.g. "ko" → "ko_KR".
		/// </summary>
		private static Dictionary<string, string> languageCodeTable = new Dictionary<string, string>(){
		{ "fr", "fr_FR" },
		{ "es", "es_ES" }, 
		{ "pt", "pt_PT" },
		{ "it", "it_IT" },
		{ "de", "de_DE" },
		{ "zh_Hans", "zh_CN" },
		{ "zh_Hant", "zh_Hant_HK" },
		{ "zh-Hant_HK", "zh_Hant_HK" },
		{ "zh_HK", "zh_Hant_HK" },
		{ "ko", "ko_KR" },
		{ "ru", "ru_RU" },
		{ "tr", "tr_TR" },
		{ "el", "el_GR" },
		{ "pl", "pl_PL" },
		{ "zh", "zh_CN" },
		{ "nl", "nl" },
		{ "zh_TW", "zh_Hant_TW" },
		
		};
		/// <summary>
		/// Raised after every Load(string), before the registered TextLocalization instances are
		/// refreshed.
		/// </summary>
		public static event GenericEventHandler OnLocalizationLoaded;

		[Inspect]
		public SystemLanguage systemLanguage = SystemLanguage.English;

		/// <summary>
		/// Clone of the loaded asset; null until the first Load, which makes Loaded false and
		/// GetText return its placeholder.
		/// </summary>
		private static Language language = null;
		/// <summary>
		/// Name of the asset actually loaded, e.g. "en" after falling back, or "None"; this can
		/// differ from the name Load saves to the profile.
		/// </summary>
		private static string current;
		private static SystemLanguage currentSystemLanguage;

		/// <summary>
		/// Set by RetrieveLocalizationBundle; when present it is searched before Resources at every
		/// step of Load(string).
		/// </summary>
		private static UnityEngine.AssetBundle bundle = null;
		private static SupportedLocales supported;

		/// <summary>
		/// Gets the language.
		/// </summary>
		public static string Language
		{
			get { return current; }
		}

		/// <summary>
		/// Gets the current system language.
		/// </summary>
		public static SystemLanguage CurrentSystemLanguage
		{
			get { return currentSystemLanguage; }
		}

		/// <summary>
		/// Gets the metadata.
		/// </summary>
		/// <value>The metadata.</value>
		public static LocalizationMetadata Metadata
		{
			// Reads from the loaded clone, so Load must have run first.
			get { return language.Metadata; }
		}

		static public bool Loaded
		{
			get { return language != null; }
		}

		public static string[] Locales
		{
			get
			{
				// An empty array when no SupportedLocales asset was found, so callers can iterate
				// without a null check.
				if (supported == null)
					return new string[0];

				return supported.locales;
			}
		}
		
		/// <summary>
		/// Reverse lookup that returns the first name whose code matches ignoring case, e.g.
		/// "FR_ca" → "French Canada"; an unknown code gives an empty string.
		/// </summary>
		public static string GetLocaleName (string name)
		{
			foreach (KeyValuePair<string, string> kvp in conversionTable)
			{
				if (string.Equals (kvp.Value, name, StringComparison.OrdinalIgnoreCase))
				{
					return kvp.Key;
				}
			}
			
			return string.Empty;
		}

		/// <summary>
		/// Gets the text.
		/// </summary>
		/// <returns>The text.</returns>
		/// <param name="bundleID">Bundle I.</param>
		/// <param name="id">Identifier.</param>
		public static string GetText(string bundleID, string id)
		{
			// Each failure returns its own placeholder text instead of null, so a missing
			// language, bundle or id can be told apart on screen.
			if (language == null)
				return "Language Not Loaded";
			
			LocalizationBundle b;
			if (language.TryGetBundle(bundleID, out b))
			{
				LocalizationPair pair;
				if (b.TryGetPair(id, out pair))
					return pair.Text;
								
				return "Text Not Found";
			}
			
			return "Bundle Not Found";
		}

		/// <summary>
		/// Gets the texture.
		/// </summary>
		/// <returns>The texture.</returns>
		/// <param name="bundleID">Bundle I.</param>
		/// <param name="id">Identifier.</param>
		public static Texture2D GetTexture(string bundleID, string id)
		{
			// Returns null for a missing bundle or id; like Metadata it expects a language to be
			// loaded.
			LocalizationBundle bundle;
			LocalizationPair pair;
			if (language.TryGetBundle(bundleID,  out bundle) && bundle.TryGetPair(id,  out pair))
				return pair.Texture;
			
			return null;
		}

		/// <summary>
		/// Gets the bundle.
		/// </summary>
		/// <returns>The bundle.</returns>
		/// <param name="bundleID">Bundle I.</param>
		public static LocalizationBundle GetBundle(string bundleID)
		{
			if (language == null)
				return null;
			
			LocalizationBundle b;
			if (language.TryGetBundle(bundleID, out b))
				return b;
			
			return null;
		}

		/// <summary>
		/// Gets the metadata.
		/// </summary>
		/// <returns>The metadata.</returns>
		/// <param name="bundleID">Bundle I.</param>
		/// <param name="id">Identifier.</param>
		public static LocalizationMetadata GetMetadata(string bundleID, string id)
		{
			LocalizationBundle bundle;
			LocalizationPair pair;
			if (language.TryGetBundle(bundleID, out bundle) && bundle.TryGetPair(id, out pair))
				return pair.Metadata;
			
			return null;
		}
		
		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			// The Resources list gives Locales a value before any bundle arrives;
			// RetrieveLocalizationBundle may replace it later.
			supported = Resources.Load<SupportedLocales>(PATH + LOCALES);
			
			AssetBundleDatabase.OnUpdated += RetrieveLocalizationBundle;
			Preference.OnProfileLoaded += Load;
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start()
		{
		}

		/// <summary>
		/// Load this instance.
		/// </summary>
		static void Load()
		{
			// Only the locale code feeds the result. Any code containing "zh" becomes "zh" if it
			// also contains "hans" and "en" otherwise, and an empty code becomes "en", e.g.
			// "zh_Hans_CN" → "zh", "zh_Hant_TW" → "en".
			string currentSystemLanguageLoaded = MiscWrapper.GetLanguage();
			string localeCodeLoaded = MiscWrapper.GetLocaleCode();
			string countryCodeLoaded = MiscWrapper.GetCountryCode();

			if (localeCodeLoaded.ToLower ().Contains ("zh"))
			{
				if (localeCodeLoaded.ToLower ().Contains ("hans"))
				{
					localeCodeLoaded = "zh";
				}
				else
				{
					localeCodeLoaded = DEFAULT_LANGUAGE;
				}
			}
			else if (localeCodeLoaded == string.Empty)
			{
				localeCodeLoaded = DEFAULT_LANGUAGE;
			}
			
			// A locale saved in the profile wins over the device locale.
			if (Preference.ActiveProfile.HasKey(KEY))
				localeCodeLoaded = Preference.ActiveProfile.GetValue<string>(KEY); 

			Load(localeCodeLoaded);
		}
		
		/// <summary>
		/// Load the specified name.
		/// </summary>
		/// <param name="name">Name.</param>
		public static void Load(string name)
		{
			string tempName = name;
			SystemLanguage tempSysLang = SystemLanguage.Unknown;
			Language loaded = null;
			
			if (tempName != null) 
			{
				// A name whose first word is a SystemLanguage, such as "English", is taken as is;
				// anything else is treated as a code.
				if (EnumTryParse.CanEnumTryParse<SystemLanguage> (tempName.Split(' ')[0], true, out tempSysLang))
				{}
				else
				{
					// Exact code lookup, e.g. "pt_BR" → "Portuguese Brazil" → Portuguese.
					tempName = conversionTable.FirstOrDefault(x => x.Value == name).Key;
					if (tempName != null)
					{
						if (EnumTryParse.CanEnumTryParse<SystemLanguage> (tempName.Split(' ')[0], true, out tempSysLang))
						{}
						else
						{
							tempSysLang = SystemLanguage.Unknown;
						}
					}
					else if (name.Contains ("_"))
					{
						tempName = conversionTable.FirstOrDefault(x => x.Value == name.Substring (0, name.IndexOf ("_"))).Key;
						if (tempName != null)
						{
							if (EnumTryParse.CanEnumTryParse<SystemLanguage> (tempName.Split(' ')[0], true, out tempSysLang))
							{}
							else
							{
								tempSysLang = SystemLanguage.Unknown;
							}
						}
					}
				}
			}
			
			currentSystemLanguage = tempSysLang;
			
			// First attempt uses the full name, in the bundle and then in Resources.
			if (bundle != null)
			{
				loaded = bundle.LoadAsset(name, typeof(Language)) as Language;
			}
			
			if (loaded == null)
			{
				loaded = Resources.Load(PATH + name) as Language;
			}
						
			// Retries with the lowercased first two letters, e.g. "fr_BE" → "fr". name is
			// reassigned, so later steps and the saved profile value use the shortened form.
			if (loaded == null && name.Length > 2)
			{
				name = name.Substring(0, 2).ToLower();
				
				if (bundle != null)
					loaded = bundle.LoadAsset(name, typeof(Language)) as Language;
									
				if (loaded == null)
					loaded = Resources.Load(PATH + name) as Language;
			}
			
			// Checks the possibly shortened name, e.g. "fr_BE" → "fr" → "fr_FR" when no "fr" asset
			// exists.
			if (loaded == null && languageCodeTable.ContainsKey(name))
			{
				name = languageCodeTable[name];

				if (bundle != null)
					loaded = bundle.LoadAsset(name, typeof(Language)) as Language;
									
				if (loaded == null)
					loaded = Resources.Load(PATH + name) as Language;
			}
			
			// Last resort is the en asset; if even that is absent, the empty Language below is
			// used.
			if (loaded == null)
			{
				if (bundle != null)
					loaded = bundle.LoadAsset(DEFAULT_LANGUAGE, typeof(Language)) as Language;
									
				if (loaded == null)
					loaded = Resources.Load("Localization/en") as Language;
			}
			
			if (loaded != null)
			{
				current = loaded.name;
				// language holds an instantiated clone rather than the asset itself.
				language = GameObject.Instantiate(loaded) as Language;
			}
			else
			{
				// An empty Language keeps Loaded true, so GetText answers "Bundle Not Found"
				// rather than "Language Not Loaded".
				language = ScriptableObject.CreateInstance<Language>();
				current = "None";
			}
			
			// Saves the last candidate name, not the loaded asset's name, e.g. a request that fell
			// through to "fr_FR" and then to en saves "fr_FR".
			Preference.ActiveProfile.SetValue(KEY, name);
			Preference.Save();

			languageHasBeenLoaded = true;

			if (OnLocalizationLoaded != null)
				OnLocalizationLoaded();
			
			TextLocalization[] instances = RegisteredMonoBehaviour.GetInstances<TextLocalization>();
			for (int i = 0; i < instances.Length; ++i)
				instances[i].LocalizeText(true);
		}

		/// <summary>
		/// Stores current, the loaded asset's name, where Load stores the requested or mapped name.
		/// </summary>
		public static void SaveLocale()
		{
			Preference.ActiveProfile.SetValue(KEY, current);
			Preference.Save();
		}
		/// <summary>
		/// Retrieves the localization bundle.
		/// </summary>
		void RetrieveLocalizationBundle()
		{
			// The bundle is taken only when exactly one localization descriptor exists; with none
			// or several, bundle keeps its previous value. Afterwards the locale list is reread
			// from it and the language is loaded again.
			List<AssetBundleDescriptor> descriptors = AssetBundleDatabase.GetDescriptorsByType(AssetBundleType.Localization);
			
			if (descriptors != null && descriptors.Count == 1)
				bundle = AssetBundleDatabase.GetBundleByDescriptor(descriptors[0]);
			
			if (bundle != null)
				supported = bundle.LoadAsset(LOCALES, typeof(SupportedLocales)) as SupportedLocales;
			
			Load();
		}
	}
}
