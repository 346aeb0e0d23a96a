/*
 * Maps a RuntimePlatform to its asset bundle folder name. The editor and player of Windows and OSX
 * share one name, and any platform not listed falls back to its enum name, so LinuxEditor gives
 * "LinuxEditor", not "Linux".
 */
using UnityEngine;

namespace Torrotor.Framework.AssetBundle
{
	/// <summary>
	/// Folder name of a platform on the asset bundle server.
	/// </summary>
	public static class PlatformNameUtil
	{
		public static string GetPlatformForAssetBundles(RuntimePlatform platform)
		{
			switch (platform)
			{
				case RuntimePlatform.Android:
					return "Android";
				case RuntimePlatform.IPhonePlayer:
					return "iOS";
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.WindowsEditor:
					return "Windows";
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.OSXEditor:
					return "OSX";
				case RuntimePlatform.LinuxPlayer:
					return "Linux";
				default:
					return platform.ToString();
			}
		}
	}
}
