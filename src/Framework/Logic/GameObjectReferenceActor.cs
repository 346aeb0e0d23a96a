/*
 * Actor whose instance is stored as a GameObjectReference: reading resolves it by Guid, and
 * assigning captures the object's Guid through the implicit conversions.
 */
using DebugView;
using UnityEngine;

using Framework;

namespace Framework.Logic
{ 
	/// <summary>
	/// Game object reference actor.
	/// </summary>
	[AdvancedInspector, AddComponentMenu("")]
	public class GameObjectReferenceActor : LogicActor
	{
		[Inspect, SerializeField]
		private GameObjectReference instance;

		public override GameObject Instance
		{
			get { return instance; }
			set { instance = value; }
		}
	}
}
