// Stands in for the Unity engine: UnityEngine.GUIStyleState, how a GUIStyle looks in one state.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}
}
