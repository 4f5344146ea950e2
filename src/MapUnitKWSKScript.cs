/*
 * Runs the detail view for one placed facility and, if asked, sends the facility to storage.
 * m_st_mode is a state object built over this component. Each MODE value has its work in public
 * methods named MODE_<state>_Init, _Proc and _Term, and Update calls m_st_mode.Proc every frame.
 * Start enters MODE_KWSK, which opens the info panel and popup and records quest progress. From
 * there the panel choice, then the dialog button, then the server reply lead on to cancel, remove,
 * success or error. OnDestroy releases any dialog, popup and task still held, hides the panel and
 * unlocks input.
 */
using UnityEngine;

public class MapUnitKWSKScript : MonoBehaviour {

    /////////////////////////////////
    /// 必要なコンポーネント群
    private MapManagerScript mMapManagerScript;

    //////////////////////////////
    // アニメーション制御用
    private bool isEnd;

    ///////////////////////////////
    // 施設のUI
    private FacilityUI mFacilityUI;

    // 施設のポップアップをアタッチ
    public GameObject popUpObj;

    //////////////////////////////
    // コモンダイアログ
    private GameObject m_dialog;

    /////////////////////////////
    // ステートマシンのインスタンスを
    Util.Mode<MapUnitKWSKScript, MODE> m_st_mode;

    // 保持しておいた施設のタイプ
    static ushort[] facs = new ushort[2];

    private void Awake()
    {
        m_st_mode = new Util.Mode<MapUnitKWSKScript, MODE>(this);
        m_st_mode.Set(MODE.MODE_WAIT);

        // An active object named MapManagerPrefab must exist in the scene, because GameObject.Find
        // returns null otherwise.
        mMapManagerPrefab = GameObject.Find("MapManagerPrefab");

        mMapManagerScript = mMapManagerPrefab.GetComponent<MapManagerScript>();
        mMapManagerScript.isCursorDisp(false);

        isEnd = false;
    }

    // Use this for initialization
    void Start () {

        // FacilityUI must be on the same GameObject. MODE_KWSK_Init reads its mFacilityData, so
        // MODE_KWSK is set only after this assignment.
        mFacilityUI = GetComponent<FacilityUI>();

        m_st_mode.Set(MODE.MODE_KWSK);
    }

    // Update is called once per frame
    void Update () {
        m_st_mode.Proc();

        // After a cancel or error has set isEnd, every later frame re-allows map movement and
        // calls scriptEnd. This component does not destroy itself on that path.
        if (isEnd)
        {
            // マップ移動を許可
            mMapManagerScript.isMapCollisionUP(false);

            mFacilityUI.scriptEnd();
        }
    }

    // クエスト処理
    private void questCheck()
    {
        // f stays true only when both slots already hold types other than this facility's, because
        // a matching slot or a free slot clears it. Example with facs {0,0}: type 5 fills slot 0,
        // then type 7 fills slot 1, then type 9 finds neither a match nor a free slot, so quest
        // 201 is flagged clear.
        bool f = true;
        for (int i = 0; i < facs.Length; i++)
        {
            if (mFacilityUI.mFacilityData.mType == facs[i])
            {
                // 配列に配列番号と同じタイプが
                // 入っていたら抜ける
                f = false;
                break;
            }
            // それかぶらなかったら

            if (facs[i] == 0)
            {
                // 配列が0になっているところに
                // タイプを入れる
                facs[i] = mFacilityUI.mFacilityData.mType;

                f = false;

                break;
            }
        }

        if (f)
        {
            // クエストを一つクリア
            QuestMng.instance.SetQuestClearFlag(_NetTask.QUEST_ID.QUEST_NORMAL_201);
        }

        // クエスト番号201
        int progress = 1;
        // progress is 1 plus the number of filled slots that hold a different type. In the same
        // example, type 5 gives 1, type 7 gives 2, and type 9 gives 3. Reopening type 5 after that
        // gives 2.
        for(int i = 0; i < facs.Length; i++)
        {
            // 施設タイプが配列のタイプと違うね、かつ配列が0以上の値が入っていたら・・・
            if (mFacilityUI.mFacilityData.mType != facs[i]
                && facs[i] != 0)
            {
                // クエスト進捗を加算するね
                progress++;
            }
        }

        QuestMng.instance.updateQuestValue(_NetTask.QUEST_ID.QUEST_NORMAL_201, progress);
    }

    // オブジェクトが消されるとき呼ばれるよ
    void OnDestroy()
    {
        //マップ移動を許可
        mMapManagerScript.isMapCollisionUP(false);

        // 消去をするよ

        // ダイアログオブジェクトがnullではないなら
        if (m_dialog != null)
        {
            // 消去をする
            Destroy(m_dialog);
            m_dialog = null;
        }

        // 施設のポップアップがnullではないなら
        if (popUpObj != null)
        {
            // 消去をする
            Destroy(popUpObj);
            popUpObj = null;
        }

        // タスクがnullではないなら
        if (task != null)
        {
            // 消去をする
            task.Term();
            task = null;
        }

        // 施設の情報パネルを消去をする
        mMapManagerScript.setInfoPanelActive(false);

        // 入力のロックを解除するよ
        UIManager.instance.UnlockInput();
    }

    // MODEが以下の場合の処理

    // 待機モードの初期化
    public void MODE_WAIT_Init() { }

    // 待機モードの更新
    public void MODE_WAIT_Proc() { }

    // 待機モードの処理
    public void MODE_WAIT_Term() { }

    /// <summary>
    /// This state opens the info panel and the 2D popup for this facility's data, blocks map
    /// movement, and updates quest 201 progress. popUpObj is destroyed in MODE_KWSK_Term or in
    /// OnDestroy.
    /// </summary>
    public void MODE_KWSK_Init()
    {
        // 施設の情報パネルを表示をする
        mMapManagerScript.setInfoPanelActive(true);

        // 施設データを確認をして表示をする
        _NetTask.FacilityData facData = mFacilityUI.mFacilityData;
        popUpObj = mMapManagerScript.CreateFacilityUnit2D(facData);

        // マップ移動を禁止する
        mMapManagerScript.isMapCollisionUP(true);

        // クエスト進捗
        questCheck();
    }

    /// <summary>
    /// The panel is polled every frame. Nothing changes until it reports a decision, and then the
    /// storage choice takes priority over close.
    /// </summary>
    public void MODE_KWSK_Proc()
    {
        // 施設の情報パネルが決定をしたらね
        bool isDecide = mMapManagerScript.isInfoPanelDecide();
        // 施設の情報パネルは閉じるか？
        bool isClose = mMapManagerScript.isInfoPanelClose();
        // 施設の情報パネルは倉庫を確認をできるかの
        bool isDepot = mMapManagerScript.isInfoPanelDepot();

        if (isDecide)
        {
            // 情報パネルから倉庫を開けられるだけあってたら・・・
            if (isDepot)
            {
                // ダイアログ表示の処理に移るよ
                m_st_mode.Set(MODE.MODE_REMOVE_DIALOG);
            }
            else if (isClose)
            {
                m_st_mode.Set(MODE.MODE_CANCEL);
            }
        }
    }

    /// <summary>
    /// Undoes MODE_KWSK_Init by allowing map movement again and removing the popup.
    /// MODE_REMOVE_DIALOG_Init blocks map movement again.
    /// </summary>
    public void MODE_KWSK_Term()
    {
        // マップ移動の許可をする
        mMapManagerScript.isMapCollisionUP(false);

        // 施設のポップアップがnullではないなら
        if (popUpObj != null)
        {
            // 消去をする
            Destroy(popUpObj);
            popUpObj = null;
        }
    }

    // 未使用
    public void MODE_SEND_PACKET_Init(){}
    public void MODE_SEND_PACKET_Proc() {}
    public void MODE_SEND_PACKET_Term() { }

    // ダイアログを開く処理
    public void MODE_REMOVE_DIALOG_Init()
    {
        // 施設の情報パネルを消去をする
        mMapManagerScript.setInfoPanelActive(false);
        // 共通ダイアログを表示をする
        m_dialog = CommonDialog.createInstance(CommonDialog.ID.ItemStorage,OnClick, true, -13.0f);

        // マップ移動を禁止する
        mMapManagerScript.isMapCollisionUP(true);
    }

    // 倉庫に移動する直前にダイアログを消去をする
    public void MODE_REMOVE_DIALOG_Term()
    {
        // ダイアログオブジェクトがnullではないなら
        if (m_dialog != null)
        {
            Destroy(m_dialog);
            m_dialog = null;
        }
    }

    // ダイアログのボタンが押されたとき
    public void OnClick(GameObject dialog, int buttonNo)
    {
        // OnClick is the callback for the ItemStorage dialog. Button 1 goes on to the remove
        // request. Button 0, and any other number through the default label, cancels.
        switch (buttonNo)
        {
            default:
            case 0:
                m_st_mode.Set(MODE.MODE_CANCEL);
                break;
            case 1:
                m_st_mode.Set(MODE.MODE_REMOVE);
                break;
        }

        // ダイアログを消去をする
        Destroy(m_dialog);
        m_dialog = null;
    }

    // 倉庫に移動する直前に行う処理

    public void MODE_REMOVE_Init()
    {
        // タスク作成(撤去パケット)
        _NetTask.RemoveFacilityReqPacket p = new _NetTask.RemoveFacilityReqPacket();
        // The request carries the current user and this facility's ID cast to ushort. The task is
        // polled in MODE_REMOVE_Proc and ended in MODE_REMOVE_Term or OnDestroy, and the input
        // locked here is unlocked in OnDestroy.
        p.mUserID = GameContext.instance.mUserData.mUserID;
        p.mFacID = (ushort)mFacilityUI.mFacilityData.mFacID;

        task = new _NetTask.TaskBase(p);

        // 入力をロックする
        UIManager.instance.LockInput();
    }

    // 倉庫に移動する直前に送るパケットの処理
    public void MODE_REMOVE_Proc()
    {
        // タスクが終わったら
        if (task.End())
        {
            // Each frame either advances the task or, once End reports it done, reads the reply.
            // Only on SERVER_RESULT_OK are the request and reply applied to the local user data
            // through DataSyncHelper; any other result goes to MODE_ERR.
            _NetTask.RemoveFacilityRepPacket p = (_NetTask.RemoveFacilityRepPacket)task.GetResult();

            // サーバーからの結果が正常な場合・・・
            if (p.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
            {
                _NetTask.RemoveFacilityReqPacket reqPacket = (_NetTask.RemoveFacilityReqPacket)task.GetRequest();
                var sync = new _NetTask.DataSyncHelper(GameContext.instance.mUserData);
                sync.Update(reqPacket, p);

                // CONFIRMのSE
                playSE(AudioDB.Category.System, (int)AudioDB.System.cancel);

                // 倉庫のモードを表示をする
                m_st_mode.Set(MODE.MODE_REMOVE_SUCCESS);
            }
            else
            {
                m_st_mode.Set(MODE.MODE_ERR);
            }
        }
        else
        {
            task.Proc();
        }
    }

    public void MODE_REMOVE_Term()
    {
        if (task != null)
        {
            // パケット送信用のタスクを
            // 消去をする
            task.Term();
            task = null;
        }
    }

    // 施設の倉庫に移動する処理
    public void MODE_REMOVE_SUCCESS_Init()
    {
        // The storage notice lasts 1.25 seconds. Each frame subtracts Time.deltaTime, and once the
        // value falls below zero the map manager is told to remove this facility and this object
        // is destroyed, which also frees the dialog through OnDestroy.
        countDown = 1.25f;

        string msg = GameStatic.instance.getTable(GameStatic.TableID.Text).get( "attention_storage" );
        m_dialog = CommonDialog.createInstance(null, msg, -10.0f);
    }

    // 施設の倉庫に移動する処理
    public void MODE_REMOVE_SUCCESS_Proc()
    {
        // 表示時間を減らす
        countDown -= Time.deltaTime;

        // カウント時間が0より小さくなったら・・・
        if (0.0f > countDown)
        {
            // 施設の削除を通知する
            mMapManagerScript.RemoveFacility(gameObject);

            // 保存をしていたゲームオブジェクトを
            // 消去をする
            Destroy(this.gameObject);
        }
    }

    public void MODE__Term()
    { }

    // 施設の倉庫に移る処理をキャンセルしたら
    public void MODE_CANCEL_Init()
    {

    }

    // 施設の倉庫に移る処理をキャンセルしたら
    public void MODE_CANCEL_Proc()
    {
        // Cancel moves to MODE_WAIT on its first update. MODE_CANCEL_Term then hides the info
        // panel and sets isEnd.
        m_st_mode.Set(MODE.MODE_WAIT);
    }

    // 施設の倉庫に移る処理をキャンセルしたら
    public void MODE_CANCEL_Term()
    {
        // 施設の情報パネルを消去をする
        mMapManagerScript.setInfoPanelActive(false);

        isEnd = true;
    }

    public void MODE_ERR_Init()
    {

    }

    public void MODE_ERR_Proc()
    {
        // An error is handled like a cancel: it moves to MODE_WAIT, and MODE_ERR_Term sets isEnd.
        // This component shows no message for it.
        m_st_mode.Set(MODE.MODE_WAIT);
    }

    public void MODE_ERR_Term()
    {
        isEnd = true;
    }

    /// 各処理に使うものたち
    // 表示時間
    private float countDown;

    // ゲームオブジェクトの取得に使う要素です
    private GameObject mMapManagerPrefab;

    // 通信用のタスク
    public _NetTask.TaskBase task;

    // MODEのenum
    private enum MODE
    {
        MODE_WAIT = 0 ,

        MODE_KWSK,
        MODE_SEND_PACKET ,

        MODE_CANCEL ,

        MODE_REMOVE_DIALOG,
        MODE_REMOVE,
        MODE_REMOVE_SUCCESS,
        MODE_ERR
    };

    // SEの再生
    private void playSE(AudioDB.Category category,int id) {
        // Plays the AudioDB entry for this category and id with Play.
        GameContext.instance.mAudioDB.get(category,id).Play();
    }
}
