/*
 * Runs one camera shot of the gacha race. Each frame it aims at m_target. When its yaw drops below
 * m_slowMotionAngle, it hands off to m_nextCamera. A goal camera instead slows time in two steps
 * and then ends the effect through the GachaEffectManager two parents up.
 */
using UnityEngine;
using System.Collections;

public class GachaCamera : MonoBehaviour {
	public GameObject m_target;
	public GameObject m_nextCamera;
	public float	  m_end;				//!< この時刻を起点に演出終了時間扱い
	private float	  m_start;				//!< 時間計測用
	public bool		  m_isGoal;				//!< ゴールしてるかどうか
	public float	  m_slowMotionAngle = 200.0f;
	public float 	  m_slowMotionScale	= 0.2f;
	private float 	  m_stopTime		= 0.005f;
	private float 	  m_stopStartTime	= -1;
	public float	  m_FOVScale		= 0.0f;

	IEnumerator Test() {

		yield return new WaitForSeconds( 1.0f );
	}

	void Start () {
		if ( m_nextCamera ) {
			m_nextCamera.SetActive( false );
		}

		m_start	= Time.time;
	}

	public void Stop() {
		Transform trans = gameObject.transform.parent.parent;
		GachaEffectManager effect = trans.GetComponent<GachaEffectManager>();
		if ( effect ) {
			effect.Stop();
		}
	}

	void Update () {
		// m_end below zero marks a finished shot; the hand-off sets it to -1 so later frames
		// return here.
		if ( m_end < 0 ) {
			return;
		}

		// 次のカメラのところにたどり着いたらカメラを起こす処理
		if ( transform.eulerAngles.y < m_slowMotionAngle && m_nextCamera ) {
			m_nextCamera.SetActive( true );
			gameObject.SetActive( false );

			// 自身の演出は打ち止め
			m_end = -1;

			m_nextCamera.GetComponent<GachaCamera>().WakeUp();
		}

		if ( m_isGoal ) {
			// With m_slowMotionAngle 200: yaw 199 gives scale 0.2, yaw 180.1 drops it to 0.018 and
			// stamps the time, and yaw 179.7 calls Stop.
			if ( transform.eulerAngles.y < m_slowMotionAngle && m_stopStartTime < 0 ) {
				Time.timeScale = m_slowMotionScale;
				GachaHorsesMove.m_globalScale = m_slowMotionScale;
			}

			if ( transform.eulerAngles.y < 180.2f && m_stopStartTime < 0 ) {
				Time.timeScale = 0.018f;
				GachaHorsesMove.m_globalScale = 0.1f;
				m_stopStartTime = Time.time;
			}

			if ( m_stopStartTime > 0 ) {
				if ( transform.eulerAngles.y < 179.8f ) {
					Stop();
				}
			}
		}
	}

	public void WakeUp() {
		transform.LookAt( m_target.transform.position );

		if ( m_nextCamera ) {
			GachaHorsesMove.m_globalScale = 0.5f;
			// The field of view widens by m_FOVScale degrees per second of frame time.
			GetComponent<Camera>().fieldOfView = GetComponent<Camera>().fieldOfView + ( Time.deltaTime * m_FOVScale );
		}
	}

	void LateUpdate() {
		WakeUp();
	}
}
