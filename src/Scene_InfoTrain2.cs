/*
 * Shows the player's item horses and lets them pick some to feed into a training boost, previewing
 * how that boost changes each facility's TrainingParam.GetTrainingPerfectChance value. Start wires
 * the buttons, starts the BGM, seeds the gauges from the stored boost and runs updateLoad, which
 * builds a sorted scroll list over a few frames. Toggling a horse through OnClickHorse changes
 * numAddHorses_ and trainBoost_, and Update redraws the gauges whenever trainBoost_ differs from
 * prevTrainingBoost_. Finish spawns a SeqAddTrainBoost object; on success the gauges animate, a
 * sound plays with input locked, a result dialog opens and the list reloads, while failure falls
 * back to the reset state. Counted BoostDataUpdater notifications trigger a reload once loading is
 * done and no add sequence is running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Scene_InfoTrain2 : MonoBehaviour
{
	public const int RarityMax = 9;
	/// <summary>
	/// Upper bound for ClampRarity: rarities 1 to Rarity map to indexes 0 to Rarity-1.
	/// </summary>
	public const int Rarity = 5;
	/// <summary>
	/// Duration passed to scroll_.ScrollToItem by scrollTo.
	/// </summary>
	public const float ScrollTime = 2.0f;
	public const int MaxNumBoostHorses = 10;

	public static readonly Vector3 TrainupPos = new Vector3(-260.0f, 204.0f, -0.4f);
	public static readonly Vector3 TrainListPos = new Vector3(0.0f, 0.0f, -2f);
	public static readonly Vector3 ShopCardScale = new Vector3(1.18f, 1.18f, 1.0f);
	public static readonly Vector3 ShopCardOffset = new Vector3(0.0f, -2f, 0.0f);

	/// <summary>
	/// Overwritten in Start from message Param0; OnClickShop sends Param0 = true before loading the
	/// Gatcha scene.
	/// </summary>
	public bool callFromShop_ = false;

	public SpriteText titile_;
	public SpriteText numBoostHorsesText_;
	public UIButton close_;
	public UIButton reset_;
	public UIButton finish_;
	public UIButton shop_;
	/// <summary>
	/// perfectProgress_, facilityTexts_ and facilityRates_ are indexed by the slot chosen in
	/// initPerfectChances, so each needs at least 9 entries (slots 0 to 8).
	/// </summary>
	public InfoTrainProgressBar[] perfectProgress_;
	public SpriteText[] facilityTexts_;
	public SpriteText[] facilityRates_;

	public UIScrollList scroll_;
	public GameObject infoTrainHorsePrefab_;

	public GameObject seqAddTrainBoostPrefab_;

	// waiting for get bucket horse parameter data is finished.
	//
	TmpEntry[] itemHorseData_ = null;

	/// <summary>
	/// Number of horses already committed to the boost; they sort to the front of the list, so
	/// scrollTo uses this as the first unused row.
	/// </summary>
	public int total_ = 0;

	public bool isInTutorial_;
	public GameObject bgmPrefab_;
	public GameObject tyoukyouGauge_;
	public GameObject tyoukyouGaugeEnd_;

	public GameObject maskPrefab_ = null;

	private AudioFadeEffect bgm_;

	/// <summary>
	/// prevTrainingBoost_ is what the gauges currently show and trainBoost_ is the preview
	/// including selected horses; Update redraws when they differ.
	/// </summary>
	private uint prevTrainingBoost_ = 0;
	private uint trainBoost_ = 0;

	/// <summary>
	/// numActiveHorses_ is the valid prefix of itemHorseData_, which can be longer because it is
	/// reused across loads.
	/// </summary>
	private int numActiveHorses_ = 0;
	private int numAddHorses_ = 0;
	/// <summary>
	/// Count committed at load time; Finish needs numAddHorses_ above it, and Reset restores
	/// numAddHorses_ to it.
	/// </summary>
	private int numPrevAddHorses_ = 0;

	private GameObject seqAddTrainBoost_ = null;
	private GameObject dialog_ = null;

	private int[] facilityLevels_;

	/// <summary>
	/// Counts boost-data notifications; Update turns any non-zero count into one reload.
	/// </summary>
	private int boostDataUpdated_ = 0;

	private bool loaded_ = false;
	/// <summary>
	/// True while playAddTrainBoostSE holds the UIManager input lock, so OnDestroy can release it
	/// if the scene dies mid-sound.
	/// </summary>
	private bool lockUI_ = false;

	public int getNumAddHorses()
	{
		return numAddHorses_;
	}

	public bool isLoaded()
	{
		return loaded_;
	}

	public void enableClose( bool enable )
	{
		close_.controlIsEnabled = enable;
	}

	public void enableAddHorses( bool enable )
	{
		finish_.controlIsEnabled = enable;
	}

	public void enableShop( bool enable )
	{
		shop_.controlIsEnabled = enable;
	}

	// convert rarity text 1 <= x <= 5 to array index 0 <= x < 5
	//
	public static int ClampRarity(int rarity)
	{
		// Examples: 0 gives 0, 3 gives 2, 7 gives 4.
		return Mathf.Clamp(rarity, 1, Rarity) - 1;
	}

	private string getTrainPerfectChance(float chance)
	{
		// One decimal place, e.g. 12.345 becomes "12.3%".
		return chance.ToString("F1") + "%";
	}

	private void initPerfectChances(int trainBoost)
	{
		// Level 0 marks a slot with no facility; setTrainUp and startTrainUp skip those slots.
		facilityLevels_ = new int[perfectProgress_.Length];
		for (int i = 0; i < facilityLevels_.Length; i++)
			facilityLevels_[i] = 0;

		_NetTask.FacilityData[] datas = GameContext.instance.mUserData.mFacilities;
		_NetTask.OBJECT_TYPE type;

		foreach (_NetTask.FacilityData data in datas)
		{
			if (data.mFacID == 0)
				continue;

			type = (_NetTask.OBJECT_TYPE)data.mType;
                	int text_id = -1;
			// Maps each object type to a display slot; unlisted types keep -1 and are ignored. If
			// two facilities map to one slot, the later one wins.
			switch (type)
			{
			case _NetTask.OBJECT_TYPE.T0:				text_id = 4;break;
			case _NetTask.OBJECT_TYPE.T2:				text_id = 0;break;
			case _NetTask.OBJECT_TYPE.T4:				text_id = 2;break;
			case _NetTask.OBJECT_TYPE.T6:				text_id = 5;break;
			case _NetTask.OBJECT_TYPE.T8:				text_id = 7;break;
			case _NetTask.OBJECT_TYPE.T1:				text_id = 1;break;
			case _NetTask.OBJECT_TYPE.T3:				text_id = 3;break;
			case _NetTask.OBJECT_TYPE.T5:				text_id = 6;break;
			case _NetTask.OBJECT_TYPE.T7:				text_id = 8;break;
			}

			if (text_id >= 0)
			{
                // The slot's text label is cleared and hidden once a facility occupies it.
                facilityTexts_[text_id].Text = string.Empty;
				facilityTexts_[text_id].gameObject.SetActive(false);

				facilityLevels_[text_id] = (int)data.mLevel;

				perfectProgress_[text_id].init(data.mLevel, trainBoost);

				facilityRates_[text_id].Text = getTrainPerfectChance(TrainingParam.GetTrainingPerfectChance((int)data.mLevel, trainBoost));
			}
		}
	}

	private void initTrainUp(uint trainBoost)
	{
		// Both values are set equal so Update does not immediately redraw what initPerfectChances
		// just drew.
		trainBoost_ = trainBoost;
		prevTrainingBoost_ = trainBoost;

		initPerfectChances((int)trainBoost);
	}

	private void setTrainUp(uint trainBoost)
	{
		// Updated first so Update stops calling this until trainBoost_ changes again; bars move
		// straight to the new value through setCurrent.
		prevTrainingBoost_ = trainBoost;

		int instBoost = (int)trainBoost;
		for (int i = 0; i < perfectProgress_.Length; i++)		// jump up bar gauge
		{
			if (facilityLevels_[i] == 0)
				continue;

			perfectProgress_[i].setCurrent(facilityLevels_[i], instBoost);
			facilityRates_[i].Text = getTrainPerfectChance(TrainingParam.GetTrainingPerfectChance(facilityLevels_[i], instBoost));
		}
	}

	private void startTrainUp(uint trainBoost)
	{
		trainBoost_ = trainBoost;

		int instBoost = (int)trainBoost_;
		// When the new committed boost is below the last shown value, bars are reinitialised at it
		// before every occupied slot gets setInit with the new boost.
		if (prevTrainingBoost_ > trainBoost_)
		{
			for (int i = 0; i < perfectProgress_.Length; i++)
			{
				if (facilityLevels_[i] == 0)
					continue;

				perfectProgress_[i].init(facilityLevels_[i], instBoost);
			}
		}

		prevTrainingBoost_ = trainBoost_;

		for (int i = 0; i < perfectProgress_.Length; i++)
		{
			if (facilityLevels_[i] == 0)
				continue;

			perfectProgress_[i].setInit(facilityLevels_[i], instBoost, 0.5f);

			facilityRates_[i].Text = getTrainPerfectChance(TrainingParam.GetTrainingPerfectChance(facilityLevels_[i], instBoost));
		}
	}

	private void setNumBoostHosesText(int numUsedHorses)
	{
		// E.g. 3 gives "3頭".
		numBoostHorsesText_.Text = string.Format("{0}頭", numUsedHorses);
	}

	private void OnClickInfo(GameObject dialog, int buttonNo)
	{
		if (buttonNo < 0)
			return ;

		GameObject.Destroy(dialog);
	}

	// end of little routine

	// Use this for initialization
	//
	void Start()
	{
		GameContext context = GameContext.instance;

		context.receiveMessageAsBool(GameContext.MessageID.Param0, ref callFromShop_);
		// From the shop only the gatcha root mask is cleared; otherwise the 3D camera is hidden
		// and locked and the common menu hidden, which close() reverses.
		if (callFromShop_)
			Scene_Gatcha.clearSceneRootMask();
		else
		{
			MainMenuCamera.Visible3D(false);
			MainMenuCamera.LockCamera(true);
			Scene_CommonMenu.SetVisible(false);
		}

		uint expRankMax;
		int expRankLevel;
		int nextLvExp;
		OwnerRankExpTable.GetRankNextExp(out expRankMax, out expRankLevel, out nextLvExp, GameContext.instance.mUserData.mGamePoint.mEXP);

		// state
		//
		isInTutorial_ = QuestMng.instance.isInvokeTutorial();

		// buttons.
		//
		close_.SetValueChangedDelegate(OnClickClose);
		reset_.SetValueChangedDelegate(OnClickReset);
		finish_.SetValueChangedDelegate(OnClickFinish);
		shop_.SetValueChangedDelegate(OnClickShop);

		// OnDestroy unsubscribes under the same isInTutorial_ test, so the flag must hold the same
		// value at both points.
		if (isInTutorial_)
			reset_.controlIsEnabled = false;
		else
			BoostDataUpdater.AddOnUpdateDelegate(OnUpdateBoostData);


		GameObject go = (GameObject)GameObject.Instantiate(bgmPrefab_);
		go.transform.parent = this.transform;
		bgm_ = go.GetComponent<AudioFadeEffect>();
		bgm_.play();
		{
			AudioDB db = context.mAudioDB;
			AudioSource source = db.get(AudioDB.Category.System, (int)AudioDB.System.ok);
			reset_.soundOnClick = source;
			shop_.soundOnClick = source;
			finish_.soundOnClick = source;
			close_.soundOnClick = db.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		}

		// Gauges are seeded from the stored boost before the list loads.
		initTrainUp(context.mUserData.mTrainingBoost);

		StartCoroutine(updateLoad());
	}

	// Update is called once per frame
	//
	void Update()
	{
		if (prevTrainingBoost_ != trainBoost_)
			setTrainUp(trainBoost_);

		// Reload waits for a finished load and no running add sequence; resetting the counter
		// folds several notifications into one reload.
		if (loaded_ && seqAddTrainBoost_ == null && boostDataUpdated_ > 0)
		{
			boostDataUpdated_ = 0;

			// Cleared at once so this branch cannot fire again before updateLoad finishes, and so
			// Reset and Finish stay blocked meanwhile.
			loaded_ = false;

			initTrainUp(GameContext.instance.mUserData.mTrainingBoost);
			StartCoroutine(updateLoad());
		}
	}


	void OnDestroy()
	{
		if (lockUI_)
		{
			lockUI_ = false;
			UIManager.instance.UnlockInput();
		}

		if (isInTutorial_ == false)
			BoostDataUpdater.RemoveOnUpdateDelegate(OnUpdateBoostData);

		GameContext.unloadAssets();
	}

	void OnUpdateBoostData()
	{
		boostDataUpdated_++;
	}

	/// <summary>
	/// Returns true when v0 sorts before v1. Used entries come first; within the same used state,
	/// higher mItemRarity comes first, then smaller mTrainingEffTime. E.g. a used rarity-3 horse
	/// precedes an unused rarity-5 one; unused rarity-4 horses with times 10 and 20 order 10 first.
	/// Equal entries return false.
	/// </summary>
	bool CompTmpEntryUsed(TmpEntry v0, TmpEntry v1)
	{
		if (v0.used_)
		{
			if (v1.used_)
			{
			   	if (v1.horseData_.mItemRarity == v0.horseData_.mItemRarity)
					return v0.horseData_.mTrainingEffTime < v1.horseData_.mTrainingEffTime;

				return v1.horseData_.mItemRarity < v0.horseData_.mItemRarity;
			}

			return true;
		}

		if (v1.used_)
			return false;

	   	if (v1.horseData_.mItemRarity == v0.horseData_.mItemRarity)
			return v0.horseData_.mTrainingEffTime < v1.horseData_.mTrainingEffTime;

		return v1.horseData_.mItemRarity < v0.horseData_.mItemRarity;
	}

	IEnumerator updateLoad()
	{
		loaded_ = false;

		_NetTask.UserData userData = GameContext.instance.mUserData;
		ItemHorseDataParam horseDataParam = GameContext.instance.mItemHorseDataParam;

		_NetTask.ItemHorseData[] itemHorses = userData.mItemHorse;

		total_ = 0;

		// Sized for both source arrays; the buffer is reallocated only when too small, so slots
		// past numActiveHorses_ can hold stale entries and every loop stops at numActiveHorses_.
		int length = itemHorses.Length + userData.mTrainingBoostData.Length;
		if (itemHorseData_ == null)
			itemHorseData_ = new TmpEntry[length];
		else if(itemHorseData_.Length < length)
			itemHorseData_ = new TmpEntry[length];

		numActiveHorses_ = 0;

		_NetTask.HorseData horseData;
		// First pass: boost entries with non-zero item and unique IDs and known horse data become
		// used rows, counted in total_.
		foreach (_NetTask.TrainingBoostData boostData in userData.mTrainingBoostData)
		{
			if (boostData.mHorseItemID == 0)
				continue;

			if (boostData.mHorseUniqueID == 0)
				continue;
				
			if (horseDataParam.TryGetItemHorseData(boostData.mHorseItemID, out horseData) == false)
				continue;

			if (itemHorseData_[numActiveHorses_] == null)
				itemHorseData_[numActiveHorses_] = new TmpEntry();

			itemHorseData_[numActiveHorses_].used_ = true;
		   	itemHorseData_[numActiveHorses_].horseData_ = horseData;	   
		   	// Used rows carry boostData_ with a null itemHorse_; unused rows carry the reverse.
		   	itemHorseData_[numActiveHorses_].itemHorse_ = null;
		   	itemHorseData_[numActiveHorses_].boostData_ = boostData;
	   		total_++;
			
			numActiveHorses_++;
		}
		
		// Both counts start at the committed total, before any selection.
		numAddHorses_ = numActiveHorses_;
		numPrevAddHorses_ = numActiveHorses_;

		foreach (_NetTask.ItemHorseData itemHorse in itemHorses)
		{
			if (itemHorse.mItemHorseID == 0)
				continue;

			if (itemHorse.mUniqueID == 0)
				continue;

			if (horseDataParam.TryGetItemHorseData(itemHorse.mItemHorseID, out horseData) == false)
				continue;

			// Retired horses are not offered.
			if (horseData.mRetired != 0)
				continue;

			if (itemHorseData_[numActiveHorses_] == null)
				itemHorseData_[numActiveHorses_] = new TmpEntry();

			itemHorseData_[numActiveHorses_].itemHorse_ = itemHorse;
		   	itemHorseData_[numActiveHorses_].horseData_ = horseData;
			itemHorseData_[numActiveHorses_].used_ = false;
			itemHorseData_[numActiveHorses_].boostData_ = null;

			numActiveHorses_++;
		}
		
		// Each yield return 0 waits one frame, spreading the work across frames.
		yield return 0;

		// Only the filled prefix is sorted.
		Sort.introsort<TmpEntry>(itemHorseData_, numActiveHorses_, CompTmpEntryUsed);

		setNumBoostHosesText(numAddHorses_);
		
		yield return 0;

		scroll_.ClearList(true);
		CustomSlider slider = scroll_.GetComponent<CustomSlider>();

		// One row is instantiated per frame, and the slider is resized after each add.
		for (uint i = 0; i < numActiveHorses_; i++)
		{
			GameObject entry = (GameObject)GameObject.Instantiate(infoTrainHorsePrefab_);

			InfoTrainItemHorse infoTrainItemHorse = entry.GetComponent<InfoTrainItemHorse>();

			infoTrainItemHorse.set(itemHorseData_[i], itemHorseData_[i].used_, this);

			scroll_.AddItem(entry);
			slider.setSliderSize();
			
			yield return 0;
		}

		scrollTo();

		yield return 0;

		GameContext.GC();

		// Enables Reset, Finish and the reload check in Update.
		loaded_ = true;
	}

	private void scrollTo()
	{
		// With committed horses, scrolls to index total_, the first unused row. Otherwise focus is
		// 3 when there are more than 3 rows, else half the count: 3 rows give 1, 2 give 1, 1 or 0
		// give 0.
		if (total_ > 0)
		{
			scroll_.ScrollToItem(total_, Scene_InfoTrain2.ScrollTime);
			return;
		}

		int focus = ((numActiveHorses_ > 3) ? 3 : numActiveHorses_ >> 1);
		scroll_.ScrollToItem(focus, Scene_InfoTrain2.ScrollTime);
	}

	public void OnClickClose(IUIObject obj)
	{
		// Closing is ignored while an add sequence runs.
		if (seqAddTrainBoost_ == null)
			close();
	}

	// call from ok popup.
	//
	public void OnClickReset(IUIObject obj)
	{
		if (loaded_ == false)
			return ;

		InfoTrainItemHorse horse = null;

		// Counts and boost are overwritten after this loop, so the result does not depend on
		// whether clearing Use reports back through OnClickHorse.
		for (int i = 0; i < scroll_.Count; i++)
		{
			horse = scroll_.GetItem(i).gameObject.GetComponent<InfoTrainItemHorse>();
			if (horse != null && horse.Use)
				horse.Use = false;
		}

		numAddHorses_ = numPrevAddHorses_;

		// Update sees the changed trainBoost_ and redraws the gauges.
		trainBoost_ = GameContext.instance.mUserData.mTrainingBoost;
	}

	public void OnClickFinish(IUIObject obj)
	{
		if (loaded_ == false)
			return ;

		// At least one newly selected horse is needed.
		if (numAddHorses_ <= numPrevAddHorses_)
			return ;

		if (seqAddTrainBoost_ != null)
			return ;

		seqAddTrainBoost_ = (GameObject)GameObject.Instantiate(seqAddTrainBoostPrefab_);
		seqAddTrainBoost_.transform.parent = this.transform;

		seqAddTrainBoost_.GetComponent<SeqAddTrainBoost>().set(scroll_, OnFinishAddTrainBoost);
	}

	public void OnFinishAddTrainBoost(bool success)
	{
		// On success the committed boost is read back from user data, gauges animate, the list
		// reloads and the updater timer is reset; on failure the selection is reset. The sequence
		// object is destroyed in both cases.
		if (success)
		{
			uint trainBoost = GameContext.instance.mUserData.mTrainingBoost;

			startTrainUp(trainBoost);
			StartCoroutine(playAddTrainBoostSE());

			StartCoroutine(updateLoad());

			BoostDataUpdater.ResetUpdateTime();
		}
		else
		{
			OnClickReset(null);
		}

		ObjectUtil.destroyGameObject(ref seqAddTrainBoost_);
	}

	private IEnumerator playAddTrainBoostSE()
	{
		// Input stays locked for the 2 seconds the gauge sound plays.
		UIManager.instance.LockInput();
		lockUI_ = true;

		AudioDB audioDB = GameContext.instance.mAudioDB;

		AudioSource boostSE = tyoukyouGauge_.GetComponent<AudioSource>();
		AudioSource stopSE = tyoukyouGaugeEnd_.GetComponent<AudioSource>();

		boostSE.Play();
		yield return new WaitForSeconds(2.0f);

		lockUI_ = false;
		UIManager.instance.UnlockInput();

		// The end sound plays and the loop stops before the result dialog opens.
		ObjectUtil.PlayOneShot(stopSE);
		boostSE.Stop();

		OnFinishTrainBoostGaugeAnim();
	}

	public void OnFinishTrainBoostGaugeAnim()
	{
		CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;
		db.createDialog(CommonDialog.ID.AddTrainBoost, OnAddTrainResultClick, true, -22f);
	}

	public void OnAddTrainResultClick(GameObject dialog, int buttonNo)
	{
		if (buttonNo < 0)
			return ;

		ObjectUtil.destroyGameObject(ref seqAddTrainBoost_);

		GameObject.Destroy(dialog);
	}

	public bool canOneMore()
	{
		// numAddHorses_ includes committed horses. At 30 or more, the warning dialog opens only if
		// none is showing, and false is returned.
		if (numAddHorses_ < 30)
			return true;

		if (dialog_ == null)
		{
			CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;
			dialog_ = db.createDialog(CommonDialog.ID.WarnMaxTrainHorses, OnMaxError, true, -22f);
		}
		return false;
	}

	// normal.
	//
	private void OnMaxError(GameObject dialog, int buttonNo)
	{
		if (buttonNo < 0)
			return ;

		// Cleared so the warning can appear again next time the limit is hit.
		ObjectUtil.destroyGameObject(ref dialog_);
	}

	public void OnClickHorse(_NetTask.HorseData horseData, UIListItemContainer listObj, bool use)
	{
		updateStatus(horseData, use);
	}

	/// <summary>
	/// E.g. trainBoost_ 100 with a horse of mTrainingEffPoint 25 becomes 125 on select and 100
	/// again on deselect.
	/// </summary>
	private void updateStatus(_NetTask.HorseData horseData, bool use)
	{
		if (use)
		{
			numAddHorses_++;
			trainBoost_ += horseData.mTrainingEffPoint;
		}
		else
		{
			numAddHorses_--;
			trainBoost_ -= horseData.mTrainingEffPoint;
		}

		setNumBoostHosesText(numAddHorses_);
	}

	public void OnClickShop(IUIObject obj)
	{
		if (seqAddTrainBoost_ != null)
			return ;

		GameContext context = GameContext.instance;
		context.sendMessage(GameContext.MessageID.Gatcha, 0);

		// Param0 = true is the flag Start reads into callFromShop_.
		context.sendMessage(GameContext.MessageID.Param0, true);

		GameContext.loadSceneAdditive(GameContext.Scene.Gatcha);

		if (bgm_ != null)
		{
			bgm_.stopOverScene();
			bgm_ = null;
		}

		// The mask is later cleared by Start on the callFromShop_ path.
		Scene_Gatcha.createSceneRootMask(maskPrefab_);

		if (bgm_ != null)
		{
			bgm_.stopOverScene();
			bgm_ = null;
		}

		GameObject.Destroy(gameObject);
	}

	private void close()
	{
		MainMenuCamera.Visible3D(true);
		MainMenuCamera.LockCamera(false);
		Scene_CommonMenu.SetVisible(true);

		if (bgm_ != null)
		{
			bgm_.stopOverScene();
			bgm_ = null;
		}

		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// One list row: a committed boost entry or an unused item horse, plus its horse data.
	/// </summary>
	public class TmpEntry
	{
		public _NetTask.ItemHorseData itemHorse_;
		public _NetTask.HorseData horseData_;
		public _NetTask.TrainingBoostData boostData_;
		public bool used_;
	}
}
