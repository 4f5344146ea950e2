/*
 * Debug panel for the additional-resources URL preference. Start fills the field from saved prefs,
 * and the release and dev buttons overwrite the field with fixed addresses. OK stores and saves
 * the field and then closes the panel, while close and cancel destroy it without storing.
 */
using UnityEngine;

public class BootDebugCdn : MonoBehaviour 
{
	public UIButton closeButton_;
	public UIButton cancelButton_;
	public UIButton okButton_;
	public UIButton releaseButton_;
	public UIButton devButton_;
	public UITextField textField_;

	// Use this for initialization
	void Start () {
		closeButton_.SetValueChangedDelegate( OnClickClose );
		cancelButton_.SetValueChangedDelegate ( OnClickClose );
		okButton_.SetValueChangedDelegate( OnClickOk );
		releaseButton_.SetValueChangedDelegate( OnClickRelease );
		devButton_.SetValueChangedDelegate( OnClickDev );
		
		textField_.Text = GameStatic.getPrefString( GameStatic.PrefKey.DebugAdditionalResourcesURL );
	}
	
	void OnClickClose( IUIObject obj )
	{
		Destroy ( this.gameObject );
	}
	
	void OnClickOk( IUIObject obj )
	{
		GameStatic.setPrefString( GameStatic.PrefKey.DebugAdditionalResourcesURL, textField_.Text);
		GameStatic.savePrefs();
		
		Destroy ( this.gameObject );
	}
	
	void OnClickRelease( IUIObject obj )
	{
		// This only changes the field; nothing is stored until OK is pressed.
		textField_.Text = "https://dl.example/doc/additional";
	}
	
	void OnClickDev( IUIObject obj )
	{
		textField_.Text = "http://192.168.3.191/_CDN/additional";
	}
}
