/*
 * Runs a timed touch mini-game with a horse, driven by a PlayMaker FSM that calls the
 * State_Enter/_Update/_Exit methods and moves on when they send event names. Start sets up the
 * horse, audio, dialog text and countdown, and Update refreshes the message, clock and gauge every
 * frame. In the reaction states, updateMiniGame counts down, turns stroke power from setGoodAction
 * into hearts (isTotalGood) and reaction events, then ends the loop. SendHorseParam posts the
 * hearts to the server after saving the request to a file whose MD5 is kept in PlayerPrefs, and
 * deletes the file when the task finishes. Later states play the hearts and the XP change, then
 * apply the reply. mTask is shared by both network states and is terminated on state exit and in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using _NetTask;
using HutongGames.PlayMaker;
using System;
using System.Security.Cryptography;
using System.IO;

public class CommSceneScript : PlayMakerCustom.ActionBase
{
	private GameObject m_CommSelectDlg;
	private HorseData mHorseData;

	/// <summary>
	/// Starts at mGameCountBase * 60 (5 gives 300) and falls by _SPEED (1.25) per updateMiniGame
	/// call, so the default game lasts 240 calls.
	/// </summary>
	private float mGameCount		= 0;		//ゲームのカウント
	public int mGameCountBase		= 5;		//ゲームのカウント初期値
	private float _SPEED			= 1.25f;	//止めて欲しいように減り速度を調整
	public GameObject touchGameObj;			//タッチ用オブジェクト

	/// <summary>
	/// Threshold for the countdown tick: each time mGameCount drops below it, audioSE_[0] plays and
	/// the threshold drops. Thresholds run 300, 240, 180, 120, then 100, 80 and so on once
	/// mGameCount is at or below 120.
	/// </summary>
	private float mCountDownSE		= 300;
	public int mScriptIndex;

	public GameObject	CommCamObj;
	public GameObject	CommPanelObj;

	private CommCamTransScript	mCommCamTransScript;

	public CommMenu commMenu_;

	//ゲージ用値
	private float isGoodAction		= 0;
	private float isBadAction		= 0;
	/// <summary>
	/// Hearts earned this game; reset in HowToPlay_Enter and sent to the server doubled.
	/// </summary>
	private int isTotalGood			= 0;
	/// <summary>
	/// Sum of stroke power from setGoodAction; reaching 100 earns a heart and resets it to 0,
	/// discarding any excess.
	/// </summary>
	private float isGoodActionTgt	= 0;
	/// <summary>
	/// One flag per stroke id, set by setGoodAction; three or more set at once trigger a cool
	/// reaction, and badReset clears them all.
	/// </summary>
	public bool[] mGoodActionID;

	/// <summary>
	/// Side of the last good stroke; it picks the front or back variant of the reaction animation.
	/// </summary>
	private bool mIsFront;

	//エラー表示用
	private SERVER_RESULT _replayCode;
	private bool mIsSendErr;

	public GameObject mCountClockObj;		//カウントの時計オブジェクト

	private CommWatchScript mCommWatchScript;
	private CommCamScript	mCommCamScript;
	
	public GameObject mXpUpObj;						//経験値増減表示
	public GameObject resultHeartMakeObj;
	public AudioSource		audio_;

	public AudioSource[]	audioSE_;
	public GameObject bgmPrefab_;

	public PlayMakerFSM		m_fsm;

	private TaskBase mTask;
	
	public GameObject		mWinObj;
	/// <summary>
	/// EXP before and after the server reply; when they are equal, Comment_ItemGet skips the XP
	/// effect.
	/// </summary>
	private uint pXp;
	private uint nXp;
	private _NetTask.HorseCommunicationReqPacket mRequest;
	private _NetTask.HorseCommunicationRepPacket mResult;
	
	private string mMsgValue;
	private TextTable textTable;
	private CommonDialog.CommonDialogDB dialogDB;

	private AudioFadeEffect bgm_ = null;

	/// <summary>
	/// Countdown of 100 updateMiniGame calls after each heart; a heart earned while it is still
	/// running is passed to heartGet with 1 instead of 0.
	/// </summary>
	private int mHartMakeCount = 0;
	
	public GameObject[] kirakiraObj;
	
	//コミュニケーション中のフラグ
	public enum COME_ACT
	{
		CA_RELEASE		= -1,
		CA_MAX			= 0,
		CA_HIGH			= 1,
		CA_MIDDLE		= 2,
		CA_LOW			= 3,
		CA_TOTAL		= 4,
	}

	public COME_ACT	m_Debug_Scn				= COME_ACT.CA_RELEASE;

	/// <summary>
	/// Indexed by camera id 0 to 3 and filled through setUsingCamID.
	/// </summary>
	private bool[]	mUingCamID				= new bool[4] 
											{false, false, false, false};
	public int		RELIANCE;				//glflag用
	private bool	isReaction				= false;

	public int mReactionCount				= 60;
	public bool isDebugLoop;

	private GamePoint mGamePoint = new GamePoint();
	private void Awake()
	{
		// The touch object and panel stay hidden until the FSM states enable them. The server-time
		// reload block set here is cleared again in OnDestroy.
		GameContext.unloadAssets();
		
		touchGameObj.SetActive(false);
		CommPanelObj.SetActive(false);
		mCommCamTransScript = CommPanelObj.GetComponent<CommCamTransScript>();
		mCommCamScript		= CommCamObj.GetComponent<CommCamScript>();
		GameContext.instance.m_block_reload_server_time = true;
	}
	
	private void setHorseColor()
	{
		int ichi = mHorseData.mFurColor;
		int man = mHorseData.mFaceMarking;
		int tate = mHorseData.mFrontHair;
		// Needs a child named horse_high_Prefab carrying HiHorseTexAcce; Find returns null
		// otherwise and the call throws.
		HiHorseTexAcce data = transform.Find("horse_high_Prefab").gameObject.GetComponent<HiHorseTexAcce>();
		data.setHorseColor(ichi, man, tate);
	}

	// Use this for initialization
	IEnumerator Start()
	{
		LogObject.addEnterLog(LogObject.LogPrefKey.LogComm);

		LevelLoader.startWipeOut();

		// Start's code before its first yield runs before the first Update, which reads
		// mCommWatchScript, so initCount must stay above the yield.
		initCount();

		mHorseData = GameContext.instance.mCurrHorseData;
		// Falls back to a blank HorseData so later reads of mHorseData never hit null.
		if(mHorseData == null) {
			mHorseData = new HorseData();
		}
		setHorseColor();

		audio_.loop = true;
		audio_.Stop();

		AudioSource[] audioSources = GetComponents<AudioSource>();
		if(audioSources != null) {
			// Replaces the two sound-effect slots with the fourth and fifth AudioSource on this
			// object, so at least five must be attached.
			audioSE_[0] = audioSources[3];
			audioSE_[1] = audioSources[4];
		}
		
		dialogDB = GameContext.instance.mCommonDialogDB;
		dialogDB.setParam(GameContext.instance.mUserData);
		dialogDB.setParam(mHorseData);

		mMsgValue = string.Empty;
		
		textTable = GameStatic.instance.getTable(GameStatic.TableID.Text);

		mGamePoint = new _NetTask.GamePoint();

		if(mHorseData != null) {
			commMenu_.set(mHorseData);
		}

		commMenu_.onClickReturnDelegate_ = OnClickMenuReturn;
		commMenu_.writeLine("　");

		GameObject bgmObj = Instantiate(bgmPrefab_) as GameObject;
		if(bgmObj != null) {
			bgmObj.transform.parent = transform;
			bgm_ = bgmObj.GetComponent<AudioFadeEffect>();
			if(bgm_ != null) {
				bgm_.play();
			}
		}
		// Waits one frame before resetting the main camera and toggling the GUI camera off and on.
		yield return 0;
		
		GameContext context = GameContext.instance;

		//メインカメラを設定
		context.setMainCamera(null);
		
		//一元カメラを作り直す
		context.mGUICamera.gameObject.SetActive(false);
		context.mGUICamera.gameObject.SetActive(true);
	}

	private void OnDestroy()
	{
		// Stops the music and ends any network task still running if the scene is torn down
		// mid-state.
		if(bgm_ != null) {
			bgm_.stopOverScene();
		}

		GameContext.instance.m_block_reload_server_time = false;
		if(mTask != null) {
			mTask.Term();
			mTask = null;
		}
	}
	
	void Update()
	{
		// The FSM's Message variable holds a text key. It is looked up only when it changes, and
		// mMsgValue remembers the last key so the line is not rewritten every frame.
		FsmString msg = m_fsm.FsmVariables.GetFsmString("Message");
		if(msg != null && !string.IsNullOrEmpty(msg.Value) && msg.Value != mMsgValue) {
			string text = textTable.get(msg.Value);
			setComment(text);
			mMsgValue = msg.Value;
		}

		// Clock and gauge refresh every frame whatever state is active.
		updateCounter();
		updateValueGaude();
	}

	//----------------------------------------------------


	public void Comment_Call_Enter()
	{
		// Each Comment state wires the OK button to OnClickMenuNext, which sends ok, and its Exit
		// unhooks it so a later click cannot advance a different state.
		commMenu_.onClickNextDelegate_ = OnClickMenuNext;
		commMenu_.showOKButton(true);
	}
	
	public void Comment_Call_Exit()
	{
		commMenu_.onClickNextDelegate_ = null;
		commMenu_.showOKButton(false);
	}

	public void Comment_Call2_Enter()
	{
		commMenu_.onClickNextDelegate_ = OnClickMenuNext;
		commMenu_.showOKButton(true);
	}
	
	public void Comment_Call2_Exit()
	{
		commMenu_.onClickNextDelegate_ = null;
		commMenu_.showOKButton(false);
	}

	public void Comment_Call3_Enter()
	{
		commMenu_.onClickNextDelegate_ = OnClickMenuNext;
		commMenu_.showOKButton(true);
	}
	
	public void Comment_Call3_Exit()
	{
		commMenu_.onClickNextDelegate_ = null;
		commMenu_.showOKButton(false);
	}

	public void CommLookAround_Enter()
	{ 
		if( mWinObj != null )
		mWinObj.GetComponent<UIStateToggleBtn>().SetToggleState("Over");
	}
	
	public void CommLookAround_Exit()
	{
	}

	public void CommLookAround2_Enter()
	{ 
		if( mWinObj != null )
		mWinObj.GetComponent<UIStateToggleBtn>().SetToggleState("Over");
	}
	
	public void CommLookAround2_Exit()
	{
	}


	public void CommLookAround3_Enter()
	{ 
		if( mWinObj != null )
		mWinObj.GetComponent<UIStateToggleBtn>().SetToggleState("Over");
	}
	
	public void CommLookAround3_Exit()
	{
	}


	public void RandomMotion_Update()
	{
		// Random.value is in [0, 1), giving WAIT_0 30%, WAIT_1 45% and WAIT_2 25% of the time.
		float	rnd	= UnityEngine.Random.value;
		
		if(rnd	<0.3f)
		{
			send("COMM_WAIT_0");
		}
		else if(rnd <0.75f)
		{
			send("COMM_WAIT_1");
		}
		else
		{
			send("COMM_WAIT_2");
		}
	}

	public void RandomMotion_Exit()
	{
	}
	
	public void Select_Update()
	{
		string	anm	= "COMM_WAIT_0";
		// Maps reliance to a branch event, for example 8 gives COMM_WAIT_3 and 11 gives
		// COMM_WAIT_2; 16 and any value outside 0 to 16 give COMM_WAIT_0.
		switch(mHorseData.mReliance)
		{
			case 16:
			default:
			{
				anm = "COMM_WAIT_0";
				break;
			}
			case 15:
			case 14:
			case 13:
			{
				anm = "COMM_WAIT_1";
				break;
			}
			case 12:
			case 11:
			case 10:
			{
				anm = "COMM_WAIT_2";
				break;
			}
			case 9:
			case 8:
			case 7:
			{
				anm = "COMM_WAIT_3";
				break;
			}
			case 6:
			case 5:
			{
				anm = "COMM_WAIT_4";
				break;
			}
			case 4:
			case 3:
			{
				anm = "COMM_WAIT_5";
				break;
			}
			case 2:
			case 1:
			case 0:
			{
				anm = "COMM_WAIT_6";
				break;
			}
		}
		send(anm);
	}

	public void Select2_Update()
	{
		string	anm	= "COMM_WAIT_0";
		// Coarser four-way version of Select_Update's mapping; for example reliance 6 gives
		// COMM_WAIT_2.
		switch(mHorseData.mReliance)
		{
			case 16:
			case 15:
			case 14:
			default:
			{
				anm = "COMM_WAIT_0";
				break;
			}
			case 13:
			case 12:
			case 11:
			case 10:
			{
				anm = "COMM_WAIT_1";
				break;
			}
			case 9:
			case 8:
			case 7:
			case 6:
			case 5:
			{
				anm = "COMM_WAIT_2";
				break;
			}
			case 4:
			case 3:
			case 2:
			case 1:
			case 0:
			{
				anm = "COMM_WAIT_3";
				break;
			}
		}
		send(anm);
	}

	public void Comment_Welcome_Enter()
	{
		commMenu_.onClickNextDelegate_ = OnClickMenuNext;
		commMenu_.showOKButton(true);
	}
	
	public void Comment_Welcome_Exit()
	{
		commMenu_.onClickNextDelegate_ = null;
		commMenu_.onClickReturnDelegate_ = null;
		commMenu_.showOKButton(false);
		commMenu_.showReturnButton(false);
	}
	//展開　リアクション開始
	public void ReactionStart_Enter()
	{
		CommPanelObj.SetActive(true);
		// The panel opens with clock and gauge hidden; HowToPlay_Exit shows them once the game
		// starts.
		mCommCamTransScript.isWatchAndGaugeDisp(false);

		string	txt	= "";
		setComment(txt);
	}

	public void setUsingCamID(int id, bool flag)
	{
		// id must be 0 to 3 or the array index throws.
		mUingCamID[id] = flag;
	}

	public void GetHorseParam_Enter()
	{
		mCommCamTransScript.disableATUpdate();

		// With user id 0 no task is created, so the Update step finds mTask null and sends
		// NETWORKACCESSFINISHED at once.
		if (GameContext.instance.mUserData.mUserID != 0) {
			_NetTask.FetchCommunicationParamReqPacket req = new _NetTask.FetchCommunicationParamReqPacket ();
			req.mUserID = GameContext.instance.mUserData.mUserID;
			req.mHorseID = mHorseData.mUniqueID;
			mTask = new _NetTask.TaskBase (req);
		}
	}
	
	public void GetHorseParam_Update()
	{
		if (mTask == null) {
			send ("NETWORKACCESSFINISHED");
			return;

		} else {
			// The task is advanced once per frame, and its result is read only after it reports
			// FINISHED.
			mTask.Proc ();

			_NetTask.TaskBase.TASK_STAT stat = mTask.GetStat ();
			if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE) {
				_NetTask.FetchCommunicationParamRepPacket rep = (_NetTask.FetchCommunicationParamRepPacket)mTask.GetResult ();
				// SUCCESS syncs the reply into user data, NOT_ENOUGH has its own event, and any
				// other code is kept in _replayCode for ERR_Enter to display.
				switch (rep.mServerResult.reply_code) 
				{
					case SERVER_RESULT.SERVER_RESULT_OK: 
					{
						_NetTask.FetchCommunicationParamReqPacket req = (_NetTask.FetchCommunicationParamReqPacket)mTask.GetRequest ();
						_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper (GameContext.instance.mUserData);
						helper.Update (req, rep);

						send ("NETWORKACCESSFINISHED");
						break;
					}
					case SERVER_RESULT.SERVER_RESULT_NG_AP_NOT_ENOUGH:
					{
						send ("NOT_ENOUGH");
						break;
					}
					default: 
					{
						_replayCode = rep.mServerResult.reply_code;
						send ("NETWORKACCESSERR");
						break;
					}
				}
			}
		}
	}
	
	public void GetHorseParam_Exit()
	{
		// Terminating and clearing here lets SendHorseParam reuse mTask.
		if (mTask != null) {
			mTask.Term ();
		}
		mTask = null;
	}

	//CommHowToPlay
	public void HowToPlay_Enter()
	{
		commMenu_.onClickNextDelegate_ = null;
		touchGameObj.SetActive(true);

		isTotalGood	= 0;

	}
	
	public void HowToPlay_Exit()
	{
		// Starts the touch game and reveals the clock and gauge as the how-to screen closes.
		touchGameObj.GetComponent<CommTransSyncScript>().startAction();

		mCommCamTransScript.isHowToDisp(false);

		mCommCamTransScript.isWatchAndGaugeDisp(true);

	   	string	txt	= "";
		setComment(txt);
	}
	
	//CommReactionDefault
	public void ReactionDefault_Enter()
	{
	}
	
	//CommReactionDefault
	public void ReactionDefault_Update()
	{
		// The default state clears isReaction so new reactions may fire; each reaction state sets
		// it so none stack and so a timeout sends FINISHED instead of ending the loop.
		isReaction = false;
		updateMiniGame();
	}
	
	//CommReactionHotFront
	public void ReactionHotFront_Update()
	{
		isReaction = true;
		updateMiniGame();

	}
		
	//CommReactionHotBack
	public void ReactionHotBack_Update()
	{
		isReaction = true;
		updateMiniGame();
	}
	

	public void ReactionCoolFront_Update()
	{
		isReaction = true;
		updateMiniGame();
	}

	public void ReactionCoolBack_Update()
	{
		isReaction = true;
		updateMiniGame();
	}



	//---------

	void updateMiniGame()
	{
		// A base of 0 or less turns the countdown and its end handling off.
		if(mGameCountBase > 0)
		{
			if(mGameCount	> 0)
			{
				mGameCount	-= (1 * _SPEED);
			}
			else
			{
				mGameCount	= 0;
			}
		
			if( mCountDownSE > mGameCount )
			{
				if( 120>=mGameCount )
				{
					mCountDownSE	-= 20;
				}
				else
				{
					mCountDownSE	-= 60;
				}
				audioSE_[0].Play();
			}
		}

		//リアクション優先順位
		int	reactTypre	= -1;

		//赤で埋まったら
		int count = 0;
		for(int i = 0;i<mGoodActionID.Length;i++)
		{
			if(mGoodActionID[i])
			{
				count ++;
			}
		}
		
		// Three or more flagged strokes give a cool reaction (2 front, 3 back). If the gauge also
		// reaches 100 on the same call, the hot reaction below overwrites it.
		if(count  >= 3)
		{
			reactTypre = mIsFront ? 2:3;
			badReset();
		}


		// For example, strokes of 40, 40 and 30 bring the target to 110. It resets to 0,
		// isTotalGood rises by one, and a hot reaction is chosen.
		if(isGoodActionTgt >= 100)
		{
			//0:前ホット　
			//1:後ろホット
			//2:前クール
			//3:後ろクール
			//外でするとボタンと検知している時があるのでshowReactする直前に初期化するように移動
			isGoodActionTgt = 0;
			isTotalGood++;
			reactTypre	= mIsFront ? 0:1;
			badReset();
			int make = 0;
			if(mHartMakeCount > 0) {
				make = 1;
			}
			mCommCamTransScript.heartGet(make);
			mHartMakeCount = 100;
		}

		if(mHartMakeCount > 0) {
			mHartMakeCount--;
		}

		// Reactions are sent only from the default state.
		if(!isReaction && reactTypre >= 0)
		{
			//0:前ホット
			//1:後ろホット
			//2:前クール
			//3:後ろクール
			string[]	anm = {
				"COMM_REACT_HOT_FRONT",
				"COMM_REACT_HOT_BACK",
				"COMM_REACT_COOL_FRONT",
				"COMM_REACT_COOL_BACK"
			};
			string	str	= anm[reactTypre];
			send(str);	
		}

		if(0 >= mGameCount)	
		{
			if(mGameCountBase >	0)
			{
				// Time running out during a reaction sends FINISHED; in the default state it plays
				// the end sound, hides the touch object and leaves the loop.
				if(isReaction)
				{
					send("FINISHED");
				}
				else
				{
					audioSE_[1].Play();
					touchGameObj.SetActive(false);
					touchGameObj.GetComponent<CommTransSyncScript>().isDisp(false);
					mCommCamTransScript.setFinish();
					string	str	= "COMM_LOOP_OUT";
					send(str);
				}
			}
		}
	}

	private void updateCamID()
	{
		int		now			= (int)mCommCamScript.camID;
		bool	plus		= false;
		bool	minus		= false;
			
		//正面なら
		if(!mUingCamID[now])
		{
			//プラスは使われているか？
			if(mUingCamID[(now+1)%4])	{	plus	= true;}
			//マイナスは使われているか？
			if(mUingCamID[(now+3)%4])	{	minus	= true;}
			//片方でも使っている
			if(!plus && !minus)
			{
				if(mUingCamID[(now+2)%4])
				{
					minus	= true;
					plus	= true;
				}
			}
		}


	}

	//通信期間　リアクションが終わったとき
	public void SendHorseParam_Enter()
	{
		if (GameContext.instance.mUserData.mUserID != 0) {
			_NetTask.HorseCommunicationReqPacket req = new _NetTask.HorseCommunicationReqPacket ();
			req.mUserID = GameContext.instance.mUserData.mUserID;
			req.mHorseID = mHorseData.mUniqueID;
			// Each heart counts 2, so 3 hearts send 6. The request is written to file before the
			// task is created, so it survives an interruption.
			req.mCommResult = isTotalGood * 2;
			WriteHorseCommPacketFile(req);
			mTask = new _NetTask.TaskBase (req);
		}
	}

	public void SendHorseParam_Update()
	{
		if (mIsSendErr) {
			// SendHorseParam leaves only on NETWORKACCESSFINISHED, so a failed reply's error panel
			// is shown here and its tap ends the scene, as ERR and End do.
			if (getButton()) {
				GameContext.instance.ChangeScene(GameContext.Scene.Main);
			}
		} else if (mTask == null) {
			send ("NETWORKACCESSFINISHED");
			// Without a task, the reply is empty and nXp is set to differ from pXp, so
			// Comment_ItemGet_Enter takes the XP-effect path.
			mResult = new _NetTask.HorseCommunicationRepPacket ();
			pXp = GameContext.instance.mUserData.mGamePoint.mEXP;
			nXp = pXp + 1; /* 0回避 */

		} else {
			mTask.Proc ();

			_NetTask.TaskBase.TASK_STAT stat = mTask.GetStat ();
			if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE) {
				// The saved request file is deleted as soon as the task finishes, whatever the
				// reply code.
				DeleteHorseCommPacketFile();
				mRequest = (_NetTask.HorseCommunicationReqPacket)mTask.GetRequest ();
				mResult = (_NetTask.HorseCommunicationRepPacket)mTask.GetResult ();
				if (mResult.mServerResult.reply_code != SERVER_RESULT.SERVER_RESULT_OK) {
					_replayCode = mResult.mServerResult.reply_code;
					ERR_Enter ();
					mIsSendErr = true;
					return;
				}
				mGamePoint = mResult.mGamePoint;
				// pXp is read before DataSyncHelper applies the reply in Comment_ItemGet_Enter, so
				// it still holds the old EXP.
				pXp = GameContext.instance.mUserData.mGamePoint.mEXP;
				nXp = mGamePoint.mEXP;
				send ("NETWORKACCESSFINISHED");
			}
		}
	}

	public void SendHorseParam_Exit()
	{
		if (mTask != null) {
			mTask.Term ();
		}
		mTask = null;
	}

	//ランダムモーション開始
	//次は良い行動まち
	public void RandomMotion_Enter()
	{
		audio_.loop = true;
		audio_.Play();
	}

	public void End_Update()
	{	
		// The debug flag restarts the FSM; otherwise the scene returns to Main.
		if (isDebugLoop == true) {
			send ("RESTART");
		} else {
			GameContext.instance.ChangeScene(GameContext.Scene.Main);
		}


	}

	public void End_Exit()
	{ 
		
		if( audio_ )
		{
			audio_.Stop();
		}
	}
//---------------------

	public void ERR_Enter()
	{
		// Shows the reply code saved when a network request failed.
		MapManagerScript.setErrPanel(_replayCode);
	}

	public void ERR_Update()
	{
		// Polls the message panel's click flag each frame until the player taps.
		if (getButton())
		{
			send("TAP_OK");
		}
	}
	
	public void ERR_Exit()
	{
		termNetworkPanel();
	}

	private void makeMessagePanel(string mss)
	{
		MapManagerScript.setMssPanel(mss);
	}

	private void makeMessagePanel(string title,string mss)
	{
		MapManagerScript.setMssPanel(title, mss);
	}


	
	private bool getButton()
	{
		return MapManagerScript._PanelClick;
	}
	
	private void termNetworkPanel()
	{
		MapManagerScript.termMssPanel();
	}

//カウントの初期値を入れ、UIに送る
	void initCount()
	{
		// Example: a base of 5 gives 300, and the gauge fraction mGameCount / 60 / base is 1.0 at
		// start and 0.5 at 150.
		mGameCount	= mGameCountBase * 60;
		mCommWatchScript = mCountClockObj.GetComponent<CommWatchScript>();
		mCommWatchScript.setGauge(mGameCount	/ 60 / mGameCountBase);
	}

//カウントを進めるたびに送る
	void updateCounter()
	{
		mCommWatchScript.setGauge(mGameCount	/ 60 / mGameCountBase);
	}

	public void setGoodAction(float pow, int id, bool isFront)
	{
		// id must lie within mGoodActionID or the index throws. pow adds to the target that
		// updateValueGaude eases toward.
		mGoodActionID[id] = true;
		isGoodActionTgt += pow;
		mIsFront = isFront;
	}
	
	//ゲージを値に合わせる
	void updateValueGaude()
	{
		if(isGoodActionTgt > isGoodAction)
		{
			// Moves 10% of the gap per frame; from 0 toward 50 the gauge reads 5, then 9.5, then
			// 13.55. Once the target is not above the shown value, as after the reset to 0, it
			// snaps to 0.
			isGoodAction += (isGoodActionTgt - isGoodAction) * 0.1f;
		}
		else
		{
			isGoodAction = 0;
		}
		
		// Scales 0 to 100 into 0 to 1, so a full gauge passes 1.0.
		float	rate	= 0.01f * isGoodAction;
		if(CommPanelObj != null)
		{
			mCommCamTransScript.setValue(rate);
		}
	}

	public void	setBadAction(float pow, bool isFront)
	{
		isBadAction	+= pow;
	}

	public void badReset()
	{
		for(int i = 0;i<mGoodActionID.Length;i++)
		{
			mGoodActionID[i] = false;
		}
	}

	//GameEnd	終了処理
	public void Comment_Finish_Enter()
	{
		commMenu_.onClickNextDelegate_ = OnClickMenuNext;
		commMenu_.showOKButton(true);
	}
	
	public void Comment_Finish_Update()
	{
		string	anm	= "COMM_WAIT_0";
		// Picks an ending by hearts: 5 or more gives WAIT_0, 4 gives WAIT_1, 2 or 3 gives WAIT_2,
		// and 0 or 1 gives WAIT_3.
		switch(isTotalGood)
		{
			case 5:
			default:
			{
				anm = "COMM_WAIT_0";
				break;
			}
			case 4:
			{
				anm = "COMM_WAIT_1";
				break;
			}
			case 2:
			case 3:
			{
				anm = "COMM_WAIT_2";
				break;
			}
			case 0:
			case 1:
			{
				anm = "COMM_WAIT_3";
				break;
			}
		}
		send(anm);
	}

	public void Comment_Finish_Exit()
	{
		commMenu_.onClickNextDelegate_ = null;
		commMenu_.showOKButton(false);
	}

	//選択器具を削除
	public void HeartMake_Enter()
	{
		// After the panel is destroyed, the null reference stops updateValueGaude from calling
		// into it.
		Destroy(CommPanelObj);
		CommPanelObj = null;
		//ハートを作成
		if(isTotalGood > 0)
		{
			ResultHeartScript data = resultHeartMakeObj.GetComponent<ResultHeartScript>();
			data.StandBy(isTotalGood, false);
		}
	}
	
	//ハート作成終了、アニメーション開始
	public void HeartMake_Update()
	{
		//リアクションがなかった時は飛ばす
		if(isTotalGood == 0)
		{
			send("FINISHED");
		}
		else
		{
			
			bool isEnd = resultHeartMakeObj.GetComponent<ResultHeartScript>().isMake;
			if ( !isEnd )
			{
				send ("ok");
			}
		}
	}
	
	public void HeartDispWait_Exit()
	{
		//リアクションがなかった時は飛ばしているので、ここからステート遷移していくことはないのだが（多分）一応、、、
		resultHeartMakeObj.GetComponent<ResultHeartScript>().AnimationStart();
	}
	
	//ハート演出終了、消去完了待ち
	public void HeartDeleteWait_Enter()
	{
	}
	
	public void HeartDeleteWait_Update()
	{
		// Advances once the heart effect is no longer active.
		bool isEnd = resultHeartMakeObj.GetComponent<ResultHeartScript>().isActive();
		
		if( !isEnd )
		{
			send("ok");
		}
	}

	public void HeartDeleteWait_Exit()
	{
	}



	
	//ハートを非表示にするタイミングで獲得コメント
	public void Comment_ItemGet_Enter()
	{
		setComment("　");
		commMenu_.onClickNextDelegate_ = null;

		// When EXP changed, the XP effect runs and its end callback advances; otherwise
		// Comment_ItemGet_Update advances on the next frame.
		if (nXp != pXp) {
			GameObject obj = Instantiate (mXpUpObj);
			SeqXPUp seq = obj.GetComponent<SeqXPUp> ();
			seq.start (pXp, nXp, OnXpEffectEnd, null, null);
		}

		// Applies the stored request and reply to the user data.
		_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper (GameContext.instance.mUserData);
		helper.Update (mRequest, mResult);
	}

	public void Comment_ItemGet_Update()
	{
		if( nXp == pXp )
		{
			OnClickMenuNext();
		}
	}

	private void OnXpEffectEnd (GameObject obj)
	{
		Destroy(obj);
		OnClickMenuNext();
	}
	
	public void RelianceCheck_Enter()
	{
		commMenu_.onClickNextDelegate_ = null;
		commMenu_.showOKButton(false);
	}
	
	public void RelianceCheck_Update()
	{
		string anm = "COMM_WAIT_0";
		
		//信頼度を確認
		HorseData data = GameContext.instance.mCurrHorseData;
		if(data == null) {
			data = new HorseData();
		}
		int reliandce = data.mReliance;
		int max = OwnerRankExpTable.GetRelianceMax(GameContext.instance.mUserData);
		// Example: reliance 10 with a maximum of 20 gives 0.5, so WAIT_1. Reliance of 24 or more
		// always gives WAIT_0 whatever the ratio.
		float val = (float)reliandce / (float)max;
		if(reliandce >= 24) {
			anm = "COMM_WAIT_0";		//信頼度が親密なら
		} else if(val >= 0.5f) {
			anm = "COMM_WAIT_1";		//信頼度が中間なら
		} else {
			anm = "COMM_WAIT_2";		//信頼度がまだ低いなら
		}
		send(anm);
	}

	public void Comment_EndComm0_Enter()
	{
		commMenu_.onClickNextDelegate_ = OnClickMenuNext;
		commMenu_.showOKButton(true);
	}
	
	public void Comment_EndComm0_Exit()
	{
		commMenu_.onClickNextDelegate_ = null;
		commMenu_.showOKButton(false);
	}

	public void Comment_EndComm1_Enter()
	{
		commMenu_.onClickNextDelegate_ = OnClickMenuNext;
		commMenu_.showOKButton(true);
	}
	
	public void Comment_EndComm1_Exit()
	{
		commMenu_.onClickNextDelegate_ = null;
		commMenu_.showOKButton(false);
	}

	public void Comment_EndComm2_Enter()
	{
		commMenu_.onClickNextDelegate_ = OnClickMenuNext;
		commMenu_.showOKButton(true);
	}
	
	public void Comment_EndComm2_Exit()
	{
		commMenu_.onClickNextDelegate_ = null;
		commMenu_.showOKButton(false);
	}

	private void OnClickMenuNext()
	{
		send("ok");
	}

	private void OnClickMenuReturn()
	{
		send("EXIT");
	}
	
	public void setComment(string comment)
	{
		// The text goes through dialogDB, which Start loaded with the user and horse parameters.
		comment = dialogDB.getText(comment);
		commMenu_.writeLine(comment);
	}

	//通信パケットが途中で止まったときにセーブデータを記録しておく
	
	#region static method.
	
	//通信パケットファイル
	private static string GetHorseCommPacketFilePath()
	{
		// The file name depends on the user id, and the same path string is also the PlayerPrefs
		// key for its hash.
		return string.Format("{0}/P{1}CM{2}.bytes",
		                     Application.temporaryCachePath,
		                     599,
		                     GameContext.instance.mUserData.mUserID);
	}
	
	//通信パケットファイル
	public static byte[] ReadHorseCommPacketFile()
	{
		// Throws if the file is absent; ExistsHorseCommPacketFile checks presence and hash.
		return File.ReadAllBytes(GetHorseCommPacketFilePath());
	}

	private void WriteHorseCommPacketFile(_NetTask.HorseCommunicationReqPacket packet)
	{
		// Makes up to three attempts, swallowing exceptions, and stops after the first one that
		// writes both the file and its hash.
		using (MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider()) {
			int count = 0;
			while(count ++ < 3) {
				try {
					//データ書き込み
					byte[] data = packet.ToArray();
					if(File.Exists(GetHorseCommPacketFilePath())) {
						File.Delete(GetHorseCommPacketFilePath());
					}
					File.WriteAllBytes(GetHorseCommPacketFilePath(), data);
					//MD5の結果をハッシュ化して保存
					byte[] dataHash = md5CSP.ComputeHash(data);
					// Uppercase hex without dashes, 32 characters for an MD5.
					string dataMD5 = BitConverter.ToString(dataHash).Replace("-", string.Empty);
					PlayerPrefs.SetString(GetHorseCommPacketFilePath(), dataMD5);
					PlayerPrefs.Save();
					break;
				} catch(System.Exception) { }
			}
		}
	}

	//通信パケットファイル
	public static bool ExistsHorseCommPacketFile()
	{
		// Returns true only when the file exists and its MD5 equals the stored one. A missing file
		// or a mismatch returns false, and three failed attempts also return false.
		using (MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider()) {
			int count = 0;
			while(count ++ < 3) {
				try {
					bool ret = File.Exists(GetHorseCommPacketFilePath());
					if(ret) {
						byte[] data = File.ReadAllBytes(GetHorseCommPacketFilePath());
						//MD5の結果をハッシュ化
						byte[] dataHash = md5CSP.ComputeHash(data);
						string dataMD5 = BitConverter.ToString(dataHash).Replace("-", string.Empty);
						//保存されているハッシュ化済みのMD5と見比べる
						string savedMD5 = PlayerPrefs.GetString(GetHorseCommPacketFilePath(), string.Empty);
						return dataMD5 == savedMD5;
					}
					return false;
				} catch(System.Exception) { }
			}
		}
		return false;
	}
	
	//通信パケットファイル
	public static void DeleteHorseCommPacketFile()
	{
		try {
			File.Delete(GetHorseCommPacketFilePath());
			// The stored hash is blanked with the file. Errors are swallowed, so a failed delete
			// leaves both in place.
			PlayerPrefs.SetString(GetHorseCommPacketFilePath(), string.Empty);		//プレイヤープリファレンスを0消去.
			PlayerPrefs.Save();
		}
		catch {
		}
	}
	#endregion
}
