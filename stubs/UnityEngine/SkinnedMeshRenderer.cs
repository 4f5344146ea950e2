// Stands in for the Unity engine: UnityEngine.SkinnedMeshRenderer, a skinned mesh renderer: its mesh kept, nothing drawn.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}
}
