/*
 * A text field without a field of its own: initialize opens the on-screen keyboard on the given
 * text, shows prefix + what is typed (cut to maxLength characters) in a SpriteText each frame, and
 * when the keyboard closes hands the original and the typed text to the delegate and removes
 * itself. A cancelled keyboard hands back the original.
 */
using UnityEngine;

public class NullTextField : MonoBehaviour
{
	public delegate void ResultDelegate(string original, string input);

	private SpriteText text_;
	private string prefix_;
	private string original_;
	private int maxLength_;
	private ResultDelegate resultDelegate_;
	private TouchScreenKeyboard keyboard_;

	public void initialize(SpriteText text, string prefix, string original, int maxLength, ResultDelegate resultDelegate)
	{
		text_ = text;
		prefix_ = prefix;
		original_ = original;
		maxLength_ = maxLength;
		resultDelegate_ = resultDelegate;
		keyboard_ = TouchScreenKeyboard.Open(original, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
	}

	void Update()
	{
		if (null == keyboard_) {
			return;
		}

		string input = keyboard_.text;
		if (input.Length > maxLength_) {
			input = input.Substring(0, maxLength_);
		}
		text_.Text = prefix_ + input;

		if (keyboard_.active && !keyboard_.done && !keyboard_.wasCanceled) {
			return;
		}
		if (keyboard_.wasCanceled) {
			input = original_;
		}
		keyboard_ = null;
		resultDelegate_(original_, input);
		Destroy(this);
	}
}
