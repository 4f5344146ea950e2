/*
 * Draws a rein as a two-point line from the left hand to the bit position plus an offset, and
 * updates it in LateUpdate so it follows the pose animated that frame.
 */
using UnityEngine;

public class TazunaManager : MonoBehaviour
{
    public void callStart() { }

    public GameObject m_leftHand;
    public GameObject m_leftHami;
    private LineRenderer m_line;
    public Vector3 m_offset;
    private Vector3 m_pos;
	// Use this for initialization
	public void Start () {
        m_line = GetComponent<LineRenderer>();
        m_pos = new Vector3();
	}
	
	// Update is called once per frame
	public void LateUpdate () {
        m_line.SetPosition(0, m_leftHand.transform.position);
        m_pos = m_leftHami.transform.position;
        m_pos = m_pos + m_offset;
        m_line.SetPosition(1, m_pos);
	}
}
