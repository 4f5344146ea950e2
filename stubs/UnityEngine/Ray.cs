// Stands in for the Unity engine: UnityEngine.Ray, a half-line from an origin along a unit direction.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		Vector3 direction_;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; direction_ = direction.normalized; }

		public Vector3 direction { get { return direction_; } set { direction_ = value.normalized; } }
	}
}
