/*
 * Instantiates each target's prefab offset from this spawner and tags it with an LsysSpawned that
 * points back here. Each tagged object is added to the caller's list. Spawn returns the new
 * objects that carry their own LsysSpawner, so a caller can spawn from those in turn, level by
 * level.
 */
using System.Collections.Generic;
using Framework.ProceduralGeneration;
using UnityEngine;

namespace Framework.ProceduralGeneration
{
	public class LsysSpawner : MonoBehaviour
	{
		public LsysTarget[] target;

		public List<LsysSpawner> Spawn(ref List<LsysSpawned> LsysSpawnedList)
		{
			var LsysSpawnerList = new List<LsysSpawner>();

			for (int i = 0; i < target.Length; i++)
			{
				var go = Instantiate(target[i].prefabs, transform.position + target[i].targetPos, transform.rotation) as GameObject;

				var spawned = go.AddComponent<LsysSpawned>();
				spawned.ParentTo = transform;

				LsysSpawnedList.Add(spawned);
                
				// targetPos is taken from the spawner's position, as in the Instantiate call above.
				go.transform.position = transform.position + target[i].targetPos;
				// The new object has no parent, so localRotation is its world rotation and
				// replaces the spawner rotation given to Instantiate.
				go.transform.localRotation = Quaternion.Euler(target[i].targetRot);
				go.transform.localScale = target[i].targetScale;

				var t = go.GetComponent<LsysSpawner>();
                
				if (t != null)
				{
					LsysSpawnerList.Add(t);
				}
                
			}

			return LsysSpawnerList;
		}

		void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.yellow;
			Gizmos.matrix = transform.localToWorldMatrix;

			for (int i = 0; i < target.Length; i++)
			{
				Gizmos.DrawMesh(target[i].MeshDisplay, target[i].targetPos, Quaternion.Euler(target[i].targetRot), target[i].targetScale);
			}
		}
	}
}
