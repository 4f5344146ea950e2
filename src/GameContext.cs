/*
 * The game's central object, one per run. It lives on the root object "/GameContext", which is
 * kept across scene loads; `instance` finds or creates it. Awake loads the master tables
 * (objects, item horses, add params, achievements, race programs, reliance values, dialog texts)
 * and the system sounds. The object holds the user data and the state that scenes hand to each
 * other: the current horse, race and match, replay ids, tutorial ids and flags. ChangeScene
 * loads a scene by its LevelName entry in single mode, so the previous scene is unloaded, and
 * loadSceneAdditive adds one on top. sendMessage and receiveMessage pass one value per MessageID
 * to the next scene. The network tasks send startIndicator/stopIndicator, setWebServerURL,
 * setIconServerURL, setServerBusy, RemoveRetryPacket and Reboot to this object by name; the
 * create*URL builders put the page paths behind the web server URL given to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

using _NetTask;

public class GameContext : MonoBehaviour
{
	public enum Scene
	{
		Boot,
		Main,
		RaceMain,
		RaceSelect,
		Shop,
		Gatcha,
		Item,
		Stable,
		SpeedTrain,
		TrainingBoost,
		Farm,
		CommonMenu,
		InfoHorse,
		InfoFriend,
		Friend,
		Communication,
		DataCenter,
		Achievement,
		TutorialRoom,
		Harness,
		InfoUseItemForHorse,
		MoveRetire,
		Box,
		ClipImage,
		Profile,
		Invite,
		RaceList,
		Ranking,
		RaceReview,
		AutoTrain,
		MixHorseSelect,
		DataMatch,
		MixHorse,
		VsChoice,
		VsSelect,
		VsHorseEntry,
		VsData,
		Ouen,
		Club,
		Match,
		MatchRaceSelect,
		OpenMatch,
		PrivateMatch,
		CvCMatch,
		MiniGame,
		Num,
	}

	/// Scene file of each Scene, by index.
	public static readonly string[] LevelName = {
		"Boot", "Main", "RaceMain", "RaceSelect", "Shop", "Gatcha", "Item", "Stable", "SpeedTrain",
		"TrainingBoost", "Farm", "CommonMenu", "InfoHorse", "InfoFriend", "Friend", "Communication",
		"DataCenter", "Achievement", "TutorialRoom", "Harness", "InfoUseItemForHorse", "MoveRetire",
		"Box", "ClipImage", "Profile", "Invite", "RaceList", "Ranking", "RaceReview", "AutoTrain",
		"MixHorseSelect", "DataMatch", "MixHorse", "VsChoice", "VsSelect", "VsHorseEntry", "VsData",
		"Ouen", "Club", "Match", "MatchRaceSelect", "OpenMatch", "PrivateMatch", "CvCMatch", "MiniGame",
	};

	/// Path of the root object of each Scene, by index, for GameObject.Find.
	public static readonly string[] SceneRootName = {
		"/Boot", "/MainMenu", "/RaceMain", "/RaceSelect", "/Shop", "/Scene_GatchaPrefab", "/Item",
		"/Stable", "/SpeedTrain", "/InfoTrainScene2Prefab", "/Farm", "/CommonMenu", "/InfoHorse",
		"/InfoFriend", "/Friend", "/Communication", "/DataCenter", "/Achievement", "/RaceSelect",
		"/Harness", "/InfoUseItemForHorse", "/MoveRetire", "/Box", "/ClipImage", "/Profile", "/Invite",
		"/RaceList", "/Ranking", "/RaceReview", "/AutoTrain", "/MixHorseSelect", "/DataMatch",
		"/MixHorse", "/VsChoice", "/VS_RaceSelect", "/VsHorseEntry", "/VsData", "/Ouen", "/Club",
		"/Match", "/MatchRaceSelect", "/OpenMatch", "/PrivateMatch", "/CvCMatch", "/MiniGame",
	};

	public enum MessageID
	{
		Param0,
		Param1,
		HorseID,
		StartCallback,
		CloseCallback,
		VisitingData,
		Gatcha,
		Num,
	}

	/// Indices into the System category of AudioDB.
	public enum SystemAudio
	{
		Cancel = (int)AudioDB.System.cancel,
		ListSelect = (int)AudioDB.System.kettei,
	}

	/// Page kinds of createClickHelpExample.
	public enum WebMode
	{
		HelpURL,
		ExampleURL,
		EventURL,
		FAQURL,
	}

	/// Values of m_race_control.
	public static class RaceControl
	{
		public const int VETERAN = 0;
		public const int AUTO = 1;
	}

	public const float InvMillisecond = 0.001f;
	private const int NumMissions = 2;
	private const int ClubMatchNotificationID = 100;
	private const string ClubMatchNotificationText = "クラブ対戦のエントリーが始まりました。";
	private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	private static GameContext instance_;

	/// Set by the network tasks when the server answered too busy; the title screen then waits.
	public static bool isServerBusy;

	/// One flag per daily mission: its clear message was shown.
	public static bool[] mIsMissionClearMsg = new bool[NumMissions];

	public static GameContext instance
	{
		get {
			if (instance_ == null) {
				instance_ = FindObjectOfType(typeof(GameContext)) as GameContext;
				if (instance_ == null) {
					instance_ = new GameObject("GameContext").AddComponent<GameContext>();
				}
			}
			return instance_;
		}
	}

	/// Tests for the object without creating it.
	public static bool Exists()
	{
		return instance_ != null;
	}

	// ---- master data and shared components
	public AudioDB mAudioDB;
	public Camera mGUICamera;
	public UIManager mUIManager;
	public UserData mUserData = new UserData();
	public ObjectParam mObjectParam = new ObjectParam();
	public ItemHorseDataParam mItemHorseDataParam = new ItemHorseDataParam();
	public AddParams mAddParams = new AddParams();
	public AchievementParam mAchievementParam = new AchievementParam();
	public DOCMParam mRaceParam = new DOCMParam();
	public CommonDialog.CommonDialogDB mCommonDialogDB = new CommonDialog.CommonDialogDB();
	public NetRaceConfig mNetRaceConfig = new NetRaceConfig();
	public OrderLog mActiveOrderLog = new OrderLog();
	public OrderLog mRetireOrderLog = new OrderLog();
	private ObjectParam.RelianceVal mRelianceVal = new ObjectParam.RelianceVal();

	public QuestMng mQuestMng {
		get { return QuestMng.instance; }
	}

	// ---- server URLs, given by the boot sequence and the network tasks
	public string mWebServerURL = string.Empty;
	public string mIconServerURL = string.Empty;
	public string mEventServerURL = string.Empty;
	public string mResourceServerURL = string.Empty;
	public string mpassportServerURL = string.Empty;

	// ---- account
	public bool isGuest;
	public bool m_move_account;
	public bool m_move_account_checked;
	public string FinalUrl = string.Empty;
	public string Status = string.Empty;
	public string Text1 = string.Empty;
	public string Text2 = string.Empty;
	public string Text3 = string.Empty;
	public string Text4 = string.Empty;
	public string Text5 = string.Empty;
	public string Time = string.Empty;

	// ---- scene
	public Scene mCurrentScene = Scene.Boot;
	private Camera mDummyCamera;
	private object[] mMessages = new object[(int)MessageID.Num];
	private bool[] mHasMessage = new bool[(int)MessageID.Num];
	private int mIndicatorCount;

	// ---- horse
	public HorseData mCurrHorseData;
	public MixHorseReceipe MixHorse;
	public ulong lastSelectedHorse_;
	public ObjectData[] mPendingObj;
	public MissionInfo[] mMissionInfo = new MissionInfo[NumMissions];
	public bool m_grow_center_used;
	public int m_curr_tutorial_id = -1;
	public int m_prev_tutorial_id = -1;

	public HorseData CurrentHorse {
		get { return mCurrHorseData; }
		set { mCurrHorseData = value; }
	}

	// ---- race
	public RaceInformation mCurrRaceInfomation;
	public DOCMParam.RaceProgram mCurrRaceProgram;
	public MatchInfo mCurrMatchInfo;
	public FetchRaceInitDataRepPacket m_raceInitData;
	public FetchNetRaceInitDataRepPacket m_netRaceInitData;
	public SendRaceResultReqPacket m_raceResultPacket;
	public OwnerGradeInfo m_raceOwnerGradeInfo;
	public SpecialGiftTarget mSpecialGiftTarget;
	public MatchingSequence.P2PParameters mP2PParameters;
	public byte[] mAutoRaceInitData;
	/// Lines shown before an auto race, set on the object; one blank line by default.
	public string[] comments = { string.Empty };
	public int m_race_control = RaceControl.AUTO;
	public int m_my_entryID;
	public int m_my_race_id;
	public int m_p2p_max_player_num;
	public int m_p2p_curr_player_num;
	public int mOwnerGradePromoteRetry;
	public uint mMatchRewardRemain;
	public ulong mRaceReplayDataID;
	public uint mRaceReplayTargetClubID;
	public uint mRaceReplayWinClubID;
	public uint mRaceReplayWinRewardClubPoint;
	public uint[] mRaceReplayRewardClubPoint = new uint[16];	// the replay reply's club points, one a horse of the race
	public bool isAutoRace;
	public bool isAutoRaceReplay;
	public bool isVsDataRaceReplayAll;
	public bool m_is_p2p;
	public bool m_is_race_quick_start;
	public bool m_is_in_race_retry;
	public bool m_is_club_match_rocketstart;
	// the race modes open once their unlock objects (given with a race's reward) are held
	public bool m_is_race_mode_normal_unlocked { get { return 0 < getNumObjects((OBJECT_TYPE)1017); } }
	public bool m_is_race_mode_hard_unlocked { get { return 0 < getNumObjects((OBJECT_TYPE)1018); } }
	public bool m_block_reload_server_time;
	public bool m_force_block_reload_server_time;
	public bool m_require_reload_server_time;
	public bool lastRaceHorseGrow;
	public bool m_is_set_club_match_notification;
	public bool mIsClubMatch;
	public bool mIsGhostMatch;
	public bool mIsVSGhostMatch;
	public bool mIsPrivateMatch;
	public bool mIsWorldRankMatch;
	public bool mIsWorldGrowMatch;
	public bool mIsVsDataReplay;
	public bool mIsTimeBonus;
	public bool mIsWinningStreakBonus;
	public bool mIsGetOwnerGradeReward;
	public bool mUseRaceProgramName;
	public bool mUpdateQuestDataRequest;

	/// A race that was played before and is shown again.
	public bool mIsReplay {
		get { return 0 != mRaceReplayDataID; }
	}

	public bool isVsDataRaceReplay {
		get { return mIsVsDataReplay; }
	}

	// ---- special horses of the current race
	public uint mRegVal;
	public uint mRegid;
	public ushort mCategory;
	public ushort mCategory_after;
	public ulong mTimeFrom;
	public ulong mTimeTwrd;
	public ObjectData mReward;
	public uint mPointRatio;
	public uint mPointRatio_display;
	public string sp_item_text = string.Empty;
	public string sp_example_text = string.Empty;
	public uint epsp;
	public uint ep;

	// ---- events and gatcha
	public uint mEventOverAllID;
	public ulong mEventOverAllPoint;
	public uint mEventOverAllRewardPointsIndex;
	public EventOverAllRewardData[] mEventOverAllRewardData;
	public EventOverAllRegionRewardData[] mEventOverAllRegionRewardData;
	public EventOverAllRegionRewardData mEventOverAllRegionRewardNext;
	public DateTime mShopUpdateTime;
	public DateTime mFriendUpdateTime;
	public uint mRemainingNum;
	private bool mGetEventReward;
	private GatchaKakuhenInfo[] mKakuhenInfo = new GatchaKakuhenInfo[0];
	private KakuhenOmakeInfo[] mKakuhenOmakeInfo = new KakuhenOmakeInfo[0];
	private UserKakuhenInfo[] mUserKakuhenInfo = new UserKakuhenInfo[0];

	private void Awake()
	{
		if (instance_ != null && instance_ != this) {
			Destroy(gameObject);
			return;
		}
		instance_ = this;
		gameObject.name = "GameContext";
		DontDestroyOnLoad(gameObject);

		loadTables(false);
		loadTable("AchievementInfoData", false, mAchievementParam.AchievementInfoInit);
		loadTable("RaceProgramData", false, mRaceParam.RaceProgramInit);
		loadTable("RelianceValueData", false, mRelianceVal.RelianceValueInit);
		loadTable("CommonDialogData", false, mCommonDialogDB.load);
		IconCaches.initialize();

		if (mAudioDB == null) {
			mAudioDB = GetComponent<AudioDB>();
		}
		if (mAudioDB != null && mAudioDB.packPrefabs_ != null) {
			for (int i = 0; i < mAudioDB.packPrefabs_.Length; ++i) {
				mAudioDB.create((AudioDB.Category)i);
			}
		}
		if (mGUICamera == null) {
			GameObject guiCamera = GameObject.Find("GUICamera");
			mGUICamera = (guiCamera != null) ? guiCamera.GetComponent<Camera>() : null;
		}
		if (mUIManager == null) {
			mUIManager = UIManager.instance;
		}
	}

	/// Back from the background the date may have changed: the server time is read again at
	/// the next chance, unless a race or a native dialog holds it.
	private void OnApplicationPause(bool pause)
	{
		if (!pause && !m_block_reload_server_time && !m_force_block_reload_server_time) {
			m_require_reload_server_time = true;
		}
	}

	public void startUpdateServerTime()
	{
		m_require_reload_server_time = false;
		StartCoroutine(updateServerTime());
	}

	private IEnumerator updateServerTime()
	{
		HeartBeatReqPacket req = new HeartBeatReqPacket();
		req.mUserID = mUserData.mUserID;
		TaskBase task = new TaskBase(req);
		while (!task.End()) {
			task.Proc();
			yield return null;
		}
		HeartBeatRepPacket rep = task.GetResult() as HeartBeatRepPacket;
		if (rep != null && rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
			DOCMTimeUtil.setServerTime(rep.mServerTime);
		}
		task.Term();
	}

	private void OnDestroy()
	{
		if (instance_ == this) {
			instance_ = null;
		}
	}

	/// Hands the bytes of a table to its reader; a table missing from the resources is skipped.
	private static void loadTable(string name, bool additional, Action<byte[]> init)
	{
		UnityEngine.Object obj = additional ?
			AssetBundleManager.LoadFromAdditonalOrResources(name, typeof(TextAsset)) :
			AssetBundleManager.ResourcesLoad(name, typeof(TextAsset));
		TextAsset asset = obj as TextAsset;
		if (asset != null && asset.bytes != null && 0 < asset.bytes.Length) {
			init(asset.bytes);
		}
	}

	/// The tables that downloads add items and horses to.
	private void loadTables(bool additional)
	{
		loadTable("ObjectInfoData", additional, mObjectParam.ObjectInfoInit);
		loadTable("ItemHorseData", additional, mItemHorseDataParam.ItemHorseDataInit);
		loadTable("AddParamInfoData", additional, mAddParams.AddParamInfoInit);
	}

	/// Reads the tables again, preferring the downloaded resources.
	public void loadFromAdditionalResources()
	{
		loadTables(true);
	}

	// ================================================================
	// scenes
	// ================================================================

	/// Leaves the current scene for the given one. The load is single, so every object that was
	/// not kept with DontDestroyOnLoad goes with the old scene.
	public void ChangeScene(Scene scene)
	{
		mCurrentScene = scene;
		SceneManager.LoadScene(LevelName[(int)scene], LoadSceneMode.Single);
	}

	/// Adds a scene to the current one (shop, gatcha, item lists opened over a scene).
	public static void loadSceneAdditive(Scene scene)
	{
		SceneManager.LoadScene(LevelName[(int)scene], LoadSceneMode.Additive);
	}

	public static void unloadAssets()
	{
		Resources.UnloadUnusedAssets();
	}

	public static void GC()
	{
		System.GC.Collect();
	}

	/// The main camera of the scene is the event camera of the GUI; null puts the dummy camera
	/// in its place.
	public void setMainCamera(Camera camera)
	{
		UIManager.instance.ReplaceCamera((int)UIManager.CameraID.Event, (camera != null) ? camera : getDummyCamera());
	}

	/// Keeps the GUI working while the next scene loads and its camera is not there yet.
	public void setDummyCamera()
	{
		setMainCamera(null);
	}

	private Camera getDummyCamera()
	{
		if (mDummyCamera == null) {
			GameObject obj = new GameObject("DummyCamera");
			obj.transform.parent = transform;
			mDummyCamera = obj.AddComponent<Camera>();
			mDummyCamera.enabled = false;
		}
		return mDummyCamera;
	}

	/// Where the letterboxed game screen starts on the real screen, in pixels.
	public void calcAdjustGameScreenOffset(out Vector2 offset)
	{
		offset = new Vector2((Screen.width - GameStatic.VirtualScreenWidth) * 0.5f, (Screen.height - GameStatic.VirtualScreenHeight) * 0.5f);
	}

	// ================================================================
	// messages between scenes
	// ================================================================

	public void sendMessage(MessageID id, object value)
	{
		mMessages[(int)id] = value;
		mHasMessage[(int)id] = true;
	}

	/// Takes the value sent under id; false when none is waiting.
	public bool receiveMessage(MessageID id, ref object value)
	{
		if (!mHasMessage[(int)id]) {
			return false;
		}
		value = mMessages[(int)id];
		mMessages[(int)id] = null;
		mHasMessage[(int)id] = false;
		return true;
	}

	public bool receiveMessageAsBool(MessageID id, ref bool value)
	{
		object obj = null;
		if (!receiveMessage(id, ref obj) || !(obj is bool)) {
			return false;
		}
		value = (bool)obj;
		return true;
	}

	public bool receiveMessageAsInt(MessageID id, ref int value)
	{
		object obj = null;
		if (!receiveMessage(id, ref obj) || !(obj is int)) {
			return false;
		}
		value = (int)obj;
		return true;
	}

	public bool receiveMessageAsGameObject(MessageID id, ref GameObject value)
	{
		object obj = null;
		if (!receiveMessage(id, ref obj) || !(obj is GameObject)) {
			return false;
		}
		value = (GameObject)obj;
		return true;
	}

	public void clearMessages()
	{
		for (int i = 0; i < mMessages.Length; ++i) {
			mMessages[i] = null;
			mHasMessage[i] = false;
		}
	}

	// ================================================================
	// busy indicator and the network tasks' messages
	// ================================================================

	/// Counts the requests in flight; the first shows the indicator and locks the input.
	public void startIndicator()
	{
		if (0 == mIndicatorCount++) {
			Binding.StartIndicator(GameStatic.IndicatorSize);
			UIManager.instance.LockInput();
		}
	}

	public void stopIndicator()
	{
		if (0 < mIndicatorCount && 0 == --mIndicatorCount) {
			Binding.StopIndicator();
			UIManager.instance.UnlockInput();
		}
	}

	public void resetIndicator()
	{
		if (0 < mIndicatorCount) {
			mIndicatorCount = 1;
			stopIndicator();
		}
	}

	public void setWebServerURL(string url)
	{
		mWebServerURL = url;
		// the banners, the gacha's and data match's images and the passports are on the web server too
		mEventServerURL = url + "/";
		mResourceServerURL = url;
		mpassportServerURL = url;
	}

	public void setIconServerURL(string url)
	{
		mIconServerURL = url;
	}

	public void setServerBusy()
	{
		isServerBusy = true;
	}

	public void resetServerBusy()
	{
		isServerBusy = false;
	}

	/// The login is gone: the race result kept for resending (the saved file that the main menu
	/// resends) belongs to it.
	public void RemoveRetryPacket()
	{
		m_raceResultPacket = null;
		RaceModeCtrl.DeleteRaceResultPacketFile();
	}

	/// Back to the boot scene with a clean state.
	public void Reboot()
	{
		resetIndicator();
		clearMessages();
		clearRaceInformation();
		mCurrHorseData = null;
		ChangeScene(Scene.Boot);
	}

	// ================================================================
	// race
	// ================================================================

	public void clearRaceInformation()
	{
		mCurrRaceInfomation = null;
		mCurrMatchInfo = null;
		m_raceInitData = null;
		m_netRaceInitData = null;
		mRaceReplayDataID = 0;
		mRaceReplayTargetClubID = 0;
		m_is_p2p = false;
		mIsClubMatch = false;
		mIsGhostMatch = false;
		mIsVSGhostMatch = false;
		mIsPrivateMatch = false;
		mIsWorldRankMatch = false;
		mIsWorldGrowMatch = false;
		mIsVsDataReplay = false;
		isVsDataRaceReplayAll = false;
		mUseRaceProgramName = false;
		mSpecialGiftTarget = null;
	}

	public void resetRaceRetry()
	{
		m_is_in_race_retry = false;
		mOwnerGradePromoteRetry = 0;
	}

	public void setVsDataRaceReplay(bool replay)
	{
		mIsVsDataReplay = replay;
	}

	/// The race mode last chosen on the race select screen.
	public int getRaceMode()
	{
		return GameStatic.getPrefInt(GameStatic.PrefKey.RaceMode, 0);
	}

	/// Appends the name of the current race: the server's name for it, else the program's.
	public void getRaceNameString(StringBuilder sb)
	{
		if (mCurrRaceInfomation != null && !string.IsNullOrEmpty(mCurrRaceInfomation.mRaceName)) {
			sb.Append(mCurrRaceInfomation.mRaceName);
		} else {
			sb.Append(mCurrRaceProgram.mRaceNameLong);
		}
	}

	/// Folder that the race plug-in reads its parameter files from.
	public static string getRaceParamPath()
	{
		return Application.persistentDataPath + "/";
	}

	/// The club the player races for: in a club match replay, the club it is watched from.
	public uint getOwnClubIDForNetRace()
	{
		if (mIsReplay && 0 != mRaceReplayTargetClubID) {
			return mRaceReplayTargetClubID;
		}
		return mUserData.mClubInfo.mClubID;
	}

	/// Days since 1970 by server time; the private room code changes with it.
	public int GetLastDayCount()
	{
		return (int)(DOCMTimeUtil.UTCNow() - UnixEpoch).TotalDays;
	}

	public void SetPhotonServerSettings(byte protocol)
	{
		PhotonNetwork.PhotonServerSettings.Protocol = (ExitGames.Client.Photon.ConnectionProtocol)protocol;
	}

	// ================================================================
	// user data
	// ================================================================

	public uint getNumObjects(OBJECT_TYPE type)
	{
		uint count = 0;
		foreach (ObjectData data in mUserData.mInventories) {
			if (data != null && data.mObjectType == (ushort)type) {
				count += data.mNum;
			}
		}
		return count;
	}

	public uint getNumMedals()
	{
		return getNumObjects(OBJECT_TYPE.MEDAL);
	}

	public int getNumFriends()
	{
		int count = 0;
		foreach (FriendData data in mUserData.mFriendData) {
			if (data != null && 0 != data.mUserID) {
				++count;
			}
		}
		return count;
	}

	public int getMaxFriends()
	{
		return GameStatic.DefaultMaxFriends + (int)getNumObjects(OBJECT_TYPE.OBJECT_FRIEND_MAX);
	}

	/// One horse a stall.
	public int getMaxActiveHorses()
	{
		int count = 0;
		foreach (FacilityData data in mUserData.mFacilities) {
			if (data != null && 0 != data.mFacID && data.mType == (ushort)OBJECT_TYPE.BUILD_EXTRA_FAC) {
				++count;
			}
		}
		return count;
	}

	public int getMaxItemHorses()
	{
		return GameStatic.DefaultMaxItemHorses + (int)getNumObjects(OBJECT_TYPE.OBJECT_ITEMHORSE_MAX);
	}

	public int getMaxRetireHorses()
	{
		return GameStatic.DefaultRetireStallMax + (int)getNumObjects(OBJECT_TYPE.OBJECT_RETIRE_STALL_MAX);
	}

	public uint getNumBreedingRights()
	{
		return getNumObjects(OBJECT_TYPE.BREEDING);
	}

	/// Reliance that the food gives the horse.
	public int GetFoodRelianceValue(OBJECT_TYPE food, ulong horseUniqueID)
	{
		return mRelianceVal.GetVal(food, horseUniqueID);
	}

	/// Sets the club match notices of the entries still to come, when the player allows them.
	public void setClubMatchNotification()
	{
		clearClubMatchNotification();
		if (!GameStatic.isClubMatchNortification() || 0 == mUserData.mClubInfo.mClubID) {
			return;
		}
		ulong now = DOCMTimeUtil.UTCToSecNow();
		for (int i = 0; i < mUserData.mCvCInfo.Length; ++i) {
			CvCInfo info = mUserData.mCvCInfo[i];
			if (info != null && now < info.mEntryStart) {
				Binding.addLocalNotification(ClubMatchNotificationID + i, ClubMatchNotificationText, (long)info.mEntryStart);
			}
		}
		m_is_set_club_match_notification = true;
	}

	public void clearClubMatchNotification()
	{
		Binding.cancelAllLocalNotifications(ClubMatchNotificationID, ClubMatchNotificationID + mUserData.mCvCInfo.Length - 1);
		m_is_set_club_match_notification = false;
	}

	// ---- kakuhen (gatcha with raised odds)
	public void setKakuhenGachaInfo(GatchaKakuhenInfo[] info, KakuhenOmakeInfo[] omake, UserKakuhenInfo[] user)
	{
		mKakuhenInfo = info;
		mKakuhenOmakeInfo = omake;
		mUserKakuhenInfo = user;
	}

	private bool isKakuhenActive(ushort groupID)
	{
		foreach (UserKakuhenInfo user in mUserKakuhenInfo) {
			if (user != null && user.mGroupID == groupID) {
				return 0 != user.mStatus;
			}
		}
		return false;
	}

	/// The gatcha's raised-odds form while the player's group is in it.
	public bool checkActiveGachaInfo(ushort groupID, int category)
	{
		foreach (GatchaKakuhenInfo info in mKakuhenInfo) {
			if (info != null && info.mGroupID == groupID && info.mKakuhenGatchaID == (uint)category) {
				return isKakuhenActive(groupID);
			}
		}
		return false;
	}

	public bool checkKakuhen(GatchaInfo info)
	{
		return info != null && checkActiveGachaInfo(info.mGroupID, (int)info.mCategory);
	}

	/// The gatcha to show in place of info: its raised-odds form while that is active.
	public GatchaInfo getActiveKakuhen(GatchaInfo info)
	{
		if (info == null || !isKakuhenActive(info.mGroupID)) {
			return info;
		}
		foreach (GatchaKakuhenInfo kakuhen in mKakuhenInfo) {
			if (kakuhen == null || kakuhen.mGroupID != info.mGroupID) {
				continue;
			}
			foreach (GatchaInfo gatcha in mUserData.mGatchaInfo) {
				if (gatcha != null && gatcha.mCategory == kakuhen.mKakuhenGatchaID) {
					return gatcha;
				}
			}
		}
		return info;
	}

	// ---- event over all
	/// The next region whose reward is not reached yet (past the last region, the last) and the
	/// distance left to it.
	public void setEventOverAllCycleData()
	{
		mEventOverAllRegionRewardNext = null;
		mRemainingNum = 0;
		if (mEventOverAllRegionRewardData == null) {
			return;
		}
		foreach (EventOverAllRegionRewardData data in mEventOverAllRegionRewardData) {
			if (data == null) {
				continue;
			}
			mEventOverAllRegionRewardNext = data;
			if (mEventOverAllPoint < data.mRankU) {
				mRemainingNum = (uint)(data.mRankU - mEventOverAllPoint);
				return;
			}
		}
	}

	/// True when a region reward was reached and not given yet.
	public bool checkRegionReward()
	{
		if (mEventOverAllRegionRewardData == null) {
			return false;
		}
		foreach (EventOverAllRegionRewardData data in mEventOverAllRegionRewardData) {
			if (data != null && data.mRankU <= mEventOverAllPoint && 0 == data.mPresentFlag) {
				return true;
			}
		}
		return false;
	}

	public void setGetEventRewardFlag(bool flag)
	{
		mGetEventReward = flag;
	}

	private static string today()
	{
		return DOCMTimeUtil.getLocalNow().ToString("yyyyMMdd");
	}

	/// The event page opens once a day, and again after an event reward.
	public bool isOpenEventWeb()
	{
		return mGetEventReward || GameStatic.getOpenWebTime() != today();
	}

	public void setOpenEventWebTime()
	{
		GameStatic.setOpenWebTime(today());
	}

	public static bool isOpenRankingWeb()
	{
		return GameStatic.getOpenRankingWebTime() != today();
	}

	public static void setOpenRankingtWebTime()
	{
		GameStatic.setOpenRankingWebTime(today());
	}

	// ================================================================
	// web pages
	// ================================================================

	/// Query that names the player to the web server ("__USER__" in banner links).
	public static string getUserAndAccessTokenForURL()
	{
		return "user_id=" + instance.mUserData.mUserID + "&access_token=" + TaskBase.AccessToken;
	}

	/// Query that keeps caches from answering with an old page.
	public static string getRenew()
	{
		return "renew=" + DateTime.UtcNow.Ticks;
	}

	private static string createURL(string path)
	{
		return instance.mWebServerURL + path + "?" + getUserAndAccessTokenForURL();
	}

	public static string createUseURL()
	{
		return instance.mWebServerURL + "/terms/index.php";
	}

	public static string createCommercialTransactionsURL()
	{
		return instance.mWebServerURL + "/terms/commercial_transactions.php";
	}

	public static string createHelpWebURL() { return createURL("/help/index.php"); }
	public static string createBreedingHelpURL() { return createURL("/help/breeding.php"); }
	public static string createClubHelpURL() { return createURL("/help/club.php"); }
	public static string createGenerationHelpURL() { return createURL("/help/generation.php"); }
	public static string createSpeedTrainHelpURL() { return createURL("/help/speed_train.php"); }
	public static string createGatchaStepUpHelpURL() { return createURL("/help/gatcha_stepup.php"); }
	public static string createAtomURL() { return createURL("/atom/account.php"); }
	public static string createEventWebURL() { return createURL("/event/index.php"); }
	public static string createHeadLineURL() { return createURL("/headline/index.php"); }
	public static string createInviteRewardLineupWebURL() { return createURL("/invite/reward_lineup.php"); }
	public static string createLeaguePrizeURL() { return createURL("/league/prize.php"); }
	public static string createMasterLeagueURL() { return createURL("/league/master.php"); }
	public static string createMileageDetailURL() { return createURL("/mileage/detail.php"); }
	public static string createMixHorsePreview() { return createURL("/mixhorse/preview.php"); }
	public static string createRankingURL() { return createURL("/ranking/index.php"); }
	public static string createClubMatchRankingURL() { return createURL("/ranking/club_match.php"); }
	public static string createWorldMatchRankingURL() { return createURL("/ranking/world_match.php"); }
	public static string createTutorialMoviePageURL() { return createURL("/tutorial/movie.php"); }
	public static string createVSRaceProgramPageURL() { return createURL("/vsDataProgram/index.php"); }
	public static string createVsCupURL() { return createURL("/vsDataProgram/cup.php"); }

	public static string createClickHelpExample(WebMode mode, string key)
	{
		return createURL("/help/example.php") + "&mode=" + (int)mode + "&key=" + key;
	}

	public static string createClickHelpExample(int mode, string key)
	{
		return createClickHelpExample((WebMode)mode, key);
	}

	public static string createClickPassportExample(int value, string key)
	{
		return createURL("/passport/example.php") + "&" + key + "=" + value;
	}

	public static string createGatchaStepUpHelpURL_IdSelect(uint stepUpID)
	{
		return createGatchaStepUpHelpURL() + "&id=" + stepUpID;
	}

	public static string createRaceProgramPageURL(int mode)
	{
		return createURL("/raceProgram/index.php") + "&mode=" + mode;
	}

	public static string createNetRaceProgramPageURL(int type)
	{
		return createURL("/raceProgram/net_race.php") + "&type=" + type;
	}

	public static string createRankingVSURL(int dmatchID)
	{
		return createURL("/ranking/vs.php") + "&id=" + dmatchID;
	}

	public static string createVsDataProgram(uint dmatchID)
	{
		return createURL("/vsDataProgram/program.php") + "&id=" + dmatchID;
	}

	private static GameObject openWeb(string url)
	{
		return WebView.openWebView(url, false, false, null, null);
	}

	public static GameObject openEventWeb() { return openWeb(createEventWebURL()); }
	public static GameObject openRankingWeb() { return openWeb(createRankingURL()); }
	public static void openRaceLineupWeb() { openWeb(createURL("/raceProgram/lineup.php")); }
	public static void openVSRaceLineupWeb() { openWeb(createURL("/vsDataProgram/lineup.php")); }
	public static void openNetRaceProgramWeb() { openWeb(createNetRaceProgramPageURL(0)); }
	public static void openClubMatchRaceProgramWeb() { openWeb(createURL("/raceProgram/club_match.php")); }

	public static void openGatchaWeb(uint category, bool isBonus)
	{
		openWeb(createURL("/gatcha/lineup.php") + "&category=" + category + "&bonus=" + (isBonus ? 1 : 0));
	}
}
