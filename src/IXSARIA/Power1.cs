/*
 * Power that grows the runner: using it spawns an optional start effect on the runner, sets
 * ScaleMod's target to 3, zeroes the height offset, applies an optional camera override, turns on
 * fly mode and invincibility, can play a named state and hooks missile launches to missileRate.
 * While in use, Update scales the visual by ScaleMod, damps it toward the target and fills
 * missileRate. Deactivate snaps the scale back to 1, clears fly mode and invincibility, restores
 * the main camera override and destroys the start effect.
 */
using UnityEngine;
using Framework;
using GridBasedRunner;
using Framework.Camera;

namespace IXSARIA
{
    [CreateAssetMenuAttribute(fileName = "Power1", menuName = "Skill/Power/SwampThing/Power1")]
    public class Power1 : Power
    {
        public GameObject fxStartPrefab;
        GameObject fxStartInstance;

        public string CallState;
        public CameraOverrider CameraOverrider;
        public Missile Missile;
        public Cooldown missileRate;
        public bool MustCallState;
        public DampedFloat ScaleMod;

        public override void Deactivate()
        {
            base.Deactivate();
            missileRate.OnReady -= LaunchMissile;

            Runner.Instance.IsFlyModeOn = false;
            Runner.Instance.IsInvincible = false;
            Runner.Instance.MainCameraOverrider.SetCameraOverride();
            // Forcing 1 immediately makes the next use grow from normal size instead of the last
            // damped value.
            ScaleMod.ForceImediateValue(1f);
            Runner.Instance.VisualTransform.transform.localScale = Vector3.one;

            if (fxStartInstance != null)
            {
                Destroy(fxStartInstance);
            }
        }

        public override void Update()
        {
            base.Update();

            // base.Update may just have run Deactivate; returning here keeps the scale reset to 1
            // and stops the rate filling.
            if (!IsInUse)
                return;

            // Scale is applied before damping, so each frame shows the previous frame's value; on
            // the first frame after Use it is still 1.
            Runner.Instance.VisualTransform.transform.localScale = Vector3.one * ScaleMod.Value;
            ScaleMod.ApplyDamping();
            missileRate.Fill(Time.deltaTime * Time.timeScale);
        }

        public override void Use()
        {
            base.Use();



            if (fxStartPrefab != null)
            {
                fxStartInstance = UnityEngine.Object.Instantiate(fxStartPrefab);
                // After parenting, the effect is reset to the runner's origin, with no rotation
                // and unit scale.
                fxStartInstance.transform.parent = Runner.Instance.transform;
                fxStartInstance.transform.localPosition = UnityEngine.Vector3.zero;
                fxStartInstance.transform.localRotation = Quaternion.identity;
                fxStartInstance.transform.localScale = UnityEngine.Vector3.one;
            }

            missileRate.OnReady += LaunchMissile;
            ScaleMod.Target = 3f;

            // Missiles add HeightOffset to their height, so zeroing it makes them use the prefab's
            // own height.
            Runner.Instance.HeightOffset = 0.0f;

            if (CameraOverrider != null)
            {
                CameraOverrider.SetCameraOverride();
            }


            Runner.Instance.IsFlyModeOn = true;

            Runner.Instance.IsInvincible = true;

            if (MustCallState)
            {
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play(CallState);
            }
        }

        private void LaunchMissile()
        {
            var missileInstance = Object.Instantiate(Missile);
            missileInstance.CurrentModule = RunnerGameManager.Runner.CurrentModule;
            missileInstance.Coord = RunnerGameManager.Runner.Coord;
            missileInstance.Height += RunnerGameManager.Runner.HeightOffset;
            missileInstance.PositionInCell = RunnerGameManager.Runner.PositionInCell;
            missileInstance.FreeModePos = Runner.Instance.FreeFromLanesPosition;
            // Restarting the rate makes the next launch wait a full period.
            missileRate.Use();
        }

    }
}
