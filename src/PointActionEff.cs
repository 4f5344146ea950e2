/*
 * Bobs an object up and down along a sine wave each frame. Its starting position can be offset by
 * a dependent object's position. Start records the initial position, and Update re-anchors to that
 * object before advancing the wave phase by the frame's elapsed time.
 */
using UnityEngine;

// ポイント使用エフェクト
public class PointActionEff : MonoBehaviour {

	// Param.
	private float m_value;
	private float m_before_time;
	private float addExp = 8f;
	private float exp = 1f;
	private GameObject m_dependent_obj;
	private Vector3 m_start_transform_pos;

	void Start () {
		// 初期位置を保存しておく
		m_start_transform_pos = transform.position;

		// 依存Obj変更
		if (m_dependent_obj) transform.transform.position = m_start_transform_pos + m_dependent_obj.transform.position;
	}

	void Update () {
		// 依存Objのポジションにつける
		if (m_dependent_obj) transform.transform.position = m_start_transform_pos + m_dependent_obj.transform.position;
		float val = Mathf.Sin (m_value) * exp;
		float time = Time.time - m_before_time;
		// The phase grows 8 radians per second, so one full bob takes about 0.785 seconds.
		m_value += time * addExp;
		m_before_time = Time.time;
		Vector3 temp_pos = new Vector3 (0, val, 0);
		// y becomes twice val, so with exp at 1 the local offset swings between -2 and 2 before
		// the matrix transform.
		temp_pos.y += val;
		Matrix4x4 mx = transform.localToWorldMatrix;
		transform.localPosition = mx.MultiplyPoint (temp_pos);
	}

	// set dependent obj name
	public void setDependentObjName( string str ){
		// A dependent object that is already set is kept, so the name lookup runs at most until
		// one is found.
		if (m_dependent_obj) return;
		m_dependent_obj = GameObject.Find (str);
		if (!m_dependent_obj)return;
	}

	// set dependent obj
	public void setDependentObj( GameObject obj ){
		// Unlike setDependentObjName, this replaces any existing object, and null clears it.
		m_dependent_obj = obj;
		if (!m_dependent_obj)return;
	}
}
