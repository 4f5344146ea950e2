/*
 * A naming dialog: Text_Dlg sets the message, HorseName reads the entered text, and a click on
 * button_ calls OnClickYes with this GameObject.
 */
using UnityEngine;

public class NameHorseDlg : MonoBehaviour {
	public delegate void ClickHandler(GameObject gob);
	public ClickHandler OnClickYes;
	public UITextField mTextField;
	public SpriteText text_;
	public UIButton button_;
	
	public string Text_Dlg
	{
		set
		{
			text_.Text = value;
		}
	}
	
	public string HorseName
	{
		get
		{
			return mTextField.Text;
		}
	}

	void Awake()
	{
		// Awake clears the handler, so callers must assign OnClickYes after this runs; until then
		// clicks do nothing.
		OnClickYes = null;
		button_.SetValueChangedDelegate(OnClick);
	}

	public void OnClick(IUIObject obj)
	{
		if(OnClickYes != null)
		{
			OnClickYes(gameObject);
		}
	}
}
