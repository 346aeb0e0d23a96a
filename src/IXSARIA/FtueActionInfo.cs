/*
 * Tutorial prompt that, when the runner touches it, checks whether the player is already doing the
 * taught action. If not, and no other prompt is open, it stops the runner, locks input and shows
 * the action on the tutorial HUD. Movement lessons wait for the matching swipe or key through the
 * controllers' OnInputReceived. Power, swap, fury and fly lessons wait for the HUD's
 * OnActionCompleted. Resume undoes what DisplayInfo set up and hides the prompt. SetInfo must run
 * before the runner arrives, and the runner needs both a RunnerSwipesController and a
 * RunnerKeyBoardController.
 */
using GridBasedRunner;
using Framework.Core;
using UnityEngine;

namespace IXSARIA
{
    [RequireComponent(typeof(BoxCollider))]
    public class FtueActionInfo : Collectable
    {
        /// <summary>
        /// Shared by all instances so only one prompt shows at a time. DisplayInfo sets it and
        /// Resume clears it.
        /// </summary>
        static bool isInfoActive = false;

        private EFtueActionType actionType;
        private string title;
        private string desc;
        private Texture icon;

        public void SetInfo(EFtueActionType actionType, string title, string desc, Texture icon)
        {
            this.actionType = actionType;
            this.title = title;
            this.desc = desc;
            this.icon = icon;
        }

        public override void Collect()
        {
            if (isCollected)
                return;

            base.Collect();

            // True means the action is already being performed, and then no prompt is shown.
            var canDisplayInfo = false;

            switch (actionType)
            {
                case EFtueActionType.CHANGE_LANE:
                    // The runner is already changing lane when its lane differs from this object's
                    // SplineCoordinate Binormal. This object must carry a SplineCoordinate.
                    canDisplayInfo = Runner.Instance.Coord.X != this.GetComponent<SplineCoordinate>().Binormal;
                    break;

                case EFtueActionType.JUMP:
                    canDisplayInfo = !Runner.Instance.IsOnGround;
                    break;

                case EFtueActionType.SLIDE:
                    canDisplayInfo = Runner.Instance.IsSlidding;
                    break;

                case EFtueActionType.ABILITY:
                    canDisplayInfo = Runner.Instance.IsUsingAbility;
                    break;
                case EFtueActionType.FURY:
                    // Once the fury lesson has been completed and saved, this is true and the
                    // prompt is skipped.
                    canDisplayInfo =  FtueManager.Instance.IsFuryTutoShowed;
                    break;
                case EFtueActionType.FLY:
                    canDisplayInfo = Runner.Instance.IsFlyModeOn;
                    break;

                default:
                    break;
            }

            // POWER and SWAP have no case above, so they always prompt unless another prompt is
            // already open.
            if (!canDisplayInfo && !isInfoActive)
                DisplayInfo();
        }

        private void DisplayInfo()
        {
            isInfoActive = true;
            Runner.Instance.StopRunning();

            switch (actionType)
            {
                case EFtueActionType.CHANGE_LANE:
                case EFtueActionType.JUMP:
                case EFtueActionType.SLIDE:
                case EFtueActionType.ABILITY:
                    // Movement lessons turn off the runner's own CanControl but keep listening on
                    // both controllers, so OnInputReceived sees the player's next move.
                    Runner.Instance.CanControl = false;
                    Runner.Instance.gameObject.GetComponent<RunnerSwipesController>().OnInputReceived += OnInputReceived;
                    Runner.Instance.gameObject.GetComponent<RunnerKeyBoardController>().OnInputReceived += OnInputReceived;
                    break;
                case EFtueActionType.POWER:
                case EFtueActionType.SWAP:
                case EFtueActionType.FURY:
                case EFtueActionType.FLY:
                    // Here the controllers themselves are turned off, and completion comes from
                    // the HUD event rather than raw input.
                    Runner.Instance.gameObject.GetComponent<RunnerSwipesController>().CanControl = false;
                    Runner.Instance.gameObject.GetComponent<RunnerKeyBoardController>().CanControl = false;
                    (IngameHudScreen.Instance as FtueHudScreen).OnActionCompleted += OnActionCompleted;
                    break;

                default:
                    break;
            }
            if (actionType == EFtueActionType.FLY)
            {
                (IngameHudScreen.Instance as FtueHudScreen).ShowFlyInfo();
            }
            else
            {
                (IngameHudScreen.Instance as FtueHudScreen).ShowActionInfo(actionType, title, desc, icon);
            }
        }

        private void OnActionCompleted(EFtueActionType actionType)
        {
            // The HUD event reports any completed action, so only a match with this prompt's type
            // resumes.
            if (this.actionType == actionType)
            {
                Resume();
            }
        }

        void Resume()
        {
            isInfoActive = false;
            Runner.Instance.StartRunning();

            // Must mirror the groups in DisplayInfo: each handler subscribed there is removed here
            // so it cannot fire on later input.
            switch (actionType)
            {
                case EFtueActionType.CHANGE_LANE:
                case EFtueActionType.JUMP:
                case EFtueActionType.SLIDE:
                case EFtueActionType.ABILITY:
                    Runner.Instance.CanControl = true;
                    Runner.Instance.gameObject.GetComponent<RunnerSwipesController>().OnInputReceived -= OnInputReceived;
                    Runner.Instance.gameObject.GetComponent<RunnerKeyBoardController>().OnInputReceived -= OnInputReceived;
                    break;
                case EFtueActionType.POWER:
                case EFtueActionType.SWAP:
                case EFtueActionType.FURY:
                case EFtueActionType.FLY:
                    Runner.Instance.gameObject.GetComponent<RunnerSwipesController>().CanControl = true;
                    Runner.Instance.gameObject.GetComponent<RunnerKeyBoardController>().CanControl = true;
                    (IngameHudScreen.Instance as FtueHudScreen).OnActionCompleted -= OnActionCompleted;
                    break;

                default:
                    break;
            }
            if (actionType == EFtueActionType.FURY)
            {
                // Saving the flag makes later FURY prompts see IsFuryTutoShowed and skip the
                // prompt.
                FtueManager.Instance.IsFuryTutoShowed = true;
                Preference.Save();
            }
            (IngameHudScreen.Instance as FtueHudScreen).HideActionInfo();
        }

        private void OnInputReceived(GameInput inputType)
        {
            bool canResume = false;

            switch (actionType)
            {
                case EFtueActionType.CHANGE_LANE:
                    canResume = ValidateLaneChange(inputType);
                    break;
                case EFtueActionType.JUMP:
                    // Only the expected input resumes. Any other input keeps the runner stopped
                    // and the prompt open.
                    canResume = (inputType == GameInput.Up);
                    break;
                case EFtueActionType.SLIDE:
                    canResume = (inputType == GameInput.Down);
                    break;
                case EFtueActionType.ABILITY:
                    canResume = (inputType == GameInput.Tap);
                    break;
                default:
                    break;
            }

            if (canResume)
            {
                Resume();
            }
        }

        private bool ValidateLaneChange(GameInput inputType)
        {
            // Left counts unless the runner is already at X 0, and Right counts unless it is at X
            // 2. For example, in lane 0 only Right resumes, and in lane 1 either direction does.
            if (inputType == GameInput.Left && Runner.Instance.Coord.X != 0)
            {
                return true;
            }
            if (inputType == GameInput.Right && Runner.Instance.Coord.X != 2)
            {
                return true;
            }
            return false;
        }

        protected override void OnTriggerEnter(Collider other)
        {
            // Only the runner triggers the prompt, and the base missile handling is bypassed.
            Runner runner = other.gameObject.GetComponent<Runner>();
            if (runner != null)
            {
                Collect();
            }
        }
    } 
}
