/*
 * Spawns Count objects, each a seeded pick from a skin list. They go either along a spline at
 * Spacing steps, oriented from the spline, or in a line stepping by OffSet. numSpawned is static
 * and grows with every pick across all instances, so a given Seed gives different picks depending
 * on earlier spawns. With Combine set, objects are parented here and MeshCombiner merges their
 * meshes. Only spline-placed objects go through Pool and into Spawned, which OnDestroy hands back
 * to Pool.Destroy.
 */
using System.Collections.Generic;
using Framework.Pathing;
using Framework.Pooling;
using UnityEngine;

namespace Framework.ProceduralGeneration
{
	public class GameObjectDupliArray : MonoBehaviour
	{
		public int							Count = 1;
		public int							Seed;
		public Vector3 						OffSet;
		public SkinnedGameObject 			InputGameObjects;
		public bool							Combine = true;
		public float						OffSetBinormal = 0f;
		public Spline 						spline ;
		public float 						Spacing;
		public bool 						LookUp = false;
		public bool 						XMirror = false;
		public static int					numSpawned = 0;
		public bool							Parent = false;

		public List<GameObject>				Spawned = new List<GameObject>();


		public void SpawnObjects()
		{
			var off = OffSet;

			for (var i = 0; i < Count; i++)
			{
				numSpawned ++;
				// Rounds a value in 0..SkinsRef.Count-1 to an index; with three skins, the result
				// is 0, 1 or 2.
				var val = Mathf.Round(ProceduralMathf.SeededRandom(0, InputGameObjects.SkinsRef.Count - 1, (float)numSpawned + Seed));
				var index = (int)val;

				if (spline != null)
				{

					// Positions past the spline's length are skipped rather than clamped, so fewer
					// than Count objects can appear.
					if (i * Spacing < spline.TotalLength)
					{
						var pos = spline.GetPosition(i * Spacing);
			
						var rotS = spline.GetOrientation(i * Spacing);
						var tanS = spline.GetTangeant(i * Spacing);
						// bin is the first column of the spline rotation. LookUp replaces the
						// forward axis with one perpendicular to bin and world up. up is rebuilt
						// perpendicular to both, so LookRotation gets an orthogonal frame.
						Vector3 bin = rotS.RotationMatrix().GetColumn(0);
						var normal = tanS;
			
						if (LookUp)
						{
							normal = Vector3.Cross(bin, Vector3.up);
						}
						var up = Vector3.Cross(normal, bin);
			
						var rot = Quaternion.LookRotation(normal, up);
			
						var scale = XMirror ? -1 : 1;

						pos += bin * OffSetBinormal * scale;
						pos += OffSet * scale;

						var instance = Pool.Instantiate(InputGameObjects.SkinsRef[index].Object, pos, rot);
						Spawned.Add(instance);
						if (Parent)
						{
							instance.transform.parent = transform;
						}
			
						if (XMirror)
						{
							// XMirror flips the local z scale, on top of negating both offsets
							// above.
							instance.transform.localScale = new Vector3(instance.transform.localScale.x, instance.transform.localScale.y, instance.transform.localScale.z * -1);
						}
			
						if (OffSetBinormal < 0)
						{
							instance.transform.Rotate(new Vector3(0, 180), Space.Self);
						}
			
						instance.transform.Rotate(new Vector3(0, -90f), Space.Self);
			
						if (Combine)
						{
							instance.transform.parent = transform;
						}
					}
					
				}
				else
				{
					var pos = (float)i * off;
					var instance = Instantiate(InputGameObjects.SkinsRef[index].Object, pos, Quaternion.identity) as GameObject;

					if (OffSetBinormal < 0)
					{
						instance.transform.Rotate(new Vector3(0, 180), Space.Self);
					}

					instance.transform.Rotate(new Vector3(0, -90f), Space.Self);

					if (Combine)
					{
						instance.transform.parent = transform;
					}
				}

			}

			if (Combine)
			{
				MeshCombiner.CombineChildren(transform);
			}
		}

		void OnDestroy()
		{
			for (int x = 0, y = Spawned.Count; x < y; ++x )
			{
				var g = Spawned[x];
				Pool.Destroy( g );
			}
		}
	}
}
