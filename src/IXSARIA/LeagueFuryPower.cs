/*
 * League Fury power: using it starts a looping sound, hides the bottom HUD, cancels any jump,
 * resets the stored fury charge, spawns the fury object on the runner, makes the runner invincible
 * and flying, hides the hero's visual, applies its camera override and hooks missile launches to
 * missileRate. Update fills missileRate each frame, and every launch plays a laser sound, spawns a
 * missile at the runner's grid position and restarts the rate. Deactivate undoes these steps and
 * removes the fury object, which OnDestroy also removes.
 */
using Framework.Audio;
using GridBasedRunner;
using UnityEngine;
using Framework;
using Framework.Camera;
using UnityEngine.UI;
using Framework.UI;
using Framework.Core;

namespace IXSARIA
{
    [CreateAssetMenu(fileName = "PowerLeagueFury", menuName = "Skill/Power/LeagueFury")]
    public class LeagueFuryPower : Power
    {
        /// <summary>
        /// Exposed read-only as NbPowerNeeded, with a default of 4.
        /// </summary>
        [SerializeField] int powerUseNeeded = 4;
        public int NbPowerNeeded { get { return powerUseNeeded; } }

        [SerializeField] GameObjectRef leagueFuryRef = new GameObjectRef();

        public CameraOverrider CameraOverrider;
        public Missile Missile;
        public Cooldown missileRate;

        GameObject leagueFuryObject;
        float originalFov;

        public override void Use()
        {
            base.Use();

            Framework.Audio.AudioManager.Play(AudioTag.SFX_FURY_LOOP);


            IngameHudScreen.Instance.Bottom.SetActive(false);

            Runner.Instance.CancelJump();

            // Using the power spends the stored fury charge.
            Manager<UserManager>.Instance.ResetLeagueFuryCharge();

            leagueFuryObject = GameObject.Instantiate ((GameObject) leagueFuryRef);

            Runner.Instance.IsInvincible = true;
            Runner.Instance.IsFlyModeOn = true;
            // Positioned before parenting, and assigning transform.parent keeps world position, so
            // the object sits at the runner's origin.
            leagueFuryObject.transform.position = Runner.Instance.transform.position;
            leagueFuryObject.transform.parent = Runner.Instance.transform;

            // Hiding the hero's visual leaves the fury object as what is seen.
            Runner.Instance.CurrentHero.CurrentCostume.VisualInstance.SetActive(false);

            CameraOverrider.SetCameraOverride();

            missileRate.OnReady += LaunchMissile;
        }

        public override void Deactivate()
        {
            base.Deactivate();
            // Unhooked first so no missile launches during teardown.
            missileRate.OnReady -= LaunchMissile;

            Framework.Audio.AudioManager.Stop(AudioTag.SFX_FURY_LOOP);



            IngameHudScreen.Instance.Bottom.SetActive(true);

            // Fly mode and the fury object are cleared before the checks below, so these are
            // undone even when the hero or costume is missing; visual, invincibility and camera
            // are restored only when they exist.
            Runner.Instance.IsFlyModeOn = false;

            DeleteLeagueFury();

            if (Runner.Instance == null)
                return;
            if (Runner.Instance.CurrentHero == null)
                return;
            if (Runner.Instance.CurrentHero.CurrentCostume == null)
                return;

            Runner.Instance.CurrentHero.CurrentCostume.VisualInstance.SetActive(true);
            Runner.Instance.CurrentHero.CurrentCostume.PlayRun();

            Runner.Instance.IsInvincible = false;
            Runner.Instance.MainCameraOverrider.SetCameraOverride();
        }

        public override void Update()
        {
            base.Update();
            
            // Filled every frame regardless of IsInUse; launches happen only while LaunchMissile
            // is hooked.
            missileRate.Fill(Time.deltaTime * Time.timeScale);
        }

        private void LaunchMissile()
        {
            Framework.Audio.AudioManager.Play(AudioTag.SFX_FURY_LASER);
            Missile missileInstance = GameObject.Instantiate(Missile);
            missileInstance.CurrentModule = RunnerGameManager.Runner.CurrentModule;
            missileInstance.Coord = RunnerGameManager.Runner.Coord;
            // Adds the runner's height offset to the prefab's own height.
            missileInstance.Height += RunnerGameManager.Runner.HeightOffset;
            missileInstance.PositionInCell = RunnerGameManager.Runner.PositionInCell;
            missileInstance.FreeModePos = Runner.Instance.FreeFromLanesPosition;

            // Restarting the rate makes the next laser wait a full period.
            missileRate.Use();                
        }

        void OnDestroy()
        {
            DeleteLeagueFury();
        }

        void DeleteLeagueFury()
        {
            // Does nothing when no fury object exists, so Deactivate and OnDestroy may both call
            // it; a destroyed Unity object compares equal to null.
            if (leagueFuryObject != null)
            {
                leagueFuryObject.transform.parent = null;
                GameObject.Destroy(leagueFuryObject);
            }
        }
    }
}
