/*
 * Sends "ok" once the player has retired at least one horse, otherwise "cancel", while keeping the
 * camera locked and every mask applied.
 */
using UnityEngine;

public class QUEST_TUTORIAL_10 : FieldQuestBase {
	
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

	public void RetireCheck_Enter()
	{
		print ("RetireCheck_Enter");
	}

	public void RetireCheck_Update()
	{
		_NetTask.PlayData playData = GameContext.instance.mUserData.mPlayData;
		uint retire =playData.mRetireCount;

		if (retire >= 1) {
			send("ok");
		} else {
			send("cancel");
		}
	}

	public void RetireCheck_Exit()
	{
	}
}
