/*
 * Debug boot menu. Its close button reboots the game through GameContext, and each of the other
 * three buttons creates its own assigned prefab panel. All four handlers are registered in Start,
 * so every inspector field must be assigned.
 */
using UnityEngine;

public class BootDebug : MonoBehaviour 
{
	public UIButton closeButton_;
	public UIButton mainButton_;
	public UIButton wisButton_;
	public UIButton cdnButton_;
	public GameObject mainPrefab_;
	public GameObject wisPrefab_;
	public GameObject cdnPrefab_;

	// Use this for initialization
	void Start () {
		closeButton_.SetValueChangedDelegate ( OnClickClose );
		mainButton_.SetValueChangedDelegate( OnClickMain );
		wisButton_.SetValueChangedDelegate ( OnClickWis );
		cdnButton_.SetValueChangedDelegate ( OnClickCdn );
	}
	
	void OnClickClose( IUIObject obj )
	{
		GameContext.instance.Reboot ();
	}
	
	void OnClickMain( IUIObject obj )
	{
		GameObject.Instantiate( mainPrefab_ );
	}
	
	void OnClickWis( IUIObject obj )
	{
		GameObject.Instantiate( wisPrefab_ );
	}
	
	void OnClickCdn( IUIObject obj )
	{
		GameObject.Instantiate( cdnPrefab_ );
	}
}
