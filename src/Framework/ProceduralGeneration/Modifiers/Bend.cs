/*
 * Rotates each vertex about the origin, around the chosen axis, by Angle degrees per unit of one
 * coordinate, so vertices farther along turn more. X and Z scale by y, and Y scales by z.
 */
using UnityEngine;
using Framework.Camera;

namespace Framework.ProceduralGeneration.Modifiers
{
	public class Bend : Modifier
	{
		public Bend()
		{
			Name = "Bend";
			Enable = true;
		}

		public float Angle;

		public Axis Axis = Axis.X;

		public override void Modify(ref ModifiableMesh modifiableMesh)
		{
			if (Axis == Axis.X)
			{
				for (int x = 0; x < modifiableMesh.VertexBuffer.Count; x++)
				{
					// With Angle 10, a vertex at y = 2 turns 20 degrees about X, while one at y =
					// 0 stays put.
					var mat = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(new Vector3(Angle * modifiableMesh.VertexBuffer[x].y, 0, 0)), Vector3.one);
					modifiableMesh.VertexBuffer[x] = mat * modifiableMesh.VertexBuffer[x];
				}
			}
			else if (Axis == Axis.Y)
			{
				for (int x = 0; x < modifiableMesh.VertexBuffer.Count; x++)
				{
					var mat = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(new Vector3(0, Angle * modifiableMesh.VertexBuffer[x].z, 0)), Vector3.one);
					modifiableMesh.VertexBuffer[x] = mat * modifiableMesh.VertexBuffer[x];
				}
			}
			else if (Axis == Axis.Z)
			{
				for (int x = 0; x < modifiableMesh.VertexBuffer.Count; x++)
				{
					var mat = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(new Vector3(0, 0, Angle * modifiableMesh.VertexBuffer[x].y)), Vector3.one);
					modifiableMesh.VertexBuffer[x] = mat * modifiableMesh.VertexBuffer[x];
				}
			}
		}
	}
}
