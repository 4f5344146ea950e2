/*
 * Tutorial check that scans the player's horses once and picks an event. The first horse whose
 * race, feed and training counts all equal 7 ends the scan: it yields "tutorial" only the first
 * time, as recorded in a pref, and "cancel" after that. Otherwise, the first horse with 21 or more
 * races yields "ok". In both cases the horse's name is stored for the quest dialog.
 */
using UnityEngine;

public class QUEST_TUTORIAL_09 : FieldQuestBase {
	
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		MainMenuCamera.LockCamera(true);
	}
	
	private void Start()
	{
		allMask(true);
	}
	
	private void OnDestroy() 
	{
		allMask(false);
	}


	public const int _RaceCount = 21;
	public const int _TutorialCount = 7;
	public void RaceCountCheck_Update()
	{
		GameContext gameContext = GameContext.instance;

		string eve = "cancel";

		int horses = gameContext.mUserData.mHorseData.Length;
		if(horses > 0)
		{
			for(int horse_idx = 0; horses > horse_idx; horse_idx++)
			{
				_NetTask.HorseData horseData = gameContext.mUserData.mHorseData[horse_idx];
				
				if(horseData == null) { continue; }
				
				int race = horseData.mRaceCount;
				int feed = horseData.mFeedCount;
				int train = horseData.mTrainingCount;

				if(race == _TutorialCount && train == race && feed == race) {

					int disped = GameStatic.getPrefInt(GameStatic.PrefKey.DispTutorial09, 0);
					if(disped <= 0) {
						GameStatic.setPrefInt(GameStatic.PrefKey.DispTutorial09, 1);
						CommonDialog.CommonDialogDB db2 = gameContext.mCommonDialogDB;
						db2.setString(CommonDialog.ParamID.QuestValue02, horseData.mName);
						
						eve = "tutorial";
					}
					// The scan stops at this horse even when the tutorial was already shown, so a
					// later horse with 21 races is not reached.
					break;
				}
				
				if (race >= _RaceCount)
				{
					CommonDialog.CommonDialogDB db = gameContext.mCommonDialogDB;
					db.setString(CommonDialog.ParamID.QuestValue02, horseData.mName);
					
					eve = "ok";
					break;
				}
			}
		}
		send(eve);
	}
	
	public void RaceCountCheck_Exit()
	{
	}
}
