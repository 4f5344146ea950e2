// Stands in for the EZ GUI plug-in: UITextField, a field of text typed on the keyboard. A tap gives it the focus
// (the focus delegates run); unless customKeyboard is set (the game then opens the keyboard itself), the field
// opens the on-screen keyboard and each frame takes its text, through the validation delegates, until the keyboard
// is done, then commits (the commit delegates run).
using UnityEngine;

public class UITextField : AutoSpriteControlBase, IKeyFocusable
{
	public delegate string ValidationDelegate(UITextField field, string text);
	public delegate void FocusDelegate(UITextField field);

	public int maxLength;			// 0: no limit
	public TouchScreenKeyboardType type;
	public bool autoCorrect;
	public bool customKeyboard;
	public bool commitOnLostFocus;

	ValidationDelegate validationDelegate;
	FocusDelegate focusDelegate;
	EZKeyboardCommitDelegate commitDelegate;
	TouchScreenKeyboard mKeyboard;

	public void AddValidationDelegate(ValidationDelegate del)
	{
		validationDelegate += del;
	}

	public void AddFocusDelegate(FocusDelegate del)
	{
		focusDelegate += del;
	}

	public void AddCommitDelegate(EZKeyboardCommitDelegate del)
	{
		commitDelegate += del;
	}

	public void SetCommitDelegate(EZKeyboardCommitDelegate del)
	{
		commitDelegate = del;
	}

	public string GetInputText(ref KEYBOARD_INFO info)
	{
		info.type = type;
		info.autoCorrect = autoCorrect;
		info.empty = "";
		return Text;
	}

	// Takes typed text: the validation delegates may change it, then it is cut to maxLength; returns what the field
	// now holds. insert is the caret, kept at the end of the text.
	public string SetInputText(string text, ref int insert)
	{
		text = text ?? "";
		if (validationDelegate != null) {
			foreach (ValidationDelegate del in validationDelegate.GetInvocationList()) {
				text = del(this, text);
			}
		}
		if (maxLength > 0 && text.Length > maxLength) {
			text = text.Substring(0, maxLength);
		}
		insert = Mathf.Min(insert, text.Length);
		if (text != Text) {
			Text = text;
			ValueChanged();
		}
		return text;
	}

	public void LostFocus()
	{
		if (commitOnLostFocus) {
			Commit();
		}
	}

	void Commit()
	{
		if (commitDelegate != null) {
			commitDelegate(this);
		}
	}

	protected override void OnTap()
	{
		if (focusDelegate != null) {
			focusDelegate(this);
		}
		if (!customKeyboard && mKeyboard == null) {
			KEYBOARD_INFO info = new KEYBOARD_INFO();
			string text = GetInputText(ref info);
			mKeyboard = TouchScreenKeyboard.Open(text, info.type, info.autoCorrect, info.multiline, info.secure, info.alert, info.empty);
		}
	}

	protected override void Update()
	{
		base.Update();
		if (mKeyboard == null) {
			return;
		}
		string typed = mKeyboard.text ?? "";
		int insert = typed.Length;
		if (typed != Text) {
			SetInputText(typed, ref insert);
		}
		if (mKeyboard.done || mKeyboard.wasCanceled || !mKeyboard.active) {
			mKeyboard = null;
			Commit();
		}
	}
}
