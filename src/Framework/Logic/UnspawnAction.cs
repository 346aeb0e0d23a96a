using System;

using UnityEngine;

using DebugView;
using Framework;
using Framework.Core;

namespace Framework.Logic
{
	/// <summary>
	/// Unspawn action.
	/// Unspawn target generated with a Spawn Action.
	/// </summary>
	[AdvancedInspector, AddComponentMenu(""), Descriptor(Name = "Unspawn Actor")]
	public class UnspawnAction : LogicAction
	{
		/// <summary>
		/// Play this instance.
		/// </summary>
		public override bool Play()
		{
			// Only spawn actors can be unspawned; any other actor is ignored and the action still
			// reports done.
			var actor = Actor as SpawnActor;
			if (actor != null)
				actor.Unspawn();

			return true;
		}
	}
}
