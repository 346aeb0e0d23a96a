/*
 * Pickup that charges the hero's current power when no power is active. A power in use gets its
 * cooldown filled by Value times inPowerValueRatio. Otherwise Value is added both to
 * GameManager.CurrentPower and to the cooldown.
 */
using GridBasedRunner;
using Framework.Core;
using UnityEngine;
using Framework.Audio;

namespace IXSARIA
{
    [RequireComponent(typeof(SphereCollider))]
    public class PowerCell : Collectable
    {
        [Range(0, 1)]
        [SerializeField] float inPowerValueRatio = .5f;
        public override void Collect()
        {
            if (isCollected)
                return;
            base.Collect();
            AudioManager.Play(AudioTag.SFX_PICK_POWER_CELL);
            PlayCollectFX();
            Power FirstPower = Runner.Instance.CurrentHero.CurrentPower;
            if (FirstPower != null && !Runner.Instance.CurrentHero.HasPowerActive)
            {
                if (FirstPower.IsInUse)
                {
                    // The cast truncates toward zero: Value 5 with ratio 0.5 gives 2.
                    int ValueToAdd = (int)(Value * inPowerValueRatio);
                    FirstPower.FillCooldown(ValueToAdd);
                }
                else
                {
                    GameManager.Instance.CurrentPower += Value;
                    FirstPower.FillCooldown(Value);
                }

                if (FXManager.Instance.playerPowerCellCollectFX != null)
                    FXManager.Instance.playerPowerCellCollectFX.Spawn(Runner.Instance.gameObject);
            }
            // Runs even when there is no power or one is active, so the cell is always consumed.
            Destroy();
        }


    } 
}
