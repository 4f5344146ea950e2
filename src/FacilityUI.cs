using UnityEngine;

public class FacilityUI : MonoBehaviour {
	public	int X_index;
	public	int Z_index;

	//	選択されているかどうか
	float	mSelectingTgtPos = 0.0f;

	//	モード
	private enum MODE {
		MODE_WAIT = 0,
		MODE_WAITING,
		MODE_ACTION_WAIT,
		MODE_GRADEUP_SELECT,
		MODE_GRADEUP,
		MODE_WORSHIP,
		MODE_FARM,
		MODE_DATACENTER,
		MODE_SHOP,
		MODE_BUS,
		MODE_KWSK,
		MODE_NO_ACTION,
		MODE_FOREST,
		MODE_COMMUNICATION,
		MODE_TRAINING_CENTER,
		MODE_STABLE,
		MODE_DP_NOT_ENOUGH,
		MODE_MAX_GRADE,
		MODE_PARKING,
		MODE_MEMORIAL_CENTER,
		MODE_AUTOTRAIN,
		MODE_SPEEDTRAIN,
		MODE_DATAMATCH,
		MODE_RACELINEUP,
		MODE_AUTORACE,
		MODE_MIXHORSESELECT,
		MODE_MIXHORSE,
		MODE_ERR,
	}

	public enum UNIT_ACTION_TYPE {
		UAT_GRADEUP = 0,
		UAT_FARM,
		UAT_DATACENTER,
		UAT_SHOP,
		UAT_WORSHIP,
		UAT_KWSK,
		UAT_BUS,
		UAT_NO_ACTION,
		UAT_CANCEL,
		UAT_FOREST,
		UAT_COMMUNICATION,
		UAT_TRAINING_CENTER,
		BUTTON_L,
		BUTTON_R,
		UAT_PARKING,
		UAT_MEMORIAL_CENTER,
		UAT_RACE_LINEUP,
		UAT_VSCUP,
		UAT_AROUSAL,
	}

	public void	isSelecting( bool isSelect )
	{
		mSelectingTgtPos = (isSelect)?5.0f:0.0f;
		transform.position = new Vector3( mPos.x, mPos.y+mSelectingTgtPos, mPos.z );
	}

	public const int unitScale = 3;

	//	マップマネージャへの参照
	public MapManagerScript	mMapManagerScript;
	private Util.Mode<FacilityUI, MODE>	m_st_mode;
	private MonoBehaviour	mPanelScript;
	
	//	ビルのレベル
	public FacilityPrefabLevelList[] mfacilityLevelList;
	public MapManagerScript.BuildLevelType mBuildingLevelType;
	public _NetTask.OBJECT_TYPE mType;
	public ObjectParam.OBJECT_CATEGORY	mObjectCategory;
	public MapManagerScript.BuildLevelType[] mBuildLevelMach = {
		MapManagerScript.BuildLevelType._Grade01,
		MapManagerScript.BuildLevelType._Grade02,
		MapManagerScript.BuildLevelType._Grade02,
		MapManagerScript.BuildLevelType._Grade03,
		MapManagerScript.BuildLevelType._Grade03,
		MapManagerScript.BuildLevelType._Grade04,
		MapManagerScript.BuildLevelType._Grade04,
		MapManagerScript.BuildLevelType._Grade04,
		MapManagerScript.BuildLevelType._Grade05
	};

	//	顔になるボタン
	public UIStateToggleBtn	mButton;
	
	//	ステート
	int mState;

	//	設備データ
	public _NetTask.FacilityData	mFacilityData = new _NetTask.FacilityData();
	
	//	設備名
	public string	mFacilityName = string.Empty;
	
	//	サイズ
	public Int2		mPanelSize = new Int2( 0, 0 );
	#if true
	
	public bool	is2DObject = false;

	#endif
	//	ドロップ用
	public bool	mIsDroped = false;
	public bool	mCanDrop = true;

	//	メインカメラ
	private MainMenuCamera	mCameraScript;

	//	上にでるテキストオブジェクト
	public GameObject	mAddExObject;
	bool				isExActiveOld = true;

	public Transform doubleTrans;

	public enum MaterialState {
		Normal = 0,
		Red,
		Green,
		Yellow,
		Gray,
		Num,
	};
	
	public	MaterialState	prevMaterialState_;

	private Material	m_doubleMarkMaterial;	// double mark用のマテリアル
	private Material	m_normalMaterial;		// この設備用のマテリアル
	private Material	m_coloredMaterial;		// 状態用のマテリアル
	
	private	static readonly Color[] Colors = {
		new Color32(255,255,128,128),	// MaterialState.Normal
		new Color32(255,  0,128,128),	// MaterialState.Red
		new Color32(  0,255,128,128),	// MaterialState.Green
		new Color32(255,255,128,128),	// MaterialState.Yellow
		new Color32(  0,  0,  0, 70),	// MaterialState.Gray
	};
	
	private	static readonly Color NotCanDropColor = new Color32(128,128,128,255);// ドロップ出来ないときの色

	public GameObject[]		mExtUseObj;

	public FacilityDispScript	disp;

	void Awake()
	{
		GameObject.DontDestroyOnLoad( transform.gameObject );
		
		m_st_mode = new Util.Mode<FacilityUI, MODE>(this);
		m_st_mode.Set(MODE.MODE_WAIT);
		
		m_doubleMarkMaterial = null;
		m_coloredMaterial    = null;
	}

    /// <summary>
    /// 初期化
    /// </summary>
	void Start()
	{
		m_normalMaterial = mButton.GetComponent<Renderer>().materials[0];
		prevMaterialState_ = MaterialState.Normal;
		
		SimpleSprite ss = GetComponentInChildren<SimpleSprite>();
		if (null != ss) {
			m_doubleMarkMaterial = Instantiate(ss.GetComponent<Renderer>().sharedMaterial) as Material;
			ss.GetComponent<Renderer>().sharedMaterial = m_doubleMarkMaterial;
		}

		mType = (_NetTask.OBJECT_TYPE)mFacilityData.mType;
		ObjectParam.ObjectInfo info;
		if (GameContext.instance.mObjectParam.TryGetObjectInfo(mType, out info)) {
			mObjectCategory = info.mObjectCategory;
		} else {
			mObjectCategory = 0;
		}

        //ビルドパネル初期化
		isTextDisp( false );
		if( !is2DObject ){
			refreshIndex();
	        //horseの角度合わせ
	        transform.eulerAngles = new Vector3(0.2f, 0, 0);;
		}

        //サブオブジェクト計算
		int count = mExtUseObj.Length;
		for( int i = 0; count>i; i++ ){
			mExtUseObj[i].SetActive(false);
		}
	}
	
	void Update( )
	{
		m_st_mode.Proc();
	}

    void OnEnable()
    {
        if (null != doubleTrans) {
            doubleTrans.gameObject.SetActive(true);
        }
    }
    
    void OnDisable()
    {
        if (null != doubleTrans) {
            doubleTrans.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (null != m_coloredMaterial) {
            Destroy(m_coloredMaterial);
            m_coloredMaterial = null;
        }
        if (null != m_doubleMarkMaterial) {
            Destroy(m_doubleMarkMaterial);
            m_doubleMarkMaterial = null;
        }
    }

	public void setFacilityName(string name)
	{
		mFacilityName = name;
	}
	
	public void setFacilityData(_NetTask.FacilityData fac)
	{
		mFacilityData = fac;
		mType = (_NetTask.OBJECT_TYPE)mFacilityData.mType;
		
		ObjectParam.ObjectInfo info;
		if (GameContext.instance.mObjectParam.TryGetObjectInfo(mType, out info)) {
			mObjectCategory = info.mObjectCategory;
		} else {
			mObjectCategory = 0;
		}
	}
	
	public void refreshBuildLevel()
	{
		MeshCollider	col = GetComponent<MeshCollider>();
		mBuildingLevelType = MapManagerScript.BuildLevelType._Grade01;
		
		//	レベルで分別 オブジェクトのレベルが変更されたらぶっ壊して作り直した方が楽
		int lv = mFacilityData.mLevel;		
		if( 0<mfacilityLevelList.Length ){
			FacilityPrefabLevelList	work = new FacilityPrefabLevelList();
			if( lv>mBuildLevelMach.Length ){
				lv = mBuildLevelMach.Length;
			}
			lv--;
			
			//	BuildLevelTypeにはオブジェクトを読み込む時の敷地サイズ
			mBuildingLevelType = mBuildLevelMach[lv];
			int levelst = 0;
			switch(mBuildingLevelType){
				case MapManagerScript.BuildLevelType._Grade01:
				default:
					levelst = 0;
				break;
				case MapManagerScript.BuildLevelType._Grade02:
				 	levelst = 1;
				break;
				case MapManagerScript.BuildLevelType._Grade03:                   
				 	levelst = 2;
				break;
				case MapManagerScript.BuildLevelType._Grade04:                   
				 	levelst = 3;
				break;
				case MapManagerScript.BuildLevelType._Grade05:                   
				 	levelst = 4;
				break;
			}
			work = mfacilityLevelList[levelst];
			//	コリジョン変更
			col.sharedMesh = work.collision;
			
			//	ボタンの当たり判定
			mButton.SetSize( work.width, work.height );
			Vector3 v = new Vector3( work.offset.x, 0, work.offset.y  );
			mButton.SetOffset(v);
			//set boardOffset
			if(doubleTrans){
				doubleTrans.localPosition	= work.boardOffset;
				doubleTrans.localScale		= new Vector3(work.boardScale, 1, work.boardScale);
			}
		}
		
		string meshname = col.sharedMesh.name;
		mPanelSize.x = 0;
		mPanelSize.y = 0;
		for( int i = 0; meshname.Length>i; i++ ){
			if( meshname[i] == '_' ){
				mPanelSize.x = ( (int)meshname[i+1]-48 ) * unitScale;
			}
			if( meshname[i] == 'x' ){
				mPanelSize.y = ( (int)meshname[i+1]-48 ) * unitScale;
				break;
			}
		}

		//	見た目変更
		setState( (int)mBuildingLevelType );
	}

	private bool isBuilding()
	{
		return false;
	}

	/// <summary>
	/// 状態設定
	/// </summary>
	public void setState( int state )
	{
		mState = state;
		setToggleState(mState);
	}
	
	/// <summary>
	/// 状態トグル
	/// </summary>
	private void setToggleState( int state )
	{
		string[]	stateNames = { "normal", "build01", "build02", "build03", "build04" };
		mButton.SetToggleState( stateNames[state] );
	}
			
	//	待機モード
	public bool mIsWaitMode = false;
	public GameObject	mActionPanel;
	public GameObject	mActionPanelObj;
	public GameObject	textObj;

	public void	MODE_WAIT_Init()
	{
		mButton.SetInputDelegate(WaitInputDelegate);
		mIsWaitMode = true;
	}

	public void	MODE_WAIT_Proc()
	{
		
	}

	public void	MODE_WAIT_Term()
	{
		mIsWaitMode = false;
	}
	
	void WaitInputDelegate( ref POINTER_INFO ptr )
	{
		switch( ptr.evt ){
		case POINTER_INFO.INPUT_EVENT.TAP:
			if (!is2DObject && !mMapManagerScript.isTraining() &&
			mMapManagerScript.enableDetailPanel && mIsWaitMode) {
				mMapManagerScript.CloseScriptPanel();
				if (mMapManagerScript.isActiveArea()) {
					isPanelActive(true);
					m_st_mode.Set(MODE.MODE_ACTION_WAIT);
				}
			}
			break;
		}
		ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
	}

	//	お店用
	void WaitInputDelegateOtherPlayer( ref POINTER_INFO ptr )
	{
		switch( ptr.evt ){
		case POINTER_INFO.INPUT_EVENT.TAP:
			mMapManagerScript.makePopupItem( gameObject );
			break;
		}
		ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
	}

	//	タッチ待機モード
	public void		MODE_ACTION_WAIT_Init()
	{
		mButton.SetInputDelegate(ActionWaitInputDelegate);
	}

	public void		MODE_ACTION_WAIT_Proc()
	{
		POINTER_INFO.INPUT_EVENT evt = mMapManagerScript.getInputEvent();
		if (evt == POINTER_INFO.INPUT_EVENT.TAP) {
			scriptEnd();
		}
	}

	public void		MODE_ACTION_WAIT_Term()
	{
		mButton.SetInputDelegate(WaitInputDelegate);
	}

	void ActionWaitInputDelegate( ref POINTER_INFO ptr )
	{
		switch( ptr.evt ){
		case POINTER_INFO.INPUT_EVENT.TAP:
			scriptEnd();
			break;
		}
		ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
	}

#region ドロップ用
	//	ドロップ用
	public bool	OnCustomDragDrop( _NetTask.HorseData horse, MapUnitTrainingScript trainingScript )
	{
		HorseButtonUI2.Status status = HorseButtonUI2.getStatus(horse);
		
		mIsDroped = false;
		
		if (mCanDrop) {
			switch( mObjectCategory )
			{
				case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY:			//	研究所
					if( status == HorseButtonUI2.Status.Train ){
						mIsDroped = InvokeTrainingStartDlg();
					}
					break;
				case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_GROW_CENTER:	//	放牧地
					if( status == HorseButtonUI2.Status.Train ){
						mIsDroped = InvokeGrowOrQuickStartDlg();
					}
					break;
				case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_COMMUNICATION:		//	フレンズ
					mIsDroped = InvokeCommunicationStartDlg();
					trainingScript.onFinishDelegate = null;
					break;
				case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DATACENTER:			//	調教師会館
					break;
				case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TUTORIAL:			//	白楊高校
					break;
				case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RANKING_CENTER:				//	オークス
					break;
				case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_PARKING:			//	パーキング
					if( status == HorseButtonUI2.Status.Race ){
						mIsDroped = InvokeGotoParkingDlg();
						trainingScript.onFinishDelegate = null;
					}	
				break;
				case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_OTHER_FACILITY:		//	本場 (レースセンター)
					if( status == HorseButtonUI2.Status.Race ){
						switch( mType ){
							case _NetTask.OBJECT_TYPE.SCHOOL_OF_STILLATWHITE:
								mIsDroped = InvokeGotoRaceDlg();
								GameContext.instance.isAutoRace = false;
								trainingScript.onFinishDelegate = null;	
								break;
							case _NetTask.OBJECT_TYPE.VS_CUP_RACE_COURSE:
								mIsDroped = InvokeGotoDataMatchDlg();
								GameContext.instance.isAutoRace = false;
								trainingScript.onFinishDelegate = null;	
								break;
							case _NetTask.OBJECT_TYPE.AUTO_RACE_COURSE:
								mIsDroped = InvokeGotoAutoRaceDlg();
								GameContext.instance.isAutoRace = true;
								trainingScript.onFinishDelegate = null;	
							break;
						}
						
					}	
				break;	
			}
		}
		return mIsDroped;
	}
	
	private bool InvokeTrainingStartDlg()
	{
		if (GameContext.instance.CurrentHorse == null) {
			return false;
		}
		
		if (mMapManagerScript.isTraining()) {
			return false;	//	トレーニング時ドロップしない
		}

		bool result = mMapManagerScript.startTraining(this);
		mMapManagerScript.CloseTapPanel();
		mMapManagerScript.playHorseCall();
		return result;
	}

	private static UIButton getChildButton(UIButton button)
	{
		for (int i = 0; i < button.transform.childCount; ++i) {
			UIButton btn = button.transform.GetChild(i).GetComponent<UIButton>();
			if (null != btn) {
				return btn;
			}
		}
		return null;
	}

	public const string NameButtonAutoTrain = "ButtonAutoTrain";
	public const string NameButtonSpeedTrain = "ButtonSpeed";

	private GameObject	dialog_;
	private const float	DialogZ = -10.0f;

	public static GameObject	createAutoTrainDialog(GameObject prefab,
		CommonDialog.OnClickButton onClickError,
		EZValueChangedDelegate onClickGrowOrQuickStart,
		EZValueChangedDelegate onClickHelp)
	{
		GameContext gc = GameContext.instance;
		AudioDB	audioDB = gc.mAudioDB;
		if (29 < gc.mCurrHorseData.mRaceCount) {
			CommonDialog.CommonDialogDB	commonDialogDB = GameContext.instance.mCommonDialogDB;
			Texture2D texture  = AssetBundleManager.ResourcesLoad("umao_012") as Texture2D;
			if (texture) {
				commonDialogDB.setTexture(texture, new Rect(0,0,1,1), texture.width, texture.height, null);
			}

			MainMenuCamera.LockCamera(true);
			commonDialogDB.createDialog( CommonDialog.ID.WarnGrowLimitCount, onClickError, true, -22.0f );
			return null;
		} else {
			GameObject instance = GameObject.Instantiate(prefab) as GameObject;
			SceneRoot.addChild(instance);
			Vector3 pos = Vector3.zero;
			pos.z = -15.0f;
			instance.transform.localPosition = pos;
			UIButton mask = instance.transform.FindChild("Mask").GetComponent<UIButton>();
			mask.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
			mask.SetValueChangedDelegate(onClickGrowOrQuickStart);
			AudioSource sndOkCancel = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);	// ボタン押した時
			// 成長
			UIButton grow = instance.transform.FindChild(NameButtonAutoTrain).GetComponent<UIButton>();
			bool isLocked = MapManagerScript.isAutoTrainLocked();
			bool isFull   = MapManagerScript.isAutoTrainFull();
			bool isOpen   = MapManagerScript.isAutoTrainOpen();
			if (!isLocked && !isFull && isOpen) {
				grow.soundOnClick = sndOkCancel;
				grow.SetValueChangedDelegate(onClickGrowOrQuickStart);
				if (!gc.m_grow_center_used && !isLocked) {
					GameObject GrowCenterObj = MapUnitFukidashiScript.createGrowCenter();
					if (null != GrowCenterObj) {
						GrowCenterObj.transform.parent = instance.transform;
						GrowCenterObj.transform.localPosition = new Vector3(-200.0f,70.0f,-0.8f);
					}
				}
			} else {
				ObjectUtil.enableButton(false, grow);
				grow.transform.FindChild("text_title1").gameObject.GetComponent<SpriteText>().color.a = 0;
			}
			Transform add_position = grow.transform.FindChild("text_used");
			add_position.gameObject.SetActive(isFull);
			Transform lock_position = grow.transform.FindChild("text_ready");
			lock_position.gameObject.SetActive(isLocked);
			UIButton helpButton = getChildButton(grow);
			if (null != helpButton) {
				helpButton.soundOnClick = sndOkCancel;
				helpButton.data = CommonDialog.ID.HelpAutoTrain;
				helpButton.SetValueChangedDelegate(onClickHelp);
			}
			// クイック成長
			UIButton speed = instance.transform.FindChild(NameButtonSpeedTrain).GetComponent<UIButton>();
			bool isLockedSpeedTrain = MapManagerScript.isSpeedTrainLocked();
			bool isOpenSpeedTrain   = MapManagerScript.isSpeedTrainOpen();
			if (!isLockedSpeedTrain && isOpenSpeedTrain) {
				speed.soundOnClick = sndOkCancel;
				speed.SetValueChangedDelegate(onClickGrowOrQuickStart);
			} else {
				ObjectUtil.enableButton(false, speed);
				speed.transform.FindChild("text_title2").gameObject.GetComponent<SpriteText>().color.a = 0;
			}
			Transform lock_position_speed = speed.transform.FindChild("text_locked");
			lock_position_speed.gameObject.SetActive(isLockedSpeedTrain);
			lock_position = speed.transform.FindChild("text_ready");
			lock_position.gameObject.SetActive(!isOpenSpeedTrain);
			
			helpButton = getChildButton(speed);
			if (null != helpButton) {
				helpButton.soundOnClick = sndOkCancel;
				helpButton.data = CommonDialog.ID.HelpSpeedTrain;
				helpButton.SetValueChangedDelegate(onClickHelp);
			}
			ObjectUtil.PlayOneShot(sndOkCancel);
			
			return instance;
		}
	}

	private bool InvokeGrowOrQuickStartDlg()
	{
		GameContext gc = GameContext.instance;
		if (null == gc.CurrentHorse) {
			return false;
		}
		
		if (mMapManagerScript.isTraining() || null != dialog_) {
			return false;	//	トレーニング時ドロップしない
		}

		dialog_ = createAutoTrainDialog(mMapManagerScript.autoTrainPanelPrefab_,
			OnClickDialog,
			OnClickGrowOrQuickStart,
			onClickHelp);
		return (null != dialog_);
	}

	private void onClickHelp(IUIObject obj)
	{
		if (obj.Data != null) {
			MainMenuCamera.LockCamera(true);
			CommonDialog.ID id = (CommonDialog.ID)obj.Data;
			CommonDialog.CommonDialogDB commonDialogDB = GameContext.instance.mCommonDialogDB;
			commonDialogDB.createDialog( id, OnClickDialog, true, -22.0f);
		}
	}

	private void OnClickGrowOrQuickStart(IUIObject	obj)
	{
		if (obj.name == NameButtonAutoTrain) {
			InvokeGrowStartDlg();
			ObjectUtil.destroyGameObject(ref dialog_);
		} else if (obj.name == NameButtonSpeedTrain) {
			InvokeSpeedGrowStartDlg();
			ObjectUtil.destroyGameObject(ref dialog_);
		} else {
			ObjectUtil.destroyGameObject(ref dialog_);
		}
	}
	

	private bool InvokeGrowStartDlg()
	{
		m_st_mode.Set(MODE.MODE_AUTOTRAIN);
		mMapManagerScript.CloseTapPanel();	// 透明なパネルをなくす
		mMapManagerScript.playHorseCall();
		return true;
	}
	
	private bool InvokeSpeedGrowStartDlg()
	{
		m_st_mode.Set(MODE.MODE_SPEEDTRAIN);
		mMapManagerScript.CloseTapPanel();	// 透明なパネルをなくす
		mMapManagerScript.playHorseCall();
		return true;
	}

	private void OnClickDialog(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0) {
			MainMenuCamera.LockCamera(false);
			Destroy(dialog);
		}
	}

	private	bool	InvokeCommunicationStartDlg()
	{
		m_st_mode.Set(MODE.MODE_COMMUNICATION);
		return true;
	}

	private	bool	InvokeDataCenterStartDlg()
	{
		GameContext.instance.ChangeScene(GameContext.Scene.DataCenter);
		return true;
	}

	private	bool	InvokeTutorialStartDlg()
	{
		mMapManagerScript.playHorseCall();
		GameContext.instance.ChangeScene(GameContext.Scene.TutorialRoom);
		return true;
	}
	
	private	bool	InvokeGotoRaceDlg()
	{
		m_st_mode.Set(MODE.MODE_BUS);
		return true;
	}
	
	private	bool	InvokeGotoAutoRaceDlg()
	{
		m_st_mode.Set(MODE.MODE_AUTORACE);
		return true;
	}

	private	bool	InvokeGotoParkingDlg()
	{
		m_st_mode.Set(MODE.MODE_PARKING);
		return true;
	}

	private bool	InvokeFeedingStartDlg()
	{
		m_st_mode.Set(MODE.MODE_STABLE);
		return true;
	}
	
	private	bool	InvokeGotoDataMatchDlg()
	{
		m_st_mode.Set(MODE.MODE_DATAMATCH);
		return true;
	}

#endregion
	
	//	下の本店で設定
	public	void	setTapAction( UNIT_ACTION_TYPE action, UNIT_ACTION_TYPE buttonID )
	{
		if (buttonID == UNIT_ACTION_TYPE.BUTTON_L) {
			playSE(AudioDB.Category.System, (int)AudioDB.System.ok);
			m_st_mode.Set(MODE.MODE_KWSK);
		} else if(buttonID == UNIT_ACTION_TYPE.BUTTON_R)
		{
			playSE(AudioDB.Category.System, (int)AudioDB.System.ok);
			switch( action ){
				case UNIT_ACTION_TYPE.UAT_GRADEUP:
					if( canLevelUp() ) {
						m_st_mode.Set(MODE.MODE_GRADEUP_SELECT);
					} else {
						m_st_mode.Set(MODE.MODE_MAX_GRADE);							
					}
				break;
				
				case UNIT_ACTION_TYPE.UAT_WORSHIP:
					m_st_mode.Set(MODE.MODE_WORSHIP);
				break;
				
				case UNIT_ACTION_TYPE.UAT_FARM:				// スタッフ
					m_st_mode.Set(MODE.MODE_FARM);
				break;
				
				case UNIT_ACTION_TYPE.UAT_DATACENTER:		// 調教師会館
					m_st_mode.Set(MODE.MODE_DATACENTER);
				break;
				
				case UNIT_ACTION_TYPE.UAT_SHOP:
					m_st_mode.Set(MODE.MODE_SHOP);
				break;
				
				case UNIT_ACTION_TYPE.UAT_BUS:				// 本場
					m_st_mode.Set(MODE.MODE_BUS);
				break;
				case UNIT_ACTION_TYPE.UAT_PARKING:			// パーキング
					m_st_mode.Set(MODE.MODE_PARKING);
				break;
				case UNIT_ACTION_TYPE.UAT_MEMORIAL_CENTER:	// 殿堂
					m_st_mode.Set(MODE.MODE_MEMORIAL_CENTER);
				break;

				case UNIT_ACTION_TYPE.UAT_FOREST:
					m_st_mode.Set(MODE.MODE_FOREST);
				break;

				case UNIT_ACTION_TYPE.UAT_COMMUNICATION:
					m_st_mode.Set(MODE.MODE_COMMUNICATION);
				break;
				case UNIT_ACTION_TYPE.UAT_TRAINING_CENTER:
					m_st_mode.Set(MODE.MODE_TRAINING_CENTER);
				break;
					
				case UNIT_ACTION_TYPE.UAT_RACE_LINEUP:
					m_st_mode.Set(MODE.MODE_RACELINEUP);
				break;

				case UNIT_ACTION_TYPE.UAT_VSCUP:
					WebView.openWebView(GameContext.createVsCupURL(), false, false, null, null);
				break;

				case UNIT_ACTION_TYPE.UAT_AROUSAL:
					GameContext.instance.ChangeScene(GameContext.Scene.MixHorseSelect);
				break;
			}
		}
		lookUnit();
	}

	public	void	cancelGradeUp()
	{
		if( mFacilityData.mLevel > 1 ){
			mFacilityData.mLevel--;
		}
		refreshBuildLevel();
	}
	
	public	bool	canLevelUp()
	{
		bool	result = false;
		if( mBuildLevelMach.Length>mFacilityData.mLevel ){
			result = true;
		}
		return result;
	}
	
	//	アクションシーン終了
	public	void	scriptEnd()
	{
		m_st_mode.Set(MODE.MODE_WAIT);
		isPanelActive(false);
		mIsDroped = false;
	}
    

//	施設機能	開始
	//	グレードアップなので選択(施設共通)
	public	void	MODE_GRADEUP_SELECT_Init()
	{
		mMapManagerScript.allMask(true);
		GameContext gc = GameContext.instance;
		CommonDialog.CommonDialogDB commonDialogDB = gc.mCommonDialogDB;

		int level = Mathf.Clamp(mFacilityData.mLevel + 1, 0, mBuildLevelMach.Length);

		//	DPが足りるかどうか
		int needDP = DOCMParam.getLevelUpNeedDP(level);
		
		commonDialogDB.setParam(mFacilityData, false);

		_NetTask.OBJECT_TYPE bt = getBuildLevel(level);
		ObjectParam.ObjectInfo objinfo;
		if (!gc.mObjectParam.TryGetObjectInfo(bt, out objinfo)) {
			return;
		}

		Rect	iconPosition;
		float	iconWidth, iconHeight;
		Material iconMaterial;
		Texture2D iconTexture = IconTextureLoader.loadIcon(objinfo, out iconPosition, out iconWidth, out iconHeight, 0u, out iconMaterial);
		commonDialogDB.setTexture(iconTexture, iconPosition, iconWidth, iconHeight, iconMaterial);

		commonDialogDB.setString(CommonDialog.ParamID.ItemName, "DP");
		commonDialogDB.setString(CommonDialog.ParamID.ItemNum , needDP.ToString());

		dialog_ = commonDialogDB.createDialog( CommonDialog.ID.UpgradeFacility, Confirm_OnClick, true, DialogZ );
		if( (int)bt >= 66 && (int)bt <= 101 ){
			SimpleSprite ss = dialog_.GetComponent<CommonDialog>().icon_;
			GameObject doubleObj = GameObject.Instantiate(mMapManagerScript.trainFacilityDoubles2DPrefab_) as GameObject;
			doubleObj.transform.parent = ss.transform;
			
			switch(level){
			case 2:
			case 3:
				doubleObj.GetComponent<SimpleSprite>().SetSize(66f,39.6f);
				if(mFacilityData.mType == 93){
					doubleObj.transform.localPosition = new Vector3(4.3f, 4.9f, -0.2f);
				}else{
					doubleObj.transform.localPosition = new Vector3(15f, -4f ,-0.2f);
				}
				break;
			case 4:
			case 5:
				if(mFacilityData.mType == 84){
					doubleObj.GetComponent<SimpleSprite>().SetSize(55f,33f);
					doubleObj.transform.localPosition = new Vector3(15.6f, -2.1f, -0.2f);
				}else if(mFacilityData.mType == 93){
					doubleObj.GetComponent<SimpleSprite>().SetSize(66f,39.6f);
					doubleObj.transform.localPosition = new Vector3(2.7f, 7.1f, -0.2f);
				}else{
					doubleObj.GetComponent<SimpleSprite>().SetSize(55f,33f);
					doubleObj.transform.localPosition = new Vector3(16.3f, -10.3f, -0.2f);
				}
				break;
			case 6:
			case 7:
			case 8:
				if(mFacilityData.mType == 84){
					doubleObj.GetComponent<SimpleSprite>().SetSize(46f,27.6f);
					doubleObj.transform.localPosition = new Vector3(11.2f, -7.2f, -0.2f);
				}else if(mFacilityData.mType == 93){
					doubleObj.GetComponent<SimpleSprite>().SetSize(64f,38.4f);
					doubleObj.transform.localPosition = new Vector3(-1.34f, 9.24f, -0.2f);
				}else{
					doubleObj.GetComponent<SimpleSprite>().SetSize(48f,28.8f);
					doubleObj.transform.localPosition = new Vector3(5.9f, -7.2f, -0.2f);
				}
				break;
			default:
				if(mFacilityData.mType == 84){
					doubleObj.GetComponent<SimpleSprite>().SetSize(48f,28.8f);
					doubleObj.transform.localPosition = new Vector3(13.66f, -10f, -0.2f);
				}else if(mFacilityData.mType == 93){
					doubleObj.GetComponent<SimpleSprite>().SetSize(64f,38.4f);
					doubleObj.transform.localPosition = new Vector3(3.1f, 3.47f, -0.2f);
				}else{
					doubleObj.GetComponent<SimpleSprite>().SetSize(48f,28.8f);
					doubleObj.transform.localPosition = new Vector3(15.68f, -13.23f, -0.2f);
				}
				break;
			}
		}
	}
	
	public	void	MODE_GRADEUP_SELECT_Proc()
	{
	}
	
	public	void	MODE_GRADEUP_SELECT_Term()
	{
		mMapManagerScript.allMask(false);
	}

	public	void	Confirm_OnClick( GameObject dialog, int buttonNo )
	{
		if (buttonNo >= 0) {
			ObjectUtil.destroyGameObject(ref dialog_);
		}
		if (buttonNo == 1) {
			int level = Mathf.Clamp(mFacilityData.mLevel + 1, 0, mBuildLevelMach.Length);
			uint needDP = (uint)DOCMParam.getLevelUpNeedDP(level);

			uint dp = GameContext.instance.mUserData.mGamePoint.mDP;
			if( dp>=needDP ){
				m_st_mode.Set(MODE.MODE_GRADEUP);
			}else{
				m_st_mode.Set(MODE.MODE_DP_NOT_ENOUGH);
			}

		} else if (buttonNo >= 0) {
			scriptEnd();
		}
	}

	public	void	OnClickNotEnoughDP( GameObject dialog, int buttonNo )
	{
		Destroy(dialog_);
		dialog_ = null;
	}

	public	void	MODE_DP_NOT_ENOUGH_Init()
	{
		dialog_ = CommonDialog.createInstance( CommonDialog.ID.NotEnoughDP, OnClickNotEnoughDP, true, DialogZ );
	}

	public	void	MODE_DP_NOT_ENOUGH_Proc()
	{
		if (null == dialog_) {
			scriptEnd();
		}
	}

	public	void	MODE_DP_NOT_ENOUGH_Term()
	{
	}

	public	void	MODE_MAX_GRADE_Init()
	{
		dialog_ = CommonDialog.createInstance( CommonDialog.ID.UnitGradeUpMax, OnClickNotEnoughDP, true, DialogZ );
	}

	public	void	MODE_MAX_GRADE_Proc()
	{
		if (null == dialog_) {
			scriptEnd();
		}
	}

	public	void	MODE_MAX_GRADE_Term()
	{
	}

	//	グレートアップ
	public	void	MODE_GRADEUP_Init()
	{
		mFacilityData.mLevel++;
		refreshBuildLevel();
		mPanelScript = gameObject.AddComponent<MapUnitGradeUpScript>();
	}
	
	public	void	MODE_GRADEUP_Proc()
	{
		
	}
	
	public	void	MODE_GRADEUP_Term()
	{
		Destroy( mPanelScript );
		mPanelScript = null;
	}

	//	信仰
	public	void	MODE_WORSHIP_Init()
	{
		mPanelScript = gameObject.AddComponent<MapUnitWorshipScript>();
	}
	
	public	void	MODE_WORSHIP_Proc()
	{
		
	}
	
	public	void	MODE_WORSHIP_Term()
	{
		Destroy( mPanelScript );
		mPanelScript = null;
	}

	public	void	MODE_FARM_Init()
	{
		mPanelScript = gameObject.AddComponent<MapUnitFarmScript>();
	}
	
	public	void	MODE_FARM_Proc()
	{
		
	}
	
	public	void	MODE_FARM_Term()
	{
		Destroy( mPanelScript );
		mPanelScript = null;
	}
	//	データセンター
	public	void	MODE_DATACENTER_Init()
	{
		MapUnitCommunicationScript scr = gameObject.AddComponent<MapUnitCommunicationScript>();
		GameContext.Scene Scene = GameContext.Scene.DataCenter;
		scr.chengeScene(Scene, false);
		mPanelScript = scr;
	}
	
	public	void	MODE_DATACENTER_Proc()
	{
		
	}
	
	public	void	MODE_DATACENTER_Term()
	{
		Destroy( mPanelScript );
		mPanelScript = null;
	}
	
	//	ショップ
	public	void	MODE_SHOP_Init()
	{
		GameContext.loadSceneAdditive(GameContext.Scene.Shop);
		scriptEnd();
	}
	
	public	void	MODE_SHOP_Proc()
	{
		
	}
	
	public	void	MODE_SHOP_Term()
	{
	}
	
	//	バス(レース)
	public	void	MODE_BUS_Init()
	{
		MapUnitBusScript scr = gameObject.AddComponent<MapUnitBusScript>();
		scr.scene_ = MapUnitBusScript.Scene.Race;
		mPanelScript = scr;
	}
	
	public	void	MODE_BUS_Proc()
	{
		
	}
	
	public	void	MODE_BUS_Term()
	{
		Destroy( mPanelScript );
		mPanelScript = null;
	}
	//	バス(AutoRace)
	void	MODE_AUTORACE_Init()
	{

		MapUnitBusScript scr = gameObject.AddComponent<MapUnitBusScript>();
		scr.scene_ = MapUnitBusScript.Scene.AutoRace;
		mPanelScript = scr;
	}
	
	public	void	MODE_AUTORACE_Proc()
	{
		
	}
	
	void	MODE_AUTORACE_Term()
	{
		Destroy( mPanelScript );
		mPanelScript = null;
		
	}
	
	//	バス(データ対戦)
	public	void	MODE_DATAMATCH_Proc()
	{
		
	}
	void	MODE_DATAMATCH_Init()
	{
		MapUnitBusScript scr = gameObject.AddComponent<MapUnitBusScript>();
		scr.scene_ = MapUnitBusScript.Scene.DataMatch;
		mPanelScript = scr;
	
	}
	
	void	MODE_DATAMATCH_Term()
	{
		Destroy( mPanelScript );
		mPanelScript = null;
	}
	
	//	パーキング
	public	void	MODE_PARKING_Init()
	{
		mPanelScript = gameObject.AddComponent<MapUnitParkScript>();
	}
	public	void	MODE_PARKING_Proc()
	{
		
	}
	public	void	MODE_PARKING_Term()
	{
		Destroy( mPanelScript );
		mPanelScript = null;
	}
	
	// KWSK
	public	void	MODE_KWSK_Init()
	{
		mPanelScript = gameObject.AddComponent<MapUnitKWSKScript>();
	}
	public	void	MODE_KWSK_Proc()
	{
		
	}
	public	void	MODE_KWSK_Term()
	{
		Destroy( mPanelScript );
		mPanelScript = null;
	}
	
	//	森
	public	void	MODE_FOREST_Init()
	{
		mPanelScript = gameObject.AddComponent<MapUnitForestScript>();
	}
	public	void	MODE_FOREST_Proc()
	{
		
	}
	public	void	MODE_FOREST_Term()
	{
		Destroy( mPanelScript );
		mPanelScript = null;
	}

	//	コミュニケーション
	public	void	MODE_COMMUNICATION_Init()
	{
		MapUnitCommunicationScript scr = gameObject.AddComponent<MapUnitCommunicationScript>();
		GameContext.Scene Scene = GameContext.Scene.Communication;
		scr.chengeScene(Scene, false);
		mPanelScript = scr;
	}
	
	public	void	MODE_COMMUNICATION_Proc()
	{
		
	}
	
	public	void	MODE_COMMUNICATION_Term()
	{
		Destroy( mPanelScript );
		mMapManagerScript.endTraining(3);
		mPanelScript = null;
	}

	// 自動トレーニング
	public	void	MODE_AUTOTRAIN_Init()
	{
		if( false == GameContext.instance.m_grow_center_used ) {
			mMapManagerScript.isDestroyObject(true);
		}
		MapUnitCommunicationScript scr = gameObject.AddComponent<MapUnitCommunicationScript>();
		GameContext.Scene Scene = GameContext.Scene.AutoTrain;
		scr.chengeScene(Scene, false);
		mPanelScript = scr;
	}
		
	public	void	MODE_AUTOTRAIN_Proc()
	{
	}
		
	public	void	MODE_AUTOTRAIN_Term()
	{
		Destroy( mPanelScript );
		mMapManagerScript.endTraining(3);
		mPanelScript = null;
	}

	// クイック成長
	public	void	MODE_SPEEDTRAIN_Init()
	{
		MapUnitCommunicationScript scr = gameObject.AddComponent<MapUnitCommunicationScript>();
		GameContext.Scene Scene = GameContext.Scene.SpeedTrain;
		scr.chengeScene(Scene, false);
		mPanelScript = scr;
	}
	
	public	void	MODE_SPEEDTRAIN_Proc()
	{
		
	}
	
	public	void	MODE_SPEEDTRAIN_Term()
	{
		MODE_AUTOTRAIN_Term();	// 終了処理は同じ
	}

	//	餌やり
	public	void	MODE_STABLE_Init()
	{
		MapUnitCommunicationScript scr = gameObject.AddComponent<MapUnitCommunicationScript>();
		GameContext.Scene Scene = GameContext.Scene.Stable;
		scr.chengeScene(Scene, false);
		mPanelScript = scr;
	}

	public	void	MODE_STABLE_Proc()
	{
	}

	public	void	MODE_STABLE_Term()
	{
		Destroy( mPanelScript );
		mPanelScript = null;
	}
	
	//	トレーニングセンター
	public	void	MODE_TRAINING_CENTER_Init()
	{
		MapUnitCommunicationScript scr = gameObject.AddComponent<MapUnitCommunicationScript>();
		GameContext.Scene Scene = GameContext.Scene.TutorialRoom;
		scr.chengeScene(Scene, false);
		mPanelScript = scr;
	}
	
	public	void	MODE_TRAINING_CENTER_Proc()
	{
		
	}
	
	public	void	MODE_TRAINING_CENTER_Term()
	{
		Destroy( mPanelScript );
		mPanelScript = null;
	}
	
	//	記憶センター(殿堂)
	public	void	MODE_MEMORIAL_CENTER_Init()
	{
		MapUnitCommunicationScript scr = gameObject.AddComponent<MapUnitCommunicationScript>();
		GameContext.Scene Scene = GameContext.Scene.Ranking;
		scr.chengeScene(Scene, false);
		mPanelScript = scr;
	}
	
	public	void	MODE_MEMORIAL_CENTER_Proc()
	{
		
	}
	
	public	void	MODE_MEMORIAL_CENTER_Term()
	{
		Destroy( mPanelScript );
		mPanelScript = null;
	}

	//	レースラインナップ
	void	MODE_RACELINEUP_Init()
	{
		if (mFacilityData.mType == (int)_NetTask.OBJECT_TYPE.SCHOOL_OF_STILLATWHITE
		    || mFacilityData.mType == (int)_NetTask.OBJECT_TYPE.AUTO_RACE_COURSE) {
			GameContext.openRaceLineupWeb();
		} else if (mFacilityData.mType == (int)_NetTask.OBJECT_TYPE.VS_CUP_RACE_COURSE) {
			GameContext.openVSRaceLineupWeb();
		} else {
			GameContext.openNetRaceProgramWeb();
		}
		scriptEnd();
	}
	
	//	混淆交配
	void	MODE_MIXHORSESELECT_Init()
	{
		MapUnitCommunicationScript scr = gameObject.AddComponent<MapUnitCommunicationScript>();
		GameContext.Scene Scene = GameContext.Scene.MixHorseSelect;
		scr.chengeScene(Scene, false);
	}

	void	MODE_MIXHORSE_Init()
	{
		MapUnitCommunicationScript scr = gameObject.AddComponent<MapUnitCommunicationScript>();
		GameContext.Scene Scene = GameContext.Scene.MixHorse;
		scr.chengeScene(Scene, false);
	}
	
	public	void	MODE_ERR_Init()
	{
	}
	
	public	void	MODE_ERR_Proc()
	{
		m_st_mode.Set(MODE.MODE_WAIT);
	}
	
	public	void	MODE_ERR_Term()
	{
	}
	
	//	ポップアップの設定
	public	void	isPanelActive( bool flag )
	{
		if( flag && mActionPanel!=null ){
			GameObject		prefab = mMapManagerScript.getFriendPanelObject();
            if( mActionPanelObj==null ){
                if( prefab ) {
                    mActionPanelObj = GameObject.Instantiate( prefab ) as GameObject;
                } else {
                    mActionPanelObj = GameObject.Instantiate( mActionPanel ) as GameObject;
                }
                mActionPanelObj.transform.parent = transform;
				mActionPanelObj.GetComponent<UnitTapPanelScript>().init();
            }

		}
		
        if( mActionPanelObj!=null ){
            UnitTapPanelScript	script = mActionPanelObj.GetComponent<UnitTapPanelScript>();
            if( flag ){
				playSE(AudioDB.Category.System, (int)AudioDB.System.ok);
				
				lookUnit();
            }
            script.isPanelActive( flag );
            if( flag==false ){
                Destroy( mActionPanelObj );
                mActionPanelObj = null;
            }
        }
	}

	public void	lookUnit()
	{
		Vector3 pos = getCenterPosition();
		
		if( mCameraScript==null ){
			mCameraScript = GameObject.Find("MainCameraPrefab").GetComponent<MainMenuCamera>();
		}
		mCameraScript.setTranslateAnimation( pos.x, pos.z, 0.25f);
	}
		
	public	void	addExtPrefab(GameObject obj)
	{
	}
	
	public	void	removeExtPrefab()
	{
	}
	
	public void setMaterial( MaterialState mat )
	{
		if (mat == prevMaterialState_) {
			return;
		}
		prevMaterialState_ = mat;

		switch (mat) {
		case MaterialState.Normal:
			mButton.SetMaterial(m_normalMaterial);
			
			// ダブルマークを元の色に戻す
			if (null != m_doubleMarkMaterial) {
				m_doubleMarkMaterial.color = Color.white;
			}
			return;
			
		case MaterialState.Gray:
		{
			// ダブルマークをグレーにする
			if (null != m_doubleMarkMaterial) {
				m_doubleMarkMaterial.color = NotCanDropColor;
			}
		}
			break;
		}
		
		if (null == m_coloredMaterial) {
			m_coloredMaterial = Instantiate(mMapManagerScript.facilityMaterial_) as Material;
			m_coloredMaterial.mainTexture = mButton.GetComponent<Renderer>().materials[0].mainTexture;
			m_coloredMaterial.SetTexture("_A", mButton.GetComponent<Renderer>().materials[0].GetTexture("_Alpha"));
		}
		m_coloredMaterial.color = Colors[(int)mat];
		mButton.SetMaterial(m_coloredMaterial);
	}

	//	座標
	public	void	setIndex( int x, int z )
	{
		X_index = x;
		Z_index = z;
	
		refreshIndex();
	}
	
	Vector3	mPos = Vector3.zero;
	public	void	refreshIndex()
	{
		//	座標計算
		float	height = mMapManagerScript.getHeight(this);
		setHeight( height );
	}
	
	public	void	setHeight( float h )
	{
		//	座標計算
		Matrix4x4	mtx = new Matrix4x4();
		Vector3	point = new Vector3( X_index, h, Z_index );
		mtx = MapManagerScript.mMatrix;
		mPos = mtx.MultiplyPoint( point );
		
		transform.position = new Vector3( mPos.x, mPos.y+mSelectingTgtPos, mPos.z );
	}
	
	public Vector3 getTopPosition()
	{
		Matrix4x4	mtx = new Matrix4x4();
		Vector3	point = new Vector3( mFacilityData.mPosX-mPanelSize.x, 0, mFacilityData.mPosY+mPanelSize.y );
		mtx = MapManagerScript.mMatrix;
		
		return mtx.MultiplyPoint( point );
	}
	
	public Vector3 getCenterPosition()
	{
		Vector3	pos = getTopPosition();

		Vector3	center = transform.position;
		
		pos = (pos+center)/2.0f;
		return pos;
	}
	
	private void	playSE( AudioDB.Category category, int id )
	{
		GameContext.instance.mAudioDB.get(category, id).Play();
	}

	public _NetTask.OBJECT_TYPE getBuildLevel( int lv )
	{
		int	num = (int)mType;
		
		switch( mBuildLevelMach[lv-1] ){

			case MapManagerScript.BuildLevelType._Grade01:
			default:
			break;

			case MapManagerScript.BuildLevelType._Grade02:
			num += 1;
			break;

			case MapManagerScript.BuildLevelType._Grade03:
			num += 2;
			break;

			case MapManagerScript.BuildLevelType._Grade04:
			num += 3;
			break;	

			case MapManagerScript.BuildLevelType._Grade05:
			num += 4;
			break;		
		}
		return (_NetTask.OBJECT_TYPE)num;
	}

	//	テキスト出す・消す
	public	void	isTextDisp( bool isDisp )
	{
		if( textObj!=null ){
			Vector3 pos = getCenterPosition();
			pos.z += -2.0f;
			pos.y = 20.0f;
			textObj.transform.position = pos;
			textObj.SetActive(isDisp);
		}
	}
	
	//	拡張用Objectの表示
	public void	activeAddExObject( bool isActive )
	{
		if( mAddExObject ){
			MapUnitFukidashiScript	fuki = gameObject.GetComponent<MapUnitFukidashiScript>();
			if( fuki ){
				fuki.isDisp(isActive);
			}
		}
	}
	
	public	void	addFukidashiComponent()
	{
		MapUnitFukidashiScript	fuki = gameObject.GetComponent<MapUnitFukidashiScript>();
		if( fuki == null ){
			fuki = gameObject.AddComponent<MapUnitFukidashiScript>();
		}
		mAddExObject = fuki.setFukidashi();
	}

	public	void	addGrowCenterInfoComponent()
	{
		MapUnitFukidashiScript	fuki = gameObject.GetComponent<MapUnitFukidashiScript>();
		if( fuki == null ){
			fuki = gameObject.AddComponent<MapUnitFukidashiScript>();
		}
		mAddExObject = fuki.setGrowCenter();
	}
	
	public	void	isExActive( bool flag )
	{
		if( ( mAddExObject )&&( isExActiveOld!=flag ) ){
			mAddExObject.SetActive(flag);
			isExActiveOld = flag;
		}
	}
}
