// Stands in for the EZ GUI plug-in: KEYBOARD_INFO, how a text field wants the on-screen keyboard opened.
using UnityEngine;

public struct KEYBOARD_INFO
{
	public TouchScreenKeyboardType type;
	public bool autoCorrect;
	public bool multiline;
	public bool secure;
	public bool alert;
	public bool hideInput;
	public string empty;		// text the keyboard shows while nothing is typed
}
