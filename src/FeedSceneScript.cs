/*
 * Drives the feeding scene as a set of PlayMaker actions. Each state has _Enter, _Update and _Exit
 * methods, and the FSM moves on when send is called with an event label. The flow fetches the
 * horse's training result, picks an intro, lets the player choose a feed in FeedMenu, sends the
 * feed request, branches on the returned taste, animates the reliance hearts, shows the EXP
 * result, syncs the results into the user data and returns to Main. mTask is the one network task
 * shared by the fetch and send states; each _Exit and OnDestroy ends it. Update shows the FSM's
 * Message text when it changes and eases the camera's field of view.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using _NetTask;

public class FeedSceneScript : PlayMakerCustom.ActionBase
{
	/// <summary>
	/// Static flag: Start clears it and EndOk_Update sets it, so other scripts can see whether the
	/// scene reached its end.
	/// </summary>
	public static bool FeedSceneEndOk = false;

	public FeedMenu feedMenu_;

    public int mScriptIndex;
    public PlayMakerFSM m_fsm;


	/// <summary>
	/// Object type of the chosen feed, 0 when no food was chosen; it is sent as a ushort.
	/// </summary>
	uint m_FeedID;

    /// <summary>
    /// A taste value becomes the FSM label "TASTE_n". TASTE_RCV_SERVER in m_dafaultTaste means the
    /// server's taste is used.
    /// </summary>
    public enum TASTE {
		TASTE_REJECT		= 0,
		TASTE_BADTASTE1		= 1,
		TASTE_BADTASTE2		= 2,
		TASTE_NORMAL		= 3,
		TASTE_GOOD			= 4,
		TASTE_DELICIOUS1	= 5,
		TASTE_DELICIOUS2	= 6,
		TASTE_TOTAL			= 7,
		TASTE_RCV_SERVER	= 8,
	}

	/// <summary>
	/// TR_RELEASE (-1) in m_Debug_Scn means no override; a value of 0 or more picks the intro label
	/// directly.
	/// </summary>
	public enum TR_RESULT {
		TR_RELEASE			=-1,
		TR_PERFECT			= 0,
		TR_SUCCESS			= 1,
		TR_GOOD				= 2,
		TR_TOTAL			= 3,
	}

	_NetTask.TaskBase mTask = null;
	uint m_taste;

	public GameObject bgmPrefab_;
	AudioFadeEffect bgm_;
	
	public TR_RESULT m_Debug_Scn = TR_RESULT.TR_RELEASE;
	public TASTE m_dafaultTaste = TASTE.TASTE_RCV_SERVER;


	/// <summary>
	/// Static training result stored by GetHorseParam_Update and read by IntroBranch.
	/// </summary>
	public static DOCMParam.TRAINING_RESULT mTrainingResult;

	bool mIsSelect;
	uint		prevExp_;
	uint		nextExp_;

	HorseData mHorseData;



	int		mAddReliance;

	public GameObject		resultHeartMakeObj;

	FeedReqPacket mRequest;
	FeedRepPacket mResult;



	#region MonoBehaviour members

    private void Awake() {
        GameContext.unloadAssets();

		if(mHorseData==null){
			loadHorseData();
		}
    }

    /// <summary>
    /// Falls back to a new HorseData when the context has no current horse.
    /// </summary>
    private void loadHorseData() {
        mHorseData = GameContext.instance.mCurrHorseData;

        if (mHorseData == null) {
            mHorseData = new HorseData();
        }
    }

	void OnDestroy()
	{
		if( null != bgm_ ){
			bgm_.stopOverScene();
			bgm_ = null;
		}
		if(mTask != null){
			mTask.Term();
		}
		mTask = null;
	}

	void setHorseColor(){
		int iFur=mHorseData.mFurColor;
		int iFace=mHorseData.mFaceMarking;
		int iHair=mHorseData.mFrontHair;
		// Requires a child named horse_high_Prefab that has a HiHorseTexAcce component.
		HiHorseTexAcce hta = transform.Find("horse_high_Prefab").gameObject.GetComponent<HiHorseTexAcce>();
		hta.setHorseColor(iFur,iFace,iHair);
	}
	
	void Start()
	{
		LogObject.addEnterLog(LogObject.LogPrefKey.LogFeed);
		setHorseColor();

		dialogDB = GameContext.instance.mCommonDialogDB;
		// Gives the dialog database the user and the horse, so getText can fill message text from
		// them.
		dialogDB.setParam(GameContext.instance.mUserData);
		dialogDB.setParam(mHorseData);

		mMsgValue = string.Empty;
		textTable = GameStatic.instance.getTable(GameStatic.TableID.Text);


        LevelLoader.startWipeOut();

		// メニュー初期化
		feedMenu_.set();
		feedMenu_.onClickReturnDelegate_=new FeedMenu.OnClickDelegate(OnClickMenuReturn);
		feedMenu_.onClickNextDelegate_ = null;

		feedMenu_.showOKButton(false);

		camFOV=14.0f;
		camTgtFOV=14.0f;

		FeedSceneEndOk = false;

		// The BGM object is parented to this scene object, and OnDestroy stops it with
		// stopOverScene.
		GameObject work = GameObject.Instantiate(bgmPrefab_) as GameObject;
		work.transform.parent = this.transform;
		bgm_ = work.GetComponent<AudioFadeEffect>();
		bgm_.play();

        GameContext gc = GameContext.instance;
        gc.setMainCamera(null);
	}

	float camFOV=14.0f;
	float camTgtFOV=14.0f;

    TextTable textTable;
    CommonDialog.CommonDialogDB dialogDB;
    string mMsgValue;

	public MainMenuATProgress mainMenuATProgress_;
		
	public bool isDebugLoop;
    //-------------------------------------------------------------------------
	/*!
     *	@brief	更新
     */
    //-------------------------------------------------------------------------
	void Update()
	{
        // Shows the FSM's Message variable, translated through the text table and the dialog
        // database, only when it differs from the last shown value.
        FsmString fss = m_fsm.FsmVariables.GetFsmString("Message");
		if (fss != null) {
            if(!string.IsNullOrEmpty(fss.Value) && fss.Value != mMsgValue) {
                string text = textTable.get(fss.Value);
                text = dialogDB.getText(text);
                feedMenu_.writeLine(text);

                mMsgValue = fss.Value;
            }
        }


		// Each frame closes 10% of the gap; from 14 toward 10 that gives 13.6, then 13.24.
		camFOV+=(camTgtFOV-camFOV)*0.1f;
		Camera.main.fieldOfView=camFOV;
	}



    #endregion

    private _NetTask.SERVER_RESULT _replayCode;


    /// <summary>
    /// Clears the select delegate so later picks are ignored until initFeedSelecter runs again.
    /// Choosing no food sends feed ID 0.
    /// </summary>
    void OnSelectFood(ObjectData food)
    {
		feedMenu_.onSelectDelegate_=null;

		feedMenu_.writeLine("　");

		if(food==null){
			startFeeding((uint)0);
		}
		else{
			startFeeding((uint)food.mObjectType);
		}
    }
	
	public void initFeedSelecter()
	{
        feedMenu_.onSelectDelegate_ = new FeedMenu.OnSelectFeed(OnSelectFood);
        feedMenu_.togglePanel(true);
        feedMenu_.showOKButton(false);
		mIsSelect = false;
	}



	/// <summary>
	/// mIsSelect is polled by Select_Update, which sends "ok".
	/// </summary>
	public void startFeeding(uint FeedID)
	{
		m_FeedID = FeedID;
		mIsSelect = true;
	}
	
	//==================================================================
	
	public void GetHorseParam_Enter() { //送信
		
        // With a user ID of 0 no task is made, and GetHorseParam_Update then sends
        // NETWORKACCESSFINISHED at once.
        if (GameContext.instance.mUserData.mUserID != 0) {
			FetchFeedParamReqPacket request=new FetchFeedParamReqPacket();

			request.mUserID = GameContext.instance.mUserData.mUserID;
			if(mHorseData==null){
				loadHorseData();
			}
			request.mHorseID = mHorseData.mUniqueID;


            mTask = new TaskBase(request);
        }
	}

	public void GetHorseParam_Update() { //受信

		if (mTask == null) {
			send("NETWORKACCESSFINISHED");
			return;
		}

		// Advances the task once per frame; only STAT_DONE is acted on, and any other state keeps
		// the FSM waiting.
		mTask.Proc();
		switch (mTask.GetStat()) {
		case TaskBase.TASK_STAT.STAT_DONE:
			
			FetchFeedParamRepPacket result=(FetchFeedParamRepPacket)mTask.GetResult();

			FeedSceneScript.mTrainingResult = (DOCMParam.TRAINING_RESULT)(byte)result.mTrainingResult;

			//ここで操作可能に

			feedMenu_.initUI();


			send("NETWORKACCESSFINISHED");
			break;
		}
	}

	public void GetHorseParam_Exit() {
		if (mTask != null) {
			mTask.Term();
		}
		mTask = null;
	}

	//==================================================================

	public void Init_Update()
	{
		IntroBranch();
	}


    /// <summary>
    /// Sends "INTRO_n". A debug value of 0 or more is used directly. Otherwise PERFECT gives
    /// INTRO_0, GOOD gives INTRO_1 and any other result gives INTRO_2. It also runs from the OK
    /// button in the welcome state.
    /// </summary>
    void IntroBranch(){
		int introLetter=0;
		string sendlabel="INTRO_"+introLetter;
		if((int)m_Debug_Scn>=0){
			introLetter=(int)m_Debug_Scn;
			sendlabel="INTRO_"+introLetter;
		}
		else{
	        switch (FeedSceneScript.mTrainingResult)
	        {
	            case DOCMParam.TRAINING_RESULT.TRAINING_RESULT_PERFECT:
					sendlabel="INTRO_0";
					break;
	            case DOCMParam.TRAINING_RESULT.TRAINING_RESULT_GOOD:
					sendlabel="INTRO_1";
	                break;
				default:
					sendlabel="INTRO_2";
	                break;
			}
		}
		send(sendlabel);
    }
	
	public void Select_Enter()
	{
		
		initFeedSelecter();
		feedMenu_.writeLine("　");
	}
	
	public void Select_Update()
	{
		if( mIsSelect ){
	        send("ok");
		}
	}
    public bool isSelect()
    {
        return mIsSelect;
    }

    public bool isPannelHidden()
    {
        bool ret=false;
        if (feedMenu_.scrollPanelVisible_ == false)
        {
            ret = true;
        }
        return ret;
    }

    //==================================================================
    public void SendHorseParam_Enter()
    { //送信

        if (GameContext.instance.mUserData.mUserID != 0)
        {
            FeedReqPacket request = new FeedReqPacket();

            request.mUserID = GameContext.instance.mUserData.mUserID;
            // The horse ID comes from feedMenu_.CurrentHorse, not from mHorseData.
            request.mHorseID = feedMenu_.CurrentHorse.mUniqueID;
            request.mFeedID = (ushort)m_FeedID;


            mTask = new TaskBase(request);
        }
		// Hides the return button and stops the progress updates while the request runs.
		feedMenu_.showReturnButton(false);

		if(mainMenuATProgress_){
			mainMenuATProgress_.disableUpdate();
		}
	}

    public void SendHorseParam_Update()
    { //受信

        if (mTask == null)
        {
            // Without a task, mResult still gets a default FeedRepPacket before the FSM moves on,
            // so later states have an object to read.
            mResult=new FeedRepPacket();
            send("NETWORKACCESSFINISHED");
            return;
        }

        mTask.Proc();
        switch (mTask.GetStat())
        {
            case TaskBase.TASK_STAT.STAT_DONE:
                mRequest = (FeedReqPacket)mTask.GetRequest();
                mResult = (FeedRepPacket)mTask.GetResult();

                // On OK the taste is kept for the reaction states. Any other reply code is kept
                // for ERR_Enter and leads to NETWORKACCESSERR.
                if (mResult.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
                {
					m_taste=mResult.mTaste;

					send("NETWORKACCESSFINISHED");
                }
                else
                {
					_replayCode=mResult.mServerResult.reply_code;

					send("NETWORKACCESSERR");
				}

                break;
        }
    }

    public void SendHorseParam_Exit()
    {
		if(mTask != null){
			mTask.Term();
		}
		mTask = null;
	}

    //==================================================================

    public void SelectReaction_Update()
    {
		// A debug m_dafaultTaste replaces the server taste. The target field of view narrows to
		// 10, so Update zooms in gradually.
		if(m_dafaultTaste!=TASTE.TASTE_RCV_SERVER){
			m_taste=(uint)m_dafaultTaste;
		}

		string sendlabel="TASTE_"+m_taste;

		camTgtFOV=10.0f;

        send(sendlabel);
    }

    public void SelectReaction2_Update()
    {
		if(m_dafaultTaste!=TASTE.TASTE_RCV_SERVER){
			m_taste=(uint)m_dafaultTaste;
		}

		string sendlabel="TASTE_"+m_taste;

        send(sendlabel);
    }

    public void End_Update()
    {
		// With isDebugLoop the FSM restarts instead of returning to Main.
		if(isDebugLoop){
			send("RESTART");
		}
		else{
			GameContext.instance.ChangeScene(GameContext.Scene.Main);
		}
    }

    //==================================================================

    public void ERR_Enter()
    {
		MapManagerScript.setErrPanel(_replayCode);
    }

    public void ERR_Update() {
        if (getButton())
        {
            send("TAP_OK");
        }
    }

    public void ERR_Exit()
    {
        termNetworkPanel();
    }

    /// <summary>
    /// Reads MapManagerScript._PanelClick, so TAP_OK is sent only once the error panel is clicked.
    /// </summary>
    private bool getButton() {
		return MapManagerScript._PanelClick;
    }

    private void termNetworkPanel() 
	{
		MapManagerScript.termMssPanel();
    }

    //==================================================================

	public void HeartMake_Enter()
	{
		//設定した胸キュン分動かす
        mAddReliance = mResult.mRelianceAdd;
        if (mAddReliance > 0)
        {
            //バーを増やすアニメーション開始
            ResultHeartScript rhs=resultHeartMakeObj.GetComponent<ResultHeartScript>();
			// Reliance counts in half hearts, so the heart count is rounded up: 5 gives 2, plus 1
			// for the odd half, which is 3 hearts with half set; 4 gives 2 hearts.
			int heartCnt = mAddReliance >> 1;
            bool half = (mAddReliance & 1) != 0 ? true : false;
            if (half == true) {
                ++heartCnt;
            }
			if(1>heartCnt){
				heartCnt=1;
			}
            rhs.StandBy(heartCnt, half);
		}
	}


	public void HeartMake_Update()
	{
		// Sends cancel only when there is no reliance gain; otherwise this state sends nothing
		// itself.
		if (mAddReliance == 0){
			send("cancel");
		}
	}
	
	public void HeartMake_Exit()
	{
		
		// Starts the heart animation only if StandBy was called in HeartMake_Enter.
		if(mAddReliance>0){
			resultHeartMakeObj.GetComponent<ResultHeartScript>().AnimationStart();
		}
		feedMenu_.showOKButton(false);
	}

	public void HeartWait_Update()
	{
		ResultHeartScript rhs=resultHeartMakeObj.GetComponent<ResultHeartScript>();

		// Waits until the heart animation is no longer active, then writes the returned horse
		// reliance into the user data.
		if(rhs.isActive()==false){
            new DataSyncHelper(GameContext.instance.mUserData).UpdateHorseReliance(mResult.mHorseData);
			send("ok");
		}
	}
	
	public void Comment_Taste_Enter()
	{

		feedMenu_.setResultHorseData(mResult.mHorseData);

		UserData user_dat=GameContext.instance.mUserData;

		uint exp=0;
		// A reward counts as EXP only when its object type is 4; its mNum is then added to the
		// current EXP for the result display.
		if(mResult.mObject.mObjectType==4){
			exp=mResult.mObject.mNum;
		}

        prevExp_ = user_dat.mGamePoint.mEXP;
        nextExp_ = user_dat.mGamePoint.mEXP + exp;

		//TASTE_REJECTなら演出を飛ばす
		if(m_taste==(int)TASTE.TASTE_REJECT){
			feedMenu_.showOKButton(false);
			isTasteEnd=true;
		}
		else{
			feedMenu_.startResult(Comment_Taste_Finish,prevExp_,nextExp_);
			feedMenu_.showOKButton(false);
            isTasteEnd = false;
		}
	}

	private bool isTasteEnd=false;

	/// <summary>
	/// Once the result display ends, applies the request and result to UserData, then sends the
	/// "TASTE_n" label again.
	/// </summary>
	private void Comment_Taste_Update(){

		if(isTasteEnd){

			// 結果をUserDataに反映してみる
			UserData user_data = GameContext.instance.mUserData;
			new DataSyncHelper(user_data).Update(mRequest,mResult);
			
			if(m_dafaultTaste!=TASTE.TASTE_RCV_SERVER){
				m_taste=(uint)m_dafaultTaste;
			}
			
			string sendlabel="TASTE_"+m_taste;
			send(sendlabel);
		}
	}

	private void Comment_Taste_Finish(){
		isTasteEnd=true;
	}

	public void EndOk_Update() {
		FeedSceneEndOk = true;
		send("ok");
	}
	

	//==================================================================
	
	public void Comment_ButtonWait_Enter()
	{
		// While this state is active, the OK button sends "ok".
		feedMenu_.onClickNextDelegate_ = new FeedMenu.OnClickDelegate(OnClickMenuNext);
		
		feedMenu_.showOKButton(true);
	}
	
	public void Comment_ButtonWait_Update()
	{		
	}
	
	public void Comment_ButtonWait_Exit()
	{
		feedMenu_.onClickNextDelegate_ = null;
		feedMenu_.showOKButton(false);
	}
	
	public void Comment_Welcome_Enter()
	{
		// Here the OK button runs IntroBranch instead of sending "ok".
		feedMenu_.onClickNextDelegate_ = new FeedMenu.OnClickDelegate(IntroBranch);
		feedMenu_.showOKButton(true);
	}
	
	public void Comment_Welcome_Update()
	{		
	}
	
	public void Comment_Welcome_Exit()
	{
		feedMenu_.onClickNextDelegate_ = null;
		feedMenu_.showOKButton(false);
	}
	//==================================================================

	public void Comment_Finish_Enter()
	{
		string txt="おしまい";

		feedMenu_.writeLine(txt);
		
		feedMenu_.onClickNextDelegate_ = new FeedMenu.OnClickDelegate(OnClickMenuNext);
		feedMenu_.showOKButton(true);

	}
	
	public void Comment_Finish_Update()
	{
		
	}
	
	public void Comment_Finish_Exit()
	{
		feedMenu_.onClickNextDelegate_ = null;
		feedMenu_.showOKButton(false);
	}
	
	private void OnClickMenuNext()
	{
		send("ok");
	}
	
	/// <summary>
	/// The return button leaves for the Main scene without waiting for the FSM.
	/// </summary>
	private void OnClickMenuReturn()
	{
		GameContext.instance.ChangeScene(GameContext.Scene.Main);
	}

}
