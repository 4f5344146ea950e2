/*
 * Drives the support screen for a data match: on start it fetches the yell history, fills a scroll
 * list of races the player can support, and shows remaining medals, payout ratios and the support
 * item's name. Most shared data lives on GameStatic.instance.vsDataParam; the Ouenpaket component
 * performs each network request and reports success through a bool callback, after which the
 * callbacks here read the refreshed shared data. Rank buttons rebuild the list for one
 * finishing-position group, the bank buttons slide the bankbook panel in or out, and Replay starts
 * fetching a past race for playback. When the screen loads, a pending award flag makes it show a
 * win or lose dialog once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using _NetTask;
using System;

public class Ouen : MonoBehaviour
{
    public Camera               mainCamera_;

    /// <summary>
    /// ビジョンの背景音楽
    /// </summary>
    [SerializeField]
    private AudioFadeEffect     bgm_;

    /// <summary>
    /// ビジョンの背景音楽プレハブ
    /// </summary>
    [SerializeField]
    private GameObject          bgmPrefab_;

    /// <summary>
    /// おうえんアイテム1段目
    /// </summary>
    [SerializeField]
    private SpriteText OuenItem_text1_1;

    /// <summary>
    /// おうえんアイテム2段目
    /// </summary>
    [SerializeField]
    private SpriteText OuenItem_text2_1;

    /// <summary>
    /// おうえんアイテム3段目
    /// </summary>
    [SerializeField]
    private SpriteText OuenItem_text3_1;

    /// <summary>
    /// おうえんアイテム4段目
    /// </summary>
    [SerializeField]
    private SpriteText OuenItem_text4_1;

    /// <summary>
    /// ダンシングテーブル
    /// </summary>
    [SerializeField]
    public OuenbaseDancingTable dancing;

    /// <summary>
    /// おうえんベース
    /// </summary>
    [SerializeField]
    public GameObject OuenbaseDancingTable;

    /// <summary>
    /// マスクプレハブ
    /// </summary>
    public GameObject MaskPrefab_OuenbaseDancingTable;

    /// <summary>
    /// スクロールリスト
    /// </summary>
    public UIScrollList scroll;

    /// <summary>
    /// ダートスクロールプレハブ
    /// </summary>
    public GameObject dirt_scrollPrefab;

    /// <summary>
    /// 芝スクロールプレハブ
    /// </summary>
    public GameObject turf_scrollPrefab;

    /// <summary>
    /// リプレイ
    /// </summary>
    [SerializeField]
    private reply reply;

	/// <summary>
	/// Performs the network requests used here (yell list, yell history, replay fetch); each
	/// coroutine reports success or failure to the callback passed in.
	/// </summary>
	[SerializeField]
	private Ouenpaket ouenpaket;

    /// <summary>
    /// ゲームコンテキスト
    /// </summary>
    private GameContext         mGameCtx;

    /// <summary>
    /// おうえん銀行ボタン
    /// </summary>
    [SerializeField]
    private UIButton button_Bank;

    /// <summary>
    /// おうえん銀行ボタン
    /// </summary>
    [SerializeField]
    private UIButton button_Bank2;

    /// <summary>
    /// おうえん銀行ボタン
    /// </summary>
    [SerializeField]
    private UIButton button_Bank3;

    /// <summary>
    /// 終了ボタン
    /// </summary>
    [SerializeField]
    private UIButton button_Close;

    /// <summary>
    /// 表示順１番ボタン
    /// </summary>
    [SerializeField]
    private UIButton button_rank01;

    /// <summary>
    /// 表示順２番ボタン
    /// </summary>
    [SerializeField]
    private UIButton button_rank02;

    /// <summary>
    /// 表示順３番ボタン
    /// </summary>
    [SerializeField]
    private UIButton button_rank03;

    /// <summary>
    /// ヘルプボタン
    /// </summary>
    [SerializeField]
    private UIButton button_Help;

    /// <summary>
    /// データレース応援不可
    /// </summary>
    [SerializeField]
    private GameObject datarace_but_support_not;

    /// <summary>
    /// 表示順
    /// </summary>
    private int rank_int;

	/// <summary>
	/// 通帳が開いてるかどうか
	/// </summary>
	private bool is_bank_ = true;

	/// <summary>
	/// Filled from vsDataParam.mDMatchYellSetting each time the list is built; mYellLen, not the
	/// array length, bounds the loop over mYell_.
	/// </summary>
	private _NetTask.DMatchYell[] mYell_;
	private uint mYellLen;

    /// <summary>
    /// オブジェクト情報を入れる変数
    /// </summary>
    private ObjectParam.ObjectInfo info;

	/// <summary>
	/// レース固有ID
	/// </summary>
	private ulong mRaceUnique;

	/// <summary>
	/// 該当馬表彰
	/// </summary>
	private bool is_main_ex3;

    private void Awake()
    {
        // Registers the scene camera with the shared context in Awake, so it is set before Start
        // and any coroutine run.
        mGameCtx = GameContext.instance;
        mGameCtx.setMainCamera(mainCamera_);
    }
    IEnumerator Start()
    {
        // The packet helper is initialised before any request below is started.
        ouenpaket.initialize();
        buttonset();
        // The list shows group 1 first; GetYellHistory(1) goes to GetYellHistoryDataCoroutine,
        // which refreshes the counters and then builds this group's list.
        rank_int = 1;
        GetYellHistory(1);
        
        // 表示順ボタン制御
        string openRankDat = GameStatic.instance.vsDataParam.mDatamatchSetting.mYellTargetRank;
        // mYellTargetRank holds one digit per position (hundreds = 1st, tens = 2nd, ones = 3rd); a
        // zero digit disables that rank button. Example "110": 110/100=1 keeps rank 1, 10/10=1
        // keeps rank 2, 0 disables rank 3.
        int openRank = System.Convert.ToInt32(openRankDat);
        bool rankOpenFlag1 = true;
        bool rankOpenFlag2 = true;
        bool rankOpenFlag3 = true;
        if((openRank / 100) == 0)
        {
             rankOpenFlag1 = false;
            // 1着予想が非表示＝2,3着予想を表示
            button_rank01.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
        openRank = openRank % 100;
        if((openRank / 10) == 0)
        {
            rankOpenFlag2 = false;
            // 2着予想が非表示＝1,3着予想を表示
            button_rank02.SetControlState(UIButton.CONTROL_STATE.DISABLED);

        }
        openRank = openRank % 10;
        if(openRank == 0)
        {
            rankOpenFlag3 = false;

            // 3着予想が非表示＝1,2着予を表示
            button_rank03.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
        // When only the 1st-place digit is set (e.g. "100"), rank 1 is also disabled, leaving all
        // three buttons off.
        if(rankOpenFlag1 && !rankOpenFlag2 && !rankOpenFlag3)
        {
            button_rank01.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
        // Waits one frame before starting the load sequence.
        yield return 0;
        StartCoroutine(updateLoad());

    }
    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        // 常に、閉じるボタンを押したかどうかチャックする
        if (GameStatic.instance.vsDataParam.mDatamatchSetting.mCloseFlag == 1)
        {
            // 情報をクリアする
            GameStatic.instance.vsDataParam.mDatamatchSetting.mCloseFlag = 0;
            // Ouenimgを更新する
            Ouencount();
        }
    }

    private void FixedUpdate()
    {
    }

    private IEnumerator updateLoad()
    {
        // 現在のフレームの残りの処理が実行された後のフレームでのYield命令の実行を指示
        yield return 0;
        
        // BGM
        playBGM();

        // 幕を開ける
        LevelLoader.startWipeOut();

        // レース応援表彰あったかどうか
        if (GameStatic.instance.vsDataParam.Is_main_ex3)
        {
            // The award flag is cleared before the dialog is shown, so it appears only once per
            // time the flag is set (FetchYelledRaceResultCoroutine sets it).
            GameStatic.instance.vsDataParam.Is_main_ex3 = false;
            // 当たりハズレ
            if (GameStatic.instance.vsDataParam.MRewardMedalNum == 0)
            {
                CommonDialog.createInstance("応援",  "\n\n残念!! " +
                                                    "\n 応援結果は" +
                                                    "\n『通帳を確認』にて" +
                                                    "\n\n確認できます。" +
                                                    "\n\n ",
                                            check_dialog,
                                            -28.0f, 0.0f, 0.0f, true, 378, 600);
            }
            else
            {
                CommonDialog.createInstance("応援",  "\n\nおめでとうございます！！ " +
                                                    "\n\u3000報酬はプレゼントボックスに" +
                                                    "\n送られております。" +
                                                    "\n\n ",
                                            check_dialog,
                                            -28.0f, 0.0f, 0.0f, true, 378, 600);
                GameStatic.instance.vsDataParam.MRewardMedalNum = 0;
            }
        }
    } 
    /// <summary>
    /// playBGM
    /// </summary>
    public void playBGM()
    {
        // The BGM object is created only once; later calls find bgm_ set and do nothing, so the
        // music is not duplicated.
        if (null == bgm_)
        {
            GameObject bgm = GameObject.Instantiate(bgmPrefab_) as GameObject;
            // Parented under this object so it goes away with the screen.
            bgm.transform.parent = transform;
            bgm_ = bgm.GetComponent<AudioFadeEffect>();
            bgm_.play();
        }
    }
    /// <summary>
    /// 各ボタンの設定
    /// </summary>
    void buttonset()
    {
        // おうえん銀行ボタン
        if (button_Bank != null)
        {
            // All three bank buttons share one handler, so any of them toggles the same bankbook
            // panel.
            button_Bank.SetValueChangedDelegate(OnClickbutton_Bank);
        }
        if (button_Bank2 != null)
        {
            button_Bank2.SetValueChangedDelegate(OnClickbutton_Bank);
        }
        if (button_Bank3 != null)
        {
            button_Bank3.SetValueChangedDelegate(OnClickbutton_Bank);
        }
        // 終了ボタン
        if (button_Close != null)
        {
            button_Close.SetValueChangedDelegate(OnClickbutton_Close);
        }
        // 表示順１番ボタン
        if (button_rank01 != null)
        {
            button_rank01.SetValueChangedDelegate(OnClickbutton_rank01);
        }

        // 表示順２番ボタン
        if (button_rank02 != null)
        {
            button_rank02.SetValueChangedDelegate(OnClickbutton_rank02);
        }
        // 表示順３番ボタン
        if (button_rank03 != null)
        {
            button_rank03.SetValueChangedDelegate(OnClickbutton_rank03);
        }
        // ヘルプ
        if (button_Help != null)
        {
            button_Help.SetValueChangedDelegate(OnClickbutton_Help);
        }
        // 音の再生
        var audioDB = GameContext.instance.mAudioDB;
        // The same confirm sound is given to every button except Help.
        var system  = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
        if (button_Bank != null)
        {
            button_Bank.soundOnClick = system;
        }
        if (button_Bank2 != null)
        {
            button_Bank2.soundOnClick = system;
        }
        if (button_Bank3 != null)
        {
            button_Bank3.soundOnClick = system;
        }
        if (button_Close != null)
        {
            button_Close.soundOnClick = system;
        }
        if (button_rank01 != null)
        {
            button_rank01.soundOnClick = system;
        }
        if (button_rank02 != null)
        {
            button_rank02.soundOnClick = system;
        }
        if (button_rank03 != null)
        {
            button_rank03.soundOnClick = system;
        }
    }
    /// <summary>
    /// helpを表示
    /// </summary>
    /// <param name="obj"></param>
    void OnClickbutton_Help(IUIObject obj)
    {
        // Opens the support help page in a web view with no loading indicator and without locking
        // orientation.
        Debug.Log("help");
        // ヘルプを表示
        WebView.openWebView(GameContext.createClickHelpExample(3, "OUEN"),
                            showIndicator:false, isPortraitFix:false);
    }
    /// <summary>
    /// 表示順1ver
    /// </summary>
    /// <param name="obj"></param>
    void OnClickbutton_rank01(IUIObject obj)
    {
        Debug.Log("RANK");
        // Each rank button sets the group, clears the current items, and then requests the list
        // again; the new items are added when the request finishes.
        rank_int = 1;
        List_Initialize();
        // おうえんリスト取得
        GetDatamatchYell();
    }
    /// <summary>
    /// 表示順２ver
    /// </summary>
    /// <param name="obj"></param>
    void OnClickbutton_rank02(IUIObject obj)
    {
        Debug.Log("RANK");
        rank_int = 2;
        List_Initialize();
        // おうえんリスト取得
        GetDatamatchYell();
    }
    /// <summary>
    /// 表示順３ver
    /// </summary>
    /// <param name="obj"></param>
    void OnClickbutton_rank03(IUIObject obj)
    {
        Debug.Log("RANK");
        rank_int = 3;
        List_Initialize();
        // おうえんリスト取得
        GetDatamatchYell();
    }
    /// <summary>
    /// 終了ボタンは、VsSceneこちらに遷移する
    /// </summary>
    /// <param name="obj"></param>
    void OnClickbutton_Close(IUIObject obj)
    {
        Debug.Log("CLOSE");
        // Leaves this screen for the VsChoice scene.
        mGameCtx.ChangeScene(GameContext.Scene.VsChoice);
    }
    /// <summary>
    /// 銀行を開く閉じるボタン
    /// </summary>
    /// <param name="obj"></param>
    void OnClickbutton_Bank(IUIObject obj)
    {
		// Type 0 sends the history result to GetYellHistoryCoroutine, which toggles the bankbook
		// panel.
		GetYellHistory(0);
    }
    /// <summary>
    /// デーマッチ応援できるリスト
    /// </summary>
    private void GetDatamatchYell()
    {
		// The list is built in the callback after the request finishes, from data the request
		// stored in vsDataParam.
		StartCoroutine(ouenpaket.GetDatamatchYell(GetDatamatchYellCoroutine));
	}
	private void GetDatamatchYellCoroutine(bool is_)
	{
		// On failure nothing is added and the current list stays as it is.
		if (!is_)
		{
			return;
		}

        List<_NetTask.DMatchProgram> races = GameStatic.instance.vsDataParam.MProgram;
        mYellLen = GameStatic.instance.vsDataParam.mDMatchYellSetting.mYellLen;
        mYell_ = GameStatic.instance.vsDataParam.mDMatchYellSetting.mYell;
        // Only entries whose mGroup equals rank_int are added; if rank_int is 0 the method returns
        // at the first entry, so nothing is added.
        for (int i = 0; i < (int)mYellLen; i++)
        {
            if(rank_int != 0)
            {
                if(mYell_[i].mGroup != rank_int)
                {
                    continue;
                }
            }
            else
            {
                return;
            }
            DOCMParam.RaceProgram s;
            // Joins each yell entry to its program by mDMatchProgramID, then to the race program
            // through mRaceID.
            _NetTask.DMatchProgram dprogram = races.Find((_NetTask.DMatchProgram x) => x.mDMatchProgramID == mYell_[i].mDMatchProgramID);
            mGameCtx.mRaceParam.TryGetRaceProgram(dprogram.mRaceID, out s);

            // ダートターフタイプ
            int ticketType = getTicketTypeIndex(s.mGroundType);

            GameObject prefab;

            // 芝・ダート用のプレハブを使い分ける
            if (ticketType == (int)ticket.Type.TYPE_DIRT)
            {
                prefab = GameObject.Instantiate(dirt_scrollPrefab) as GameObject;
            }
            else
            {
                prefab = GameObject.Instantiate(turf_scrollPrefab) as GameObject;
            }
            // Each ticket gets the yell entry, the race program and the data match program it
            // displays.
            prefab.GetComponent<Ouenticket>().setOuen(mYell_[i], s, dprogram);

            // 出走馬リスト追加
            scroll.AddItem(prefab);
        }
    }
    /// <summary>
    /// ターフダートタイプ
    /// </summary>
    private int getTicketTypeIndex(DOCMParam.GROUND_TYPE g_type)
    {
        // Only GROUND_TYPE_TURF maps to the turf type; every other value maps to dirt.
        int typeIndex = 0;
        if (g_type == DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF)
        {
            typeIndex = (int)ticket.Type.TYPE_TURF;
        }
        else
        {
            typeIndex = (int)ticket.Type.TYPE_DIRT;
        }
        return typeIndex;
    }
    /// <summary>
    /// データマッチ応援
    /// </summary>
    private void YellDatamatchHorse()
    {
		// Sends a support request with all four arguments set to zero; the result callback does
		// nothing.
		StartCoroutine(ouenpaket.YellDatamatchHorse(YellDatamatchHorseCoroutine, 0, 0, 0, 0));
	}
	private void YellDatamatchHorseCoroutine(bool obj)
	{

	}
    /// <summary>
    /// 過去の応援したリプレイ再生(レース固有IDを投げる)
    /// </summary>
    private void FetchYelledRaceResult(ulong mRaceUnique = (ulong)0)
    {
		// The fetch result is handled in FetchYelledRaceResultCoroutine, which replays the race
		// using the mRaceUnique field set by Replay.
		StartCoroutine(ouenpaket.FetchYelledRaceResult(FetchYelledRaceResultCoroutine, mRaceUnique));
    }
	private void FetchYelledRaceResultCoroutine(bool obj)
	{
		// On failure a replay error dialog is shown and no replay starts.
		if (!obj)
		{
            CommonDialog.createInstance("リプレイ",  "\n\n\u3000リプレイの取得に失敗しました。\u3000" +
                                                    "\n\n ",
                                        check_dialog,
                                        -28.0f, 0.0f, 0.0f, true, 378, 600);
			return;
		}
		// Copies the award flag into shared data so updateLoad shows the result dialog the next
		// time this screen loads, then clears the local flag.
		GameStatic.instance.vsDataParam.Is_main_ex3 = is_main_ex3;
		if (is_main_ex3)
		{
			is_main_ex3 = false;
		}
		// The race unique ID is passed to the replay component as a decimal string.
		reply.VSDATAReplay(Convert.ToString(mRaceUnique));
    }
    /// <summary>
    /// 履歴取得
    /// </summary>
    private void GetYellHistory(int type = 0)
    {
        // type0=銀行店開ける type1=更新
        if (type == 0)//0
        {
            // Both types run the same request and differ only in the callback: type 0 toggles the
            // bankbook panel, type 1 refreshes counters and rebuilds the list.
            StartCoroutine(ouenpaket.GetYellHistory(GetYellHistoryCoroutine));
        }
        else//1
        {
            StartCoroutine(ouenpaket.GetYellHistory(GetYellHistoryDataCoroutine));
        }
    }
    /// <summary>
    /// データ取得中の残り応援数更新
    /// </summary>
    /// <param name="obj"></param>
    private void GetYellHistoryDataCoroutine(bool obj)
    {
        // The remaining count shows the raw limit before the success check, so the label is
        // updated even when the request fails.
        OuenItem_text2_1.Text = "残" + GameStatic.instance.vsDataParam.mDatamatchSetting.mYellMedalLimit+ "枚";
        if (!obj)
            return;
        //更新する
        Ouencount();
        // おうえんリスト取得
        GetDatamatchYell();
        // レート取得
        OuenItem_text3_1.Text = "" + GameStatic.instance.vsDataParam.mDatamatchSetting.mYellSingleRatio / 100 + "倍";
        // Both ratios are shown divided by 100, followed by the "倍" (times) suffix.
        OuenItem_text4_1.Text = "" + GameStatic.instance.vsDataParam.mDatamatchSetting.mYellFrameRatio / 100 + "倍";
        // 通常おうえんアイテム取得
        // IDをUInt16で持たないといけないためキャスト
        var param = GameContext.instance.mObjectParam;
        // The object ID is converted to UInt16 before being cast to OBJECT_TYPE; Convert throws if
        // the value is outside 0–65535.
        UInt16 ol_objTypeID = System.Convert.ToUInt16(GameStatic.instance.vsDataParam.mDatamatchSetting.mYellObjectID);
        param.TryGetObjectInfo((OBJECT_TYPE)ol_objTypeID, out info);
        OuenItem_text1_1.Text = info.mName + "";
    }
    /// <summary>
    /// 履歴取得イベント
    /// </summary>
    /// <param name="obj"></param>
    private void GetYellHistoryCoroutine(bool obj)
    {
        // 何もなければ、おうえんベースを開けない
        OuenItem_text2_1.Text = "残" + GameStatic.instance.vsDataParam.mDatamatchSetting.mYellMedalLimit+ "枚";
        // A failed history request leaves the panel where it is and keeps is_bank_ unchanged.
        if (!obj)
        {
            return;
        }
        // 通帳を開ける
        dancing.Initialized();

        // is_bank_ starts true, so the first successful call slides the panel to y=-40 and shows
        // the mask; the next slides it back to y=-680 and hides the mask. Only x and z are kept
        // from the current position.
        Vector3 move = this.OuenbaseDancingTable.transform.position;
        // 銀行を開く閉じる
        if (is_bank_)
        {
            is_bank_ = false;
            move.y = -40.0f;
            MaskPrefab_OuenbaseDancingTable.SetActive(true);
        }
        else
        {
            is_bank_ = true;
            move.y = -680.0f;
            MaskPrefab_OuenbaseDancingTable.SetActive(false);
        }
        // The move is tweened over one second; Ouencount runs right away without waiting for it to
        // finish.
        iTween.MoveTo(this.OuenbaseDancingTable, move, 1.0f);

        Ouencount();
    }
    /// <summary>
    /// おうえん銀行の情報更新
    /// </summary>
    public void Ouencount()
    {
        // 通帳の制限応援回数を表示
        GetYellHistoryRepPacket dat_Yell = GameStatic.instance.vsDataParam.result_GetYellHistoryRepPacket;

        // dat_num accumulates the medals bet in the current data match, and yell_num is the limit
        // minus that total.
        int dat_num = 0;
        int yell_num = 0;
        // If no history entry matches the current mDMatchID, the label stays at "limit/limit".
        OuenItem_text2_1.Text = "残"+GameStatic.instance.vsDataParam.mDatamatchSetting.mYellMedalLimit+"/"+
            GameStatic.instance.vsDataParam.mDatamatchSetting.mYellMedalLimit + "枚";
        // Example: limit 10 and matching entries of 3 and 2 medals give dat_num 5 and the text
        // "残5/10枚"; the label is rewritten after each match, so the last write holds the full sum.
        for (int j = 0; j < dat_Yell.mUserYell.Length; j++)
        {        
            // データマッチIDのみ表示
            if (dat_Yell.mUserYell[j].mDMatchID == GameStatic.instance.vsDataParam.mDatamatchSetting.mDMatchID)
            {
                // 賭けたメダルを足していく
                dat_num = dat_num + System.Convert.ToInt32(dat_Yell.mUserYell[j].mMedalNum);
                // 残りを表示
                yell_num = GameStatic.instance.vsDataParam.mDatamatchSetting.mYellMedalLimit - dat_num;
                OuenItem_text2_1.Text = "残"+System.Convert.ToString(yell_num) + "/"+
                    GameStatic.instance.vsDataParam.mDatamatchSetting.mYellMedalLimit + "枚";

            }
        }

        // レート取得
        OuenItem_text3_1.Text = "" + GameStatic.instance.vsDataParam.mDatamatchSetting.mYellSingleRatio / 100 + "倍";
        OuenItem_text4_1.Text = "" + GameStatic.instance.vsDataParam.mDatamatchSetting.mYellFrameRatio / 100 + "倍";
        // 通常おうえんアイテム取得
        // IDをUInt16で持たないといけないためキャスト
        var param = GameContext.instance.mObjectParam;
        UInt16 ol_objTypeID = System.Convert.ToUInt16(GameStatic.instance.vsDataParam.mDatamatchSetting.mYellObjectID);
        // TryGetObjectInfo fills info with the support item's data; its name is shown on the first
        // label.
        param.TryGetObjectInfo((OBJECT_TYPE)ol_objTypeID, out info);
        OuenItem_text1_1.Text = info.mName + "";

    }
        /// <summary>
    /// リストの初期化
    /// </summary>
    private void List_Initialize()
    {
        // スクロールリストに何か入っているかどうか判定する
        if( scroll.Count > 0 )
        {
            // Clears the list only when it holds items; the true argument is passed to ClearList.
            scroll.ClearList(true);           
        }
    }
    /// <summary>
    /// メインが表彰と相手が表彰されたかどうか判定した結果がの渡す
    /// </summary>
    public void Replay(ulong mRaceUnique, uint mDMatchYellRaceID, bool is_main_ex3)
    {
        // Stores the flag and race ID on fields, because the fetch callback reads them after the
        // request ends; mDMatchYellRaceID is not used here.
        this.is_main_ex3 = is_main_ex3;
		this.mRaceUnique = mRaceUnique;
		// A race ID of 0 stores the values but starts no fetch.
		if (mRaceUnique != 0)
		{
			// A NullReferenceException thrown while starting the fetch is caught and ignored, so
			// the call returns without a replay.
			try
			{
				// リプレイ取得
				FetchYelledRaceResult(mRaceUnique);
			}
			catch (NullReferenceException)
			{
			}
		}
    }
    void check_dialog(GameObject dialog, int buttonNo)
    {
        if (buttonNo == 1)
        {
        }

        // Every dialog in this screen uses this handler, which destroys the dialog whichever
        // button was pressed.
        Destroy(dialog);
    }

}
