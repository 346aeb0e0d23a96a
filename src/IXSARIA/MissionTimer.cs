using Framework;
using TMPro;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// Countdown of a timed mission, shown as minutes and seconds; it runs between StartTimer and
	/// StopTimer and raises OnTimeOut once when it reaches zero.
	/// </summary>
	public class MissionTimer : MonoBehaviour
	{
		public event GenericEventHandler OnTimeOut;

		[SerializeField]
		private TextMeshProUGUI timerText = null;

		private float remainingTime;
		private bool isRunning;

		public void InitTimer(float time)
		{
			remainingTime = time;
			isRunning = false;
			Display();
		}

		public void StartTimer()
		{
			isRunning = remainingTime > 0f;
		}

		public void StopTimer()
		{
			isRunning = false;
		}

		private void Update()
		{
			if (!isRunning)
			{
				return;
			}

			remainingTime = Mathf.Max(0f, remainingTime - Time.deltaTime);
			Display();

			if (remainingTime <= 0f)
			{
				isRunning = false;
				if (OnTimeOut != null)
				{
					OnTimeOut();
				}
			}
		}

		/// <summary>
		/// Whole seconds rounded up, e.g. 65.2 s shows "01:06".
		/// </summary>
		private void Display()
		{
			if (timerText == null)
			{
				return;
			}

			int seconds = Mathf.CeilToInt(remainingTime);
			timerText.text = string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
		}
	}
}
