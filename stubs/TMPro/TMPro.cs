// Stand-in for TextMesh Pro (the TMPro package): TMP_Text/TextMeshProUGUI as text holders, TMP_Dropdown (options,
// value with onValueChanged), the links of a text (textInfo.linkInfo, read from its <link="id"> tags) and their
// lookup (no glyphs are laid out: a point on the text's rect is on its first link) and char[].ArrayToString.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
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
		private static readonly Regex s_Link = new Regex("<link=(?:\"([^\"]*)\"|([^>]*))>");

		public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];

		internal TMP_TextInfo(string text)
		{
			MatchCollection links = s_Link.Matches(text ?? string.Empty);
			linkInfo = new TMP_LinkInfo[links.Count];
			for (int i = 0; i < links.Count; i++)
				linkInfo[i].linkID = (links[i].Groups[1].Success ? links[i].Groups[1].Value : links[i].Groups[2].Value).ToCharArray();
		}
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = string.Empty;
		[NonSerialized] private TMP_TextInfo m_textInfo;
		[NonSerialized] private string m_textInfoOf;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public TMP_TextInfo textInfo
		{
			get
			{
				if (m_textInfo == null || m_textInfoOf != m_text)
				{
					m_textInfo = new TMP_TextInfo(m_text);
					m_textInfoOf = m_text;
				}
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
		/// <summary>
		/// Index into text.textInfo.linkInfo of the link under the point, -1 when none. No glyphs are laid out: a point
		/// on the text's rect (around its position) is on its first link.
		/// </summary>
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
		{
			Vector3 local = position - text.transform.position;
			if (text.textInfo.linkInfo.Length == 0 || !text.rectTransform.rect.Contains(new Vector2(local.x, local.y)))
				return -1;
			return 0;
		}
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
