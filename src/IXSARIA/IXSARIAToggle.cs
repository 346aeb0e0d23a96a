/*
 * A button that acts as a toggle in a group. A click plays a sound and raises OnToggled but does
 * not flip its own state. The group decides, then either calls ChangeState or broadcasts an id
 * that each listening toggle compares with its own.
 */
using System;
using Framework;
using Framework.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    [Serializable]
    public class IXSARIAToggle : Button, IToggle
    {
        #region Serialized Fields
        [SerializeField]
        private GameObject stateOn;
        [SerializeField]
        private GameObject stateOff;
        [SerializeField]
        private bool isOn;
        #endregion

        #region Private Fields
        private int id;
        private IXSARIAToggleGroup group;
        #endregion

        public new void Awake()
        {
            onClick.AddListener(() => { DispatchOnToggle(); });
        }

        public new void OnDestroy()
        {
            // Only this toggle's listener leaves the group; a toggle that never joined one has
            // nothing to remove.
            if (group != null)
            {
                group.OnStateChanged -= GroupStateChanged;
            }
        }

        private void DispatchOnToggle()
        {
            AudioManager.Play(AudioTag.SFX_BTN_SECONDARY, false);

            if (OnToggled != null)
            {
                OnToggled(this);
            }
        }

        #region IToggle
        public bool IsOn
        {
            get { return isOn; }
            // Setting IsOn changes only the stored flag; the on and off objects update only
            // through ChangeState.
            set { isOn = value; }
        }
        public int Id
        {
            // Set by the group to the toggle's index in its list when listening starts.
            get { return id; }
            set { id = value; }
        }

        public event ToggleEvent OnToggled;

        public void ChangeState(bool on)
        {
            isOn = on;

            stateOn.SetActive(on);
            stateOff.SetActive(!on);
        }

        public void ListenToGroup(IXSARIAToggleGroup group)
        {
            this.group = group;
            group.OnStateChanged += GroupStateChanged;
        }
        #endregion

        private void GroupStateChanged(int onId)
        {
            // The broadcast id turns this toggle on when it matches and off otherwise, so one
            // broadcast leaves a single toggle on.
            if (id == onId)
            {
                ChangeState(true);
            }
            else
            {
                ChangeState(false);
            }
        }
    }
}
