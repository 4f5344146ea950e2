/*
 * Small helpers for transforms. Position3 holds a position as three floats, set in one call and
 * handed to the engine as a Vector3 (RaceModeCtrl.courseMapUpdate passes the horse's mirrored
 * race position to the course map arrow this way).
 */
using UnityEngine;

public class TransformUtil
{
	public class Position3
	{
		public float x;
		public float y;
		public float z;

		public void set(float x_, float y_, float z_)
		{
			x = x_;
			y = y_;
			z = z_;
		}

		public Vector3 toBasicVector3()
		{
			return new Vector3(x, y, z);
		}
	}
}
