// Stands in for the Unity engine: UnityEngine.RaycastHit, what a ray struck.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
