/*
 * Forwards tap events from the sprite control m_bt to the OnTap handler, passing this button so
 * one handler can serve several buttons, told apart by m_bt_name.
 */
using UnityEngine;

public class commonButton : MonoBehaviour {
	
	public AutoSpriteControlBase	m_bt;
	
	public string m_bt_name  = "none";
	
	public delegate void EventHandler(commonButton btn);
	public EventHandler OnTap;
	
	// Use this for initialization
	void Start () {
		m_bt.AddInputDelegate(pointerInfoDelegate);
	}
	
	void pointerInfoDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP){
			// OnTap is called without a null check, so a handler must be assigned before the first
			// tap.
			OnTap(this);
		}
	}
}
