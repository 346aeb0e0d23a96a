/*
 * Builds one mesh holding Count copies of InputMesh and assigns it to the MeshFilter, and
 * optionally the MeshCollider. Each copy is shifted by OffSet times its index or, with a spline
 * set, placed at Spacing steps along it. Start builds the mesh once, and in the editor Update
 * rebuilds it every frame. The same StartMesh object is cleared and refilled on each rebuild.
 */
using System.Collections.Generic;
using Framework.Pathing;
using UnityEngine;

namespace Framework.ProceduralGeneration
{
	[ExecuteInEditMode]
	public class MeshModifierArray : MonoBehaviour
	{
		public int			Count = 1;
		public bool			AssignCollider;
		public Vector3		OffSet;
		public Mesh			InputMesh;
		public Spline 		spline ;
		public float 		Spacing = 0;

		private Vector3[]	CachedVertices;
		private int[]		CachedIndex;
		private Vector3[]	CachedNormals;
		private Vector2[]	CachedUvs;
		private Color[]		CachedColors;
		private Mesh		OutMesh;
		private Mesh		StartMesh;


		/// <summary>
		/// ReadMesh reads InputMesh with no null check, so InputMesh must be assigned before Start
		/// runs.
		/// </summary>
		void Start()
		{
			StartMesh = new Mesh();
			StartMesh.name = "Array";
			ReadMesh();
			OutMesh = GenerateMeshArray(OffSet, Count);
			GetComponent<MeshFilter>().sharedMesh = OutMesh;
			if (AssignCollider)
			{
				var mc = GetComponent<MeshCollider>();
				if (mc != null)
					mc.sharedMesh = OutMesh;
			}
		}

		void Update()
		{
			if (Application.isEditor && InputMesh != null)
			{
				ReadMesh();
				OutMesh = GenerateMeshArray(OffSet, Count);
				GetComponent<MeshFilter>().sharedMesh = OutMesh;
				if (AssignCollider)
				{
					var mc = GetComponent<MeshCollider>();
					if (mc != null)
						mc.sharedMesh = OutMesh;
				}
			}
		}

		private void ReadMesh()
		{
			CachedVertices = InputMesh.vertices;
			CachedIndex = InputMesh.triangles;
			CachedUvs = InputMesh.uv;
			CachedNormals = InputMesh.normals;
			CachedColors = InputMesh.colors;
		}

		private Mesh GenerateMeshArray(Vector3 Direction, int count)
		{
			StartMesh.Clear();

			var vertices = new List<Vector3>();
			var index = new List<int>();
			var uvs = new List<Vector2>();
			var normals = new List<Vector3>();
			var colors = new List<Color>();

			for (int i = 0; i < count; i++)
			{
				for (int j = 0; j < CachedVertices.Length; j++)
				{
					// With a spline, Direction is ignored and copy i sits at spline distance i *
					// Spacing.
					if (spline != null)
					{
						vertices.Add(CachedVertices[j] + spline.GetPosition(i * Spacing));
					}
					else
					{
						vertices.Add(CachedVertices[j] + Direction * i);
					}

					// Assumes the input mesh has uv and normal arrays as long as its vertex array;
					// a mesh without vertex colors keeps none.
					uvs.Add(CachedUvs[j]);
					normals.Add(CachedNormals[j]);
					if (CachedColors.Length > 0)
						colors.Add(CachedColors[j]);
				}

				for (int k = 0; k < CachedIndex.Length; k++)
				{
					// Copy i's triangles point at its own vertex block: with 4 vertices per copy,
					// copy 2 adds 8 to every index.
					var offset = i * CachedVertices.Length;
					index.Add(CachedIndex[k] + offset);
				}
			}

			StartMesh.vertices = vertices.ToArray();
			StartMesh.triangles = index.ToArray();
			StartMesh.uv = uvs.ToArray();
			StartMesh.normals = normals.ToArray();
			StartMesh.colors = colors.ToArray();

			return StartMesh;
		}
	}
}
