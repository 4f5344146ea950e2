/*
 * Shows the ranking screen in a native Android web view and reacts to string messages sent back
 * from the page. Start plays the BGM, waits one frame, sets the main camera and opens either the
 * versus ranking URL or the regular one. Most click handlers hide the web view first and then run
 * network tasks in coroutines: fetching a race replay, a versus replay, club data or a club master
 * league replay. Each either switches to the race scene or ends in a dialog or screen whose close
 * shows the web view again. The task_ field is shared by the versus replay, club data and master
 * race fetches, and the club and master race helpers refuse to start while it is in use. Escape
 * returns to the main scene unless input is blocked, a dialog is hit or a tutorial is running.
 */
using UnityEngine;
using System.Collections;

public class RankingView : MonoBehaviour {
    /// <summary>
    /// Passed to the web view along with the URL on every open and reload call.
    /// </summary>
    public const string Name = "RankingView";
    const string ErrorGetRaceReplay = "リプレイデータの取得に失敗しました。";

    public GameObject friendInfoDialogPrefab_;
    public GameObject clubMainPrefab_;
    public GameObject bgmPrefab_;
    public Camera mainCamera_;
    public GameObject background_;
    /// <summary>
    /// Null whenever no native view is held; releaseWebView closes, disposes and clears it.
    /// </summary>
    AndroidJavaObject webView_;
    private AudioFadeEffect bgm_;
    private GameContext gameContext_;

    private bool isTaskEmpty()
    {
        // True only when task_ holds no network task.
        return (task_ != null) ? false : true;
    }

    private _NetTask.TaskBase task_ = null;
    private ClubMain.ClubMasterLeagueReplay clubMasterLeagueReplay_;

    void Awake()
    {
        GameContext.unloadAssets();
    }

    IEnumerator Start() {
        gameContext_ = GameContext.instance;
        LevelLoader.startWipeOut();

        GameObject bgmObj = Instantiate(bgmPrefab_);
        bgmObj.transform.parent = this.transform;
        bgm_ = bgmObj.GetComponent<AudioFadeEffect>();
        bgm_.play();

        // The camera setup and web view open happen one frame after the wipe and BGM have started.
        yield return 0;

        gameContext_.setMainCamera(mainCamera_);
        // The background stays hidden while the web view is up; the club screen turns it back on.
        background_.SetActive(false);
        openWebView();
    }

    void releaseWebView()
    {
        if (webView_ != null)
        {
            webView_.Call("close");
            webView_.Dispose();
            webView_ = null;
        }
    }

    void openWebView()
    {
        // An MUrl of 1 selects the versus ranking for the current data match. MUrl is reset to 0
        // afterwards, so any later reopen, such as from setVisibleWebView, shows the regular
        // ranking.
        if (GameStatic.instance.vsDataParam.MUrl == 1)
        {
            openWebView(GameContext.createRankingVSURL(GameStatic.instance.vsDataParam.mDatamatchSetting.mDMatchID));
        }
        else
        {
            openWebView(GameContext.createRankingURL());
        }

        GameStatic.instance.vsDataParam.MUrl = 0;
    }

    void openWebView(string url)
    {
        if (webView_ == null)
        {
            // Any pending JNI exception is cleared first, so the check after construction only
            // sees one raised by the constructor.
            AndroidJNI.ExceptionClear();
            webView_ = new AndroidJavaObject("com.dorbetor.docm.DOCMWebView");
            // If construction fails, the exception is logged and cleared and webView_ is left
            // null, so the next setVisibleWebView(true) tries to open the view again.
            if (AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
            {
                AndroidJNI.ExceptionDescribe();
                AndroidJNI.ExceptionClear();
                if (webView_ != null)
                {
                    webView_.Dispose();
                    webView_ = null;
                }
                return;
            }
            webView_.Call("open", Name, url);
        }
        else
        {
            // An existing view is reused by reloading the new URL instead of creating another.
            webView_.Call("reload", Name, url);
        }
    }

    void setVisibleWebView(bool visible)
    {
        if (visible)
        {
            // If the native setVisible call returns false, the view is opened or reloaded again.
            if (webView_ == null)
                openWebView();
            else
                if (!webView_.Call<bool>("setVisible", visible))
                    openWebView();
        }
        else
        {
            if (webView_ != null)
                webView_.Call<bool>("setVisible", visible);
        }
    }

    /// <summary>
    /// Runs the cleanup directly before changing scene. When Unity later calls OnDestroy again, the
    /// web view and BGM steps find null fields and skip.
    /// </summary>
    public void onClose(string msg)
    {
        // RankingControllerから呼ばれます。

        OnDestroy();
        GameContext.GC();
        GameContext.instance.ChangeScene(GameContext.Scene.Main);
    }

    /// <summary>
    /// Drives the fetch one Proc per frame until it ends, then syncs the reply into user data. It
    /// then fills the context's replay fields and race program, and opens a confirmation dialog
    /// whose callback enters the race scene.
    /// </summary>
    private IEnumerator fetchRaceReplay(ulong raceDataID)
    {
        GameContext ctx = GameContext.instance;

        var packet = new _NetTask.FetchReplayDataReqPacket();
        packet.mUserID = GameContext.instance.mUserData.mUserID;
        packet.mReplayRaceID = raceDataID;
        _NetTask.TaskBase task = new _NetTask.TaskBase(packet);
        while (!task.End())
        {
            task.Proc();
            yield return null;
        }
        var result = ((_NetTask.FetchReplayDataRepPacket)task.GetResult());
        task.Term();
        // On a non-OK reply, an error dialog is shown instead; its button shows the web view
        // again.
        if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
        {
            // リプレイデータの保存...
            // 成功

            new _NetTask.DataSyncHelper(ctx.mUserData).Update(packet, result);
            ctx.sendMessage(GameContext.MessageID.VisitingData, ctx.mUserData.mUserID);

            ctx.mRaceReplayDataID = raceDataID;
            ctx.m_raceInitData = new _NetTask.FetchRaceInitDataRepPacket();
            ctx.m_raceInitData.mRaceInitData = result.mRaceInitData;
            ctx.m_raceInitData.mRaceUserData = result.mRaceUserData;
            ctx.mCurrRaceInfomation = result.mRaceProgram;

            DOCMParam.RaceProgram program_;
            ctx.mRaceParam.TryGetRaceProgram((uint)ctx.mCurrRaceInfomation.mRaceID, out program_);
            ctx.mCurrRaceProgram = program_;

            var db = ctx.mCommonDialogDB;
            // A reply object with both a nonzero type and a nonzero count selects the ticket-use
            // dialog; otherwise the AT-use dialog is shown.
            bool isReplayEnable = (result.mDecObject != null
                && result.mDecObject.mObjectType != 0)
                && (0 != result.mDecObject.mNum);
            CommonDialog.ID id = isReplayEnable ? CommonDialog.ID.RaceReplayUseTicket : CommonDialog.ID.RaceReplayUserAT;
            db.createDialog(id, OnFetchReplaySuccess, true, -22.0f);
        }
        else
        {
            createErrorDialog(ErrorGetRaceReplay);
            yield break;
        }
    }

    /// <summary>
    /// Button handler for the replay-stopped notice: destroys the dialog and shows the web view
    /// again.
    /// </summary>
    void OnClickReplay( GameObject dialog, int buttonNo )
    {
        GameObject.Destroy(dialog.gameObject);
        setVisibleWebView(true);
    }

    /// <summary>
    /// Requires task_ to be created before the coroutine starts. Input stays locked while the task
    /// is processed once per frame.
    /// </summary>
    IEnumerator fetchRaceReplay_vs(ulong raceDataID)
    {
        UIManager.instance.LockInput();
        while (true)
        {
            task_.Proc();

            if (task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
            {
                var result = ((_NetTask.FetchReplayVsDataRepPacket)task_.GetResult());

                bool showed = false;

                // OK keeps the result and loads the race. Not enough AT shows that dialog text.
                // Data match unavailable shows a notice and leaves early. Any other code clears
                // the result, which leads to the generic error dialog.
                switch (result.mServerResult.reply_code)
                {
                    case _NetTask.SERVER_RESULT.SERVER_RESULT_OK:

                        break;
                    case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_AP_NOT_ENOUGH:
                        showed = true;
                        GameContext ctx = GameContext.instance;
                        createErrorDialog(ctx.mCommonDialogDB.getText(CommonDialog.ID.NotEnoughAT));
                        break;
                    case _NetTask.SERVER_RESULT.SERVER_RESULT_DATAMATCH_NOT_AVAILABLE:
                        string titleROSUG = "お知らせ";
                        string messageROSUG = "只今リプレイ機能を停止しております。" + "\n" + "ご迷惑をお掛けしております";
                        CommonDialog.createInstance(
                                // ダイアログ表示要求
                                                               false,       // 実行待機タスクの有無. true:指定あり.または、待機リストに指定タスクがまだ存在する.
                                                               true,        // 実行待機タスク有りによるダイアログ表示待ちの有無. true:表示待ちを行う.
                                                               false,       // ネットワークアイコン表示リクエスト
                                // ダイアログの内容
                                                               titleROSUG,   // タイトル文.
                                                               messageROSUG, // メッセージ文.
                                                               OnClickReplay,// ボタンクリック時デリゲート.
                                                               null,        // ユーザーアイコン画像.
                                                               null,        // ユーザー名.
                                                               true,        // ダイアログ閉じるボタン表示.
                                                               -29.0f,          // Z位置
                                                               true         // 一番手前に表示
                                                               );
                        // The early exit skips the unlock at the end of the coroutine, so it
                        // destroys the task and unlocks input itself.
                        result = null;
                        ObjectUtil.destroyTask(ref task_);
                        UIManager.instance.UnlockInput();
                        yield break;
                    default:
                        result = null;
                        break;

                }
                // The result has already been taken out, so the task can be destroyed before the
                // result is used.
                ObjectUtil.destroyTask(ref task_);
                if (!showed)
                {
                    if (result != null)
                    {
                        onResultFetchReplayData(result, raceDataID);
                    }
                    else
                    {
                        createErrorDialog(ErrorGetRaceReplay);
                    }
                }
                break;
            }

            yield return null;
        }
        UIManager.instance.UnlockInput();
    }



    /// <summary>
    /// Fills both the net race init data and the ordinary replay init data from the same reply. It
    /// also marks the race as a full versus replay and switches to the race scene.
    /// </summary>
    void onResultFetchReplayData(_NetTask.FetchReplayVsDataRepPacket result, ulong raceDataID)
    {
        GameContext ctx = GameContext.instance;

        ctx.mCurrRaceInfomation = result.mRaceProgram;
        ctx.m_netRaceInitData = new _NetTask.FetchNetRaceInitDataRepPacket();
        ctx.setVsDataRaceReplay(true);
        ctx.isVsDataRaceReplayAll = true;
        ctx.m_netRaceInitData.mRaceDataID = raceDataID;
        ctx.m_netRaceInitData.mRaceInitData = result.mRaceInitData;

        ctx.mRaceReplayDataID = raceDataID;
        ctx.m_raceInitData = new _NetTask.FetchRaceInitDataRepPacket();
        ctx.m_raceInitData.mRaceInitData = result.mRaceInitData;
        ctx.m_raceInitData.mRaceUserData = result.mRaceUserData;
        ctx.mCurrRaceInfomation = result.mRaceProgram;

        DOCMParam.RaceProgram program_;
        ctx.mRaceParam.TryGetRaceProgram((uint)result.mRaceProgram.mRaceID, out program_);
        ctx.mCurrRaceProgram = program_;
        ctx.ChangeScene(GameContext.Scene.RaceMain);

    }

    /// <summary>
    /// Confirmation dialog callback: the button index is ignored, so every button cleans up and
    /// enters the race scene.
    /// </summary>
    void OnFetchReplaySuccess(GameObject dialog, int buttonNo)
    {
        OnDestroy();
        GameContext.GC();
        GameContext.instance.ChangeScene(GameContext.Scene.RaceMain);
    }

    /// <summary>
    /// Every error dialog here routes its button to OnClickDialog, which shows the web view again.
    /// </summary>
    void createErrorDialog(string msg)
    {
        CommonDialog.createInstance(
                                        // ダイアログ表示要求
                                       false,       // 実行待機タスクの有無. true:指定あり.または、待機リストに指定タスクがまだ存在する.
                                       true,        // 実行待機タスク有りによるダイアログ表示待ちの有無. true:表示待ちを行う.
                                       false,       // ネットワークアイコン表示リクエスト
                                       // ダイアログの内容
                                       string.Empty, // タイトル文.
                                       msg,         // メッセージ文.
                                       OnClickDialog,// ボタンクリック時デリゲート.
                                       null,        // ユーザーアイコン画像.
                                       null,        // ユーザー名.
                                       true,        // ダイアログ閉じるボタン表示.
                                       -22.0f,          // Z位置
                                       true         // 一番手前に表示
                                       );
    }

    /// <summary>
    /// The page message must parse as a nonzero ulong race data ID; otherwise an error dialog is
    /// shown. The web view is hidden in every case.
    /// </summary>
    void OnClickVSDATAReplay(string msg)
    {
        setVisibleWebView(false);
        ulong raceDataID = 0;

        if (ulong.TryParse(msg, out raceDataID) == true)
        {
            if (raceDataID == 0)
            {
                createErrorDialog(ErrorGetRaceReplay);
            }
            else
            {
                GameContext ctx = GameContext.instance;
                // The task is created here and then driven by fetchRaceReplay_vs.
                task_ = createFetchReplayDataReqPacket(gameContext_.mUserData.mUserID, raceDataID);
                StartCoroutine(fetchRaceReplay_vs(raceDataID));
            }
        }
        else
        {
            createErrorDialog(ErrorGetRaceReplay);
        }
    }

    static public _NetTask.TaskBase createFetchReplayDataReqPacket(uint userID, ulong raceDataID)
    {
        return new _NetTask.TaskBase(new _NetTask.FetchReplayVsDataReqPacket()
        {
            mUserID = userID,
            mReplayRaceID = raceDataID
        });
    }

    /// <summary>
    /// Uses the same ID parsing rule. The fetch starts when a replay-count item of at least 1 is
    /// found, or otherwise when AP plus ExAP is at least 1.
    /// </summary>
    void OnClickReplay(string msg)
    {
        setVisibleWebView(false);
        ulong raceDataID = 0;

        if (ulong.TryParse(msg, out raceDataID) == true)
        {
            if (raceDataID == 0)
            {
                createErrorDialog(ErrorGetRaceReplay);
            }
            else
            {
                GameContext ctx = GameContext.instance;
                uint rep_num = 0;
                // Only the first inventory entry of the replay-count type is read.
                foreach (_NetTask.ObjectData o in ctx.mUserData.mInventories)
                {
                    if (o.mObjectType == (uint)_NetTask.OBJECT_TYPE.REPLAY_NUM)
                    {
                        rep_num = o.mNum;
                        break;
                    }
                }
                if (rep_num < 1)
                {
                    // For example, an mAP of 0 and an mExAP of 2 give 2, so the fetch goes ahead.
                    uint now_ap = ctx.mUserData.mGamePoint.mAP + ctx.mUserData.mGamePoint.mExAP;
                    if (now_ap < 1)
                    {
                        var db = ctx.mCommonDialogDB;
                        createErrorDialog(db.getText(CommonDialog.ID.NotEnoughAT));
                    }
                    else
                    {
                        StartCoroutine(fetchRaceReplay(raceDataID));
                    }
                }
                else
                {
                    StartCoroutine(fetchRaceReplay(raceDataID));
                }
            }
        }
        else
        {
            createErrorDialog(ErrorGetRaceReplay);
        }
    }

    /// <summary>
    /// A parsed user ID opens the friend info dialog as a child at the shared friend dialog
    /// position; an unparsable one shows the user-data error.
    /// </summary>
    void OnClickUserInfo(string msg)
    {
        setVisibleWebView(false);
        uint userID = 0;

        if (uint.TryParse(msg, out userID) == true)
        {
            GameObject dialog = Instantiate(friendInfoDialogPrefab_);
            dialog.transform.parent = this.transform;
            dialog.transform.localPosition = Scene_InfoFriend.FriendInfoDialogPos;
            FriendInfoDialog script = dialog.GetComponent<FriendInfoDialog>();
            script.set(userID, _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_NONE, FriendInfoDialog.FromType.None, null);
        }
        else
        {
            createErrorDialog(ErrorGetUserData);
        }
    }

    /// <summary>
    /// A negative button number leaves the dialog open and the web view hidden.
    /// </summary>
    void OnClickDialog(GameObject dialog, int buttonNo)
    {
        if (buttonNo >= 0)
        {
            Destroy(dialog);
            setVisibleWebView(true);
        }
    }

    public const string ErrorGetUserData = "ユーザデータの取得に失敗しました。";

    /// <summary>
    /// A successful close brings the web view back; a failure shows the user-data error dialog.
    /// </summary>
    public void OnCloseFriendInfo(bool success)
    {
        if (success)
        {
            setVisibleWebView(true);
        }
        else
        {
            createErrorDialog(ErrorGetUserData);
        }
    }

    /// <summary>
    /// Also called directly by onClose and OnFetchReplaySuccess before the scene changes.
    /// </summary>
    void OnDestroy()
    {
        releaseWebView();
        ObjectUtil.destroyTask(ref task_);
        if (null != bgm_)
        {
            bgm_.stopOverScene();
            bgm_ = null;
        }
    }

    void Update()
    {
        // Escape closes the screen only when UIManager exists, input is not blocked, no dialog is
        // under the probe ray and no tutorial is running.
        if (CustomInput.isEscapeOn())
        {
            if (UIManager.Exists() == false)
            {
                return;
            }
            if (UIManager.instance.blockInput == true)
            {
                return;
            }

            {
                RaycastHit hitInfo;
                Vector3 pos = Vector3.zero;
                pos.z = -30f;
                // A ray cast forward along +z from z of -30 at the origin, using the given layer
                // mask; a hit means a dialog is on screen.
                if (Physics.Raycast(pos, new Vector3(0.0f, 0.0f, 1.0f), out hitInfo, 1000, 0x100))
                {
                    return;
                }    // ダイアログ表示中.
            }
            if (QuestMng.exist() &&
                QuestMng.instance.isInvokeTutorial())
            {
                return;
            }
            onClose(string.Empty);
        }
    }

    public void OnClickClubInfo(string msg)
    {
        // Empty or unparsable messages are ignored, and so is the player's own club.
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }

        uint clubID = 0;
        if (!uint.TryParse(msg, out clubID))
        {
            return;
        }

        // GameContext.Exists is checked before the club ID comparison reads the cached context.
        if (!GameContext.Exists() || (clubID == gameContext_.mUserData.mClubInfo.mClubID))
        {
            return;
        }

        getClubData(clubID, onResultClubData);

    }


    /// <summary>
    /// Null club data comes from a busy task or a failed reply. The web view was not hidden for
    /// this request, so it simply stays up.
    /// </summary>
    private void onResultClubData(_NetTask.ClubData clubData)
    {
        if (clubData == null)
        {
            return;
        }
        setVisibleWebView(false);
        background_.SetActive(true);

        // クラブメインを表示.
        GameObject newObj = Instantiate(clubMainPrefab_);
        newObj.transform.parent = this.transform;
        ObjectUtil.setLocalPosZ(newObj, -4.0f);
        newObj.name = "ClubMain";
        ClubMain clubMainScript = newObj.GetComponent<ClubMain>();
        // The close callback shows the web view again and hides the background.
        clubMainScript.setClubData(null, clubData, onCloseClubMain);
    }

    private void onCloseClubMain(Texture2D clubIcon)
    {
        setVisibleWebView(true);
        background_.SetActive(false);
    }

    private void getClubData(uint clubID, Scene_Club.OnResultClugDataDelegate onResultDelegate)
    {
        // When another task holds task_, the delegate gets null at once and no request is made.
        if (!isTaskEmpty())
        {
            onResultDelegate.Invoke(null);
            return;
        }

        var request = new _NetTask.FetchClubDataReqPacket();
        request.mUserID = gameContext_.mUserData.mUserID;
        request.mClubID = clubID;

        StartCoroutine(procClubData(request, onResultDelegate));
    }

    /// <summary>
    /// Locks input, creates the task and drives it once per frame. The result, or null on failure,
    /// goes to the delegate after the task is destroyed.
    /// </summary>
    private IEnumerator procClubData(_NetTask.FetchClubDataReqPacket request, Scene_Club.OnResultClugDataDelegate onResultDelegate)
    {
        UIManager.instance.LockInput();
        task_ = new _NetTask.TaskBase(request);

        while (true)
        {
            task_.Proc();
            if (task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
            {
                var result = task_.GetResult() as _NetTask.FetchClubDataRepPacket;
                _NetTask.ClubData clubData = null;
                if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
                {
                    new _NetTask.DataSyncHelper(gameContext_.mUserData).Update(request, result);
                    clubData = result.mClubData;
                    if (clubData != null)
                    {
                        // Members are sorted with the club screen's comparator, and only for OK
                        // replies that carry club data.
                        Sort.introsort(clubData.mMember, clubData.mMember.Length, new Sort.CmpFunc<_NetTask.ClubMember>(Scene_Club.CmpClubMember));
                    }
                }

                ObjectUtil.destroyTask(ref task_);
                onResultDelegate.Invoke(clubData);
                break;
            }
            yield return null;
        }
        UIManager.instance.UnlockInput();
    }


    public void OnClickMasterRace(string msg)
    {
        // If parsing fails, nothing else happens and the web view stays visible.
        if (!clubMasterLeagueReplay_.parse(msg))
        {
            return;
        }

        setVisibleWebView(false);

        // Any versus replay state left from earlier is cleared before the club replay is fetched.
        if (gameContext_.mIsVsDataReplay)
        {
            gameContext_.setVsDataRaceReplay(false);
            gameContext_.mRaceReplayDataID = 0ul;
        }

        // The delegate type selects the FetchReplayDataRepPacket overload of
        // onResultFetchReplayData.
        fetchReplayData(onResultFetchReplayData, clubMasterLeagueReplay_.masterReplayRaceDataID_);
    }

    private void onResultFetchReplayData(_NetTask.FetchReplayDataRepPacket result)
    {
        // A failed fetch, or a race ID missing from the race parameters, shows the web view again
        // and stays on this screen.
        if (result == null)
        {
            setVisibleWebView(true);
            return;
        }

        DOCMParam.RaceProgram program_;
        var ret = gameContext_.mRaceParam.TryGetRaceProgram((uint)result.mRaceProgram.mRaceID, out program_);
        if (!ret)
        {
            setVisibleWebView(true);
            return;
        }

        var response = clubMasterLeagueReplay_.createRaceData(gameContext_, result, program_);

        // The built race data is sent as the Param1 message before the web view is released and
        // the scene changes.
        gameContext_.sendMessage(GameContext.MessageID.Param1, response);

        releaseWebView();
        gameContext_.ChangeScene(GameContext.Scene.RaceMain);
    }

    public void fetchReplayData(Scene_Club.OnResultFetchReplayData onResultDelegate, ulong raceDataID)
    {
        // A busy task_ reports null immediately, which brings the web view back.
        if (!isTaskEmpty())
        {
            onResultDelegate.Invoke(null);
            return;
        }

        task_ = ClubMain.createFetchReplayDataReqPacket(gameContext_.mUserData.mUserID, raceDataID);
        StartCoroutine(procFetchReplayData(onResultDelegate));
    }

    private IEnumerator procFetchReplayData(Scene_Club.OnResultFetchReplayData onResultDelegate)
    {
        UIManager.instance.LockInput();

        while (true)
        {
            task_.Proc();

            if (task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
            {
                var result = ((_NetTask.FetchReplayDataRepPacket)task_.GetResult());

                // Non-OK replies are reported as null, so the caller only tells success from
                // failure.
                if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
                {
                    // 成功
                }
                else
                {
                    result = null;
                }
                ObjectUtil.destroyTask(ref task_);
                onResultDelegate.Invoke(result);
                break;
            }

            yield return null;
        }

        UIManager.instance.UnlockInput();
    }

}
