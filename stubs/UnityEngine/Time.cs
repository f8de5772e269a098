// Unity engine stand-in: UnityEngine.Time, the clock of the frame loop; it advances by PlayerLoop.FrameDelta each frame (realtimeSinceStartup too, so runs repeat exactly).
namespace UnityEngine
{
	public static class Time
	{
		static float s_TimeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Unity gives the time at which the last fixed step ran. Here fixedTime always equals
		/// time.
		/// </summary>
		public static float fixedTime { get { return time; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		/// <summary>
		/// Unity smooths deltaTime over several frames. Here smoothDeltaTime is simply the last
		/// deltaTime.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float delta)
		{
			frameCount++;
			unscaledDeltaTime = delta;
			unscaledTime += delta;
			realtimeSinceStartup += delta;
			deltaTime = delta * s_TimeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}

		internal static void LevelLoaded() { timeSinceLevelLoad = 0f; }

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0f;
			frameCount = 0;
			s_TimeScale = 1f;
		}
	}
}
