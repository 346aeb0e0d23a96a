using UnityEngine;

namespace Framework.UI
{
	/// <summary>
	/// Bridge between the text fields and the device's on-screen keyboard. A field opens the
	/// keyboard with Show and listens to OnUpdate, OnDone and OnCancel; the keyboard reports
	/// through Type, Done and Cancel. The field listening is dropped whenever the keyboard is
	/// done, cancelled, hidden or switched to another field, so a later field's text never
	/// reaches an earlier one. OnPostDone stays until ClearOnPostDone.
	/// </summary>
	public class TextInputManager : Manager<TextInputManager>
	{
		public event StringEventHandler OnDone;
		public event StringEventHandler OnUpdate;
		public event GenericEventHandler OnCancel;
		public event GenericEventHandler OnPostDone;

		private bool active;
		private string text = string.Empty;
		private int maxCharacters;

		public bool keyboardIsActive
		{
			get { return active; }
		}

		/// <summary>
		/// Opens the keyboard on text; maxCharacters 0 sets no limit. The keyboard type and secure
		/// entry are the device keyboard's concern.
		/// </summary>
		public void Show(string text, int maxCharacters, TouchScreenKeyboardType keyboardType, bool secure)
		{
			this.maxCharacters = maxCharacters;
			this.text = Limit(text);
			active = true;
		}

		/// <summary>
		/// The keyboard's text changed.
		/// </summary>
		public void Type(string text)
		{
			if (!active)
			{
				return;
			}

			this.text = Limit(text);
			if (OnUpdate != null)
			{
				OnUpdate(this, this.text);
			}
		}

		/// <summary>
		/// The keyboard was closed with its done key: the field gets the text, then the post-done
		/// listeners run (they may open the next field).
		/// </summary>
		public void Done()
		{
			if (!active)
			{
				return;
			}

			active = false;
			EndField(true);

			if (OnPostDone != null)
			{
				OnPostDone();
			}
		}

		/// <summary>
		/// The keyboard was closed without validating: the field gets back its last text.
		/// </summary>
		public void Cancel()
		{
			if (!active)
			{
				return;
			}

			active = false;
			EndField(false);
		}

		public void Hide()
		{
			Cancel();
		}

		/// <summary>
		/// Another field takes the open keyboard: the field being left keeps what was typed in it.
		/// </summary>
		public void SwitchField()
		{
			EndField(true);
		}

		public void ClearOnPostDone()
		{
			OnPostDone = null;
		}

		private void EndField(bool done)
		{
			StringEventHandler onDone = OnDone;
			GenericEventHandler onCancel = OnCancel;
			OnDone = null;
			OnUpdate = null;
			OnCancel = null;

			if (done && onDone != null)
			{
				onDone(this, text);
			}
			else if (!done && onCancel != null)
			{
				onCancel();
			}
		}

		private string Limit(string value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			return maxCharacters > 0 && value.Length > maxCharacters ? value.Substring(0, maxCharacters) : value;
		}
	}
}
