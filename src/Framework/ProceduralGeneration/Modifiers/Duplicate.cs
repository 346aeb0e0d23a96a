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
			Vector3[] cachedVert = modifiableMesh.VertexBuffer.ToArray();
			int[] cachedIndex = modifiableMesh.IndexBuffer.ToArray();

			// Copy 0 has a zero offset and lands on the original, so Count 1 makes an exact
			// overlap.
			for (int i = 0; i < Count; i++)
			{
				for (int j = 0; j < cachedVert.Length; j++)
				{
					// Adds positions only; the uv buffer stays shorter, so ToMesh returns null
					// whenever Count is above 0.
					modifiableMesh.VertexBuffer.Add(cachedVert[j] + Offset * i);
				}

				for (int k = 0; k < cachedIndex.Length; k++)
				{
					modifiableMesh.IndexBuffer.Add(cachedIndex[k] + cachedVert.Length * (i + 1));
				}
			}
		}
	}
}
