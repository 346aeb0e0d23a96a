/*
 * Enforces selection rules over a set of toggles: whether none may be on, and whether more than
 * one may be. A static group takes its toggles from child objects at Awake; otherwise they come
 * from Init, and StartListeningToChildren must be called after it. Listening numbers each toggle
 * by its index, counts those already on, and throws if the starting state breaks the rules. Each
 * click is then judged against that count. It is either ignored, applied to the clicked toggle, or
 * broadcast as an id that turns that toggle on and every other one off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IXSARIA
{
    public class IXSARIAToggleGroup : MonoBehaviour
    {
        public delegate void StateChanged(int id);
        /// <summary>
        /// A public delegate field; each IXSARIAToggle adds its listener in ListenToGroup and
        /// removes it in OnDestroy.
        /// </summary>
        public StateChanged OnStateChanged;

        #region Serialized Fields
        [SerializeField]
        private bool isStatic;
        [SerializeField]
        private bool isMultiSelectable;
        [SerializeField]
        private bool isOffable;
        #endregion

        #region Private Fields
        private List<IToggle> toggles = new List<IToggle>();
        /// <summary>
        /// Counted when listening starts, then kept up to date as clicks turn toggles on or off.
        /// </summary>
        private int togglesOn;
        #endregion

        #region Monobehaviour Lifecycle Methods
        public void Awake()
        {
            if (isStatic)
            {
                toggles = new List<IToggle>(gameObject.GetComponentsInChildren<IToggle>());
            }
        }

        public void Start()
        {
            if (isStatic)
            {
                StartListeningToChildren();
            }
        }

        public void OnDestroy()
        {
            for (int i = 0; i < toggles.Count; i++)
            {
                IToggle toggle = toggles[i];
                toggle.ListenToGroup(this);
                toggle.OnToggled -= ToggleClicked;
            }
        }
        #endregion

        public void Init(List<IToggle> dToggles)
        {
            // Keeps the caller's list itself, so later changes to that list are seen by the group.
            toggles = dToggles;
        }

        public void Init(IToggle toggle)
        {
            toggles.Add(toggle);
        }

        public void StartListeningToChildren()
        {
            for (int i = 0; i < toggles.Count; i++)
            {
                IToggle toggle = toggles[i];
                // Ids are list indices, which are what OnStateChanged broadcasts and what each
                // toggle compares against.
                toggle.Id = i;
                toggle.ListenToGroup(this);
                toggle.OnToggled += ToggleClicked;

                if (toggle.IsOn)
                {
                    togglesOn++;
                }
            }

            // E.g. a single-select group that is not offable must start with exactly one toggle
            // on.
            if (togglesOn <= 0 && !isOffable)
            {
                throw new Exception("This toggle group can't be set to off. You need to activate a toggle in order to respect its rules.");
            }
            if (togglesOn > 1 && !isMultiSelectable)
            {
                throw new Exception("This toggle group can't have more than 1 item selected. You need to deactivate " + (togglesOn - 1) + " toggles in order to respect its rules.");
            }
        }

        private void ToggleClicked(IToggle toggle)
        {
            if (toggle.IsOn)
            {
                if (CheckOffableStatusFail())
                {
                    return;
                }

                toggle.ChangeState(false);
                togglesOn--;
            }
            else
            {
                // In a single-select group with a toggle already on, the broadcast swaps the
                // selection; togglesOn stays the same because one toggle goes off as another comes
                // on.
                if (CheckMultiSelectableStatusFail())
                {
                    if (OnStateChanged != null)
                    {
                        OnStateChanged(toggle.Id);
                    }
                }
                else
                {
                    // In multi-select or empty offable groups the clicked toggle is turned on and
                    // the others keep their state.
                    toggle.ChangeState(true);
                    togglesOn++;
                }
            }
        }

        /// <summary>
        /// True when turning a toggle off is not allowed, using the togglesOn count.
        /// </summary>
        private bool CheckOffableStatusFail()
        {
            if (isOffable)
            {
                return false;
            }
            else
            {
                // E.g. with two toggles on, one may turn off; with one on, that last toggle stays
                // on.
                if (isMultiSelectable)
                {
                    if (togglesOn > 1)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
        }

        private bool CheckMultiSelectableStatusFail()
        {
            if (isMultiSelectable)
            {
                return false;
            }
            else
            {
                // An offable single-select group with nothing on may turn the clicked toggle on
                // directly; with one on, it must swap instead.
                if (isOffable)
                {
                    if (togglesOn < 1)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
        }
    }
}
