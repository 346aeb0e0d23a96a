/*
 * Moves each vertex along Direction by Amp times the sine of its distance from Center scaled by
 * Freq and shifted by Phase. This makes rings of waves around Center and leaves indices and uvs
 * unchanged.
 */
using UnityEngine;

namespace Framework.ProceduralGeneration.Modifiers
{
    public class Ripple : Modifier
    {
        public Vector3 Center;
        public Vector3 Direction;
        public float Amp;
        public float Freq;
        public float Phase;
        public Ripple()
        {
            Name = "Ripple";
        }
        public override void Modify(ref ModifiableMesh modifiableMesh)
        {
            for (int i = 0; i < modifiableMesh.VertexBuffer.Count; i++)
            {
                modifiableMesh.VertexBuffer[i] += Mathf.Sin((modifiableMesh.VertexBuffer[i] - Center).magnitude * Freq + Phase) * Amp * Direction;
            }
        }
    }
}
