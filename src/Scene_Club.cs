/*
 * Runs the club scene. On start it hides the main menu and opens either the club main screen or
 * the not-joined screen, based on the user's club role, and from then on it swaps child screens
 * through setState, destroying the previous one each time. Child screens call back into it for
 * network work. Each request method answers null or -1 at once while task_ is busy; otherwise it
 * starts a coroutine that locks UI input, polls one _NetTask.TaskBase per frame until it is done,
 * reports through the caller's delegate and unlocks input. Fetching the user's own club caches it
 * in clubData_ and creates an icon refresh enumerator that Update steps by hand, handing icons to
 * whichever delegates the current screen registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene controller that owns the current child screen, the single in-flight network task and the
/// cached own-club data; one instance serves every club sub-screen.
/// </summary>
public class Scene_Club : MonoBehaviour
{
    public const string EmptyLine = "------";

    /// <summary>
    /// Callback signatures used by the request methods below; each receives null (or -1 for
    /// OnResultDelegate) when a request is refused because another task is running, or when the
    /// server reports an error.
    /// </summary>
    public delegate void OnResultClugDataDelegate(_NetTask.ClubData clubData);
    public delegate void OnResultFindClubDelegate(_NetTask.ClubInfo[] clubInfoes);
    public delegate void OnResultDelegate(int result);
    public delegate void OnResultManageClubDelegate(_NetTask.ClubManagementRepPacket result);
    public delegate void OnResultFetchRequest(_NetTask.FetchJoinReqUsersRepPacket result);
    public delegate void OnResultFetchReplayData(_NetTask.FetchReplayDataRepPacket result);
    public delegate void OnResultFetchCvCResult(_NetTask.FetchCvcResultRepPacket result);

    /// <summary>
    /// Icon callback: index is 0 for the club icon and the member's position in the sorted mMember
    /// array for member icons.
    /// </summary>
    public delegate void OnResultLoadIcon(int index, Texture2D icon);
	
    public GameObject clubMainPrefab_;
    public GameObject unjoinedPrefab_;          // クラブ参加前のメイン画面
    public GameObject findClubPrefab_;          // クラブ検索画面
    public GameObject createClubPrefab_;        // クラブ作成
    public GameObject requestListPrefab_;       // 申請者リスト
    public GameObject changeLeaderRemoveMemberPrefab_;  // リーダー権委譲 & メンバー削除
    public GameObject matchHistoryPrefab_;      // 対戦履歴

    /// <summary>
    /// Screen identifiers stored in state_ and prevState_; setState has a case only for Main
    /// through MatchHistory, so None and Other create no screen there, and Other is entered only
    /// through setOther.
    /// </summary>
    public const int State_None             = 0;
    public const int State_Main             = 1;
    public const int State_Unjoined         = 2;
    public const int State_FindClub         = 3;
    public const int State_CreateClub       = 4;
    public const int State_RequestList      = 5;
    public const int State_ChangeLeader     = 6;
    public const int State_RemoveMember     = 7;
    public const int State_MatchHistory     = 8;
    public const int State_Other            = 9;

    /// <summary>
    /// Cached data of the user's own club, set only by an own-club fetch; null means it must be
    /// fetched again, and while it is null Update does not advance the icon refresh.
    /// </summary>
    _NetTask.ClubData clubData_;    // 所属クラブ
    GameContext gameContext_;
    /// <summary>
    /// The single network task in flight; non-null means busy, and every request method checks it
    /// through isTaskEmpty before starting.
    /// </summary>
    _NetTask.TaskBase task_;
    /// <summary>
    /// Current screen id; setState ignores a request for the state already held here.
    /// </summary>
    int state_;
    int prevState_;
    Dictionary<uint, Scene_InfoFriend.FriendVisitingData> visitingDataDictionary_;
    /// <summary>
    /// Icon callbacks registered by the current screen; every screen change clears both so icons
    /// are not delivered to a destroyed screen.
    /// </summary>
    OnResultLoadIcon onResultLoadIcon_;
    OnResultLoadIcon onResultLoadClubIcon_;
    /// <summary>
    /// URL reopened in a web view by setMainWithWebView when it is not empty.
    /// </summary>
    public string lastUrl_;
	IconCaches iconCaches_ = null;

	/// <summary>
	/// Icon refresh enumerator; it is not started with StartCoroutine but stepped manually in
	/// Update, so StopAllCoroutines in isTaskEmpty and OnDestroy does not stop it.
	/// </summary>
	IEnumerator clubIconUpdate_ = null;
	
	/// <summary>
	/// Member ordering used by procClubData: returns true when m0 ranks ahead of m1. Empty slots
	/// (mUserID 0) rank last, then higher mJockeyPoint first, and on equal points higher
	/// mOwnerClass first. Example: points 120 vs 100 gives true; 100 vs 100 with owner class 2 vs 1
	/// gives true. When both slots are empty the first check returns true.
	/// </summary>
	public static bool CmpClubMember(_NetTask.ClubMember m0, _NetTask.ClubMember m1)
	{
		if (m1.mUserID == 0)
		{
			return true;
		}
		if (m0.mUserID == 0)
		{
			return false;
		}
		if (m0.mJockeyPoint == m1.mJockeyPoint)
		{
			return m0.mOwnerClass > m1.mOwnerClass;
		}
		return m0.mJockeyPoint > m1.mJockeyPoint;
	}
	
    public _NetTask.ClubData getClubData()
    {
        return clubData_;
    }



    /// <summary>
    /// Hides the 3D menu and locks the camera for the club scene, then picks the opening screen
    /// from the user's club role.
    /// </summary>
    void Start()
    {
        MainMenuCamera.Visible3D(false);
        MainMenuCamera.LockCamera(true);
        Scene_CommonMenu.SetVisible(false);
        gameContext_ = GameContext.instance;
        visitingDataDictionary_ = new Dictionary<uint, Scene_InfoFriend.FriendVisitingData>();
		iconCaches_ = IconCaches.instance;

        if(gameContext_.mUserData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_NONE)
        {
            setState(State_Unjoined, null);
        }
        else
        {
            setState(State_Main, null);
        }
    }

    /// <summary>
    /// Stops running request coroutines and drops any pending task, restores the main menu and
    /// camera, lets an existing ClubBBSView refresh its club state, and unloads assets.
    /// </summary>
    void OnDestroy()
    {
        base.StopAllCoroutines();
        ObjectUtil.destroyTask(ref task_);

        // メインメニュー画面を有効にする
        Scene_CommonMenu.SetVisible(true);
        MainMenuCamera.Visible3D(true);
        MainMenuCamera.LockCamera(false);

        GameObject go = ClubBBSView.find();
        if (null != go)
        {
            ClubBBSView view = go.GetComponent<ClubBBSView>();
            view.setClubState();
        }

        GameContext.unloadAssets();
    }

    /// <summary>
    /// Advances the own-club icon refresh by one step per frame; once it finishes the reference is
    /// cleared so it is not stepped again.
    /// </summary>
    void Update()
    {
		// The clubData_ check matters because the enumerator reads clubData_ at each step; after
		// setNeedReset it stays paused until a new own-club fetch replaces it.
		if (clubData_ != null && clubIconUpdate_ != null) {
			if (!clubIconUpdate_.MoveNext()) {
				clubIconUpdate_ = null;
			}
		}
    }

    //--- 画面生成 ---
    GameObject create(GameObject prefab)
    {
        // Every screen is parented to this scene object so it belongs to the scene, and it is
        // placed at local z -4.
        GameObject go = GameObject.Instantiate(prefab);
        go.transform.parent = this.transform;
        ObjectUtil.setLocalPosZ(go, -4.0f);
        return go;
    }
    public int getPrevState()
    {
        return prevState_;
    }
    /// <summary>
    /// Forces the next getClubData(delegate) call to refetch the own club instead of returning the
    /// cache.
    /// </summary>
    public void setNeedReset()
    {
        clubData_ = null;
    }

    /// <summary>
    /// Called by the current screen to receive member icons from procClubIconUpdate.
    /// </summary>
    public void setLoadIconDelegate(OnResultLoadIcon onResultLoadIcon)
    {
        onResultLoadIcon_ = onResultLoadIcon;
    }

    /// <summary>
    /// Called by the current screen to receive the club icon from procClubIconUpdate.
    /// </summary>
    public void setLoadClubIconDelegate(OnResultLoadIcon onResultLoadIcon)
    {
        onResultLoadClubIcon_ = onResultLoadIcon;
    }

    // 他クラブメインを表示
    public void setOther( _NetTask.ClubData clubData, GameObject prev)
    {
        // Unlike setState there is no same-state check, so another club can be shown while already
        // in State_Other; the shown club's data is passed in directly, not taken from clubData_.
        prevState_ = state_;
        state_ = State_Other;

        ObjectUtil.destroyGameObject(ref prev);

        onResultLoadIcon_ = null;
        onResultLoadClubIcon_ = null;

        GameObject go=create(clubMainPrefab_);
        go.name = "ClubMain";
        ClubMain cmain=go.GetComponent<ClubMain>();
        cmain.setClubData(this, clubData, null);        
        
    }

    public void setMainWithWebView( GameObject prev)
    {
        // Rebuilds the own-club main screen even when the state is already State_Main, then
        // reopens lastUrl_ in its web view.
        prevState_ = state_;
        state_ = State_Main;

        ObjectUtil.destroyGameObject(ref prev);

        onResultLoadIcon_ = null;
        onResultLoadClubIcon_ = null;

        GameObject go=create(clubMainPrefab_);
        go.name = "ClubMain";
        ClubMain cmain=go.GetComponent<ClubMain>();
        cmain.set(this, null, null);
        if (!System.String.IsNullOrEmpty(lastUrl_))
        {
            cmain.openWebView(lastUrl_);
        }
    }
    
    public void setState(int state, GameObject prev)
    {
        // Re-entering the current state is ignored, so the screen is not rebuilt and prevState_
        // keeps its value.
        if (state == state_)
        {
            return;
        }

        prevState_ = state_;
        state_ = state;

        // The previous screen is destroyed before the new one is created, and the icon callbacks
        // are cleared because the screen that registered them is gone.
        ObjectUtil.destroyGameObject(ref prev);

        onResultLoadIcon_ = null;
        onResultLoadClubIcon_ = null;

        switch (state_)
        {
            case State_Main:
                {
                    GameObject go=create(clubMainPrefab_);
                    go.name = "ClubMain";
                    ClubMain Cmain=go.GetComponent<ClubMain>();
                    Cmain.set(this, null, null);
                }
                break;
            case State_Unjoined:
                {
                    // If the user already has a club role, the cached data is dropped and the main
                    // screen is opened instead; by the time the inner call runs, state_ is already
                    // State_Unjoined, so prevState_ ends up as State_Unjoined.
                    if (gameContext_.mUserData.mClubRoll != _NetTask.CLUB_ROLL.CLUB_ROLL_NONE)
                    {
                        setNeedReset();
                        setState(State_Main, prev);
                    }
                    else
                    {
                        GameObject go=create(unjoinedPrefab_);
                        ClubUnjoined un=go.GetComponent<ClubUnjoined>();
                        un.set(this);
                    }
                }
                break;
            case State_FindClub:
                {
                    GameObject go=create(findClubPrefab_);
                    FindClub fc=go.GetComponent<FindClub>();
                    fc.set(this);
                }
                break;
            case State_CreateClub:
                {
                    GameObject go=create(createClubPrefab_);
                    ClubCreate clubCreate=go.GetComponent<ClubCreate>();
                    clubCreate.set(this);
                }
                break;
            case State_RequestList:
                {
                    GameObject go=create(requestListPrefab_);
                    ClubRequest request=go.GetComponent<ClubRequest>();
                    request.set(this);
                }
                break;
            case State_ChangeLeader:
                {
                    // Leader change and member removal share one prefab; the second argument to
                    // set selects the mode, 0 for change leader and 1 for remove member.
                    GameObject go = create(changeLeaderRemoveMemberPrefab_);
                    ClubChangeLeader proc = go.GetComponent<ClubChangeLeader>();
                    proc.set(this, 0);
                }
                break;
            case State_RemoveMember:
                {
                    GameObject go = create(changeLeaderRemoveMemberPrefab_);
                    ClubChangeLeader proc = go.GetComponent<ClubChangeLeader>();
                    proc.set(this, 1);
                }
                break;
            case State_MatchHistory:
                {
                    GameObject go = create(matchHistoryPrefab_);
                    ObjectUtil.setLocalPosZ(go, -0.1f); // 手前に表示する
                    // This replaces the z of -4 set by create.
                    go.GetComponent<ClubMatchHistory>().set(this, null);
                }
                break;
        }
    }

    /// <summary>
    /// Reports whether a request may start. When no task exists it also stops every coroutine
    /// started on this component before returning true.
    /// </summary>
    public bool isTaskEmpty()
    {
        if (task_ != null)
        {
            return false;
        }
        base.StopAllCoroutines();
        return true;
    }

    // クラブデータを取得する
    public void getClubData(uint clubID, OnResultClugDataDelegate onResultDelegate)
    {
        // 既に通信様式で実行されている場合は何もせずに返る
        if (!isTaskEmpty())
        {
            // Busy: the caller gets null at once and no request is sent.
            onResultDelegate(null);
            return;
        }
        // Fetches any club by id; own is false, so the result is passed to the callback but
        // clubData_ is left unchanged.
        _NetTask.FetchClubDataReqPacket request=new _NetTask.FetchClubDataReqPacket();
        request.mUserID = gameContext_.mUserData.mUserID;
        request.mClubID = clubID;
        base.StartCoroutine(procClubData(false, request, onResultDelegate));
    }

    // クラブデータを取得する
    public void getClubData(OnResultClugDataDelegate onResultDelegate)
    {
        // Returns the cached own-club data synchronously when present; otherwise it fetches the
        // club id stored in the user's club info.
        if (clubData_ != null)
        {
            onResultDelegate(clubData_);
            return;
        }
        // 既に通信様式で実行されている場合は何もせずに返る
        if (!isTaskEmpty())
        {
            onResultDelegate(null);
            return;
        }
        _NetTask.FetchClubDataReqPacket request=new _NetTask.FetchClubDataReqPacket();
        request.mUserID = gameContext_.mUserData.mUserID;
        request.mClubID = gameContext_.mUserData.mClubInfo.mClubID;
        base.StartCoroutine(procClubData(true, request, onResultDelegate));
    }


    // クラブデータを取得する
    IEnumerator procClubData(bool own,_NetTask.FetchClubDataReqPacket request, OnResultClugDataDelegate onResultDelegate)
    {
        // Input stays locked from the first frame until the response is handled, so screens cannot
        // start other actions meanwhile.
        UIManager.instance.LockInput();

        task_ = new _NetTask.TaskBase(request);
        while (true)
        {
            // The task is advanced once per frame until it reports done; there is no timeout in
            // this loop.
            task_.Proc();
            if (task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
            {
                _NetTask.FetchClubDataRepPacket response = task_.GetResult() as _NetTask.FetchClubDataRepPacket;
                _NetTask.ClubData cdata = null;
				// The icon refresh is dropped on every completed fetch, including fetches of other
				// clubs; only a successful own fetch creates a new one.
				clubIconUpdate_ = null;
                if (response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
                {
                    // データを同期する
                    _NetTask.DataSyncHelper dsh = new _NetTask.DataSyncHelper(gameContext_.mUserData);
                    // On success the response is first synced into the shared user data through
                    // DataSyncHelper.
                    dsh.Update(request, response);
                    cdata = response.mClubData;
					if (cdata != null)
					{
						// Members are sorted in place with CmpClubMember, so empty slots come last
						// and the indices later passed to icon callbacks follow this order.
						Sort.introsort(cdata.mMember, cdata.mMember.Length, CmpClubMember);
					}

					// クラブリストの場合はclulbDataには保存しない
                    if (own)
                    {
                        // For own fetches clubData_ is the same response object that was just
                        // sorted and is passed to the callback.
                        clubData_ = response.mClubData;
						if (clubData_ != null)
						{
							// Member icons are checked against the cache before the refresh
							// enumerator is created; that enumerator runs only on later frames,
							// through Update.
							iconCaches_.checkClubMemberIcon(clubData_.mMember);
							clubIconUpdate_ = procClubIconUpdate();
						}
						
						gameContext_.SetPhotonServerSettings(response.mParamPhotonProtocol);
                    }
                }
                else if (own)
                {
                    // 当クラブのみ所属していない
                    clubData_ = null;
                }
                ObjectUtil.destroyTask(ref task_);
                // The task is destroyed before the callback, so a callback may start a new
                // request; input is unlocked only after the callback returns.
                onResultDelegate(cdata);
                break;
            }
            yield return null;
        }
        UIManager.instance.UnlockInput();
    }





    // クラブ検索
    public void findClub(OnResultFindClubDelegate onResultDelegate, int page,string clubName, int leagueRank,_NetTask.CLUB_PLAY_ATTR attr, bool isRecommendedSearch)
    {
        // 既に通信様式で実行されている場合は何もせずに返る
        if (!isTaskEmpty())
        {
            // Busy: the caller gets null and no search is sent.
            onResultDelegate(null);
            return;
        }
        base.StartCoroutine(procFindClub(onResultDelegate,page,clubName,leagueRank,attr,isRecommendedSearch));
    }

    // クラブを検索する
    IEnumerator procFindClub(OnResultFindClubDelegate onResultDelegate,int page, string clubName, int leagueRank,_NetTask.CLUB_PLAY_ATTR attr, bool isRecommendedSearch)
    {
        UIManager.instance.LockInput();

        GameContext gameContext = GameContext.instance;
        // 通信リクエストを送る
        _NetTask.SearchClubReqPacket request=new _NetTask.SearchClubReqPacket();
        request.mUserID = gameContext.mUserData.mUserID;
        request.mClubName = clubName;
        // leagueRank is cast directly to the league enum, and the flag is sent as 1 or 0.
        request.mLeague = (_NetTask.CLUB_LEAGUE)leagueRank;
        request.mPlayAttr = attr;
        request.mPage = page;
        request.mIsRecommendedSearch = isRecommendedSearch ? 1 : 0;

        task_ = new _NetTask.TaskBase(request);
        while (true)
        {
            task_.Proc();
            if (task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
            {
                _NetTask.SearchClubRepPacket response = task_.GetResult() as _NetTask.SearchClubRepPacket;
                // Only on success does the callback get the club list; any error yields null with
                // no dialog.
                if (response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
                {
                    onResultDelegate(response.mClubInfo);
                }
                else
                {
                    onResultDelegate(null);
                }
                ObjectUtil.destroyTask(ref task_);
                break;
            }
            yield return null;
        }
        UIManager.instance.UnlockInput();
    }

    // クラブを作成する
    public void createClub(OnResultDelegate onResultDelegate,string clubName, string clubProfile, _NetTask.CLUB_PLAY_ATTR policy, _NetTask.CLUB_RECRUIT_STATE recruite)
    {
        // 既に通信様式で実行されている場合は何もせずに返る
        if (!isTaskEmpty())
        {
            // Busy: -1, the same value used for server failure.
            onResultDelegate(-1);
            return;
        }
        base.StartCoroutine(procCreateClub(onResultDelegate,clubName,clubProfile,policy,recruite));
    }
    IEnumerator procCreateClub(OnResultDelegate onResultDelegate, string clubName, string clubProfile, _NetTask.CLUB_PLAY_ATTR policy, _NetTask.CLUB_RECRUIT_STATE recruite)
    {
        UIManager.instance.LockInput();

        _NetTask.UserData userData = gameContext_.mUserData;
        _NetTask.ClubManagementReqPacket request=new _NetTask.ClubManagementReqPacket();
        request.mUserID = userData.mUserID;
        // Club id 0 with CLUB_MNG_EST requests a new club; the name, recruit state, play attribute
        // and comment come from the caller.
        request.mClubID = 0;
        request.mReqID = _NetTask.CLUB_MNG_REQ.CLUB_MNG_EST;
        request.mClubName = clubName;
        request.mRecruitState = recruite;
        request.mPlayAttr = policy;
        request.mClubComment = clubProfile;
        task_ = new _NetTask.TaskBase(request);
        while (true)
        {
            task_.Proc();
            if (task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
            {
                // Result is 1 only on success; every failure leaves -1, and only the banned-word
                // and move-prohibited codes also show a dialog.
                int result = -1;
                _NetTask.ClubManagementRepPacket response = task_.GetResult() as _NetTask.ClubManagementRepPacket;
                if (response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
                {
                    // データを同期する
                    new _NetTask.DataSyncHelper(userData).Update(request, response);
                    result = 1;
                }
                else if (response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_BADWORD)
                {
                    //------------------------------
                    // NGワード発見
                    //------------------------------
                    gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ErrorProhibitChar,
                                                              CommonDialog.onClickDefault);
                }
                else if (response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_CLUB_MOVE_PROHIBITED)
                {
                    /// 移籍制限期間中
                    gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorMoveProhibited,
                                                              CommonDialog.onClickDefault);
                }
                ObjectUtil.destroyTask(ref task_);
                onResultDelegate(result);
                break;
            }
            yield return null;
        }
        UIManager.instance.UnlockInput();
    }

    // クラブ管理
    public void manageClub(uint clubID, uint targetUserID,_NetTask.CLUB_MNG_REQ req, OnResultManageClubDelegate onResultDelegate)
    {
        // 既に通信様式で実行されている場合は何もせずに返る
        if (!isTaskEmpty())
        {
            // Busy: null and no request.
            onResultDelegate(null);
            return;
        }

        // Manages a target user in the given club; the req value selects the operation.
        _NetTask.UserData userData = gameContext_.mUserData;
        _NetTask.ClubManagementReqPacket request=new _NetTask.ClubManagementReqPacket();
        request.mUserID = userData.mUserID;
        request.mClubID = clubID;
        request.mTgtUserID = targetUserID;
        request.mReqID = req;
        base.StartCoroutine(procManageClub(request, onResultDelegate));
    }

    public void manageClub(uint clubID, _NetTask.ClubMember clubMember, _NetTask.CLUB_MNG_REQ req, OnResultManageClubDelegate onResultDelegate)
    {
        // 既に通信様式で実行されている場合は何もせずに返る
        if (!isTaskEmpty())
        {
            onResultDelegate(null);
            return;
        }

        // Same as the overload above, with the target taken from the member's user id.
        _NetTask.UserData userData = gameContext_.mUserData;
        _NetTask.ClubManagementReqPacket request = new _NetTask.ClubManagementReqPacket();
        request.mUserID = userData.mUserID;
        request.mClubID = clubID;
        request.mReqID = req;
        request.mTgtUserID = clubMember.mUserID;

        base.StartCoroutine(procManageClub(request, onResultDelegate));
    }
    // クラブ情報更新
    public void manageClub(string clubName, string clubProfile, _NetTask.CLUB_PLAY_ATTR policy, _NetTask.CLUB_RECRUIT_STATE recruite, OnResultManageClubDelegate onResultDelegate)
    {
        // 既に通信様式で実行されている場合は何もせずに返る
        if (!isTaskEmpty())
        {
            onResultDelegate(null);
            return;
        }
        // Updates the user's own club profile; the club id comes from the user's club info and the
        // request is CLUB_MNG_STATUS.
        _NetTask.UserData userData = gameContext_.mUserData;
        _NetTask.ClubManagementReqPacket request=new _NetTask.ClubManagementReqPacket();
        request.mUserID = userData.mUserID;
        request.mClubID = userData.mClubInfo.mClubID;
        request.mReqID = _NetTask.CLUB_MNG_REQ.CLUB_MNG_STATUS;
        request.mClubName = clubName;
        request.mRecruitState = recruite;
        request.mPlayAttr = policy;
        request.mClubComment = clubProfile;
        base.StartCoroutine(procManageClub(request, onResultDelegate));
    }

    /// <summary>
    /// Shared by all manageClub overloads. Success syncs data and passes the response on, banned
    /// words show a dialog and pass null, any other error passes null.
    /// </summary>
    IEnumerator procManageClub(_NetTask.ClubManagementReqPacket request, OnResultManageClubDelegate onResultDelegate)
    {
        UIManager.instance.LockInput();

        _NetTask.UserData userData = gameContext_.mUserData;
        task_ = new _NetTask.TaskBase(request);
        while (true)
        {
            task_.Proc();
            if (task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
            {
                _NetTask.ClubManagementRepPacket response = task_.GetResult() as _NetTask.ClubManagementRepPacket;
                if (response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
                {
                    // データを同期する
                    new _NetTask.DataSyncHelper(userData).Update(request, response);
                }
                else if (response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_BADWORD)
                {
                    //------------------------------
                    // NGワード発見
                    //------------------------------
                    response = null;

                    gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ErrorProhibitChar,
                                                              CommonDialog.onClickDefault);
                }
                else
                {
                    /// 移籍制限期間中
                    if (response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_CLUB_MOVE_PROHIBITED)
                    {
                        // Move-prohibited shows a dialog and leaves the loop without calling the
                        // callback, so the caller gets no result in this case; input is still
                        // unlocked after the loop.
                        gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorMoveProhibited,
                                                                  CommonDialog.onClickDefault);

                        ObjectUtil.destroyTask(ref task_);
                        break;
                    }

                    response = null;
                }
                // For every other outcome the task is released and the callback receives the
                // response, or null on failure.
                ObjectUtil.destroyTask(ref task_);
                onResultDelegate(response);
                break;
            }
            yield return null;
        }
        UIManager.instance.UnlockInput();
    }

    // 申請者リストを取得
    public void fetchRequest(uint clubID,int page,OnResultFetchRequest onResultDelegate)
    {
        // 既に通信様式で実行されている場合は何もせずに返る
        if (!isTaskEmpty())
        {
            // Busy: null and no request.
            onResultDelegate(null);
            return;
        }
        base.StartCoroutine(procFetchRequest(clubID,page,onResultDelegate));
    }
    // 申請者リストを取得する
    IEnumerator procFetchRequest(uint clubID,int page,OnResultFetchRequest onResultDelegate)
    {
        UIManager.instance.LockInput();

        _NetTask.UserData userData = gameContext_.mUserData;
        // Requests one page of join applicants for the club; nothing is synced into user data.
        _NetTask.FetchJoinReqUsersReqPacket request=new _NetTask.FetchJoinReqUsersReqPacket();
        request.mUserID = userData.mUserID;
        request.mClubID = clubID;
        request.mPage = page;
        task_ = new _NetTask.TaskBase(request);
        while (true)
        {
            task_.Proc();
            if (task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
            {
                _NetTask.FetchJoinReqUsersRepPacket response = task_.GetResult() as _NetTask.FetchJoinReqUsersRepPacket;
                // On success the response is passed on unchanged; any error replaces it with null.
                if (response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
                {
                }
                else
                {
                    response = null;
                }
                ObjectUtil.destroyTask(ref task_);
                onResultDelegate(response);
                break;
            }
            yield return null;
        }
        UIManager.instance.UnlockInput();
    }

    /// <summary>
    /// Forwards a club icon only when a screen has registered a callback; callbacks cleared by a
    /// screen change are skipped.
    /// </summary>
    void invokeOnResultLoadClubIcon(int index, Texture2D icon)
	{
        if (onResultLoadClubIcon_ != null)
		{
            onResultLoadClubIcon_(index, icon);
		}
	}

    /// <summary>
    /// Forwards a member icon only when a screen has registered a callback.
    /// </summary>
    void invokeOnResultLoadIcon(int index, Texture2D icon)
	{
        if (onResultLoadIcon_ != null)
		{
            onResultLoadIcon_(index, icon);
		}
	}

	/// <summary>
	/// Refreshes the club icon and then each member icon with conditional HTTP requests, waiting
	/// one frame at a time for each request. Cached icons are delivered through the invoke helpers,
	/// and the cache is updated from 200 to 399 responses and cleared on 404.
	/// </summary>
	IEnumerator procClubIconUpdate()
	{
		uint clubID = clubData_.mClubInfo.mClubID;
        // The cached club icon, if any, is kept so a 304 reply can deliver it without downloading.
        Texture2D icon = iconCaches_.findClub(clubID);
        {
          HTTP.Request req = IconCacheUpdater.createClubGetRequest(clubID);
          {
            string lastModified = iconCaches_.findClubLastModified(clubData_.mClubInfo.mClubID);
            if (!String.IsNullOrEmpty(lastModified))
            {
              // With a stored Last-Modified value the server may answer 304 instead of resending
              // the image.
              req.SetHeader("If-Modified-Since", lastModified);
            }
            req.Send();

            do
            {
              yield return null;
            } while (!req.isDone);

            // A failed request changes nothing and moves on to the member icons.
            if (req.exception != null) {}
            else
            {
              int status = req.response.status;
              // 304 is checked before the 200–399 range, so it never reaches the download branch.
              // With no cached texture the stale cache entry is deleted; otherwise the cached icon
              // is delivered as index 0.
              if (status == 304)
              {
                if (null == icon)
                {
                  iconCaches_.deleteClub(clubID);
                }
                else
                {
					invokeOnResultLoadClubIcon(0, icon);
                }
              }
              else if (200 <= status && status < 400)
              {
                lastModified = req.response.GetHeader("Last-Modified");
                byte[] bytes = req.response.Bytes;
                icon = ObjectUtil.createIconTexture(bytes);
                if (icon)
                {
                  iconCaches_.addClub(clubID, icon, lastModified);
					invokeOnResultLoadClubIcon(0, icon);
                }
              }
              else if (status == 404)
              {
                  iconCaches_.deleteClub(clubID);
              }
            }
          }
        }
      // One frame passes between the club icon and the member icons.
      yield return null;
	  	  
      //------------------------------
      //メンバーのアイコン処理
      //------------------------------

      for (int i = 0; i < clubData_.mMember.Length; ++i)
      {
        uint userID = clubData_.mMember[i].mUserID;
        // Empty member slots have user id 0 and are skipped; after sorting they are at the end of
        // the array.
        if (userID == 0)
        {
          continue;
        }
        // The general icon cache is checked first and, when it has an icon, no request is sent for
        // this member.
        icon = iconCaches_.find(userID);
        if (null != icon)
        {
			invokeOnResultLoadIcon(i, icon);
        }
        else
        {
          icon = iconCaches_.findClubMemberIcon(userID);
          // The club member cache is used only while its clear flag is off. When the flag is set,
          // icon keeps the member's cached texture and is used below for the conditional request.
          if (!iconCaches_.isClearClubMemberIcons() && null != icon)
          {
			invokeOnResultLoadIcon(i, icon);
          }
          else
          {
            Texture2D tmp = iconCaches_.find(userID);
            if (null != tmp)
            {
              invokeOnResultLoadIcon(i, tmp);
            }
            else
            {
              // The member icon is requested by user name, not by id.
              HTTP.Request req = IconCacheUpdater.createGetRequest(clubData_.mMember[i].mUserName);
              string lastModified = null;
              // If-Modified-Since is sent only when a member texture exists, so that a 304 reply
              // always has an icon to deliver.
              if (null != icon)
              {
                lastModified = iconCaches_.findClubMemberLastModified(userID);
                if (!String.IsNullOrEmpty(lastModified))
                {
                  req.SetHeader("If-Modified-Since", lastModified);
                }
              }
              req.Send();

              do
              {
                yield return null;
              } while (!req.isDone);

              // A failed request skips only this member and the loop goes on with the next one.
              if (req.exception != null) {
                continue;
              }
              int status = req.response.status;
              if (status == 304)
              {
                // 304: the existing member texture is delivered again.
                if (null != icon)
                {
                  invokeOnResultLoadIcon(i, icon);
                }
                continue;
              }
              else if (200 <= status && status < 400)
              {
                lastModified = req.response.GetHeader("Last-Modified");
                // Downloaded data replaces the member's old cache entry before the new texture is
                // added with its Last-Modified header.
                iconCaches_.removeClubMemberIcon(userID);
                byte[] bytes = req.response.Bytes;
                icon = ObjectUtil.createIconTexture(bytes);
                if (icon)
                {
                  iconCaches_.addClubMemberIcon(userID, icon, lastModified);
				  invokeOnResultLoadIcon(i, icon);
                }
              }
              else if (status == 404)
              {
                  // 404 removes the member's cached icon.
                  iconCaches_.removeClubMemberIcon(userID);
              }
            }
          }
        }
      }
      // The clear flag is reset only after every member has been processed, so a set flag affects
      // the whole pass.
      iconCaches_.resetClearClubMemberIcons();
	}

} // Scene_Club
