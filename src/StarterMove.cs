/*
 * The starter's show before the gate-in (RaceModeCtrl's RS_STARTER state). The starter and the
 * lift that RaceBeforeSetting.starterCreate placed ride up together; once the lift is up the
 * starter raises the flag. callStart finds the two objects, starterStart begins the ride,
 * callUpdate moves them each frame and callTerm stops the flag motion.
 */
using UnityEngine;

public class StarterMove : MonoBehaviour
{
	public float m_lift_height = 2.5f;		// リフトの上がる高さ
	public float m_lift_time = 1.5f;		// 上がりきるまでの秒数
	public string m_flag_anim = "flag";		// 旗振りモーション

	private Transform m_starter_trans;		// スターター
	private Transform m_lift_trans;			// リフト
	private Vector3 m_starter_base;
	private Vector3 m_lift_base;
	private Animation m_anim;
	private float m_timer;
	private bool m_is_move;
	private bool m_is_flag;

	public void callStart()
	{
		GameObject starter = GameObject.Find("StarterPrefab");
		GameObject lift = GameObject.Find("StarterLiftPrefab");
		m_starter_trans = (starter != null) ? starter.transform : null;
		m_lift_trans = (lift != null) ? lift.transform : null;
		if (m_starter_trans != null) {
			m_starter_base = m_starter_trans.localPosition;
			m_anim = m_starter_trans.GetComponentInChildren<Animation>();
		}
		if (m_lift_trans != null) {
			m_lift_base = m_lift_trans.localPosition;
		}
		m_timer = 0f;
		m_is_move = false;
		m_is_flag = false;
	}

	public void starterStart()
	{
		m_is_move = true;
	}

	public void callUpdate()
	{
		if (!m_is_move) {
			return;
		}
		m_timer += Time.deltaTime;
		float rate = Mathf.Clamp01(m_timer / m_lift_time);
		Vector3 up = new Vector3(0f, m_lift_height * rate, 0f);
		if (m_lift_trans != null) {
			m_lift_trans.localPosition = m_lift_base + up;
		}
		if (m_starter_trans != null) {
			m_starter_trans.localPosition = m_starter_base + up;
		}
		// 上がりきったら旗を振る
		if (1f <= rate && !m_is_flag) {
			m_is_flag = true;
			if (m_anim != null) {
				m_anim.Play(m_flag_anim);
			}
		}
	}

	public void callTerm()
	{
		m_is_move = false;
		if (m_anim != null) {
			m_anim.Stop();
		}
	}
}
