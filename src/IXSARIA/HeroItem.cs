using GridBasedRunner;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
	/// <summary>
	/// Hero tile: portrait, name, locked and selected marks, and the hero with its index in the
	/// list that built it.
	/// </summary>
	public class HeroItem : MonoBehaviour
	{
		[SerializeField]
		private RawImage heroImage = null;
		[SerializeField]
		private TextMeshProUGUI heroName = null;
		[SerializeField]
		private GameObject lockedMark = null;
		[SerializeField]
		private GameObject selectedMark = null;

		private Hero hero;
		private int heroID;

		public Hero Hero
		{
			get { return hero; }
		}

		public void SetHeroData(Hero hero)
		{
			this.hero = hero;
		}

		public void SetHeroID(int id)
		{
			heroID = id;
		}

		public int GetHeroID()
		{
			return heroID;
		}

		public void SetHeroName(string name)
		{
			heroName.text = name;
		}

		public void SetHeroImage(Texture2D image)
		{
			heroImage.texture = image;
		}

		public void SetLocked(bool isLocked)
		{
			if (lockedMark != null)
			{
				lockedMark.SetActive(isLocked);
			}
		}

		public void SetSelected(bool isSelected)
		{
			if (selectedMark != null)
			{
				selectedMark.SetActive(isSelected);
			}
		}
	}
}
