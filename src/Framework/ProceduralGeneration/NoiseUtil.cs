namespace Framework.ProceduralGeneration
{
	/// <summary>
	/// Seeded noise: the same seed always gives the same result.
	/// </summary>
	public static class NoiseUtil
	{
		/// <summary>
		/// An integer from min (included) to max (excluded) picked by the seed; min when the
		/// range is empty.
		/// </summary>
		public static int Range(int min, int max, int seed)
		{
			if (max <= min)
				return min;
			return min + (int)(Hash((uint)seed) % (uint)(max - min));
		}

		private static uint Hash(uint x)
		{
			x = (x ^ 61u) ^ (x >> 16);
			x *= 9u;
			x ^= x >> 4;
			x *= 0x27d4eb2du;
			x ^= x >> 15;
			return x;
		}
	}
}
