/*
 * Handles a pickup that is collected once, either by the runner touching it or by a missile
 * hitting it. Collect sets isCollected and then passes the object to Runner.Instance.Collect.
 * Subclasses override Collect, test isCollected first, and call this base to set the flag.
 * PlayCollectFX spawns the configured effect on the runner when both the effect and the runner
 * exist.
 */
using Framework.FX;
using UnityEngine;

namespace GridBasedRunner {
    public abstract class Collectable : RunnerGPI
    {
        [SerializeField] int value = 0;
        /// <summary>
        /// Set only by Collect here. Overrides test it first, so a second trigger or call does
        /// nothing.
        /// </summary>
        protected bool isCollected = false;
        [SerializeField] FXDefinition collectFX;
        public bool CanOnlyUseAbilityToCollect = false;
        [SerializeField] bool canBeCollectedByAbility = true;

        public bool CanBeCollectedByAbility { get { return canBeCollectedByAbility; } }
        protected int Value
        {
            get
            {
                return value;
            }
        }

        public virtual void Collect()
        {
            if (isCollected)
                return;

            // The flag is set before the runner is notified, so a re-entrant call stops at the
            // guard above.
            isCollected = true;
            Runner.Instance.Collect(this);
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            Missile missile = other.gameObject.GetComponent<Missile>();

            var missileHitCollectible = missile != null;
            if (missileHitCollectible)
            {
                // BossJoker missiles never collect anything.
                if (missile is BossJoker)
                {
                    return;
                }

                // With CanOnlyUseAbilityToCollect false, a missile always collects. With both
                // flags true, a missile collects. With ability-only set and
                // canBeCollectedByAbility false, no trigger here collects it.
                if (!CanOnlyUseAbilityToCollect || canBeCollectedByAbility)
                    Collect();
            }

            var runnerHitCollectible = other.gameObject == Runner.Instance.gameObject;
            // Runner contact collects only when the object is not ability-only.
            if (runnerHitCollectible && !CanOnlyUseAbilityToCollect)
                Collect();
        }
        protected virtual void PlayCollectFX()
        {
            if (collectFX == null)
                return;
            if (Runner.Instance != null)
            {
                collectFX.Spawn(Runner.Instance.gameObject);
            }
        }
    }
}
