/*
 * One progress dot whose colour and marker icons (exclamation for a boss fight, question mark for
 * a reward, check mark when cleared) show a section's state, plus a selection highlight that
 * DotProgressManager toggles.
 */
namespace IXSARIA
{
    using UnityEngine;
    using UnityEngine.UI;

    public class DotProgress : MonoBehaviour
    {
        public static Color QUESTION_MARK_COLOR = new Color(0, 0.99215686f, 0.39607844f, 1);

        public static Color EXCLAMATION_MARK_COLOR = new Color(0.93333334f, 0.015686275f, 0.23137255f, 1);

        public static Color LOCKED_COLOR = new Color(0.12156863f, 0.6313726f, 0.7764706f, 1);

        public static Color NORMAL_COLOR = Color.white;

        [SerializeField]
        private Image dot = null;

        [SerializeField]
        private GameObject selected = null;

        [SerializeField]
        private GameObject exclamationMark = null;
        
        [SerializeField]
        private GameObject questionMark = null;
        
        [SerializeField]
        private GameObject checkMark = null;
        
        public void Awake()
        {
            // All markers start hidden; only SetDotState and ManageSelection show them.
            this.selected.SetActive(false);
            this.exclamationMark.SetActive(false);
            this.questionMark.SetActive(false);
            this.checkMark.SetActive(false);
        }

        /// <summary>
        /// A locked dot only takes the locked colour, and its markers are left as they were. When
        /// unlocked, a boss fight takes precedence over a reward; with neither, the colour and
        /// markers are unchanged. Cleared is applied last and replaces any marker with the check
        /// mark while keeping the colour, so a cleared boss dot keeps the exclamation colour and
        /// shows a check.
        /// </summary>
        public void SetDotState(bool isLocked, bool isCleared, bool isBossFight, bool isReward)
        {
            if (isLocked == true)
            {
                this.dot.color = LOCKED_COLOR;
            }
            else
            {
                if (isBossFight == true)
                {
                    this.dot.color = EXCLAMATION_MARK_COLOR;
                    this.exclamationMark.SetActive(true);
                    this.questionMark.SetActive(false);
                    this.checkMark.SetActive(false);
                }
                else if (isReward == true)
                {
                    this.dot.color = QUESTION_MARK_COLOR;
                    this.exclamationMark.SetActive(false);
                    this.questionMark.SetActive(true);
                    this.checkMark.SetActive(false);
                }
            }

            if (isCleared == true)
            {
                this.exclamationMark.SetActive(false);
                this.questionMark.SetActive(false);
                this.checkMark.SetActive(true); 
            }
        }

        public void ManageSelection(bool selected) {
            this.selected.SetActive(selected);
        }
    }
}
