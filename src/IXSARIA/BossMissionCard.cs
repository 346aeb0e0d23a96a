namespace IXSARIA
{
	/// <summary>
	/// Card of a boss mission; it shows and plays the mission as any mission card.
	/// </summary>
	public class BossMissionCard : MissionCard
	{
	}
}
