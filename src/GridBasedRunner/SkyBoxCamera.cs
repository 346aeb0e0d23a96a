/*
 * Each frame copies the rotation and field of view of OverridableCamera.Instance's camera onto
 * this camera and drops its height to zero while keeping its x and z. Awake registers the
 * last-woken instance as the static Instance.
 */
using UnityEngine;
using Framework;

namespace GridBasedRunner
{
    [RequireComponent(typeof(Camera))]
    public class SkyBoxCamera : MonoBehaviour
    {
        public static SkyBoxCamera Instance;

        private Camera cam;

        public Camera camFollow;
        void Awake()
        {
            Instance = this;
            cam = GetComponent<Camera>();
        }

        void Update()
        {
            camFollow = OverridableCamera.Instance.Camera;
            transform.rotation = camFollow.transform.rotation;
            cam.fieldOfView = camFollow.fieldOfView;
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }
    }
}
