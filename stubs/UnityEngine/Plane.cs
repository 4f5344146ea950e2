// Stands in for the Unity engine: UnityEngine.Plane, an endless flat plane by its normal and distance from the origin.
namespace UnityEngine
{
	public struct Plane
	{
		Vector3 mNormal;
		float mDistance;

		public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint)
		{
			mNormal = inNormal.normalized;
			mDistance = -Vector3.Dot(mNormal, inPoint);
		}

		// enter: how far along the ray it meets the plane (0 when parallel); true when that is ahead of its origin.
		public bool Raycast(Ray ray, out float enter)
		{
			float along = Vector3.Dot(ray.direction, mNormal);
			float toPlane = -Vector3.Dot(ray.origin, mNormal) - mDistance;
			if (Mathf.Abs(along) < 1E-06f) {
				enter = 0f;
				return false;
			}
			enter = toPlane / along;
			return enter > 0f;
		}
	}
}
