/*
 * Rotates every vertex about the chosen axis through the origin. The angle, in degrees because
 * Quaternion.Euler is used, is Angle times Distance times the absolute coordinate along that axis.
 * Abs makes both sides of the origin turn the same way. Example: Angle 90, Distance 0.5, x = 2
 * gives a 90-degree turn about X. Only the block for the selected axis matches.
 */
using UnityEngine;
using Framework.Camera;

namespace Framework.ProceduralGeneration.Modifiers
{
    public class Twist : Modifier
    {
        public float Angle;
        public float Distance;
        public Axis Axis = Axis.X;
        public Twist()
        {
            Name = "Twist";
        }
        public override void Modify(ref ModifiableMesh modifiableMesh)
        {
            if (Axis == Axis.X)
            {
                Vector3 upVector = Vector3.right;
                for (int i = 0; i < modifiableMesh.VertexBuffer.Count; i++)
                {
                    float right = Mathf.Abs(modifiableMesh.VertexBuffer[i].x);
                    Vector3 q = Quaternion.Euler(upVector * Angle * right * Distance) * modifiableMesh.VertexBuffer[i];
                    modifiableMesh.VertexBuffer[i] = q;
                }
            }
            if (Axis == Axis.Y)
            {
                Vector3 upVector = Vector3.up;
                for (int i = 0; i < modifiableMesh.VertexBuffer.Count; i++)
                {
                    float right = Mathf.Abs(modifiableMesh.VertexBuffer[i].y);
                    Vector3 q = Quaternion.Euler(upVector * Angle * right * Distance) * modifiableMesh.VertexBuffer[i];
                    modifiableMesh.VertexBuffer[i] = q;
                }
            }
            if (Axis == Axis.Z)
            {
                Vector3 upVector = Vector3.forward;
                for (int i = 0; i < modifiableMesh.VertexBuffer.Count; i++)
                {
                    float right = Mathf.Abs(modifiableMesh.VertexBuffer[i].z);
                    Vector3 q = Quaternion.Euler(upVector * Angle * right * Distance) * modifiableMesh.VertexBuffer[i];
                    modifiableMesh.VertexBuffer[i] = q;
                }
            }
        }

    }
}
