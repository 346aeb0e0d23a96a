using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// The config text shipped with the game (key=value lines, see AppConfig).
	/// </summary>
	public class AppConfigAsset : ScriptableObject
	{
		public string text;
	}
}
