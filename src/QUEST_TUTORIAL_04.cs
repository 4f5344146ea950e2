/*
 * Keeps the tutorial across scene loads with the screen masked and the camera locked, passes its
 * single check state with ok, and lifts the mask when destroyed.
 */
using UnityEngine;
using PlayMakerCustom;

public class QUEST_TUTORIAL_04 : FieldQuestBase
{
		
		// Use this for initialization
		private void Awake ()
		{
				DontDestroyOnLoad (gameObject);
				allMask (true);							// 全体マスク
				QuestMng.mask_FeildMenu (true); 		// フィールドメニューマスク
				MainMenuCamera.LockCamera (true);
		}
		
		private void Start ()
		{
				;
		}
		
	
		private void Update ()
		{
				;
		}
	
	
		private void CheckState_Enter ()
		{
				// Starts the pending wipe-out and resets the indicator only when the loader is
				// waiting for it; ok is sent either way.
				if (LevelLoader.getState == LevelLoader.State.WaitWipeOut) {
						LevelLoader.startWipeOut ();
						GameContext _instance = GameContext.instance;
						_instance.resetIndicator ();
				}
				send (ActionBase.Event.ok);
		}
		/****************************
		 * 終了
		 ****************************/
		private void OnDestroy ()
		{
				allMask (false);
		}
}
