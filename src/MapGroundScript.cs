/*
 * Hooks the input of the attached UIStateToggleBtn so that tap events are rewritten to NO_CHANGE,
 * while every other event passes through untouched.
 */
using UnityEngine;

public class MapGroundScript : MonoBehaviour
{
  UIStateToggleBtn mButton;
  
	// Use this for initialization
	void Start ()
  {
    mButton = GetComponent<UIStateToggleBtn>();
    mButton.AddInputDelegate(new EZInputDelegate(MyInputDelegate));
	}
  
	// Update is called once per frame
	void Update ()
  {
    
	}
  
  void MyInputDelegate(ref POINTER_INFO ptr)	//TouchDelegate.
  {
    POINTER_INFO.INPUT_EVENT evt = ptr.evt;
    switch (evt)
    {
    case POINTER_INFO.INPUT_EVENT.TAP:
      // Assigned through the ref parameter, so the change reaches the caller's POINTER_INFO.
      ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
      
      break;
    default:
      break;
    }
  }  
}
