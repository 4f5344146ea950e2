// Stands in for the Unity engine: UnityEngine.MeshCollider, a mesh collider: its mesh kept.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}
}
