// Stands in for the EZ GUI plug-in: Rect3D, a rectangle in 3D space given by three corners (used for clipping).
using UnityEngine;

public struct Rect3D
{
	Vector3 mTopLeft;
	Vector3 mTopRight;
	Vector3 mBottomLeft;

	public Rect3D(Vector3 topLeft, Vector3 topRight, Vector3 bottomLeft)
	{
		mTopLeft = topLeft;
		mTopRight = topRight;
		mBottomLeft = bottomLeft;
	}

	// The rectangle moved by a matrix (e.g. from local to world space).
	public static Rect3D MultFast(Rect3D rect, Matrix4x4 matrix)
	{
		return new Rect3D(matrix.MultiplyPoint(rect.mTopLeft), matrix.MultiplyPoint(rect.mTopRight), matrix.MultiplyPoint(rect.mBottomLeft));
	}

	// The rectangle on the XY plane.
	public Rect GetRect()
	{
		return Rect.MinMaxRect(Mathf.Min(mTopLeft.x, mTopRight.x), Mathf.Min(mTopLeft.y, mBottomLeft.y),
			Mathf.Max(mTopLeft.x, mTopRight.x), Mathf.Max(mTopLeft.y, mBottomLeft.y));
	}
}
