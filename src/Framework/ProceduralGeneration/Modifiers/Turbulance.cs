/*
 * Displaces each vertex through iteration rounds of sine waves, each driven by another coordinate.
 * Round j scales frequency by j + 1 and divides amplitude by j + 1. Each update reads components
 * already changed earlier in the same round, so z uses the new x. The result is blended with the
 * original by Amount.
 */
using UnityEngine;

namespace Framework.ProceduralGeneration.Modifiers
{
    public class Turbulance : Modifier
    {
        public float Amount;
        public float Freq;
        public float Amp;
        public int iteration;
        public float Phase;
        public Turbulance()
        {
            Name = "Turbulance";
        }
        public override void Modify(ref ModifiableMesh modifiableMesh)
        {
            for (int i = 0; i < modifiableMesh.VertexBuffer.Count; i++)
            {
                Vector3 vertex = new Vector3(modifiableMesh.VertexBuffer[i].x, modifiableMesh.VertexBuffer[i].y, modifiableMesh.VertexBuffer[i].z);
                for (int j = 0; j < iteration; j++)
                {
                    vertex.x += Mathf.Sin((vertex.y + Phase) * Freq * (j + 1)) * (Amp / (j + 1));
                    vertex.y += Mathf.Sin((vertex.z + Phase) * Freq * (j + 1)) * (Amp / (j + 1));
                    vertex.z += Mathf.Sin((vertex.x + Phase) * Freq * (j + 1)) * (Amp / (j + 1));
                }
                modifiableMesh.VertexBuffer[i] = Vector3.LerpUnclamped(modifiableMesh.VertexBuffer[i], vertex, Amount);
            }
        }
    }
}
