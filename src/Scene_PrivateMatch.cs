/*
 * Runs the private match lobby: the player either hosts a room under a room code built from their
 * own user ID or joins one whose code was passed in, then picks a horse and waits for the next
 * race. Start fills the UI and picks a first state, Update advances mode_ every frame, and the
 * base client's calls (initConnect, joinPrivateMatch, fetchParam, waitJoinPrivate and so on)
 * report back through the onResultX callbacks. Those callbacks move mode_ through Init, Join or
 * Create, FetchParam, WaitJoin, FetchRaceData, Sync and End, and End switches to the race scene.
 * Photon events only set flags such as playerStatusChanged_, which the WaitJoin callback reads, or
 * force the Error state. Any error ends in a dialog that returns to the race select scene.
 */
using System;
using System.Text;
using UnityEngine;

public class Scene_PrivateMatch : DOCMNetClient
{
	public GameObject connectingEffectPrefab_;
	public Camera mainCamera_;
	public UIButton buttonClose_;                   // 「閉じる」ボタン
	public UIButton buttonRace_;                    // 「出走」ボタン
	public GameObject textMaster_;                  // 「ホスト」文字列
	public GameObject textMaster2_;                 // 「ホスト」文字列
	public SpriteText textTimeMin_;                 // 出馬締め切りまでの残り時間（分）
	public SpriteText textMin_;                     // 出馬締め切りまでの残り時間の「分」という文字列
	public SpriteText textTimeSec_;                 // 出馬締め切りまでの残り時間（秒）
	public SpriteText textSec_;                     // 出馬締め切りまでの残り時間の「秒」という文字列
	public SpriteText textRaceName_;                // レース名+グレード
	public SpriteText textCourseName_;              // コース名
	public SpriteText textRaceNameNext_;            // レース名+グレード
	public GameObject textYou_;                     // あなた
	public SpriteText textCode_;                    // ルームコード
	public SpriteText textOwnRecord_;               // タイム（私の記録）
	public SpriteText textOwnHorseName_;            // 馬名（私の記録）
	public SpriteText textOwnName_;                 // ホース名（私の記録）
	public SpriteText textNationalRecord_;          // タイム（全国記録）
	public SpriteText textNationalHorseName_;       // 馬名（全国記録）
	public SpriteText textNationalName_;            // ホース名（全国記録）
	public ClubHorseSelect clubHorseSelect_;        // 馬選択
	public SpriteText textNumRockets_;
	public UIStateToggleBtn toggleRocketStart_;
	public Scene_ClubRaceSelect.RaceControl raceControl_;
	public GameObject raceBGMManagerPrefab_;        // レースBGM管理prefab
	public RaceBGMAudioManager raceBGMManager_;

	/// <summary>
	/// One entry per lobby slot; updateMembers fills them in the order of PhotonNetwork.playerList,
	/// and its indices also name the scene paths of the slot objects.
	/// </summary>
	public Scene_CvCMatch.Member[] members_;

	public Texture2D ownerIcon_;

	public GameObject map_;

	public GameObject loadingCircle_;

	// 「State」の内容はScene_CvCMatchのコメントを参考に
	// ScenePrivateMatchのシーンツリー図を作成すると、
	// 本クラスの制御が理解しやすいでしょう。
	private enum State
	{
		/// <summary>
		/// Order matters: OnConnectedToPhoton and OnDisconnectedFromPhoton compare states by their
		/// integer value, so every state listed before FetchRaceData counts as still matching, and
		/// every state before End can still fail. Inserting or moving a value changes those checks.
		/// </summary>
		None,

		Init,        // 初期化
		Join,
		Create,
		FetchParam,
		WaitJoin,    // メンバー待ち
		FetchRaceData, // レース情報取得
		Sync,        // 全プレイヤーの同期
		End,         // 終了

		Return,      // シーン終了
		Error,       // エラー発生
	}

	/// <summary>
	/// Read in Start and written back in OnDestroy, so the screen may sleep again once this scene
	/// is gone.
	/// </summary>
	private int sleepSetting_;                      // 開始時のスリープ設定を保持

	/// <summary>
	/// Starts as true so that the first WaitJoin callback publishes the currently chosen horse
	/// once, even if the player never scrolls the horse list.
	/// </summary>
	private bool playerHorseChanged_ = true;

	private Util.Mode<Scene_PrivateMatch, State> mode_ = null;

	/// <summary>
	/// Built in Start from the user ID and GameContext's last day count; used as the room name when
	/// this client is the host.
	/// </summary>
	private string ownRoomCode_;
	private string inviteRoomCode_;
	/// <summary>
	/// The code actually passed to joinPrivateMatch and createPrivateMatch: ownRoomCode_ for a
	/// host, inviteRoomCode_ for a guest.
	/// </summary>
	private string roomCode_;

	GameObject connectingEffect_ = null;

	bool isHost_;
	/// <summary>
	/// Set by the Photon player events and cleared by onResultWaitJoin, which then redraws the
	/// member slots; this batches several events into one redraw.
	/// </summary>
	bool playerStatusChanged_;

	/// <summary>
	/// Becomes true once the wait callback reports state 1. After that, setMaster, disableMaster
	/// and setButtonRace return early, so the host labels and the race button stop changing.
	/// </summary>
	bool connecting_;

	protected override void Awake()
	{
		base.Awake();
		gameContext_.setMainCamera(mainCamera_);

		// マップオブジェクト破棄
		MapManagerScript.destroyFacilitys();

		//ユーザが所有していないアセットを読み込む
		GameContext.unloadAssets();
	}

	/// <summary>
	/// Sets up the whole lobby before the first Update: it reads the scene messages, decides
	/// between host and guest, fills the UI and puts mode_ into Init, or into Error when no horse
	/// is selected.
	/// </summary>
	void Start()
	{
		DebugLog.resetPhotonEventLog();

		// スリープ設定を保持しておく
		sleepSetting_ = Screen.sleepTimeout;

		// スリープ無効
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// 自室のルームコードを作成
		ownRoomCode_ = makeRoomCode(gameContext_.mUserData.mUserID, gameContext_.GetLastDayCount());

		// API "rr"の呼び出しフラグを初期化
		gameContext_.resetRaceRetry();

		// draw modeの生成
		mode_ = new Util.Mode<Scene_PrivateMatch, State>(this);

		// 引数なしseqの実行を開始する
		mode_.Init(State.None);

		AudioDB db = gameContext_.mAudioDB;
		AudioSource objCancel = db.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		buttonClose_.soundOnClick = db.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		buttonRace_.soundOnClick = objCancel;

		buttonClose_.SetValueChangedDelegate(onClickClose);
		buttonRace_.SetValueChangedDelegate(onClickToRace);

		gameContext_.m_is_club_match_rocketstart = false;
		// The rocket start toggle only works when the player owns at least one rocket; with zero
		// it is disabled, so m_is_club_match_rocketstart stays false.
		uint num_rockets = gameContext_.getNumObjects(_NetTask.OBJECT_TYPE.ROCKET);
		StringBuilder strbuilder = GameStatic.getTempStrBuilder();
		strbuilder.AppendFormat( "x{0}", num_rockets );
		textNumRockets_.Text = strbuilder.ToString();
		if( 0 < num_rockets )
		{
			toggleRocketStart_.soundToPlay = objCancel;
			toggleRocketStart_.SetValueChangedDelegate( onClickRocketStart );
			toggleRocketStart_.SetToggleState( 0 );
		}
		else
		{
			ObjectUtil.enableButton( false, toggleRocketStart_ );
		}

		// Param0 may carry race parameters fetched before this scene and stores them in
		// nextRaceParam_. Param1, if it is a string, is an invite code, and its presence alone
		// makes this client a guest.
		object param = null;
		if( false != gameContext_.receiveMessage( GameContext.MessageID.Param0, ref param ) ){
			if( param is _NetTask.FetchNetRaceParamRepPacket ){
				nextRaceParam_ = param as _NetTask.FetchNetRaceParamRepPacket;
			}
		}
		isHost_ = true;
		if( false != gameContext_.receiveMessage( GameContext.MessageID.Param1, ref param ) ){
			if( param is string ){
				inviteRoomCode_ = param as string;
				isHost_ = false;
			}
		}

		// A host sees its own code, but the race button stays disabled until setButtonRace
		// confirms that this client is the Photon master. A guest sees the invite code and never
		// gets the button.
		if( isHost_ )
		{
			textCode_.Text = ownRoomCode_;
			ObjectUtil.enableButton( false, buttonRace_ );
		}
		else
		{
			textCode_.Text = inviteRoomCode_;
			buttonRace_.gameObject.SetActive( false );
		}
		textMaster_.SetActive( false );
		textMaster2_.SetActive( false );
		textYou_.SetActive( false );

		foreach (Scene_CvCMatch.Member member in members_)
		{
			member.initialize(loadingCircle_);
		}

		LevelLoader.startWipeOut();

		raceControl_.initialize();

		clubHorseSelect_.setState(1);

		clearUI();
		// Without a current horse the lobby cannot enter a race, so the scene goes straight to the
		// error dialog.
		State state = State.Init;
		if (null == gameContext_.mCurrHorseData)
		{
			state = State.Error;
		}
		mode_.Set(state);

		setOwnProperties();
		clearPing();

		raceBGMManager_ = RaceBGMAudioManager.create( raceBGMManagerPrefab_ );
		raceBGMManager_.play( RaceBGMAudioManager.BGM.RacingG1 );

		if (isHost_)
		{
			roomCode_ = ownRoomCode_;
		}
		else
		{
			roomCode_ = inviteRoomCode_;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// modeの実行
		mode_.Proc();
	}

	/// <summary>
	/// Saves the race control setting and restores the sleep timeout, whichever way the scene is
	/// left.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// レースコントールを保存する
		PlayerPrefs.SetInt("RaceControl", gameContext_.m_race_control);

		// スリープ設定を開始時に戻す
		Screen.sleepTimeout = sleepSetting_;
	}

	//-------------------------------------------------
	// イベントハンドラ
	//-------------------------------------------------

	//---------- 画面ボタン操作のイベントハンドラ ----------

	// 戻るボタン押下時
	void onClickClose(IUIObject obj)
	{
		// Return状態へ
		mode_.Set(State.Return);
		// BGMの停止
		if(raceBGMManager_)
		{
			// Destroyed here before the scene changes; the null check keeps a second click from
			// calling destroy again.
			raceBGMManager_.destroy();
			raceBGMManager_ = null;
		}
		clean();
		DebugLog.sendPhotonEventLog();
		gameContext_.ChangeScene(GameContext.Scene.MatchRaceSelect);
	}

	// レース出走ボタン押下時
	void onClickToRace(IUIObject obj)
	{
		// Only the master client gets the confirmation dialog; on any other client the click does
		// nothing.
		if (PhotonNetwork.isMasterClient)
		{
			gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubPrivateMatch, onClickToRace2);
		}
	}
	void onClickToRace2(GameObject dialog, int buttonNo)
	{
		// A negative button number leaves the dialog open. Any other button closes it, and only
		// button 1 sets privateStart_.
		if (0 <= buttonNo)
		{
			GameObject.Destroy(dialog);
			if (1 == buttonNo)
			{
				privateStart_ = true;
			}
		}
	}

	void onClickRocketStart( IUIObject obj )
	{
		// Toggle state 0 means off, and any other state turns rocket start on.
		if( 0 == toggleRocketStart_.StateNum )
		{
			gameContext_.m_is_club_match_rocketstart = false;
		}
		else
		{
			gameContext_.m_is_club_match_rocketstart = true;
		}
	}

	//-------------------------------------------------
	// 関数群
	//-------------------------------------------------

	// UIリセット
	void clearUI()
	{
		// レース情報
		textTimeMin_.gameObject.SetActive(false);	// 出馬締め切りまでの残り時間（分）
		textMin_.gameObject.SetActive(false);	// 「分」文字列
		textTimeSec_.gameObject.SetActive(false);	// 出馬締め切りまでの残り時間（秒）
		textSec_.gameObject.SetActive(false);	// 「秒」文字列
		textRaceName_.Text = string.Empty;		// レース名
		textCourseName_.Text = string.Empty;	// コース名

		// Resets both record rows, ours and the national one, through the shared Scene_CvCMatch
		// helper.
		Scene_CvCMatch.clearRecord(textOwnRecord_, textOwnHorseName_, textOwnName_);
		Scene_CvCMatch.clearRecord(textNationalRecord_, textNationalHorseName_, textNationalName_);
	}

	// レース情報設定
	DOCMParam.RaceProgram setRaceInformation(_NetTask.RaceInformation raceInfo)
	{
		DOCMParam.RaceProgram racePrm = null;
		// Returns the race program when the race ID is known, so the caller can read its sex
		// limit; otherwise it blanks the name labels and returns null.
		if (gameContext_.mRaceParam.TryGetRaceProgram((uint)raceInfo.mRaceID, out racePrm))
		{
			// レースが決まっているので表示する
			string gradeStr = DOCMStringUtil.getGradeTypeStr(racePrm.mRaceGrade, racePrm.mJpnFlag);
			textRaceName_.Text = GameStatic.getTempStrBuilder().AppendFormat("{0} {1}", gradeStr, racePrm.mRaceNameShort).ToString();
			// The negative X scale mirrors the label horizontally, and raceNameAutoScale then fits
			// it to the name's length using 13 as its size argument.
			textRaceName_.transform.localScale = new Vector3(-1f, 1f, 1f);
			DOCMStringUtil.raceNameAutoScale(textRaceName_.Text, textRaceName_.gameObject, 13);
			textCourseName_.Text = ClubMain.getCourseString(racePrm, true);
			map_.GetComponent<ClubChangeTexture>().LoadEx(racePrm.mCourseID, racePrm.mTrackID);
			return racePrm;
        }
		else
		{
			// レース情報が受け取れなかったので、非表示
			textRaceName_.Text = string.Empty; // レース名
			textCourseName_.Text = string.Empty; // コース名
		}
		return null;
	}

	void setNextRaceInformation(_NetTask.RaceInformation raceInfo)
	{
		DOCMParam.RaceProgram raceProgram = null;
		if (gameContext_.mRaceParam.TryGetRaceProgram((uint)raceInfo.mRaceID, out raceProgram))
		{
			string gradeStr = DOCMStringUtil.getGradeTypeStr(raceProgram.mRaceGrade, raceProgram.mJpnFlag);
			string raceNameStr = raceProgram.mRaceNameShort;
			string courseName = ClubMain.getCourseString(raceProgram, false);

			// Builds one line, "grade name course", using the short form of the course string
			// (false), while the current race uses the long form (true).
			textRaceNameNext_.Text = GameStatic.getTempStrBuilder().AppendFormat("{0} {1} {2}", gradeStr, raceNameStr, courseName).ToString();
		}
		else
		{
			textRaceNameNext_.Text = string.Empty;
		}
	}

	/// <summary>
	/// Rebuilds the member slots from the Photon player list. A player whose user ID property is
	/// still 0 is skipped without taking a slot. For example, with three players of which one has
	/// no properties yet, slots 0 and 1 are filled and every slot from 2 up is reset and disabled.
	/// The host label follows whichever player is master, and the race button is refreshed at the
	/// end.
	/// </summary>
	void updateMembers()
	{
		if (null == PhotonNetwork.playerList)
		{
			return;
		}
		disableMaster();
		int no = 0;
		uint uid;
		string nickname;
		uint uname;
		ulong hid;
		string hname;
		int hlevel;
		byte hgrads, hlgratio, hleg;
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
		{
			getProperty(out uid, player.customProperties, Scene_CvCMatch.KeyUserID);
			getProperty(out nickname, player.customProperties, Scene_CvCMatch.KeyUserName);
			getProperty(out uname, player.customProperties, Scene_CvCMatch.KeyUserNickName);
			getProperty(out hid, player.customProperties, Scene_CvCMatch.KeyHorseID);
			getProperty(out hname, player.customProperties, Scene_CvCMatch.KeyHorseName);
			getProperty(out hlevel, player.customProperties, Scene_CvCMatch.KeyHorseLevel);
			getProperty(out hgrads, out hlgratio, out hleg, player.customProperties, Scene_CvCMatch.KeyHorseSexLeg);

			if (0 == uid)
			{
				continue;
			}

			members_[no].set(uid,
							 nickname,
							 uname,
							 hid, hname, hlevel,
							 hgrads, hlgratio, hleg,
							 matchIconDownloader_.findIcon(uid),
							 ownerIcon_, gameContext_.mUserData.mUserID == uid ? textYou_ : null,
							 "ScenePrivateMatch/ClubMembers/member" + no.ToString() + "/member" + no.ToString() + "/pow21(Clone)");
			if (player.isMasterClient)
			{
				setMaster(members_[no].obj_);
			}
			++no;
		}
		for (; no < members_.Length; ++no)
		{
			members_[no].resetUserID( );
			members_[no].setEnable(false);
		}

		setButtonRace();
	}

	void onItemSnappedDelegate(IUIListObject item)
	{
		// Called when the horse list snaps to an item. It changes the current horse only when a
		// different horse was chosen, and flags it so the next WaitJoin callback publishes it.
		MatchHorseInfo info = item.gameObject.GetComponent<MatchHorseInfo>();
		if ((null != info) && (null != info.horseData_))
		{
			GameContext gameobj = GameContext.instance;
			if (gameobj.mCurrHorseData != info.horseData_)
			{
				gameobj.mCurrHorseData = info.horseData_;
				playerHorseChanged_ = true;
				GameStatic.debugLog(gameobj.mCurrHorseData.mName);
			}
		}
	}

	void setConnectingEffect()
	{
		// Creates the effect only once, and closes the club BBS view when it does.
		if (null == connectingEffect_)
		{
			connectingEffect_ = Scene_CvCMatch.createConnectingEffect(transform, connectingEffectPrefab_);
			ClubBBSView.close();
		}
	}

	//-------------------------------------------------
	// Init
	//-------------------------------------------------
	void Init_Init()
	{
		UIManager.instance.LockInput();

		// The result arrives in onResultInit; input stays locked until Init_Term runs.
		initConnect(gameContext_.mUserData.mUserID, onResultInit);
	}

	void Init_Term()
	{
		UIManager.instance.UnlockInput();
	}

	void onResultInit(int result)
	{
		// Any result other than 1 leaves the scene in Init, with input still locked.
		if (1 == result)
		{
			mode_.Set(State.Join);
		}
	}

	//-------------------------------------------------
	// Join
	//-------------------------------------------------
	void Join_Init()
	{
		UIManager.instance.LockInput();
		setOwnProperties();
		clearPing();

		// Both host and guest start by joining roomCode_. If Photon reports a failed random join,
		// OnPhotonRandomJoinFailed switches to Create, which creates a room under the same code.
		joinPrivateMatch(onResultJoin, roomCode_);
	}

	void Join_Term()
	{
		UIManager.instance.UnlockInput();
	}

	void onResultJoin(int result)
	{
		if (result != 1)
		{
			mode_.Set(State.Error);
		}
		else
		{
			// Icon downloads start only on a successful join; each finished icon goes to
			// onIconDownloaded.
			downloadAll(onIconDownloaded);
			mode_.Set(State.FetchParam);
		}
	}

	//-------------------------------------------------
	// Create
	//-------------------------------------------------
	void Create_Init()
	{
		UIManager.instance.LockInput();
		setOwnProperties();
		clearPing();

		createPrivateMatch(onResultCreate, roomCode_);
	}

	void Create_Term()
	{
		UIManager.instance.UnlockInput();
	}

	void onResultCreate(int result)
	{
		if (result != 1)
		{
			mode_.Set(State.Error);
		}
		else
		{
			mode_.Set(State.FetchParam);
		}
	}

	//-------------------------------------------------
	// FetchParam
	//-------------------------------------------------
	void FetchParam_Init()
	{
		UIManager.instance.LockInput();

		fetchParam(onResultFetchParam);
	}

	void FetchParam_Term()
	{
		UIManager.instance.UnlockInput();
	}

	void onResultFetchParam(int result)
	{
		// Leaving the room during the fetch is treated as an error, whatever the result.
		if (!PhotonNetwork.inRoom)
		{
			mode_.Set(State.Error);
			return;
		}
		if (result != 1)
		{
			// 無限リトライを防ぐためマッチング抜けする
			gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorRaceHorse, onClickErrorMatching);
			return;
		}
		// Assumes nextRaceParam_ has been filled, either from the Param0 message or by fetchParam.
		Scene_CvCMatch.setOwnRecord((int)nextRaceParam_.mPrivateMyRecord, nextRaceParam_.mPrivateMyRecordHorseName, textOwnRecord_, textOwnHorseName_, textOwnName_);
		Scene_CvCMatch.setNationalRecord(nextRaceParam_.mPrivateNationalRecord, textNationalRecord_, textNationalHorseName_, textNationalName_);

		nextRaceInformation_ = null;
		DateTime now = DOCMTimeUtil.getLocalNow();

		_NetTask.RaceInformation followingRaceInformation = null;
		// Walks the races in list order. The first race whose deadline (mDateTwrd) is now or later
		// becomes the displayed race, and the entry right after it becomes the following race,
		// whatever its time. For example, with deadlines 10:00, 10:30 and 11:00 and the time
		// 10:15, the displayed race is 10:30 and the following race is 11:00.
		foreach (_NetTask.RaceInformation raceInformation in nextRaceParam_.mPrivateRace)
		{
			if (null != nextRaceInformation_)
			{
				followingRaceInformation = raceInformation;
				break;
			}
			if (now <= DOCMTimeUtil.fromUTC(raceInformation.mDateTwrd))
			{
				// 現時刻よりも未来のレースを見つけたら、表示対象のレース
				nextRaceInformation_ = raceInformation;
			}
		}
		// マッチング開始の時点ではサーバから情報を受け取れていない可能性があるので、nullのケースがある
		DOCMParam.RaceProgram raceProgram = null;
		if (null != nextRaceInformation_)
		{
			raceProgram = setRaceInformation(nextRaceInformation_);
			if (null != followingRaceInformation)
			{
				setNextRaceInformation(followingRaceInformation);
			}
			else
			{
				textRaceNameNext_.Text = string.Empty;
			}
		}
		else
		{
			// With no upcoming race there is nothing to enter, so the scene fails.
			mode_.Set(State.Error);
			return;
		}
		int numHorses = 0;
		// The race's sex limit filters the horse list when its program is known; otherwise no
		// filter is applied.
		if (null != raceProgram)
		{
			numHorses = clubHorseSelect_.setHorseList(onItemSnappedDelegate, true, raceProgram.mSexLimit, nextRaceInformation_);
		}
		else
		{
			numHorses = clubHorseSelect_.setHorseList(onItemSnappedDelegate, true, false, nextRaceInformation_);
		}
		// An empty horse list, for example when no owned horse meets the sex limit, leads to the
		// error state.
		if (numHorses <= 0)
		{
			mode_.Set(State.Error);
			return;
		}

		// ここを抜ける前にパラメータを送らないとダメ or
		// リトライ状態アニメ表示ダメ
		setRoomProperties();
		mode_.Set(State.WaitJoin);

	}

	void setMaster(GameObject obj)
	{
		if (connecting_)
		{
			return;
		}
		textMaster2_.SetActive(true);
		// Moves the shared host label under the master's slot object at a fixed local offset.
		textMaster2_.transform.parent = obj.transform;
		textMaster2_.transform.localPosition = new Vector3(-68f, -22f, -0.6f);
	}

	void disableMaster()
	{
		if (connecting_)
		{
			return;
		}
		// Parents the label back to this object before hiding it, so it is not left under a slot
		// that updateMembers may reuse.
		textMaster2_.transform.parent = this.transform;
		textMaster2_.SetActive(false);
	}

	void setButtonRace()
	{
		if (connecting_)
		{
			return;
		}
		if (PhotonNetwork.isMasterClient)
		{
			buttonRace_.gameObject.SetActive(true);
			textMaster_.SetActive(true);
			ObjectUtil.enableButton(true, buttonRace_);
		}
		else
		{
			textMaster_.SetActive(false);
		}
	}

	//-------------------------------------------------
	// WaitJoin
	//-------------------------------------------------
	void WaitJoin_Init()
	{
		// Publishes the own properties first, then starts the wait, then draws the member list as
		// it is right now.
		setOwnProperties();
		waitJoinPrivate(onResultWaitJoin);

		updateMembers();
	}

	void WaitJoin_Term()
	{
		// The race button is disabled as soon as the lobby leaves WaitJoin, for any reason.
		ObjectUtil.enableButton(false, buttonRace_);
	}

	void onResultWaitJoin(int state, float waitTime, DateTime current, DateTime raceStart, int numPlayers )
	{
		// State 1 means matching has begun. The horse list stops scrolling and connecting_ freezes
		// the host labels and the race button.
		if (1 == state)
		{
			setConnectingEffect();
			clubHorseSelect_.disableDrag();
			connecting_ = true;
		}
		if (playerStatusChanged_)
		{
			playerStatusChanged_ = false;
			updateMembers();
		}
		if (playerHorseChanged_)
		{
			playerHorseChanged_ = false;
			setOwnProperties();
		}

		// 出走締め切りまで
		TimeSpan ts = TimeSpan.Zero;
		// Once the deadline has passed, the stored parameters are dropped and FetchParam runs
		// again to find the next race. This return comes before the state check below, so a leave
		// reported at the same moment is not handled in this call.
		if (raceStart <= current)
		{
			nextRaceParam_ = null;	// 同じレースを再取得しないように消しておく
			mode_.Set(State.FetchParam);
			return;
		}
		if (current < raceStart)
		{
			// The remaining time is shown as minutes and seconds. For example, raceStart 12:05:30
			// with current 12:03:00 gives 2:30.
			ts = raceStart - current;
		}
		Scene_CvCMatch.setTime(ts, textMin_, textTimeMin_, textSec_, textTimeSec_);

		// 負の値なら抜け（抜けが発生していたら再マッチング）
		if (state < 0)
		{
			// マッチング中に抜けが発生した時（出走締め切り後に出走馬設定で抜けが発生した時）
			if (numPlayers <= 0)
			{
				// 0人になったから終了しちゃう
				toClubRaceSelect();
			}
			else
			{
				// 出走馬の選出は他のプレイヤーも入っていないとできないので、
				// マッチング中に0人になるケースがある
				mode_.Set(State.FetchRaceData);
			}
			return;
		}
	}

	//-------------------------------------------------
	// FetchRaceData
	//-------------------------------------------------
	void FetchRaceData_Init()
	{
		UIManager.instance.LockInput();
		// Leaves the chat view while the race data is fetched. Any result other than 1 keeps the
		// scene in this state.
		fetchRaceDataLeagueTeam(onResultFetchRaceData);

		chatViewLeave();
	}

	void FetchRaceData_Term()
	{
		UIManager.instance.UnlockInput();
	}

	void onResultFetchRaceData(int result)
	{
		if (result == 1)
		{
			mode_.Set(State.Sync);
		}
	}

	//-------------------------------------------------
	// Sync
	//-------------------------------------------------
	void Sync_Init()
	{
		UIManager.instance.LockInput();

		// Any sync result other than 1 leaves the scene in Sync with input locked.
		syncPlayers(onResultSync);
	}

	void Sync_Term()
	{
		UIManager.instance.UnlockInput();
	}

	void onResultSync(int result)
	{
		if (result == 1)
		{
			mode_.Set(State.End);
		}
	}

	//-------------------------------------------------
	// End
	//-------------------------------------------------
	void End_Init()
	{
		// Hands the cached icons to the next scene through the message before the scene changes.
		addIconCacheToMessage();
		// Data経由でタスク起動を指示
		gameContext_.ChangeScene(GameContext.Scene.RaceMain);
	}

	void End_Proc()
	{
	}

	//-------------------------------------------------
	// Error
	//-------------------------------------------------
	void Error_Init()
	{
		// onClickErrorMatching closes the dialog and returns to race select.
		gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorMatching, onClickErrorMatching);
	}

	void onClickErrorMatching(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			GameObject.Destroy(dialog);
			toClubRaceSelect();
		}
	}

	//=== メソッド ============================================

	//-------------------------------------------------
	// アイコンDL完了時にアイコンをセット
	//-------------------------------------------------
	void onIconDownloaded(uint userID, Texture2D icon)
	{
		// A failed download (null icon) is ignored. Otherwise every slot showing that user gets
		// the icon.
		if (null == icon)
		{
			return;
		}
		foreach (Scene_CvCMatch.Member member in members_)
		{
			if (userID == member.getUserID())
			{
				member.setIcon(icon);
			}
		}
	}

	/// <summary>
	/// Shared exit path: saves the race control, releases the Photon state through clean, clears
	/// the race information, changes the scene and then parks mode_ in None.
	/// </summary>
	void toClubRaceSelect()
	{
		// レースコントールを保存する
		PlayerPrefs.SetInt("RaceControl", gameContext_.m_race_control);

		// クラブレースセレクトへ
		// 各種開放と次シーン情報
		clean(); // Photon周り
		gameContext_.clearRaceInformation(); // その他全般
		DebugLog.sendPhotonEventLog();
		gameContext_.ChangeScene(GameContext.Scene.MatchRaceSelect);
		mode_.Set(State.None);
	}

	// 再入室時の結果処理
	void onResultReEnterRoom(int result)
	{
		// A failed re-entry goes to the error dialog. On success the current state is kept.
		if (result != 1)
		{
			mode_.Set(State.Error);
		}
		else
		{
			// 暫く放置で
		}
	}

	//---------- Photonフレームワークからのイベント ----------
	void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		// The user ID shows as "???" when the new master has not published it yet.
		string strUid = "???";
		if (newMasterClient.customProperties.ContainsKey(KeyUserID))
		{
			strUid = newMasterClient.customProperties[KeyUserID].ToString();
		}
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnMasterClientSwitched, "uid=" + strUid);

		updateMembers();
		// Only the client that has just become master, and only before matching began, is told
		// about it by a dialog.
		if (!connecting_ && PhotonNetwork.isMasterClient)
		{
			gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubMatchChangeMaster, CommonDialog.onClickDefault);
		}
	}
	void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonCustomRoomPropertiesChanged);
		timerOnPhotonCustomRoomPropertiesChanged(propertiesThatChanged);
	}
	void OnConnectedToPhoton()
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnConnectedToPhoton);
		GameStatic.debugLog("connected to photon.");
		// Chat is recreated only while the scene is still before FetchRaceData.
		if ((int)mode_.Get() < (int)State.FetchRaceData)
		{
			chatViewCreate(true);
		}
	}
	void OnJoinedLobby()
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnJoinedLobby);
	}
	void OnDisconnectedFromPhoton()
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnDisconnectedFromPhoton);
		GameStatic.debugLog("Disconnected from photon.");
		// While prevRoomName_ is set, the disconnect came from OnApplicationPause, and the
		// re-entry on resume takes care of it, so no error is raised.
		if (!string.IsNullOrEmpty(prevRoomName_))
		{
			return;
		}
		chatViewOnDisconnected();
		// Disconnects from End onward are ignored, because the scene is already moving to the
		// race.
		if ((int)mode_.Get() < (int)State.End)
		{
			matchError_ = MatchError.ERROR_UNKNOWN;
			mode_.Set(State.Error);
		}
	}
	void OnConnectionFail(DisconnectCause cause)
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnConnectionFail, "cause=" + cause.ToString());
		GameStatic.debugLog("Connect failed. cause:" + cause.ToString());

		// Unlike OnFailedToConnectToPhoton below, this handler also moves the scene to Error.
		connectionFailed_ = true;
		errorCode_ = (int)cause;

		if (cause == DisconnectCause.DisconnectByServerUserLimit)
		{
			matchError_ = MatchError.MAX_USER_NUM;
		}
		else
		{
			matchError_ = MatchError.ERROR_UNKNOWN;
		}
		mode_.Set(State.Error);
	}
	void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnFailedToConnectToPhoton, "cause=" + cause.ToString());

		connectionFailed_ = true;
		Debug.Log("OnFailedToConnectToPhoton. cause:" + cause);

		errorCode_ = (int)cause;
		if (cause == DisconnectCause.DisconnectByServerUserLimit)
		{
			matchError_ = MatchError.MAX_USER_NUM;
		}
		else
		{
			matchError_ = MatchError.ERROR_UNKNOWN;
		}
	}
	void OnPhotonMaxCccuReached()
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonMaxCcuReached);
		connectionFailed_ = true;
		Debug.Log("OnPhotonMaxCccuReached.");
	}
	void OnCustomAuthenticationFailed(string error)
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnCustomAuthenticationFailed);
	}

	void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonCreateRoomFailed);
		// A failed room creation matters only while creating; in any other state it is just
		// logged.
		switch (mode_.Get())
		{
		case State.Create:
			mode_.Set(State.Error);
			break;
		}
	}
	void OnJoinedRoom()
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnJoinedRoom);
		timerOnJoinedRoom();
	}
	void OnLeftRoom()
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnLeftRoom);
	}
	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		string strUid = "???";
		if (player.customProperties.ContainsKey(KeyUserID))
		{
			strUid = player.customProperties[KeyUserID].ToString();
		}
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonPlayerConnected, "uid=" + strUid);
		// A master enforces the sex limit of the room's race. The player's KeyHorseSexLeg value is
		// shifted right by 4 and masked with 15, so 0x23 gives 2. Any value other than female
		// disconnects that player, and they never reach the member list or the icon download.
		if (PhotonNetwork.isMasterClient && PhotonNetwork.room != null)
		{
			// プライベートマッチ部屋に性別に問題があるプレイヤーが入ってきたらつまみだす処理
			ExitGames.Client.Photon.Hashtable properties = PhotonNetwork.room.customProperties;
			ushort current_race_id = ushort.Parse(properties[KeyRaceID].ToString());
			DOCMParam.RaceProgram current_race;
			gameContext_.mRaceParam.TryGetRaceProgram(current_race_id, out current_race);
			if (null != current_race && true == current_race.mSexLimit)
			{
				uint data = uint.Parse(player.customProperties[KeyHorseSexLeg].ToString());
				int sex_data = ((byte)((data >> 4) & 15));
				if (sex_data != (int)DOCMParam.SEX_TYPE.SEX_TYPE_FEMALE)
				{
					Debug.Log("photon call: CloseConnection");
					PhotonNetwork.CloseConnection(player);
					return;
				}
			}
		}

		// プレイヤーの状態変化
		playerStatusChanged_ = true;

		// アイコンDL
		downloadIconCache(player, onIconDownloaded);
	}

	// プレイヤーが退出したとき(Player.SetInactiveの時にも呼ばれる)
	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		string strUid = "???";
		if (player.customProperties.ContainsKey(KeyUserID))
		{
			strUid = player.customProperties[KeyUserID].ToString();
		}
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonPlayerDisconnected, "uid=" + strUid);
		// プレイヤーの状態変化
		playerStatusChanged_ = true;

		// アイコンキャッシュ削除
		removeIconCache(player);
	}
	void OnPhotonPlayerPropertiesChanged(object playerAndUpdatedProps)
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonPlayerPropertiesChanged);
		// プレイヤーの状態変化
		playerStatusChanged_ = true;
	}
	void OnPhotonJoinRoomFailed()
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonJoinRoomFailed);
		Debug.Log("OnPhotonJoinRoomFailed");
		joinRoomFailed_ = true;
		matchError_ = MatchError.ENTRY_FAIL;
		mode_.Set(State.Error);
	}
	void OnPhotonRandomJoinFailed()
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonRandomJoinFailed);
		Debug.Log("OnPhotonRandomJoinFailed");
		// A failed random join falls back to creating the room with roomCode_.
		mode_.Set(State.Create);
	}
	// バトルのルームにいる他のメンバーにメッセージを送る
	// GameContext.add_additional_messagetで送れるものと基本同じで、
	// あまりサイズの大きいオブジェクトはNG
	//-------------------------------------------------
	[PunRPC]
	public void Chat( string text, PhotonMessageInfo msgInfo )
	{
		chatViewPush( text, msgInfo );
	}

	void OnApplicationPause(bool pause)
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnApplicationPause, "pause=" + pause.ToString());
		if (pause)
		{
			// On pause the room name is remembered, except when this master is the only player
			// left, because the room is gone once it disconnects. Then the client disconnects and
			// flushes outgoing commands at once.
			prevRoomName_ = string.Empty;
			if (PhotonNetwork.inRoom)
			{
				prevRoomName_ = PhotonNetwork.room.name;
				if (PhotonNetwork.isMasterClient && 1 == PhotonNetwork.room.playerCount)
				{
					// 自分が最後のメンバーなら再開通知の必要がない(＝元の部屋が破棄されているので)
					prevRoomName_ = string.Empty;
				}
				Debug.Log("photon call: Disconnect");
				PhotonNetwork.Disconnect();

				// Push系を途中でAndroidが落とすケースがあったのでその対処
				Debug.Log("photon call: SendOutgoingCommands");
				PhotonNetwork.networkingPeer.SendOutgoingCommands();
			}
		}
		else
		{
			// On resume, a remembered room is re-entered and onResultReEnterRoom handles the
			// result.
			if (string.IsNullOrEmpty(prevRoomName_))
			{
				return;
			}
			GameStatic.debugLog("trying to re-enter previous room...");
			reEnterRoom(onResultReEnterRoom);
		}
	}
}
