/*
 * Lists the four booster kinds, numbered 0 to 3 in declared order.
 */
namespace IXSARIA
{
	public enum BoostersType
	{
		SHIELD,
		DOUBLE_JUMP,
		REVIVES,
		LEAGUE_FURY
	}
}
