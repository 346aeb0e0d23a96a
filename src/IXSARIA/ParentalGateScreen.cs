/*
 * A parental gate. Four random digits are shown as localized words and the user taps digits. On
 * confirm the entry is compared with them, and the result is written to the ParentalViewInfo that
 * was passed in, which the caller can read after the view closes.
 */
using Framework.UI;
using Framework.Localization;
using TMPro;
using System.Collections.Generic;
using UnityEngine;

namespace IXSARIA
{
    public class ParentalGateScreen : View
    {
        private const int SEQUENCE_LENGTH = 4;

        private List<int> requiredSequenceList;
        private ParentalViewInfo info;
        private List<int> enteredSequenceList;
        [SerializeField]
        private TMP_Text sequenceText;
        [SerializeField]
        private TMP_Text sequenceNumber;

        public ParentalGateScreen() : base() { }

        override public void Init(IViewInfo viewInfo)
        {
            info = viewInfo as ParentalViewInfo;
            sequenceNumber.text = string.Empty;
            enteredSequenceList = new List<int>();
            GenerateSequence();
        }

        void GenerateSequence()
        {
            requiredSequenceList = new List<int>();
            sequenceText.text = string.Empty;
            for (int i = 0; i < SEQUENCE_LENGTH; i++)
            {
                // Rounding a float between 0 and 9 gives a whole digit from 0 to 9. Its word comes
                // from the ParentGate table under the key Number_ followed by the digit.
                int	numberRolled = Mathf.RoundToInt(	Random.Range (	0.0f, 9.0f ));
              
                requiredSequenceList.Add(numberRolled);
                sequenceText.text += (LocalizationManager.GetText("ParentGate", "Number_" + numberRolled)) + " ";
            }
        }

        public void OnClose()
        {
            UIManager.CloseView(this);
        }

        public void OnNumberSelected(int number)
        {
            // Taps beyond four digits are ignored.
            if (enteredSequenceList.Count < SEQUENCE_LENGTH)
            {
                sequenceNumber.text += number.ToString();
                enteredSequenceList.Add(number);
            }
        }

        public void OnConfirm()
        {
            bool isSequenceCorrect = true;
            for (int i = 0; i < SEQUENCE_LENGTH; i++)
            {
                // A short entry fails: with 3, 0, 7 entered against 3, 0, 7, 7, the check at i = 3
                // finds Count 3 <= 3.
                if (enteredSequenceList.Count <= i || (enteredSequenceList[i] != requiredSequenceList[i]))
                {
                    isSequenceCorrect = false;
                    break;
                }
            }
            info.IsPassed = isSequenceCorrect;
            UIManager.CloseView(this);
        }
    }

    public class ParentalViewInfo : IViewInfo
    {
        private bool isPassed;

        /// <summary>
        /// Starts as not passed, so closing with OnClose reports a failure.
        /// </summary>
        public ParentalViewInfo()
        {
            isPassed = false;
        }

        public bool IsPassed
        {
            get { return isPassed; }
            set { isPassed = value; }
        }
    }
}
