namespace IXSARIA
{
	/// <summary>
	/// The group a blind bag is drawn from. COMMON is the level reward that hands over its own
	/// abilities or bags rather than a bag drawn from a group.
	/// </summary>
	public enum LevelBlindBagGroup
	{
		NONE,
		COMMON,
		GROUP_I,
		GROUP_J,
		GROUP_K,
		GROUP_L,
		EARLY_ACCESS
	}
}
