/*
 * Base class for quest state machines. Its Name_Enter, Name_Update and Name_Exit methods act as
 * states that advance by sending ok, cancel, not_yet or error. The start state sends a start
 * packet only for a quest with no start time yet. The proceed state sends a finish packet and
 * keeps the reply in proceedResult_. The reward states build a dialog from the first received
 * object in that reply, and the remove state updates quest data, removes the quest and destroys
 * this object. task_ holds the network task between Enter, Update and Exit. isBlockInput records
 * whether input was already locked on entry, so Exit unlocks only a lock it took itself.
 */
using UnityEngine;
using System;
using PlayMakerCustom;
using _NetTask;

public class QuestBase : ActionBase
{
	//	<summary>
	//	タスク
	//	</summary>
	public TaskBase						task_					= null;

	//	<summary>
	//	クエスト
	//	</summary>
	public QUEST_ID						questID_				= QUEST_ID.QUEST_NONE;

	//	<summary>
	//	プロシート実行した
	//	</summary>
	public	bool						isProceed				= false;

	//　<summary>
	//　プロシート結果保存用
	//　</summary>
	public	ProceedQuestRepPacket		proceedResult_			= null;

	//　<summary>
	//　入力ブロック状態保存用
	//　</summary>
	bool								isBlockInput			= false;

	//	<summary>
	//	ダイアログ
	//	</summary>
	public GameObject					m_dialog;

	private CommonDialog.ID				DialgMssID				= CommonDialog.ID.RewardForQuest;
	private float						m_offsetZ				= -13.0f;

	/// <summary>
	/// When pXp equals nXp, ItemGet shows no XP effect and moves on at once.
	/// </summary>
	private UInt32						pXp						= 0;
	private UInt32						nXp						= 0;

	public GameObject					mXpUpObj;

	private	GameObject					errDialog_;

	/// <summary>
	/// Call counter shared by the three find helpers; each call increments it, and only calls made
	/// at an even value search the scene.
	/// </summary>
	public	int							mInterval				= 0;

	//	<summary>
	//	入力ブロック
	//	</summary>
	protected void lockInput()
	{
		UIManager uiMana = UIManager.instance;
		uiMana.LockInput();
	}

	//	<summary>
	//	強制入力ブロック解除
	//	</summary>
	protected void	forceUnlockInput()
	{
		UIManager uiMana = UIManager.instance;
		// Calls UnlockInput until blockInput reads false, instead of unlocking once.
		while (uiMana.blockInput)
		{
			uiMana.UnlockInput();
		}
	}

	//	<summary>
	//	破棄されるときに呼ばれるイベント
	//	</summary>
	private void OnDestroy()
	{
		ObjectUtil.destroyTask(ref task_);
	}

	public void Awake()
	{

	}

	//	<summary>
	//	クエスト進行開始処理
	//	</summary>
	public void StartProceedQuest_Enter()
	{
		ProceedQuestReqPacket proceedQuestReq = new ProceedQuestReqPacket();
		proceedQuestReq.mUserID = GameContext.instance.mUserData.mUserID;
		proceedQuestReq.mProceeding = QUEST_PROCEEDING.QUEST_PROCEEDING_START;
		proceedQuestReq.mQuestData = QuestMng.instance.getEventQuest(questID_);

		// 開始日時が0の場合のみ進行パケットを送る。
		if ( 0 == proceedQuestReq.mQuestData.mStartDateTime )
		{
			task_ = new TaskBase( proceedQuestReq );
		}

		isBlockInput = UIManager.instance.blockInput;
		// Input is locked only if it was not already locked, so StartProceedQuest_Exit knows
		// whether to unlock it.
		if (!isBlockInput)
		{
			lockInput();
		}
	}

	public void StartProceedQuest_Update()
	{
		if( task_ != null )
		{
			// The task is advanced once per frame and checked for completion each time.
			task_.Proc();

			TaskBase.TASK_STAT stat = task_.GetStat();
			if (stat == TaskBase.TASK_STAT.STAT_DONE)
			{
				ProceedQuestRepPacket packet = (ProceedQuestRepPacket)task_.GetResult();

				// サーバからのレスポンスを確認する
				if (packet.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
				{
					ProceedQuestReqPacket proceedQuestReq = (ProceedQuestReqPacket)task_.GetRequest();
					DataSyncHelper dsh = new DataSyncHelper(GameContext.instance.mUserData);
					// On success, the request and reply are merged into the local user data before
					// ok is sent.
					dsh.Update(proceedQuestReq, packet);

					// クエスト参加
					send(Event.ok);
				}
				else if (packet.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_NG_NOT_EVENT_OPEN)
				{
					// 時期じゃない
					send(Event.not_yet);
				}
				else
				{
					send(Event.error);
				}
			}
		}
		else
		{
			// No packet was needed because the quest already has a start time.
			send("ok");
		}
	}
	public void StartProceedQuest_Exit()
	{
		if (task_ != null)
		{
			task_.Term();
			task_ = null;
		}

		// Unlocks only if StartProceedQuest_Enter took the lock itself.
		if (!isBlockInput)
		{
			UIManager.instance.UnlockInput();
		}
	}

	//	<summary>
	//	クエスト進行処理
	//	</summary>
	public void ProceedQuest_Enter()
	{
		ProceedQuestReqPacket proceedQuestReq = new ProceedQuestReqPacket();
		proceedQuestReq.mUserID = GameContext.instance.mUserData.mUserID;
		proceedQuestReq.mProceeding = QUEST_PROCEEDING.QUEST_PROCEEDING_FINISH;
		proceedQuestReq.mQuestData = QuestMng.instance.getEventQuest(questID_);
		// Unlike the start state, the finish request is always sent, and isProceed is reset until
		// a successful reply arrives.
		task_ = new TaskBase(proceedQuestReq);

		isBlockInput = UIManager.instance.blockInput;
		if( !isBlockInput )
		{
			lockInput();
		}
		isProceed = false;
	}

	public void ProceedQuest_Update()
	{
		task_.Proc();

		TaskBase.TASK_STAT stat = task_.GetStat();
		if( stat == TaskBase.TASK_STAT.STAT_DONE )
		{
			ProceedQuestRepPacket packet = (ProceedQuestRepPacket)task_.GetResult();

			// Stored whatever the reply code is; only an OK reply sets isProceed.
			proceedResult_ = packet;

			// サーバからのレスポンスを確認する
			if (packet.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
			{
				ProceedQuestReqPacket proceedQuestReq = (ProceedQuestReqPacket)task_.GetRequest();
				DataSyncHelper dsh = new DataSyncHelper(GameContext.instance.mUserData);
				dsh.Update(proceedQuestReq, packet);

				// クエスト参加
				send(Event.ok);
				isProceed = true;	// プロシート実行済み
			}
			else if (packet.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_NG_NOT_EVENT_OPEN)
			{
				// 時期じゃない
				send(Event.not_yet);
			}
			else
			{
				send(Event.error);
			}
		}
	}

	//　<summary>
	//　クエスト受注進行状態終了
	//　</summary>
	public void ProceedQuest_Exit()
	{
		ObjectUtil.destroyTask(ref task_);
		if( !isBlockInput )
		{
			UIManager.instance.UnlockInput();
		}
	}

	public void IsProceed_Update()
	{
		if( isProceed )
		{
			send(Event.ok);
		}
		else
		{
			send(Event.cancel);
		}
	}

	public virtual void ReceiveReward_Enter()
	{
		DialgMssID = CommonDialog.ID.RewardForQuest;
		ReceiveReward_CommentEntry();
	}

	public virtual void ReceiveInstallReward_Enter()
	{
		DialgMssID = CommonDialog.ID.RewardForInstall;
		ReceiveReward_CommentEntry();
	}

	public void ReceiveReward_CommentEntry()
	{
		forceUnlockInput();

		// Only the first received object is shown, so a reply with no received objects would fail
		// here.
		ObjectData objData = proceedResult_.mReceiveObject[0];
		if( objData != null )
		{
			GameContext context = GameContext.instance;
			ObjectParam.ObjectInfo objType;
			// An unknown object type or horse entry returns without a dialog, so m_dialog stays
			// null and ReceiveReward_Update sends ok on its next call.
			if( !context.mObjectParam.TryGetObjectInfo( (OBJECT_TYPE)objData.mObjectType, out objType ) )
			{
				// 不正な報酬
				return ;
			}
			if( objType.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE )
			{
				// 馬
				HorseData data;
				// The horse table is indexed from OBJ_ITEM_HORSE_TOP, so a type of that value plus
				// 3 looks up entry 3.
				if( !context.mItemHorseDataParam.TryGetItemHorseData( (uint)objType.mObjectType - (uint)OBJECT_TYPE.OBJ_ITEM_HORSE_TOP, out data ) )
				{
					// 不正な馬報酬
					return ;
				}
				m_dialog = ItemGetDialog.createInstance(data, ReceiveReward_OnClick, true, DialgMssID, -22.0f, ItemGetDialog.BackType.Normal);
			}
			else
			{
				// それ以外
				UInt32 itemNum = objData.mNum;
				// A zero count or a bonus object creates no dialog, so the state ends on its next
				// Update.
				if( itemNum != 0 )
				{
					if( objData.mObjectType == (UInt32)OBJECT_TYPE.OBJ_FIREWALL_KEY )
					{
						// 防火壁鍵(ギミック解放)は特殊演出
						m_dialog = context.mCommonDialogDB.createDialog( CommonDialog.ID.UnlockFriendRace, ReceiveReward_OnClick, true, -22.0f );
					}
					else if( objData.mObjectType == (UInt32)OBJECT_TYPE.OBJ_ETC_BONUS )
					{
						// ボーナスも特殊演出
					}
					else
					{
						m_dialog = ItemGetDialog.createInstance(objData, ReceiveReward_OnClick, true, DialgMssID, -22.0f, ItemGetDialog.BackType.Normal);
					}
				}
			}
		}
	}
	
	public virtual void ReceiveReward_Update()
	{
		// 報酬画面終了待ち
		if (m_dialog == null)
		{
			Fsm.Event("ok");
		}
	}

	public void ReceiveReward_OnClick(GameObject dialog, int buttonNo)
	{
		// ダイアログ消去
		if (m_dialog != null)
		{
			// The event is sent before the dialog is destroyed; either way exactly one ok is sent.
			Fsm.Event("ok");
			Destroy(m_dialog);
			m_dialog = null;
		}
		else
		{
			Fsm.Event("ok");
		}
	}

	public void RemoveSequence_Enter()
	{
		QuestMng qm = QuestMng.instance;

		// クエストデータを更新する
		qm.UpdateQuestData(GameContext.instance.mUserData.mQuestData);

		// ExitSequence_Update removes the quest and destroys this object; Destroy takes effect at
		// the end of the frame, so the lines after it still run.
		ExitSequence_Update();

		// This compares enum values, so every quest ID up to and including QUEST_TUTORIAL_08
		// counts as a tutorial and starts the next tutorial step.
		if( (int)questID_ <= (int)QUEST_ID.QUEST_TUTORIAL_08 )
		{
			// チュートリアル中であれば
			qm.InvokeTutorial();
		}
		resetQuestMenuFlag();
	}

	public static void resetQuestMenuFlag()
	{
		// Static, so other code can call it; it does nothing if the quest menu object is not in
		// the scene.
		GameObject obj = GameObject.Find( "/CommonMenu/ScreenPlacementLeft/QuestInfo" );
		if( null != obj )
		{
			MainMenuQuestMenu	menu			= obj.GetComponent<MainMenuQuestMenu>();
			menu.resetQuestButton();
		}
	}

	public void ExitSequence_Update()
	{
		forceUnlockInput();

		QuestMng.instance.RemoveQuest(questID_);

		Destroy(gameObject);
	}

	//	<summary>
	//	テキストを判定して表示する
	//	</summary>
	public GameObject createDialog( string name, string txt, Texture2D icon, bool useClose )
	{
		// The icon mask is turned on only when no icon texture is given.
		bool useIcon = false;
		if( icon == null )
		{
			useIcon = true;
		}
		GameObject obj = CommonDialog.createInstance(
			false,						//	cancelEnable
			true,							//	okEnable
			useClose, //	closeEnable
			name,						//	title
			txt,							//	text
			null,							//	cancelButtonText
			"OK",							//	okButtonText
			OnClick,							//	callBack
			icon,							//	useIconTexture
			null,							//	iconFileName
			true,							//	isDefaultBackImage
			m_offsetZ,						//	zOffset
			useIcon							//  useIconMask
			);
		return obj;
	}

	public void OnClick(GameObject dialog, int buttonNo)
	{
		// Button 1 sends ok; button 0 and any other number send cancel.
		switch (buttonNo)
		{
		case 0:   // Cancel
		default:
			Fsm.Event("cancel");
			break;
		case 1:   //  OK
			Fsm.Event("ok");
			break;
		}
	}

// ここから　濃厚機能　//
	public void setQuestValue()
	{
		QuestInfo quest;
		// An unknown quest leaves the dialog strings unchanged; a known quest must have at least
		// four parameters.
		if( !QuestMng.instance.TryGetQuestInfo( questID_, out quest ) )
		{
			// 無い
			return ;
		}

		CommonDialog.CommonDialogDB	dialog		= GameContext.instance.mCommonDialogDB;
		dialog.setString( CommonDialog.ParamID.QuestRequest, quest.mParam[0] );
		dialog.setString( CommonDialog.ParamID.QuestStatus, quest.mParam[1] );
		dialog.setString( CommonDialog.ParamID.QuestValue02, quest.mParam[2] );
		dialog.setString( CommonDialog.ParamID.QuestValue03, quest.mParam[3] );
	}
// ここまで　濃厚機能　//

	//	<summary>
	//	報酬獲得
	//	</summary>
	public void ItemGet_Enter()
	{
		// The XP effect is shown only when the two values differ; its end callback destroys it and
		// sends ok.
		if (nXp != pXp)
		{
			// 取得したXP増加演出の表示
			GameObject xpUpObj = GameObject.Instantiate(mXpUpObj) as GameObject;
			SeqXPUp seqXPUp = xpUpObj.GetComponent<SeqXPUp>();
			seqXPUp.start(pXp, nXp, OnXpEffectEnd, null, null);
		}
	}

	
	public void ItemGet_Update()
	{
		// With no XP change, ok is sent on every Update until the state exits.
		if (nXp == pXp)
		{
			Fsm.Event("ok");
		}
	}

	
	private void OnXpEffectEnd(GameObject obj)
	{
		Destroy(obj);
		Fsm.Event("ok");
	}

	public void Error_Enter()
	{
		forceUnlockInput();

		errDialog_  = CommonDialog.createInstance(
																false								// cancelEnable
																, true								// okEnable
																, false								// closeEnable
																, "ネットワークエラー"				// title
																, "エラーが発生しました。\nログイン画面に戻ります。"	// msg
																, Error_OnClick								// callBack
																, null								// useIconTexture 
												, null, false							// iconFileName, isDefaultBackImage
												, 0.1f								// zOffset
												, true);							// useIconMask
	}
	
	public void Error_OnClick(GameObject dialog, int result)
	{
		// ダイアログ消去
		if (errDialog_ != null)
		{
			Destroy(errDialog_);
			errDialog_ = null;
		}
		
		// 再起動する
		GameContext.instance.Reboot();
	}

	//--------------------------------------------------------------------------
	// 内部メソッド
	//--------------------------------------------------------------------------
	// オブジェクトの取得に隔フレームを設定する
	public GameObject findObjectInterval( string txt )
	{
		GameObject obj = null;
		// Searches only when the shared counter is even: values 0, 2 and 4 search, while 1 and 3
		// return null without looking.
		if( ( mInterval % 2 ) == 0 )
		{
			obj = GameObject.Find( txt );
		}
		mInterval++;

		return obj;
	}

	// オブジェクトの取得に隔フレームを設定する（trueの場合遷移）
	public bool	isFindObjectInterval_True( string txt )
	{
		bool ret = false;
		if( ( mInterval % 2 ) == 0 )
		{
			if( GameObject.Find( txt ) )
			{
				ret = true;
			}
		}
		mInterval++;

		return ret;
	}

	// オブジェクトの取得に隔フレームを設定する（nullの場合遷移）
	public bool	isFindObjectInterval_NULL( string txt )
	{
		bool ret = false;
		if( ( mInterval % 2 ) == 0 )
		{
			// Returns true only on a searching call that finds nothing, so skipped calls never
			// look like "object gone".
			if( GameObject.Find( txt ) == null )
			{
				ret = true;
			}
		}
		mInterval++;

		return ret;
	}
}
