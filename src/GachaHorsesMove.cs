/*
 * Slides a horse along local x each frame, and pins its z to m_z. m_globalScale is static, so one
 * write slows every horse at once.
 */
using UnityEngine;

public class GachaHorsesMove : MonoBehaviour {
	public GameObject m_target;
	public static float	m_globalScale = 1.0f;

	private Vector3 m_pos;
	public float m_z;			//2014/9/24ガチャのレイアウト変更
	public float m_scale = 1.0f;

	void Start () {
		m_pos = transform.localPosition;
	}

	public void SetPos() {
		m_pos = transform.localPosition;
		m_pos.z = m_z;  //2014/9/24ガチャのレイアウト変更
		transform.localPosition = m_pos;
	}

	void Update () {
		// With m_scale 8.227 and global scale 1, this gives about 1069.5 units per second.
		m_pos.x += ( 130.0f * m_scale ) * m_globalScale * Time.deltaTime;
		m_pos.z = m_z;		//2014/9/24ガチャのレイアウト変更
		transform.localPosition = m_pos;
	}
}
