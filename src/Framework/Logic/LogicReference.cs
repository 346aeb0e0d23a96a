/*
 * Serializable choice of how to name a game object: an actor's current instance, a Guid-based
 * GameObjectReference, or a direct object. The type field selects which of these fields is read;
 * any other type yields null.
 */
using System;

using UnityEngine;

using Framework;
using Framework.Stage;

namespace Framework.Logic
{
	[Serializable]
	public class LogicReference
	{
		public ReferenceType type;
		public GameObject gameObject;
		public GameObjectReference gameObjectReference; 
		public LogicActor actor;

		public static implicit operator GameObject(LogicReference reference)
		{
			if (reference.type == ReferenceType.Actor)
			{
				if (reference.actor == null)
					return null;
				return reference.actor.Instance;
			}
			else if (reference.type == ReferenceType.Reference)
			{
				return reference.gameObjectReference;
			}
			else if (reference.type == ReferenceType.Literal)
			{
				return reference.gameObject;
			}

			return null;
		}
	}
}
