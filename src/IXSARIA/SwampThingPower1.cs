/*
 * Swamp Thing power that grows the runner: using it spawns a coin pattern at the runner, sets
 * ScaleMod's target to 3, applies an optional camera override, turns on fly mode and
 * invincibility, can play a named state and hooks missile launches to missileRate. While in use,
 * Update scales the visual by ScaleMod, damps it and fills missileRate. Deactivate snaps the scale
 * back to 1, clears fly mode and invincibility and restores the main camera override.
 */
using UnityEngine;
using Framework;
using GridBasedRunner;
using Framework.Camera;
using Framework.Audio;

namespace IXSARIA
{
    [CreateAssetMenuAttribute(fileName = "Power1", menuName = "Skill/Power/SwampThing/Power1")]
    public class SwampThingPower1 : Power
    {
        public string CallState;
        public CameraOverrider CameraOverrider;
        public Missile Missile;
        public Cooldown missileRate;
        public bool MustCallState;
        public DampedFloat ScaleMod;
        public CoinMissile CoinMissile;

        private void AddCoinsPattern()
        {
            Object.Instantiate(this.CoinMissile.gameObject, Runner.Instance.transform.position, Quaternion.identity);

        }
        
        public override void Deactivate()
        {
            base.Deactivate();
            missileRate.OnReady -= LaunchMissile;

            Runner.Instance.IsFlyModeOn = false;
            Runner.Instance.IsInvincible = false;
            Runner.Instance.MainCameraOverrider.SetCameraOverride();
            // Forcing 1 immediately makes the next use grow from normal size.
            ScaleMod.ForceImediateValue(1f);
            Runner.Instance.VisualTransform.transform.localScale = Vector3.one;
        }

        public override void Update()
        {
            base.Update();

            // base.Update may just have run Deactivate; returning keeps the reset scale and stops
            // the rate filling.
            if (!IsInUse)
                return;

            // Applied before damping, so the scale lags one frame behind ScaleMod.
            Runner.Instance.VisualTransform.transform.localScale = Vector3.one * ScaleMod.Value;
            ScaleMod.ApplyDamping();
            missileRate.Fill(Time.deltaTime * Time.timeScale);
        }

        public override void Use()
        {
            base.Use();

            AddCoinsPattern();

            missileRate.OnReady += LaunchMissile;
            ScaleMod.Target = 3f;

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
            // Adds the runner's height offset to the prefab's own height.
            missileInstance.Height += RunnerGameManager.Runner.HeightOffset;
            missileInstance.PositionInCell = RunnerGameManager.Runner.PositionInCell;
            missileInstance.FreeModePos = Runner.Instance.FreeFromLanesPosition;
            // Restarting the rate makes the next launch wait a full period.
            missileRate.Use();
        }
    }
}
