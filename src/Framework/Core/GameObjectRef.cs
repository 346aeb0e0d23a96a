using System;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// A prefab loaded on first use.
	/// </summary>
	[Serializable]
	public class GameObjectRef : UWeakReference<GameObject>
	{
		public static implicit operator GameObject(GameObjectRef reference)
		{
			return reference != null ? reference.Object : null;
		}
	}
}
