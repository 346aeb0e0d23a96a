/*
 * Wraps a tap-to-edit text field whose editing happens in a shared TextInputManager keyboard
 * rather than in the component itself. Awake captures the starting text and colours and wires the
 * button to PopKeyboard. PopKeyboard selects the field, hands this field's done, update and cancel
 * handlers to the manager and opens the keyboard with the current text. TextUpdate and TextDone
 * copy typed text into CurrentText after case conversion and raise the serialized events, while
 * TextCanceled restores the last committed value. When adjustUI is on, selection shifts a chosen
 * RectTransform by offsets picked for the screen's aspect ratio, and deselection undoes the shift.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using Framework.Core;

namespace Framework.UI
{
	public class UInputField : MonoBehaviour
	{
		#region Extra
		/// <summary>
		/// When true, CurrentText is displayed as one passwordCharacter per character, and the
		/// keyboard is opened in secure mode.
		/// </summary>
		[SerializeField] private bool isSecure = false;

		[SerializeField] private bool clearOnSelect = false;

		[SerializeField] private bool colorOnSelect = false;
		[Inspect("ColorOnSelect"), SerializeField] private Color selectedLabelColor;
		[Inspect("ColorOnSelect"), SerializeField] private Color selectedTextColor;
		[Inspect("ColorOnSelect"), SerializeField] private Color selectedFieldColor;
		public bool ColorOnSelect
		{
		    get { return colorOnSelect; }
		}

		[SerializeField] private bool adjustUI = false;
		[Inspect("AdjustUI"), SerializeField] private RectTransform adjustedUIElement;
		[Inspect("AdjustUI"), SerializeField] private ScrollRect adjustedScrollRect;
		[Inspect("AdjustUI"), SerializeField] private ScrollDirection adjustScrollDirection;
		[Inspect("AdjustUI"), SerializeField] private bool rememberScrollPosition = false;
		[Inspect("AdjustUI"), SerializeField] private bool lockScrollRect = false;
		public bool AdjustUI
		{
			get { return adjustUI; }
		}

		/// <summary>
		/// Keys name screen shapes. Each value holds the camera aspect that DetectRatio compares
		/// against, plus the four offsets Adjust adds to adjustedUIElement. The defaults set only
		/// the ratio, so their offsets are zero until changed in the Inspector.
		/// </summary>
		[Inspect("AdjustUI"), SerializeField]
		private AspectRatioDictionary AspectRatioAdjustments = new AspectRatioDictionary() {
				{ "4:3", new AspectRatioAdjustment(0.75f) },
				{ "3:2", new AspectRatioAdjustment(0.667f) },
				{ "16.9", new AspectRatioAdjustment(0.563f) }
		};

		/// <summary>
		/// Tracks whether the offsets are currently applied, so Adjust adds them once on select and
		/// subtracts them once on deselect even when called repeatedly.
		/// </summary>
		private Boolean hasAdjusted;
		private Boolean isSelected;

		/// <summary>
		/// Static, so the ratio detected by the first field to wake is reused by every other
		/// UInputField; Awake only detects again while the key is empty.
		/// </summary>
		private static String currentAspectRatioKey = String.Empty;
		private bool scrollHorizontally = false;
		private bool scrollVertically = false;
		/// <summary>
		/// Copied from the matching AspectRatioAdjustment by GetAdjustments; they keep their
		/// previous values when the key is not in this field's dictionary.
		/// </summary>
		private float offsetMinX;
		private float offsetMinY;
		private float offsetMaxX;
		private float offsetMaxY;
		/// <summary>
		/// Scroll position saved on select when rememberScrollPosition is set, and put back on
		/// deselect.
		/// </summary>
		private Vector2 lastScrollPosition;
		private static char passwordCharacter = '*';
		#endregion

		#region Parameters
		[SerializeField] private InputFieldEvent callOnUpdate = new InputFieldEvent();
		[SerializeField] private InputFieldEvent callOnDone = new InputFieldEvent();

		[SerializeField] private bool forceNextField = false;
		[Inspect("ForceNextField"), SerializeField]
		private UInputField nextField;

        /// <summary>
        /// Passed to the keyboard manager as the length limit; this class does not trim text
        /// itself.
        /// </summary>
        [SerializeField] private Int32 maxCharacters;

		[SerializeField] private TextMeshProUGUI error;
		[SerializeField] private TextMeshProUGUI input;
		[SerializeField] private TextMeshProUGUI label;
		[SerializeField] private TextMeshProUGUI watermark;

		[SerializeField] private UButton button;
		private Boolean hasChanged = false;
		public Boolean HasChanged
		{
			get { return this.hasChanged; }
		}

        private String currentText;
		public String CurrentText
		{
			get { return this.currentText; }
			// Setting refreshes the visible text and watermark at once. For example, with isSecure
			// on, "abc" is shown as "***" while currentText keeps "abc". The watermark shows only
			// while the text is empty and the field is not selected.
			set
			{
				this.currentText = value;
                if (input != null)
                {
                    input.text = this.isSecure ? new String(passwordCharacter, currentText.Length) : this.currentText;
                }
                if (watermark != null)
                {
                    watermark.gameObject.SetActive(this.CurrentText.Length == 0 && !this.isSelected);
                }
			}
		}

		private Boolean hasError;
		public Boolean HasError
		{
			get { return this.hasError; }
		}

		// Enumerations
		private enum ScrollDirection { None, Top, Middle, Bottom }
		private enum CapitalMode { DEFAULT, LOWERCASE, UPPERCASE }

		// Private
		[SerializeField] private CapitalMode capitalMode;
		[SerializeField] private TouchScreenKeyboardType keyboardType;

		/// <summary>
		/// initialValue is the text present at Awake, and Reset and HasInitialValue compare against
		/// it. lastValue is the last committed or reset text; it is restored on cancel and used to
		/// decide HasChanged.
		/// </summary>
		private String initialValue;
		private String lastValue;

		public Boolean HasInitialValue
		{
			get { return (this.CurrentText == this.initialValue); }
		}

		private Color initialLabelColor;
		private Color initialInputColor;
		private Color initialButtonColor;
		private GameObject errorGameObject;

		/// <summary>
		/// Handlers subscribed to TextInputManager by PopKeyboard; Awake fills them with TextDone,
		/// TextUpdate and TextCanceled.
		/// </summary>
		private GenericEventHandler OnCancel;
		private StringEventHandler OnUpdate;
		private StringEventHandler OnDone;
		#endregion

		[System.Serializable]
		public class InputFieldEvent : UnityEvent<System.Object, String>
		{
		}

		[System.Serializable]
		class AspectRatioDictionary : UDictionary<String, AspectRatioAdjustment> { }
		[System.Serializable]
		class AspectRatioAdjustment
		{
			/// <summary>
			/// Camera aspect (width over height) that this entry represents. The four public
			/// offsets are added to offsetMin and offsetMax while the field is selected.
			/// </summary>
			[SerializeField] private float screenRatio;
			[SerializeField] public float adjustOffsetMinX;
			[SerializeField] public float adjustOffsetMinY;
			[SerializeField] public float adjustOffsetMaxX;
			[SerializeField] public float adjustOffsetMaxY;

			private AspectRatioAdjustment() { }
			public AspectRatioAdjustment(float ratio)
			{
				this.screenRatio = ratio;
			}

			public float ScreenRatio
			{
				get { return this.screenRatio; }
			}
		}

		#region Logic
		/// <summary>
		/// Runs the whole detect, read and apply sequence, so the result reflects the current
		/// camera aspect rather than the key cached at Awake.
		/// </summary>
		[Inspect("AdjustUI")]
		private void AdjustUIAsSelected()
		{
			this.DetectRatio();
			this.GetAdjustments();
			this.Adjust(true);
		}

		[Inspect("AdjustUI")]
		private void AdjustUIAsUnselected()
		{
			this.DetectRatio();
			this.GetAdjustments();
			this.Adjust(false);
		}

		public bool ForceNextField
		{
			get { return this.forceNextField; }
		}

		public int MaxCharacters
		{
			get { return this.maxCharacters;}
		}

		public TextMeshProUGUI Error
		{
			get { return this.error; }
		}

		public TextMeshProUGUI Input
		{
			get { return this.input; }
		}

		public TextMeshProUGUI Label
		{
			get { return this.label; }
		}

		public TextMeshProUGUI Watermark
		{
			get { return this.watermark; }
		}

		/// <summary>
		/// Needs input to be assigned, since its text and colour are read unconditionally; label,
		/// button, error and the scroll rect are optional.
		/// </summary>
		private void Awake()
		{
			this.initialValue = !String.IsNullOrEmpty(this.input.text) ? this.input.text : String.Empty;
			this.lastValue = this.initialValue;
			this.currentText = this.initialValue;
			this.initialInputColor = this.input.color;

			this.OnDone += this.TextDone;
			this.OnUpdate += this.TextUpdate;
			this.OnCancel += this.TextCanceled;

			// The button is the tap target, and clicking it opens the keyboard for this field.
			if (this.button != null)
			{
				this.initialButtonColor = this.button.targetGraphic.color;
				this.button.onClick.AddListener(new UnityEngine.Events.UnityAction(PopKeyboard));
			}

			if (this.label != null)
			{
				this.initialLabelColor = this.label.color;
			}

			if (this.error != null)
			{
				this.errorGameObject = this.error.gameObject;
			}
			
			// Remembers the scroll rect's own axis settings so lockScrollRect can restore them
			// after deselection.
			if (this.adjustedScrollRect != null)
			{
				this.scrollHorizontally = this.adjustedScrollRect.horizontal;
				this.scrollVertically = this.adjustedScrollRect.vertical;
			}

			if (String.IsNullOrEmpty(UInputField.currentAspectRatioKey))
			{
				this.DetectRatio();
			}

			if (this.adjustUI)
			{
				this.GetAdjustments();
			}

			// Applies the unselected colours and marks the field as not selected before any
			// interaction.
			this.SelectField(false);
		}

		/// <summary>
		/// Applies the aspect-ratio offsets and scroll behaviour when toggle is true and removes
		/// them when it is false. The hasAdjusted guard makes repeated calls with the same value do
		/// nothing. Example: with offsetMinY 120, selecting moves offsetMin.y from 0 to 120, and
		/// deselecting brings it back to 0.
		/// </summary>
		private void Adjust(Boolean toggle)
		{
			if (this.hasAdjusted != toggle)
			{
				this.hasAdjusted = toggle;

				if (this.adjustedUIElement != null)
				{
					// The position is captured before the offsets change the layout; this save
					// happens only when adjustedUIElement is also assigned.
					if (this.adjustedScrollRect != null && this.rememberScrollPosition && toggle)
					{
						this.lastScrollPosition = this.adjustedScrollRect.normalizedPosition;
					}

					float sign = toggle ? 1 : -1;

					this.adjustedUIElement.offsetMin = new Vector2(
						this.adjustedUIElement.offsetMin.x + offsetMinX * sign,
						this.adjustedUIElement.offsetMin.y + offsetMinY * sign);

					this.adjustedUIElement.offsetMax = new Vector2(
						this.adjustedUIElement.offsetMax.x + offsetMaxX * sign,
						this.adjustedUIElement.offsetMax.y + offsetMaxY * sign);
				}

				if (this.adjustedScrollRect != null)
				{
					if (toggle)
					{
						if (this.lockScrollRect)
						{
							this.adjustedScrollRect.vertical = false;
							this.adjustedScrollRect.horizontal = false;
						}

						// A normalizedPosition of (1,1) is the top-right end of the content and
						// (0,0) the bottom-left; None leaves the current scroll.
						switch (this.adjustScrollDirection)
						{
							case ScrollDirection.Top:
								this.adjustedScrollRect.normalizedPosition = new Vector2(1, 1);
								break;
							case ScrollDirection.Middle:
								this.adjustedScrollRect.normalizedPosition = new Vector2(0.5f, 0.5f);
								break;
							case ScrollDirection.Bottom:
								this.adjustedScrollRect.normalizedPosition = new Vector2(0, 0);
								break;
							case ScrollDirection.None:
							default:
								break;
						}
					}
					else
					{
						if (this.rememberScrollPosition)
						{
							this.adjustedScrollRect.normalizedPosition = this.lastScrollPosition;
						}
						else
						{
							this.adjustedScrollRect.normalizedPosition = this.adjustedScrollRect.normalizedPosition;
						}

						if (this.lockScrollRect)
						{
							this.adjustedScrollRect.vertical = this.scrollVertically;
							this.adjustedScrollRect.horizontal = this.scrollHorizontally;
						}
					}
				}

				// Marks the moved element for a layout rebuild so the layout picks up the new
				// offsets.
				if (this.adjustedUIElement != null)
				{
					LayoutRebuilder.MarkLayoutForRebuild(this.adjustedUIElement);
				}
			}
		}

		/// <summary>
		/// Picks the dictionary key whose screen ratio is nearest to the main camera's aspect.
		/// smallest holds the best ratio so far and starts at 1000, so the first entry always wins.
		/// Example: with aspect 0.6, "4:3" (distance 0.15), "3:2" (0.067) and "16.9" (0.037) are
		/// compared, and "16.9" is kept. An empty dictionary leaves the key empty, and a main
		/// camera must exist.
		/// </summary>
		private void DetectRatio()
		{
			float ratio = UnityEngine.Camera.main.aspect;
			float smallest = 1000f;
			String bestFit = String.Empty;

			foreach(KeyValuePair<String, AspectRatioAdjustment> pair in AspectRatioAdjustments)
			{
				if (Math.Abs(pair.Value.ScreenRatio - ratio) < Math.Abs(ratio - smallest))
				{
					smallest = pair.Value.ScreenRatio;
					bestFit = pair.Key;
				}
			}

			UInputField.currentAspectRatioKey = bestFit;
		}

		/// <summary>
		/// Copies the selected entry's offsets into the fields Adjust reads; the shared key must
		/// have been set by DetectRatio first.
		/// </summary>
		private void GetAdjustments()
		{
			if (this.AspectRatioAdjustments.ContainsKey(UInputField.currentAspectRatioKey))
			{
				AspectRatioAdjustment current = AspectRatioAdjustments[UInputField.currentAspectRatioKey];

				this.offsetMinX = current.adjustOffsetMinX;
				this.offsetMinY = current.adjustOffsetMinY;

				this.offsetMaxX = current.adjustOffsetMaxX;
				this.offsetMaxY = current.adjustOffsetMaxY;
			}
		}

		/// <summary>
		/// If the manager reports the keyboard as active it switches fields; otherwise Hide is
		/// called before Show opens it for this field. The handlers are added before Show is
		/// called.
		/// </summary>
		private void PopKeyboard()
		{
			if (Manager<TextInputManager>.Instance.keyboardIsActive)
			{
				Manager<TextInputManager>.Instance.SwitchField();
			}
			else
			{
				Manager<TextInputManager>.Instance.Hide();
			}

			this.SelectField(true);

			// Clearing happens after selection, so the watermark stays hidden while the emptied
			// field is being edited.
			if (this.clearOnSelect)
			{
				this.CurrentText = String.Empty;
			}

			if (this.adjustUI)
			{
				this.Adjust(true);
			}

			Manager<TextInputManager>.Instance.OnDone += this.OnDone;
			Manager<TextInputManager>.Instance.OnUpdate += this.OnUpdate;
			Manager<TextInputManager>.Instance.OnCancel += this.OnCancel;


			// With forceNextField, PopNextField is added to the manager's post-done event so
			// finishing here opens nextField; otherwise the manager's ClearOnPostDone is called
			// instead.
			if(this.ForceNextField)
			{
				Manager<TextInputManager>.Instance.OnPostDone += this.PopNextField;
			}
			else
			{
				Manager<TextInputManager>.Instance.ClearOnPostDone();
			}

			Manager<TextInputManager>.Instance.Show(this.CurrentText, maxCharacters, this.keyboardType, this.isSecure);
		}

		/// <summary>
		/// Runs after this field is done when forceNextField is set, so nextField must be assigned
		/// then. ClearOnPostDone runs first, and nextField's own PopKeyboard then decides whether
		/// to subscribe again.
		/// </summary>
		public void PopNextField()
		{
			Manager<TextInputManager>.Instance.ClearOnPostDone();
			nextField.PopKeyboard();
		}

		/// <summary>
		/// Restores initialValue, clears HasChanged and hides the error text; hasError is left as
		/// it is.
		/// </summary>
		public void Reset()
		{
			this.ResetColor();

			this.CurrentText = !String.IsNullOrEmpty(this.initialValue) ? this.initialValue : String.Empty;
			this.lastValue = !String.IsNullOrEmpty(this.initialValue) ? this.initialValue : String.Empty;
			this.hasChanged = false;

			if (this.error != null)
			{
				this.errorGameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The label colour is only restored when input is assigned.
		/// </summary>
		public void ResetColor()
		{
			if (this.input != null)
			{
				this.input.color = this.initialInputColor;

				if (this.label != null)
				{
					this.label.color = this.initialLabelColor;
				}
			}
		}

		/// <summary>
		/// isSelected feeds the watermark rule in CurrentText. With ColorOnSelect, a deselected
		/// field that has an error stays red instead of returning to its initial colours.
		/// </summary>
		private void SelectField(bool select)
		{
			this.isSelected = select;

			if (this.ColorOnSelect)
			{
				this.input.color = select ? this.selectedTextColor : (this.hasError ? Color.red : this.initialInputColor);

				if (this.label != null)
				{
					this.label.color = select ? this.selectedLabelColor : (this.hasError ? Color.red : this.initialLabelColor);
				}

				if (this.button != null)
				{
					this.button.targetGraphic.color = select ? this.selectedFieldColor : this.initialButtonColor;
				}
			}
		}

		/// <summary>
		/// Sets the error state, turns input and label red or restores their colours, and shows or
		/// hides the error text. overrideError replaces the message only when it is non-null, so
		/// ShowError(true) alone keeps the previous text.
		/// </summary>
		public void ShowError(bool toggle, string overrideError = null)
		{
			this.hasError = toggle;

			if (!toggle)
			{
				this.ResetColor();
			}
			else
			{
				this.input.color = Color.red;

				if (this.label != null)
				{
					this.label.color = Color.red;
				}
			}

			if (this.error != null)
			{
				if (overrideError != null)
				{
					this.error.text = overrideError;
				}

				this.errorGameObject.SetActive(toggle);
			}
		}

		/// <summary>
		/// Puts back lastValue, discarding anything typed since the keyboard opened.
		/// </summary>
		private void TextCanceled()
		{
			this.SelectField(false);
			this.CurrentText = String.IsNullOrEmpty(this.lastValue) ? String.Empty : this.lastValue;

			if (this.adjustUI)
			{
				this.Adjust(false);
			}
		}

		/// <summary>
		/// HasChanged compares the raw text with lastValue before any case conversion. lastValue
		/// stores the unconverted text and callOnDone receives it too, while CurrentText holds the
		/// converted form.
		/// </summary>
		private void TextDone(System.Object sender, string text)
		{
			this.SelectField(false);

			this.hasChanged = !String.Equals(text, this.lastValue);

			switch(this.capitalMode)
			{
				case CapitalMode.DEFAULT:
					this.CurrentText = text;
					break;
				case CapitalMode.LOWERCASE:
					this.CurrentText = text.ToLower();
					break;
				case CapitalMode.UPPERCASE:
					this.CurrentText = text.ToUpper();
					break;
			}

			if (String.IsNullOrEmpty(text))
			{
				this.CurrentText = text;
			}

			this.lastValue = text;
			this.callOnDone.Invoke(sender, text);

			if (this.adjustUI)
			{
				this.Adjust(false);
			}
		}

		/// <summary>
		/// Applies the same case conversion as TextDone on each update, but leaves lastValue and
		/// HasChanged alone, so a later cancel still restores the committed value.
		/// </summary>
		private void TextUpdate(System.Object sender, string text)
		{
			switch (this.capitalMode)
			{
				case CapitalMode.DEFAULT:
					this.CurrentText = text;
					break;
				case CapitalMode.LOWERCASE:
					this.CurrentText = text.ToLower();
					break;
				case CapitalMode.UPPERCASE:
					this.CurrentText = text.ToUpper();
					break;
			}

			this.callOnUpdate.Invoke(sender, text);
		}
		#endregion
	}
}
