/*
 * Serializable handle to a game object by the Guid in its ObjectID metadata, plus the object's
 * name and the scene that was active when it was captured. Converting to GameObject resolves the
 * Guid through ObjectID.GetObject.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

using DebugView;

namespace Framework.Logic
{
	/// <summary>
	/// Game object reference.
	/// </summary>
	[AdvancedInspector][Serializable]
	public class GameObjectReference
	{
		public String name;
		[SerializeField] private byte[] id = new byte[0];
		public string characterID = string.Empty;
		public string scene = string.Empty;

		public Guid ID 
		{
			get
			{
				// A missing or wrongly sized array, such as the default empty one, reads as
				// Guid.Empty instead of throwing.
				if (id.Length != 16) return Guid.Empty;
				return new Guid(id);
			}
			set
			{
				id = value.ToByteArray();
			}
		}

		public static implicit operator GameObject(GameObjectReference reference)
		{
			return ObjectID.GetObject(reference.ID);
		}

		public static implicit operator GameObjectReference(GameObject gameObject)
		{
			GameObjectReference reference = new GameObjectReference();
			if (gameObject != null)
			{
				reference.ID = ObjectID.GetID(gameObject);
				reference.name = gameObject.name;
				reference.scene = SceneManager.GetActiveScene().name;
			}
			else
			{
				reference.ID = Guid.Empty;
				reference.name = string.Empty;
				reference.scene = string.Empty;
			}
			return reference;
		}
	}
}
