using UnityEngine;

namespace Framework.UI
{
	/// <summary>
	/// A view prefab whose instances UIManager.PreloadView put in the pool, with the alpha its
	/// CanvasGroup had before it was hidden for pooling.
	/// </summary>
	public class PreloadedViewInfo
	{
		public GameObject viewPrefab;
		public float initialAlpha;

		public PreloadedViewInfo(GameObject viewPrefab, float initialAlpha)
		{
			this.viewPrefab = viewPrefab;
			this.initialAlpha = initialAlpha;
		}
	}
}
