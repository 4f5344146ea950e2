/*
 * Moves a heart effect along points_ in three timed phases and then destroys it: a short lerp from
 * points_[0] to points_[1], a drift by dir_ each frame, then a cubic curve. points_ must hold at
 * least five entries before Start runs.
 */
using UnityEngine;

public class GrowHeartEffect : MonoBehaviour
{
	public const float ZOffset    = -1.2f;
	public const int   NumPoints  = 5;
	public const float EmitTime   = 32.0f / 1000.0f;
	private const float InvEimitTime = 1.0f/EmitTime;
	public const float AnimTime   = 0.8f;
	private const float InvAnimTime = 1.0f/AnimTime;

	private enum State : int
	{
		Emit,
		Wait,
		Proc,
	}

	public Vector3[]	points_;
	public Vector3		dir_;
	public float		t_;

	private State		state_;

	private Vector3 eval(float t)
	{
		// 制御点は4つ：先頭の点は描画されない (2d-korewaから流れてきた謎の仕様)
		float t2 = t*t;
		float t3 = t2*t;
		// Cubic Hermite form: the curve starts at points_[1] with tangent points_[2] and ends at
		// points_[3] with tangent points_[4]. At t = 1 the terms reduce to points_[3].
		var   p  =      ( 2f*points_[1] + points_[2] - 2f*points_[3] + points_[4]) * t3;
		p += (-3f*points_[1] - 2f*points_[2] + 3f*points_[3] - points_[4]) * t2;
		p +=     points_[2]*t + points_[1];
		return p;
	}
	
	void Start()
	{
		t_    = 0;
		state_ = State.Emit;
		transform.position = points_[0];
	}

	void Update()
	{
		switch (state_) {
		case State.Emit:
			t_ += Time.deltaTime;
			if (t_ >= EmitTime) {
				t_    = 0.0f;
				state_ = State.Wait;
				transform.position = points_[1];
			}
			else {
				transform.position = Vector3.Lerp(points_[0], points_[1], t_*InvEimitTime);
			}
			break;

		case State.Wait:
			t_ += Time.deltaTime;
			if (t_ >= EmitTime) {
				t_    = 0.0f;
				state_ = State.Proc;
				// The curve is rebased to start where the drift stopped, so the switch to Proc
				// does not jump.
				points_[1] = transform.position;
			}
			else {
				// dir_ is added once per frame and is not scaled by deltaTime, so the distance
				// covered over EmitTime depends on how many frames fit into it.
				transform.position += dir_;
			}
			break;

		case State.Proc:
			t_ += Time.deltaTime;
			if (t_ >= AnimTime) {
				Destroy(gameObject);
			}
			else {
				transform.position = eval(t_*InvAnimTime);
			}
			break;
		}
	}
}
