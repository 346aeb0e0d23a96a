/*
 * Grants a random booster when the runner's own object enters its box trigger, spawning the
 * collect FX on the runner first. Shield and double jump are set on the runner, while revives and
 * league fury go to GameManager.AddBooster. Start calls Destroy on its own GameObject as soon as
 * the component starts.
 */
using GridBasedRunner;
using Framework.FX;
using System;
using UnityEngine;

namespace IXSARIA
{
    [RequireComponent(typeof(BoxCollider))]
    public class BoosterBox : RunnerGPI {
        [SerializeField] FXDefinition collectFX;
        [SerializeField] Animator boxAnimator;
        bool isCollected;

        void Start()
        {
            Destroy(gameObject);
        }

        protected  void Collect()
        {
            if (isCollected)
                return;

            isCollected = true;

            // Each declared BoostersType value is equally likely, because integer Random.Range
            // excludes the upper bound and so spans indices 0 to Length-1. A value with no case
            // falls to default and grants nothing.
            Array BoostersTypes = Enum.GetValues(typeof(BoostersType));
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
                    GameManager.Instance.AddBooster(BoosterCollected);
                    break;
                case BoostersType.LEAGUE_FURY:
                    GameManager.Instance.AddBooster(BoosterCollected);
                    break;
                default:
                    break;
            }

            Destroy();
        }

        protected void OnTriggerEnter(Collider other)
        {
            // Three guards run in order: no runner, already collected, or a collider other than
            // the runner's object. Each stops before any FX.
            if (Runner.Instance == null)
                return;

            if (isCollected)
                return;

            if(other.gameObject != Runner.Instance.gameObject)
            {
                return;
            }

            if (collectFX != null)
                collectFX.Spawn(Runner.Instance.gameObject);

            Collect();
        }
    } 
}
