using UnityEngine;

namespace Framework
{
	/// <summary>
	/// Hands things over to the device outside the game.
	/// </summary>
	public class ExternalUtil
	{
		private static ExternalUtil instance;

		public static ExternalUtil Instance
		{
			get
			{
				if (instance == null)
					instance = new ExternalUtil();
				return instance;
			}
		}

		/// <summary>
		/// Opens the address in the device's browser.
		/// </summary>
		public void OpenUrl(string url)
		{
			Application.OpenURL(url);
		}
	}
}
