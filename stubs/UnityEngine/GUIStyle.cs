// Stands in for the Unity engine: UnityEngine.GUIStyle, how immediate-mode GUI draws a control; a name stands for a style of the skin.
namespace UnityEngine
{
	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();

		public static implicit operator GUIStyle(string str)
		{
			GUIStyle style = new GUIStyle();
			style.name = str;
			return style;
		}
	}
}
