/*
 * Gives game objects a persistent Guid, kept as an ObjectID asset under the ObjectID key of their
 * hidden Metadata component, and finds objects by that Guid. In play mode, lookups use a static
 * cache that Refresh builds on first use. In edit mode, each lookup scans all loaded objects.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DebugView;

namespace Framework
{
	[Serializable]
	public class ObjectID : ScriptableObject
	{
		public const string TAG = "ObjectID";

		[SerializeField] private byte[] id = new byte[0];

		public Guid ID 
		{
			get
			{
				if (id.Length != 16) return Guid.Empty;
				return new Guid(id);
			}
			set
			{
				id = value.ToByteArray();
			}
		}

		private static Dictionary<Guid, GameObject> objects = new Dictionary<Guid, GameObject>();

		public static void Refresh()
		{
			objects.Clear();

			GameObject[] go = Resources.FindObjectsOfTypeAll<GameObject>();
			foreach (GameObject o in go)
			{
				if (!o.ActiveInScene()) continue;

				Guid id = GetID(o);

				if (id == Guid.Empty) continue;

				// Dictionary.Add throws if two active objects carry the same Guid.
				objects.Add(id, o);
			}
		}
		
		public static Guid GetID(GameObject o)
		{
			if (o == null) return Guid.Empty;

			Metadata metadata = o.GetComponent<Metadata>();
			if (metadata == null) return Guid.Empty;

			ScriptableObject so;
			if (!metadata.Data.TryGetValue(TAG, out so))
				return Guid.Empty;

			ObjectID objectId = so as ObjectID;
			if (objectId == null) return Guid.Empty;

			return objectId.ID;
		}

		public static GameObject GetObject(Guid id)
		{
			if (Application.isPlaying)
			{
				// The cache is built only when empty, so ids assigned later are not found until
				// Refresh runs again.
				if (objects == null || objects.Count == 0)
					Refresh();

				if (!objects.ContainsKey(id)) return null;
				return objects[id];
			}
			else
			{
				GameObject[] go = Resources.FindObjectsOfTypeAll<GameObject>();
                foreach (GameObject o in go)
				{
					if (!o.ActiveInScene()) continue;

					Guid oId = GetID(o);
					if (oId == Guid.Empty) continue;
				
					if (oId == id)
					{
						return o;
					}
				}
			}

			return null;
		}
	}
}
