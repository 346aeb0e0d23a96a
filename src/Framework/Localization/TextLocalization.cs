using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Framework.Localization
{
	/// <summary>
	/// Shows a localized text on the Text or TextMeshPro component of its object, and shows it again when the
	/// language is loaded.
	/// </summary>
	public class TextLocalization : RegisteredMonoBehaviour
	{
		[SerializeField]
		private TextID text = new TextID();

		private bool localized;

		private void Start()
		{
			LocalizeText(false);
		}

		/// <summary>
		/// Writes the text in the current language; done once unless forced.
		/// </summary>
		public void LocalizeText(bool force)
		{
			if (localized && !force)
			{
				return;
			}
			if (!LocalizationManager.Loaded)
			{
				return;
			}
			Text label = GetComponent<Text>();
			if (label != null)
			{
				label.text = text;
			}
			TMP_Text tmpLabel = GetComponent<TMP_Text>();
			if (tmpLabel != null)
			{
				tmpLabel.text = text;
			}
			localized = true;
		}
	}
}
