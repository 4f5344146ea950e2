/*
 * Runs the tutorial's account steps: a guest is asked to enter a name, and any invite message
 * returned by that entry is shown in a campaign window. It then checks the quest reward, asks the
 * review service for a store review, waits for the app to resume, and claims the review reward
 * from the server using the stored review code. The server request is polled each frame through
 * reviewTask_, and its reply is synced into the user data. A final state reports the user ID
 * through a platform-specific sendLtv call.
 */
using UnityEngine;
using PlayMakerCustom;

public class QUEST_TUTORIAL_06 : FieldQuestBase
{
		public GameObject nameEntryPrefab_;
		public GameObject messageWindowPrefab_;
		/// <summary>
		/// Set only when the app comes back from pause; WaitReceive_Update waits on it.
		/// </summary>
		private bool resume_;
		private _NetTask.TaskBase reviewTask_;
		/// <summary>
		/// Makes the first ReviewCheck_Update run the start checks, while later frames only poll.
		/// </summary>
		private bool once_ = true;

		private void Awake ()
		{
				DontDestroyOnLoad (gameObject);
				allMask (true);							// 全体マスク
				QuestMng.mask_FeildMenu (true); 		// フィールドメニューマスク
				MainMenuCamera.LockCamera (true);
		}

		// 消滅（チュートリアルが終了した）
		private void OnDestroy ()
		{
				// カメラ横回り再開
				MainMenuCamera.LockCamera (false);
				// フィールドメニューマスク
				QuestMng.mask_FeildMenu (false);
				// The screen mask is lifted last, after the camera and the field menu are
				// unlocked.
				allMask (false);
		}

		private void UserNameCheck_Enter ()
		{
				GameContext instance = GameContext.instance;
				//名前入力
				if (instance.isGuest) {
						// Only guests are asked for a name: any dialog held in m_dialog is
						// destroyed before the name entry dialog replaces it, and registered users
						// skip ahead with cancel.
						MainMenuCamera.LockCamera (true);
						ObjectUtil.destroyGameObject (ref m_dialog);
						m_dialog = instance.mCommonDialogDB.createDialog (CommonDialog.ID.StartNameEntry, onClickNameEntry, true, -22f);			
				} else {
						send (ActionBase.Event.cancel);
				}
		}
	
		private void UserNameCheck_Update ()
		{
				;
		}

		private void Use_Enter ()
		{
				// ok is sent before the name entry object is built, and its result arrives later
				// through onFinishNameEntry.
				send (ActionBase.Event.ok);
				m_dialog = (GameObject)Instantiate (nameEntryPrefab_);
				SeqBootNew seqBootNew = m_dialog.GetComponent<SeqBootNew> ();
				seqBootNew.setState (SeqBootNew.State.Guest_Init);
				seqBootNew.onFinishGuest_ = onFinishNameEntry;
		}

		private void OnDialogReturn (string msg)
		{
				send (ActionBase.Event.cancel);
		}

		private void OnDialogOK (string msg)
		{
				send (ActionBase.Event.ok);
				m_dialog = (GameObject)Instantiate (nameEntryPrefab_);
				SeqBootNew seqBootNew = m_dialog.GetComponent<SeqBootNew> ();
				seqBootNew.setState (SeqBootNew.State.Guest_Init);
				seqBootNew.onFinishGuest_ = onFinishNameEntry;
		}

		private void onClickNameEntry (GameObject dialog, int buttonNo)
		{
				// Any non-negative button closes the dialog and moves on; a negative number is
				// ignored.
				if (0 <= buttonNo) {
						ObjectUtil.destroyGameObject (ref m_dialog);
						send (ActionBase.Event.ok);
				}
		}
	
		private void onFinishNameEntry ()
		{
				// The web button is enabled again if it exists in the common menu.
				GameObject webButton = GameObject.Find ("/CommonMenu/ScreenPlacementLeft/QuestInfo/ButtonWeb");
				if (null != webButton) {
						ObjectUtil.enableButton (true, webButton.GetComponent<UIButton> ());
				}

				//招待文言
				string message = m_dialog.GetComponent<SeqBootNew> ().inviteMessage_;

				// The invite text was read from SeqBootNew above, before its object is destroyed
				// here, since the component goes with the object.
				ObjectUtil.destroyGameObject (ref m_dialog);

				// With no invite message no campaign window is built, and cancel is sent.
				if (string.IsNullOrEmpty (message)) {
						send (ActionBase.Event.cancel);
				} else {
						//ダイアログ生成
						m_dialog = (GameObject)Instantiate (messageWindowPrefab_);
						m_dialog.transform.parent = this.transform;
						m_dialog.transform.position = new Vector3 (0, 0, -12);
						// The fields are pulled from the message by key: TEXT, ITEM, ID, NUM and
						// URL all feed the campaign window.
						string text = MsgParser.getString (message, "TEXT");
						int item = MsgParser.getInt (message, "ITEM");
		int id = MsgParser.getInt(message, "ID");
		int num = MsgParser.getInt (message, "NUM");
		string url = MsgParser.getString(message, "URL");
		m_dialog.GetComponent<CampaignCommon>().set( item, num, id, "招待登録プレゼント(1/2)", text, url, OnClick );

		send (ActionBase.Event.ok);
				}
	}

	//メッセージ有
	private void onClickInvite (GameObject dialog, int buttonNo)
	{
			// Same rule as onClickNameEntry: any non-negative button closes the dialog and sends
			// ok.
			if (0 <= buttonNo) {
					ObjectUtil.destroyGameObject (ref m_dialog);
					send (ActionBase.Event.ok);
			}
		
	}

	public void RewardCheck_Update(){
		ActionBase.Event _event = ActionBase.Event.cancel;
		// 報酬の判定
		_NetTask.ObjectData reward = proceedResult_.mReceiveObject[0];
		// ok only when the first received object exists with a count above zero; every other case
		// sends cancel.
		if (reward != null) 
		{
			uint rewardNum = reward.mNum;
			if (rewardNum > 0)
			{
				// 報酬あり
				_event = ActionBase.Event.ok;
			}
		}
		send(_event);
	}

	public void ReviewCheck_Enter(){
		once_ = true;
	}
	public void ReviewCheck_Update(){
		// A review is possible only when the service connected successfully and reports its review
		// flag, and the user holds a review code.
		bool _reviewFlag = (NoahHandler.instance.mConnectResult == NoahUnity.Noah.ResultState.SUCCESS && NoahUnity.Noah.Instance.GetReviewFlag());
		bool _codeCheck = GameContext.instance.mUserData.mReviewCode != string.Empty;
		if(once_){
			once_ = false;
			if(_reviewFlag && _codeCheck){
				// A flag of 0 asks the service for a review and then falls through to the polling
				// below in the same frame; 1 fires already and -1 fires cancel.
				switch(GameStatic.GetReviewRewardFlag()){
				case 0: // 0:報酬考慮前,
					NoahUnity.Noah.Instance.Review(null);
					break;
				case 1:// 1:報酬考慮済,
					Fsm.Event("already");
					return;
				case -1:// -1:失敗
					Fsm.Event("cancel");
					return;
				}
			}else{
				send(ActionBase.Event.cancel);
				return;
			}
		}

		// On later frames the flag is polled: 1 sends ok, -1 sends cancel, and any other value
		// keeps waiting.
		switch(GameStatic.GetReviewRewardFlag()){
		case 1:// 1:報酬考慮済,
			send(ActionBase.Event.ok);
			break;
		case -1:// -1:失敗
			send(ActionBase.Event.cancel);
			break;
		default:
			;
			break;
		}
	}

	private void OnApplicationPause(bool pause)
	{
		// ポーズが解除された時にレスポンスする（事後resumeじゃない)
		if (pause)
		{
			// Unity calls this with true on pause and false on return, so resume_ is true only
			// after the app comes back.
			resume_ = false;
		}
		else
		{
			resume_ = true;
		}
	}

	public void WaitReceive_Enter() 
	{
		// Cleared on entry, so only a return that happens after this state starts counts.
		resume_ = false;
	}

	public void WaitReceive_Update()
	{
		if( resume_ )
		{
			send(ActionBase.Event.ok);
		}
	}

	public void ReceiveReviewReward_Enter()
	{
		string _reviewCode = GameContext.instance.mUserData.mReviewCode;
		_NetTask.ReceiveCampaignRewardReqPacket _packet = new _NetTask.ReceiveCampaignRewardReqPacket();
		_packet.mUserID = GameContext.instance.mUserData.mUserID;
		// The review code is sent both as the password and as the campaign code.
		_packet.mPassword = _reviewCode;
		_packet.mCampaignCode = _reviewCode;
		reviewTask_ = new _NetTask.TaskBase(_packet);
	}

	private bool CreateRewardDialog( _NetTask.ObjectData rewardItem
		, _NetTask.ReceiveCampaignRewardRepPacket result )
	{
		GameContext gameContext = GameContext.instance;
		ObjectParam.ObjectInfo objectInfo;
		if( !gameContext.mObjectParam.TryGetObjectInfo( (_NetTask.OBJECT_TYPE)(rewardItem.mObjectType), out objectInfo ) )
		{
			return false;
		}
		GameObject getItemDialog;
		if( objectInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE )
		{
			_NetTask.HorseData horseData;
			// Item horses are looked up by object type minus 5000; for example, type 5012 gives
			// key 12.
			if( !gameContext.mItemHorseDataParam.TryGetItemHorseData( (uint)(objectInfo.mObjectType)-5000, out horseData ) )
			{
				return false;
			}
			getItemDialog = ItemGetDialog.createInstance( horseData, OnClickButton, true, CommonDialog.ID.GetItemSerialNo, -22, ItemGetDialog.BackType.Rich );
		}
		else
		{
			getItemDialog = ItemGetDialog.createInstance( rewardItem, OnClickButton, true, CommonDialog.ID.GetItemSerialNo, -22, ItemGetDialog.BackType.Rich );
		}
		// Title and body come from the server message and overwrite the dialog's texts; true is
		// returned even if no dialog object came back.
		string TITLE = MsgParser.getString( result.mMessage, "TITLE" );
		string BODY = MsgParser.getString( result.mMessage, "BODY" );

		if( getItemDialog != null )
		{
			ItemGetDialog itemGetDialog = getItemDialog.GetComponent< ItemGetDialog >();
			itemGetDialog.title_.Text = TITLE;
			itemGetDialog.text_.Text = BODY;
		}
		return true;
	}

	public void ReceiveReviewReward_Update()
	{
		// Without a task, nothing can be polled, so the state cancels.
		if( reviewTask_ == null )
		{
			send(ActionBase.Event.cancel);
			return;
		}

		// Advances the request every frame; states other than done send nothing, so the state
		// keeps polling.
		reviewTask_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = reviewTask_.GetStat();
		switch(stat)
		{
		case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
			_NetTask.ReceiveCampaignRewardRepPacket resultData = reviewTask_.GetResult() as _NetTask.ReceiveCampaignRewardRepPacket;
			// 受取成功
			if( resultData.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK )
			{
				// ここは失敗すらしないはずだけど
				_NetTask.ObjectData rewardItem = resultData.mReward;
				_NetTask.ReceiveCampaignRewardReqPacket request = reviewTask_.GetRequest() as _NetTask.ReceiveCampaignRewardReqPacket;
				_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(GameContext.instance.mUserData);
				helper.Update( request, resultData );

				// An object type of 0 means the reply carried no reward item, and cancel is sent.
				if( rewardItem.mObjectType == 0 )
				{
					// 報酬なし
					send(ActionBase.Event.cancel);
				}
				else
				{
					if( !CreateRewardDialog( rewardItem, resultData ) )
					{
						send(ActionBase.Event.cancel);
					}
					else
					{
						send(ActionBase.Event.ok);
					}
				}
			}
			else
			{
				CommonDialog.CommonDialogDB commonDB = GameContext.instance.mCommonDialogDB;
				// Already-received and wrong-code replies show an error dialog and still send ok;
				// any other error sends cancel.
				if( resultData.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_ALREADY_RECEIVED )
				{
					// 既に受け取り済み
					commonDB.createDialog( CommonDialog.ID.ErrorAlreadyGetSerialNo, OnClickButton, true, -22 );
					send(ActionBase.Event.ok);
				}
				else if( resultData.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_WRONG_CODE )
				{
					// シリアルナンバーが正しくない
					commonDB.createDialog( CommonDialog.ID.ErrorWrongSerialNo, OnClickButton, true, -22 );
					send(ActionBase.Event.ok);
				}
				else
				{
					// 意味不明のエラーだった。　もうどうしようもない。
					send(ActionBase.Event.cancel);
				}
			}
			// Every finished reply, good or bad, clears the URL scheme and then ends and drops the
			// task.
			GameStatic.clearURLScheme();
			reviewTask_.Term();
			reviewTask_ = null;
			break;
		}
	}

	private void OnClickButton(GameObject dialog, int buttoNo)
	{
		if( buttoNo >= 0 )
		{
			// The dialog is destroyed only for a non-negative button, but ok is sent in every
			// case.
			Destroy(dialog);
		}
		send(ActionBase.Event.ok);
	}

	private void NormalTutorialEnd_Update()
	{
		string _value = GameContext.instance.mUserData.mUserID.ToString();
		// Only Android and iPhone report, each with its own code; on other platforms the state
		// just sends ok.
		switch( Application.platform )
		{
		case RuntimePlatform.Android:
			FoxPlugin.sendLtv(2055, _value);
			break;
		case RuntimePlatform.IPhonePlayer:
			FoxPlugin.sendLtv(2053, _value);
			break;
		}
		send(ActionBase.Event.ok);
	}
}
