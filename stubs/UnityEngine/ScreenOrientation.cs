// Stands in for the Unity engine: UnityEngine.ScreenOrientation.
namespace UnityEngine
{
	public enum ScreenOrientation
	{
		LandscapeLeft = 3
	}
}
