// Stands in for the Unity engine: UnityEngine.TouchScreenKeyboard, the device's on-screen keyboard. Open logs
// and keeps the keyboard as sCurrent; the player types into it (text, done) for the user.
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard sCurrent;

		public static bool hideInput;

		public string text;
		public bool active;
		internal bool mDone;
		internal bool mCanceled;

		public bool done {
			get { return mDone; }
		}

		public bool wasCanceled {
			get { return mCanceled; }
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			Debug.Log("TouchScreenKeyboard.Open: \"" + text + "\" (" + keyboardType + ") " + textPlaceholder);
			TouchScreenKeyboard keyboard = new TouchScreenKeyboard();
			keyboard.text = text;
			keyboard.active = true;
			sCurrent = keyboard;
			return keyboard;
		}
	}
}
