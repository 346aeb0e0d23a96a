using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
	/// <summary>
	/// The hero power gauge of the HUD: the fill follows the bar's eased percentage. The power
	/// button is left to the HUD (UsePower refuses while the gauge is not full; the tutorial HUD
	/// turns it on at its step).
	/// </summary>
	[RequireComponent(typeof(Animator))]
	public class PowerProgressBar : ProgressBar
	{
		[SerializeField]
		private Image fillImage = null;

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
		}
	}
}
