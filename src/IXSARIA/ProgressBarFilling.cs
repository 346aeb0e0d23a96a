using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
	/// <summary>
	/// Bar whose filler image shows percent (0 to 1).
	/// </summary>
	public class ProgressBarFilling : MonoBehaviour
	{
		public Image FillerImage;

		public float percent
		{
			get { return FillerImage.fillAmount; }
			set { FillerImage.fillAmount = Mathf.Clamp01(value); }
		}
	}
}
