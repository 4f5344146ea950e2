// Stands in for the Unity engine: UnityEngine.MeshCollider, a mesh collider: its mesh kept.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		// The mesh's box, scaled and moved with its object (turning left out).
		public override Bounds bounds {
			get { return sharedMesh == null ? base.bounds : new Bounds(transform.TransformPoint(sharedMesh.bounds.center), Vector3.Scale(sharedMesh.bounds.size, transform.lossyScale)); }
		}
	}
}
