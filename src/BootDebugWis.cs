/*
 * A debug dialog for editing one stored URL preference. Start loads it into the text field, two
 * preset buttons overwrite the field, OK writes and saves it, and close or cancel destroy the
 * dialog without saving.
 */
using UnityEngine;

public class BootDebugWis : MonoBehaviour {

	public UIButton	closeButton_;
	public UIButton	cancelButton_;
	public UIButton	okButton_;
	public UIButton	releaseButton_;
	public UIButton	testButton_;

	public UITextField	textField_;

	// Use this for initialization
	void Start () {
		closeButton_.SetValueChangedDelegate( OnClickClose );
		cancelButton_.SetValueChangedDelegate( OnClickClose );

		okButton_.SetValueChangedDelegate( OnClickOk );

		releaseButton_.SetValueChangedDelegate( OnClickRelease );
		testButton_.SetValueChangedDelegate( OnClickTest );

		textField_.Text = GameStatic.getPrefString( GameStatic.PrefKey.DebugWisURL );
	}

	void
	OnClickClose(
		IUIObject	obj
	)
	{
		Object.Destroy(gameObject);
	}
	void
	OnClickOk(
		IUIObject	obj
	)
	{
		// Whatever the field holds, empty text included, becomes the stored value.
		GameStatic.setPrefString( GameStatic.PrefKey.DebugWisURL, textField_.Text );
		GameStatic.savePrefs();

		Object.Destroy(gameObject);
	}

	/// <summary>
	/// Presets change only the text field; nothing is stored until OK.
	/// </summary>
	void
	OnClickRelease(
		IUIObject	obj
	)
	{
		textField_.Text = "https://mobile.game-portal.example/info/home/";
	}

	void
	OnClickTest(
		IUIObject	obj
	)
	{
		textField_.Text = "https://mobile.game-portal.example/carrot_infotest2/home/";
	}
}
