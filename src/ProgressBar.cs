/*
 * Eases a displayed fill value toward the target Percentage at delaySpeed units per second. It
 * takes one step each FixedUpdate and raises events when the shown value changes, drops to 0 from
 * above, or reaches 1 from below.
 */
using Framework;
using UnityEngine;


public class ProgressBar : MonoBehaviour {


    #region Events
    public event GenericEventHandler OnEmptied;
    public event GenericEventHandler OnFilled;
    public event FloatEventHandler OnPercentageChanged;

    float currentPercentage;
    float oldPercentage;
    float percentage;

    float CurrentPercentage {
        set {
            // Emptied and filled fire only on the step that lands exactly on 0 or 1, and the
            // change event follows in the same set.
            if (currentPercentage > 0.0f && value == 0.0f) {
                if (OnEmptied != null) {
                    OnEmptied.Invoke ();
                }
            } else if (currentPercentage < 1.0f && value == 1.0f) {
                if (OnFilled != null) {
                    OnFilled.Invoke ();
                }
            }
            if (currentPercentage != value) {
                if (OnPercentageChanged != null) {
                    OnPercentageChanged.Invoke (this, value);
                }
            }
            currentPercentage = value;
        }
    }
    #endregion

    #region Inspector Variables
    [Inspect]
    [SerializeField]
    protected float delaySpeed = 0.75f;

    #endregion

    public float Percentage {
        get { return percentage; }
        set { percentage = value; }
    }

    #region Unity Methods

    void FixedUpdate () {
        UpdateProgress ();
    }
    #endregion

    void UpdateProgress () {
        float adjustedAmount = 0;
        if (currentPercentage < percentage) {
            // Example: at 0.5 with delaySpeed 0.75 and a 0.02-second step, the value moves to
            // 0.515. It is then capped at the target, so it never overshoots.
            adjustedAmount = Mathf.Clamp (currentPercentage + (delaySpeed * Time.deltaTime), 0, 1);
            adjustedAmount = Mathf.Min (adjustedAmount, percentage);
            CurrentPercentage = adjustedAmount;
        } else if (currentPercentage > percentage) {
            adjustedAmount = Mathf.Clamp (currentPercentage - (delaySpeed * Time.deltaTime), 0, 1);
            adjustedAmount = Mathf.Max (adjustedAmount, percentage);
            CurrentPercentage = adjustedAmount;
        }
    }
}
