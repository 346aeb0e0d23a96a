/*
 * Picks a font for the current system language. A serialized dictionary maps each language to a
 * font reference, and ActiveFont falls back to the default font when there is no match and the
 * default holds an object.
 */
using System;
using Framework;
using Framework.Audio;
using Framework.Core;
using Framework.Localization;
using Framework.Logic;
using UnityEngine;


[Serializable, CreateAssetMenu]
public class FontSet : ScriptableObject {
    [Serializable]
    public class FontSetDictionary : UDictionary<SystemLanguage, FontAssetReference> { }

    [SerializeField]
    FontAssetReference defaultFont;
    [SerializeField]
    FontSetDictionary languageSets;


    public FontAssetReference ActiveFont {
        get {
            FontAssetReference result = null;
            result = FindLanguageSetMatch ();
            if (result == null) {
                // If the default reference holds no object either, ActiveFont returns null.
                if (defaultFont.Object != null) {
                    result = defaultFont;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Returns null when the dictionary is empty or has no entry for
    /// LocalizationManager.CurrentSystemLanguage.
    /// </summary>
    public FontAssetReference FindLanguageSetMatch () {
        FontAssetReference result = null;
        if (languageSets.Count > 0) {
            languageSets.TryGetValue (LocalizationManager.CurrentSystemLanguage, out result);
        }

        return result;
    }

    [Inspect]
    public void Sort () {
        languageSets.SortKeys ();
    }
}
