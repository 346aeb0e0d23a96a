/*
 * Records on a spawned object the transform of the LsysSpawner that created it.
 */
using UnityEngine;

namespace Framework.ProceduralGeneration
{
	public class LsysSpawned : MonoBehaviour
	{
		public Transform	ParentTo;
	}
}
