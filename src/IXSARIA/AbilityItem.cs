using GridBasedRunner;

namespace IXSARIA
{
	/// <summary>
	/// Carousel card of one ability; while locked it shows the level the ability unlocks at.
	/// </summary>
	public class AbilityItem : EquippableItem
	{
		private Ability ability;

		protected override bool IsLocked
		{
			get { return ability.IsLocked; }
		}

		protected override string LockedProgression
		{
			get { return ability.RequiredLevel.ToString(); }
		}

		protected override bool IsEquippedBy(Hero hero)
		{
			return hero.CurrentAbility == ability;
		}

		public void SetAbilityData(Ability ability)
		{
			this.ability = ability;
		}

		public Ability GetAbilityData()
		{
			return ability;
		}
	}
}
