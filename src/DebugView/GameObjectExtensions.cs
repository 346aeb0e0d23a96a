using System;
using UnityEngine;

namespace DebugView
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// True for an object of the loaded scenes that is active in its hierarchy; false for
		/// prefab assets and inactive objects.
		/// </summary>
		public static bool ActiveInScene(this GameObject gameObject)
		{
			if (gameObject == null || !gameObject.activeInHierarchy)
				return false;
			return Array.IndexOf(UnityEngine.Object.FindObjectsOfType<GameObject>(), gameObject) >= 0;
		}
	}
}
