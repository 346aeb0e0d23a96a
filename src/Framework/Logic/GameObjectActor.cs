/*
 * Actor whose instance is a game object assigned directly in the inspector and held in a
 * serialized field.
 */
using DebugView;

using UnityEngine;

namespace Framework.Logic
{
	/// <summary>
	/// Game object actor.
	/// </summary>
	[AdvancedInspector, AddComponentMenu("")]
	public class GameObjectActor : LogicActor
	{
		[SerializeField] public GameObject instance;

		[Inspect]
		public override GameObject Instance
		{
			get { return instance; }
			set { instance = value; }
		}
	}
}
