namespace GridBasedRunner
{
	/// <summary>
	/// The Joker boss's missile: it flies the grid like any missile but never collects pickups.
	/// </summary>
	public class BossJoker : Missile
	{
	}
}
