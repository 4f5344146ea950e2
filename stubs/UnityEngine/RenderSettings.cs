// Stands in for the Unity engine: UnityEngine.RenderSettings, the scene's lighting settings: kept, nothing is lit.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
