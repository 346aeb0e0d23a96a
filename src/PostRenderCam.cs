/*
 * Manually renders the assigned camera on each OnGUI call.
 */
using UnityEngine;

public class PostRenderCam : MonoBehaviour
{
	public Camera Cam;

	void OnGUI()
	{
		Cam.Render();
	}
}
