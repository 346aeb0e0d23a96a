/*
 * Fills one challenge panel with its icon, description and progress count, and sets the progress
 * bar to the completed fraction.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Framework.Localization;

namespace IXSARIA
{
    public class ChallengeVisual : MonoBehaviour
    {
        const float epsillon = 0.001f;
        const float MAX_FILL_SIZE = 462f;

        [SerializeField] private RawImage challengeIcon;
        [SerializeField] private ProgressBarFilling progressBar;
        [SerializeField] private TextMeshProUGUI description;
        [SerializeField] private TextMeshProUGUI progressText;

        public void Awake ()
        {
        }

        public void InitPanel (Chalenge challenge)
        {
            challengeIcon.texture = challenge.Icon;       
            description.text = challenge.ReplacedDescription;
            if (progressText != null)
            {
                progressText.text = challenge.Progress + "/" + challenge.Objective;
            }
            // The small epsilon keeps an objective of 0 from dividing by zero and yields just
            // under 1 at completion, e.g. 10 / 10.001 ≈ 0.9999.
            float fill = challenge.Progress / (challenge.Objective + epsillon);
            progressBar.percent = fill;
        }
    }
}
