/*
 * Action that instantiates the owning SpawnActor's template when the actor has no live instance,
 * placing it relative to an optional target object. Play reports whether the actor ends up with an
 * instance.
 */
using UnityEngine;

using DebugView;
using Framework;
using Framework.Core;

namespace Framework.Logic
{
	/// <summary>
	/// Spawn action.
	/// Assign this to an object action to have it execute on the object itself.
	/// </summary>
	[AdvancedInspector, AddComponentMenu(""), Descriptor(Name = "Spawn Actor")]
	class SpawnAction : LogicAction
	{
		[SerializeField, Inspect] private LogicReference target;
		[SerializeField, Inspect] private Vector3 position;
		[SerializeField, Inspect] private Vector3 rotation;

		/// <summary>
		/// Play this instance.
		/// </summary>
		public override bool Play()
		{
			var actor = Actor as SpawnActor;
			// When the owning actor is not a SpawnActor, the action reports success without doing
			// anything.
			if (actor == null) return true;

			if (actor.Instance == null && actor.Template != null)
			{
				actor.Instance = (GameObject)GameObject.Instantiate(actor.Template);
				var target = (GameObject)this.target;
				if (target != null)
				{
					// Position and rotation are offsets from the target: a target at (1,0,2) with
					// position (0,1,0) spawns at (1,1,2), and Euler angles add component by
					// component in the same way. Without a target, the same fields are used as
					// absolute world values.
					actor.Instance.transform.position = new Vector3(
						target.transform.position.x + position.x,
						target.transform.position.y + position.y,
						target.transform.position.z + position.z
					);
					actor.Instance.transform.eulerAngles = new Vector3(
						target.transform.eulerAngles.x + rotation.x,
						target.transform.eulerAngles.y + rotation.y,
						target.transform.eulerAngles.z + rotation.z
					);
				}
				else
				{
					actor.Instance.transform.position = position;
					actor.Instance.transform.eulerAngles = rotation;
				}
			}

			return actor.Instance != null;
		}
	}
}
