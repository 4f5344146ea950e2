// Stands in for the EZ GUI plug-in: IKeyFocusable, a control that takes the keyboard's text while it has the focus.
public interface IKeyFocusable
{
	string GetInputText(ref KEYBOARD_INFO info);
	string SetInputText(string text, ref int insert);
	void LostFocus();
}
