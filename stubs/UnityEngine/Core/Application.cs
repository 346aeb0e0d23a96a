// Stand-in for UnityEngine.Application (Unity engine): the player's platform facts. persistentDataPath is the folder
// named by the environment variable PERSISTENT_DATA_PATH (read each time), else "save" under the current folder; it
// is created on demand. Quit asks the host to stop (EngineLoop.QuitRequested) after OnApplicationQuit is sent.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Directory.GetCurrentDirectory(), "save");
				path = Path.GetFullPath(path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

		public static bool isPlaying => true;

		public static bool isEditor => false;

		public static NetworkReachability internetReachability => EngineLoop.InternetReachability;

		public static SystemLanguage systemLanguage => EngineLoop.SystemLanguage;

		public static void Quit() => EngineLoop.Quit();

		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}
}
