/*
 * Lets the player pick placed facilities and drag them to new grid cells, and saves each move with
 * a request to the server. Play starts in MODE_MOUSE_CHECK, where tapping a movable facility
 * enters MODE_MOVE_UNIT. There, drags make the facility follow the pointer, and dropping it on a
 * free spot returns to MODE_MOUSE_CHECK. Tapping another facility, or pressing OK while one is
 * held, sends the held facility's position through MODE_SEND_PACKET. OK with nothing held, or
 * cancel, goes straight to a closing message. Before each state update, mPos is refreshed from the
 * map manager, and isEnd makes Update restore the cursor, notify the menu and destroy this object.
 */
using UnityEngine;

public class MapUnitReplaceScript : MonoBehaviour {
    private int mCount;

    /// <summary>
    /// マップの管理者スクリプトへの参照
    /// </summary>
    private MapManagerScript mMapManagerScript;

    /// <summary>
    /// true で終了シーケンスへ移行
    /// </summary>
    public bool isEnd  ;

    /// <summary>
    /// 移動の決定ボタン
    /// </summary>
    public UIButton ok_ ;

    /// <summary>
    /// 現在位置
    /// </summary>
    private Int2 mPos;

    private Int2 mReplacePos;

    /// <summary>
    /// The offset from the facility's stored cell to the pointer at the moment it was grabbed.
    /// Subtracting it from mPos while dragging keeps the facility in the same place under the
    /// pointer.
    /// </summary>
    private Int2 mPosBias;

    /// <summary>
    /// True while drag events move the facility. It is set on entering MODE_MOVE_UNIT or on a press
    /// while mIsCollisionHit is true, and cleared when the facility is dropped on a free spot.
    /// </summary>
    private bool mIsMoving;

    private Int2 mBasePos;

    /// <summary>
    /// 当たり判定で動かせない時は true
    /// </summary>
    private bool mIsCollisionHit;

    /// <summary>
    /// 移動している施設
    /// </summary>
    private FacilityUI mFacilityUI;

    /// <summary>
    /// タスクリスト
    /// </summary>
    public _NetTask.TaskBase task;

    /// <summary>
    /// エラー表示用
    /// </summary>
    public GameObject mssPrefab;

    //トレーニングボタン
    private bool mIsButtonOk;

    //決定ボタン
    private bool mIsDecide;

    //トレーニングパネル表示操作用
    public GameObject mUnitOkPanelPrefab;

    private Scene_CommonMenu commonMenu_;

    public textImport2SpriteTextList PanelTextstring;
    public textImport2SpriteTextList PanelTextstringSel;

    private enum MODE
    {
        MODE_WAIT = 0 ,
        MODE_MOUSE_CHECK          ,
        MODE_MOVE_UNIT         ,
        MODE_SEND_PACKET,
        MODE_SUCCESS,
        MODE_CANCEL,
        MODE_ERR
    };


    // Modeクラスのインスタンスを作る
    Util.Mode<MapUnitReplaceScript, MODE> m_st_mode;

    // ダイアログを表示しておく時間
    private float countDown;
    private GameObject dialog_;

    // 施設のUIが覚えているサイズ
    public int scaleX = 1;
    public int scaleY = 1;

    // 入れ替え前と入れ替え後の施設番号を入れておくよ
    public int mCollisionHitIndex = -1  ;
    /// <summary>
    /// -1 means no facility has been picked yet. Otherwise it is the index from
    /// getCollisionHitFacID for the held facility, which MODE_SEND_PACKET_Init sends as the
    /// facility ID. mCollisionHitIndexNext holds a second tapped facility until the first one's
    /// move is saved.
    /// </summary>
    public int mCollisionHitIndexNext = -1  ;

    private void Awake()
    {
        m_st_mode = new Util.Mode<MapUnitReplaceScript, MODE>(this);

        m_st_mode.Set(MODE.MODE_MOUSE_CHECK);

        mMapManagerScript = GameObject.Find("MapManagerPrefab").GetComponent<MapManagerScript>();

        mMapManagerScript.isCursorDisp(false);
        isEnd = false;

        // Reads mPos once here so it has a value before the first state update.
        mapPosRefresh();
    }

	// Use this for initialization
	void Start () {
        commonMenu_ = Scene_CommonMenu.findInstance();

        PanelTextstring.setupText();

        // 決定ボタンのSE
        AudioDB audioDB = GameContext.instance.mAudioDB;
        ok_.soundOnClick = audioDB.get (AudioDB.Category.System, (int)AudioDB.System.ok);

        // 施設のポップアップを消去をする
        mMapManagerScript.UnitFukidashiActive(false);

        // 施設情報表示ボタンを無効化をする
        mMapManagerScript.enableDetailPanel = false;
    }
	
	// Update is called once per frame
	void Update () {
        // マップ上のタップ位置を更新
        mapPosRefresh();

        // モード更新
        m_st_mode.Proc();

        mCount++;

        // 外部からのオフ信号がきたら終了へ
        if (isEnd)
        {
            mMapManagerScript.isCursorRestart();

            // commonMenu_ is null when Start found no Scene_CommonMenu instance.
            if( null != commonMenu_ )
            {
                commonMenu_.endMapUnitReplace();
            }

            Destroy(this.gameObject);
        }
    }

    // オブジェクトが消費されるときの処理
    void OnDestroy()
    {
        ObjectUtil.destroyGameObject(ref dialog_);
        ObjectUtil.destroyTask(ref task);

        // 施設のポップアップを表示をする
        mMapManagerScript.UnitFukidashiActive(true);

        // 施設情報表示ボタンを有効化をする
        mMapManagerScript.enableDetailPanel = true;
    }

    // 設置用画面タップ用マウス位置取得
    private void mapPosRefresh()
    {
        mPos = mMapManagerScript.getMapPos();
    }

    /// <summary>
    /// 待機モードの初期化
    /// </summary>
    public void MODE_WAIT_Init()
    {

    }

    /// <summary>
    /// 待機モードの更新
    /// </summary>
    public void MODE_WAIT_Proc()
    {

    }

    /// <summary>
    /// 待機モードの処理
    /// </summary>
    public void MODE_WAIT_Term()
    {

    }

    public void MODE_MOUSE_CHECK_Init() {
        ///////決定ボタンの表示///////
        // サンプルカーソルの表示を消す
        mMapManagerScript.isCursorRestart();
        // Each return to selection resets the grab offset and both decide flags, so a button press
        // made during an earlier state is not acted on here.
        mPosBias = new Int2(0, 0);
        mMapManagerScript.touchCursorMode();
        mIsDecide = false;
        mIsButtonOk = false;

        mIsMoving = false;
        PanelTextstring.setupText();
        // トレーニングパネル表示
        mUnitOkPanelPrefab.SetActive(true);
    }

    /// <summary>
    /// 施設を移動させることができるか確認します
    /// </summary>
    /// <param name="info"> 施設の情報</param>
    /// <returns> 移動ができる場合は true </returns>
    public bool canReplace(ObjectParam.ObjectInfo info) {

        //現在はリリース設置とトレーニング(種付けを除いて移動が可能

        bool ret = true;

        // Only breeding items are refused. Every other category can be moved, including any the
        // switch does not name.
        switch (info.mObjectCategory)
        {
            // 交配
            case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_BREEDING_ITEM:
                ret = false;
                break;

            default:
                break;
        }

        return ret;
    }

    /// <summary>
    /// 施設を表示をする
    /// </summary>
    public void MODE_MOUSE_CHECK_Proc()
    {

        int i = mMapManagerScript.getCollisionHitFacID(mPos);

        // getCollisionHitFacID returns a negative value when no facility is under mPos. The cursor
        // flag is passed inverted, so it is true over empty ground.
        mIsCollisionHit = (i >= 0 ) ? true : false;

        mMapManagerScript.isCursorCollisionHit(!mIsCollisionHit);

        // シングルタップしたエリアに施設があった場合、選択モードに移行
        if (mMapManagerScript.getInputEvent() == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (mIsCollisionHit == true)
            {
                GameObject hitObj = mMapManagerScript.getUnitObject(i);
                FacilityUI hitFacilityUI = hitObj.GetComponent<FacilityUI>();
                ObjectParam.ObjectInfo info = null;
                // A type with no ObjectInfo entry leaves info null and counts as not movable,
                // which plays the cancel sound.
                GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)hitFacilityUI.mFacilityData.mType, out info);
                bool isCanReplace = (info != null) ? canReplace(info) : false;
                if ( isCanReplace ) 
                {
                    if (mFacilityUI != null)
                    {
                        mFacilityUI.isSelecting(false);
                    }
                    mFacilityUI = hitFacilityUI;

                    //入れ替え施設が選択されているなら入れ替え通信を送る。
                    if (mCollisionHitIndex != i && mCollisionHitIndex != -1 ) {//最初は通さない
                        // This runs when a facility is already held and a different one is tapped.
                        // mFacilityUI already points at the new one, but mCollisionHitIndex and
                        // mReplacePos still describe the held one, so the held one's move is sent
                        // first. Tapping the held facility again, or making the first pick, takes
                        // the else branch.
                        mCollisionHitIndexNext = i;
                        //タスクを更新する
                        m_st_mode.Set(MODE.MODE_SEND_PACKET);
                    }
                    else
                    {
                        mCollisionHitIndex = i;
                        mMapManagerScript.isCursorDisp(true);
                        mMapManagerScript.setCursorScale(mFacilityUI.mPanelSize);

                        // カーソル位置とタップ位置の差を計算
                        mPosBias.x = mPos.x - mFacilityUI.mFacilityData.mPosX;
                        // Example: tapping cell (10,7) on a facility stored at (8,5) gives a bias
                        // of (2,2). Dragging the pointer to (12,9) then places the facility at
                        // (10,7).
                        mPosBias.y = mPos.y - mFacilityUI.mFacilityData.mPosY;

                        // カーソル移動判定の基準カーソル位置
                        mBasePos.x = mFacilityUI.mFacilityData.mPosX;
                        mBasePos.y = mFacilityUI.mFacilityData.mPosY;
                        playSE(AudioDB.Category.System, (int)AudioDB.System.ok);
                        m_st_mode.Set(MODE.MODE_MOVE_UNIT);
                    }
                }
                // 入れ替え不可だったらSEを鳴らす

                else
                {
                    playSE(AudioDB.Category.System, (int)AudioDB.System.cancel);

                }
            }
        } 
        else if( mIsDecide )
        {
            if (mIsButtonOk)
            {
                playSE(AudioDB.Category.Train, 1);
                // With no facility ever picked there is nothing to send, so OK goes straight to
                // the success message. Otherwise the held facility's position is sent, and because
                // mIsDecide is set, the reply leads to MODE_SUCCESS.
                if (0 > mCollisionHitIndex)
                {
                    m_st_mode.Set(MODE.MODE_SUCCESS);
                }
                else
                {
                    m_st_mode.Set(MODE.MODE_SEND_PACKET);
                }
            }
            else
            {
                playSE(AudioDB.Category.System, (int)AudioDB.System.cancel);
                m_st_mode.Set(MODE.MODE_CANCEL);
            }
        }
    }

    public void MODE_MOUSE_CHECK_Term() { }

    /// <summary>
    /// 施設移動フェーズ初期化。施設移動モードの開始処理で呼ぶ。
    /// </summary>
    public void MODE_MOVE_UNIT_Init()
    {
        // Highlights the held facility and seeds mReplacePos with its stored cell, so a send made
        // without any drag uses the current position. mIsMoving starts true, so the first release
        // or tap on a free spot ends the move even without a new press.
        mFacilityUI.isSelecting(true);

        mIsCollisionHit = false;

        // 移動している間、カーソルはサンプルのものを使う
        mMapManagerScript.isCursorDisp(true);
        mMapManagerScript.isCursorUpdate(false);
        mMapManagerScript.setCursorScale(
            mFacilityUI.mPanelSize
        );

        // 配置されてる位置をリプレイス座標に下駄を履かす
        mReplacePos.x = mFacilityUI.mFacilityData.mPosX;
        mReplacePos.y = mFacilityUI.mFacilityData.mPosY;

        // 施設を動かす処理を行いつつ
        // 決定か、取消ボタンを押したらモードを切り替えます
        mIsDecide = false;
        mIsButtonOk = false;
        mIsMoving = true;

        // カメラの状態を変更する
        MainMenuCamera.SetCameraMode(MainMenuCamera.CameraMode.FacilityMove);

        // トレーニングパネル表示
        PanelTextstringSel.setupText();
        mUnitOkPanelPrefab.SetActive(false);
    }

    /// <summary>
    /// 移動中制御。移動している施設を制御します。
    /// </summary>
    public void MODE_MOVE_UNIT_Proc()
    {
        POINTER_INFO.INPUT_EVENT inputEvent = mMapManagerScript.getInputEvent();

        Int2 idx = new Int2(
            mFacilityUI.mFacilityData.mPosX,
            mFacilityUI.mFacilityData.mPosY
        );

        // The facility's own ID is excluded so it does not collide with itself. isCollision is
        // checked against the position stored before this frame's drag is applied.
        int exceptIndex = (int)mFacilityUI.mFacilityData.mFacID;
        bool isCollision = mMapManagerScript.isCollisionHit(idx, exceptIndex);

        mIsCollisionHit = mMapManagerScript.getCollisionHit(mFacilityUI);
        mMapManagerScript.isCursorCollisionHit(isCollision);

        mMapManagerScript.updateCursor(idx);

        if (mIsCollisionHit && (inputEvent == POINTER_INFO.INPUT_EVENT.PRESS))
        {
            // カーソル位置とタップ位置の差を計算
            mPosBias.x = mPos.x - mFacilityUI.mFacilityData.mPosX;
            mPosBias.y = mPos.y - mFacilityUI.mFacilityData.mPosY;

            // カーソル移動判定の基準カーソル位置
            mBasePos.x = mFacilityUI.mFacilityData.mPosX;
            mBasePos.y = mFacilityUI.mFacilityData.mPosY;

            mIsMoving = true;
        }

        if( mIsMoving ) {
            if( 
                inputEvent == POINTER_INFO.INPUT_EVENT.RELEASE ||
                inputEvent == POINTER_INFO.INPUT_EVENT.TAP
            )
            {
                // A release or tap on a spot that overlaps another facility is ignored, so the
                // facility stays in move mode until it is dropped on a free spot.
                if (!isCollision)
                {
                    mIsMoving = false;
                    playSE(AudioDB.Category.Train, 1);
                    // 選択モードに移行
                    m_st_mode.Set(MODE.MODE_MOUSE_CHECK);
                }
            }
            else if( inputEvent == POINTER_INFO.INPUT_EVENT.DRAG)
            {
                // The new cell is the pointer position minus the grab offset. The stored mPosX and
                // mPosY are then overwritten as sbyte, so values outside -128 to 127 wrap. The
                // move sound plays only when the stored cell actually changes.
                mReplacePos = new Int2(
                    mPos.x - mPosBias.x,
                    mPos.y - mPosBias.y
                );
                mFacilityUI.setIndex(
                    mReplacePos.x,
                    mReplacePos.y
                );
                
                // 移動したらSE流す
                if ( mFacilityUI.mFacilityData.mPosX != (sbyte)mReplacePos.x
                    || mFacilityUI.mFacilityData.mPosY != (sbyte)mReplacePos.y)
                {
                    playSE(AudioDB.Category.Train, 2);
                }
                
                mFacilityUI.mFacilityData.mPosX = (sbyte)mReplacePos.x;
                mFacilityUI.mFacilityData.mPosY = (sbyte)mReplacePos.y;
            }
        }
    }

    public void MODE_MOVE_UNIT_Term()
    {
        mIsMoving = false;
        mMapManagerScript.isCursorDisp(true);

        // 通常のカメラ位置に戻す
        MainMenuCamera.SetCameraMode(MainMenuCamera.CameraMode.Main);
    }

    public void MODE_SEND_PACKET_Init() {

        // 入れ替え要求パケット
        _NetTask.MoveFacilityReqPacket p = new _NetTask.MoveFacilityReqPacket();
        p.mUserID = GameContext.instance.mUserData.mUserID;

        // Sends mCollisionHitIndex as the facility ID and mReplacePos as the held facility's
        // target cell. Map movement is blocked and the OK panel hidden while the request runs.
        p.mFacID = (ushort)mCollisionHitIndex;
        p.mPosX = (sbyte)mReplacePos.x;
        p.mPosY = (sbyte)mReplacePos.y;
        task = new _NetTask.TaskBase(p);

        mMapManagerScript.isMapCollisionUP(true);
        mUnitOkPanelPrefab.SetActive(false);
    }

    public void MODE_SEND_PACKET_Proc()
    {
        // 通信が終わったら
        if (task.End()) {

            // task.Proc advances the request each frame until End reports it done. The reply is
            // then read once.
            _NetTask.MoveFacilityRepPacket p = (_NetTask.MoveFacilityRepPacket)task.GetResult();

            if (p.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
                
                _NetTask.MoveFacilityReqPacket reqPacket = (_NetTask.MoveFacilityReqPacket)task.GetRequest();
                _NetTask.DataSyncHelper sync = new _NetTask.DataSyncHelper(GameContext.instance.mUserData);
                // Local user data is updated from the request and reply only on SERVER_RESULT_OK.
                sync.Update(reqPacket, p);

                // 入れ替え処理
                if (mIsDecide)  //決定ボタンが押されたら終了処理へ。
                {
                    m_st_mode.Set(MODE.MODE_SUCCESS);
                }
                else    // 次に移動する施設情報をセット。
                {
                    // No decide press was made, so a tap on a second facility started this send.
                    // That facility becomes the held one, its grab offset is measured from the
                    // current pointer, and the flow returns to MODE_MOVE_UNIT.
                    mCollisionHitIndex = mCollisionHitIndexNext;

                    GameObject hitObj = mMapManagerScript.getUnitObject(mCollisionHitIndex);
                    mFacilityUI = hitObj.GetComponent<FacilityUI>();

                    mMapManagerScript.isCursorDisp(true);
                    mMapManagerScript.setCursorScale(mFacilityUI.mPanelSize);

                    // カーソル位置とタップ位置の差を計算
                    mPosBias.x = mPos.x - mFacilityUI.mFacilityData.mPosX;
                    mPosBias.y = mPos.y - mFacilityUI.mFacilityData.mPosY;

                    // カーソル移動判定の基準カーソル位置
                    mBasePos.x = mFacilityUI.mFacilityData.mPosX;
                    mBasePos.y = mFacilityUI.mFacilityData.mPosY;
                    playSE(AudioDB.Category.System, (int)AudioDB.System.ok);
                    m_st_mode.Set(MODE.MODE_MOVE_UNIT);
                }
            }
            else {
                // エラー
                m_st_mode.Set(MODE.MODE_ERR);

                // ダメエラー出す
                GameObject mss = Instantiate(mssPrefab);
                MssPanelScript mssPScr = mss.GetComponent<MssPanelScript>();
                // The error panel shows the reply's mServerResult as text for 4 seconds, while the
                // state goes to MODE_ERR, whose Term sets isEnd.
                mssPScr.setText("ダメ:" + p.mServerResult +"ダゾ");
                mssPScr.setDispSec(4.0f);
            }

        }
        else {
            task.Proc();
        }
    }

    public void MODE_SEND_PACKET_Term() {
        // Deselects the facility mFacilityUI points to at this moment, and ends the request task
        // if it is still held.
        mFacilityUI.isSelecting(false);

        if (task != null) {
            task.Term();
            task = null;
        }
    }

    public void MODE_ERR_Init()
    {
        mFacilityUI.isSelecting(false);
    }

    public void MODE_ERR_Proc()
    {
        m_st_mode.Set(MODE.MODE_WAIT);
    }

    public void MODE_ERR_Term()
    {
        isEnd = true;
    }

    public void MODE_SUCCESS_Init()
    {
        // Success and cancel follow the same pattern: a message dialog is shown for 1.25 seconds,
        // then the state moves to MODE_WAIT. Their Term methods set isEnd so that Update destroys
        // the object, and dialog_ is released in OnDestroy.
        countDown = 1.25f;

        if (mFacilityUI != null)
        {
            mFacilityUI.isSelecting(false);
        }

        string msg = GameStatic.instance.getTable(GameStatic.TableID.Text).get("attention_replacefinish");
        dialog_ = CommonDialog.createInstance(null, msg, -10.0f);
    }

    public void MODE_SUCCESS_Proc()
    {
        // カウント時間を減らす
        countDown -= Time.deltaTime;

        if (0.0f > countDown)
        {
            m_st_mode.Set(MODE.MODE_WAIT);
        }
    }

    public void MODE_SUCCESS_Term()
    {
        // 終了をする
        isEnd = true;
    }

    public void MODE_CANCEL_Init()
    {
        countDown = 1.25f;
        if (mFacilityUI != null)
        {
            mFacilityUI.isSelecting(false);
        }

        string msg = GameStatic.instance.getTable(GameStatic.TableID.Text).get("attention_setcancell");
        dialog_ = CommonDialog.createInstance(null, msg, -10.0f);
    }

    public void MODE_CANCEL_Proc()
    {
        // カウント時間を減らす
        countDown -= Time.deltaTime;

        if (0.0f > countDown)
        {
            m_st_mode.Set(MODE.MODE_WAIT);
        }
    }
    public void MODE_CANCEL_Term()
    {
        // 終了をする
        isEnd = true;
    }

    //決定ボタンが押されたら施設を決定する
    public void isOKButton() {
        // Ignored while MainMenuMover.exist() reports true. Setting both flags makes selection
        // mode treat this as OK. The flags are read in MODE_MOUSE_CHECK_Proc and
        // MODE_SEND_PACKET_Proc, and are cleared by MODE_MOUSE_CHECK_Init and MODE_MOVE_UNIT_Init.
        if ( MainMenuMover.exist() )
        {
            return;
        }
        mIsDecide = true;
        mIsButtonOk = true;
    }

    //取消ボタンが押されたらキャンセルする
    public void isCANCELButton()
    {
        // Uses the same guard as isOKButton. With mIsButtonOk false, selection mode moves to
        // MODE_CANCEL the next time it reads the flags.
        if ( MainMenuMover.exist() )
        {
            return;
        }
        mIsDecide = true;
        mIsButtonOk = false;
    }

    /// <summary>
    /// SE再生
    /// </summary>
    private void playSE(AudioDB.Category category,int id) {
        // Plays the AudioDB entry for this category and id with Play.
        GameContext.instance.mAudioDB.get(category,id).Play();
    }
}
