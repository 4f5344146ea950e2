/*
 * Toggles the start gate object on each debug button press. The object is found by hierarchy path
 * once in Start, so it must already exist at that point.
 */
using UnityEngine;

public class courseDebugButton : MonoBehaviour {
	public UIButton m_debug_bt;

	private GameObject m_coruse_obj;
	// Use this for initialization
	void Start () {
		m_debug_bt.AddInputDelegate(pointerInfoDelegate);
		m_coruse_obj = GameObject.Find("RaceBeforeSettingPrefab/StartGatePrefab");
	}
	private void pointerInfoDelegate(ref POINTER_INFO ptr) {
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			if(m_coruse_obj.activeSelf) {
				m_coruse_obj.SetActive(false);
			} else {
				m_coruse_obj.SetActive(true);
			}
		}
	}

	// Update is called once per frame
	public void Update () {
	
	}
}
