// Stands in for the Unity engine: UnityEngine.Screen, the device's screen (a size the player may set).
namespace UnityEngine
{
	public static class Screen
	{
		internal static int sWidth = 960;
		internal static int sHeight = 640;

		public static int width {
			get { return sWidth; }
		}

		public static int height {
			get { return sHeight; }
		}

		public static int sleepTimeout = SleepTimeout.SystemSetting;

		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}
}
