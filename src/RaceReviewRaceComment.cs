/*
 * Runs the race review scene as state methods named State_Enter, State_Update and State_Exit that
 * move on by sending event names. It first fetches the review data from the server, or builds it
 * from mDebugParam when there is no user ID. It then shows an opening comment chosen from the
 * result. Review mode waits for an answer button to supply a reliance and a branch, sends that
 * reliance to the server, plays the reply and the heart animation, then syncs user data. Advice
 * mode hands the data to RaceReviewAdviceCommentScript and shows its comments, and retire mode
 * sends a retire request. The network states share mTask: Enter creates it, Update drives and
 * polls it, Exit terminates it, and failures keep the reply code for the ERR states.
 */
using UnityEngine;
using System.Collections.Generic;
using _NetTask;
using static DOCMParam;

// レース回顧：ﾚｰｽ回顧会報導入時.
[System.Serializable]
public class RaceReviewWinComm
{
	public string mResultComment;
	public string mBranch = string.Empty;		// 分岐先シーン名.
	/// <summary>
	/// Four answer texts, indexed by mClickID in setReactionComment, so the clicked ID must stay
	/// within 0 to 3.
	/// </summary>
	public string[] mAnswer = new string[]{
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty
	};
}

[System.Serializable]
public class DebugParam
{
	/// <summary>
	/// Used only by horseDataSet when no server task runs; Rank and Favorite are 1-based here and
	/// stored 0-based.
	/// </summary>
	public int RaceCount = 1; // 出走回数
	public int Rank;
	public int UpperRankCount = 0;
	public int WinCount = 0;
	public int Favorite = 1;
	public int G1WinCount = 0;
	public int G1UpperRankCount = 0;
	public int RaceID = 0;
	public string mName = "うまこ（仮）";
	public SEX_TYPE SexType = SEX_TYPE.SEX_TYPE_MALE;
	public CHARACTER_TYPE Character;
}

public class RaceReviewScript : PlayMakerCustom.ActionBase {
	// 表示コマンド.
	public enum RaceReview{
		REVIEW_WIN1 = 0,	// 1着での回顧.
		REVIEW_WIN2,
		REVIEW_LOSE1,
		REVIEW_LOSE2,
		REVIEW_LOSE3,
		
		REVIEW_RELEASE,

	};
	
	// リスタートラベル.
	public enum ResultAction {
		RaceWIN = 0,		// 1位で期待度以上で優勝した時.
		RaceGood,			// 2位で期待度以上で入線した時.
		RaceNormal,			// 3位以降で期待度以上で負けた時.
		
		RaceBad,			// 掲示板外で負けた時.
		RaceLastChance,		// 負けてるけどチャンス.
		RaceRetire,			// 引退.
		
		RaceWIN02,		// 1位で期待度以下で優勝した時.
		RaceGood02,			// 2位で期待度以下で入線した時.
		RaceNormal02,			// 3位以降で期待度以下で負けた時.

		RaceRelease,			// 引退.
		
	}

	// 回顧結果.
	public RaceReviewWinComm	mRaceReviewWinComm;
	private bool	mIsBranchWrite = false;
	
	/// <summary>
	/// Fixed at four slots; setReliance copies its whole argument, so an array longer than four
	/// throws.
	/// </summary>
	public	static int[] mReliance = new int[4];
	public static bool mIsRelianceWrite = false;
	/// <summary>
	/// Reset to -1 in Comment_Question_Enter; it must hold a valid index before
	/// Comment_Question_Update reads mReliance[mClickID] and setReactionComment reads
	/// mAnswer[mClickID].
	/// </summary>
	public	static int mClickID = -1;

	private	bool mIsAdviceMode = false;
	
	// answerを押して情報を
	public GameObject mButtonObj;
	public GameObject mAdveceCommentObj;
	public Camera		mainCamera_;
	private	SERVER_RESULT		_replayCode;

 	/// <summary>
 	/// Static and shared with RaceReviewAdviceCommentScript: 40 or more races means retirement and
 	/// 39 means last chance.
 	/// </summary>
 	public static int RetireLimitRaceCount = 40;		//	競走馬引退レース回数.

	// check関係.
	private RaceReviewCheckScript mRaceReviewCheckScript;

	// UIﾒﾆｭｰボードを用意.
	public RaceReviewMenu	reviewMenu_;
	// サーバから送られた情報を用意.
	private RaceReviewParam	mRaceReviewParam = null;
	// 育成データ.
	private	HorseData		mHorseData = null;
	
	//UpDate新規作成.
	private int	mAddReliance = 0;
	
	// 信頼度豆のオブジェクト.
	public GameObject resultHeartMakeObj;
		
	public DebugParam mDebugParam;
	
	// 送信用パケット.
	private	RaceReviewReqPacket	mReviewRequest;
	private RaceReviewRepPacket	mReviewResult;

	public GameObject RaceReviewMenuObj;
	private RaceReviewMenu mRaceReviewMenu;

	public GameObject bgmPrefab_;
	private AudioFadeEffect bgm_;
	private TaskBase mTask = null;

	public bool isDebugLoop = false;

	private GameObject m_dialog;

	void Awake() {
		// mHorseData is loaded here, before Start runs setHorseColor and reviewMenu_.set, which
		// both read it.
		GameContext.unloadAssets();

		// ボタンが押せる状態に.
		mButtonObj.SetActive(false);
		// 助言読み上げが押せる状態に..
		mAdveceCommentObj.SetActive(false);

		mRaceReviewCheckScript = GetComponent<RaceReviewCheckScript>();
		// 育成データを一度だけ保存.		// 信頼度問題修正。// 初期設定
		if( mHorseData == null )
		{
			loadHorseData();
		}
	}
	
	// 育成データを一度だけ保存.
	private	void	loadHorseData()
	{		
		mHorseData = GameContext.instance.mCurrHorseData;
		if( mHorseData == null ) {
			// Falls back to an empty HorseData so the later field reads never hit null.
			mHorseData = new HorseData();
		}
	}
	
		// Use this for initialization
		void Start()
		{
			LogObject.addEnterLog(LogObject.LogPrefKey.LogReview);

		GameContext.instance.setMainCamera(mainCamera_);
		LevelLoader.startWipeOut();

			// 馬に毛細色を変更.
			setHorseColor();

			// ﾒﾆｭｰの初期化.
			if( mHorseData != null )	{
				reviewMenu_.set( mHorseData );
			}
			reviewMenu_.onClickReturnDelegate_ = new ObjectUtil.OnFinishDelegate( OnClickMenuReturn );
			// 開始時に1度書く.
			reviewMenu_.writeLine( string.Empty );
		
	// OKボタンは使わない。.
			mButtonObj.SetActive(false);
		// 助言用.
			mAdveceCommentObj.SetActive(false);

		// The BGM object is parented to this one, and OnDestroy stops it with stopOverScene.
		GameObject bgmObj = Object.Instantiate(bgmPrefab_);
		bgmObj.transform.parent = transform;
		bgm_ = bgmObj.GetComponent<AudioFadeEffect>();
		bgm_.play();
		}

	void OnDestroy() {
	    if (null != bgm_) {
		    bgm_.stopOverScene();
		    bgm_ = null;
	    }

		// Terminates a request still in flight if the scene is destroyed in the middle of a
		// network state.
		if( mTask != null ) {
			mTask.Term();
		}
		mTask = null;
	}

	// 毛色をセットする.
	private void setHorseColor()
	{
		int furColor 	= mHorseData.mFurColor;		// 毛色.
		int faceMarking = mHorseData.mFaceMarking;	// 顔色.
		int frontHair 	= mHorseData.mFrontHair;	// 鬣色.
		// Needs a child named horse_high_Prefab with a HiHorseTexAcce component, otherwise this
		// line throws.
		HiHorseTexAcce horseTex = transform.Find("horse_high_Prefab").gameObject.GetComponent<HiHorseTexAcce>();
		horseTex.setHorseColor( furColor, faceMarking, frontHair );			
	}

		// Update is called once per frame
		void Update()
		{
		}
		
		// データ取得メソッド.
		// サーバからデータを取ってくる.
		public void GetHorseParam_Enter( )
		{
			// Without a user ID no task is created, so GetHorseParam_Update takes its offline path
			// and uses the debug data.
			if( GameContext.instance.mUserData.mUserID != 0 ) {
				FetchRaceReviewParamReqPacket request = new FetchRaceReviewParamReqPacket();
				request.mUserID = GameContext.instance.mUserData.mUserID;
				if( mHorseData == null )	{
					loadHorseData();
				}
				request.mHorseID = mHorseData.mUniqueID;

				mTask = new TaskBase( request );
			}
		}
		public void GetHorseParam_Update()
		{
			if( mTask	== null )	{	// sqlに接続されてない.
				//シーン回すように用意.
				if( mRaceReviewParam == null ) {
					mRaceReviewParam = new RaceReviewParam();
					// horsedataのセット.
					horseDataSet();
				}

				send("NETWORKACCESSFINISHED");
			}
			else {
				// Each call advances the task one step; anything but STAT_DONE just waits for the
				// next call.
				mTask.Proc();
				TaskBase.TASK_STAT state = mTask.GetStat();
		
				if( state == TaskBase.TASK_STAT.STAT_DONE )
				{
					var response = (FetchRaceReviewParamRepPacket ) mTask.GetResult();
					
					// Taken from the response before the reply code is checked, so it holds the
					// response's value even on the error path.
					mRaceReviewParam = response.mReviewParam;
					// OK要チェック.
					if( response.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK ) {
						// 信頼度表示.
						reviewMenu_.setPrevHorsePower( mRaceReviewParam.mPrevHorsePower, mHorseData.GetImpSum(),  mHorseData.mEvoBonusBomb );
						// ボタン設定.
						reviewMenu_.setButton();
				
						send("NETWORKACCESSFINISHED");
					}
					else {
						_replayCode = response.mServerResult.reply_code;
						send( "NETWORKACCESSERR" );
					}
				}
			}
		}
		
		public void GetHorseParam_Exit()
		{
		GameContext.instance.mCommonDialogDB.setParam(GameContext.instance.mUserData);
		GameContext.instance.mCommonDialogDB.setParam(mHorseData);
		// The 0-based rank becomes the 1-based place given to the common dialog text.
		GameContext.instance.mCommonDialogDB.setString(CommonDialog.ParamID.Rank, (uint)( mRaceReviewParam.mRank + 1 ) );

			if( mTask != null ) {
				mTask.Term();
			}
			mTask = null;
		}		

		public RaceReviewParam getRaceReviewParam()
		{
			return mRaceReviewParam;
		}

		// デバッグ用に仮データ作成.
		private	void	horseDataSet()
		{
			// horsedataのセット.
			mHorseData.mRaceCount = (byte)mDebugParam.RaceCount;

			// Converts the 1-based debug values to the 0-based form the rank and favourite checks
			// expect.
			mRaceReviewParam.mRank = (byte)(mDebugParam.Rank-1);
			mRaceReviewParam.mUpperRankCount = (byte)mDebugParam.UpperRankCount;
			mHorseData.mWinCount = (byte)mDebugParam.WinCount;
			mRaceReviewParam.mFavorite = (byte)(mDebugParam.Favorite-1);
			mRaceReviewParam.mG1WinCount = (byte)mDebugParam.G1WinCount;
			mRaceReviewParam.mG1UpperRankCount = (byte)mDebugParam.G1UpperRankCount;
			mRaceReviewParam.mRaceID = (ushort)mDebugParam.RaceID;
			mHorseData.mCharacter = (byte)mDebugParam.Character;
			mHorseData.mSexType = (byte)mDebugParam.SexType;
			mHorseData.mName = mDebugParam.mName;
		}

		public void Init_Enter()
		{
			reviewMenu_.onClickNextDelegate_ = null;
			reviewMenu_.showOKButton( false );
		}

		public void Init_Update()
		{
			// 引退判定用.
			ResultAction action = mRaceReviewCheckScript.getRaceResultInitComment( mRaceReviewParam );
			// Keeps the plain result, because the retirement override below changes only the
			// comment.
			ResultAction initAction = action;
		
			// 引退タイミングチェック.
			if( mHorseData.mRaceCount >= RetireLimitRaceCount ){
				action = ResultAction.RaceRetire;
			}
			// ラストチャンスチェック.
			else if( mHorseData.mRaceCount >= ( RetireLimitRaceCount - 1 ) ){
				action = ResultAction.RaceLastChance;
			}

			string comment = mRaceReviewCheckScript.getWelcomeComment( action );
			setComment( comment );
		
			// The event name is the enum member name, so the state machine needs transitions named
			// like ResultAction members.
			string sendWord = initAction.ToString();
			send( sendWord );
		}
		
		public void Init_Exit()
		{
		}


		public void Comment_StateDisp_Enter()
		{
			reviewMenu_.onClickNextDelegate_ = new ObjectUtil.OnFinishDelegate( OnClickMenuNext );
			reviewMenu_.showOKButton( true );
		}
		public void Comment_StateDisp_Exit()
		{
			reviewMenu_.onClickNextDelegate_ = null;
			reviewMenu_.showOKButton( false );
		}
		// 信頼度用ｾｯﾀ.
		public	static	void	setReliance( int[] reliance )
		{
			// Copies as many values as the argument holds, then marks them written for
			// Comment_Question_Update.
			for( int i = 0, max = reliance.Length; i < max; i ++ ) {
				mReliance[i] = reliance[i];
			}
			mIsRelianceWrite = true;
		}

		public static int getReliance( int id )
		{
			return mReliance[id];
		}

		public static bool isRelianceWrite()
		{
			return mIsRelianceWrite;
		}


		// RaceReviewComment用のコメントセッティング.
		public void		setRaceReviewComment( string comment )	{
			mRaceReviewWinComm.mResultComment = comment;
		}
		
		// RaceReview選択肢へ文章セッティング.
		public	void	setRaceReviewAnswer( int index, string answer )	{
			mRaceReviewWinComm.mAnswer[index] = answer;
		}
		
		// RaceReviewシーン分岐先セッティング.
		public	void	setRaceReviewBranch( string branch )	{
			mRaceReviewWinComm.mBranch = branch;
			mIsBranchWrite = true;
		}
	

		// 助言モードかどうか.
		public	void	setAdviceMode( bool isAdvice )
		{
			mIsAdviceMode = isAdvice;
		}

		public void Comment_Question_Enter()
		{
			// Both flags are cleared on entry, so only values written while this state is active
			// let it advance.
			mIsRelianceWrite = false;
			mIsBranchWrite = false;
			// ボタンの設定.
			mButtonObj.GetComponent<ReviewButtonScript>().setRaceResult( mHorseData, mRaceReviewParam );

			// ボタンが押せる状態に.
			mButtonObj.SetActive(true);

			// ROKを落とす.
			reviewMenu_.onClickNextDelegate_ = null;
			reviewMenu_.showOKButton( false );
		
			//　クリックしたボタンのIDをとる.
			mClickID = -1;	// 初期化.
		}

		public void Comment_Question_Update()
		{
			// Advice mode does not wait for an answer button; 40 or more races send RetireMode.
			if( mIsAdviceMode ) {
				if( mHorseData.mRaceCount >= RetireLimitRaceCount ){
					send( "RetireMode" );
				} else {
					send( "AdviceMode" );
				}

			} else {

				// Review mode waits until both the reliance table and the branch have been
				// written, then takes the clicked button's reliance.
				if( mIsRelianceWrite
				 &&	mIsBranchWrite ) {
					mAddReliance = mReliance[mClickID];
					// ボタンが押せる状態に.
					mButtonObj.SetActive(false);
				
					send("RaceReviewMode");
				}
			}
		}
		
		public void Comment_Question_Exit()
		{
			reviewMenu_.writeLine( string.Empty );
			reviewMenu_.onClickNextDelegate_ = null;
			reviewMenu_.showOKButton( false );
		// 後の計算のために0になってるかリセット
			mIsRelianceWrite = false;
			mIsBranchWrite = false;
		}
		
		public void SendHorseParam_Enter()
		{
			if( GameContext.instance.mUserData.mUserID != 0 ) {
				// fwリクエストパック.
				RaceReviewReqPacket request = new RaceReviewReqPacket();
				request.mUserID = GameContext.instance.mUserData.mUserID;
				request.mHorseID = mHorseData.mUniqueID;
				// The reliance picked in Comment_Question_Update is the value sent to the server.
				request.mReviewResult = mAddReliance;

				mTask = new TaskBase( request );
			}
		}
		public void SendHorseParam_Update()
		{
			if( mTask	== null )	{	// sqlに接続されてない.
				// Offline an empty reply is made so HeartDispWait_Exit still has a result object
				// to pass.
				mReviewResult = new RaceReviewRepPacket();
				send("NETWORKACCESSFINISHED");
			}
			else {
				//サーバ通信.
				mTask.Proc();
				TaskBase.TASK_STAT state = mTask.GetStat();
		
				//ネットワーク通信完了.
				if( state == TaskBase.TASK_STAT.STAT_DONE )
				{
					// Kept for HeartDispWait_Exit, which syncs in review mode after the heart
					// animation; advice mode syncs right here instead.
					mReviewRequest = (RaceReviewReqPacket)mTask.GetRequest();
					mReviewResult = (RaceReviewRepPacket)mTask.GetResult();
				
					// OK要チェック.
					if( mReviewResult.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK ) {
						// 助言モードで.
						if( mIsAdviceMode ) {
							RaceReviewReqPacket	request = (RaceReviewReqPacket)mTask.GetRequest();
							new	DataSyncHelper(GameContext.instance.mUserData).Update( request, mReviewResult );
						}
						send("NETWORKACCESSFINISHED");
					}
					else {
						_replayCode = mReviewResult.mServerResult.reply_code;
						send( "NETWORKACCESSERR" );
					}
				}
			}
		}
		
		public void SendHorseParam_Exit()
		{
			if( mTask != null ) {
				mTask.Term();
			}
			mTask = null;
		}

		// 助言モードで分岐.
		public	void	AdviceModeReBranch_Update()
		{
			if( mIsAdviceMode ) {
				send( "AdviceMode" );
			} else {
				send( "RaceReviewMode" );
			}
		}

		public void Answer_Enter()
		{
		}
		
		public void Answer_Update()
		{
			// Sends the branch name written through setRaceReviewBranch as the next event.
			send( mRaceReviewWinComm.mBranch );
		}
		
		public void ReactionA_Loop_Enter()
		{
			// lindaが読み上げる文章.
			setReactionComment();
		}
		public void ReactionB_Loop_Enter()
		{
			setReactionComment();
		}
		public void ReactionC_Loop_Enter()
		{
			setReactionComment();
		}
		public void ReactionD_Loop_Enter()
		{
			setReactionComment();
		}
		public void ReactionE_Loop_Enter()
		{
			setReactionComment();
		}
		
		private	void		setReactionComment()
		{
			// lindaが読み上げる文章.
			string comment = mRaceReviewWinComm.mAnswer[mClickID];
			setComment( comment );
			
			// With zero or negative reliance no hearts are staged, and HeartDispWait_Enter also
			// skips AnimationStart.
			if( mAddReliance > 0 ) {
				// Hearts are half the reliance, rounded up, with isHalf marking an odd value.
				// Example: 5 gives 2, then 3 with isHalf; 4 gives 2 without it; 1 gives 1 with
				// isHalf.
				int heartCount = ( mAddReliance >> 1 );	// 1/2.
				bool isHalf = ( ( mAddReliance & 1 ) != 0 ) ? true : false;	// 半分なら.
				if( isHalf ) {
					// 次番号を取得.
					heartCount ++;
				}
				if( 1 > heartCount )  {
					heartCount = 1;
				}

				resultHeartMakeObj.GetComponent<ResultHeartScript>().StandBy( heartCount, isHalf );
			}
		}

		public void HeartDispWait_Enter()
		{
			if( mAddReliance > 0 ) {
				resultHeartMakeObj.GetComponent<ResultHeartScript>().AnimationStart();
			}
		}
		
		public void HeartDispWait_Update()
		{
			 // Advances as soon as the heart object reports it is no longer active.
			 if( ! resultHeartMakeObj.GetComponent<ResultHeartScript>().isActive() ) {
				OnClickMenuNext();
			}
		}
		
		public void HeartDispWait_Exit()
		{
			// Uses the request and reply kept by SendHorseParam_Update, which is the deferred sync
			// for review mode.
			new	DataSyncHelper(GameContext.instance.mUserData).Update( mReviewRequest, mReviewResult );
			
			resultHeartMakeObj.GetComponent<ResultHeartScript>().Remove();
		}
		
		public void End_Update()
		{
		// isDebugLoop restarts the state machine instead of returning to the main scene.
		if (isDebugLoop)
			send("RESTART");
		else
			GameContext.instance.ChangeScene(GameContext.Scene.Main);
		}
		
		
		/* 通信エラーコーナー */
		public void ERR_Enter()
		{
			// Shows the reply code saved by the failing network state; ERR_Update sends TAP_OK
			// once the panel is clicked.
			MapManagerScript.setErrPanel( _replayCode );
		}
		
		public void ERR_Update()
		{
			if( getButton() ) {
				send( "TAP_OK" );
			}
		}
		
		public void ERR_Exit()
		{
			termNetworkPanel();
		}
		

		private void makeMessagePanel( string mss )
		{
			MapManagerScript.setMssPanel( mss );
		}
		private void makeMessagePanel( string title, string mss )
		{
			MapManagerScript.setMssPanel( title, mss );
		}



		private bool getButton()
		{
			return MapManagerScript._PanelClick;
		}

		private void termNetworkPanel()
		{
			MapManagerScript.termMssPanel();
		}




		public void AdviceRead_Enter( )
		{
			mAdveceCommentObj.SetActive(true);
			// Hands over the data before the advice object's branch methods run, since they read
			// it without checks.
			mAdveceCommentObj.GetComponent<RaceReviewAdviceCommentScript>().setRaceResult( mHorseData, mRaceReviewParam );
		}
		
		public void AdviceRead_Update()
		{
			// 助言読み上げの完了待ち.
				bool isComplete = mAdveceCommentObj.GetComponent<RaceReviewAdviceCommentScript>().isEnd();
				
				if( isComplete ) {
					send( "ok" );
				}
		}
		
		public void AdviceRead_Exit()
		{
		}


		// Comment_State
		public void Comment_State_Enter()
		{		
			// Shows the condition comment stored by the advice flow.
			string comment = RaceReviewAdviceCommentScript.getAdviceConditionComment();		// 会報読み上げ.
			setComment( comment );

			reviewMenu_.onClickNextDelegate_ = new ObjectUtil.OnFinishDelegate( OnClickMenuNext );
			reviewMenu_.showOKButton( true );
		}
		
		public void Comment_State_Exit()
		{
			reviewMenu_.onClickNextDelegate_ = null;
			reviewMenu_.showOKButton( false );
		}

		// 馬力を進化素材分だけ上げる.
		private void OnFinishHorseTotal( GameObject bar )
		{
			// Callback of the horse power bar animation: clearing mRaceReviewMenu lets
			// ParamUp_Update send ok.
			Object.Destroy( bar );
			mRaceReviewMenu = null;
				
			float horsePower = DOCMParam.GetHorsePower( mHorseData );
			byte evo = mHorseData.mEvoBonusBomb;
			reviewMenu_.setHorsePower( horsePower, mHorseData.GetImpSum(), evo );
		}

		// ParamUp
		public void ParamUp_Enter()
		{
			if( mRaceReviewMenu == null ) {
				float horsePower = DOCMParam.GetHorsePower( mHorseData );
				float upValue = horsePower - (float)mRaceReviewParam.mPrevHorsePower;
				// Example: a previous power of 100 and a current one of 107 give 7, so below 28
				// races the bar animates. Otherwise the value is set directly and mRaceReviewMenu
				// stays null, so the next Update sends ok at once.
				if( mHorseData.mRaceCount < 28 && upValue >= 6 ) {	// 出走28回未満で６以上の差があったら.
					mRaceReviewMenu = RaceReviewMenuObj.GetComponent<RaceReviewMenu>();
					float min = DOCMParam.GetHorsePower01( mRaceReviewParam.mPrevHorsePower );
					float max = DOCMParam.GetHorsePower( horsePower );
					mRaceReviewMenu.startHorseTotalUp( min, max, (float)mRaceReviewParam.mPrevHorsePower, mHorseData, OnFinishHorseTotal );
				} else {
					// ないときはここで.
					byte evo = mHorseData.mEvoBonusBomb;
					reviewMenu_.setHorsePower( horsePower, mHorseData.GetImpSum(), evo );					
				}
			}
		}
		
		public void ParamUp_Update()
		{
			if( mRaceReviewMenu == null ) {	// いなかったら.
				send( "ok" );
			}
		}

		public void ParamUp_Exit()
		{
		}

	// 助言ダイアログ.
	// Comment_Analyze
		public void Comment_Analyze_Enter()
		{		
			string title = RaceReviewAdviceCommentScript.getAdviceTitleComment();	// 助言タイトル読み上げ.
			string comment = RaceReviewAdviceCommentScript.getAdviceAnalyzeComment();		// 助言読み上げ.
			Texture2D icon = RaceReviewAdviceCommentScript.getAdviceAnalyzeIcon();

			// The dialog's button calls OnClick, which sends ok; Comment_Analyze_Exit destroys the
			// dialog.
			m_dialog = CommonDialog.createInstance( false, true, false, title, comment, null, "ＯＫ", OnClick, icon, null, true, -13f );
		}
		
		public void OnClick( GameObject dialog, int buttonNo )
		{
			OnClickMenuNext();
		}

		public void Comment_Analyze_Exit()
		{
			Destroy( m_dialog );
			m_dialog = null;
		}
		
		public void Comment_Advice_Enter()
		{		
			// 助言と会報.
			string comment = RaceReviewAdviceCommentScript.getAdviceAdviceComment();		// 会報読み上げ.
			setComment( comment );

			reviewMenu_.onClickNextDelegate_ = new ObjectUtil.OnFinishDelegate( OnClickMenuNext );
			reviewMenu_.showOKButton( true );
		}
		
		public void Comment_Advice_Exit()
		{
			reviewMenu_.onClickNextDelegate_ = null;
			reviewMenu_.showOKButton( false );
		}
		
		public void SendRetireParam_Enter()
		{
			if( GameContext.instance.mUserData.mUserID != 0 ) {
				RetireHorseReqPacket request = new RetireHorseReqPacket();
				request.mUserID = GameContext.instance.mUserData.mUserID;
				request.mHorseID = mHorseData.mUniqueID;

				mTask = new TaskBase( request );
			}
		}

		public void SendRetireParam_Update()
		{
			if( mTask	== null )	{	// sqlに接続されてない.
				send("NETWORKACCESSFINISHED");
			}
			else {
				//サーバ通信.
				mTask.Proc();
				TaskBase.TASK_STAT state = mTask.GetStat();
			
				//ネットワーク通信完了.
				if( state == TaskBase.TASK_STAT.STAT_DONE )
				{
					var response = (RetireHorseRepPacket )mTask.GetResult();
				
					// OK要チェック.
					if( response.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK ) {
						// これまで受け取った補正値を蓄積する.
						RetireHorseReqPacket	request = (RetireHorseReqPacket)mTask.GetRequest();
						// On success the retire reply is synced into user data right away.
						new	DataSyncHelper(GameContext.instance.mUserData).Update( request, response );
					
						send("NETWORKACCESSFINISHED");
					}
					else {
						_replayCode = response.mServerResult.reply_code;
						send( "NETWORKACCESSERR" );
					}
				}
			}
		}
		
		public void SendRetireParam_Exit()
		{
			if( mTask != null ) {
				mTask.Term();
			}
			mTask = null;
		}


////////////////////////////////////////	


	// 文言変更UI（ｺｰﾙﾊﾞｯｸ）.
	private void	OnClickMenuNext()
	{
		// Shared next handler for the menu, the dialog and the heart wait; every state using it
		// needs an ok transition.
		send("ok");
	}	
	private void	OnClickMenuReturn()
	{
	}
	// 会報読みﾒｿｯﾄﾞ.
	public static string commentConv( string str ) {
		// Looks up the key in the RaceReview table, then passes the result through
		// mCommonDialogDB.getText.
		string comment = GameStatic.instance.getTable(GameStatic.TableID.RaceReview).get( str );
		comment = GameContext.instance.mCommonDialogDB.getText( comment );
		return comment;
	}

	// コメントセットシステム.
	public void setComment( string comment )	{
		// Expects a table key rather than display text, because it runs commentConv first.
		string str = commentConv( comment );
		reviewMenu_.writeLine( str );
	}

}
