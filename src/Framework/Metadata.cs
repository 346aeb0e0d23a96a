using System;

using UnityEngine;

using Framework.Core;

namespace Framework
{
	/// <summary>
	/// Metadata.
	/// This special component is used to store arbitrary scriptable objects on components, without adding them to the inspector.
	/// </summary>
	[ExecuteInEditMode, AddComponentMenu("")]
	public class Metadata : MonoBehaviour
	{
		[Serializable]
		public class MetaDictionary : UDictionary<string, ScriptableObject> { }

		[SerializeField] private MetaDictionary data;
		public MetaDictionary Data 
		{ 
			get 
			{
				// Created lazily so a component with no data never gives a null dictionary.
				if (data == null)
					data = new MetaDictionary();

				return data; 
			}
		}

		public void OnEnable()
		{
			// Kept hidden from the inspector each time it is enabled.
			hideFlags = HideFlags.HideInInspector;
		}
		
		public static Metadata GetComponent(GameObject go)
		{
			// Adds the component when missing, so a lookup can change the object.
			Metadata metadata = go.GetComponent<Metadata>();
			if (metadata == null)
				metadata = go.AddComponent<Metadata>();

			metadata.hideFlags = HideFlags.HideInInspector;

			return metadata;
		}
	}
}
