using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// A hero's ActivatePower: used when the hero comes back onto the track (a flight ends, the
	/// team is wiped), it plays the landing and keeps the runner from harm for the power's
	/// duration.
	/// </summary>
	[CreateAssetMenu(fileName = "PowerLanding", menuName = "Skill/Power/Landing")]
	public class LandingPower : Power
	{
		public override void Use()
		{
			base.Use();

			if (Runner.Instance == null)
				return;

			Runner.Instance.SetRespawnInvincibilityTime(Duration != null ? Duration.maxValue : 0f);
			if (Runner.Instance.CurrentHero != null && Runner.Instance.CurrentHero.CurrentCostume != null)
				Runner.Instance.CurrentHero.CurrentCostume.PlaySuperheroLanding();
		}
	}
}
