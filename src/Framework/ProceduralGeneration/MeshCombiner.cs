/*
 * Merges the MeshRenderers under a transform, per material, into combined meshes below a fresh
 * CombinerRoot child. Each call first destroys the previous root. Then, for each material, it
 * gathers the child renderers whose first shared material it is. Where two or more match, it bakes
 * them into one mesh and disables their renderers. One overload takes a material list; the other
 * collects every distinct non-null material under the target and returns the new root.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework.ProceduralGeneration
{
	public static class MeshCombiner
	{
		public static void CombineChildren(Transform target, Material[] materials)
		{
			var root = target.FindChild("CombinerRoot");
			if (root)
			{
				// Destroying the old root at once keeps its combined renderers out of the searches
				// below, which would otherwise merge them again.
				GameObject.DestroyImmediate(root.gameObject);
			}
			
			var rt = new GameObject("CombinerRoot").transform;
			rt.parent = target;
			rt.localPosition = Vector3.zero;
			rt.localRotation = Quaternion.identity;
			rt.localScale = Vector3.one;
			
			for (int p = 0, n = materials.Length; p < n; p++)
			{
				var listMesh = FindMeshRendererWithMaterial(target, materials[p]);
				if (listMesh.Count > 1)
				{
					Combine(rt, listMesh, materials[p]);
				}
			}
		}
		
		public static Transform CombineChildren(Transform target)
		{
			var allMaterials = FindAllMaterialsInTransform(target);
			var root = target.FindChild("CombinerRoot");
			if (root)
			{
				GameObject.DestroyImmediate(root.gameObject);
			}

			var rt = new GameObject("CombinerRoot").transform;
			rt.parent = target;
			rt.localPosition = Vector3.zero;
			rt.localRotation = Quaternion.identity;
			rt.localScale = Vector3.one;

			for (int p = 0, n = allMaterials.Length; p < n; p++)
			{
				var listMesh = FindMeshRendererWithMaterial(target, allMaterials[p]);
				if (listMesh.Count > 1)
				{
					Combine(rt, listMesh, allMaterials[p]);
				}
			}
			return rt;
		}
		
		private static Material[] FindAllMaterialsInTransform(Transform target)
		{
			var allMats = new List<Material>();
			var allRenders = target.GetComponentsInChildren<MeshRenderer>();
			for (int i = 0, c = allRenders.Length; i < c; ++i)
			{
				var materials = allRenders[i].sharedMaterials;
				foreach (var r in materials)
				{
					if (r == null)
						continue;
					if (!allMats.Contains(r))
						allMats.Add(r);
				}
			}
			return allMats.ToArray();
		}
		
		private static List<MeshFilter> FindMeshRendererWithMaterial(Transform parent, Material mat)
		{
			var allRenderer = parent.GetComponentsInChildren<MeshRenderer>();
			var meshes = new List<MeshFilter>();
			
			for (int j = 0, k = allRenderer.Length; j < k; j++)
			{
				// Only the renderer's first shared material is compared, so each renderer can
				// match at most one material.
				if (allRenderer[j].sharedMaterial == mat)
				{
					meshes.Add(allRenderer[j].GetComponent<MeshFilter>());
				}
			}
			return meshes;
		}
		
		private static void Combine(Transform parent, List<MeshFilter> listmesh, Material mat)
		{
			var m = new Mesh();
			m.name = mat.name + "_MeshCombined";
			var combine = new CombineInstance[listmesh.Count];
			for (var i = 0; i < listmesh.Count; i++)
			{
				// Each mesh is expressed in the root's space. With no rotation or scale, a child
				// at world (2,0,0) under a root at (1,0,0) gets vertices shifted by (1,0,0). The
				// combined object sits at identity under the root, so it renders where the
				// originals were.
				combine[i] = new CombineInstance
				{
					mesh = listmesh[i].sharedMesh,
					transform = parent.localToWorldMatrix.inverse * listmesh[i].transform.localToWorldMatrix
				};

				listmesh[i].GetComponent<MeshRenderer>().enabled = false;
			}

			m.CombineMeshes(combine);

			var g = new GameObject();
			g.name = "Combined_" + mat.name;
			g.transform.parent = parent;
			g.transform.localPosition = Vector3.zero;
			g.transform.localRotation = Quaternion.identity;
			g.transform.localScale = Vector3.one;
			var newMeshF = g.AddComponent<MeshFilter>();
			var newRenderer = g.AddComponent<MeshRenderer>();

			newMeshF.sharedMesh = m;
			newRenderer.sharedMaterial = mat;
		}
	}
}
