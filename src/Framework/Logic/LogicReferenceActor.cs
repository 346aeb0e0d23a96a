/*
 * Actor whose instance is resolved from a LogicReference on every read; assigning Instance has no
 * effect, and its Enable does nothing.
 */
using DebugView;
using UnityEngine;

using Framework;

namespace Framework.Logic
{ 
	/// <summary>
	/// Logic reference actor.
	/// </summary>
	[AdvancedInspector, AddComponentMenu("")]
	public class LogicReferenceActor : LogicActor
	{
		[Inspect]
		public LogicReference reference = new LogicReference();

		public override GameObject Instance
		{
			get { return reference; }
			set { }
		}

		public override void Enable()
		{
		}
	}
}
