/*
 * Flight power without missiles or camera changes: using it sets the runner to fly mode and plays
 * the costume's flight animation. On deactivation, if the runner still exists, it returns to
 * running and uses the hero's ActivatePower.
 */
using UnityEngine;
using GridBasedRunner;

namespace IXSARIA
{
    [CreateAssetMenuAttribute(fileName = "PowerWonderWomanFlight", menuName = "Skill/Power/WonderWoman/WonderWomanFlight")]
    public class WonderWomanFlight : Power
    {
        public override void Use()
        {
            base.Use();
            Runner.Instance.FlyModeOn();
            Runner.Instance.CurrentHero.CurrentCostume.PlayFlight();
        }

        public override void Deactivate()
        {
            base.Deactivate();

            if (Runner.Instance == null)
                return;

            Runner.Instance.FlyModeOff();
            Runner.Instance.CurrentHero.CurrentCostume.PlayRun();
            Runner.Instance.CurrentHero.ActivatePower.Use();
        }
    }
}
