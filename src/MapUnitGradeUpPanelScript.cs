/*
 * Grade-up confirmation panel that loads its text and button click sounds, then passes OK and
 * cancel presses on to the map manager.
 */
using UnityEngine;

public class MapUnitGradeUpPanelScript : MonoBehaviour 
{
	private MapManagerScript mMapManagerScript;
	public textImport2SpriteTextList PanelTextstring;

	public UIButton ok_;
	public UIButton cancel_;

    private void Start() 
    {
		PanelTextstring.setupText ();
		// Needs a scene object named MapManagerPrefab that has a MapManagerScript; both button
		// handlers call into it.
		mMapManagerScript = GameObject.Find("MapManagerPrefab").GetComponent<MapManagerScript>();

		AudioDB db = GameContext.instance.mAudioDB;
		cancel_.soundOnClick = db.get(AudioDB.Category.System, (int)AudioDB.System.cancel);	
		ok_.soundOnClick	 = db.get(AudioDB.Category.System, (int)AudioDB.System.ok);	
	}

    public void isOKButton() 
    {
		mMapManagerScript.isOKButton();
	}

    public void isCANCELButton() 
    {
		mMapManagerScript.isCANCELButton();
	}
}
