/*
 * Runs the selection screen that leads to the auto race, the data match and its ranking, cheering,
 * replay and deck-reset features. Awake caches the shared contexts. Start wires the buttons,
 * enables or disables them from the user's data-match status, starts the BGM, and then runs
 * updateLoad. updateLoad polls server tasks one frame at a time to fill the point, rank and deck
 * panels. The deck list it loads (resetDeck) and the `day` value set by setToday are shared state
 * that the deck-reset and race button handlers later read to choose dialogs and target scenes.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using _NetTask;

public class Scene_Choice : MonoBehaviour {

	// デッキリセット券のオブジェクトID
	private const int OBJECT_ID_DECKRESET = 2476;

	/// <summary>
	/// Not read or written anywhere in this class.
	/// </summary>
	public static Texture2D uma;
	/// <summary>
	/// Texture shown inside the consolation and cheer dialogs that GetDatamatchDeckPacket opens
	/// instead of changing scene.
	/// </summary>
	public Texture2D umako1;
	public enum TODAY{
		WEEKDAY = 0,
		SATURDAY,
		SUNDAY,
	}
	/// <summary>
	/// Set by setToday from the block types in vsDataParam.MBlock. changeVsDataOpen reads it to
	/// enable the vote button, and GetDatamatchDeckPacket reads it to pick the scene. If setToday
	/// never runs, it keeps its serialized or default value.
	/// </summary>
	public TODAY day;
	public UIButton AutoRace;
	public UIButton DataVsRace;
	public UIButton DataVsRaceRanking;
	public UIButton buttonClose_;
	public UIButton DataVsVote;
	public UIButton DataVsReplay;
	public UIButton buttonProgram;
	public UIButton buttonReset;
	public UIButton buttonProgram2;  // フリーマッチ用デッキリセット
	public UIButton buttonProgram3;  // フリーマッチ用デッキ表示
	public UIButton buttonProgram4;  // フリーマッチ用対戦スケジュール
	public GameObject DataVsRace_close;
	public GameObject DataVsRace_object;

	public GameObject AutoRace_close;
	public GameObject AutoRace_open;

	public SpriteText mDay;
	public SpriteText mPoint;
	public SpriteText mRank;
	public Texture mBaseWeekDay;
	public Texture mBaseWeekEnd;

	GameContext mGameCtx;
	GameStatic mGameStc;

	/// <summary>
	/// Item name used in the "not enough items" dialog. Start fills it from the object table, or
	/// falls back to a fixed literal when the lookup fails.
	/// </summary>
	string useItemName = string.Empty;
	// デッキリセットの為
	private List<DMatchDeck> resetDeck = new List<DMatchDeck>();

	public GameObject m_main_camera_obj;
	private AsyncOperation			asyncOp_     = null;

	/// <summary>
	/// The single running BGM instance. It is null before playBGM and after stopBGM, which lets
	/// playBGM create a new one.
	/// </summary>
	AudioFadeEffect		bgm_ = null;
	public	GameObject	bgmPrefab_;

	public	VsRewardView	rewardView;

	void Awake()
	{
		mGameCtx = GameContext.instance;
		mGameStc = GameStatic.instance;

		// Awake runs before Start, so mGameCtx is already set when changeVsDataOpen reads
		// mGameCtx.mUserData.
		mGameCtx.setMainCamera (m_main_camera_obj.GetComponent< Camera >());
	}

	IEnumerator Start()
	{
		// Clears the flag that OnClickAutoRace sets, so each entry to this scene starts with auto
		// race off.
		if (GameContext.instance.isAutoRace) {
			GameContext.instance.isAutoRace = false;
		}

		// データッマッチ（閲覧用）
		changeVsDataOpen();

		AudioDB audioDB				= GameContext.instance.mAudioDB;
		AudioSource	seKettei02		= audioDB.get( AudioDB.Category.System, (int)AudioDB.System.ok );	// 決定２
		AutoRace.soundOnClick			= seKettei02;
		DataVsRace.soundOnClick			= seKettei02;
		DataVsRaceRanking.soundOnClick	= seKettei02;
		DataVsVote.soundOnClick			= seKettei02;
		DataVsReplay.soundOnClick	    = seKettei02;
		buttonClose_.soundOnClick		= seKettei02;

		buttonClose_.SetValueChangedDelegate( OnClickClose );
		AutoRace.SetValueChangedDelegate( OnClickAutoRace );
		DataVsRace.SetValueChangedDelegate( OnClickVsDataRace );
		DataVsRaceRanking.SetValueChangedDelegate( OnClickVsRaceRanking );
		DataVsVote.SetValueChangedDelegate( OnClickDataVsVote );
		DataVsReplay.SetValueChangedDelegate (OnClickDataVsReplay);
		buttonProgram.SetValueChangedDelegate(OnClickVsDataProgram);		// 順位決戦　プログラムボタン
		buttonReset.SetValueChangedDelegate(OnClickVsDataDeckReset);		// 順位決戦　デッキリセットボタン

		ObjectParam.ObjectInfo stObjectInfo;
		// When the deck-reset ticket has no entry in the object table, a hard-coded name is used
		// instead.
		if( !GameContext.instance.mObjectParam.TryGetObjectInfo( (OBJECT_TYPE)OBJECT_ID_DECKRESET, out stObjectInfo ) ){
			useItemName = "デッキリセット券";
		}else{
			StringBuilder			builder = GameStatic.getTempStrBuilder();
			builder.Append( stObjectInfo.mName );
			useItemName = builder.ToString();
			Debug.Log(useItemName);
		}

		playBGM ();
		
		// The auto race panel shows its open state only when a current horse is loaded. Otherwise
		// the closed overlay is shown.
		if (GameContext.instance.mCurrHorseData == null) {
			AutoRace_open.SetActive(false);
			AutoRace_close.SetActive(true);
		} else {
			AutoRace_open.SetActive(true);
			AutoRace_close.SetActive(false);
		}

		// Waits one frame before the network loading starts.
		yield return 0;

		StartCoroutine (updateLoad ());
	}

	/// <summary>
	/// Loads server data in two phases. It only does so when mDatamatchAvailable is 1 and the
	/// owners flag is set; otherwise it skips straight to rewardView.init and the wipe-out. Each
	/// phase polls a TaskBase once per frame until its state is STAT_DONE, handles the reply, then
	/// calls Term and nulls the task to leave its loop. The deck request is only sent after the
	/// point reply has been handled.
	/// </summary>
	IEnumerator updateLoad()
	{
		if( GameContext.instance.mUserData.mDatamatchAvailable == 1 && GameStatic.getOwnersFlag() ) 
		{
			GetDatamatchPointReqPacket req = new GetDatamatchPointReqPacket();
			req.mUserID	= GameContext.instance.mUserData.mUserID;

			TaskBase testTask = new TaskBase(req);
			
			while(null != testTask)
			{
				testTask.Proc();

				TaskBase.TASK_STAT stat		= testTask.GetStat();
				if(stat != TaskBase.TASK_STAT.STAT_DONE) {
					yield return null;
					continue;
				}
				
				GetDatamatchPointRepPacket result = testTask.GetResult() as GetDatamatchPointRepPacket;
				Debug.Log("GetDatamatchPointRepPacket mServerResult: " + result.mServerResult.reply_code);
				
				DateTime nowTime = DOCMTimeUtil.getLocalNow();
				Debug.Log(" nowTime = " + nowTime.ToString());

				// The point panel is filled only when nowWeek is between 1 and 5 inclusive and the
				// reply is OK. For example, nowWeek 3 with an OK reply shows the weekday base and
				// the point text. nowWeek 0 or 6, or any failed reply, shows the weekend base,
				// blanks all three texts and resets RankNow to 0.
				int nowWeek = mGameStc.vsDataParam.getmDayWeek();

				if ( 0 < nowWeek && nowWeek < 6 && result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
					DataVsRace_object.GetComponent<Renderer> ().material.mainTexture = mBaseWeekDay;
					// Reads index 0 of mPointInfo without checking its length, so an OK reply is
					// expected to carry at least one entry.
					Debug.Log("mTotalPoin=" + result.mPointInfo[0].mTotalPoint.ToString() + ":mRanking=" + result.mPointInfo[0].mRanking.ToString() + ":nowTime=" + nowTime.ToString());
					mDay.Text = nowTime.ToString("MM月dd日 tt hh:mm ") + "時点";
					mPoint.Text = result.mPointInfo[0].mTotalPoint.ToString() + "ポイント";
					mGameStc.vsDataParam.RankNow = (int)result.mPointInfo[0].mRanking;
					mGameStc.vsDataParam.GroupeNow = result.mPointInfo[0].mGroup;
					// A ranking of 0 is shown as "out of rank" rather than "0位".
					if(result.mPointInfo[0].mRanking != 0){
						mRank.Text = result.mPointInfo[0].mRanking.ToString() + "位";
					}else{
						mRank.Text = "ランク外";
					}
				} else {
					DataVsRace_object.GetComponent<Renderer> ().material.mainTexture = mBaseWeekEnd;
					mDay.Text = string.Empty;
					mPoint.Text = string.Empty;
					mRank.Text = string.Empty;
					mGameStc.vsDataParam.RankNow = 0;
				}

				testTask.Term(); testTask = null;
				// Starts the screen wipe as soon as the points are shown. The deck request below
				// continues after that.
				LevelLoader.startWipeOut();
				yield return null;
			}

			// デッキ情報の読み込み
			GetDatamatchDeckReqPacket reqdeck = new GetDatamatchDeckReqPacket();
			reqdeck.mUserID	= GameContext.instance.mUserData.mUserID;

			TaskBase Task = new TaskBase(reqdeck);
			// Cleared before the request, so a failed deck reply leaves the list empty. The reset
			// click then reports "no deck registered".
			resetDeck.Clear();

			Debug.Log("GetDatamatchDeckReqPacket");

			while(null != Task)
			{
				Task.Proc();
				
				TaskBase.TASK_STAT stat		= Task.GetStat();
				if(stat != TaskBase.TASK_STAT.STAT_DONE) {
					yield return null;
					continue;
				}
				
				GetDatamatchDeckRepPacket result = Task.GetResult() as GetDatamatchDeckRepPacket;
				Debug.Log("GetDatamatchDeckRepPacket mServerResult: " + result.mServerResult.reply_code);

				if( result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
				{
					resetDeck.AddRange(result.mDeck);
					
					mGameStc.vsDataParam.DeckResetCount = result.mDeckResetCount;
					Debug.Log("mGameStc.vsDataParam.DeckResetCount =" + mGameStc.vsDataParam.DeckResetCount);

					// The reset button is enabled only when checkReset passes. Its state is left
					// unchanged when the deck reply is not OK.
					bool isResetFlag = checkReset(resetDeck);

					if (isResetFlag) {
						buttonReset.SetControlState (UIButton.CONTROL_STATE.NORMAL);
					}else{
						buttonReset.SetControlState (UIButton.CONTROL_STATE.DISABLED);
					}
					
				}
				Task.Term(); Task = null;
				yield return null;
			}
		}

		// 順位戦報酬情報を取得の為
		rewardView.init ();

		LevelLoader.startWipeOut();
		yield return null;
	}

	/// <summary>
	/// Opens the program page for the current data match in a non-fullscreen web view. The URL
	/// comes from GameContext.createVsDataProgram with mDMatchID cast to uint.
	/// </summary>
	void OnClickVsDataProgram( IUIObject obj )
	{
		Debug.Log("***url=" + GameContext.createVsDataProgram((uint)mGameStc.vsDataParam.mDatamatchSetting.mDMatchID));
		WebView.openWebView(GameContext.createVsDataProgram((uint)GameStatic.instance.vsDataParam.mDatamatchSetting.mDMatchID), /*isFullScreen*/false, false, null, null);
	}

	/// <summary>
	/// Validates a deck-reset request in a fixed order, and only the last step opens a two-button
	/// confirmation. The order is: an empty deck list; no ticket and a DeckResetPayCp of 0; any
	/// deck with block type 3 or higher; and DeckResetCount not below mResetCountLimit. Each
	/// earlier failure shows a one-button error instead. The confirmation's callback is
	/// OnClickDeckReset, which starts the server reset.
	/// </summary>
	void OnClickVsDataDeckReset( IUIObject obj )
	{
		if (resetDeck.Count == 0) {
			string title = "エラー";
			string msg = "\nデッキ未登録の場合は\nリセットできません。";
			CommonDialog.createInstance( /*1Button*/false, /*前のが消えるか*/true, /*背景透過しないか*/false, title,
			                            msg, new CommonDialog.OnClickButton(OnClickYes),
			                            /*texture*/null, /*buttonObject*/null, /* IsUseDepthMask*/true, /*相対位置のｙ*/-28, /*depth*/true );
		}else if(checkItemNum(OBJECT_ID_DECKRESET) == 0 && mGameStc.vsDataParam.DeckResetPayCp == 0){
			stringDialogCreate("アイテム不足", "\n" + useItemName + "が足りない為\nリセットできません。");
		} else {
			// 準決勝での条件判定も必要
			bool checkFlag = true;
			for (int i = 0; i < resetDeck.Count; i++) {
				DMatchDeck useDeck = resetDeck [i];
				if(useDeck.mBlockType >= 3 && useDeck.mBlockType != 0)
				{
					checkFlag = false;
				}
			}
			if (checkFlag) {
				bool isResetFlag = false;

				// The daily limit is exclusive. With a limit of 3, a count of 2 passes, while a
				// count of 3 shows the "over today's reset count" error with "3/3".
				if (mGameStc.vsDataParam.mDatamatchSetting.mResetCountLimit > mGameStc.vsDataParam.DeckResetCount) {
					isResetFlag = true;
				} else {
					isResetFlag = false;
				}

				if (isResetFlag) {
					ObjectData data = new ObjectData ();
					// useItemObj returns the ticket's inventory entry when the user holds tickets.
					// Otherwise it returns an object of type 1, which sends the flow to the second
					// message that quotes mResetDeckNeedCP.
					data = useItemObj ();
					if (data.mObjectType == OBJECT_ID_DECKRESET) {
						
						string title = "デッキリセット";
						// resetDeck[0] is safe to index here because the empty case was rejected
						// first. Only the first deck's name is shown.
						string msg = "【" + resetDeck [0].mDeckName + "】残り  " + mGameStc.vsDataParam.DeckResetCount.ToString () + "/" + mGameStc.vsDataParam.mDatamatchSetting.mResetCountLimit.ToString ()
							+ "回\nをリセットしますか？" + "\n\n※一度リセットをすると\nリセットしたデッキは元に戻りません。"
								+ "\nまた、予選は" + mGameStc.vsDataParam.mDatamatchSetting.mQualifyingResetLimit.ToString () + "レース\n敗者復活戦は" + mGameStc.vsDataParam.mDatamatchSetting.mRestorationResetLimit.ToString () + "レースの\n残りレース数がないとリセットできません。";
						CommonDialog.createInstance (/*1Button*/true, /*前のが消えるか*/true, /*背景透過しないか*/false, title,
													msg, new CommonDialog.OnClickButton(OnClickDeckReset),
							/*texture*/null, /*buttonObject*/null, /* IsUseDepthMask*/true, /*相対位置のｙ*/-28, /*depth*/true);
					} else {
						string title = "デッキリセット";
						string msg = "【" + resetDeck [0].mDeckName + "】残り  " + mGameStc.vsDataParam.DeckResetCount.ToString () + "/" + mGameStc.vsDataParam.mDatamatchSetting.mResetCountLimit.ToString ()
							+ "回\nCP" + mGameStc.vsDataParam.mDatamatchSetting.mResetDeckNeedCP.ToString() + "を使用してリセットしますか？" + "\n\n※一度リセットをすると\nリセットしたデッキは元に戻りません。"
								+ "\nまた、予選は" + mGameStc.vsDataParam.mDatamatchSetting.mQualifyingResetLimit.ToString () + "レース\n敗者復活戦は" + mGameStc.vsDataParam.mDatamatchSetting.mRestorationResetLimit.ToString () + "レースの\n残りレース数がないとリセットできません。";
						CommonDialog.createInstance (/*1Button*/true, /*前のが消えるか*/true, /*背景透過しないか*/false, title,
													msg, new CommonDialog.OnClickButton(OnClickDeckReset),
						                            /*texture*/null, /*buttonObject*/null, /* IsUseDepthMask*/true, /*相対位置のｙ*/-28, /*depth*/true);
					}
				} else {
					string title = "エラー";
					string msg = "\n本日のリセット回数を越えてます。" + "\n\n" + mGameStc.vsDataParam.DeckResetCount.ToString () + "/" + mGameStc.vsDataParam.mDatamatchSetting.mResetCountLimit.ToString () + "回";
					CommonDialog.createInstance (/*1Button*/false, /*前のが消えるか*/true, /*背景透過しないか*/false, title,
					                            msg, new CommonDialog.OnClickButton(OnClickYes),
					                            /*texture*/null, /*buttonObject*/null, /* IsUseDepthMask*/true, /*相対位置のｙ*/-28, /*depth*/true);
				}
			} else {
				string title = "エラー";
				string msg = "\n準決勝以降の進出デッキは\nリセットできません。";
				CommonDialog.createInstance( /*1Button*/false, /*前のが消えるか*/true, /*背景透過しないか*/false, title,
				                            msg, new CommonDialog.OnClickButton(OnClickYes),
				                            /*texture*/null, /*buttonObject*/null, /* IsUseDepthMask*/true, /*相対位置のｙ*/-28, /*depth*/true );
			}
		}
	}

	/// <summary>
	/// Decides whether the reset button starts enabled. It returns false when the deck list is
	/// empty, or when any deck has block type 3 or higher. It also returns false when checkNextRace
	/// finds no program or one with block ID 0, or when mResetCountLimit is 0. Unlike the click
	/// handler, it does not check the reset count or items.
	/// </summary>
	bool checkReset(List<DMatchDeck> checkDeck)
	{
		bool checkFlag = true;

		if (checkDeck.Count == 0) {
			checkFlag = false;
		}
		// 準決勝での条件判定も必要
		for (int i = 0; i < checkDeck.Count; i++) {
			DMatchDeck useDeck = checkDeck [i];
			if (useDeck.mBlockType >= 3 && useDeck.mBlockType != 0) {
				checkFlag = false;
			}
		}

		DateTime nowTime = DOCMTimeUtil.getLocalNow();

		DMatchProgram prog = mGameStc.vsDataParam.checkNextRace(nowTime);

		if (prog == null || prog.mDMatchBlockID == 0) {
			checkFlag = false;
		}

		if (mGameStc.vsDataParam.mDatamatchSetting.mResetCountLimit == 0) {
			checkFlag = false;
		}
		
		return checkFlag;
	}

	/// <summary>
	/// Sends the reset request for the first deck in resetDeck, so it relies on the confirmation
	/// having been shown only for a non-empty list. The payment object is either one ticket, or a
	/// count of DeckResetPayCp of the type useItemObj returned. The reply is polled once per frame
	/// like the other tasks, and every reply code ends with a dialog, Term and a null task.
	/// </summary>
	IEnumerator ResetDatamatchDeck()
	{
		//	任意の用紙を書き、POSTする「ResetDatamatchDeckReqPacket」クラスのインスタンスを用意する。
		ResetDatamatchDeckReqPacket request = new ResetDatamatchDeckReqPacket();
		request.mUserID	= GameContext.instance.mUserData.mUserID;
		request.mDMatchDeckID = resetDeck [0].mDMatchDeckID;
		ObjectData useobj = new ObjectData ();
		ObjectData itemobj = useItemObj ();
		if (itemobj != null) {
			useobj.mObjectType = itemobj.mObjectType;
			if (useobj.mObjectType == OBJECT_ID_DECKRESET) {
				useobj.mNum = 1;
			} else {
				// Without a ticket, the amount sent is DeckResetPayCp rather than
				// mResetDeckNeedCP, the value shown in the confirmation text.
				useobj.mNum = (uint)mGameStc.vsDataParam.DeckResetPayCp;
			}
		}
		request.mNeedObj = useobj;
		Debug.Log("useobj=" + request.mNeedObj.mObjectType);

		//	送信する。
		TaskBase testTask = new TaskBase(request);
		
		while(null != testTask)
		{
			testTask.Proc();
			Debug.Log("(testTask.GetStat()=" + testTask.GetStat().ToString());
			
			TaskBase.TASK_STAT stat		= testTask.GetStat();
			if(stat != TaskBase.TASK_STAT.STAT_DONE) {
				yield return null;
				continue;
			}
			
			ResetDatamatchDeckRepPacket result = testTask.GetResult() as ResetDatamatchDeckRepPacket;
			Debug.Log("GetDatamatchDeckRepPacket mServerResult: " + result.mServerResult.reply_code);
			
			if( result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				//	結果を使って、任意の処理をする。
				mGameStc.vsDataParam.MDeck.Clear();
				mGameStc.vsDataParam.MMatchEntry.Clear();
				mGameStc.vsDataParam.MMatchEntryStatus.Clear();
				if (request.mNeedObj.mObjectType == OBJECT_ID_DECKRESET) {
					mGameStc.vsDataParam.useItem (OBJECT_ID_DECKRESET, (int)request.mNeedObj.mNum);
				}
				GameContext.instance.mUserData.mGamePoint = result.mGamePoint;
				Debug.Log ("mGameStc.vsDataParam.DeckResetCount =" + mGameStc.vsDataParam.DeckResetCount);
				// Emptying resetDeck makes a further reset click show the "no deck registered"
				// error until the list is reloaded.
				resetDeck.Clear ();
				string title = "完了";
				string msg = "\nリセット完了しました。";
				CommonDialog.createInstance( /*1Button*/false, /*前のが消えるか*/true, /*背景透過しないか*/false, title,
				                            msg, new CommonDialog.OnClickButton(OnClickYes),
				                            /*texture*/null, /*buttonObject*/null, /* IsUseDepthMask*/true, /*相対位置のｙ*/-28, /*depth*/true );
				
				testTask.Term(); testTask = null;
				
			}else if( result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_CANNOT_RESET_DECK )
			{
				Debug.Log("reply_code == SERVER_RESULT.SERVER_RESULT_CANNOT_RESET_DECK");
				
				stringDialogCreate("エラー", "\n残りレース数がたりない為\nデッキリセットできません。");
				
				testTask.Term(); testTask = null;
			}
			else if( result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_DECK_ALREADY_RESETED )
			{
				Debug.Log("reply_code == SERVER_RESULT.SERVER_RESULT.SERVER_RESULT_DECK_ALREADY_RESETED");
				
				stringDialogCreate("エラー", "\nそのデッキは既にリセット済みの為\nデッキリセットできません。");

				testTask.Term(); testTask = null;
				
			}else if( result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OVER_RESETCOUNTLIMIT )
			{
				Debug.Log("reply_code == SERVER_RESULT.SERVER_RESULT.SERVER_RESULT_OVER_RESETCOUNTLIMIT");

				stringDialogCreate("エラー", "\n本日のリセット回数オーバーの為\nデッキリセットできません。");

				testTask.Term(); testTask = null;
			}
			else
			{
				Debug.Log("reply_code ==" + result.mServerResult.reply_code);

				// Unlisted reply codes are appended to the message so the code is visible in the
				// dialog.
				stringDialogCreate("エラー", "\nデッキリセットできませんでした。\n" + result.mServerResult.reply_code);
				
				testTask.Term(); testTask = null;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Shows a one-button dialog at y offset -28 that closes itself through OnClickYes.
	/// </summary>
	void stringDialogCreate(string title, string msg)
	{
		CommonDialog.createInstance( /*1Button*/false, /*前のが消えるか*/true, /*背景透過しないか*/false, title,
		                            msg, new CommonDialog.OnClickButton(OnClickYes),
		                            /*texture*/null, /*buttonObject*/null, /* IsUseDepthMask*/true, /*相対位置のｙ*/-28, /*depth*/true );
	}

	/// <summary>
	/// Button number 1 is the confirm button of the reset dialog. The dialog is destroyed for
	/// either button, after the coroutine has been started.
	/// </summary>
	void OnClickDeckReset(GameObject dialog, int buttonNo)
	{
		if (buttonNo == 1) {
			StartCoroutine(ResetDatamatchDeck());
		}
		Destroy (dialog.gameObject);
	}

	// データマッチ勝負（対戦）中でなければ、対戦選択(50番)シーンに行く
	void OnClickVsDataRace( IUIObject obj )
	{
		StartCoroutine(GetDatamatchDeckPacket());
	}
	/// <summary>
	/// Re-fetches the deck list, then routes the race button. First it updates DeckResetCount. When
	/// at least one deck came back, it also clears the entry, entry-status and locked-horse lists
	/// and stores each deck in MDeck by its ID; a duplicate ID overwrites the earlier entry. It
	/// then appends the entry info, entry status and locked horses. Finally it uses `day`, three
	/// flags and the next program's block type to pick a scene or a dialog.
	/// </summary>
	IEnumerator GetDatamatchDeckPacket()
	{
		GetDatamatchDeckReqPacket req = new GetDatamatchDeckReqPacket();
		req.mUserID	= GameContext.instance.mUserData.mUserID;
		TaskBase testTask = new TaskBase(req);
		
		while(null != testTask)
		{
			testTask.Proc();
			
			TaskBase.TASK_STAT stat		= testTask.GetStat();
			if(stat != TaskBase.TASK_STAT.STAT_DONE) {
				yield return null;
				continue;
			}
			
			GetDatamatchDeckRepPacket result = testTask.GetResult() as GetDatamatchDeckRepPacket;
			Debug.Log("GetDatamatchDeckRepPacket mServerResult: " + result.mServerResult.reply_code);

			bool entryFg = false;
			bool semiFinalFg = false;
			bool finalFg = false;
			
			GameContext context = GameContext.instance;
			// デッキリセット回数取得
			mGameStc.vsDataParam.DeckResetCount = result.mDeckResetCount;
			Debug.Log("mGameStc.vsDataParam.DeckResetCount =" + mGameStc.vsDataParam.DeckResetCount);

			// The three lists are cleared only when the reply has decks. With zero decks, the
			// AddRange calls below append to whatever the lists already hold.
			if(result.mDeck.Length > 0)
			{
				mGameStc.vsDataParam.MMatchEntry.Clear();
				mGameStc.vsDataParam.MMatchEntryStatus.Clear();
				mGameStc.vsDataParam.MLockedHorseIDList.Clear();

				for(int i=0; i<result.mDeck.Length; i++)
				{
					VsDataParam.DeckData deck = new VsDataParam.DeckData();
					deck.mMatchDeck = result.mDeck[i];
					Debug.Log("deck.mMatchDeck.mDMatchDeckID =" + deck.mMatchDeck.mDMatchDeckID);
					// mMatchDeck.mDMatchDeckID をキーにVsDataParam.DeckDataを入れる
					if(mGameStc.vsDataParam.MDeck.ContainsKey((int)deck.mMatchDeck.mDMatchDeckID))
					{
						mGameStc.vsDataParam.MDeck[(int)deck.mMatchDeck.mDMatchDeckID] = deck;
					}else{
						mGameStc.vsDataParam.MDeck.Add((int)deck.mMatchDeck.mDMatchDeckID, deck);
					}
					// デッキIDが0でなければフラグたて
					if(deck.mMatchDeck.mDMatchDeckID != 0)
					{
						// entryFg becomes true when any returned deck has a non-zero ID.
						entryFg = true;
					}
					if(deck.mMatchDeck.mBlockType == 3){
						semiFinalFg = true;
					}else if(deck.mMatchDeck.mBlockType == 4){ // 決勝
						finalFg = true;
					}
					// 選出(第17回対応があるか無いか)
					semiFinalFg = semiFinalFg || GameStatic.instance.vsDataParam.checkSemiFinalFlag((int)deck.mMatchDeck.mDMatchDeckID);
				}
			}
			
			mGameStc.vsDataParam.MMatchEntry.AddRange(result.mEntryInfo);
			mGameStc.vsDataParam.MMatchEntryStatus.AddRange(result.mEntryStatus);
			if (result.mLockedHorseIDLen > 0) {
				int key = 0;
				foreach(DMatchLockedHorse horseId in result.mLockedHorseID)
				{
					Debug.Log("result.mLockedHorseID["+ key + "]="+ horseId.mHorseID.ToString());
				}

			}
			
			// mLockedHorseID
			mGameStc.vsDataParam.MLockedHorseIDList.AddRange(result.mLockedHorseID);
			
			Debug.Log("entryFg = "+entryFg);
			
			DateTime nowTime = DOCMTimeUtil.getLocalNow();
			
			DMatchProgram prog = mGameStc.vsDataParam.checkNextRace(nowTime);
			// type is 0 when there is no next program, so every `type >= 3` test below fails in
			// that case.
			int type = (prog != null) ? mGameStc.vsDataParam.getBlockType(prog.mDMatchBlockID) : 0;
			// A missing program, or a program ID of 0, means entries are closed. The closing
			// dialog is shown whatever `day` is.
			if(prog != null && prog.mDMatchProgramID != 0){
				if(day == TODAY.WEEKDAY){ // 月-金
					if(entryFg)
					{
						context.ChangeScene(GameContext.Scene.VsSelect);  // 対戦選択シーンに移る
					}else{
						context.ChangeScene(GameContext.Scene.VsHorseEntry);  // ようそうろくシーンに移る
					}
				}else if(day == TODAY.SATURDAY){ // 土
					if(entryFg)
					{
						if(semiFinalFg)
						{
							context.ChangeScene(GameContext.Scene.VsSelect);  // 対戦選択シーンに移る

						}else{
							// Worked case: on SATURDAY with entryFg true and semiFinalFg false, a
							// next program of block type 3 shows the consolation dialog and stays
							// on this scene. Block type 2 goes to VsSelect.
							if(type >= 3)
							{
								string title = "準決勝";
								string msg = "予選残念だったね・・・\n次はがんばろうね♪";
								CommonDialog.createInstance( /*ok1ボタン*/true, /*前のが消えるか*/true, /*背景透過しないか*/false, title,
								                            msg, new CommonDialog.OnClickButton(OnClickYes),
								                            /*texture*/umako1, /*buttonObject*/null, /* IsUseDepthMask*/true, /*相対位置のｙ*/-28, /*depth*/true );
							}else{
								context.ChangeScene(GameContext.Scene.VsSelect);  // 対戦選択シーンに移る
							}
						}
					}else{
						if(type >= 3)
						{
							string title = "準決勝";
							string msg = "予選残念だったね･･･\n次はがんばろうね♪";
							CommonDialog.createInstance( /*ok1ボタン*/false, /*前のが消えるか*/true, /*背景透過しないか*/false, title,
							                            msg, new CommonDialog.OnClickButton(OnClickYes),
							                            /*texture*/umako1, /*buttonObject*/null, /* IsUseDepthMask*/true, /*相対位置のｙ*/-28, /*depth*/false );
						}else
						{
							context.ChangeScene(GameContext.Scene.VsHorseEntry);  // ようそうろくシーンに移る
						}
					}
				}else if(day == TODAY.SUNDAY){ // 日
					// On SUNDAY, only a deck with block type 4 leads to VsSelect. Everyone else
					// gets the cheer message.
					if(finalFg)
					{
						context.ChangeScene(GameContext.Scene.VsSelect);  // 対戦選択シーンに移る
					}else{
						
						string title = "";
						string msg = "今日は応援の日！！\n\n画面中央下の応援ボタンから\n応援しよう♪";
						
						CommonDialog.createInstance( /*ok1ボタン*/false, /*前のが消えるか*/true, /*背景透過しないか*/false, title,
						                            msg, new CommonDialog.OnClickButton(OnClickYes),
						                            /*texture*/umako1, /*buttonObject*/null, /* IsUseDepthMask*/true, /*相対位置のｙ*/-28, /*depth*/false );
					}
				}
			}else{
				DialogOUEN("レース受付終了", "\n本日の受付は終了いたしました。\nレース結果は対戦履歴よりご覧下さい。");
			}
			
			testTask.Term(); testTask = null;
			yield return null;
		}
	}
	/// <summary>
	/// Shared close callback for the one-button dialogs. It only destroys the dialog object.
	/// </summary>
	void OnClickYes(GameObject dialog,int no)
	{
		Destroy(dialog.gameObject);
	}
	
	// オート競争
	void OnClickAutoRace( IUIObject obj )
	{
		// The flag set here is cleared again by Start the next time this scene starts.
		if (!GameContext.instance.isAutoRace) {
			GameContext.instance.isAutoRace = true;
		}
		mGameCtx = GameContext.instance;
		GameContext.instance.ChangeScene( GameContext.Scene.RaceSelect );
	}

	// 順位戦用ランキングボタン
	void OnClickVsRaceRanking( IUIObject obj )
	{
		// vsDataParam.MUrl is set to 1 before the Ranking scene is entered.
		GameStatic.instance.vsDataParam.MUrl = 1;
		stopBGM ();
		GameContext.instance.ChangeScene( GameContext.Scene.Ranking );
	}

	void OnClickClose( IUIObject obj )
    {
        // Clicks are ignored while LevelLoader.exist() returns true.
        if (LevelLoader.exist())
        {
            return;
        }

		stopBGM ();
		// After the first accepted click, the handler is detached, so later clicks cannot call
		// ChangeScene again.
		buttonClose_.RemoveValueChangedDelegate( OnClickClose );
		GameContext.instance.ChangeScene( GameContext.Scene.Main );
        

	}

	// 応援選択ボタンを押した
	public void OnClickDataVsVote( IUIObject obj )
	{
		// 応援選択画面にいく
		GameContext.instance.ChangeScene( GameContext.Scene.Ouen );

	}

	// データッマッチ（閲覧用）
	public void OnClickDataVsReplay( IUIObject obj )
	{
		// データマッチ閲覧画面にいく
		GameContext.instance.ChangeScene( GameContext.Scene.VsData );
		return;
	}

	void OnClickOUEN(GameObject dialog, int buttonNo)
	{
		Destroy (dialog.gameObject);
	}

	public void playBGM()
	{
		// Creates the BGM object at most once while bgm_ is set, parented under this object, and
		// starts it immediately.
		if (null == bgm_) {
			GameObject go = GameObject.Instantiate (bgmPrefab_) as GameObject;
			go.transform.parent = this.transform;
			bgm_ = go.GetComponent< AudioFadeEffect >();
			
			bgm_.play ();
		}
	}
	
	public void stopBGM()
	{
		if (bgm_ != null) {
			// stopOverScene is called before the reference is dropped. A later playBGM will then
			// instantiate a fresh prefab.
			bgm_.stopOverScene();
			bgm_ = null;
		}
	}

	// 設定された値から、ページがどの期間なのかを判断し
	// データッマッチ（閲覧用）のボタン管理用にページの種類を判断する
	private void setToday()
	{
		bool checkFlag = false;
		// Scans the blocks in order. Block type 1 sets WEEKDAY but keeps scanning, and the first
		// block of type 2, 3 or 4 sets the day and stops the scan. For example, types [1, 1, 3]
		// end on SATURDAY and [1, 4] end on SUNDAY. An empty MBlock leaves `day` unchanged.
		foreach(DMatchBlock data in mGameStc.vsDataParam.MBlock)
		{
			switch (data.mBlockType) {
				// 予選
				case 1:
				day = TODAY.WEEKDAY;
				break;
				// 準決勝
				case 2:
				day = TODAY.SATURDAY;
				checkFlag = true;
				break;
				// 敗者復活戦
				case 3:
				day = TODAY.SATURDAY;
				checkFlag = true;
				break;
				// 決勝
				case 4:
				day = TODAY.SUNDAY;
				checkFlag = true;
				break;
			default:
				break;
			}
			if(checkFlag){
				break;
			}
		}
	}

	/// <summary>
	/// Opens a one-button dialog at y offset -10 that OnClickOUEN destroys, and returns the dialog
	/// object to the caller.
	/// </summary>
	public GameObject DialogOUEN(string title, string msg)
	{
		return CommonDialog.createInstance( /*1Button*/false, /*前のが消えるか*/true, /*背景透過しないか*/false, title,
		                                   msg, new CommonDialog.OnClickButton(OnClickOUEN),
		                                   /*texture*/null, /*buttonObject*/null, /* IsUseDepthMask*/true, /*相対位置のｙ*/-10, /*depth*/true );
	}

	// データッマッチ（閲覧用）
	private void changeVsDataOpen()
	{
		// The ranking button depends only on the owners flag, independent of mDatamatchAvailable.
		if (GameStatic.getOwnersFlag ()) {
			DataVsRaceRanking.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		} else {
			DataVsRaceRanking.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}

		// The vote button starts disabled, and only the SUNDAY case or the value-2 branch enable
		// it.
		DataVsVote.SetControlState (UIButton.CONTROL_STATE.DISABLED);
		// mDatamatchAvailable 1 without the owners flag is not 2, so it falls through to the final
		// branch. Race and replay are then disabled.
		if( (mGameCtx.mUserData.mDatamatchAvailable == 1) && GameStatic.getOwnersFlag() )
		{
			// 利用可能
			setToday();
			DataVsRace_object.SetActive(true);
			DataVsRace_close.SetActive(false);
			switch (day) {
			case TODAY.WEEKDAY:
				DataVsVote.SetControlState (UIButton.CONTROL_STATE.DISABLED);
				Debug.Log ("TODAY=WEEKDAY");
				break;
			case TODAY.SATURDAY:
				DataVsVote.SetControlState (UIButton.CONTROL_STATE.DISABLED);
				Debug.Log ("TODAY=SATURDAY");
				break;
			case TODAY.SUNDAY:
				DataVsVote.SetControlState (UIButton.CONTROL_STATE.NORMAL);
				Debug.Log ("TODAY=SUNDAY");
				break;
			default:
				break;
			}
		}
		else if(mGameCtx.mUserData.mDatamatchAvailable == 2 )
		{
			// 応援だけ
			DataVsVote.SetControlState (UIButton.CONTROL_STATE.NORMAL);
			Debug.Log("mGameCtx.mUserData.mDatamatchAvailable == 2");
			DataVsRace.SetControlState (UIButton.CONTROL_STATE.DISABLED);
			DataVsReplay.SetControlState (UIButton.CONTROL_STATE.DISABLED);
			DataVsRace_close.SetActive(true);
			DataVsRace_object.SetActive(false);
		}
		else
		{
			Debug.Log ("TODAY=非開催");
			DataVsRace.SetControlState (UIButton.CONTROL_STATE.DISABLED);
			DataVsReplay.SetControlState (UIButton.CONTROL_STATE.DISABLED);
			DataVsRace_close.SetActive(true);
			DataVsRace_object.SetActive( false );
		}
	}

	/// <summary>
	/// Returns true only when MDeck holds that deck ID and the deck's block type is 3 or higher. It
	/// returns false for an empty MDeck or an unknown ID.
	/// </summary>
	private bool checkSemiFinal(int mDMatchDeckID)
	{
		bool ret = false;
		if(mGameStc.vsDataParam.MDeck.Count != 0 && mGameStc.vsDataParam.MDeck.ContainsKey(mDMatchDeckID))
		{
			VsDataParam.DeckData deck = mGameStc.vsDataParam.MDeck[mDMatchDeckID];
			if(deck.mMatchDeck.mBlockType >= 3) // 敗者復活戦
			{
				ret = true;
			}
		}else{
			// デッキIDが違うので0
			ret = false;
		}
		return ret;
	}

	// 指定したアイテムの数を返す
	private int checkItemNum(int objectId)
	{
		// Returns the count of the last inventory entry whose type matches, or 0 when none
		// matches. For example, entries of that type with counts 2 and then 5 give 5.
		int ret = 0;
		ObjectData[] objectList = mGameCtx.mUserData.mInventories;
		foreach(ObjectData items in objectList)
		{
			if(items.mObjectType == objectId)
			{ 
				ret = (int)items.mNum;
			}
		}
		return ret;
	}

	// 使うアイテムにデッキリセット券がある場合はそれを使うようなObjectDataを返す
	// デッキリセット券がない場合はCPを使う
	private ObjectData useItemObj()
	{
		// Returns the matching ticket entry from the inventory when one exists with a non-zero
		// count. Otherwise it returns a new object of type 1. Callers compare mObjectType against
		// OBJECT_ID_DECKRESET to tell ticket payment from the other payment path.
		ObjectData ret = new ObjectData ();
		ObjectData[] objectList = mGameCtx.mUserData.mInventories;
		ObjectData item = new ObjectData ();
		foreach (ObjectData items in objectList) {
			if (items.mObjectType == OBJECT_ID_DECKRESET) {
				item = items;
			}
		}
		if (item != null && item.mNum != 0) {
			ret = item;
		} else {
			ret.mObjectType = 1;
		}
		return ret;
	}

	void Update()
	{

	}
}
