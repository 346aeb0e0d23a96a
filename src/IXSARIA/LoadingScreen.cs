using System;
using System.Collections;
using Framework.UI;

namespace IXSARIA
{
	/// <summary>
	/// The loading view, and the game's way into LoadingScreenManager's transitions with this view
	/// as the loading screen: it shows on the Modal layer over the change and closes once the
	/// target view has loaded.
	/// </summary>
	public class LoadingScreen : View
	{
		/// <summary>
		/// Shows the loading view, then screenToGo on layer with its info, runs both views' Load
		/// and closes the loading view. Every caller passes false for the last argument, which no
		/// transition reads.
		/// </summary>
		public static void TransitionTo(Type screenToGo, ViewLayers layer, IViewInfo screenToGoViewInfo = null, bool unused = false)
		{
			LoadingScreenManager.TransitionTo(typeof(LoadingScreen), screenToGo, layer, null, screenToGoViewInfo);
		}

		/// <summary>
		/// As TransitionTo(Type, ...), loading the scene first while the loading view is up.
		/// </summary>
		public static void TransitionTo(string scene, Type screenToGo, ViewLayers layer, IViewInfo screenToGoViewInfo = null, bool unused = false)
		{
			LoadingScreenManager.TransitionTo(scene, typeof(LoadingScreen), screenToGo, layer, null, screenToGoViewInfo);
		}

		/// <summary>
		/// Shows the loading view while coroutine runs; the loading view closes when it ends.
		/// </summary>
		public static void ManualTransition(IEnumerator coroutine)
		{
			LoadingScreenManager.CoroutineTransition(typeof(LoadingScreen), coroutine);
		}
	}
}
