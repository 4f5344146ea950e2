// Stands in for the Unity engine: UnityEngine.Physics. No physics world runs here; a ray strikes the nearest
// enabled collider of an active object in the mask's layers, each collider taken as its world box (bounds).
namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			float nearest = maxDistance;
			foreach (GameObject go in Engine.sObjects) {
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) {
					continue;
				}
				foreach (Component c in go.mComponents) {
					Collider collider = c as Collider;
					float distance;
					if (collider != null && !c.mDestroyed && collider.enabled && Strikes(collider.bounds, origin, direction, out distance) && distance <= nearest) {
						nearest = distance;
						hitInfo.collider = collider;
						hitInfo.point = origin + direction * distance;
					}
				}
			}
			return hitInfo.collider != null;
		}

		// Where the ray enters the box (the slabs' test), if it does.
		static bool Strikes(Bounds box, Vector3 origin, Vector3 direction, out float distance)
		{
			float enter = 0f, leave = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++) {
				float min = box.center[axis] - box.size[axis] * 0.5f, max = box.center[axis] + box.size[axis] * 0.5f;
				if (Mathf.Abs(direction[axis]) < 1e-6f) {
					if (origin[axis] < min || origin[axis] > max) {
						distance = 0f;
						return false;
					}
					continue;
				}
				float t0 = (min - origin[axis]) / direction[axis], t1 = (max - origin[axis]) / direction[axis];
				enter = Mathf.Max(enter, Mathf.Min(t0, t1));
				leave = Mathf.Min(leave, Mathf.Max(t0, t1));
			}
			distance = enter;
			return enter <= leave;
		}
	}
}
