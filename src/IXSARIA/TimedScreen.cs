using System.Collections;
using Framework.UI;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// A screen that stays up for its duration, then sends the game on to the chapter selection
	/// (SplashScreen, LogoTorrotorScreen).
	/// </summary>
	public abstract class TimedScreen : View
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
			Leave();
		}

		/// <summary>
		/// Runs once the transition has started. A screen on the Main layer is replaced by the
		/// chapter selection, so by default there is nothing to do.
		/// </summary>
		protected virtual void Leave()
		{
		}
	}
}
