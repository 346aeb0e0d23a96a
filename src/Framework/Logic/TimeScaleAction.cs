/*
 * Action that sets a TimeManager target scale and reports done once time unscaled seconds have
 * passed.
 */
using UnityEngine;

using DebugView;
using Framework;
using Framework.Core;

namespace Framework.Logic
{
	[AdvancedInspector, Descriptor(Name = "Time Scale"), AddComponentMenu("")]
	public class TimeScaleAction : LogicAction
	{
		[SerializeField, Inspect] private float time;
		[SerializeField, Inspect] private float scale = 1;

		private float timer;

		public override void Enable()
		{
			timer = time;
		}

		public override bool Play()
		{
			// The timer equals time only on the first Play after Enable, so the target is
			// requested once per enable.
			if (timer == time)
				TimeManager.SetTarget(scale, time);

			timer -= Time.unscaledDeltaTime;
			return timer <= 0;
		}
	}
}
