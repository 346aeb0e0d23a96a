using System.Collections;
using Framework.UI;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// First screen after boot, on the Modal layer: it stays up for its duration, then the game
	/// goes on to the chapter selection and the splash closes.
	/// </summary>
	public class SplashScreen : View
	{
		[SerializeField]
		private float duration = 2f;

		public override void Start()
		{
			base.Start();
			StartCoroutine(ShowMenu());
		}

		private IEnumerator ShowMenu()
		{
			yield return new WaitForSeconds(duration);

			LoadingScreen.TransitionTo(typeof(ChapterSelectionScreen), ViewLayers.Main);
			UIManager.CloseView(this);
		}
	}
}
