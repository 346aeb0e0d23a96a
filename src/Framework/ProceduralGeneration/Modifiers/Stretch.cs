/*
 * Pulls the x and z of each vertex out or in by the square of its height above Height, then blends
 * toward that result by Amount. LerpUnclamped lets Amount go past 0 to 1. Example: Height 0, y = 2
 * scales x and z by 4, and at y = Height they collapse onto the axis.
 */
using UnityEngine;

namespace Framework.ProceduralGeneration.Modifiers
{
    public class Stretch : Modifier
    {
        public float Amount;
        public float Height;
        public Stretch()
        {
            Name = "Stretch";
        }
        public override void Modify(ref ModifiableMesh modifiableMesh)
        {
            for (int i = 0; i < modifiableMesh.VertexBuffer.Count; i++)
            {
                float delta = modifiableMesh.VertexBuffer[i].y - Height;
                Vector3 vertex = new Vector3
                    (
                        modifiableMesh.VertexBuffer[i].x * delta * delta,
                        modifiableMesh.VertexBuffer[i].y,
                        modifiableMesh.VertexBuffer[i].z * delta * delta);
                modifiableMesh.VertexBuffer[i] = Vector3.LerpUnclamped(modifiableMesh.VertexBuffer[i], vertex, Amount);
            }
        }
    }
}
