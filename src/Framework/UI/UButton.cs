using UnityEngine.EventSystems;
using UnityEngine.UI;
using Framework.Audio;

namespace Framework.UI
{
	/// <summary>
	/// Button that plays a sound when clicked and, when disabledOnTransition is set, ignores clicks
	/// while UIManager has a view in transition.
	/// </summary>
	public class UButton : Button
	{
		/// <summary>
		/// NONE plays nothing.
		/// </summary>
		public AudioTag audioToPlayOnClick = AudioTag.SFX_BTN_SECONDARY;

		public bool disabledOnTransition = false;

		public bool Interactable
		{
			get { return interactable; }
			set { interactable = value; }
		}

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			if (disabledOnTransition && UIManager.Transitioning)
			{
				return;
			}

			// The sound plays only for a click that reaches onClick.
			bool clicked = eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable();
			base.OnPointerClick(eventData);

			if (clicked && audioToPlayOnClick != AudioTag.NONE)
			{
				AudioManager.Play(audioToPlayOnClick);
			}
		}
	}
}
