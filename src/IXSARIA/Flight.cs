/*
 * Flight power: using it sets the runner to fly mode, plays a flight animation, spawns a coin
 * pattern at the runner, points the game camera at the runner and applies its own camera override.
 * While LaunchMissile is hooked to missileRate, each ready tick spawns a missile at the runner's
 * grid position and restarts the rate, so missiles repeat at that rate. Deactivate unhooks the
 * launcher, restores the follow camera and, if runner and hero exist, returns to running, uses the
 * hero's ActivatePower and reapplies the main camera override.
 */
using Framework;
using Framework.Audio;
using Framework.Camera;
using Framework.UI;
using GridBasedRunner;
using IXSARIA;
using UnityEngine;

namespace IXSARIA
{
    [CreateAssetMenuAttribute(fileName = "PowerSuperManFlight", menuName = "Skill/Power/Superman/SuperManFlight")]
    public class Flight : Power
    {
        public CoinMissile CoinMissile;
        public CameraOverrider CameraOverrider;
        public Cooldown missileRate;
        public Missile Missile;
        public bool MustCallState;
        public string StateName;
        [SerializeField] AudioTag audioToPlayOnFlightStart;

        public override void Update()
        {
            base.Update();

            // Filled on every Update whether or not the power is in use; only the OnReady hook,
            // present between Use and Deactivate, turns readiness into launches.
            missileRate.Fill(Time.deltaTime * Time.timeScale);
        }

        public override void Use()
        {
            base.Use();
            // base.Use has already hooked Deactivate to the duration, which ends the flight and
            // unhooks this.
            missileRate.OnReady += LaunchMissile;
            Runner.Instance.FlyModeOn();
            // MustCallState plays the named animator state instead of the costume's default flight
            // animation.
            if(MustCallState)
            {
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play(StateName);
            }
            else
            {
                Runner.Instance.CurrentHero.CurrentCostume.PlayFlight();
            }


            AddCoinsPattern();
            // Clearing the total override lets the trackers below drive the camera; Deactivate
            // puts CameraFollow back.
            GameManager.Instance.Cam.TotalOverrideCamera = null;

            GameManager.Instance.Cam.TargetPositionTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.TargetAimTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.UpNodeTracker = Runner.Instance.transform;
            // The up node sits 3000 units above the runner, so the camera's up direction stays
            // close to world up.
            GameManager.Instance.Cam.UpNodeTrackerOffset = Vector3.up * 3000.0f;
            CameraOverrider.SetCameraOverride();

            Framework.Audio.AudioManager.Play(audioToPlayOnFlightStart);
        }

        public override void Deactivate()
        {
            base.Deactivate();
            missileRate.OnReady -= LaunchMissile;
            // Done before the null checks so the camera is restored even when the runner is gone.
            IXSARIA.GameManager.Instance.Cam.TotalOverrideCamera = IXSARIA.GameManager.Instance.CameraFollow;

            if (Runner.Instance == null)
                return;
            if (Runner.Instance.CurrentHero == null)
                return;

            Runner.Instance.FlyModeOff();
            Runner.Instance.CurrentHero.CurrentCostume.PlayRun();
            // After landing, the hero's ActivatePower is used straight away.
            Runner.Instance.CurrentHero.ActivatePower.Use();
            Runner.Instance.MainCameraOverrider.SetCameraOverride();
        }

        private void AddCoinsPattern()
        {
            Object.Instantiate(this.CoinMissile.gameObject, Runner.Instance.transform.position, Quaternion.identity);

        }

        private void LaunchMissile()
        {
            // Without a missile prefab it returns before restarting missileRate, so the rate stays
            // ready.
            if (Missile == null)
                return;

            var missileInstance = Object.Instantiate(Missile);
            missileInstance.CurrentModule = RunnerGameManager.Runner.CurrentModule;
            missileInstance.Coord = RunnerGameManager.Runner.Coord;
            // Adds the runner's height offset onto the prefab's own height instead of replacing
            // it.
            missileInstance.Height += RunnerGameManager.Runner.HeightOffset;
            missileInstance.PositionInCell = RunnerGameManager.Runner.PositionInCell;
            missileInstance.FreeModePos = Runner.Instance.FreeFromLanesPosition;

            // Restarting the rate makes the next launch wait a full period.
            missileRate.Use();
        }

    }
}
