using GridBasedRunner;

namespace IXSARIA
{
	/// <summary>
	/// The shock wave a coin missile can carry.
	/// </summary>
	public class ShockWaveMissile : Missile
	{
	}
}
