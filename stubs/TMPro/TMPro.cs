// Stand-in for TextMesh Pro (the TMPro package): TMP_Text/TextMeshProUGUI as text holders, TMP_Dropdown (options,
// value with onValueChanged), the link lookup types (no text is laid out, so no point ever hits a link:
// FindIntersectingLink returns -1 and textInfo.linkInfo stays empty) and the char[].ArrayToString extension.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	public struct TMP_LinkInfo
	{
		public char[] linkID;
	}

	public class TMP_TextInfo
	{
		public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = string.Empty;
		[NonSerialized] private TMP_TextInfo m_textInfo;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public TMP_TextInfo textInfo
		{
			get
			{
				if (m_textInfo == null)
					m_textInfo = new TMP_TextInfo();
				return m_textInfo;
			}
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
		protected TextMeshProUGUI()
		{
		}
	}

	public static class TMP_TextUtilities
	{
		/// <summary>Index into text.textInfo.linkInfo of the link under the point, -1 when none (always, here).</summary>
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera) => -1;
	}

	public class TMP_Dropdown : Selectable
	{
		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		[SerializeField] private List<string> m_Options = new List<string>();
		[SerializeField] private int m_Value;
		[SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

		protected TMP_Dropdown()
		{
		}

		public DropdownEvent onValueChanged => m_OnValueChanged;

		/// <summary>The selected option's index, kept within the options; a change raises onValueChanged.</summary>
		public int value
		{
			get { return m_Value; }
			set
			{
				int index = Mathf.Clamp(value, 0, Mathf.Max(0, m_Options.Count - 1));
				if (index == m_Value)
					return;
				m_Value = index;
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		public void AddOptions(List<string> options) => m_Options.AddRange(options);

		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
		}
	}

	public static class TMPro_ExtensionMethods
	{
		public static string ArrayToString(this char[] chars)
		{
			int end = Array.IndexOf(chars, '\0');
			return end < 0 ? new string(chars) : new string(chars, 0, end);
		}
	}
}
