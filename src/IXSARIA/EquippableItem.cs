using Framework.UI;
using GridBasedRunner;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
	/// <summary>
	/// Carousel card of something a hero equips (AbilityItem, CostumeItem): icon, name, a
	/// progression text shown while it is locked, and an equip button that is usable only while
	/// it is unlocked and not the one the hero has.
	/// </summary>
	public abstract class EquippableItem : MonoBehaviour
	{
		[SerializeField]
		private RawImage icon = null;
		[SerializeField]
		private TextMeshProUGUI itemName = null;
		[SerializeField]
		private TextMeshProUGUI progressionText = null;
		[SerializeField]
		private UButton button = null;
		[SerializeField]
		private GameObject equippedMark = null;
		[SerializeField]
		private GameObject lockedMark = null;

		protected abstract bool IsLocked { get; }

		protected abstract bool IsEquippedBy(Hero hero);

		/// <summary>
		/// The progression text of a locked item.
		/// </summary>
		protected abstract string LockedProgression { get; }

		public void SetIcon(Texture2D texture)
		{
			icon.texture = texture;
		}

		public void SetName(string text)
		{
			itemName.text = text;
		}

		public UButton GetButton()
		{
			return button;
		}

		public void RefreshItemState(Hero hero)
		{
			bool isLocked = IsLocked;
			bool isEquipped = IsEquippedBy(hero);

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

		public void SetProgression(Hero hero)
		{
			if (progressionText != null)
			{
				progressionText.text = IsLocked ? LockedProgression : string.Empty;
			}
		}
	}
}
