/*
 * Skill asset whose cooldown refills every frame while it is not in use. Its Use adds 10 to the
 * game's current power, optionally plays the CallState animator state on the hero, and attaches a
 * copy of Fx to the runner.
 */
using UnityEngine;
using Framework.Core;
using GridBasedRunner;

namespace IXSARIA
{
    [CreateAssetMenu(fileName ="AbilityChargeHeroPower", menuName = "Skill/Ability/AbilityChargeHeroPower")]
    public class AbilityChargeHeroPower : Ability
    {
        [Range(0,1)]public float ChargePercent;
        public GameObject Fx;
        public bool MustCallState;
        public string CallState;

        public override void Update()
        {
            base.Update();
            // Fills by frame time multiplied by timeScale, and only while the ability is idle.
            if (!IsInUse)
                Cooldown.Fill(Time.deltaTime*Time.timeScale);
        }

        public override void Use()
        {
            base.Use();
            float cooldownMax = Runner.Instance.CurrentHero.CurrentPower.Cooldown.maxValue;
            GameManager.Instance.CurrentPower += 10;
            if (MustCallState)
            {
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play(CallState);
            }
            GameObject go = Instantiate(Fx);
            // Setting parent keeps the world pose, so local position, rotation and scale are reset
            // afterwards to place the effect exactly on the runner.
            go.transform.parent = Runner.Instance.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }
    }
}
