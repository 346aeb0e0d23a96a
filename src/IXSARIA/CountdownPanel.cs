/*
 * Runs a whole-second countdown on unscaled time, so it keeps going while the game's time scale is
 * paused or slowed. StartCountdown shows the panel and arms the timer. Update then drains
 * remainingTime each frame, refreshes the optional fill image, and calls Countdown about once per
 * elapsed second. Countdown either refreshes the number, with a sound at 5 and under, or finishes.
 * Finishing invokes OnCountdownDone, stops the timer, hides the panel and sets the camera to
 * running mode.
 */
namespace IXSARIA
{
    using Framework;
    using Framework.Audio;
    using Framework.UI;
    using UnityEngine;
    using TMPro;

    public class CountdownPanel : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [HideInInspector]
        public GenericEventHandler OnCountdownDone;

        [SerializeField] 
        private TextMeshProUGUI countdownText;
        
        [SerializeField]
        private UnityEngine.UI.Image progress;


        private bool hasStarted;


        private int displayedTime;

        private float remainingTime;

        private float deltaTime;


        /// <summary>
        /// This is the divisor for the fill ratio in Update, and StartCountdown replaces it with
        /// the starting value.
        /// </summary>
        private float totalTime = 1;

        public void Awake()
        {
            this.hasStarted = false;
        }

        public void Update()
        {
            if (this.hasStarted)
            {
                this.remainingTime -= Time.unscaledDeltaTime;
                this.deltaTime += Time.unscaledDeltaTime;

                if (progress != null)  progress.fillAmount = this.remainingTime / totalTime;

                // Subtracting 1 instead of resetting keeps the overshoot, so ticks stay on whole
                // seconds. Example: with 0.4 s frames, deltaTime runs 0.4, 0.8, 1.2, then ticks
                // and carries 0.2.
                if (this.deltaTime > 1.0f)
                {
                    this.deltaTime--;
                    this.Countdown();
                }
            }
        }

        private void Countdown()
        {
            // Example: a 3 s start ticks just after 1, 2 and 3 seconds, and by the third tick
            // remainingTime is at or below 0, so the countdown finishes.
            if (remainingTime <= 0)
            {
                this.CountDownFinished();
                // The text is cleared after finishing, so no stale number stays on the hidden
                // panel.
                this.countdownText.text = string.Empty;
            }
            else
            {
                this.UpdateDisplayedTime();
            }
        }

        private void CountDownFinished()
        {
            if (this.OnCountdownDone != null)
            {
                this.OnCountdownDone();
            }

            // StopCountdown clears hasStarted, so Update stops ticking once the finish has fired.
            this.StopCountdown();
            this.HidePanel();
            GameManager.Instance.CameraFollow.CamMode = GridBasedRunner.CameraFollow.CamModeEnum.Running;
        }

        public void HidePanel()
        {
            if (this.animator != null)
            {
                this.animator.SetTrigger("Hide");
            }
            else
            {
                // Without an animator there is no hide animation, so the object is deactivated at
                // once.
                this.gameObject.SetActive(false);
            }
        }

        public void OnHidden()
        {
            this.gameObject.SetActive(false);
        }

        public void OnShown()
        {
        }

        public void ShowPanel()
        {
            if (this.animator != null)
            {
                this.animator.SetTrigger("Show");
            }
        }

        public void StartCountdown(int value)
        {
            this.gameObject.SetActive(true);
            this.ShowPanel();
            // totalTime also sets the fill ratio. The countdown runs until its finishing tick,
            // which StopCountdown also ends.
            this.totalTime = this.remainingTime = value;
            this.hasStarted = true;

            this.deltaTime = 0f;

            this.UpdateDisplayedTime();
        }

        public void StopCountdown()
        {
            this.remainingTime = 0;
            this.hasStarted = false;
        }

        private void UpdateDisplayedTime()
        {
            // Rounding up makes 2.3 s left display as 3, so any time left above 0 shows as at
            // least 1.
            int time = Mathf.CeilToInt(this.remainingTime);

            // The sound plays only when the shown number changes and is 5 or less. Example: going
            // from 6 to 5 plays it, while staying at 5 does not.
            if (time != this.displayedTime && time <= 5)
            {
                AudioManager.Play(AudioTag.SFX_COUNTDOWN_5S_LEFT, false);
            }

            this.displayedTime = time;
            this.countdownText.text = this.displayedTime.ToString();
        }
    }
}
