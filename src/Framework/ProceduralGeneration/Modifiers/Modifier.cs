/*
 * Base for one step in a ModifierStack; Modify edits the shared ModifiableMesh and does nothing by
 * default.
 */
using UnityEngine;

namespace Framework.ProceduralGeneration.Modifiers
{
	[System.Serializable]
	public abstract class Modifier : MonoBehaviour
	{
		public string Name;
		public Texture Icon;
		public bool Enable { get; set; }

		public bool EditorFolded { get; set; }

		public virtual void Modify(ref ModifiableMesh modifiableMesh) { }
	}
}
