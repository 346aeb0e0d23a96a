using UnityEngine;

namespace Framework
{
	/// <summary>
	/// Easing curves from start to end as value goes from 0 to 1.
	/// </summary>
	public static class TweenFunctions
	{
		public static float easeInOutSine(float start, float end, float value)
		{
			end -= start;
			return -end * 0.5f * (Mathf.Cos(Mathf.PI * value) - 1f) + start;
		}
	}
}
