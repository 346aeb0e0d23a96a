using Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
	/// <summary>
	/// The hero power gauge of the HUD: the fill follows the bar's eased percentage, and the power
	/// button is usable only while the gauge is full.
	/// </summary>
	[RequireComponent(typeof(Animator))]
	public class PowerProgressBar : ProgressBar
	{
		[SerializeField]
		private Image fillImage = null;
		[SerializeField]
		private UButton powerButton = null;

		public void Awake()
		{
			OnPercentageChanged += PercentageChanged;
			PercentageChanged(this, 0f);
		}

		private void PercentageChanged(object sender, float value)
		{
			if (fillImage != null)
			{
				fillImage.fillAmount = value;
			}
			if (powerButton != null)
			{
				powerButton.interactable = value >= 1f;
			}
		}
	}
}
