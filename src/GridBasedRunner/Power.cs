/*
 * Base for skills that are powers: a power's lock depends on the player's level rather than the
 * unlocked-ability list, and using one starts the skill, tells the runner, raises the hero-power
 * event and plays its sound. Deactivation stops that sound and plays the shared power-done sound.
 */
using Framework;
using GridBasedRunner;
using IXSARIA;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Framework.Audio;
using Framework.Camera;

namespace GridBasedRunner
{
    public abstract class Power : Skill, iUnlockable
    {

        public static event GenericEventHandler OnHeroPowerUsed;
        public bool isTemporarlyUnlocked { get { return Framework.Manager<UserManager>.Instance.TemporaryUnlockedObjects.Contains(this); } }

        /// <summary>
        /// Hides Skill.IsLocked: a temporary unlock wins, otherwise locked while RequiredLevel
        /// exceeds the current level, e.g. required 5 is locked at level 4 and open at 5. Power
        /// re-lists iUnlockable, so interface calls reach this version; calls through a Skill-typed
        /// reference reach Skill's.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                if (isTemporarlyUnlocked) return false;
                return RequiredLevel > Framework.Manager<IXSARIA.UserManager>.Instance.CurrentLevel;
            }
        }

        [SerializeField] bool isHeroPower = false;
        [SerializeField] AudioTag audioToPlayOnUse;

        public override void Use()
        {
            // Starts cooldown and duration before the runner is told about the power.
            base.Use();

            Runner.Instance.UsePower(this);

            // Fires only for powers flagged as hero powers, and only when something is subscribed.
            if (isHeroPower && OnHeroPowerUsed != null)
                OnHeroPowerUsed();

            Framework.Audio.AudioManager.Play(audioToPlayOnUse);
        }

        public override void Deactivate()
        {
            base.Deactivate();
            Framework.Audio.AudioManager.Stop(audioToPlayOnUse);
            Framework.Audio.AudioManager.Play(AudioTag.SFX_HERO_POWER_DONE);
        }
    }
}
