/*
 * Plays the trip from the map to a race or match scene. Awake hides the cursor, raises map
 * collision and locks input and camera; Start spawns the bus prefab chosen by scene_ and plays a
 * sound; Update waits for that prefab's GotoRaceScript to report isEnd. It then lowers map
 * collision, ends the facility script and changes scene, and OnDestroy unlocks input and removes
 * the bus object.
 */
using UnityEngine;

public class MapUnitBusScript : MonoBehaviour {

	public enum Scene {
		Race,
		DataMatch,
		AutoRace,
	};
	
	private enum MODE
	{
		MODE_WAIT = 0,
		MODE_SUCCESS,
	};
	
	private MapManagerScript mMapManagerScript;

	private FacilityUI mFacilityUI;
	
	private GameObject busObject_;
	private GotoRaceScript script_;
	private MODE mode_;
	public Scene scene_ = Scene.Race;
	
	void Awake()
	{
		mode_ = MODE.MODE_WAIT;
		mMapManagerScript = GameObject.Find ("MapManagerPrefab").GetComponent<MapManagerScript> ();
		mMapManagerScript.isCursorDisp(false);
		mMapManagerScript.isMapCollisionUP(true);

		// メニュー隠しタス消し
		UIManager.instance.LockInput();
		MainMenuCamera.LockCamera( true );
	}
	
	void OnDestroy(){
		UIManager.instance.UnlockInput();
		Destroy( busObject_ );
	}
	
	void Start ()
	{
		mFacilityUI = GetComponent<FacilityUI> ();

		mode_ = MODE.MODE_SUCCESS;

		// DataMatch has no case of its own and uses the default prefab.
		switch( scene_ ){
		case Scene.Race:
			busObject_ = Instantiate( AssetBundleManager.ResourcesLoad ("Unit/GoToRacePrefab") ) as GameObject;
			break;
		case Scene.AutoRace:
			busObject_ = Instantiate( AssetBundleManager.ResourcesLoad ("Unit/GoToRacePrefab4") ) as GameObject;
			break;
		default:
			busObject_ = Instantiate( AssetBundleManager.ResourcesLoad ("Unit/GoToRacePrefab2") ) as GameObject;
			break;		
		}

		script_ = busObject_.GetComponent<GotoRaceScript> ();

		AudioSource audio = GameContext.instance.mAudioDB.get (AudioDB.Category.Train, 0);
		ObjectUtil.PlayOneShot(audio);
	}
	
	void Update ()
	{
		switch (mode_) {
		case MODE.MODE_WAIT:
			
			break;
			
		case MODE.MODE_SUCCESS:
			if( script_.isEnd ){
				cleapMap();
				// Returning to MODE_WAIT makes the scene change run only once.
				mode_ = MODE.MODE_WAIT;
				var context = GameContext.instance;
				mMapManagerScript.isDestroyObject(true);
				if( Scene.Race == scene_ ){
					// Race goes to RaceMain when the quest manager reports a tutorial to run,
					// otherwise to RaceSelect.
					bool result = QuestMng.instance.isInvokeTutorial();
					if( result ){
						context.ChangeScene (GameContext.Scene.RaceMain);
					}else{
						context.ChangeScene (GameContext.Scene.RaceSelect);
					}
				}else if( Scene.AutoRace == scene_ ){
					context.ChangeScene (GameContext.Scene.VsChoice);
				}else{
					context.ChangeScene (GameContext.Scene.DataMatch);
				}
				//--ダミーカメラに設定--
				GameContext.instance.setDummyCamera();
			}
			break;
		}
	}

	private void cleapMap(){
		if (null != mMapManagerScript) {
			mMapManagerScript.isMapCollisionUP(false);
		}
		if (mFacilityUI) {
			mFacilityUI.scriptEnd ();
		}

	}
}
