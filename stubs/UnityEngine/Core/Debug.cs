// Stand-in for UnityEngine.Debug (Unity engine): the log goes to standard output; errors are prefixed "Error: ".
// Drawing helpers are no-ops.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(Format(message));

		public static void LogError(object message) => Console.WriteLine("Error: " + Format(message));

		public static void LogException(Exception exception)
		{
			if (exception == null)
				return;
			Console.WriteLine("Error: " + exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}

		private static string Format(object message) => message == null ? "Null" : message.ToString();
	}
}
