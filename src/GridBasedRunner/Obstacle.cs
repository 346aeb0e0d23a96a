/*
 * Decides whether this obstacle hits the runner when Enter runs. The pass conditions are checked
 * in order, and only if none applies does it call Runner.Instance.Hit with the blocking type and
 * play the hit sound.
 */
using UnityEngine;
using Framework.Audio;

namespace GridBasedRunner
{   
    public class Obstacle : RunnerGPI
    {
        public BlockingType blockingType;
        public bool canJumpOver = false;
        public bool canSlideUnder = false;
        public bool canGoThrough = false;
        public bool IsVolume = false;
        public AudioTag audioToPlayOnHit;

        public override void Enter()
        {
            base.Enter();

            // The runner counts as on a trampoline when HeightOffset exceeds 2.5 or its Y
            // coordinate is above zero. Either case passes every obstacle.
            bool IsOnTramp = Runner.Instance.HeightOffset > 2.5f || Runner.Instance.Coord.Y > 0f;
            // canGoThrough only helps a grounded runner. An airborne runner must pass by one of
            // the later rules.
            if (Runner.Instance.IsOnGround && canGoThrough)
            {
                return;
            }
            if (canJumpOver && Runner.Instance.IsUsingAbility)
            {
                return;
            }
            if (canJumpOver && !Runner.Instance.IsOnGround)
            {
                return;
            }
            if (IsOnTramp)
            {
                return;
            }
            if (canSlideUnder && Runner.Instance.IsSlidding)
            {
                return;
            }

            Runner.Instance.Hit(this, blockingType, true);
            AudioManager.Play(audioToPlayOnHit);
        }

    }
}
