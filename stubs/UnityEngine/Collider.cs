// Stands in for the Unity engine: UnityEngine.Collider, the base of colliders: enabled flag and bounds kept; no physics runs.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		// The world box of the collider; a plain collider is a point at its object.
		public virtual Bounds bounds {
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}
}
