/*
 * Tutorial checkpoint that, once the runner touches it, marks itself collected and shows the
 * description and icon from SetInfo on the tutorial HUD.
 */
using UnityEngine;
using GridBasedRunner;
using Framework.Core;

namespace IXSARIA
{
    [RequireComponent(typeof(BoxCollider))]
    public class FtueActionDone : Collectable
    {
        private string desc;
        private Texture icon;

        public void SetInfo(string desc, Texture icon)
        {
            this.desc = desc;
            this.icon = icon;
        }

        public override void Collect()
        {
            if (isCollected)
                return;

            // The HUD cast below needs IngameHudScreen.Instance to be an FtueHudScreen, otherwise
            // as yields null.
            base.Collect();

            (IngameHudScreen.Instance as FtueHudScreen).ShowActionDone(desc, icon);
        }

        /// <summary>
        /// Only the runner collects this. Missiles and the CanOnlyUseAbilityToCollect flag are
        /// ignored.
        /// </summary>
        protected override void OnTriggerEnter(Collider other)
        {
            Runner runner = other.gameObject.GetComponent<Runner>();
            if (runner != null)
            {
                Collect();
            }
        }
    } 
}
