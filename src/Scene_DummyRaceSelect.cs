/*
 * Runs a debug race-select scene as two nested state machines: the MODE machine (init, load, main,
 * term) advances once per frame from Update, and only while in main mode does it step the STATE
 * machine. Each enum value has a matching trio of _Init, _Proc and _Term methods, and both
 * Util.Mode objects are created with this instance. In the normal path, the STATE steps fetch race
 * programs from the server, pick a random race with a nonzero ID, request that race's init data
 * for the current horse, and hand the data blob to RaceBeforeSetting. The scene then enters term
 * mode, which waits on LevelLoader before switching to RaceMain. Only one network task is held at
 * a time in mTask, and OnDestroy terminates whichever one is still pending.
 */
using UnityEngine;
using System;
using NetTask = _NetTask;
using Tutorial = _TutorialTicket;
/// <summary>
/// デバッグ用レースセレクトシーンスクリプト
/// </summary>
public class Scene_DummyRaceSelect : MonoBehaviour
{
    public GameObject m_YesNoDlgPrefab;
    public GameObject m_infor_horse_obj = null;
    public GameObject m_main_camera_obj;

    private NetTask.TaskBase mTask;
    private GameContext mGameCtx;
    private byte[] mRaceInitData;
    private ushort mRaceID;
    /// <summary>
    /// Holds RACE_CATEGROY_MAX until STATE_SELECT_Proc casts the chosen entry's mCategory into it.
    /// </summary>
    private NetTask.RaceCategory mRaceCategory = NetTask.RaceCategory.RACE_CATEGROY_MAX;
    private PluginImport m_plugin_import = null;
    private NetTask.RaceInformation[] mRaceInformation;
    private NetTask.CategoryInformation[] mCategoryInfomation;

    //tutorial
    private Tutorial.TutorialString m_tutorial_str = null;
    /// <summary>
    /// Fixed at three slots; nothing in this class fills them.
    /// </summary>
    private Tutorial.TutorialTicket[] m_autoTutorialTicket = new Tutorial.TutorialTicket[3];

    // Event
    private NetTask.RaceEventData mRaceEventData;

    /// BGMマネージャ
    public GameObject m_race_bgm_mng_prefab = null;

    /// SEマネージャ
    public GameObject m_race_se_mng_prefab = null;

    /// AISACかたまりマネージャ
    public GameObject m_race_aisac_mng_prefab = null;

    private GameObject m_race_bgm_mng_obj = null;
    private GameObject m_race_se_mng_obj = null;
    private GameObject m_race_aisac_mng_obj = null;

    public GameObject[] m_ticket_prefab;

    public GameObject m_container_prefab;

    public UIPanel[] panels_;

    public Texture2D snappedTexture_;

    //      必要な操作ウィンドウ
    public GameObject m_operate_obj = null;
	/// <summary>
	/// Keeps Unity's serializer from storing this component reference with the scene object.
	/// </summary>
	[System.NonSerialized]
    private UIStateToggleBtn m_operate_comp;

    private UIPanelManager panelManager_;
    private UIScrollList menuScroll_;
    private RaceSelectMenuBuilder menuScrollGrade_;
    private int lastSnapped_;
    private Texture lastSnappedTexture_;

    private GameObject m_blackPlaneObj = null;

    private float prevScrollPosition_;

    public delegate void CheckScrollDelegate();
    private CheckScrollDelegate checkScrollDelegate_;

    //////////////////////////////////////////////////////////////////////////////////////

    // メインモード
    private enum MODE
    {
        MODE_INIT,                  // 初期化
        MODE_LOAD,                  // ロード
        MODE_MAIN,                  // メイン
        MODE_TERM,                  // 終了待ち
        MODE_NONE,                  // なし
    };

    // モード管理構造体
    private Util.Mode<Scene_DummyRaceSelect, MODE> m_st_mode;

    // メインステート
    private enum STATE
    {
        STATE_NONE,                 // 初期化
        STATE_PROGRAM_WAIT,     // 起動待ち
        STATE_SELECT,
        STATE_RACEDATA_WAIT,
        STATE_RACE_INIT,
        STATE_RACE_TERM,
        STATE_TUTORIAL_INIT,            // 初期化
        STATE_TUTORIAL_ROOM_SELECT,     // チュートリアル用のレースIDをセット
        STATE_TUTORIAL_RACE_INIT,       // 定義ファイル読み込み
        STATE_TUTORIAL_RACE_TERM,       // 定義状態の確認
        STATE_NETWORK_ERROR,
        STATE_DONE,
    };
    // ステート管理構造体
    private Util.Mode<Scene_DummyRaceSelect, STATE> m_st_state;

    // フィルター用
    private string[] stateTbl = new string[2] { "beteran", "assist" };
    /// <summary>
    /// Display names that pair by index with stateTbl, so both arrays must stay the same length and
    /// order.
    /// </summary>
    private string[] stateNameTbl = new string[2] { "ベテラン", "アシスト" };

    NetTask.RaceInformation m_currRaceInformation = null;

    /// <summary>
    /// Set once in Start; it decides whether the STATE machine begins with the tutorial flow or
    /// with the program fetch.
    /// </summary>
    private bool m_is_tutorial_room;


    //////////////////////////////////////////////////////////////////////////////////////
    // MonoBehaviour methods

    void Awake()
    {
        // Awake runs before any Start in the scene, so the context has this scene's camera before
        // other scripts' Start methods run.
        GameContext.instance.setMainCamera(m_main_camera_obj.GetComponent<Camera>());
    }

    void OnDestroy()
    {
        // Both fetch steps null mTask once their reply has been handled, so this only terminates a
        // request still in flight when the scene is torn down.
        if (mTask != null)
        {
            mTask.Term();
            mTask = null;
        }
    }

    // Use this for initialization
    void Start()
    {
        /// ここで読み込み開始 
        LevelLoader.startWipeOut();

        mGameCtx = GameContext.instance;
        // Computed before the STATE machine is created, because it picks that machine's first
        // state.
        m_is_tutorial_room = (mGameCtx.mCurrentScene == GameContext.Scene.TutorialRoom);
        m_st_mode = new Util.Mode<Scene_DummyRaceSelect, MODE>(this);
        m_st_mode.Set(MODE.MODE_INIT);

        m_st_state = new Util.Mode<Scene_DummyRaceSelect, STATE>(this);
        if (m_is_tutorial_room)
        {
            m_st_state.Set(STATE.STATE_TUTORIAL_INIT);
        }
        else
        {
            m_st_state.Set(STATE.STATE_PROGRAM_WAIT);
        }

        // BGM, SEマネージャをImport
        m_race_bgm_mng_obj = GameObject.Instantiate(m_race_bgm_mng_prefab);
        // Renaming drops the "(Clone)" suffix Unity appends, so each manager object carries its
        // prefab's name.
        m_race_bgm_mng_obj.name = m_race_bgm_mng_prefab.name;

        m_race_se_mng_obj = GameObject.Instantiate(m_race_se_mng_prefab);
        m_race_se_mng_obj.name = m_race_se_mng_prefab.name;

        m_race_aisac_mng_obj = GameObject.Instantiate(m_race_aisac_mng_prefab);
        m_race_aisac_mng_obj.name = m_race_aisac_mng_prefab.name;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the MODE machine is advanced here; STATE steps run only through MODE_MAIN_Proc, so
        // no state logic runs during init or load.
        m_st_mode.Proc();
    }

    #region MODE


    /// メインモード更新
    private void ModeMainUpdate()
    {
        m_st_state.Proc();
    }


    void OnGUI()
    {
    }

    #endregion //MODE

    private void InitFetchRaceData()
    {
        // レースデータのリクエスト
        NetTask.FetchRaceInitDataReqPacket packet = new NetTask.FetchRaceInitDataReqPacket();
        // The request pairs the user with the race ID chosen in STATE_SELECT_Proc and the current
        // horse's unique ID.
        packet.mUserID = mGameCtx.mUserData.mUserID;
        packet.mRaceID = mRaceID;
        packet.mHorseID = GameContext.instance.mCurrHorseData.mUniqueID;
        mGameCtx.mCurrHorseData = GameContext.instance.mCurrHorseData;
        mTask = new NetTask.TaskBase(packet);
        return;
    }

    private void WaitFetchRaceData()
    {
        // Polled once per frame from STATE_RACEDATA_WAIT_Proc; any status other than STAT_DONE
        // leaves everything unchanged, so the next frame polls again.
        mTask.Proc();
        NetTask.TaskBase.TASK_STAT stat = mTask.GetStat();
        if (stat == NetTask.TaskBase.TASK_STAT.STAT_DONE)
        {
            NetTask.FetchRaceInitDataRepPacket repPacket = (NetTask.FetchRaceInitDataRepPacket)mTask.GetResult();
            // The reply is stored in the context before its result code is checked, so an error
            // reply is kept there too.
            mGameCtx.m_raceInitData = repPacket;
            // 受信結果は通信エラー以外は常にOK
            if (repPacket.mServerResult.reply_code == NetTask.SERVER_RESULT.SERVER_RESULT_OK)
            {
                // 受け取ったのはデータブロブ
                mRaceInitData = repPacket.mRaceInitData;
                m_st_state.Set(STATE.STATE_RACE_INIT);
            }
            else
            {
                m_st_state.Set(STATE.STATE_NETWORK_ERROR);
                WarningDisp.instance.ServerResult = repPacket.mServerResult.reply_code;
            }
            // Save rev
            {
                // The original request is cast back and passed to DataSyncHelper together with the
                // reply, which updates the user data on both the OK and the error path.
                var resPacket = (NetTask.FetchRaceInitDataReqPacket)mTask.GetRequest();
                var syncUpdater = new NetTask.DataSyncHelper(mGameCtx.mUserData);
                syncUpdater.Update(resPacket, repPacket);
            }
            // レース初期化要求パケットは1度の取得で破棄
            mTask.Term();
            // Clearing the field marks that no request is pending, which OnDestroy relies on.
            mTask = null;
        }
        return;
    }
    private void InitRace()
    {
        Debug.Log("initRaceBefore");

        // The shared plugin instance is cached before the init blob from WaitFetchRaceData is
        // handed to RaceBeforeSetting.
        m_plugin_import = PluginImport.instance;

        // レース開始前データの設定
        RaceBeforeSetting.RaceInit(m_plugin_import, mRaceInitData);

        Debug.Log("initRaceAfter");
    }

    /// 初期化モード初期化
    public void MODE_INIT_Init()
    {
        Debug.Log("MODE_INIT_Init start");
        // Init moves on immediately; MODE_LOAD_Proc then moves to main on its first call, so the
        // STATE machine starts stepping after these two hand-offs.
        m_st_mode.Set(MODE.MODE_LOAD);
    }

    /// 初期化モード更新
    public void MODE_INIT_Proc()
    {

    }

    /// 初期化モード終了
    public void MODE_INIT_Term()
    {
        Debug.Log("MODE_INIT_Term End");
    }


    /// ロードモード初期化
    public void MODE_LOAD_Init()
    {
        Debug.Log("MODE_LOAD_Init start");
    }

    /// ロードモード更新
    public void MODE_LOAD_Proc()
    {
        m_st_mode.Set(MODE.MODE_MAIN);
    }

    /// ロードモード終了
    public void MODE_LOAD_Term()
    {
        Debug.Log("MODE_LOAD_term End");
    }


    /// メインモード初期化
    public void MODE_MAIN_Init()
    {
        Debug.Log("MODE_MAIN_Init start");
    }

    /// メインモード更新
    public void MODE_MAIN_Proc()
    {
        ModeMainUpdate();
    }

    /// メインモード終了
    public void MODE_MAIN_Term()
    { 
        Debug.Log("MODE_MAIN_Term end");
    }

    /// 終了モード初期化
    public void MODE_TERM_Init()
    {
        Debug.Log("MODE_TERM_Init start");
    }

    /// 終了モード更新
    public void MODE_TERM_Proc()
    {
        // The scene changes once no LevelLoader exists or its state has reached BEGINOUT or a
        // later value; until then this step repeats each frame.
        if (!LevelLoader.exist() || LevelLoader.getState >= LevelLoader.State.BEGINOUT)
        {
            GameContext.instance.ChangeScene(GameContext.Scene.RaceMain);
            // Moving to MODE_NONE makes the scene change happen only once, even if this object
            // survives a few more frames.
            m_st_mode.Set(MODE.MODE_NONE);
        }
    }

    /// 終了モード終了
    public void MODE_TERM_Term()
    {
        Debug.Log("MODE_TERM_Term End");
    }


    /// ステートなしモード
    public void STATE_NONE_Init()
    {
        Debug.Log("STATE_NONE_Init start");
    }

    public void STATE_NONE_Proc()
    {
    }

    public void STATE_NONE_Term()
    {
        Debug.Log("STATE_NONE_Term end");
    }


    /// データ取得モード更新
    public void STATE_PROGRAM_WAIT_Init()
    {
        Debug.Log("STATE_PROGRAM_WAIT");
        // レースデータのリクエスト
        NetTask.FetchRaceProgramsReqPacket packet = new NetTask.FetchRaceProgramsReqPacket();
        packet.mUserID = mGameCtx.mUserData.mUserID;
        // Uses the horse already selected in the game context; the same horse ID is sent again
        // later with the race init request.
        packet.mHorseID = GameContext.instance.mCurrHorseData.mUniqueID;
        mTask = new NetTask.TaskBase(packet);
        return;
    }
    public void STATE_PROGRAM_WAIT_Proc()
    {
        // Same polling pattern as WaitFetchRaceData: nothing happens until the task reports
        // STAT_DONE.
        mTask.Proc();
        NetTask.TaskBase.TASK_STAT stat = mTask.GetStat();
        if (stat == NetTask.TaskBase.TASK_STAT.STAT_DONE)
        {
            NetTask.FetchRaceProgramsRepPacket repPacket = (NetTask.FetchRaceProgramsRepPacket)mTask.GetResult();
            // 受信結果によって処理を分岐
            if (repPacket.mServerResult.reply_code == NetTask.SERVER_RESULT.SERVER_RESULT_OK)
            {
                // プログラムデータを取得
                mRaceInformation = repPacket.mRacePrograms;
                // Category info and event data are kept alongside the programs; in this class only
                // mRaceInformation is read afterward.
                mCategoryInfomation = repPacket.mCategoryInfo;
                mRaceEventData = repPacket.mRaceEvent;
                Debug.Log("FetchRacePrograms OK");
                m_st_state.Set(STATE.STATE_SELECT);
            }
            else
            {
                Debug.Log("FetchRacePrograms NG");
                m_st_state.Set(STATE.STATE_NETWORK_ERROR);
                // After a server error the scene waits in STATE_NETWORK_ERROR, whose Proc does
                // nothing, while WarningDisp receives the reply code.
                WarningDisp.instance.ServerResult = repPacket.mServerResult.reply_code;
            }
            // レースプログラム要求パケットは1回の取得で破棄
            mTask.Term();
            mTask = null;
        }
        return;
    }
    public void STATE_PROGRAM_WAIT_Term()
    {
    }

    /// レース選択モードの初期化
    public void STATE_SELECT_Init()
    {
        Debug.Log("STATE_SELECT_Init start");
    }

    /// レース選択モードの更新
    public void STATE_SELECT_Proc()
    {
        // An empty program list is routed to the network error state instead of being indexed.
        if (mRaceInformation.Length == 0)
        {
            m_st_state.Set(STATE.STATE_NETWORK_ERROR);
            return;
        }
        while (true)
        {
            // Random.Range with integers excludes its upper bound, so for a list of 3 the index is
            // 0, 1 or 2. The draw repeats until it finds an entry whose mRaceID is nonzero.
            this.m_currRaceInformation = mRaceInformation[UnityEngine.Random.Range(0, mRaceInformation.Length)];
            if (this.m_currRaceInformation.mRaceID != 0)
            {
                mGameCtx.mCurrRaceInfomation = this.m_currRaceInformation;
                break;
            }
        }
        if (this.m_currRaceInformation != null)
        {
            mRaceID = this.m_currRaceInformation.mRaceID;
            mRaceCategory = (NetTask.RaceCategory)(this.m_currRaceInformation.mCategory);
            DOCMParam.RaceProgram program;
            // Looks up the static race program for the chosen race ID and publishes it to the
            // context with the race information.
            mGameCtx.mRaceParam.TryGetRaceProgram(this.m_currRaceInformation.mRaceID, out program);
            mGameCtx.mCurrRaceProgram = program;
            if (GameContext.instance.mCurrHorseData == null)
            {
                // Without a horse, the step returns while still in STATE_SELECT, so the next frame
                // draws a random race again.
                WarningDisp.instance.mText = "出場する馬を選択してください";
                return;
            }
            m_st_state.Set(STATE.STATE_RACEDATA_WAIT);
            // Cleared after the hand-off; the chosen race now lives in mRaceID, mRaceCategory and
            // the game context.
            this.m_currRaceInformation = null;
        }
    }

    public void STATE_SELECT_Term()
    {
        Debug.Log("STATE_SELECT_Term end");
    }

    /// レースデータ取得モードの初期化
    public void STATE_RACEDATA_WAIT_Init()
    {
        Debug.Log("STATE_RACEDATA_WAIT_Init start");
        // The request is built when the state is entered; STATE_RACEDATA_WAIT_Proc then polls it
        // every frame.
        InitFetchRaceData();
    }

    /// レースデータ取得モードの更新
    public void STATE_RACEDATA_WAIT_Proc()
    {
        WaitFetchRaceData();
    }

    public void STATE_RACEDATA_WAIT_Term()
    {
        Debug.Log("STATE_RACEDATA_WAIT_Term end");
    }


    /// レース初期化モードの初期化
    public void STATE_RACE_INIT_Init()
    {
        Debug.Log("STATE_RACE_INIT_Init start");
        InitRace();
        // Race setup runs synchronously inside Init, then both machines move on in the same call:
        // STATE to RACE_TERM and MODE to TERM, where MODE_TERM_Proc waits for the loader before
        // switching scenes.
        m_st_state.Set(STATE.STATE_RACE_TERM);
        m_st_mode.Set(MODE.MODE_TERM);
    }

    /// レース初期化モードの更新
    public void STATE_RACE_INIT_Proc()
    {
    }

    public void STATE_RACE_INIT_Term()
    {
        Debug.Log("STATE_RACE_INIT_Term end");
    }

    /// レース初期化終了確認モードの初期化
    public void STATE_RACE_TERM_Init()
    {
        Debug.Log("STATE_RACE_TERM_Init start");
    }

    /// レース初期化終了確認モードの更新
    public void STATE_RACE_TERM_Proc()
    {
    }

    public void STATE_RACE_TERM_Term()
    {
        Debug.Log("STATE_RACE_TERM_Term start");
    }

    /// <summary>
    /// Entered after a non-OK server reply or an empty race list; Init and Term only log, and Proc
    /// does nothing.
    /// </summary>
    public void STATE_NETWORK_ERROR_Init()
    {
        Debug.Log("STATE_NETWORK_ERROR_Init start");
    }

    public void STATE_NETWORK_ERROR_Proc()
    {
    }

    public void STATE_NETWORK_ERROR_Term()
    {
        Debug.Log("STATE_NETWORK_ERROR_Term end");
    }

    /// エピローグ開始モードの初期化
    public void STATE_DONE_Init()
    {
        // No transition in this class leads to STATE_DONE; its handlers only log.
        Debug.Log("STATE_DONE_Init start");
    }

    /// エピローグ開始モードの更新
    public void STATE_DONE_Proc()
    {
    }

    /// エピローグ開始モードの終了
    public void STATE_DONE_Term()
    {
        Debug.Log("STATE_DONE_Term end");
    }






}
