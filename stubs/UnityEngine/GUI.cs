// Stands in for the Unity engine: UnityEngine.GUI, the immediate-mode GUI of OnGUI: the tint is kept, nothing is drawn,
// and no GUI control is ever pressed (the player presses buttons of the game's own UI instead).
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = Color.white;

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
			return false;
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
