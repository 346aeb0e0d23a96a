/*
 * While not parented, this object copies the runner's X and Z every LateUpdate and keeps its own
 * height. SetToParent attaches it under a transform instead, and ExitTrack detaches it so
 * following resumes. Its trigger skips the runner, collects any Collectable it touches, and
 * destroys every other object it hits.
 */
using UnityEngine;

namespace IXSARIA
{
    using GridBasedRunner;

    public class BatCycle : MonoBehaviour
    {
        public bool UseCameraOverride = false;
        public float CameraYOverride = 0;
        public float CameraZOverride = 0;
        /// <summary>
        /// True while attached under a parent. In that state LateUpdate leaves the position alone.
        /// </summary>
        bool setToRunner = false;

        float OriCameraY;
        float OriCameraZ;

        public void SetToParent(Transform parentTransform)
        {
            setToRunner = true;
            this.transform.parent = parentTransform;
            this.transform.localPosition = Vector3.zero;
        }

        public void ExitTrack()
        {
            CycleLeaving();
        }

        /// <summary>
        /// LateUpdate runs after all Update calls, so this frame's runner position is the one
        /// copied.
        /// </summary>
        void LateUpdate()
        {
            UpdateCyclePosition();
        }

        void OnTriggerEnter(Collider other)
        {
            Runner Potential = other.gameObject.GetComponent<Runner>();
            if (Potential != null)
            {
                return;
            }
            Collectable CollPot = other.gameObject.GetComponent<Collectable>();
            if (CollPot != null)
            {
                CollPot.Collect();
            }
            else
            {
                Destroy(other.gameObject);
            }
        }

        void UpdateCyclePosition()
        {
            if (setToRunner)
            {
                return;
            }
            Vector3 desiredPos = Runner.Instance.transform.position;
            desiredPos.y = transform.position.y;
            transform.position = desiredPos;
        }

        void CycleLeaving()
        {
            setToRunner = false;
            this.transform.parent = null;

        }
    }
}
