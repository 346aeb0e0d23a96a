/*
 * Raises each vertex along up by Strength times the grayscale of a texture pixel, sampled at x and
 * z times textureSize. With textureSize 100, x = 0.5 reads column 50.
 */
using UnityEngine;

namespace Framework.ProceduralGeneration.Modifiers
{
	public class Displace : Modifier
	{
		public Displace()
		{
			Name = "Displace";
		}

		public float Strength;
		public Texture2D texture;
		public float textureSize;

		public override void Modify(ref ModifiableMesh modifiableMesh)
		{
			if (texture == null) { return; }
			for (int x = 0; x < modifiableMesh.VertexBuffer.Count; x++)
			{
				var pix = texture.GetPixel((int)(modifiableMesh.VertexBuffer[x].x * textureSize), (int)(modifiableMesh.VertexBuffer[x].z * textureSize));
				modifiableMesh.VertexBuffer[x] += Vector3.up * Strength * pix.grayscale;
			}
		}
	}
}
