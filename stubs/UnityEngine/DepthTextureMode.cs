// Stands in for the Unity engine: UnityEngine.DepthTextureMode, which depth textures a camera makes.
namespace UnityEngine
{
	public enum DepthTextureMode
	{
		Depth = 1
	}
}
