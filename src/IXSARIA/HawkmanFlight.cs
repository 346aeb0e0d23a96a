/*
 * Hawkman flight power: using it sets the runner to fly mode, plays a flight animation or a named
 * state, spawns a coin pattern, points the game camera at the runner, applies its camera override
 * and hooks missile launches to missileRate. Deactivate unhooks launches, restores the follow
 * camera and, if runner and hero exist, returns to running, uses the hero's ActivatePower,
 * reapplies the main camera override and can play a named landing state. Each launch spawns a
 * missile at the runner's grid position and restarts missileRate.
 */
using Framework;
using Framework.Audio;
using Framework.Camera;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    [CreateAssetMenu(fileName = "HawkmanFlight", menuName = "Skill/Power/Hawkman/HawkmanFlight")]
    public class HawkmanFlight : Power
    {
        public CoinMissile CoinMissile;
        public CameraOverrider CameraOverrider;
        public Missile Missile;
        public Cooldown missileRate;
        public bool MustCallState;
        public string StateName;
        /// <summary>
        /// When set, StateNameDesactive is played after PlayRun, so it replaces the run animation
        /// on landing.
        /// </summary>
        public bool MustCallStateOnDesactive;
        public string StateNameDesactive;
        [SerializeField] AudioTag audioToPlayOnFlightStart;

        public override void Deactivate()
        {
            base.Deactivate();
            missileRate.OnReady -= LaunchMissile;
            // Restored before the null checks so the camera is reset even when the runner is gone.
            IXSARIA.GameManager.Instance.Cam.TotalOverrideCamera = IXSARIA.GameManager.Instance.CameraFollow;
            if (Runner.Instance == null)
                return;
            if (Runner.Instance.CurrentHero == null)
                return;

            Runner.Instance.FlyModeOff();
            Runner.Instance.CurrentHero.CurrentCostume.PlayRun();
            // The hero's ActivatePower is used as soon as the flight ends.
            Runner.Instance.CurrentHero.ActivatePower.Use();
            Runner.Instance.MainCameraOverrider.SetCameraOverride();

            if ( MustCallStateOnDesactive)
            {
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play(StateNameDesactive);
            }
        }

        public override void Use()
        {
            base.Use();
            missileRate.OnReady += LaunchMissile;
            Runner.Instance.FlyModeOn();
            // MustCallState plays StateName instead of the costume's default flight animation.
            if (MustCallState)
            {
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play(StateName);
            }
            else
            {
                Runner.Instance.CurrentHero.CurrentCostume.PlayFlight();
            }

            AddCoinsPattern();
            // Clearing the total override lets the trackers below drive the camera until
            // Deactivate restores CameraFollow.
            GameManager.Instance.Cam.TotalOverrideCamera = null;

            GameManager.Instance.Cam.TargetPositionTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.TargetAimTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.UpNodeTracker = Runner.Instance.transform;
            // The up node sits 3000 units above the runner, keeping the camera's up close to world
            // up.
            GameManager.Instance.Cam.UpNodeTrackerOffset = Vector3.up * 3000.0f;
            CameraOverrider.SetCameraOverride();

            Framework.Audio.AudioManager.Play(audioToPlayOnFlightStart);
        }

        private void AddCoinsPattern()
        {
            Object.Instantiate(this.CoinMissile.gameObject, Runner.Instance.transform.position, Quaternion.identity);

        }

        private void LaunchMissile()
        {
            // No prefab means no launch, and missileRate is left ready without a restart.
            if (Missile == null)
                return;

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
