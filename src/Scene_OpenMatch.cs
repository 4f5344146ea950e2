/*
 * Drives the waiting room for an online open match, from receiving the race data handed over by
 * the previous scene to switching to the race scene once everyone is synced. Start reads two
 * messages from the game context. It then runs a state machine held in mode_: Init connects,
 * FetchParam loads records and checks the race time, Join or Create enters a room, and WaitJoin
 * counts down. After that FetchRaceData, Sync and End hand off to the race. Network results arrive
 * through the result delegates and Photon callbacks, and most of them only move mode_ to the next
 * State or to Error. The Init and Term handlers for each network step lock and unlock UI input
 * around it, and the Photon callbacks flip shared flags such as playerStatusChanged_ that later
 * state callbacks read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

public class Scene_OpenMatch : DOCMNetClient
{
	/// <summary>
	/// The declaration order matters: OnConnectedToPhoton and OnDisconnectedFromPhoton compare
	/// states with less-than, so inserting or reordering members changes which states open the chat
	/// view or fall into Error.
	/// </summary>
	private enum State
	{
		None = 0,
		Init,
		FetchParam,
		Create,
		Join,
		WaitJoin,
		FetchRaceData,
		Sync,
		End,
		Return,
		Error,
	}

	public GameObject connectingEffectPrefab_;

	public SpecialHorses specialHorses_;

	public Camera mainCamera_;

	public UIButton buttonClose_;

	public UIButton buttonStart_;

	public SpriteText textTimeMin_;

	public SpriteText textMin_;

	public SpriteText textTimeSec_;

	public SpriteText textSec_;

	public SpriteText textRaceName_;

	public SpriteText textCourseName_;

	public GameObject textYou_;

	public SpriteText textTimeRaceStart_;

	public SpriteText textTimeCurrent_;

	public SpriteText textOwnRecord_;

	public SpriteText textOwnHorseName_;

	public SpriteText textOwnName_;

	public SpriteText textNationalRecord_;

	public SpriteText textNationalHorseName_;

	public SpriteText textNationalName_;

	public SpriteText textNumRockets_;

	public UIStateToggleBtn toggleRocketStart_;

	public Scene_ClubRaceSelect.RaceControl raceControl_;

	public GameObject raceBGMManagerPrefab_;

	public RaceBGMAudioManager raceBGMManager_;

	public Scene_CvCMatch.Member[] members_;

	public Texture2D ownerIcon_;

	public SpriteText raceCat_;

	public GameObject map_;

	public GameObject loadingCircle_;

	private int sleepSetting_;

	private Util.Mode<Scene_OpenMatch, Scene_OpenMatch.State> mode_;

	private GameObject connectingEffect_;

	private _NetTask.RaceInformation raceInformation_;

	/// <summary>
	/// Starts true so the first WaitJoin result fills the member slots. Player connect, disconnect
	/// and property-change callbacks set it again, and onResultWaitJoin clears it after refreshing.
	/// </summary>
	private bool playerStatusChanged_ = true;

	protected override void Awake()
	{
		base.Awake();
		gameContext_.setMainCamera(mainCamera_);
		MapManagerScript.destroyFacilitys();
		GameContext.unloadAssets();
	}

	private void Start()
	{
		sleepSetting_ = Screen.sleepTimeout;
		// Saves the current value and sets -1, which Unity treats as never sleeping, so the screen
		// stays on while waiting. OnDestroy restores the saved value.
		Screen.sleepTimeout = -1;

		if (specialHorses_ != null)
			specialHorses_.getRaceNeedData();
		
		gameContext_.resetRaceRetry();

		mode_ = new Util.Mode<Scene_OpenMatch, Scene_OpenMatch.State>(this);
		mode_.Init(State.None);

		AudioDB aud = gameContext_.mAudioDB;
		AudioSource SUCCESS = aud.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		buttonClose_.soundOnClick = aud.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		buttonStart_.soundOnClick = SUCCESS;
		buttonClose_.SetValueChangedDelegate(onClickClose);
		buttonStart_.SetValueChangedDelegate(onClickStart);

		// The rocket-start choice always begins off for this scene. With zero rockets the toggle
		// is disabled, so the flag can only turn on through onClickRocketStart when at least one
		// rocket is owned.
		gameContext_.m_is_club_match_rocketstart = false;
		uint numRockets = gameContext_.getNumObjects(_NetTask.OBJECT_TYPE.ROCKET_START);
		StringBuilder sb = GameStatic.getTempStrBuilder();
		sb.AppendFormat("x{0}", numRockets);
		textNumRockets_.Text = sb.ToString();
		if (0 < numRockets) {
			toggleRocketStart_.soundToPlay = SUCCESS;
			toggleRocketStart_.SetValueChangedDelegate(onClickRocketStart);
			toggleRocketStart_.SetToggleState(0);
		} else {
			ObjectUtil.enableButton(false, toggleRocketStart_);
		}

		// hasError stays true unless both messages arrive with the expected types. Param1 is only
		// read if Param0 succeeded, so a bad Param0 leaves raceInformation_ null.
		bool hasError = true;

		{
			object tmp = null;
			if (gameContext_.receiveMessage(GameContext.MessageID.Param0, ref tmp)) {
				if (tmp is _NetTask.FetchNetRaceParamRepPacket) {
					nextRaceParam_ = tmp as _NetTask.FetchNetRaceParamRepPacket;
					hasError = false;
				}
			}
		}

		if (!hasError) {
			hasError = true;
			object tmp = null;
			if (gameContext_.receiveMessage(GameContext.MessageID.Param1, ref tmp)) {
				if (tmp is _NetTask.RaceInformation) {
					raceInformation_ = tmp as _NetTask.RaceInformation;
					hasError = false;
				}
			}
		}
		
		textYou_.SetActive(false);

		foreach (Scene_CvCMatch.Member member in members_) {
			member.initialize(loadingCircle_);
		}

		LevelLoader.startWipeOut();
		
		raceControl_.initialize();

		clearUI();
		ObjectUtil.enableButton(false, buttonStart_);

		// Without a current horse or without both messages, the scene goes straight to Error and
		// shows the matching-error dialog instead of connecting.
		State state = State.Init;
		if (gameContext_.mCurrHorseData == null) {
			state = State.Error;
		} else {
			if (hasError) {
				state = State.Error;
			}
		}

		mode_.Set(state);

		// Only the grow category sets a label here; any other category leaves raceCat_ untouched.
		if (raceInformation_ != null) {
			switch (raceInformation_.mCategory) {
			case (ushort)_NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_GROW:
				raceCat_.Text = "育成レース";
				break;
			}
		}

		raceBGMManager_ = RaceBGMAudioManager.create(raceBGMManagerPrefab_);
		raceBGMManager_.play(RaceBGMAudioManager.BGM.RacingG1);

		setOwnProperties();
		clearPing();
	}
	
	private void Update()
	{
		mode_.Proc();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Persists the race control setting on every exit from the scene; onClickErrorMatching
		// writes the same key before leaving.
		PlayerPrefs.SetInt("RaceControl", gameContext_.m_race_control);
		Screen.sleepTimeout = sleepSetting_;
	}

	// ボタンを押すとちゃんとSE鳴る。

	private void onClickClose(IUIObject obj)
	{
		// Moving to Return first ends the current network step before the music is destroyed, the
		// connection is cleaned up and the scene changes.
		mode_.Set(State.Return);

		if (raceBGMManager_) {
			raceBGMManager_.destroy();
			raceBGMManager_ = null;
		}
		clean();
		gameContext_.ChangeScene(GameContext.Scene.MatchRaceSelect);
	}

	private void onClickStart(IUIObject obj)
	{
		// ロード中は抜ける
		if (mode_.Get() != State.WaitJoin) {
			return;
		}

		mode_.Set(State.FetchRaceData);
	}

	private void onClickRocketStart(IUIObject obj)
	{
		// Toggle state 0 means off, and any other state number means on.
		if (toggleRocketStart_.StateNum == 0) {
			gameContext_.m_is_club_match_rocketstart = false;
		} else {
			gameContext_.m_is_club_match_rocketstart = true;
		}
	}
	
	#region UI

	private void clearUI()
	{
		textTimeMin_.gameObject.SetActive(false);
		textMin_.gameObject.SetActive(false);
		textSec_.gameObject.SetActive(false);

		textRaceName_.Text = string.Empty;
		textCourseName_.Text = string.Empty;
		textTimeRaceStart_.Text = string.Empty;
		textTimeCurrent_.Text = string.Empty;

		textTimeSec_.gameObject.SetActive(true);
		// With no countdown known yet, only the seconds field is shown, with a placeholder.
		textTimeSec_.Text = "----";

		Scene_CvCMatch.clearRecord(textOwnRecord_, textOwnHorseName_, textOwnName_);
		Scene_CvCMatch.clearRecord(textNationalRecord_, textNationalHorseName_, textNationalName_);
	}

	private void setRaceInformation(_NetTask.RaceInformation raceInfo)
	{
		DOCMParam.RaceProgram racePrg;
		// When the race ID has no program, both labels are blanked and the course map is left
		// unchanged.
		if (gameContext_.mRaceParam.TryGetRaceProgram((uint)raceInfo.mRaceID, out racePrg)) {
			string gradeStr = DOCMStringUtil.getGradeTypeStr(racePrg.mRaceGrade, racePrg.mJpnFlag);
			textRaceName_.Text = GameStatic.getTempStrBuilder().AppendFormat("{0} {1}", gradeStr, racePrg.mRaceNameShort).ToString();
			DOCMStringUtil.raceNameAutoScale(textRaceName_.Text, textRaceName_.gameObject, 10);
			textCourseName_.Text = ClubMain.getCourseString(racePrg, true);

			map_.GetComponent<ClubChangeTexture>().LoadEx(racePrg.mCourseID, racePrg.mTrackID);
		} else {
			textRaceName_.Text = string.Empty;
			textCourseName_.Text = string.Empty;
		}
	}

	private void setTime(double totalSec)
	{
		// Splits whole seconds into minutes and remainder, dropping any fraction. For 125.7 the
		// floor is 125, min is 2 and sec is 5, so both fields show. For 42.3, min is 0, the minute
		// labels hide and only 42 shows.
		int totalIntSec = Mathf.FloorToInt((float)totalSec);
		int sec = totalIntSec;
		int min = sec / 60;
		sec = sec - min * 60;
		StringBuilder sb = GameStatic.getTempStrBuilder();

		if (0 < min) {
			textMin_.gameObject.SetActive(true);
			textTimeMin_.gameObject.SetActive(true);
			textSec_.gameObject.SetActive(true);
			textTimeSec_.gameObject.SetActive(true);

			textTimeMin_.Text = min.ToString();
			textTimeSec_.Text = sec.ToString();
		} else {
			textMin_.gameObject.SetActive(false);
			textTimeMin_.gameObject.SetActive(false);
			textSec_.gameObject.SetActive(true);
			textTimeSec_.gameObject.SetActive(true);

			textTimeSec_.Text = sec.ToString();
		}
	}

	private void updateMembers()
	{
		int memberNo = 0;
		// Slots are filled in player-list order, so a player's slot can change when others join or
		// leave.
		foreach (PhotonPlayer p in PhotonNetwork.playerList) {
			uint userID;
			getProperty(out userID, p.customProperties, KeyUserID);
			string userName;
			getProperty(out userName, p.customProperties, KeyUserName);
			uint userNickName;
			getProperty(out userNickName, p.customProperties, KeyUserNickName);
			ulong horseID;
			getProperty(out horseID, p.customProperties, KeyHorseID);
			string horseName;
			getProperty(out horseName, p.customProperties, KeyHorseName);
			int horseLevel;
			getProperty(out horseLevel, p.customProperties, KeyHorseLevel);
			byte sex, horseBlinker, horseLeg;
			getProperty(out sex, out horseBlinker, out horseLeg, p.customProperties, KeyHorseSexLeg);
			// Players whose user ID property reads as 0 get no slot, so their properties are
			// treated as not yet set.
			if (userID == 0) {
				continue;
			}

			members_[memberNo].set(userID, userName, userNickName, horseID, horseName, horseLevel, sex, horseBlinker, horseLeg,
				matchIconDownloader_.findIcon(userID), ownerIcon_,
				gameContext_.mUserData.mUserID == userID ? textYou_: null,
				"SceneOpenMatch/ClubMembers/member" + memberNo.ToString() + "/member" + memberNo.ToString() + "/pow21(Clone)");
			++memberNo;
		}
		// Every slot after the last filled one is cleared and hidden, so players who left
		// disappear.
		for (; memberNo < members_.Length; ++memberNo) {
			members_[memberNo].resetUserID();
			members_[memberNo].setEnable(false);
		}
	}

	private void setConnectingEffect()
	{
		// Creates the effect only once; later calls while it exists do nothing, and the chat board
		// view is closed at the same moment.
		if (null == connectingEffect_) {
			connectingEffect_ = Scene_CvCMatch.createConnectingEffect(transform, connectingEffectPrefab_);
			ClubBBSView.close();
		}
	}
	#endregion

	#region Init

	private void Init_Init()
	{
		UIManager.instance.LockInput();
		initConnect(gameContext_.mUserData.mUserID, new onResultDelegate(onResultInit));
	}

	private void Init_Term()
	{
		UIManager.instance.UnlockInput();
	}

	private void onResultInit(int result)
	{
		// Only a result of 1 advances; any other value leaves the state as it is, so a failure has
		// to come through the Photon failure callbacks.
		if (result == 1) {
			mode_.Set(State.FetchParam);
		}
	}

	#endregion

	#region FetchParam

	private void FetchParam_Init()
	{
		UIManager.instance.LockInput();
		fetchParam(new onResultDelegate(onResultFetchParam));
	}

	private void FetchParam_Term()
	{
		UIManager.instance.UnlockInput();
	}

	private void onResultFetchParam(int result)
	{
		// A failed parameter fetch shows a dialog instead of entering Error; its button handler
		// returns to race selection the same way.
		if (result != 1) {
			gameContext_.mCommonDialogDB.createDialog(
				CommonDialog.ID.ClubErrorRaceHorse,
				new CommonDialog.OnClickButton(onClickErrorMatching));
			return;
		}

		Scene_CvCMatch.setOwnRecord((int)nextRaceParam_.mRankMyRecord, nextRaceParam_.mRankMyRecordHorseName, textOwnRecord_, textOwnHorseName_, textOwnName_);
		Scene_CvCMatch.setNationalRecord(nextRaceParam_.mRankNationalRecord, textNationalRecord_, textNationalHorseName_, textNationalName_);

		// Copies the information received in Start into the base-class field that the later join
		// and race steps use; a null value ends in Error.
		nextRaceInformation_ = raceInformation_;
		if (null != nextRaceInformation_) {
			setRaceInformation(nextRaceInformation_);
		} else {
			mode_.Set(State.Error);
			return;
		}

		DateTime now = DOCMTimeUtil.getLocalNow();
		DateTime raceStart = DOCMTimeUtil.fromUTC(nextRaceInformation_.mDateTwrd);
		// The UTC start time is converted to local time before comparing with local now; a race
		// that has already started cannot be joined and ends in Error.
		if (raceStart < now) {
			mode_.Set(State.Error);
			return;
		}

		mode_.Set(State.Join);
	}

	#endregion

	#region Create

	private void Create_Init()
	{
		UIManager.instance.LockInput();
		// Publishes this player's properties again and resets the ping record before creating the
		// room.
		setOwnProperties();
		clearPing();
		createOpenMatch(new onResultDelegate(onResultCreate));
	}

	private void Create_Term()
	{
		UIManager.instance.UnlockInput();
	}

	private void onResultCreate(int result)
	{
		if (result != 1) {
			mode_.Set(State.Error);
		} else {
			// Unlike a successful join, creating a room does not start icon downloads; icons of
			// players who arrive later come through OnPhotonPlayerConnected.
			mode_.Set(State.WaitJoin);
		}
	}
	#endregion

	#region Join

	private void Join_Init()
	{
		UIManager.instance.LockInput();
		setOwnProperties();
		clearPing();
		joinOpenMatch(new onResultDelegate(onResultJoin));
	}

	private void Join_Term()
	{
		UIManager.instance.UnlockInput();
	}

	private void onResultJoin(int result)
	{
		if (result != 1) {
			mode_.Set(State.Error);
		} else {
			// Starts downloading icons for the players already in the room; onIconDownloaded
			// attaches each one to the member slot whose user ID matches.
			downloadAll(new MatchIconDownloader.OnIconDownloaded(onIconDownloaded));
			mode_.Set(State.WaitJoin);
		}
	}
	#endregion

	#region WaitJoin

	private void setButtonStart()
	{
		if (PhotonNetwork.playerList.Length <= 1) { // 自分しかいない
			ObjectUtil.enableButton(false, buttonStart_);
		} else if (PhotonNetwork.isMasterClient) {
			ObjectUtil.enableButton(true, buttonStart_);
		} else {
			ObjectUtil.enableButton(false, buttonStart_);
		}
		
		ObjectUtil.enableButton(PhotonNetwork.isMasterClient, buttonStart_);	// マスターなら自分しかいなくても押せる
	}

	private void WaitJoin_Init()
	{
		setButtonStart();
		// The wait callback below is invoked with the wait state, times and player count; it
		// refreshes the display and ends the wait.
		waitJoinOpen(new onResultDeltaDateDelegate(onResultWaitJoin));
	}

	private void WaitJoin_Term()
	{
		// Keeps the start button disabled outside the waiting state, matching the WaitJoin check
		// in onClickStart.
		ObjectUtil.enableButton(false, buttonStart_);
	}

	private void onResultWaitJoin(int state, float waitTime, DateTime current, DateTime raceStart, int numPlayers)
	{
		if (playerStatusChanged_) {
			playerStatusChanged_ = false;
			updateMembers();
		}

		setButtonStart();

		if (numPlayers <= 1) {
			textMin_.gameObject.SetActive(false);
			textTimeMin_.gameObject.SetActive(false);
			textSec_.gameObject.SetActive(false);
			textTimeSec_.gameObject.SetActive(true);
			textTimeSec_.Text = "----";
		} else {
			// Remaining seconds are waitTime minus the Photon time elapsed since startTime_. For
			// example, waitTime 60, startTime_ 1000 and time 1030 give 30; a negative result shows
			// as 0.
			double total = waitTime - PhotonNetwork.time + startTime_;
			if (0 < total) {
				setTime(total);
			} else {
				setTime(0);
			}
		}

		textTimeCurrent_.Text = current.ToString("HH:mm");
		textTimeRaceStart_.Text = raceStart.ToString("HH:mm");

		// A state of 1 shows the connecting effect. A negative state ends the wait: alone means
		// the match expired, and with others the race data is fetched.
		if (state == 1) {
			setConnectingEffect();
		}
		if (state < 0) {
			if (numPlayers <= 1) {
				matchError_ = MatchError.MATCH_EXPIRED;
				mode_.Set(State.Error);
			} else {
				mode_.Set(State.FetchRaceData);
			}
			
			return;
		}
	}
	#endregion

	#region FetchRaceData

	private void FetchRaceData_Init()
	{
		UIManager.instance.LockInput();
		// Fetches race data and leaves the chat view; after this point OnConnectedToPhoton no
		// longer recreates chat.
		fetchRaceDataLeagueTeam(new onResultDelegate(onResultFetchRaceData));
		chatViewLeave();
	}

	private void FetchRaceData_Term()
	{
		UIManager.instance.UnlockInput();
	}

	private void onResultFetchRaceData(int result)
	{
		// Only success advances to Sync, and likewise onResultSync only advances to End on 1.
		if (result == 1) {
			mode_.Set(State.Sync);
		}
	}
	#endregion

	#region Sync

	private void Sync_Init()
	{
		UIManager.instance.LockInput();
		syncPlayers(new onResultDelegate(onResultSync));
	}
	private void Sync_Term()
	{
		UIManager.instance.UnlockInput();
	}

	private void onResultSync(int result)
	{
		if (result == 1) {
			mode_.Set(State.End);
		}
	}

	#endregion

	#region End

	private void End_Init()
	{
		// Passes the cached icons on through the message store before the scene change.
		addIconCacheToMessage();
		// 時間ボーナス用
		if (raceInformation_.mCategory == (uint)_NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_RANK) {
			gameContext_.mIsTimeBonus = TimeBonus.isTimeBonus();
			gameContext_.mIsWinningStreakBonus = false;
			if (!gameContext_.mIsTimeBonus) {
				GameStatic.setLoseCount(0, GameStatic.PrefKey.LoseCount);
			}
		}

		gameContext_.ChangeScene(GameContext.Scene.RaceMain);
	}

	private void End_Proc()
	{
	}
	#endregion

	#region Error
	private void Error_Init()
	{
		CommonDialog.ID id;
		// MATCH_EXPIRED gets its own dialog, and every other error value shows the generic
		// matching error.
		switch (matchError_) {
		case MatchError.MATCH_EXPIRED:
			id = CommonDialog.ID.ClubErrorMatchExpired;
			break;

		default:
			id = CommonDialog.ID.ClubErrorMatching;
			break;
		}

		gameContext_.mCommonDialogDB.createDialog(id, new CommonDialog.OnClickButton(onClickErrorMatching));
	}

	private void onClickErrorMatching(GameObject dialog, int buttonNo)
	{
		// A negative button number is ignored and the dialog stays open.
		if (0 <= buttonNo) {
			Destroy(dialog);
			PlayerPrefs.SetInt("RaceControl", gameContext_.m_race_control);
			clean();
			gameContext_.clearRaceInformation();
			gameContext_.ChangeScene(GameContext.Scene.MatchRaceSelect);
		}
	}

	#endregion

	#region Callbakcs
	void onIconDownloaded(UInt32 userID, Texture2D icon)
	{
		// Null icons are dropped, and every slot with the matching user ID gets the icon.
		if (null == icon) {
			return;
		}

		foreach (Scene_CvCMatch.Member member in members_) {
			if (userID == member.getUserID()) {
				member.setIcon(icon);
			}
		}
	}
	#endregion

	#region PhotonMessages
	void onResultReEnterRoom(int result)
	{
		// Failing to rejoin after a resume goes to the matching-error dialog.
		if (result != 1) {
			mode_.Set(State.Error);
		}
	}
	void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		State state = mode_.Get();
		switch (state) {
		// The start button is recomputed only while waiting, because the new master may now be
		// this client.
		case State.WaitJoin:
			setButtonStart();
			break;
		}
	}

	void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
	{
		timerOnPhotonCustomRoomPropertiesChanged(propertiesThatChanged);
	}

	void OnConnectedToPhoton()
	{
		GameStatic.debugLog("connected to photon.");
		// The chat view is created only in states declared before FetchRaceData, so a reconnect
		// after race data is fetched does not reopen chat.
		if (mode_.Get() < State.FetchRaceData) {
			chatViewCreate(true);
		}
	}

	void OnJoinedLobby()
	{
		GameStatic.debugLog("joined lobby.");
	}

	private void OnDisconnectedFromPhoton()
	{
		GameStatic.debugLog("Disconnected from photon.");
		// A non-empty name means OnApplicationPause disconnected on purpose and will rejoin on
		// resume, so this is not treated as an error.
		if (!string.IsNullOrEmpty(prevRoomName_)) {
			// 裏に行ってたので戻ってくるため、
			return;
		}

		chatViewOnDisconnected();
		// Any state declared before End falls into Error on an unplanned disconnect; End, Return
		// and Error are left alone.
		if (mode_.Get() < State.End) {
			matchError_ = MatchError.ERROR_UNKNOWN;
			mode_.Set(State.Error);
		}
	}
	private void OnConnectionFail(DisconnectCause cause)
	{
		GameStatic.debugLog("Connect failed. cause:" + cause.ToString());
		connectionFailed_ = true;
		errorCode_ = (int)cause;

		// A server user-limit cause is reported as MAX_USER_NUM, and every other cause as unknown;
		// this callback also moves to Error.
		switch (cause) {
		case DisconnectCause.DisconnectByServerUserLimit:
			matchError_ = MatchError.MAX_USER_NUM;
			break;
		default:
			matchError_ = MatchError.ERROR_UNKNOWN;
			break;
		}
		mode_.Set(State.Error);
	}

	/// <summary>
	/// OnFailedToConnectToPhoton is called when the client could not connect to the server.
	/// Currently there is no support for failover or fallback, so you should retry.
	/// Please note that some disconnects may lead to the CustomAuthenticationFailed event, which
	/// will also stop you from connecting.
	/// </summary>
	/// <param name="cause">This parameter is of type DisconnectCause. It specifies the cause for the disconnection. </param>
	private void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		connectionFailed_ = true;
		Debug.Log("OnFailedToConnectToPhoton. cause:" + cause);

		errorCode_ = (int)cause;
		switch (cause) {
		case DisconnectCause.DisconnectByServerUserLimit:
			matchError_ = MatchError.MAX_USER_NUM;
			break;
		default:
			matchError_ = MatchError.ERROR_UNKNOWN;
			break;
		}
	}

	private void OnPhotonMaxCccuReached()
	{
		connectionFailed_ = true;
		Debug.Log("OnPhotonMaxCccuReached.");
	}

	private void OnCustomAuthenticationFailed(string error)
	{
	}

	private void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		State state = mode_.Get();
		switch (state) {
		// If room creation fails during Create, the state returns to Join, and a join failure
		// there can lead back to Create.
		case State.Create:
			// join待ちをキャンセルして、join へ復帰
			mode_.Set(State.Join);
			break;

		default:
			break;
		}
	}

	private void OnJoinedRoom()
	{
		// Joining a room is handed to the base-class timer logic, as are room property changes in
		// OnPhotonCustomRoomPropertiesChanged.
		timerOnJoinedRoom();
	}

	private void OnLeftRoom()
	{
	}

	private void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		playerStatusChanged_ = true;
		// Marks the member list stale and starts the new player's icon download; the disconnect
		// handler removes that icon from the cache.
		downloadIconCache(player, new MatchIconDownloader.OnIconDownloaded(onIconDownloaded));
	}

	private void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		removeIconCache(player);
		playerStatusChanged_ = true;
	}

	private void OnPhotonPlayerPropertiesChanged(object playerAndUpdatedProps)
	{
		playerStatusChanged_ = true;
	}

	private void OnPhotonJoinRoomFailed()
	{
		Debug.Log("OnPhotonJoinRoomFailed");
		joinRoomFailed_ = true;
	}

	private void OnPhotonRandomJoinFailed()
	{
		Debug.Log("OnPhotonRandomJoinFailed");
		State state = mode_.Get();
		// During Join, a failed random join means no room is open, so this client creates one. In
		// any other state it is an entry failure.
		switch (state) {
		case State.Join:
			mode_.Set(State.Create);
			break;

		default:
			matchError_ = MatchError.ENTRY_FAIL;
			mode_.Set(State.Error);
			break;
		}
	}

	#endregion

	#region rpc

	/// <summary>
	/// PunRPC lets other clients in the room call this method by name; the message and its sender
	/// info go to the chat view.
	/// </summary>
	[PunRPC]
	public void Chat(string text, PhotonMessageInfo msgInfo)
	{
		chatViewPush(text, msgInfo);
	}

	#endregion

	void OnApplicationPause(bool pause)
	{
		if (pause) {
			// The room name is kept only when leaving would not empty the room; a lone master
			// clears it so it does not try to return to a room with no one in it.
			prevRoomName_ = string.Empty;
			if (PhotonNetwork.inRoom) {
				prevRoomName_ = PhotonNetwork.room.name;
				// 自分がmaster && 誰もいなくなる場合には, master failover代替として同じroom に復帰しないようにする。
				if (PhotonNetwork.isMasterClient && PhotonNetwork.room.playerCount == 1) {
					prevRoomName_ = string.Empty;
				}

				PhotonNetwork.Disconnect();
				// Sends the queued disconnect right away, since the app may be suspended before
				// the next network update would send it.
				PhotonNetwork.networkingPeer.SendOutgoingCommands();
			}
		} else {
			// On resume, an empty name means there was no room to return to, so nothing is
			// rejoined.
			if (!string.IsNullOrEmpty(prevRoomName_)) {
				GameStatic.debugLog("trying to re-enter previous room...");
				reEnterRoom(new onResultDelegate(onResultReEnterRoom));
			}
		}
	}
}
