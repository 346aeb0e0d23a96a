/*
 * Card for one Costume that the EquippableItem base queries for its locked state, the emblem
 * progress to print and whether a given hero wears it. Each answer is read from the costume passed
 * to SetCostumeData, so that call must come before those reads. Matching, both against a hero's
 * CurrentCostume and in IsEqualTo, uses == on Costume.
 */
using GridBasedRunner;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
	/// <summary>
	/// Carousel card of one costume; while locked it shows the emblems gathered toward it, e.g.
	/// "2/5".
	/// </summary>
	public class CostumeItem : EquippableItem
	{
		[SerializeField]
		private RawImage heroTokenIcon = null;

		private Costume costume;

		protected override bool IsLocked
		{
			get { return costume.IsLocked; }
		}

		protected override string LockedProgression
		{
			get { return costume.AccumulatedEmblems + "/" + costume.TargetEmblems; }
		}

		protected override bool IsEquippedBy(Hero hero)
		{
			return hero.CurrentCostume == costume;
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

		public bool IsEqualTo(CostumeItem other)
		{
			return other != null && other.costume == costume;
		}
	}
}
