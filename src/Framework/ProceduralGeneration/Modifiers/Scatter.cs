/*
 * Appends Count translated copies of the incoming mesh and keeps the original as copy zero. Each
 * copy is moved to the centroid of one triangle of DistributionMesh. The arrays are snapshotted
 * first, so copies never include earlier copies, and copy i's indices are offset by (i + 1) times
 * the original vertex count.
 */
using UnityEngine;

namespace Framework.ProceduralGeneration.Modifiers
{
    public class Scatter : Modifier
    {
        public Mesh DistributionMesh;
        public int Count;
        public Scatter()
        {
            Name = "Scatter";
        }
        public override void Modify(ref ModifiableMesh modifiableMesh)
        {
            Vector3[] baseMesh = modifiableMesh.VertexBuffer.ToArray();
            int[] baseIndex = modifiableMesh.IndexBuffer.ToArray();
            Vector2[] baseUv = modifiableMesh.UvBuffer.ToArray();
            for (int i = 0; i < Count; i++)
            {
                int numTri = DistributionMesh.triangles.Length / 3;
                // The triangle is chosen deterministically, with no randomness: with 100
                // triangles, i = 1 gives 54 and i = 2 gives 8.
                int triangle = i * 354 % numTri;
                int p1 = DistributionMesh.triangles[triangle * 3];
                int p2 = DistributionMesh.triangles[triangle * 3 + 1];
                int p3 = DistributionMesh.triangles[triangle * 3 + 2];
                // The sum of the three corners, scaled by one third on the next line, gives the
                // centroid.
                Vector3 pos = (DistributionMesh.vertices[p1] + DistributionMesh.vertices[p2] + DistributionMesh.vertices[p3]);
                pos *= 1 / 3f;

                for (int j = 0; j < baseMesh.Length; j++)
                {
                    modifiableMesh.VertexBuffer.Add(baseMesh[j] + pos);
                }
                modifiableMesh.UvBuffer.AddRange(baseUv);
                for (int j = 0; j < baseIndex.Length; j++)
                {
                    modifiableMesh.IndexBuffer.Add(baseIndex[j] + baseMesh.Length * (i + 1));
                }
            }
        }
    }
}
