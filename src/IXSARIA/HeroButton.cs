/*
 * A hero-swap button. It shows the displayed hero's alive or dead portrait, animation trigger and
 * rim, and when pressed it raises OnHeroSwitch with its configured side. A press does nothing for
 * a dead hero. Otherwise it goes through only while the runner is running, unless the button is
 * flagged for the tutorial.
 */
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    public class HeroButton : MonoBehaviour
    {
        public delegate void PressedButtonHandler(ESide value);
        public event PressedButtonHandler OnHeroSwitch;

        [SerializeField]
        private GameObject aliveRim;

        [SerializeField]
        private Animator buttonAnimator;

        [SerializeField]
        private GameObject deadRim;

        [SerializeField]
        private Hero displayedHero;

        [SerializeField]
        private UnityEngine.UI.RawImage heroPortrait;

        [SerializeField]
        private bool isFtueButton;

        [SerializeField]
        private GameObject shieldObject;

        [SerializeField]
        private ESide side;

        public Hero DisplayedHero
        {
            get { return this.displayedHero; }
            set
            {
                // Visuals refresh only when a different hero is assigned. A status change of the
                // same hero shows only when RefreshStatus is called directly.
                if (this.displayedHero != value)
                {
                    this.displayedHero = value;
                    this.RefreshStatus();
                }
            }
        }

        public bool IsFtueButton
        {
            set { this.isFtueButton = value; }
        }

        /// <summary>
        /// Returns false both when no runner instance exists and when the runner is not running.
        /// </summary>
        private bool canSwitchHero
        {
            get
            {
                if (Runner.Instance != null)
                {
                    if (Runner.Instance.IsRunning)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        public void OnButtonPressed()
        {
            // A dead hero is never swapped in, even on a tutorial button.
            if (!this.displayedHero.IsAlive)
            {
                return;
            }
            // The tutorial flag skips only the running check, so tutorial prompts can take a swap
            // while the runner is not running.
            if (this.canSwitchHero || isFtueButton)
            {
                if (this.OnHeroSwitch != null)
                {
                    this.OnHeroSwitch(this.side);
                }
            }
        }

        public void RefreshStatus()
        {
            // Alive and dead rims are always set as opposites, so exactly one of them is shown.
            bool alive = this.displayedHero.IsAlive;

            this.heroPortrait.texture =
                alive ? this.displayedHero.HudIconAlive : this.displayedHero.HudIconDead;
            this.buttonAnimator.SetTrigger(alive ? "Alive" : "Dead");
            this.aliveRim.SetActive(alive);
            this.deadRim.SetActive(!alive);
        }
    }
}
