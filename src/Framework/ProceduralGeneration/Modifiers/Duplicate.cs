/*
 * Appends Count offset copies of the current vertices, uvs and triangles; normals and colors are
 * not extended.
 */
using UnityEngine;

namespace Framework.ProceduralGeneration.Modifiers
{
	public class Duplicate : Modifier
	{
		public Vector3 Offset;

		public Duplicate()
		{
			Name = "Duplicate";
		}

		public int Count;

		public override void Modify(ref ModifiableMesh modifiableMesh)
		{
			// These snapshots make the loop copy only the starting data, never copies already
			// appended.
			Vector3[] cachedVert = modifiableMesh.VertexBuffer.ToArray();
			int[] cachedIndex = modifiableMesh.IndexBuffer.ToArray();
			Vector2[] cachedUv = modifiableMesh.UvBuffer.ToArray();

			// Copy i is moved by Offset * (i + 1), so even the first copy stands apart from the
			// original.
			for (int i = 0; i < Count; i++)
			{
				for (int j = 0; j < cachedVert.Length; j++)
				{
					modifiableMesh.VertexBuffer.Add(cachedVert[j] + Offset * (i + 1));
				}
				modifiableMesh.UvBuffer.AddRange(cachedUv);

				for (int k = 0; k < cachedIndex.Length; k++)
				{
					// With 4 starting vertices, copy 0's indices add 4 and copy 1's add 8.
					modifiableMesh.IndexBuffer.Add(cachedIndex[k] + cachedVert.Length * (i + 1));
				}
			}
		}
	}
}
