// Stand-in for UnityEngine.Mesh and UnityEngine.CombineInstance (Unity engine): the vertex data of a mesh (one
// sub-mesh), with real normal and bounds recalculation and mesh combining. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector4[] m_Tangents = new Vector4[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];

		public Mesh()
		{
		}

		// Every array property hands out and takes in copies, as the engine's do; an unset channel reads as
		// an empty array.
		public Vector3[] vertices
		{
			get { return Copy(m_Vertices); }
			set
			{
				m_Vertices = Copy(value);
				RecalculateBounds();
			}
		}

		public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
		public Vector4[] tangents { get { return Copy(m_Tangents); } set { m_Tangents = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_Uv); } set { m_Uv = Copy(value); } }
		public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
		public int[] triangles { get { return Copy(m_Triangles); } set { m_Triangles = Copy(value); } }

		public int vertexCount => m_Vertices.Length;

		public Bounds bounds { get; set; }

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_Tangents = new Vector4[0];
			m_Uv = new Vector2[0];
			m_Colors = new Color[0];
			m_Triangles = new int[0];
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 lo = m_Vertices[0], hi = m_Vertices[0];
			for (int i = 1; i < m_Vertices.Length; i++)
			{
				lo = Vector3.Min(lo, m_Vertices[i]);
				hi = Vector3.Max(hi, m_Vertices[i]);
			}
			var b = new Bounds();
			b.SetMinMax(lo, hi);
			bounds = b;
		}

		// Each vertex gets the normalised sum of the unit normals of the triangles that use it; a triangle
		// wound clockwise, seen from the front, faces the viewer (left-handed space).
		public void RecalculateNormals()
		{
			var sums = new Vector3[m_Vertices.Length];
			for (int t = 0; t + 2 < m_Triangles.Length; t += 3)
			{
				int i0 = m_Triangles[t], i1 = m_Triangles[t + 1], i2 = m_Triangles[t + 2];
				Vector3 v0 = m_Vertices[i0];
				Vector3 face = Vector3.Cross(m_Vertices[i1] - v0, m_Vertices[i2] - v0).normalized;
				sums[i0] += face;
				sums[i1] += face;
				sums[i2] += face;
			}
			for (int i = 0; i < sums.Length; i++)
				sums[i] = sums[i].normalized;
			m_Normals = sums;
		}

		// Replaces this mesh's data with all the instances' meshes, each moved by its transform matrix
		// (points as points; normals by the inverse transpose; tangent directions by the matrix, w kept). A
		// channel present in any source is filled with zeros (white for colours) where a source lacks it.
		public void CombineMeshes(CombineInstance[] combine)
		{
			var verts = new List<Vector3>();
			var norms = new List<Vector3>();
			var tans = new List<Vector4>();
			var uvs = new List<Vector2>();
			var cols = new List<Color>();
			var tris = new List<int>();
			bool anyNormals = false, anyTangents = false, anyUv = false, anyColors = false;
			foreach (var ci in combine)
			{
				Mesh m = ci.mesh;
				if (m == null)
					continue;
				int n = m.m_Vertices.Length;
				anyNormals |= m.m_Normals.Length == n && n > 0;
				anyTangents |= m.m_Tangents.Length == n && n > 0;
				anyUv |= m.m_Uv.Length == n && n > 0;
				anyColors |= m.m_Colors.Length == n && n > 0;
			}
			foreach (var ci in combine)
			{
				Mesh m = ci.mesh;
				if (m == null)
					continue;
				Matrix4x4 mat = ci.transform;
				Matrix4x4 normalMat = mat.inverse;
				int n = m.m_Vertices.Length;
				int baseIndex = verts.Count;
				for (int i = 0; i < n; i++)
				{
					verts.Add(mat.MultiplyPoint(m.m_Vertices[i]));
					if (anyNormals)
					{
						if (m.m_Normals.Length == n)
						{
							Vector3 nv = m.m_Normals[i];
							// Inverse transpose: column i of the inverse dotted with the normal.
							var tn = new Vector3(
								normalMat.m00 * nv.x + normalMat.m10 * nv.y + normalMat.m20 * nv.z,
								normalMat.m01 * nv.x + normalMat.m11 * nv.y + normalMat.m21 * nv.z,
								normalMat.m02 * nv.x + normalMat.m12 * nv.y + normalMat.m22 * nv.z);
							norms.Add(tn.normalized);
						}
						else
							norms.Add(Vector3.zero);
					}
					if (anyTangents)
					{
						if (m.m_Tangents.Length == n)
						{
							Vector4 tv = m.m_Tangents[i];
							Vector3 td = mat.MultiplyVector(new Vector3(tv.x, tv.y, tv.z)).normalized;
							tans.Add(new Vector4(td.x, td.y, td.z, tv.w));
						}
						else
							tans.Add(Vector4.zero);
					}
					if (anyUv)
						uvs.Add(m.m_Uv.Length == n ? m.m_Uv[i] : Vector2.zero);
					if (anyColors)
						cols.Add(m.m_Colors.Length == n ? m.m_Colors[i] : Color.white);
				}
				foreach (int index in m.m_Triangles)
					tris.Add(index + baseIndex);
			}
			m_Vertices = verts.ToArray();
			m_Normals = norms.ToArray();
			m_Tangents = tans.ToArray();
			m_Uv = uvs.ToArray();
			m_Colors = cols.ToArray();
			m_Triangles = tris.ToArray();
			RecalculateBounds();
		}

		static T[] Copy<T>(T[] source) => source == null ? new T[0] : (T[])source.Clone();
	}
}
