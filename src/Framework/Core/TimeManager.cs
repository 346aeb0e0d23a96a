using System.Collections;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// Eases Time.timeScale toward a target over a transition counted in unscaled time. A
	/// transition of zero (or with no Universe to run it) sets the scale at once.
	/// </summary>
	public static class TimeManager
	{
		private static Coroutine transition;

		public static void SetTarget(float scale, float transitionTime)
		{
			Universe universe = Universe.Instance;
			if (universe != null && transition != null)
				universe.StopCoroutine(transition);
			transition = null;

			if (transitionTime <= 0 || universe == null)
			{
				Time.timeScale = scale;
				return;
			}

			transition = universe.StartCoroutine(Transition(scale, transitionTime));
		}

		private static IEnumerator Transition(float scale, float transitionTime)
		{
			float from = Time.timeScale;
			float elapsed = 0;
			while (elapsed < transitionTime)
			{
				yield return null;
				elapsed += Time.unscaledDeltaTime;
				Time.timeScale = Mathf.Lerp(from, scale, elapsed / transitionTime);
			}
			Time.timeScale = scale;
			transition = null;
		}
	}
}
