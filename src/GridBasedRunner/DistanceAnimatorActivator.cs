/*
 * Plays an Animation once, on the first frame the runner comes closer than Treshold world units to
 * this object; clearing isArmed on firing stops it from ever replaying.
 */
using UnityEngine;

namespace GridBasedRunner
{
    public class DistanceAnimatorActivator : MonoBehaviour 
    {
        public Animation Animation;
        public float Treshold = 50f;
        bool isArmed;

        void Awake()
        {
            isArmed = true;
        }

        void Update()
        {
            TriggerDistance();
        }

        void TriggerDistance()
        {

            // While the animation, camera or runner is missing the check is skipped and retried on
            // the next frame.
            if (Animation == null ||
                RunnerGameManager.Instance.Cam == null ||
                Runner.Instance == null)
                return;

            float dist = (transform.position - Runner.Instance.transform.position).magnitude;
            if (dist < Treshold && isArmed)
            {
                isArmed = false;
                Animation.Play();
            }
        }
    }
}
