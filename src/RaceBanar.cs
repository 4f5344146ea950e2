/*
 * Race banner button that plays the system ok sound and, when clicked, passes its grade and
 * training-race flag to the race select scene's detail handler.
 */
using UnityEngine;

public class RaceBanar : MonoBehaviour
{
	public _NetTask.RaceCategory	category_;		//	グレード
	public bool						raceGrow_;		//	育成レース
	
	public void initialize()
	{
    }

	void Start()
	{
		UIButton buttonChoice = GetComponentInChildren<UIButton>();
		if( null != buttonChoice ){
			buttonChoice.SetValueChangedDelegate( OnClick );
						
            //音
			AudioDB audioDB = GameContext.instance.mAudioDB;
			AudioSource se = audioDB.get( AudioDB.Category.System, (int)AudioDB.System.ok );	
			buttonChoice.soundOnClick = se;
		}	
        
	}

	public void OnClick( IUIObject obj )
	{	
		// The scene is looked up by root path on each click; with no such object the click does
		// nothing.
		GameObject objRace = GameObject.Find("/RaceSelect");
		if( null != objRace ){
			objRace.GetComponent<Scene_RaceSelect>().OnClickRaceDetail(category_, raceGrow_);
		}
		
	}
}
