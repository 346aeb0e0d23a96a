/*
 * Launches the runner when a Runner enters its box trigger, either with a fixed impulse or by
 * giving the runner this trampoline's jump curve. In curve mode, Start lays out a trail of objects
 * along that curve. Use does nothing in fly mode or once alreadyUsed is set. Otherwise it plays
 * the sound, the FX, the trampoline animation and the hero's TrampolineJump state.
 */
using UnityEngine;
using Framework;
using Framework.Core;
using Framework.FX;
using Framework.Audio;

namespace GridBasedRunner
{
    [RequireComponent(typeof(BoxCollider))]
    public class Trampoline : RunnerGPI
    {
        /// <summary>
        /// The loop places objects at indices 1 to NumTokens-1, so 10 gives nine objects, the last
        /// being EndObject.
        /// </summary>
        private const int NumTokens = 10;
        private const float ReferenceSpeed = 20f;

        public bool UseCurve = false;

        [Inspect("IsNotUseCurve")]
        public float Velocity = 0f;
        [SerializeField]
        private GameObject Token;
        [SerializeField]
        private GameObject EndObject;
        [Inspect("IsUseCurve")]
        public AnimationCurve Curve;
        [SerializeField]
        private Animation Animation;
        [SerializeField] private FXDefinition jumpFX;

        protected override void Start()
        {
            base.Start();
            AddTokens();
        }

        private void AddTokens()
        {
            if (!UseCurve)
            {
                return;
            }
            // Example: if the curve's last key is at 1.5 s, ReferenceDistance is 30 and
            // DistanceDelta is 3. The nine objects then sit 3 to 27 units ahead in z, and index 5
            // takes the curve's value at 0.75 s as its height.
            for (int index = 1; index < NumTokens; index++)
            {
                // how long does it take to use the trampoline at Reference speed?
                float TimeToTraverse = Curve.keys[Curve.keys.Length - 1].time;
                float ReferenceDistance = TimeToTraverse * ReferenceSpeed;
                float DistanceDelta = ReferenceDistance / NumTokens;

                //find the y position
                float TimeOffset = (index / (float)NumTokens) * TimeToTraverse;
                // The curve value is used directly as world Y, not added to the trampoline's own
                // height.
                float yOffset = Curve.Evaluate(TimeOffset);

                //find z position
                Vector3 DesiredPosition = new Vector3(transform.position.x, yOffset, transform.position.z + index * DistanceDelta);

                // Index 9 is the last loop pass, so the trail ends with EndObject. This check
                // depends on NumTokens being 10.
                var go = Instantiate(index == 9 ? EndObject : Token, DesiredPosition, Quaternion.identity);
            }
        }

        public override void Use()
        {
            if (Runner.Instance.IsFlyModeOn)
            {
                return;
            }
            if (alreadyUsed)
            {
                return;
            }
            // base.Use runs only after both guards pass.
            base.Use();

            AudioManager.Play(AudioTag.SFX_TRAMPOLINE);

            if (jumpFX != null)
                jumpFX.Spawn(Runner.Instance.gameObject);

            if (Animation != null)
                Animation.Play();
            if (UseCurve)
            {
                // The runner's override curve and its flag are set first, and JumpWithCurve is
                // called after them.
                Runner.Instance.JumpCurveOverride = Curve;
                Runner.Instance.UseJumpCurveOverride = true;
                Runner.Instance.JumpWithCurve();
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play("TrampolineJump");
            }
            else
            {
                Runner.Instance.JumpImpulse(Velocity);
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play("TrampolineJump");
            }
        }

        void OnTriggerEnter(Collider other)
        {
            // Only colliders whose object carries a Runner component trigger Use.
            var runner =  other.gameObject.GetComponent<Runner>();
            if (runner == null)
            {
                return;
            }
            Use();
        }


        /// <summary>
        /// Both method names appear as strings in the Inspect attributes on Velocity and Curve, so
        /// renaming either method means updating those strings.
        /// </summary>
        bool IsUseCurve()
        {
            return UseCurve;
        }
        bool IsNotUseCurve()
        {
            return !UseCurve;
        }

    }
}
