/*
 * Appends a mirrored copy of the incoming mesh across the plane of the chosen axis, moved by
 * Offset. The original vertices, indices and uvs are snapshotted first, so the loops walk only the
 * original geometry. Copied vertices start at index vBuffer.Length, so each copied index is
 * shifted by that count. Mirroring flips triangle orientation, so each copied triangle is written
 * with its first and third indices swapped to keep faces pointing outward. When axis is none of X,
 * Y or Z, the mesh is left unchanged.
 */
using UnityEngine;
using Framework.Camera;

namespace Framework.ProceduralGeneration.Modifiers
{
    public class Symmetry : Modifier
    {
        public Vector3 Offset;
        public int Count;
        public Axis axis;
        public Symmetry()
        {
            Name = "Symmetry";
        }
        public override void Modify(ref ModifiableMesh modifiableMesh)
        {
            Vector3[] vBuffer = modifiableMesh.VertexBuffer.ToArray();
            int[] iBuffer = modifiableMesh.IndexBuffer.ToArray();
            Vector2[] uBuffer = modifiableMesh.UvBuffer.ToArray();
            if (axis == Axis.X)
            {
                for (int i = 0; i < vBuffer.Length; i++)
                {
                    Vector3 v = new Vector3
                        (vBuffer[i].x * -1,
                        vBuffer[i].y,
                        vBuffer[i].z);

                    // Offset is added after the mirror, so it moves the mirrored copy only.
                    modifiableMesh.VertexBuffer.Add(v + Offset);
                }
                modifiableMesh.UvBuffer.AddRange(uBuffer);
                // Example with 10 original vertices: triangle (0, 1, 2) becomes (12, 11, 10). The
                // loop reads indices in groups of three.
                for (int i = 0; i < iBuffer.Length; i += 3)
                {
                    modifiableMesh.IndexBuffer.Add(iBuffer[i + 2] + vBuffer.Length);
                    modifiableMesh.IndexBuffer.Add(iBuffer[i + 1] + vBuffer.Length);
                    modifiableMesh.IndexBuffer.Add(iBuffer[i] + vBuffer.Length);
                }
            }
            else if (axis == Axis.Y)
            {
                for (int i = 0; i < vBuffer.Length; i++)
                {
                    Vector3 v = new Vector3
                        (vBuffer[i].x,
                        vBuffer[i].y * -1,
                        vBuffer[i].z);

                    modifiableMesh.VertexBuffer.Add(v + Offset);
                }
                modifiableMesh.UvBuffer.AddRange(uBuffer);
                for (int i = 0; i < iBuffer.Length; i += 3)
                {
                    modifiableMesh.IndexBuffer.Add(iBuffer[i + 2] + vBuffer.Length);
                    modifiableMesh.IndexBuffer.Add(iBuffer[i + 1] + vBuffer.Length);
                    modifiableMesh.IndexBuffer.Add(iBuffer[i] + vBuffer.Length);
                }
            }
            else if (axis == Axis.Z)
            {
                for (int i = 0; i < vBuffer.Length; i++)
                {
                    Vector3 v = new Vector3
                        (vBuffer[i].x,
                        vBuffer[i].y,
                        vBuffer[i].z * -1);

                    modifiableMesh.VertexBuffer.Add(v + Offset);
                }
                modifiableMesh.UvBuffer.AddRange(uBuffer);
                for (int i = 0; i < iBuffer.Length; i += 3)
                {
                    modifiableMesh.IndexBuffer.Add(iBuffer[i + 2] + vBuffer.Length);
                    modifiableMesh.IndexBuffer.Add(iBuffer[i + 1] + vBuffer.Length);
                    modifiableMesh.IndexBuffer.Add(iBuffer[i] + vBuffer.Length);
                }
            }
        }
    }
}
