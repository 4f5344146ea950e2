// Stands in for the Unity engine: UnityEngine.TextureFormat, the pixel format of a texture.
namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}
}
