/*
 * Pickup that, unless the hero already has a power active, draws a random booster and applies it.
 * It then plays the collect FX, destroys itself, and spawns that booster's effect from the vfx
 * map, parented to the runner.
 */
using UnityEngine;
using Framework.Core;
using Framework.FX;
using GridBasedRunner;
using Framework.Audio;
using System;

namespace IXSARIA
{
    public class BoosterCollectible : Collectable
    {
        /// <summary>
        /// Gives the generic UDictionary a concrete [Serializable] type for the vfx field.
        /// </summary>
        [Serializable]
        public class SkinnedDictionary : UDictionary<BoostersType, GameObject>{}
        [SerializeField] SkinnedDictionary vfx = new SkinnedDictionary();

        public override void Collect()
        {
            if (isCollected)
                return;

            // While a power is active the call returns before anything happens, so the pickup
            // stays in the scene.
            if (Runner.Instance.CurrentHero.HasPowerActive)
                return;

            AudioManager.Play(AudioTag.SFX_PICK_BOOSTER_BOX);

            var BoostersTypes = Enum.GetValues(typeof(BoostersType));
            int RandIndex = UnityEngine.Random.Range(0, BoostersTypes.Length);
            BoostersType BoosterCollected = (BoostersType)BoostersTypes.GetValue(RandIndex);
            switch (BoosterCollected)
            {
                case BoostersType.SHIELD:
                    Runner.Instance.HaveShield = true;
                    break;
                case BoostersType.DOUBLE_JUMP:
                    Runner.Instance.CanDblJump = true;
                    break;
                case BoostersType.REVIVES:
                    // REVIVES is redrawn by calling Collect again, which replays the pickup sound
                    // and draws anew. This outer call then returns, so only the inner draw's
                    // booster, FX and destroy take effect.
                    Collect();
                    return;
                case BoostersType.LEAGUE_FURY:
                    if (!Runner.Instance.CurrentHero.HasPowerActive)
                    {
                        Runner.Instance.CurrentHero.UseLeagueFury();
                    }
                    break;
                default:
                    break;
            }

            PlayCollectFX();
            // Destroy is deferred to the end of the frame, so SpawnFX can still read this
            // transform's position.
            Destroy(gameObject);
            SpawnFX(BoosterCollected);
        }

        void SpawnFX(BoostersType booster)
        {
            GameObject FX;
            // A booster without an entry leaves FX null, and nothing is spawned.
            vfx.TryGetValue(booster, out FX);

            if (FX == null)
                return;
            GameObject fx = Instantiate(FX, transform.position, Quaternion.identity) as GameObject;
            if (Runner.Instance != null)
            {
                fx.transform.parent = Runner.Instance.transform;
            }
        }
    } 
}
