/*
 * Rebuilds the object's mesh by copying BaseMesh into a ModifiableMesh and running each enabled
 * modifier over it in list order. The result is assigned with recalculated normals. Order matters:
 * a Duplicate placed before a Bend has its copies bent too.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework.ProceduralGeneration.Modifiers
{
	[System.Serializable]
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	public class ModifierStack : MonoBehaviour
	{
		[CreateDerived]

		public List<Modifier> Modifiers;

		private MeshRenderer MeshRenderer;
		private MeshFilter MeshFilter;
		public Mesh BaseMesh;

		void Start()
		{
			MeshRenderer = GetComponent<MeshRenderer>();
			MeshFilter = GetComponent<MeshFilter>();
		}

		void Update()
		{
		}

		public void ComputeStack()
		{
			if (Modifiers == null)
			{
				Modifiers = new List<Modifier>();
			}

			// Components are fetched here as well, so ComputeStack works even if Start has not
			// run.
			if (MeshFilter == null)
			{
				MeshFilter = GetComponent<MeshFilter>();
			}

			if (MeshRenderer == null)
			{
				MeshRenderer = GetComponent<MeshRenderer>();
			}
			
			if (BaseMesh == null)
			{
				BaseMesh = new Mesh();
                BaseMesh.name = "Stack";
			}
			var baseModifableMesh = new ModifiableMesh();
			baseModifableMesh.AquireMesh(BaseMesh);

			for (int x = 0; x < Modifiers.Count; x++)
			{
				var m = Modifiers[x];
				if (m.Enable)
				{
					m.Modify(ref baseModifableMesh);
				}
			}

			var newMesh = baseModifableMesh.ToMesh();
			if (newMesh == null)
			{
				return;
			}
			newMesh.RecalculateNormals();
			MeshFilter.sharedMesh = newMesh;
		}
	}
}
