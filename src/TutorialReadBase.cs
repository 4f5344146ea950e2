/*
 * Keeps this tutorial alive across scene loads, starts it in Awake, and when destroyed clears the
 * read-tutorial lock on the RaceSelect scene.
 */
using UnityEngine;

public class TutorialReadBase : TutorialBase
{
	//	初期化
	//--------------------------------------------------
	private void Awake()
	{
		GameObject.DontDestroyOnLoad( this.gameObject );

		base.callStart();

	}

	void OnDestroy(){ 
		//チュートリアルが終了したとき、
		GameObject lo_obj_raceSelect = GameObject.Find ("/RaceSelect");
		// Find returns null when no root RaceSelect object exists.
		if (null!=lo_obj_raceSelect) {
			Scene_RaceSelect lo_comp_sceneRaceSelect = lo_obj_raceSelect.GetComponent<Scene_RaceSelect>();
			lo_comp_sceneRaceSelect.lockReadTutorial_=false;
		}
	}
}
