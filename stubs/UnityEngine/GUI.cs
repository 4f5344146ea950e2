// Stands in for the Unity engine: UnityEngine.GUI, the immediate-mode GUI of OnGUI: the tint is kept, nothing is drawn.
// The buttons that the last frame's OnGUI drew are kept with the script that drew them (the player lists them at its
// object's path); one that the player presses returns true the next time it is drawn.
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = Color.white;

		internal static readonly List<KeyValuePair<MonoBehaviour, string>> sButtons = new List<KeyValuePair<MonoBehaviour, string>>();
		internal static KeyValuePair<MonoBehaviour, string> sPressed;
		static int sFrame = -1;

		public static void Label(Rect position, string text)
		{
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}

		public static void Box(Rect position, Texture image, GUIStyle style)
		{
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true)
		{
		}

		public static bool Button(Rect position, string text)
		{
			if (sFrame != Time.frameCount) {
				sFrame = Time.frameCount;
				sButtons.Clear();
			}
			// the script whose OnGUI draws it (the first of its type)
			MonoBehaviour owner = null;
			foreach (StackFrame frame in new StackTrace().GetFrames()) {
				if (frame.GetMethod() != null && frame.GetMethod().Name == "OnGUI") {
					owner = Object.FindObjectOfType(frame.GetMethod().DeclaringType) as MonoBehaviour;
					break;
				}
			}
			sButtons.Add(new KeyValuePair<MonoBehaviour, string>(owner, text));
			if (owner == null || sPressed.Key != owner || sPressed.Value != text) {
				return false;
			}
			sPressed = default(KeyValuePair<MonoBehaviour, string>);
			return true;
		}

		public static bool RepeatButton(Rect position, string text)
		{
			return false;
		}

		public static void BeginGroup(Rect position)
		{
		}

		public static void EndGroup()
		{
		}
	}
}
