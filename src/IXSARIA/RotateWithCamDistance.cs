/*
 * Each frame spins the object about its local forward axis by Speed times its distance from the
 * main camera, in degrees, so farther objects turn further per frame; nothing happens without a
 * main camera.
 */
using UnityEngine;

namespace IXSARIA
{
    public class RotateWithCamDistance : MonoBehaviour
    {

        public float Speed;


        void Update()
        {
            if (Camera.main == null)
                return;

            float newSpeed = (transform.position - Camera.main.transform.position).magnitude;
            transform.localRotation = transform.localRotation * Quaternion.AngleAxis(Speed * newSpeed, Vector3.forward);
        }
    }
}
