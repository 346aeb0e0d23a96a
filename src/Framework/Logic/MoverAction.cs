/*
 * Moves and rotates a referenced object by a fixed translation and Euler rotation, spread evenly
 * over motionTime seconds with one slice per Play call. Enable resets the elapsed timer, so it has
 * to run before each new motion. Play returns false while the object is moving, and true on the
 * final step or when the target is missing.
 */
using UnityEngine;

namespace Framework.Logic
{
    [AdvancedInspector]
    [Descriptor(Name = "Mover")]
    [AddComponentMenu("")]
    public class MoverAction : LogicAction
    {
        [Inspect]
        [SerializeField]
        private LogicReference target;
        
        [Inspect]
        [SerializeField]
        private Vector3 translation;
        [Inspect]
        [SerializeField]
        private Vector3 rotation;

        [SerializeField]
        [Inspect]
        private float motionTime;
        /// <summary>
        /// Seconds elapsed since Enable. It is not serialized.
        /// </summary>
        private float timer;

        public MoverAction()
        {
        }

        public override void Enable()
        {
            timer = 0.0f;
        }

        public override bool Play()
        {
            GameObject gameObject = (GameObject)target;
            if (gameObject == null)
                return true;

            timer += Time.deltaTime;

            // On the final frame only the part of the step left before motionTime is applied, so
            // the whole motion adds up to translation and rotation.
            if (timer >= motionTime)
            {
                // Example: motionTime is 1 and timer is 0.9 before a 0.2 s frame. Timer becomes
                // 1.1, and the step covers 1 − 1.1 + 0.2 = 0.1 s of motion. That ends exactly at
                // the full translation and rotation.
                if (translation != Vector3.zero)
                    gameObject.transform.position += (translation / motionTime) * (motionTime - timer + Time.deltaTime);

                if (rotation != Vector3.zero)
                    gameObject.transform.eulerAngles += (rotation / motionTime) * (motionTime - timer + Time.deltaTime);
                return true;
            }

            if (translation != Vector3.zero)
                gameObject.transform.position += (translation / motionTime) * Time.deltaTime;

            if (rotation != Vector3.zero)
                gameObject.transform.eulerAngles += (rotation / motionTime) * Time.deltaTime;

            return false;
        }
    }
}
