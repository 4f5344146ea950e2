// Stands in for the Unity engine: UnityEngine.BoxCollider, a box collider: centre and size kept.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// Scaled and moved with its object (turning left out).
		public override Bounds bounds {
			get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
		}
	}
}
