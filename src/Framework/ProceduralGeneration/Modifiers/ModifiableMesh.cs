/*
 * Holds a mesh as editable lists that modifiers change in place. AquireMesh fills the lists from a
 * Mesh, appending when clearBuffers is false. ToMesh builds a new Mesh from vertices, triangles
 * and uvs only.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework.ProceduralGeneration.Modifiers
{
	public class ModifiableMesh
	{
		public List<Vector3> VertexBuffer = new List<Vector3>();
		public List<int> IndexBuffer = new List<int>();
		public List<Vector2> UvBuffer = new List<Vector2>();
		public List<Vector3> NormalBuffer = new List<Vector3>();
		public List<Color> ColorBuffer = new List<Color>();

		public void AquireMesh(Mesh mesh, bool clearBuffers = true)
		{
			if (clearBuffers)
			{
				VertexBuffer.Clear();
				IndexBuffer.Clear();
				UvBuffer.Clear();
				NormalBuffer.Clear();
				ColorBuffer.Clear();
			}

			VertexBuffer.AddRange(mesh.vertices);
			IndexBuffer.AddRange(mesh.triangles);
			UvBuffer.AddRange(mesh.uv);
			NormalBuffer.AddRange(mesh.normals);
			ColorBuffer.AddRange(mesh.colors);
		}

		public void ClearBuffers()
		{
			VertexBuffer.Clear();
			IndexBuffer.Clear();
			UvBuffer.Clear();
			NormalBuffer.Clear();
			ColorBuffer.Clear();
		}

		public Mesh ToMesh()
		{
			var newMesh = new Mesh();
			newMesh.vertices = VertexBuffer.ToArray();
			newMesh.triangles = IndexBuffer.ToArray();

			// Returns null when uv and vertex counts differ, in which case ModifierStack keeps its
			// previous mesh.
			if (UvBuffer.Count != VertexBuffer.Count)
			{
				return null;
			}

			newMesh.uv = UvBuffer.ToArray();

			newMesh.tangents = new Vector4[newMesh.vertices.Length];

			return newMesh;
		}
	}
}
