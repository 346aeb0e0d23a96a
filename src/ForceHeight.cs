/*
 * Pins the object's world Y to Height every frame while leaving X and Z unchanged.
 */
using UnityEngine;

public class ForceHeight : MonoBehaviour 
{
	public float Height;
	void Update () 
	{
		transform.position = new Vector3(transform.position.x, Height, transform.position.z);
	}
}
