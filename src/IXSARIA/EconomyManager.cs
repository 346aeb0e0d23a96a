namespace IXSARIA
{
	/// <summary>
	/// Names the blind bag groups the economy gives special rules to.
	/// </summary>
	public static class EconomyManager
	{
		public static class BlindBagGroup
		{
			public const LevelBlindBagGroup Common = LevelBlindBagGroup.COMMON;
		}
	}
}
