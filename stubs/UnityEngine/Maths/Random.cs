// Stand-in for UnityEngine.Random (Unity engine): the engine's shared random source, backed by System.Random and
// reseedable with InitState so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Source = new System.Random();

		public static void InitState(int seed)
		{
			s_Source = new System.Random(seed);
		}

		// 0..1, both ends included.
		public static float value => s_Source.Next(0x1000001) / (float)0x1000000;

		// min..max, both ends included.
		public static float Range(float min, float max) => min + (max - min) * value;

		// min..max-1; with min > max, max+1..min; min when they are equal.
		public static int Range(int min, int max)
		{
			if (min < max)
				return min + s_Source.Next(max - min);
			if (min > max)
				return min - s_Source.Next(min - max);
			return min;
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
						return p;
				}
			}
		}
	}
}
