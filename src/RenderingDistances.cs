/*
 * Publishes a Distances array through the static Instance, which Awake sets to the most recently
 * awakened component.
 */
using UnityEngine;
using Framework.Core;

public class RenderingDistances : MonoBehaviour {

	public static RenderingDistances Instance;
	public float[] Distances;

	// Use this for initialization
	void Awake ()
	{
		Instance = this;
	}
}
