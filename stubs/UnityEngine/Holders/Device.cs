// Stand-in for UnityEngine.Screen, SystemInfo, QualitySettings and Handheld (Unity engine).
// Screen is 1280x720 unless the host sets another size with Screen.SetResolution. SystemInfo gives this machine's
// values where .NET has them (processor count, memory), else fixed plain values. QualitySettings holds what is set.
// Handheld.PlayFullScreenMovie logs its arguments and returns at once. HolderState (not a Unity name) is the host hook
// that puts these static values and GUI/Gizmos colours back to their defaults.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}

		/// <summary>Host use (EngineLoop.Reset): back to 1280x720, landscape.</summary>
		internal static void ResetState()
		{
			width = 1280;
			height = 720;
			orientation = ScreenOrientation.LandscapeLeft;
		}
	}

	public static class SystemInfo
	{
		private static int frequency = -1;

		public static string deviceModel { get { return "Linux"; } }

		public static int processorCount { get { return Environment.ProcessorCount; } }

		/// <summary>MHz, from /proc/cpuinfo when it gives one, else 0.</summary>
		public static int processorFrequency
		{
			get
			{
				if (frequency < 0)
					frequency = ReadFrequency();
				return frequency;
			}
		}

		/// <summary>MB of memory available to the process.</summary>
		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		private static int ReadFrequency()
		{
			try
			{
				foreach (string line in File.ReadLines("/proc/cpuinfo"))
				{
					if (!line.StartsWith("cpu MHz"))
						continue;
					int colon = line.IndexOf(':');
					double mhz;
					if (colon > 0 && double.TryParse(line.Substring(colon + 1).Trim(), System.Globalization.NumberStyles.Float,
						System.Globalization.CultureInfo.InvariantCulture, out mhz))
						return (int)mhz;
				}
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
			return 0;
		}
	}

	public static class QualitySettings
	{
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
		public static int antiAliasing { get; set; }
		public static int masterTextureLimit { get; set; }
		public static int pixelLightCount { get; set; } = 4;
		public static int shadowCascades { get; set; } = 1;
		public static float shadowDistance { get; set; } = 150f;
		public static float shadowNearPlaneOffset { get; set; } = 3f;
		public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
		public static int vSyncCount { get; set; } = 1;

		/// <summary>Host use (EngineLoop.Reset): back to the defaults.</summary>
		internal static void ResetState()
		{
			anisotropicFiltering = AnisotropicFiltering.Enable;
			antiAliasing = 0;
			masterTextureLimit = 0;
			pixelLightCount = 4;
			shadowCascades = 1;
			shadowDistance = 150f;
			shadowNearPlaneOffset = 3f;
			shadowProjection = ShadowProjection.StableFit;
			vSyncCount = 1;
		}
	}

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode,
			FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie(" + path + ", " + bgColor + ", " + controlMode + ", " + scalingMode + ")");
			return true;
		}
	}
}

namespace UnityEngine
{
	/// <summary>Host use: EngineLoop.Reset calls Reset to put the holders' static values back to their defaults.</summary>
	internal static class HolderState
	{
		internal static void Reset()
		{
			Screen.ResetState();
			QualitySettings.ResetState();
			GUI.color = new Color(1f, 1f, 1f, 1f);
			GUI.enabled = true;
			Gizmos.color = new Color(1f, 1f, 1f, 1f);
			Gizmos.matrix = Matrix4x4.identity;
		}
	}
}
