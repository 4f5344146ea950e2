// Stands in for the Unity engine: UnityEngine.Time, the frame clock that the player loop advances.
namespace UnityEngine
{
	public static class Time
	{
		static float sTime;
		static float sDeltaTime;
		static float sUnscaledDeltaTime;
		static float sRealtime;
		static float sLevelTime;
		static int sFrameCount;

		public static float timeScale = 1f;

		public static float time {
			get { return sTime; }
		}

		public static float deltaTime {
			get { return sDeltaTime; }
		}

		public static float unscaledDeltaTime {
			get { return sUnscaledDeltaTime; }
		}

		public static float realtimeSinceStartup {
			get { return sRealtime; }
		}

		public static float timeSinceLevelLoad {
			get { return sLevelTime; }
		}

		public static int frameCount {
			get { return sFrameCount; }
		}

		internal static void Advance(float unscaled)
		{
			sFrameCount++;
			sUnscaledDeltaTime = unscaled;
			sDeltaTime = unscaled * timeScale;
			sTime += sDeltaTime;
			sLevelTime += sDeltaTime;
			// realtimeSinceStartup moves only by the player's unscaled frame steps here, while
			// Unity reads the real clock.
			sRealtime += unscaled;
		}

		internal static void LevelLoaded()
		{
			sLevelTime = 0f;
		}
	}
}
