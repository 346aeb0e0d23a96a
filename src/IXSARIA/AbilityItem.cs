using Framework.UI;
using GridBasedRunner;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
	/// <summary>
	/// Carousel card of one ability: icon, name, the level it unlocks at, and an equip button that
	/// is usable only while the ability is unlocked and not the hero's current one.
	/// </summary>
	public class AbilityItem : MonoBehaviour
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

		private Ability ability;

		public void SetIcon(Texture2D texture)
		{
			icon.texture = texture;
		}

		public void SetName(string text)
		{
			itemName.text = text;
		}

		public void SetAbilityData(Ability ability)
		{
			this.ability = ability;
		}

		public Ability GetAbilityData()
		{
			return ability;
		}

		public UButton GetButton()
		{
			return button;
		}

		public void RefreshItemState(Hero hero)
		{
			bool isLocked = ability.IsLocked;
			bool isEquipped = hero.CurrentAbility == ability;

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
				progressionText.text = ability.IsLocked ? ability.RequiredLevel.ToString() : string.Empty;
			}
		}
	}
}
