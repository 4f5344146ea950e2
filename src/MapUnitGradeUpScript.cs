/*
 * Runs the confirmation of a facility grade-up on the map, with an optional drag to move the
 * facility, as a state machine that m_st_mode drives through the public MODE_*_Init, _Proc and
 * _Term handlers. Start moves from WAIT to RELEASE_CHECK, which waits until the pointer is no
 * longer pressed before entering MOVE_UNIT. In MOVE_UNIT the facility can be dragged, and the
 * decide and OK states read from MapManagerScript each frame lead to SEND_PACKET, CANCEL or a
 * refusal sound. SEND_PACKET sends a construction request and syncs user data on success. The
 * SUCCESS, CANCEL and ERR Term handlers set isEnd, after which Update hands back through
 * FacilityUI.scriptEnd.
 */
using UnityEngine;
using Util;
using _NetTask;

public class MapUnitGradeUpScript : MonoBehaviour {
	//モード
    private enum MODE
	{
		MODE_WAIT = 0,		
		MODE_RELEASE_CHECK,	
		MODE_MOVE_UNIT,	
		MODE_SEND_PACKET,	
		MODE_SUCCESS,	
		MODE_CANCEL,
		MODE_ERR,
	};

	private int mCount;								//	ƒtƒŒ[ƒ€ƒJƒEƒ“ƒ^	

	private MapManagerScript	mMapManagerScript;	//	ŽQÆƒXƒNƒŠƒvƒg
	private bool 				isEnd;				//  I—¹ƒtƒ‰ƒO

	/// <summary>
	/// Map cell under the pointer, refreshed from getMapPos in every Update.
	/// </summary>
	private Int2 				mPos;				//	—ØŽžŒÅ’èƒ|ƒWƒVƒ‡ƒ“
	/// <summary>
	/// Target cell of the drag; it is sent in the construction request.
	/// </summary>
	private Int2 				mBuildPos;			// 	‘€ì’†Œš•¨ˆ—Ý’uƒ|ƒWƒVƒ‡ƒ“
	/// <summary>
	/// Offset from the facility origin to the pressed cell, kept so the facility moves with its
	/// grab point: pressing (5,7) on a facility at (4,6) gives (1,1), and dragging to (8,9) places
	/// it at (7,8).
	/// </summary>
	private Int2 				mPosBias;			// 	ƒ^ƒbƒ`‚µ‚½ˆÊ’u‚©‚ç‚Ì‚¸‚ê
	/// <summary>
	/// Position before any drag, put back on cancel or error.
	/// </summary>
	private Int2 				mBasePos;			// 	‘€ì’†Œš•¨ˆ—Ý’u‚ÌŒ´“_
	private bool				mIsMoving;			//	ˆÚ“®’†‚©‚Ç‚¤‚©
	private bool				mIsCollisionHit;	//	“–‚½‚è” „‚è‚ª”­¶‚µ‚Ä‚¢‚é‚©‚Ç‚¤‚©

	//FacilityUI
	private FacilityUI 			mFacilityUI;		//	ŽQÆ‚·‚é‚¨Š­•¨‚ÌScript
	public _NetTask.TaskBase	task = null;		//  WebAPI‚Ì“®‚«‚ðŠÇ—‚·‚é‚½‚ß‚ÌŒ^

	/// <summary>
	/// Both are overwritten from MapManagerScript at the start of every Update.
	/// </summary>
	private UnitPanelButtonScript.BUTTON_ID	mIsButtonOk;	// OK‚Ìó‘Ô–â‚¢ŽŽŒ±Ï‚Ý
	private bool				mIsDecide;			// Œˆ’è‚©

	private Scene_CommonMenu	commonMenu_  = null;
	private GameObject			dialog_;

    // Stateƒ}ƒV[ƒ“.
    Mode<MapUnitGradeUpScript, MODE> m_st_mode;

	private int 				idx;			//	‘€ìî•ñid
	/// <summary>
	/// Seconds left before SUCCESS or CANCEL returns to WAIT.
	/// </summary>
	private float 				countDown;		// ”««±‚Ì‘¼²İÄ°¸Ý—p
	public int 					scaleX = 1;			//	“––Ê‰¡’·‚³
	public int 					scaleY = 1;			//	“––Ê‰œ’·‚³

	void Awake()
	{
		// Stateƒ}ƒV[ƒ“ì¬.
        m_st_mode = new Mode<MapUnitGradeUpScript, MODE>(this);
        m_st_mode.Set(MODE.MODE_WAIT);

		// Needs a scene object named MapManagerPrefab with a MapManagerScript; every state uses
		// it.
		mMapManagerScript = GameObject.Find("MapManagerPrefab").GetComponent<MapManagerScript>();
		mMapManagerScript.isCursorDisp(false);
		isEnd = false;
		mapPosRefresh();
	}

	// Use this for initialization
	void Start () 
	{
		mFacilityUI = GetComponent<FacilityUI>();
		mMapManagerScript.setCursorScale(mFacilityUI.mPanelSize);
	// ƒƒjƒ…[‚ð”ð”‚³‚¹‚é
		commonMenu_ = null;
		GameObject commonMenuObj = GameObject.Find("/CommonMenu");
		if (null != commonMenuObj)
		{
			commonMenu_ = commonMenuObj.GetComponent<Scene_CommonMenu>();
			if (null != commonMenu_)
			{
				// The common menu is moved out while this runs; OnDestroy moves it back in.
				commonMenu_.setMoveOut();
			}
		}

		m_st_mode.Set(MODE.MODE_RELEASE_CHECK);
		// Facility bubbles are hidden for the whole interaction and shown again in OnDestroy.
		mMapManagerScript.UnitFukidashiActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// ó‘ÔXV
		mIsDecide = mMapManagerScript.isDecideButton();
		mIsButtonOk = mMapManagerScript.isOkButton();
		// Refreshed before Proc so the state handlers see this frame's pointer cell.
		mapPosRefresh();

		m_st_mode.Proc();		// ó‘Ô
		
		mCount++;

		// Once set, isEnd stays true, so these calls repeat on every later frame while this
		// component exists.
		if(isEnd == true)		// I—¹‚µ‚â‚ª‚Á‚½‚Ì‚Å
		{	
			mMapManagerScript.setCursorScale(new Int2(1, 1));
			mMapManagerScript.isCursorDisp(false);
			mFacilityUI.scriptEnd();
		}
	}

    void OnDestroy()
    {
        // Runs whatever state this ends in: closes the dialog, restores the menu, ends any pending
        // task, resets the camera and shows the bubbles again.
        if (dialog_)
        {
            Destroy(dialog_);
            dialog_ = null;
        }

		// ƒƒjƒ…[‚ðŒ³‚É–ß‚·
		if (null != commonMenu_)
		{
			commonMenu_.setMoveIn();
		}

        if (null != task)        
        {
            task.Term();
            task = null;
        }

        MainMenuCamera.SetCameraMode(MainMenuCamera.CameraMode.Main);

		mMapManagerScript.UnitFukidashiActive(true);
    }


	void mapPosRefresh()
	{
		mPos = mMapManagerScript.getMapPos();
	}

	// MODE_WAIT
    public void MODE_WAIT_Init()
    {
    }

    public void MODE_WAIT_Proc()
    {
    }

    public void MODE_WAIT_Term()
    {
    }
    // MODE_RELEASE_CHECK
    public void MODE_RELEASE_CHECK_Init()
    {
    }

    public void MODE_RELEASE_CHECK_Proc()
    {
		POINTER_INFO.INPUT_EVENT result = mMapManagerScript.getInputEvent();
		// Waits for the press that opened this mode to end, so it is not taken as the start of a
		// drag.
		if(result != POINTER_INFO.INPUT_EVENT.PRESS)
		{
	    	m_st_mode.Set(MODE.MODE_MOVE_UNIT);
		}
    }

    public void MODE_RELEASE_CHECK_Term()
    {
    }

    // MODE_MOVING_UNIT
    public void MODE_MOVE_UNIT_Init()
    {
		mFacilityUI.isSelecting(true);
		mIsCollisionHit = false;
		mMapManagerScript.isCursorDisp(true);
		mMapManagerScript.isCursorUpdate(false);

		mMapManagerScript.setCursorScale(mFacilityUI.mPanelSize);
		
		mPosBias = new Int2(0, 0);

		mBasePos.x = mFacilityUI.mFacilityData.mPosX;		// 	‰ŠúˆÊ’u(x)
		mBasePos.y = mFacilityUI.mFacilityData.mPosY;		// 	‰ŠúˆÊ’u(y)
		mBuildPos = mBasePos;

		Int2 impact = new Int2(mFacilityUI.mFacilityData.mPosX, mFacilityUI.mFacilityData.mPosY);			
		mMapManagerScript.updateCursor(impact);

		mIsDecide = false;
		mIsButtonOk = UnitPanelButtonScript.BUTTON_ID._CANCEL;
		mIsMoving = false;

		mMapManagerScript.SetActiveUnitGradeUpPanel(true);
    }

    public void MODE_MOVE_UNIT_Proc()
    {
		idx++;

		POINTER_INFO.INPUT_EVENT inputEvent = mMapManagerScript.getInputEvent();

		Int2 impact = new Int2(mFacilityUI.mFacilityData.mPosX, mFacilityUI.mFacilityData.mPosY);	
		int id = (int)mFacilityUI.mFacilityData.mFacID;
		// True when the facility's current cell collides; an OK decision is refused in that case.
		bool collissionCheck = mMapManagerScript.isCollisionHit(impact, id);

		// The cursor is set to 2x2 only around the getCollisionHit call, then set back to the
		// facility's panel size.
		mMapManagerScript.setCursorScale(new Int2(2, 2));
		mIsCollisionHit = mMapManagerScript.getCollisionHit(mFacilityUI);
		mMapManagerScript.setCursorScale(mFacilityUI.mPanelSize);
	
		mMapManagerScript.updateCursor(impact);

		// A drag starts only on a press over the facility; the grab offset is taken at that
		// moment.
		if((true == mIsCollisionHit) && (inputEvent == POINTER_INFO.INPUT_EVENT.PRESS))
		{
			mPosBias.x = mPos.x - mFacilityUI.mFacilityData.mPosX;
			mPosBias.y = mPos.y - mFacilityUI.mFacilityData.mPosY;
			mIsMoving = true;

			MainMenuCamera.SetCameraMode(MainMenuCamera.CameraMode.FacilityMove);
		}

		if(inputEvent == POINTER_INFO.INPUT_EVENT.RELEASE)
		{
			mIsMoving = false;

			MainMenuCamera.SetCameraMode(MainMenuCamera.CameraMode.Main);
		}

		mMapManagerScript.isCursorCollisionHit(collissionCheck);

		if((true == mIsMoving) && (inputEvent == POINTER_INFO.INPUT_EVENT.DRAG))
		{
			mBuildPos = new Int2(mPos.x - mPosBias.x,mPos.y - mPosBias.y);
			mFacilityUI.setIndex(mBuildPos.x,mBuildPos.y);

			// The sound plays only when the cell changes; positions are stored as sbyte, so values
			// outside -128 to 127 wrap.
			if((mFacilityUI.mFacilityData.mPosX != ((sbyte)mBuildPos.x)) ||
			   (mFacilityUI.mFacilityData.mPosY != ((sbyte)mBuildPos.y)))
			{
				playSE(AudioDB.Category.Train, (int)AudioDB.Train.shisetu);
			}

			mFacilityUI.mFacilityData.mPosX = (sbyte)mBuildPos.x;
			mFacilityUI.mFacilityData.mPosY = (sbyte)mBuildPos.y;
		}

		if(true == mIsDecide)
		{
			if(UnitPanelButtonScript.BUTTON_ID._OK == mIsButtonOk)
			{
				// A colliding spot keeps the panel open, plays a refusal sound and stays in
				// MOVE_UNIT.
				if(true == collissionCheck)
				{
					mMapManagerScript.SetActiveUnitGradeUpPanel(true);
					playSE(AudioDB.Category.System, (int)AudioDB.System.kettei_huka);
				}
				else
				{
					playSE(AudioDB.Category.Train, (int)AudioDB.Train.construction_end);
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

    public void MODE_MOVE_UNIT_Term()
    {
		mMapManagerScript.isCursorDisp(false);
		mMapManagerScript.SetActiveUnitGradeUpPanel(false);
    }

    // MODE_SEND_PACKET
    public void MODE_SEND_PACKET_Init()
    {
		_NetTask.FacilityConstructionReqPacket req = new _NetTask.FacilityConstructionReqPacket();
		req.mUserID 		= GameContext.instance.mUserData.mUserID;
		// Without a drag, mBuildPos still equals the position captured in MOVE_UNIT_Init.
		req.mPosX			= (sbyte)mBuildPos.x;			// 新しい位置
		req.mPosY			= (sbyte)mBuildPos.y;	
		req.mLevelUpFacID	= mFacilityUI.mFacilityData.mFacID;	// アップするID

		task = new _NetTask.TaskBase(req);
		// Switched on while the request is in flight and off again in SEND_PACKET_Term.
		mMapManagerScript.isMapCollisionUP(true);
    }

    public void MODE_SEND_PACKET_Proc()
    {
		// サーバから帰ってきたか？
		if(true == task.End())
		{
			_NetTask.FacilityConstructionRepPacket rep = (_NetTask.FacilityConstructionRepPacket)task.GetResult();

			if(rep.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
			{
				// 動的データを更新する
				_NetTask.FacilityConstructionReqPacket request = (_NetTask.FacilityConstructionReqPacket)task.GetRequest();
				// On success, user data is synced from the request and reply before quest data is
				// refreshed from it.
				new _NetTask.DataSyncHelper(GameContext.instance.mUserData).Update(request, rep);
				QuestMng.instance.UpdateQuestData(GameContext.instance.mUserData.mQuestData);
				m_st_mode.Set(MODE.MODE_SUCCESS);
			}
			else
			{
	            m_st_mode.Set(MODE.MODE_ERR);
				// ERR then waits for a click on the error panel.
				MapManagerScript.setErrPanel(rep.mServerResult.reply_code);
			}
		}
		//通信中
		else
		{
			task.Proc();
		}
    }

    public void MODE_SEND_PACKET_Term()
    {
		mMapManagerScript.isMapCollisionUP(false);

        // Ends the task here; OnDestroy also ends it if it is still set.
        if (null != task)        
        {
            task.Term();
            task = null;
        }

    }

    // MODE_SUCCESS
    public void MODE_SUCCESS_Init()
    {
		// The result dialog stays for 1.25 seconds before the state returns to WAIT.
		countDown = 1.25f;

		// 施設のセレクト状態を終了
		mFacilityUI.isSelecting(false);

        CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;
        TextTable table = GameStatic.instance.getTable(GameStatic.TableID.Text);
        string format = table.get("attention_gradeup");

        db.setString(CommonDialog.ParamID.ItemName, mFacilityUI.mFacilityName);
        db.setString(CommonDialog.ParamID.FacilityNextLevel, (int)mFacilityUI.mFacilityData.mLevel);
        format = db.getText(format);

        this.dialog_ = CommonDialog.createInstance(null, format, -10.0f);
    }

    public void MODE_SUCCESS_Proc()
    {
		countDown -= Time.deltaTime;
		if(0.0f > countDown)
		{
			m_st_mode.Set(MODE.MODE_WAIT);
		}
    }

    public void MODE_SUCCESS_Term()
    {
		isEnd = true;
	}

    // MODE_CANCEL
    public void MODE_CANCEL_Init()
    {
		countDown = 1.25f;

		mFacilityUI.cancelGradeUp();			// レベルアップウィンドウ終了
		// Both the displayed cell and the stored data go back to the position from before the
		// drag.
		mFacilityUI.setIndex(mBasePos.x,mBasePos.y);
		mFacilityUI.isSelecting(false);

		mFacilityUI.mFacilityData.mPosX = (sbyte)mBasePos.x;
		mFacilityUI.mFacilityData.mPosY = (sbyte)mBasePos.y;

        CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;
        string text = db.getText(CommonDialog.ID.UnitGradeUpCancel);
        this.dialog_ = CommonDialog.createInstance(null, text, -10.0f);
	}

    public void MODE_CANCEL_Proc()
    {
		countDown -= Time.deltaTime;
		if(0.0f > countDown)
		{
			//	ステートに移行。入力受付
			m_st_mode.Set(MODE.MODE_WAIT);
		}
    }

    public void MODE_CANCEL_Term()
    {
		isEnd = true;
	}

    // MODE_ERR
    public void MODE_ERR_Init()
    {
		// Same rollback as cancel, but with no dialog; MapManagerScript.setErrPanel was already
		// called when the reply failed.
		mFacilityUI.cancelGradeUp();			// レベルアップウィンドウ終了
		mFacilityUI.setIndex(mBasePos.x,mBasePos.y);
		mFacilityUI.isSelecting(false);

		mFacilityUI.mFacilityData.mPosX = (sbyte)mBasePos.x;
		mFacilityUI.mFacilityData.mPosY = (sbyte)mBasePos.y;
    }

    public void MODE_ERR_Proc()
    {
		// タッチアップを　検知
		if(true == MapManagerScript._PanelClick)
		{
			//	ステートに移行。入力受付
			m_st_mode.Set(MODE.MODE_WAIT);
		}
    }

    public void MODE_ERR_Term()
    {
		//	終了フラグをON
		isEnd = true;
	}

	/// <summary>
	/// Plays a one-shot effect looked up in the AudioDB by category and id.
	/// </summary>
	private void playSE(AudioDB.Category category, int id)
	{
		AudioDB db = GameContext.instance.mAudioDB;
		AudioSource source = db.get(category, id);
		source.Play();
	}


	}
