// Stand-in for UnityEngine.Time (Unity engine): frame timing driven by EngineLoop.Frame(dt). deltaTime is
// dt * timeScale (fixedDeltaTime inside FixedUpdate); realtimeSinceStartup is the sum of the unscaled steps, so runs
// are repeatable.
namespace UnityEngine
{
	public static class Time
	{
		private static float s_DeltaTime;
		private static float s_UnscaledDeltaTime;
		private static float s_Time;
		private static float s_Realtime;
		private static float s_TimeScale = 1f;
		private static int s_FrameCount;
		internal static bool s_InFixedStep;

		public static float deltaTime => s_InFixedStep ? fixedDeltaTime : s_DeltaTime;

		public static float unscaledDeltaTime => s_UnscaledDeltaTime;

		public static float time => s_Time;

		public static float fixedDeltaTime => 0.02f;

		public static int frameCount => s_FrameCount;

		public static float realtimeSinceStartup => s_Realtime;

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void BeginFrame(float dt)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = dt;
			s_DeltaTime = dt * s_TimeScale;
			s_Time += s_DeltaTime;
			s_Realtime += dt;
		}

		internal static void Reset()
		{
			s_DeltaTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_Time = 0f;
			s_Realtime = 0f;
			s_TimeScale = 1f;
			s_FrameCount = 0;
			s_InFixedStep = false;
		}
	}
}
