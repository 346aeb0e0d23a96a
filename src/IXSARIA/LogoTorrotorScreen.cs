using System.Collections;
using Framework.UI;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// The studio logo on the Main layer: it stays up for its duration, then the chapter selection
	/// replaces it.
	/// </summary>
	public class LogoTorrotorScreen : View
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
		}
	}
}
