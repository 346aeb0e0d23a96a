using Framework.UI;
using GridBasedRunner;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
	/// <summary>
	/// Carousel card of one costume: icon, name, emblem progress toward it, and an equip button
	/// that is usable only while the costume is unlocked and not the one the hero wears.
	/// </summary>
	public class CostumeItem : MonoBehaviour
	{
		[SerializeField]
		private RawImage icon = null;
		[SerializeField]
		private TextMeshProUGUI itemName = null;
		[SerializeField]
		private TextMeshProUGUI progressionText = null;
		[SerializeField]
		private RawImage heroTokenIcon = null;
		[SerializeField]
		private UButton button = null;
		[SerializeField]
		private GameObject equippedMark = null;
		[SerializeField]
		private GameObject lockedMark = null;

		private Costume costume;

		public void SetIcon(Texture2D texture)
		{
			icon.texture = texture;
		}

		public void SetName(string text)
		{
			itemName.text = text;
		}

		public void SetHeroTokenIcon(Texture2D texture)
		{
			if (heroTokenIcon != null)
			{
				heroTokenIcon.texture = texture;
			}
		}

		public void SetCostumeData(Costume costume)
		{
			this.costume = costume;
		}

		public Costume GetCostumeData()
		{
			return costume;
		}

		public UButton GetButton()
		{
			return button;
		}

		public bool IsEqualTo(CostumeItem other)
		{
			return other != null && other.costume == costume;
		}

		public void RefreshItemState(Hero hero)
		{
			bool isLocked = costume.IsLocked;
			bool isEquipped = hero.CurrentCostume == costume;

			button.interactable = !isLocked && !isEquipped;
			if (equippedMark != null)
			{
				equippedMark.SetActive(isEquipped);
			}
			if (lockedMark != null)
			{
				lockedMark.SetActive(isLocked);
			}
		}

		/// <summary>
		/// A locked costume shows the emblems gathered toward it, e.g. "2/5".
		/// </summary>
		public void SetProgression(Hero hero)
		{
			if (progressionText != null)
			{
				progressionText.text = costume.IsLocked ? costume.AccumulatedEmblems + "/" + costume.TargetEmblems : string.Empty;
			}
		}
	}
}
