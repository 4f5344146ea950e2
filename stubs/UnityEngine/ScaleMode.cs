// Stands in for the Unity engine: UnityEngine.ScaleMode, how GUI.DrawTexture fits a texture in its rectangle.
namespace UnityEngine
{
	public enum ScaleMode
	{
		StretchToFill = 0,
		ScaleToFit = 2
	}
}
