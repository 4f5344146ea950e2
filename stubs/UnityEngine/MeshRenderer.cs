// Stands in for the Unity engine: UnityEngine.MeshRenderer, a mesh renderer that draws nothing.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
