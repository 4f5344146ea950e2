/*
 * Holds a message dialog prefab, a position and a slot for a dialog instance, with no behaviour of
 * its own.
 */
using UnityEngine;

public class MsgDlgInstansiate : MonoBehaviour
{

	public GameObject m_msg_dlg_prefab;

	public Vector3 m_dlg_pos;

	private GameObject m_msg_dlg_obj;
}
