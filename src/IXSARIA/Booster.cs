using Framework;
using Framework.Audio;
using Framework.UI;
using TMPro;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// Booster toggle of the team screen, on a UToggleButton: each toggle reports the booster and
	/// its sound through OnBoosterSelected, and the count the inventory holds is shown beside it.
	/// </summary>
	[RequireComponent(typeof(UToggleButton))]
	public class Booster : MonoBehaviour
	{
		public delegate void BoosterSelectedHandler(bool isSelected, BoostersType type, AudioTag audio);
		public static event BoosterSelectedHandler OnBoosterSelected;

		[SerializeField]
		private BoostersType type;
		[SerializeField]
		private AudioTag audioOnSelect = AudioTag.SFX_BTN_SECONDARY;
		[SerializeField]
		private TextMeshProUGUI countText = null;

		private UToggleButton toggle;

		public void Awake()
		{
			toggle = GetComponent<UToggleButton>();
			toggle.toggleEvent.AddListener(OnToggled);
		}

		public void Start()
		{
			if (countText != null)
			{
				countText.text = Manager<BoosterInventoryManager>.Instance.GetTotalBoosterType(type).ToString();
			}
		}

		private void OnToggled(bool isSelected)
		{
			if (OnBoosterSelected != null)
			{
				OnBoosterSelected(isSelected, type, audioOnSelect);
			}
		}
	}
}
