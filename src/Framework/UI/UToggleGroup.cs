using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Framework.UI
{
	/// <summary>
	/// Keeps at most one of its UToggles on: a toggle that turns on turns the others off. With
	/// allowSwitchOff false, the last toggle on cannot be turned off.
	/// </summary>
	public class UToggleGroup : UIBehaviour
	{
		[SerializeField]
		private bool m_AllowSwitchOff = false;

		public bool allowSwitchOff
		{
			get { return m_AllowSwitchOff; }
			set { m_AllowSwitchOff = value; }
		}

		private List<UToggle> toggles = new List<UToggle>();

		public void RegisterToggle(UToggle toggle)
		{
			if (!toggles.Contains(toggle))
			{
				toggles.Add(toggle);
			}
		}

		public void UnregisterToggle(UToggle toggle)
		{
			toggles.Remove(toggle);
		}

		public void NotifyToggleOn(UToggle toggle)
		{
			for (int i = 0; i < toggles.Count; i++)
			{
				if (toggles[i] != toggle)
				{
					toggles[i].isOn = false;
				}
			}
		}

		public bool AnyTogglesOn()
		{
			for (int i = 0; i < toggles.Count; i++)
			{
				if (toggles[i].isOn)
				{
					return true;
				}
			}
			return false;
		}
	}
}
