/*
 * Lets the player place a new facility or decoration on the map: a preview unit appears at the map
 * centre, is dragged with the pointer, and is confirmed or cancelled with the OK and cancel
 * buttons. Control moves through MODE values via m_st_mode, each with public Init/Proc/Term
 * methods. MODE_SELECT_MAP_ID handles placement, MODE_CREATE_FACILITY or
 * MODE_CREATE_FACILITY_STORAGE sends the request and waits on task, and MODE_SUCCESS, MODE_CANCEL
 * or MODE_ERR show the outcome. One of the two createFacility overloads must be called to leave
 * MODE_WAIT. Once isEnd is true, Update destroys this object, and OnDestroy restores the menu,
 * camera and map panels hidden in Start.
 */
using UnityEngine;
using _NetTask;

public class MapUnitBuildScript : MonoBehaviour
{
	private enum MODE
	{
		MODE_WAIT = 0,
		MODE_SELECT_MAP_ID,
		MODE_CREATE_FACILITY,
		MODE_SUCCESS,
		MODE_CANCEL,
		MODE_ERR,
		MODE_CREATE_FACILITY_STORAGE,
	};
	private int mCount;
	public bool isEnd;
	private MapManagerScript mMapManagerScript;
	public _NetTask.FacilityData mFacilityData = new _NetTask.FacilityData();

	public UIButton ok_;
	public UIButton cancel_;

	private GameObject mUnitPanelPrefab;

	private Int2 mPos;
	private Int2 mBuildPos;
	/// <summary>
	/// Offset from the grabbed cell to the unit's origin cell, kept during a drag so the unit does
	/// not jump under the pointer.
	/// </summary>
	private Int2 mPosBias;

	private bool mIsMoving;
	private bool mIsCollisionHit;

	private GameObject mBuildObj;
	private FacilityUI mFacilityUI;

	private Scene_CommonMenu commonMenu_ = null;
	public uint mShoppingMenuID;
	//店舗メニューＩＤ
	public ushort mDecorationID;
	//厩舎装飾品データテーブルＩＤ

	private bool mIsButtonOk;
	/// <summary>
	/// Set by the button handlers and read in MODE_SELECT_MAP_ID_Proc; mIsButtonOk tells OK from
	/// cancel.
	/// </summary>
	private bool mIsDecide;
	public _NetTask.OBJECT_TYPE facilityType = _NetTask.OBJECT_TYPE.TRAINING_CENTER;
	const _NetTask.OBJECT_TYPE theDecoration = _NetTask.OBJECT_TYPE.STORAGE;
	/// <summary>
	/// Chooses which request packet and which waiting mode MODE_SELECT_MAP_ID_Proc uses; set by the
	/// createFacility overloads.
	/// </summary>
	private bool mIsStorage;

	public textImport2SpriteTextList PanelTextstring;
	public textImport2SpriteTextList PanelTextStoragestring;

	public GameObject mssPrefab;
	public TaskBase task;
	private float countDown;
	
	/// <summary>
	/// Nothing in this class calls the Term methods, and isEnd is only set inside
	/// MODE_SUCCESS_Term, MODE_CANCEL_Term and MODE_ERR_Term, so ending relies on m_st_mode running
	/// the old mode's Term when Set changes mode.
	/// </summary>
	private Util.Mode<MapUnitBuildScript, MODE> m_st_mode;	//動作モード

	private GameObject dialog_;


	void Awake()
	{
		//Init
		m_st_mode = new Util.Mode<MapUnitBuildScript, MODE> (this);
		m_st_mode.Set (MODE.MODE_WAIT);

		mCount = 0;
		isEnd = false;

		// GameObject.Find only returns active objects, so the panel must be active in the scene
		// here; it is hidden until MODE_SELECT_MAP_ID_Init shows it.
		mUnitPanelPrefab = GameObject.Find ("MoveFacilityUIPrefab");
		mUnitPanelPrefab.SetActive (false);

		mMapManagerScript = GameObject.Find ("MapManagerPrefab").GetComponent<MapManagerScript> ();
		// Fills mPos so it is valid before the first Update.
		mapPosRefresh ();
	}


	void Start()
	{
		commonMenu_ = Scene_CommonMenu.findInstance ();		// メインメニュー削除
		if( null != commonMenu_ ){commonMenu_.setMoveOut ();}

		AudioDB audioDB = GameContext.instance.mAudioDB;
		cancel_.soundOnClick = audioDB.get (AudioDB.Category.System, (int)AudioDB.System.cancel);
		ok_.soundOnClick = audioDB.get (AudioDB.Category.System, (int)AudioDB.System.ok);

		mMapManagerScript.UnitFukidashiActive(false);
		mMapManagerScript.enableDetailPanel = false;
	}
	
	
	void Update()
	{
		//PosRefresh
		mapPosRefresh();

		// The pointer position is refreshed before the mode step, so the drag code reads this
		// frame's map position.
		m_st_mode.Proc ();


		mCount++;

		// Once a Term method sets isEnd, the cursor is restarted and this object and any preview
		// unit still held are destroyed; mBuildObj is normally already null because
		// MODE_SELECT_MAP_ID_Term cleared it.
		if (isEnd) {
			mMapManagerScript.isCursorRestart();
			Destroy (gameObject);
			if (mBuildObj) {
				Destroy (mBuildObj);
			}
		}
	}

	public void createFacility(ShoppingMenu menu)
	{
		// Shop path: the shop menu ID goes into the construction request and mDecorationID stays
		// 0.
		mShoppingMenuID = menu.mShoppingMenuID;
		mDecorationID = 0;
		facilityType = (OBJECT_TYPE)menu.mBuy.mObjectType;
		m_st_mode.Set (MODE.MODE_SELECT_MAP_ID);
		mIsStorage = false;
		PanelTextstring.setupText();
	}
	public void createFacility(_NetTask.OBJECT_TYPE objectType)
	{
		mShoppingMenuID = 0;
		// Decoration path: the object type value itself is sent as the item ID of a
		// PlaceDecorationReqPacket, and no shop menu ID is used.
		mDecorationID = (ushort)objectType;
		facilityType = objectType;
		m_st_mode.Set (MODE.MODE_SELECT_MAP_ID);
		mIsStorage = true;
		PanelTextStoragestring.setupText();
	}

	void OnDestroy(){
		ObjectUtil.destroyGameObject (ref dialog_);
		ObjectUtil.destroyTask (ref task);
		mFacilityData = null;
		MainMenuCamera.SetCameraMode (MainMenuCamera.CameraMode.Main);
		if (null != commonMenu_) {
			commonMenu_.setMoveIn ();
		}
		mMapManagerScript.UnitFukidashiActive(true);
		mMapManagerScript.enableDetailPanel = true;
	}

	/*
	 * ポジションのリフレッシュ
	 */
	private void mapPosRefresh()
	{
        mPos = mMapManagerScript.getMapPos();
	}
	
	public void MODE_WAIT_Init(){}

	public void MODE_WAIT_Proc(){}

	public void MODE_WAIT_Term(){}


	public void MODE_SELECT_MAP_ID_Init()
	{
		mFacilityData.mFacID = 999;	//何でもいい
		mFacilityData.mType = (ushort)facilityType;
		mFacilityData.mLevel = 1;
		// The ID only marks the preview; the facility added on success is built from the server's
		// reply data.
		mBuildObj = mMapManagerScript.CreateFacilityUnit(mFacilityData);

		mFacilityUI = mBuildObj.GetComponent<FacilityUI>();
		mFacilityUI.isSelecting(true);
		//Cursorの指定位置の取得
		mBuildPos = mMapManagerScript.getCenterIndex ();

		// Clamps the centre cell into [mapPosMin, mapPosMax] one axis at a time; for example
		// centre (20, -3) with min (0, 0) and max (15, 15) becomes (15, 0).
		if(mBuildPos.x>mMapManagerScript.mapPosMax.x)
		{
			mBuildPos.x = mMapManagerScript.mapPosMax.x;
		}

		if(mBuildPos.y>mMapManagerScript.mapPosMax.y)
		{
			mBuildPos.y = mMapManagerScript.mapPosMax.y;
		}

		if(mMapManagerScript.mapPosMin.x>mBuildPos.x)
		{
			mBuildPos.x = mMapManagerScript.mapPosMin.x;
		}

		if(mMapManagerScript.mapPosMin.y>mBuildPos.y)
		{
			mBuildPos.y = mMapManagerScript.mapPosMin.y;
		}
		mFacilityUI.setIndex (mBuildPos.x, mBuildPos.y);
		// Positions are stored as sbyte, so a map index must fit in -128..127 or it wraps.
		mFacilityUI.mFacilityData.mPosX = (sbyte)mBuildPos.x;
		mFacilityUI.mFacilityData.mPosY = (sbyte)mBuildPos.y;

		mPosBias = new Int2 (0, 0);

		//cursorのリセット
		mMapManagerScript.isCursorDisp (true);
		mMapManagerScript.isCursorUpdate (false);
		//マップをカーソルにして初期地に設置
		mMapManagerScript.setCursorScale (mFacilityUI.mPanelSize);

		mUnitPanelPrefab.SetActive (true);
		mIsDecide = false;
		mIsButtonOk = false;

	}
	public void MODE_SELECT_MAP_ID_Proc()
	{
		// Occupancy is tested at the unit's stored position from the start of this frame; the OK
		// decision below uses this result.
		Int2 checkPos = new Int2 (mFacilityUI.mFacilityData.mPosX, mFacilityUI.mFacilityData.mPosY);
		bool isCollisionHit = mMapManagerScript.isCollisionHit (checkPos);
		//タッチした施設に対する処理
		//現状は移動になっている
		mMapManagerScript.setCursorScale (new Int2 (3, 3));
		mIsCollisionHit = mMapManagerScript.getCollisionHit(mFacilityUI);
		mMapManagerScript.setCursorScale (mFacilityUI.mPanelSize);

        // Pressing on the unit starts a drag and records the grab offset; pointer (7, 5) on a unit
        // at (5, 4) gives bias (2, 1).
        if (mIsCollisionHit && mMapManagerScript.getInputEvent () == POINTER_INFO.INPUT_EVENT.PRESS) {
            mPosBias.x = mPos.x - mFacilityUI.mFacilityData.mPosX;
            mPosBias.y = mPos.y - mFacilityUI.mFacilityData.mPosY;
            MainMenuCamera.SetCameraMode (MainMenuCamera.CameraMode.FacilityMove);
				mIsMoving = true;
			}
		if (mMapManagerScript.getInputEvent () == POINTER_INFO.INPUT_EVENT.RELEASE) 
		{
			MainMenuCamera.SetCameraMode (MainMenuCamera.CameraMode.Main);
			mIsMoving = false;
		}

        mMapManagerScript.isCursorCollisionHit(isCollisionHit);
		mMapManagerScript.updateCursor (checkPos);

		if (mIsMoving && mMapManagerScript.getInputEvent () == POINTER_INFO.INPUT_EVENT.DRAG ) {
			// Keeps the grab offset: with bias (2, 1), moving the pointer to (10, 6) puts the unit
			// at (8, 5).
			mBuildPos = new Int2(mPos.x - mPosBias.x, mPos.y - mPosBias.y);
			mFacilityUI.setIndex(mBuildPos.x, mBuildPos.y);

			// Compared before the store below, so the sound plays only when the cell actually
			// changed.
			if(mFacilityUI.mFacilityData.mPosX != (sbyte)mBuildPos.x ||
				mFacilityUI.mFacilityData.mPosY != (sbyte)mBuildPos.y)
			{
				playSE(AudioDB.Category.Train, 2);
			}

			mFacilityUI.mFacilityData.mPosX = (sbyte)mBuildPos.x;
			mFacilityUI.mFacilityData.mPosY = (sbyte)mBuildPos.y;
		}

		if (mIsDecide) {
			if (mIsButtonOk) {

                // OK on an occupied cell is refused: mIsDecide is cleared so the player can move
                // the unit and press again.
                if (isCollisionHit) {
					mIsDecide = false;
					playSE(AudioDB.Category.System, (int)AudioDB.System.kettei_huka);
				}
				else {
					// Buy成功処理
					if( mIsStorage ){
						// Both packets take the position from mBuildPos, which matches the unit's
						// stored position after Init or a drag.
						_NetTask.PlaceDecorationReqPacket reqPacket = new PlaceDecorationReqPacket(){
                            mUserID = GameContext.instance.mUserData.mUserID,
                            mPosX = (sbyte)mBuildPos.x,
							mPosY = (sbyte)mBuildPos.y,
							mItem = mDecorationID,
						};
						m_st_mode.Set(MODE.MODE_CREATE_FACILITY_STORAGE);
						task = new TaskBase(reqPacket);
					}else{
						_NetTask.FacilityConstructionReqPacket reqPacket = new FacilityConstructionReqPacket(){
                            mUserID = GameContext.instance.mUserData.mUserID,
                            mPosX = (sbyte)mBuildPos.x,
							mPosY = (sbyte)mBuildPos.y,
							mShoppingMenuID = mShoppingMenuID,
							mDecorationID = mDecorationID,
							mLevelUpFacID = 0
						};
						task = new TaskBase(reqPacket);
						m_st_mode.Set(MODE.MODE_CREATE_FACILITY);
						playSE( AudioDB.Category.Shop, 0);
					}
					playSE(AudioDB.Category.Train, 1);
				}
			} else {
				// Cancel leaves placement; MODE_SELECT_MAP_ID_Term removes the preview and panel.
				m_st_mode.Set(MODE.MODE_CANCEL);
				playSE(AudioDB.Category.System, (int)AudioDB.System.cancel);
			}
		}
	}
	
	public void MODE_SELECT_MAP_ID_Term()
	{
		//--施設移動終了--
		//--施設設置パネル破棄--
		mUnitPanelPrefab.SetActive(false);
		//--cursor破壊--
		mMapManagerScript.isCursorDisp(false);
		//--施設破壊--
		Destroy (mBuildObj);
		// Cleared so Update does not destroy the same object again when isEnd is set.
		mBuildObj = null;
		
		MainMenuCamera.SetCameraMode (MainMenuCamera.CameraMode.Main);
	}


	public void MODE_CREATE_FACILITY_Init()
	{
		// Map collision is raised while the request is pending and lowered again in Term.
		mMapManagerScript.isMapCollisionUP (true);
	}
	public void MODE_CREATE_FACILITY_Proc()
	{
		// Polls the network task each frame: task.Proc advances it until End reports completion,
		// then the reply is cast to the type matching the request sent.
		if (task.End ()) {
			FacilityConstructionRepPacket result = (FacilityConstructionRepPacket)task.GetResult();
			if(result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK){
				//--データ更新--
				FacilityConstructionReqPacket reqPacket = (FacilityConstructionReqPacket)task.GetRequest();
				// On success the local user data is synced from request and reply before the
				// facility, built from the server's data, is added to the map.
				new DataSyncHelper(GameContext.instance.mUserData).Update (reqPacket, result);

				mMapManagerScript.CreateFacility(result.mFacilityData, true);

				questCheck();

				// A new breeding facility changes the stall limit, so the common menu recounts it.
				if( result.mFacilityData.mType == (ushort)_NetTask.OBJECT_TYPE.BREEDING && null != commonMenu_ ){
					commonMenu_.GetComponent<Scene_CommonMenu>().resetMaxStalls();
				}
				m_st_mode.Set(MODE.MODE_SUCCESS);
			}else{
				// The error panel stays until MODE_ERR_Proc sees it clicked.
				m_st_mode.Set(MODE.MODE_ERR);
				MapManagerScript.setErrPanel( result.mServerResult.reply_code );
			}
		} else {
			task.Proc ();
		}
	}
	public void MODE_CREATE_FACILITY_Term()
	{
		// Releases the task whichever reply was received.
		ObjectUtil.destroyTask (ref task);
		mMapManagerScript.isMapCollisionUP (false);
	}

	public void MODE_CREATE_FACILITY_STORAGE_Init()
	{
		mMapManagerScript.isMapCollisionUP (true);
	}
	/// <summary>
	/// Same flow as MODE_CREATE_FACILITY_Proc, but for the decoration request and reply types.
	/// </summary>
	public void MODE_CREATE_FACILITY_STORAGE_Proc()
	{
		if (task.End ()) {
			_NetTask.PlaceDecorationRepPacket result = (PlaceDecorationRepPacket)task.GetResult();
			if(result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK){
				//--データ更新--
				_NetTask.PlaceDecorationReqPacket reqPacket = (PlaceDecorationReqPacket)task.GetRequest();
				new DataSyncHelper(GameContext.instance.mUserData).Update (reqPacket, result);
				
				mMapManagerScript.CreateFacility(result.mFacilityData, true);

				questCheck();
				
				if( result.mFacilityData.mType == (ushort)_NetTask.OBJECT_TYPE.BREEDING && null != commonMenu_ ){
					commonMenu_.resetMaxStalls();
				}
				m_st_mode.Set(MODE.MODE_SUCCESS);
			}else{
				m_st_mode.Set(MODE.MODE_ERR);
				MapManagerScript.setErrPanel( result.mServerResult.reply_code );
			}
		} else {
			task.Proc ();
		}
	}
	public void MODE_CREATE_FACILITY_STORAGE_Term()
	{
		ObjectUtil.destroyTask (ref task);
		mMapManagerScript.isMapCollisionUP (false);
	}

	public void MODE_SUCCESS_Init()
	{
		// The dialog shows for 1.25 seconds of frame time; moving to MODE_WAIT then ends the
		// script, and OnDestroy removes the dialog.
		countDown = 1.25f;
		string message = GameStatic.instance.getTable (GameStatic.TableID.Text).get ("attention_setfinish");
		dialog_ = CommonDialog.createInstance (null, message, -10f);
		
		mMapManagerScript.isMapCollisionUP (true);
	}
	public void MODE_SUCCESS_Proc()
	{
		countDown -= Time.deltaTime;
		if (0 > countDown) {
			m_st_mode.Set (MODE.MODE_WAIT);
		}
	}
	public void MODE_SUCCESS_Term()
	{
		mMapManagerScript.isMapCollisionUP (false);
		isEnd = true;
	}
	
	public void MODE_ERR_Init()
	{}
	public void MODE_ERR_Proc()
	{
		// Waits for the error panel to be clicked before ending.
		if (MapManagerScript._PanelClick)
		{
			m_st_mode.Set (MODE.MODE_WAIT);
		}
	}
	public void MODE_ERR_Term()
	{		
		isEnd=true;
	}
	
	public void MODE_CANCEL_Init()
	{
		// Same timed dialog as MODE_SUCCESS_Init, with the cancel message.
		countDown = 1.25f;
		string message = GameStatic.instance.getTable (GameStatic.TableID.Text).get ("attention_setcancell");
		dialog_ = CommonDialog.createInstance (null, message, -10f);
		
		mMapManagerScript.isMapCollisionUP (true);
	}
	public void MODE_CANCEL_Proc()
	{
		countDown -= Time.deltaTime;
		if (0 > countDown) {
			m_st_mode.Set (MODE.MODE_WAIT);
		}
	}
	public void MODE_CANCEL_Term()
	{
		mMapManagerScript.isMapCollisionUP (false);
		isEnd = true;
	}

	public void BuildButton(UnitPanelButtonScript.BUTTON_ID id)
	{
		mIsDecide = true;
		// Button ID 0 means OK; any other ID cancels.
		mIsButtonOk = ((int)id == 0) ? true : false;
	}

    public void isOKButton()
    {
        mIsDecide = true;
        mIsButtonOk = true;
    }

    public void isCANCELButton()
    {
        mIsDecide = true;
        mIsButtonOk = false;
    }

	private void playSE( AudioDB.Category category, int id ){
		GameContext.instance.mAudioDB.get (category, id).Play ();
	}

	private void questCheck(){
		QUEST_ID questID = 0;

		questID = QUEST_ID.QUEST_NORMAL_202;
		// QUEST_NORMAL_202 is only cleared by placing a STORAGE object, but quest data is pushed
		// to the user data after every successful placement.
		if( !QuestMng.instance.IsQuestClear(questID) && facilityType == OBJECT_TYPE.STORAGE )
		{
			QuestMng.instance.SetQuestClearFlag(questID);
		}
		QuestMng.instance.UpdateQuestData (GameContext.instance.mUserData.mQuestData);
	}
}
