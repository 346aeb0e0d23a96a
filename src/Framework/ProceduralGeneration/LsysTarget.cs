/*
 * One placement for LsysSpawner: prefab, offset, Euler rotation, scale, and the mesh its gizmo
 * draws.
 */
using UnityEngine;

namespace Framework.ProceduralGeneration
{
	[System.Serializable]
	public class LsysTarget
	{
		public Vector3 targetPos;
		public Vector3 targetRot;
		public Vector3 targetScale;
		public GameObject prefabs;
		public Mesh MeshDisplay;
	}
}
