/*
 * Keeps the object's X/Z inside a fixed quadrilateral. Awake turns each edge of points_ into an
 * inward unit normal plus offset. Each frame, Update picks the edge the position lies farthest
 * outside, with signed distance under 0.01, and projects the position onto that edge's line. Only
 * one edge is corrected per frame.
 */
using UnityEngine;

public class MainMenuCameraConstrain : MonoBehaviour
{
	// X - Z
	static readonly Vector2[] points_ = new Vector2[]{
		new Vector2(   0,  -86.5f ),
		new Vector2( 210,     40 ),
		new Vector2(   0,     155 ),
		new Vector2(-210,     40 ),
	};

	const float Delta = 0.01f;
	Vector3[] lines_;

	void Awake()
	{
		lines_ = new Vector3[points_.Length];
		Vector2 line0;
		Vector2 line1;
		for( int i=0; i<lines_.Length; ++i )
		{
			line0 = points_[i];
			line1 = i == ( lines_.Length-1 ) ? points_[0] : points_[i+1];
			lines_[i] = calcPlane( line0, line1 );
		}
	}

	void Update()
	{
		Vector3 pos = transform.position;

		float dis;
		float mindis = float.MaxValue;
		int indx = -1;
		// 距離が近い線分の中で近いものを取得
		for( int i=0; i<lines_.Length; ++i )
		{
			dis = calcDistance( pos.x, pos.z, lines_[i] );
			if( dis < Delta && dis < mindis )
			{
				mindis = dis;
				indx = i;
			}
		}
		// 求めた線分と座標から一番近い点を求めその座標から補正後の座標を求める
		if( indx >= 0 )
		{
			calcNearestPoint( ref pos, mindis, pos.x, pos.z, lines_[indx] );
			transform.position = pos;
		}
	}

	// 2点から平面を求める
	Vector3 calcPlane( Vector2 p0, Vector2 p1 )
	{
		Vector2 line  = ( p1 - p0 ).normalized;
		Vector2 plane = new Vector2( -line.y, line.x ); // 法線ベクトル
		float d = plane.x * p0.x + plane.y * p0.y;
		return new Vector3( plane.x, plane.y, d );
	}

	// 座標と平面から距離を求める
	float calcDistance( float x, float z, Vector3 line )
	{
		// Signed distance to the edge line; for this point order it is positive inside.
		// calcNearestPoint subtracts normal × distance, so a negative value pushes the point
		// inward.
		return ( x * line.x ) + ( z * line.y ) - line.z;
	}

	// 距離と座標と平面から求めた点に一番近い座標を求める
	void calcNearestPoint( ref Vector3 v, float d, float x, float z, Vector3 line )
	{
		v.x = ( x - line.x * d );
		v.z = ( z - line.y * d );
	}
}
