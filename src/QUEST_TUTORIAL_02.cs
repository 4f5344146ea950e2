/*
 * Tutorial quest component kept alive across scene loads: Awake masks everything, blocks the field
 * menu and locks the camera, and OnDestroy lifts the full mask. Each _Update handler polls the
 * scene or user data on every call and sends ok or cancel to advance the tutorial.
 */
using PlayMakerCustom;
using System;
using UnityEngine;

public class QUEST_TUTORIAL_02 : FieldQuestBase
{
	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		allMask(true);
		QuestMng.mask_FeildMenu(true);
		MainMenuCamera.LockCamera(true);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnDestroy()
	{
		// Only allMask is undone; the field-menu mask and camera lock set in Awake are not
		// reversed here.
		allMask(false);
	}

	public void TrainingHorseTouchWait_Update()
	{
		string scenePath = "/SceneRoot/MapUnitTrainingPrefab(Clone)";
		if (isFindObjectInterval_True(scenePath))
		{
			send(ActionBase.Event.ok);
		}
	}

	public void TrainEndDispWait_Update()
	{
	}

	/// <summary>
	/// Sends cancel once neither the train-end popup nor the training result is present.
	/// </summary>
	public void TrainingWindowCheck_Update()
	{
		GameObject endPopup = GameObject.Find("MainMenuTrainEndPopupPrefab(Clone)");
		GameObject trainingResult = GameObject.Find("SceneRoot/TrainingResultPrefab(Clone)");
		if (endPopup == null && trainingResult == null)
		{
			send(ActionBase.Event.cancel);
		}
	}

	public void FeedHorseTouchWait_Enter()
	{
		MainMenuCamera.LockCamera(true);
	}

	/// <summary>
	/// Both checks run on each call, so cancel and ok can both be sent in one frame; mInterval is
	/// decremented between them.
	/// </summary>
	public void FeedHorseTouchWait_Update()
	{
		string scenePath = "/InfoHorse";
		if (isFindObjectInterval_True(scenePath))
		{
			send(ActionBase.Event.cancel);
		}
		mInterval--;
		string scenePath2 = "/SceneRoot/MapUnitTrainingPrefab(Clone)";
		if (isFindObjectInterval_True(scenePath2))
		{
			send(ActionBase.Event.ok);
		}
	}

	public void waitTrainTouch_Update()
	{
		string scenePath = "/InfoHorse";
		if (isFindObjectInterval_NULL(scenePath))
		{
			send(ActionBase.Event.ok);
		}
	}

	public void isPanelShowing_Update()
	{
		string scenePath = "/Feeding/horse_facial";
		GameObject facial = findObjectInterval(scenePath);
		if (facial != null)
		{
			FeedSceneScript feedScene = facial.GetComponent<FeedSceneScript>();
			if (feedScene != null && !feedScene.isPannelHidden())
			{
				send(ActionBase.Event.ok);
			}
		}
	}

	public void FeedItemDispWait_Update()
	{
		string scenePath = "/Feeding/GUI/FeedAbilityBarPrefab";
		GameObject abilityBar = findObjectInterval(scenePath);
		if (abilityBar != null && abilityBar.activeSelf)
		{
			send(ActionBase.Event.ok);
		}
	}

	public void FeedItemTouchWait_Update()
	{
		string scenePath = "/Feeding/GUI/FeedMenuPrefab/ScrollPanel/ButtonFeed";
		if (isFindObjectInterval_True(scenePath))
		{
			send(ActionBase.Event.ok);
		}
	}

	/// <summary>
	/// Waits until the first horse's feed count is non-zero and keeps polling while it is 0.
	/// </summary>
	public void isFeedDrop_Update()
	{
		int mFeedCount = GameContext.instance.mUserData.mHorseData[0].mFeedCount;
		if (mFeedCount != 0)
		{
			send(ActionBase.Event.ok);
		}
	}

	/// <summary>
	/// Decides on its first call: ok for a non-zero feed count, cancel for 0.
	/// </summary>
	public void isFeedEnd_Update()
	{
		int mFeedCount = GameContext.instance.mUserData.mHorseData[0].mFeedCount;
		if (mFeedCount != 0)
		{
			send(ActionBase.Event.ok);
			return;
		}
		send(ActionBase.Event.cancel);
	}
}
