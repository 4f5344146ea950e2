/*
 * Drives an owner-rank-change presentation as a per-frame state machine. A start overload records
 * the clamped previous and next ranks and picks an entry state, Update pumps mode_, and each State
 * member has a matching _Init or _Proc handler that either shows a dialog or runs a network task.
 * Dialog buttons call OnClickNext or OnClickNextSecond, which destroy the dialog and enter
 * whatever nextState_ the handler stored before showing it. After the rank scenes, the achievement
 * fetch loop requests each unflagged rank achievement in a range and shows a dialog for every
 * feature that became available. Finally the mission status is refreshed, the finish delegate
 * receives the achievement rewards, and the object destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class SeqOwnerRankUp : CategoryIconHolderSimple
{
	/// <summary>
	/// Entry path picked in start: GetReward jumps straight to the achievement fetch, the others go
	/// through RankUpSceneSelect, where None closes at once and any mode other than UpFirst or
	/// UpGone falls to the Second states.
	/// </summary>
	public enum SeqMode
	{
		UpFirst,
		UpGone,
		GetReward,
		UpSecond2,
		None
	}

	/// <summary>
	/// Every member has a same-named _Init or _Proc handler below; Init is never set by this code.
	/// </summary>
	private enum State
	{
		Init,
		FetchInventories,
		GetInventories,
		GetDailyMissionStatus,
		InventoriesLoopSelect,
		ShowInventories,
		RankUpSceneSelect,
		First01,
		First02,
		First03,
		Gone01,
		Gone02,
		Gone03,
		Gone04,
		Second01,
		Second02,
		Second03,
		FetchDailyMissionStatus,
		End
	}

	/// <summary>
	/// Indexes into prevInventories and the order in which reflectionNewInventories checks
	/// features; INV_MAX equals the array length of 5.
	/// </summary>
	private enum INV
	{
		INV_VETERAN_OK,
		INV_FRIEND_RACE_OK,
		INV_OWNER_CLASS_RACE_OK,
		INV_HASTENGROW_OK,
		INV_NICKNAME_PLATE_OK,
		INV_MAX
	}

	/// <summary>
	/// Each value is the index of its own name in Key, so the order must match that array;
	/// ShowInventories adds currInvCheck_ to VeteranUnlock, so the four unlock keys must stay
	/// consecutive and in INV order. None lies past the array and createDialog turns it into an
	/// empty string.
	/// </summary>
	private enum KeyID
	{
		Rank1stTitle,
		Rank1st01,
		Rank1st02,
		Rank1st03,
		RankGoneTitle,
		RankGone01,
		RankGone02,
		RankGone03,
		RankGone04,
		Rank2ndTitle01,
		Rank2ndTitle03a,
		Rank2ndTitle03b,
		Rank2ndTitle03c,
		Rank2ndTitle04,
		Rank2nd01a,
		Rank2nd01b,
		Rank2nd02,
		Rank2nd03a,
		Rank2nd03b,
		Rank2nd03c,
		Rank2nd04,
		RankBtn01,
		RankBtn02,
		RankBtn03,
		VeteranUnlock,
		FriendRaceUnlock,
		OwnerClassRaceUnlock,
		HastenGrowUnlock,
		None
	}

	private enum Image
	{
		Umako,
		NextRank,
		None
	}

	/// <summary>
	/// Receives the rewards from the last successful achievement reply, or null if no request
	/// succeeded.
	/// </summary>
	public delegate void OnFinishDelegate(_NetTask.ObjectData[] achievementRewards = null);

	/// <summary>
	/// Text-table keys read as Key[(int)KeyID], one for each KeyID member before None.
	/// </summary>
	private static readonly string[] Key = new string[28]
	{
		"Rank1stTitle", "Rank1st01", "Rank1st02", "Rank1st03", "RankGoneTitle", "RankGone01", "RankGone02", "RankGone03", "RankGone04", "Rank2ndTitle01",
		"Rank2ndTitle03a", "Rank2ndTitle03b", "Rank2ndTitle03c", "Rank2ndTitle04", "Rank2nd01a", "Rank2nd01b", "Rank2nd02", "Rank2nd03a", "Rank2nd03b", "Rank2nd03c",
		"Rank2nd04", "RankBtn01", "RankBtn02", "RankBtn03", "VeteranUnlock", "FriendRaceUnlock", "OwnerClassRaceUnlock", "HastenGrowUnlock"
	};

	/// <summary>
	/// Empty argument list for dialog texts without format placeholders.
	/// </summary>
	private static readonly object[] ParamNull = new object[0];

	/// <summary>
	/// Overwritten by every start call.
	/// </summary>
	[SerializeField]
	private SeqMode seqStartMode_;

	public GameObject[] ownerRankPrefabs_;

	public Texture2D umako33_;
	public GameObject owner_rank_up_;

	public GameObject owner_rank_down_;

	public GameObject ownerRankBonusDialogPrefab_;

	public GameObject ownerRankBonusPrefab_;

	public GameObject ownerRankBonusNextPrefab_;

	public GameObject itemCardPrefab_;

	public GameObject horseCardPrefab_;

	/// <summary>
	/// State machine pumped from Update; every handler moves on through mode_.Set.
	/// </summary>
	private Util.Mode<SeqOwnerRankUp, State> mode_;

	private OnFinishDelegate onFinishDelegate_;

	/// <summary>
	/// Clamped to 0..26 in start before it is used to index rank tables and prefabs.
	/// </summary>
	private uint prevRank_;

	private uint nextRank_;

	private string prevPrefix_;

	private string nextPrefix_;

	private string prevName_;

	private string nextName_;

	private string prevOrder_;

	private AudioSource seDown_;

	/// <summary>
	/// Fade wrapper on a child copy of owner_rank_up_, so the prefab asset itself is not modified.
	/// </summary>
	private AudioFadeEffect seUp_;

	/// <summary>
	/// Fade target volume, read from the prefab's AudioSource in Awake.
	/// </summary>
	private float maxVolumeUp_;

	/// <summary>
	/// State entered when the current dialog is dismissed; handlers set it before creating the
	/// dialog.
	/// </summary>
	private State nextState_;

	/// <summary>
	/// Scan position in INV order; initInventories resets it to 0 for each achievement reply.
	/// </summary>
	private int currInvCheck_;

	/// <summary>
	/// Unlock states captured before an achievement reply is applied to user data, compared against
	/// live values to detect newly unlocked features.
	/// </summary>
	private bool[] prevInventories = new bool[5];

	/// <summary>
	/// -1 makes the next FetchInventories_Init begin at fetchInventoriesRankStart_.
	/// </summary>
	private int fetchInventoriesRankCurr_ = -1;

	private int fetchInventoriesRankStart_;

	private int fetchInventoriesRankMax_;

	/// <summary>
	/// State entered once no rank in the range is left to request.
	/// </summary>
	private State fetchInventoriesNextState_;

	/// <summary>
	/// Current achievement request; OnClickGetNickNamePlate still reads its result, so it is only
	/// replaced by the next FetchInventories_Init.
	/// </summary>
	private _NetTask.TaskBase task_;

	private _NetTask.TaskBase missiontask_;

	private _NetTask.ObjectData[] achievementRewards_;

	private GameObject dialog_;

	/// <summary>
	/// Terminates any request still running when the object is destroyed mid-sequence.
	/// </summary>
	private void OnDestroy()
	{
		if (task_ != null)
		{
			task_.Term();
			task_ = null;
		}
		if (missiontask_ != null)
		{
			missiontask_.Term();
			missiontask_ = null;
		}
	}

	/// <summary>
	/// mode_ is built here, so start must only be called after Awake has run.
	/// </summary>
	private void Awake()
	{
		mode_ = new Util.Mode<SeqOwnerRankUp, State>(this);
		maxVolumeUp_ = owner_rank_up_.GetComponent<AudioSource>().volume;
		GameObject upSound = UnityEngine.Object.Instantiate(owner_rank_up_) as GameObject;
		upSound.transform.parent = base.transform;
		seUp_ = upSound.AddComponent<AudioFadeEffect>();
		seDown_ = owner_rank_down_.GetComponent<AudioSource>();
	}

	private void Update()
	{
		mode_.Proc();
	}

	/// <summary>
	/// Examples: 3→3 gives None, 5→8 gives UpGone, 2→4 gives UpFirst, and 8→10 gives None. Because
	/// only nextRank is tested last, a drop such as 5→3 also returns UpFirst.
	/// </summary>
	public static SeqMode getMode(uint prevRank, uint nextRank)
	{
		if (prevRank == nextRank)
		{
			return SeqMode.None;
		}
		if (prevRank <= 6 && nextRank >= 7)
		{
			return SeqMode.UpGone;
		}
		if (nextRank <= 6)
		{
			return SeqMode.UpFirst;
		}
		return SeqMode.None;
	}

	public void start(uint prevRank, uint nextRank, OnFinishDelegate onFinishDelegate)
	{
		// Clamp works on int, so a uint above int.MaxValue wraps negative and becomes 0; 30
		// becomes 26.
		prevRank_ = (uint)Mathf.Clamp((int)prevRank, 0, 26);
		nextRank_ = (uint)Mathf.Clamp((int)nextRank, 0, 26);
		start(getMode(prevRank_, nextRank_), onFinishDelegate);
	}

	/// <summary>
	/// Lets the caller force a mode, such as GetReward or UpSecond2, that getMode never returns.
	/// </summary>
	public void start(SeqMode mode, uint prevRank, uint nextRank, OnFinishDelegate onFinishDelegate)
	{
		prevRank_ = (uint)Mathf.Clamp((int)prevRank, 0, 26);
		nextRank_ = (uint)Mathf.Clamp((int)nextRank, 0, 26);
		start(mode, onFinishDelegate);
	}

	private void start(SeqMode mode, OnFinishDelegate onFinishDelegate)
	{
		onFinishDelegate_ = onFinishDelegate;
		getRankString(out prevPrefix_, out prevName_, prevRank_);
		getRankString(out nextPrefix_, out nextName_, nextRank_);
		seqStartMode_ = mode;
		fetchInventoriesRankCurr_ = -1;
		fetchInventoriesRankStart_ = 0;
		// Default fetch range for paths that reach FetchInventories without resetting it (the
		// Second path): prev 4 and next 5 give max 4, while prev 8 and next 10 give max 10.
		fetchInventoriesRankMax_ = (int)((prevRank_ >= 6) ? nextRank_ : prevRank_);
		if (mode == SeqMode.GetReward)
		{
			// GetReward requests achievements for ranks prevRank..nextRank inclusive, skipping
			// every rank scene.
			fetchInventoriesRankStart_ = (int)prevRank_;
			fetchInventoriesRankMax_ = (int)nextRank_;
			fetchInventoriesNextState_ = State.FetchDailyMissionStatus;
			nextState_ = State.FetchInventories;
			mode_.Set(State.FetchInventories);
		}
		else if (mode == SeqMode.UpSecond2)
		{
			fetchInventoriesNextState_ = State.FetchDailyMissionStatus;
			nextState_ = State.RankUpSceneSelect;
			mode_.Set(State.RankUpSceneSelect);
		}
		else
		{
			fetchInventoriesNextState_ = State.FetchDailyMissionStatus;
			nextState_ = State.RankUpSceneSelect;
			mode_.Set(State.RankUpSceneSelect);
		}
	}

	private void Init_Init()
	{
	}

	/// <summary>
	/// Walks ranks from fetchInventoriesRankCurr_ up to the max, advancing past ranks whose
	/// achievement bit 354+rank is already set, and stops at the first unset one to build its
	/// request. Example: start 0, max 3, with bits 354 and 355 set leaves curr at 2 and requests
	/// 356. The null check below depends on destroyTask leaving task_ null.
	/// </summary>
	private void FetchInventories_Init()
	{
		ObjectUtil.destroyTask(ref task_);
		if (fetchInventoriesRankCurr_ == -1)
		{
			fetchInventoriesRankCurr_ = fetchInventoriesRankStart_;
		}
		int firstRank = fetchInventoriesRankCurr_;
		int maxRank = fetchInventoriesRankMax_;
		if (firstRank <= maxRank)
		{
			BitArray bitArray = new BitArray(GameContext.instance.mUserData.mPlayData.mAchievementFlag);
			for (int j = firstRank; j <= maxRank; j++)
			{
				if (!bitArray.Get(354 + j))
				{
					_NetTask.AchievementReqPacket packet = new _NetTask.AchievementReqPacket();
					packet.mUserID = GameContext.instance.mUserData.mUserID;
					packet.mAchievementID = (_NetTask.ACHIEVEMENT_ID)(354 + j);
					task_ = new _NetTask.TaskBase(packet);
					break;
				}
				fetchInventoriesRankCurr_++;
			}
		}
		if (task_ == null)
		{
			nextState_ = fetchInventoriesNextState_;
		}
		else
		{
			nextState_ = State.GetInventories;
		}
		mode_.Set(nextState_);
	}

	/// <summary>
	/// Polled every frame until the task is done; on a failed reply it still moves to the next rank
	/// without showing any dialog.
	/// </summary>
	private void GetInventories_Proc()
	{
		task_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat != _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			return;
		}
		_NetTask.AchievementReqPacket achievementReqPacket = task_.GetRequest() as _NetTask.AchievementReqPacket;
		_NetTask.AchievementRepPacket achievementRepPacket = task_.GetResult() as _NetTask.AchievementRepPacket;
		if (achievementRepPacket.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
		{
			// Must run before DataSyncHelper applies the reply, so prevInventories holds the state
			// from before this achievement.
			initInventories(achievementRepPacket);
			achievementRewards_ = achievementRepPacket.mReward;
			new _NetTask.DataSyncHelper(GameContext.instance.mUserData).Update(achievementReqPacket, achievementRepPacket);
		}
		nextState_ = State.InventoriesLoopSelect;
		mode_.Set(nextState_);
	}

	/// <summary>
	/// Shows the next newly unlocked feature for this reply, or moves fetchInventoriesRankCurr_
	/// past the rank just requested and fetches again.
	/// </summary>
	private void InventoriesLoopSelect_Init()
	{
		if (reflectionNewInventories())
		{
			nextState_ = State.ShowInventories;
			mode_.Set(nextState_);
		}
		else
		{
			nextState_ = State.FetchInventories;
			mode_.Set(nextState_);
			fetchInventoriesRankCurr_++;
		}
	}

	private void ShowInventories_Init()
	{
		nextState_ = State.InventoriesLoopSelect;
		// The first four indices map to consecutive unlock texts, so currInvCheck_ 2 shows
		// OwnerClassRaceUnlock; their button returns through OnClickNext to InventoriesLoopSelect.
		switch ((INV)currInvCheck_)
		{
		case INV.INV_VETERAN_OK:
		case INV.INV_FRIEND_RACE_OK:
		case INV.INV_OWNER_CLASS_RACE_OK:
		case INV.INV_HASTENGROW_OK:
			createDialog(KeyID.None, KeyID.VeteranUnlock + currInvCheck_, KeyID.RankBtn02, Image.None, true, false, ParamNull);
			break;
		case INV.INV_NICKNAME_PLATE_OK:
		{
			string prefix;
			string name;
			// Names the rank whose achievement produced the nickname plate.
			getRankString(out prefix, out name, (uint)fetchInventoriesRankCurr_);
			CommonDialog.CommonDialogDB mCommonDialogDB = GameContext.instance.mCommonDialogDB;
			mCommonDialogDB.setString(CommonDialog.ParamID.NextOwnerRankSafix, name);
			Texture2D mTexture3 = umako33_;
			Rect mIconUVRect2 = ObjectUtil.pixelToUV(mTexture3.width, mTexture3.height, mTexture3.width, mTexture3.height);
			mCommonDialogDB.setTexture(mTexture3, mIconUVRect2, mTexture3.width, mTexture3.height, null);
			mCommonDialogDB.createDialog(CommonDialog.ID.GetNickNamePlate, OnClickGetNickNamePlate, true, -22f);
			break;
		}
		}
		// Advances past the feature just shown, so the next scan resumes after it.
		currInvCheck_++;
	}

	/// <summary>
	/// Negative button numbers are ignored. Otherwise the dialog shows the first nickname reward
	/// from the current reply in an item dialog, which closes through OnClickNext, or enters
	/// nextState_ directly if there is none.
	/// </summary>
	private void OnClickGetNickNamePlate(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog);
			if (task_ != null)
			{
				_NetTask.AchievementRepPacket achievementRepPacket = task_.GetResult() as _NetTask.AchievementRepPacket;
				ObjectParam mObjectParam = GameContext.instance.mObjectParam;
				foreach (_NetTask.ObjectData objectData in achievementRepPacket.mReward)
				{
					if (objectData != null && objectData.mObjectType != 0)
					{
						ObjectParam.ObjectInfo objectInfo;
						if (mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objectData.mObjectType, out objectInfo) && (objectInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_UPPER || objectInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_LOWER))
						{
							ItemGetDialog.createInstance(objectData, OnClickNext, true, false, -22f, ItemGetDialog.BackType.Normal);
							return;
						}
					}
				}
			}
			mode_.Set(nextState_);
		}
	}

	/// <summary>
	/// prevOrder_ takes index 1 of the earnings ranking, the same term used for the Second01
	/// display.
	/// </summary>
	private void RankUpSceneSelect_Init()
	{
		SeqMode seqMode = seqStartMode_;
		if (seqMode == SeqMode.None)
		{
			close();
			return;
		}
		_NetTask.PlayData mPlayData = GameContext.instance.mUserData.mPlayData;
		prevOrder_ = DOCMStringUtil.getSeparatedNumString(mPlayData.mTermEarningsRanking[1]);
		switch (seqMode)
		{
		case SeqMode.UpFirst:
			mode_.Set(State.First01);
			break;
		case SeqMode.UpGone:
			mode_.Set(State.Gone01);
			break;
		default:
			mode_.Set(State.Second01);
			break;
		}
	}

	private void First01_Init()
	{
		nextState_ = State.First02;
		createDialog(KeyID.Rank1stTitle, KeyID.Rank1st01, KeyID.RankBtn01, Image.None, true, false, ParamNull);
	}

	private void First02_Init()
	{
		nextState_ = State.First03;
		// prevName_ and nextName_ fill placeholders {0} and {1} of the Rank1st02 text; the rank-up
		// sound fades in from volume 0.
		createDialog(KeyID.Rank1stTitle, KeyID.Rank1st02, KeyID.RankBtn01, Image.NextRank, false, true, prevName_, nextName_);
		seUp_.set(0f, maxVolumeUp_);
		seUp_.play();
	}

	/// <summary>
	/// Runs without a dialog: rescans achievements for ranks 0..nextRank_, then refreshes mission
	/// status.
	/// </summary>
	private void First03_Init()
	{
		fetchInventoriesRankCurr_ = -1;
		fetchInventoriesRankStart_ = 0;
		fetchInventoriesRankMax_ = (int)nextRank_;
		fetchInventoriesNextState_ = State.FetchDailyMissionStatus;
		nextState_ = State.FetchInventories;
		mode_.Set(nextState_);
	}

	private void Gone01_Init()
	{
		nextState_ = State.Gone02;
		createDialog(KeyID.RankGoneTitle, KeyID.RankGone01, KeyID.RankBtn01, Image.None, true, true, ParamNull);
	}

	private void Gone02_Init()
	{
		nextState_ = State.Gone03;
		createDialog(KeyID.RankGoneTitle, KeyID.RankGone02, KeyID.RankBtn01, Image.NextRank, false, true, ParamNull);
		seUp_.set(0f, maxVolumeUp_);
		seUp_.play();
	}

	private void Gone03_Init()
	{
		nextState_ = State.Gone04;
		createDialog(KeyID.RankGoneTitle, KeyID.RankGone03, KeyID.RankBtn01, Image.None, true, false, ParamNull);
	}

	/// <summary>
	/// Sets the same fetch range as First03, but FetchInventories is entered only after this
	/// dialog's button is pressed.
	/// </summary>
	private void Gone04_Init()
	{
		fetchInventoriesRankCurr_ = -1;
		fetchInventoriesRankStart_ = 0;
		fetchInventoriesRankMax_ = (int)nextRank_;
		fetchInventoriesNextState_ = State.FetchDailyMissionStatus;
		nextState_ = State.FetchInventories;
		createDialog(KeyID.RankGoneTitle, KeyID.RankGone04, KeyID.RankBtn02, Image.None, true, false, ParamNull);
	}

	private void setOKButtonSE(UIButton button)
	{
		AudioDB mAudioDB = GameContext.instance.mAudioDB;
		button.soundOnClick = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
	}

	/// <summary>
	/// Horse items get a horse card built from the horse data for that item ID; other items get a
	/// generic card. Both register this object as the DepotItem holder.
	/// </summary>
	protected GameObject createItemCard(_NetTask.ObjectData objData)
	{
		GameObject card;
		if (ObjectUtil.isItemHorse(objData.mObjectType))
		{
			card = (UnityEngine.Object.Instantiate(horseCardPrefab_) as GameObject);
			_NetTask.HorseData horseDataFromItemID = ObjectUtil.getHorseDataFromItemID(objData.mObjectType);
			card.GetComponent<DepotItem>().set(horseDataFromItemID, this, false);
		}
		else
		{
			card = (UnityEngine.Object.Instantiate(itemCardPrefab_) as GameObject);
			card.GetComponent<DepotItem>().set(objData, this);
		}
		return card;
	}

	private void Second01_Init()
	{
		// Unlocked again in close.
		MainMenuCamera.LockCamera(true);
		nextState_ = State.Second02;
		_NetTask.PlayData mPlayData = GameContext.instance.mUserData.mPlayData;
		dialog_ = UnityEngine.Object.Instantiate(ownerRankBonusPrefab_) as GameObject;
		SpriteText rankText = dialog_.transform.FindChild("text_ownerrank").GetComponent<SpriteText>();
		SpriteText earningsText = dialog_.transform.FindChild("text_moeny").GetComponent<SpriteText>();
		SpriteText rankingText = dialog_.transform.FindChild("text_rank").GetComponent<SpriteText>();
		TextTable textTable = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
		rankText.Text = textTable.get(GameStatic.RankExpKey[nextRank_]);
		earningsText.Text = DOCMStringUtil.getEarningStr(mPlayData.mTermEarnings[1], false, DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE);
		uint earningsRanking = mPlayData.mTermEarningsRanking[1];
		// State 1 and state 2 each get a fixed label; any other state shows the separated ranking
		// number with a suffix.
		int termRankingState = GameStatic.getTermRankingState(mPlayData.mTermEarnings[1], earningsRanking);
		if (termRankingState != 1)
		{
			if (termRankingState == 2)
			{
				rankingText.Text = "集計中";
			}
			else
			{
				rankingText.Text = DOCMStringUtil.getSeparatedNumString(earningsRanking) + "位";
			}
		}
		else
		{
			rankingText.Text = "ランク外";
		}
		UIButton okButton = dialog_.transform.FindChild("button").GetComponent<UIButton>();
		okButton.SetValueChangedDelegate(OnClickNextSecond);
		setOKButtonSE(okButton);
	}

	private void Second02_Init()
	{
		nextState_ = State.Second03;
		_NetTask.PlayData mPlayData = GameContext.instance.mUserData.mPlayData;
		if (mPlayData.mOwnerClassRewardFlag == 0)
		{
			mPlayData.mOwnerClassRewardFlag = 1;
			mPlayData.mOwnerClassRewardReceived = new _NetTask.ObjectData();
			mPlayData.mOwnerClassRewardReceived.mNum = 2u;
			mPlayData.mOwnerClassRewardReceived.mObjectType = 15007;
			mPlayData.mOwnerClassRewardReceived.mObjectType = 5259;
		}
		_NetTask.ObjectData mOwnerClassRewardReceived = mPlayData.mOwnerClassRewardReceived;
		// Without a recorded reward this step shows no dialog and goes straight to Second03.
		if (mPlayData.mOwnerClassRewardFlag == 0 || mOwnerClassRewardReceived == null || mOwnerClassRewardReceived.mObjectType == 0)
		{
			mode_.Set(nextState_);
			return;
		}
		dialog_ = (UnityEngine.Object.Instantiate(ownerRankBonusDialogPrefab_) as GameObject);
		SpriteText itemText = dialog_.transform.FindChild("text_item").GetComponent<SpriteText>();
		UIButton okButton = dialog_.transform.FindChild("button").GetComponent<UIButton>();
		okButton.SetValueChangedDelegate(OnClickNextSecond);
		setOKButtonSE(okButton);
		ObjectParam.ObjectInfo objinfo;
		if (GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)mOwnerClassRewardReceived.mObjectType, out objinfo))
		{
			itemText.Text = string.Format("{0}x{1}", objinfo.mName, mOwnerClassRewardReceived.mNum);
		}
		GameObject card = createItemCard(mOwnerClassRewardReceived);
		card.transform.parent = dialog_.transform;
		// Places the card inside the bonus dialog, left of the item text.
		card.transform.localPosition = new Vector3(-140f, 0f, -0.4f);
	}

	private void Second03_Init()
	{
		// After this dialog, FetchInventories uses the range set in start, not a reset one.
		nextState_ = State.FetchInventories;
		dialog_ = (UnityEngine.Object.Instantiate(ownerRankBonusNextPrefab_) as GameObject);
		dialog_.GetComponent<OwnerRankBonusNext>().setOnClick(OnClickNextSecond);
	}

	/// <summary>
	/// Shared close handler for all three Second dialogs, which reuse dialog_.
	/// </summary>
	private void OnClickNextSecond(IUIObject obj)
	{
		ObjectUtil.destroyGameObject(ref dialog_);
		mode_.Set(nextState_);
	}

	private void End_Init()
	{
		close();
	}

	/// <summary>
	/// Calls the finish delegate before destroying this object, and unlocks the camera even on
	/// paths that never locked it.
	/// </summary>
	private void close()
	{
		if (onFinishDelegate_ != null)
		{
			onFinishDelegate_(achievementRewards_);
		}
		MainMenuCamera.LockCamera(false);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// The rank indexes both the prefix-key table and the name table.
	/// </summary>
	private void getRankString(out string prefix, out string name, uint rank)
	{
		TextTable textTable = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
		prefix = textTable.get(GameStatic.RankPrefixKey[rank]);
		name = GameStatic.RankName[rank];
	}

	/// <summary>
	/// Each of title, comment and button becomes an empty string for KeyID.None. The comment text
	/// is used as a format string, so with ParamNull it must contain no placeholders. Every dialog
	/// closes through OnClickNext.
	/// </summary>
	private void createDialog(KeyID title, KeyID comment, KeyID button, Image image, bool centering, bool rich, params object[] parms)
	{
		TextTable textTable = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
		string message = (title == KeyID.None) ? string.Empty : textTable.get(Key[(int)title]);
		string text = (comment == KeyID.None) ? string.Empty : textTable.get(Key[(int)comment]);
		string closeBtnText = (button == KeyID.None) ? string.Empty : textTable.get(Key[(int)button]);
		text = string.Format(text, parms);
		Texture2D texture2D = null;
		Rect iconUVRect = default(Rect);
		if (image == Image.Umako)
		{
			texture2D = umako33_;
			iconUVRect = ObjectUtil.pixelToUV(texture2D.width, texture2D.height, texture2D.width, texture2D.height);
		}
		else if (image == Image.NextRank)
		{
			// The icon texture and UVs come from the rank prefab's button frame.
			UIButton rankIcon = ownerRankPrefabs_[nextRank_].GetComponent<UIButton>();
			texture2D = (rankIcon.GetComponent<Renderer>().sharedMaterial.mainTexture as Texture2D);
			iconUVRect = rankIcon.DefaultFrame.uvs;
		}
		GameObject dialog = CommonDialog.createInstance(false, true, false, message, text, null, closeBtnText, OnClickNext, texture2D, iconUVRect, null, true, -22f, centering, rich);
		// Overlays a live copy of the rank prefab 0.2 nearer than the dialog icon and hides the
		// icon, so the rank button replaces the flat image.
		if (image == Image.NextRank)
		{
			GameObject rankButton = createRankButton(nextRank_);
			SimpleSprite icon_ = dialog.GetComponent<CommonDialog>().icon_;
			Vector3 localPosition = icon_.transform.localPosition;
			localPosition.z -= 0.2f;
			rankButton.transform.parent = dialog.transform;
			rankButton.transform.localPosition = localPosition;
			icon_.gameObject.SetActive(false);
		}
	}

	private GameObject createRankButton(uint rank)
	{
		return UnityEngine.Object.Instantiate(ownerRankPrefabs_[rank]) as GameObject;
	}

	/// <summary>
	/// Negative button numbers leave the dialog open and the state unchanged.
	/// </summary>
	private void OnClickNext(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog);
			mode_.Set(nextState_);
		}
	}

	/// <summary>
	/// Snapshots each unlock flag before the reply is applied. Index 4 starts true, meaning no new
	/// plate, and turns false when the reply holds a nickname reward with type 15000 or more.
	/// Example: a nickname reward of type 15003 gives num 3, so the flag becomes false and
	/// getInventories then reports a new plate.
	/// </summary>
	private void initInventories(_NetTask.AchievementRepPacket result)
	{
		GameContext instance = GameContext.instance;
		prevInventories[0] = DOCMParam.isVeteranOk(instance.mUserData);
		prevInventories[1] = DOCMParam.isFriendRaceOK(instance.mUserData);
		prevInventories[2] = DOCMParam.isOwnerClassRaceOK(instance.mUserData);
		prevInventories[3] = !MapManagerScript.isSpeedTrainLocked();
		prevInventories[4] = true;
		currInvCheck_ = 0;
		ObjectParam mObjectParam = instance.mObjectParam;
		foreach (_NetTask.ObjectData objectData in result.mReward)
		{
			if (objectData != null && objectData.mObjectType != 0)
			{
				ObjectParam.ObjectInfo objectInfo;
				if (!mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objectData.mObjectType, out objectInfo) || (objectInfo.mObjectCategory != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_UPPER && objectInfo.mObjectCategory != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_LOWER))
				{
					continue;
				}
				int num = (int)objectInfo.mObjectType - 15000;
				if (num < 0)
				{
					continue;
				}
				prevInventories[4] = false;
				break;
			}
		}
	}

	/// <summary>
	/// Live unlock state; the nickname plate has no live query and mirrors the flag computed in
	/// initInventories.
	/// </summary>
	private bool getInventories(INV inv_id)
	{
		bool result = false;
		switch (inv_id)
		{
		case INV.INV_VETERAN_OK:
			result = DOCMParam.isVeteranOk(GameContext.instance.mUserData);
			break;
		case INV.INV_FRIEND_RACE_OK:
			result = DOCMParam.isFriendRaceOK(GameContext.instance.mUserData);
			break;
		case INV.INV_OWNER_CLASS_RACE_OK:
			result = DOCMParam.isOwnerClassRaceOK(GameContext.instance.mUserData);
			break;
		case INV.INV_HASTENGROW_OK:
			result = !MapManagerScript.isSpeedTrainLocked();
			break;
		case INV.INV_NICKNAME_PLATE_OK:
			result = !prevInventories[4];
			break;
		}
		return result;
	}

	/// <summary>
	/// A feature is new only if it was off in the snapshot and is on now; indices of 5 and above
	/// are rejected.
	/// </summary>
	private bool isNewInventorie(INV inv_id)
	{
		bool result = false;
		if ((int)inv_id < 5 && !prevInventories[(int)inv_id] && getInventories(inv_id))
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Leaves currInvCheck_ on the found index so ShowInventories shows that feature; when none is
	/// left it returns false with currInvCheck_ at 5.
	/// </summary>
	private bool reflectionNewInventories()
	{
		bool result = false;
		while (currInvCheck_ < 5)
		{
			result = isNewInventorie((INV)currInvCheck_);
			if (result)
			{
				break;
			}
			currInvCheck_++;
		}
		return result;
	}

	/// <summary>
	/// Runs once after the achievement loop, whatever path led here.
	/// </summary>
	private void FetchDailyMissionStatus_Init()
	{
		ObjectUtil.destroyTask(ref missiontask_);
		_NetTask.UserMissionStatusReqPacket userMissionStatusReqPacket = new _NetTask.UserMissionStatusReqPacket();
		userMissionStatusReqPacket.mUserID = GameContext.instance.mUserData.mUserID;
		missiontask_ = new _NetTask.TaskBase(userMissionStatusReqPacket);
		nextState_ = State.GetDailyMissionStatus;
		mode_.Set(nextState_);
	}

	private void GetDailyMissionStatus_Proc()
	{
		missiontask_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = missiontask_.GetStat();
		if (stat != _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			return;
		}
		_NetTask.UserMissionStatusRepPacket userMissionStatusRepPacket = missiontask_.GetResult() as _NetTask.UserMissionStatusRepPacket;
		if (userMissionStatusRepPacket.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
		{
			// Copies the first mMissionInfoCoreLen statuses into existing mission slots by index,
			// skipping null slots. A failed reply leaves them unchanged, and End is entered either
			// way.
			for (int i = 0; i < userMissionStatusRepPacket.mMissionInfoCoreLen; i++)
			{
				if (GameContext.instance.mMissionInfo[i] != null)
				{
					GameContext.instance.mMissionInfo[i].mMissionCore = userMissionStatusRepPacket.mMissionStatus[i];
				}
			}
		}
		nextState_ = State.End;
		mode_.Set(nextState_);
	}
}
