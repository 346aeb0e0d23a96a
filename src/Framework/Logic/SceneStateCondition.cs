/*
 * Condition that is true while the chosen Stage reports the selected SceneState, checked each time
 * Play runs; it is false when no stage is assigned.
 */
using UnityEngine;

using DebugView;
using Framework;
using Framework.Stage;

namespace Framework.Logic
{
	/// <summary>
	/// Scene state condition.
	/// </summary>
	[AdvancedInspector, AddComponentMenu(""), Descriptor(Name = "Scene State Condition")]
	public class SceneStateCondition : LogicCondition
	{
		[SerializeField, Inspect] private Framework.Stage.Stage scene;
		[SerializeField, Inspect] private Framework.Stage.SceneState state;

		/// <summary>
		/// Play this instance.
		/// </summary>
		public override bool Play()
		{
			if (scene == null) return false;
			return scene.State == state;
		}
	}
}
