using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// The heroes' ActivatePower (Skills/Landing): the game uses it when a hero comes back onto
	/// the track (a flight ends, the team is wiped) and resets it with the other powers. It adds
	/// nothing to Power; it exists because Power is abstract and every other Power subclass
	/// flies and fires missiles.
	/// </summary>
	[CreateAssetMenu(fileName = "PowerLanding", menuName = "Skill/Power/Landing")]
	public class LandingPower : Power
	{
	}
}
