/*
 * Tutorial version of the in-game HUD. It keeps HUD parts hidden or disabled until the tutorial
 * step passes them, shows a prompt for each action, and raises OnActionCompleted when the player
 * performs one. ShowActionInfo pauses the mission timer, blocks the back button and prepares the
 * matching button, and HideActionInfo restarts the timer and unblocks the back button. The fury
 * and fly-swap handlers remove themselves once they fire. The fly flow can chain: a swap prompt
 * comes first, and making the swap brings up the fly prompt.
 */
using Framework;
using Framework.Audio;
using Framework.Localization;
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    public class FtueHudScreen : IngameHudScreen
    {
        public delegate void FtueActionEventHandler(EFtueActionType actionType);
        public event FtueActionEventHandler OnActionCompleted;

        public static bool ftueShown = false;

        [SerializeField]
        private FtueHudActionDone actionDonePanel;

        [SerializeField]
        private GameObject changeHeroHud;

        [SerializeField]
        private HeroButton ftueLeftHeroButton;

        [SerializeField]
        private HeroButton ftueRightHeroButton;

        [SerializeField]
        private LeagueFuryButton ftueLeagueFuryBtn;

        [SerializeField]
        private FtueHudActionInfo infoPanel;

        [SerializeField]
        private UButton heroPowerButton;

        [SerializeField]
        private GameObject leagueFuryHud;

        [SerializeField]
        private GameObject pauseHud;

        [SerializeField]
        private PowerProgressBar ftuePowerProgressBar;

        [SerializeField]
        private Texture bossFightIcon;

        [SerializeField]
        private Texture swapIcon;

        [SerializeField]
        private Texture flyIcon;

        public override void Start()
        {
            base.Start();

            // These comparisons depend on EFtueStep values growing as the tutorial advances. Each
            // part turns on only once the current step is past the step named here.
            powerProgressBar.gameObject.SetActive(FtueManager.Instance.CurrentStep > EFtueStep.LETS_RUN);
            heroPowerButton.interactable = FtueManager.Instance.CurrentStep > EFtueStep.SWAP_HERO;
            changeHeroHud.SetActive(FtueManager.Instance.CurrentStep > EFtueStep.SWAP_HERO);
            leagueFuryHud.SetActive(FtueManager.Instance.CurrentStep > EFtueStep.FURY);
            pauseHud.SetActive(FtueManager.Instance.CurrentStep > EFtueStep.SWAP_HERO);
            tapToContinueWrapper.ToggleTapToContinue(false);
        }

        public override void OnObjectiveViewed()
        {
            tapToContinueWrapper.ToggleTapToContinue(false);
            missionObjectiveAnimator.SetTrigger("Outro");

            // At the LETS_RUN step the runner is started directly; at any other step the game
            // manager's IntroCompleted path runs instead.
            if (FtueManager.Instance.CurrentStep == EFtueStep.LETS_RUN)
                GridBasedRunner.Runner.Instance.StartRunning();
            else
                GameManager.Instance.IntroCompleted();

            FtueManager.Instance.blockBackButton = false;

            StartCountDown(true);
        }

        public void ShowBossFightInfo()
        {
            string title = LocalizationManager.GetText("FTUE", "Boss_Title");
            string desc = LocalizationManager.GetText("FTUE", "Boss_Target");
            ShowActionInfo(EFtueActionType.BOSS, title, desc, bossFightIcon);
        }

        public void ShowFlyInfo()
        {
            FtueManager.Instance.blockBackButton = true;
            // When the current hero is not the one named here, the player is first asked to swap.
            // The prompt goes to the left button if it shows that hero, and to the right button
            // otherwise.
            if (GridBasedRunner.Runner.Instance.CurrentHero.heroName != "Wonder Woman")
            {
                EFtueActionType flySwapType;

                if (leftHeroButton.DisplayedHero.heroName == "Wonder Woman")
                {
                    flySwapType = EFtueActionType.FLY_SWAP_LEFT;
                }
                else
                {
                    flySwapType = EFtueActionType.FLY_SWAP_RIGHT;
                }

                string title1 = LocalizationManager.GetText("FTUE", "Hero_Title");
                string desc1 = LocalizationManager.GetText("FTUE", "Swap_Hero");
                ShowActionInfo(flySwapType, title1, desc1, swapIcon);
                // Only the swap prompt is shown here; FlyHeroChanged brings up the fly prompt once
                // the swap happens.
                return;
            }

            string title = LocalizationManager.GetText("FTUE", "Hoops_Title");
            string desc = LocalizationManager.GetText("FTUE", "Hoops_Fly");
            ShowActionInfo(EFtueActionType.FLY, title, desc, flyIcon);
        }

        public void ShowActionInfo(EFtueActionType actionType, string title, string desc, Texture icon)
        {
            // The mission timer stays paused while a prompt is up, and HideActionInfo restarts it.
            missionTimer.StopTimer();
            FtueManager.Instance.blockBackButton = true;

            switch (actionType)
            {
                case EFtueActionType.BOSS:
                    break;
                case EFtueActionType.FLY:
                case EFtueActionType.POWER:
                    // FLY and POWER fill power to its maximum and enable the power button, so the
                    // prompted action can be done at once.
                    if (GameManager.Instance.CurrentPower < GameManager.Instance.MaxPower)
                    {
                        GameManager.Instance.CurrentPower = GameManager.Instance.MaxPower;
                    }
                    heroPowerButton.interactable = true;
                    break;
                case EFtueActionType.SWAP:
                    ftueLeftHeroButton.IsFtueButton = true;
                    // Indexing needs heroes to hold index 1 here and index 2 in the right-side
                    // case. IsFtueButton lets this button swap even while the runner is not
                    // running.
                    ftueLeftHeroButton.DisplayedHero = heroes[1];
                    ftueLeftHeroButton.OnHeroSwitch += HeroChanged;
                    break;
                case EFtueActionType.FURY:
                    ftueLeagueFuryBtn.OnLeagueFury += OnLeagueFury;
                    break;
                case EFtueActionType.FLY_SWAP_LEFT:
                    ftueLeftHeroButton.IsFtueButton = true;
                    ftueLeftHeroButton.DisplayedHero = heroes[1];
                    ftueLeftHeroButton.OnHeroSwitch += FlyHeroChanged;
                    break;
                case EFtueActionType.FLY_SWAP_RIGHT:
                    ftueRightHeroButton.IsFtueButton = true;
                    ftueRightHeroButton.DisplayedHero = heroes[2];
                    ftueRightHeroButton.OnHeroSwitch += FlyHeroChanged;
                    break;
            }

            infoPanel.Show(actionType, title, desc, icon);
        }

        public void HideActionInfo()
        {
            missionTimer.StartTimer();
            FtueManager.Instance.blockBackButton = false;
            infoPanel.Hide();
        }

        /// <summary>
        /// Every power use reports both POWER and FLY, since the power button completes either
        /// prompt.
        /// </summary>
        public override void UsePower()
        {
            if (OnActionCompleted != null)
            {
                OnActionCompleted(EFtueActionType.POWER);
            }

            // The null check is repeated because handlers run by the first call can change the
            // subscription.
            if (OnActionCompleted != null)
            {
                OnActionCompleted(EFtueActionType.FLY);
            }

            base.UsePower();
        }

        private void FlyHeroChanged(ESide side)
        {
            // Unsubscribes first so only the swap that leads into the fly prompt brings it.
            ftueLeftHeroButton.OnHeroSwitch -= FlyHeroChanged;
            ftueRightHeroButton.OnHeroSwitch -= FlyHeroChanged;

            // The base swap is called directly rather than this class's HeroChanged override, so a
            // fly swap does not report SWAP as completed.
            base.HeroChanged(side);

            // The swap prompt is closed first, restarting the timer, and ShowActionInfo then opens
            // the fly prompt and pauses the timer again.
            this.HideActionInfo();

            string title = LocalizationManager.GetText("FTUE", "Hoops_Title");
            string desc = LocalizationManager.GetText("FTUE", "Hoops_Fly");
            ShowActionInfo(EFtueActionType.FLY, title, desc, flyIcon);
        }

        /// <summary>
        /// Reports SWAP before the base class performs the swap. ShowActionInfo also subscribes
        /// this method to the left button for the SWAP prompt.
        /// </summary>
        protected override void HeroChanged(ESide side)
        {
            if (OnActionCompleted != null)
            {
                OnActionCompleted(EFtueActionType.SWAP);
            }

            base.HeroChanged(side);
        }

        public void ShowActionDone(string desc, Texture icon)
        {
            actionDonePanel.Show(desc, icon);
        }

        protected override void UpdatePowerValue(object sender, float value)
        {
            base.UpdatePowerValue(sender, value);
            // The base update always runs, but the tutorial bar is updated only once a runner and
            // a current hero exist.
            if (GridBasedRunner.Runner.Instance == null || GridBasedRunner.Runner.Instance.CurrentHero == null)
                return;

            // Updates with a null sender, or made while the hero's power is idle, reach the
            // tutorial bar. Updates from a sender while the power is in use leave it unchanged.
            if (sender == null || !GridBasedRunner.Runner.Instance.CurrentHero.CurrentPower.IsInUse)
            {
                ftuePowerProgressBar.Percentage = value;
            }
        }

        private void OnLeagueFury()
        {
            // The handler removes itself so fury is reported once per prompt. It then shows the
            // fury HUD, which Start keeps hidden until the step is past FURY.
            ftueLeagueFuryBtn.OnLeagueFury -= OnLeagueFury;

            if (OnActionCompleted != null)
            {
                OnActionCompleted(EFtueActionType.FURY);
            }

            leagueFuryHud.SetActive(true);
        }

        public void OnBossFightTargetClicked()
        {
            // The boss prompt is closed, restarting the timer, and then the done panel is shown,
            // which hides itself after two seconds.
            HideActionInfo();

            string desc = LocalizationManager.GetText("FTUE", "Boss_Done");
            ShowActionDone(desc, bossFightIcon);
        }
    }
}
