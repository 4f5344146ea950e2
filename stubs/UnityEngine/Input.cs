// Stands in for the Unity engine: UnityEngine.Input, touches, mouse and keys. There is no device: the state
// below is what the player sets (nothing is pressed or touched unless it does).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly List<Touch> sTouches = new List<Touch>();
		internal static Vector3 sMousePosition;
		internal static readonly bool[] sMouseHeld = new bool[3];
		internal static readonly bool[] sMouseDown = new bool[3];
		internal static readonly bool[] sMouseUp = new bool[3];
		internal static readonly HashSet<KeyCode> sKeysHeld = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> sKeysUp = new HashSet<KeyCode>();
		static readonly Gyroscope sGyro = new Gyroscope();
		static readonly Compass sCompass = new Compass();

		public static bool multiTouchEnabled = true;

		public static int touchCount {
			get { return sTouches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return sTouches[index];
		}

		public static Vector3 mousePosition {
			get { return sMousePosition; }
		}

		public static bool GetMouseButton(int button)
		{
			return sMouseHeld[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return sMouseDown[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return sMouseUp[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return sKeysHeld.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return sKeysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return sKeysUp.Contains(key);
		}

		// No axis device: the wheel and sticks rest at 0.
		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		public static Gyroscope gyro {
			get { return sGyro; }
		}

		public static Compass compass {
			get { return sCompass; }
		}
	}
}
