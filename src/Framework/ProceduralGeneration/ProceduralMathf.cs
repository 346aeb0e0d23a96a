/*
 * Deterministic pseudo-random value: the same t always returns the same result, |sin| of a scaled
 * t mapped into min..max.
 */
using UnityEngine;

namespace Framework.ProceduralGeneration
{
	public static class ProceduralMathf
	{
		public static float SeededRandom( float min, float max, float t )
		{
			var step1 = Mathf.Abs(Mathf.Sin(t * 321.32f)) % 1;
			var range = max - min;
			step1 = step1 * range;
			step1 = step1 + min;
			return step1;
		}
	}
}
