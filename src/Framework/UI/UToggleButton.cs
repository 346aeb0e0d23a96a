/*
 * A button that keeps a boolean toggleState and shows it in one of four ways chosen by toggleType:
 * swapping the stateOn/stateOff images, moving toggleImage between two markers, tinting
 * targetImage, or firing an animator trigger. Start takes the state from overrideDefaultState when
 * it is set, otherwise from defaultState, and draws it with ChangeState. A click that is not
 * blocked during a UIManager transition runs the base button click and then ToggleFunction.
 * ToggleFunction flips the state, redraws it and raises toggleEvent with the new value.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Framework.Audio;
using Framework.Core;

namespace Framework.UI
{
	public class UToggleButton : UButton
	{
		#region Parameters
		[Inspect(Priority = -26)] public EToggleType toggleType;
		[Inspect(Priority = -28, MethodName = "IsImage")] public RawImage stateOn;
        [Inspect(Priority = -27, MethodName = "IsImage")] public RawImage stateOff;
		[SerializeField, Inspect(Priority = -29)] public Boolean toggleState = true;
		[Inspect(Priority = -25, MethodName = "IsPosition")] public RawImage toggleImage;
        [Inspect(Priority = -24, MethodName = "IsPosition")] public GameObject positionOn;
        [Inspect(Priority = -23, MethodName = "IsPosition")] public GameObject positionOff;
		[Inspect(Priority = -25, MethodName = "IsColor")] public RawImage targetImage;
        [Inspect(Priority = -24, MethodName = "IsColor")] public Color colorOn = Color.green;
        [Inspect(Priority = -23, MethodName = "IsColor")] public Color colorOff = Color.red;
        [Inspect(Priority = -25, MethodName = "IsAnimation")] public Animator animator;

        [SerializeField]
        private Boolean defaultState;

		/// <summary>
		/// A value set before Start runs replaces defaultState as the starting state; null keeps
		/// defaultState.
		/// </summary>
		public Boolean? overrideDefaultState;
		#endregion

		#region Events
		public UnityEngine.UI.Toggle.ToggleEvent toggleEvent { get { return m_OnToggleEvent; } set { m_OnToggleEvent = value; } }

		[Inspect(10), SerializeField] private UnityEngine.UI.Toggle.ToggleEvent m_OnToggleEvent = new UnityEngine.UI.Toggle.ToggleEvent();
		#endregion


		#region Logic
		/// <summary>
		/// Setting isOn only stores the value: it neither redraws nor raises toggleEvent, so the
		/// visuals follow only on the next ChangeState or ToggleFunction.
		/// </summary>
		public bool isOn
		{
			get { return System.Convert.ToBoolean(toggleState); }
			set { 
				toggleState = value;
			}
		}

		/// <summary>
		/// Navigation is a struct, so each setter copies it, edits the copy and assigns it back;
		/// editing the returned value directly would change only a temporary copy.
		/// </summary>
		[Inspect(15)]
		private Navigation.Mode Navigation
		{
			get { return navigation.mode; }
			set { Navigation nav = navigation; nav.mode = value; navigation = nav; }
		}

		[Inspect(15)]
		private AudioTag AudioToPlayOnClick
		{
			get { return audioToPlayOnClick; }
			set { audioToPlayOnClick = value; }
		}

		/// <summary>
		/// These four read and write the explicit up, down, left and right targets of the inherited
		/// navigation, using the same copy-and-assign pattern.
		/// </summary>
		[Inspect("IsExplicit", 16)]
		private Selectable SelectOnUp
		{
			get { return this.navigation.selectOnUp; }
			set { Navigation nav = navigation; nav.selectOnUp = value; navigation = nav; }
		}

        [Inspect("IsExplicit", 17)]
		private Selectable SelectOnDown {
			get { return this.navigation.selectOnDown; }
			set { Navigation nav = navigation; nav.selectOnDown = value; navigation = nav; }
		}

        [Inspect("IsExplicit", 18)]
		private Selectable SelectOnLeft {
			get { return this.navigation.selectOnLeft; }
			set { Navigation nav = navigation; nav.selectOnLeft = value; navigation = nav; }
		}

        [Inspect("IsExplicit", 19)]
		private Selectable SelectOnRight{
			get { return this.navigation.selectOnRight; }
			set { Navigation nav = navigation; nav.selectOnRight = value; navigation = nav; }
		}

        /// <summary>
        /// base.Start runs first; the starting state is then chosen and drawn without raising
        /// toggleEvent.
        /// </summary>
        protected override void Start()
		{
			base.Start();

			if (this.overrideDefaultState != null)
            {
                toggleState = this.overrideDefaultState.Value;
			}
			else
			{
                toggleState = this.defaultState;
			}

            ChangeState();
		}

        /// <summary>
        /// Clicks are ignored while disabledOnTransition is set and UIManager reports a transition;
        /// otherwise the base click handling runs before the state flips.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            if (this.disabledOnTransition && UIManager.Transitioning)
            {
                return;
            }

            base.OnPointerClick(eventData);
            this.ToggleFunction();
        }

        public void ChangeState()
        {
            // IMAGE and POSITION types return before the switch when neither the stateOn/stateOff
            // pair nor the positionOn/positionOff pair is fully assigned; COLOR and ANIMATION
            // types need neither pair.
            if ((this.toggleType == EToggleType.IMAGE || this.toggleType == EToggleType.POSITION) &&
                (this.stateOn == null || this.stateOff == null) && (this.positionOff == null || this.positionOn == null))
            {
                return;
            }

            // Each pair is updated whenever both of its members are assigned, whatever the
            // toggleType, so a COLOR toggle with stateOn and stateOff set also swaps those images.
            if (this.stateOn != null && this.stateOff != null)
            {
                this.stateOn.gameObject.SetActive(toggleState);
                this.stateOff.gameObject.SetActive(!toggleState);
            }

            if (this.positionOn != null && this.positionOff != null)
            {
                this.positionOn.gameObject.SetActive(toggleState);
                this.positionOff.gameObject.SetActive(!toggleState);
            }

            switch (this.toggleType)
            {
                // IMAGE moves toggleImage onto whichever of stateOn or stateOff matches the state;
                // POSITION does the same with the positionOn/positionOff markers.
                case EToggleType.IMAGE:
                    if (this.toggleImage != null && stateOn != null && stateOff != null)
                    {
                        this.toggleImage.transform.position = toggleState ? stateOn.transform.position : stateOff.transform.position;
                    }
                    break;
                case EToggleType.POSITION:
                    if (this.toggleImage != null && positionOn != null && positionOff != null)
                    {
                        this.toggleImage.transform.position = toggleState ? positionOn.transform.position : positionOff.transform.position;
                    }
                    break;
                case EToggleType.COLOR:
                    if (this.targetImage != null)
                    {
                        this.targetImage.color = toggleState ? colorOn : colorOff;
                    }
                    break;
                // Fires the Animator trigger "On" or "Off"; the controller needs trigger
                // parameters with these names for this to have an effect.
                case EToggleType.ANIMATION:
                    if (this.animator != null)
                    {
                        this.animator.SetTrigger(toggleState ? "On" : "Off");
                    }
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Does nothing when the button is not Interactable. Otherwise the toggleEvent listeners
        /// receive the state after the flip, for example true when it was off.
        /// </summary>
        public void ToggleFunction()
        {
            if (!this.Interactable)
            {
                return;
            }

            this.toggleState = !toggleState;
            this.ChangeState();
            this.m_OnToggleEvent.Invoke(toggleState);
        }

		/// <summary>
		/// These four checks compare toggleType and are the method names given to the Inspect
		/// attributes on the type-specific fields.
		/// </summary>
		public bool IsPosition()
		{
			return this.toggleType == EToggleType.POSITION;
		}

		public bool IsColor()
		{
			return this.toggleType == EToggleType.COLOR;
		}

		public bool IsAnimation()
		{
			return this.toggleType == EToggleType.ANIMATION;
		}

		public bool IsImage()
		{
			return this.toggleType == EToggleType.IMAGE;
		}
		#endregion
	}
}
