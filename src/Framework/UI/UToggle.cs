/*
 * A Selectable on/off switch that can belong to a UToggleGroup. A left click or a submit flips
 * isOn through InternalToggle, which ignores input while the toggle is inactive or not
 * interactable. Set then stores the value, lets the group force it on when needed, plays the
 * visual effect and raises onValueChanged. The effect either plays an Animator state or
 * cross-fades the alpha of graphic, and group registration follows OnEnable and OnDisable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Framework.UI
{
    [RequireComponent(typeof(RectTransform))]
    [AddComponentMenu("UI/UToggle", 31)]
    public class UToggle : Selectable, ICanvasElement, IPointerClickHandler, ISubmitHandler
    {
        public Graphic graphic;

        public Animator toggleTransitionAnimator;
        public string offTrigger;
        public string onTrigger;

        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool> {}

		public enum ToggleTransition
		{
			None,
			Fade,
            Animation
		}
		public ToggleTransition toggleTransition = ToggleTransition.Fade;

        [SerializeField] private UToggleGroup m_Group;
        /// <summary>
        /// Assigning a group moves the registration to it and snaps the visuals to the current
        /// state.
        /// </summary>
        public UToggleGroup group { get { return m_Group; } set { SetToggleGroup(value, true); PlayEffect(true); } }

        [Tooltip("Is the toggle currently on or off?")]
        [SerializeField]
        [FormerlySerializedAs("m_IsActive")]
        private bool m_IsOn = false;

        public ToggleEvent onValueChanged = new ToggleEvent();

        protected UToggle()
        {}

        #region Update implementation

        public virtual void Rebuild(CanvasUpdate executing) { }

        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
		#endregion

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
            PlayEffect(true);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        /// <summary>
        /// Infers the on state from graphic's alpha after an animation has applied properties,
        /// treating any alpha not near zero as on.
        /// </summary>
        protected override void OnDidApplyAnimationProperties()
        {
            if (graphic != null)
            {
                bool oldValue = !Mathf.Approximately(graphic.canvasRenderer.GetColor().a, 0);
                if (m_IsOn != oldValue)
                {
                    m_IsOn = oldValue;
                    Set(!oldValue);
                }
            }

            base.OnDidApplyAnimationProperties();
        }

        /// <summary>
        /// Unregisters from the current group, optionally replaces m_Group, and registers again
        /// only while active. OnDisable passes false, so m_Group is kept and OnEnable can register
        /// it again. The group is told this toggle is on only when the toggle has just moved into a
        /// different group while on.
        /// </summary>
        private void SetToggleGroup(UToggleGroup newGroup, bool setMemberValue)
        {
            var oldGroup = m_Group;
            if (m_Group != null)
                m_Group.UnregisterToggle(this);

            if (setMemberValue)
                m_Group = newGroup;

            if (m_Group != null && IsActive())
                m_Group.RegisterToggle(this);

            if (newGroup != null && newGroup != oldGroup && isOn && IsActive())
                m_Group.NotifyToggleOn(this);
        }

        public bool isOn { get { return m_IsOn; } set { Set(value); } }

        /// <summary>
        /// The two-argument overload with sendCallback false changes the state without raising
        /// onValueChanged.
        /// </summary>
        void Set(bool value)
        {
            Set(value, true);
        }
        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
                return;

            // if we are in a group and set to true, do group logic
            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                // Inside a group the toggle stays on when it is being turned on. It also stays on
                // when turning it off would leave no toggle on in a group that disallows that. In
                // both cases the group is notified.
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }

            // Always play the transition if we're not setting it immediately, even if it doesn't change the visuals (ie, toggle group)
			PlayEffect(toggleTransition == ToggleTransition.None);
            if (sendCallback)
                onValueChanged.Invoke(m_IsOn);
        }

		/// <summary>
		/// Play the appropriate effect.
		/// </summary>

		private void PlayEffect(bool instant)
        {
            // With Animation, an instant call jumps to the end of the onTrigger or offTrigger
            // state; otherwise the state plays from its start. Without Animation, graphic's alpha
            // fades to 1 or 0 over 0.1 seconds, or at once when instant.
            if (this.IsAnimation())
            {
                if(toggleTransitionAnimator == null)
                    return;

                toggleTransitionAnimator.Play(m_IsOn ? onTrigger : offTrigger, 0, instant ? 1.0f : 0.0f);
            }
            else
            {
                if (graphic == null)
                    return;

                graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
            }
		}

		/// <summary>
		/// Shows the stored state instantly before the first frame.
		/// </summary>
		protected override void Start()
		{
			PlayEffect(true);
		}

		private void InternalToggle()
		{
			if (!IsActive() || !IsInteractable())
				return;

			isOn = !isOn;
		}

		/// <summary>
		/// React to clicks.
		/// </summary>

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Right and middle clicks pass through without changing the state.
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			InternalToggle();
		}

        #region Custom
        public bool IsAnimation()
        {
            return this.toggleTransition == ToggleTransition.Animation;
        }
        #endregion
    }
}
