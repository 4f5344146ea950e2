/*
 * Drives a training and gacha tutorial, then shows the player's system messages. Most methods are
 * paired _Enter/_Update/_Exit handlers that wait for scene objects at fixed paths and report
 * outcomes through send. The gacha steps share mGP, mGPOld and remainCard to decide whether to
 * draw again, set cards or finish. CardSelectWait places a pointer over each card and hides it
 * once the card is used. The message steps share task_, messageIDs_ and messageIdx: they fetch
 * headers, then fetch one body per valid ID, and show each body in a sheet until the player closes
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using _NetTask;
using PlayMakerCustom;

public class QUEST_TUTORIAL_08 : FieldQuestBase
{
	private void Awake()
	{
		// The object persists across scene loads, and OnDestroy releases the field-menu mask, the
		// masks and the camera lock that are set here.
		DontDestroyOnLoad(gameObject);
		allMask(true);
		QuestMng.mask_FeildMenu();

		MainMenuCamera.LockCamera(true);
	}

	/// <summary>
	/// Copied from mScene_InfoTrain2 every frame once a state has found that scene component.
	/// </summary>
	public int getNumAddHorses;
	private GameObject mPointObj;
	/// <summary>
	/// Number of cards still missing out of totalNeedCard. MaskEquipWin_Update sets it, and each
	/// ItemGetWait_Enter lowers it by one.
	/// </summary>
	int remainCard;
	/// <summary>
	/// GP snapshot taken in GetGachaHorse_Enter; ItemGetWait_Update waits until the current GP
	/// differs from it.
	/// </summary>
	public uint mGPOld;
	public uint mGP;
	CommonDialog commonDialogScrpt = null;
	Scene_InfoTrain2 mScene_InfoTrain2;
	public List<GameObject> mHorseCardPrefab;
	public List<InfoTrainItemHorse> mInfoTrainItemHorse;

	/// <summary>
	/// Compacted IDs of the valid message headers; unused trailing slots stay 0, which
	/// GetMessageBody_Enter treats as the end of the list.
	/// </summary>
	private ulong[] messageIDs_;
	private int messageIdx;
	private MessageBody messageBody_;
	private bool messageEnd_;
	public GameObject sheetPrefab;
	private const float DialogZ = -20f;
	private GameObject dialog_;

	void Start ()
	{
		// Pointer prefab that CardSelectWait_Enter instantiates once for each card.
		mPointObj = (GameObject)AssetBundleManager.ResourcesLoad ("Tutorial/GUI/PointPrefab");
	}
	
	private void Update ()
	{		
		if (mScene_InfoTrain2 != null)
		{
			getNumAddHorses = mScene_InfoTrain2.getNumAddHorses();
		}
	}

	private void OnDestroy() 
	{
		QuestMng.mask_FeildMenu(false);
		allMask(false);
		MainMenuCamera.LockCamera(false);
	}

	public void waitTrainUpButton_Enter()
	{
		QuestMng.maskColliderAndText(QuestMng.MaskID._MapTrainUp, false);
		MainMenuCamera.LockCamera(true);

		makeMask();
	}

	public void waitTrainUpButton_Update()
	{
		{
			string path = "/SceneRoot/MapUnitTrainingPrefab(Clone)";
			// Both lookups run every frame, so "cancel" and "ok" can both be sent in the same
			// frame when both objects exist.
			bool isFind = isFindObjectInterval_True(path);
			if (isFind) {
				send(ActionBase.Event.cancel);
			}
		}
		--mInterval;
		{
			string path = "/InfoTrainScene2Prefab";
			bool isFind = isFindObjectInterval_True(path);
			if (isFind) {
				send(ActionBase.Event.ok);
			}
		}
	}

	public void waitTrainUpButton_Exit()
	{
		deleteMask();
	}

	public void waitTrainTouch_Update()
	{
		string path = "/SceneRoot/MapUnitTrainingPrefab(Clone)";
		bool isFind = isFindObjectInterval_NULL(path);
		if (isFind) {
			send(ActionBase.Event.ok);
		}
	}

	public int GachaCost = 100;
	/// <summary>
	/// Card count that MaskEquipWin_Update and CardSelectWait_Enter both use as the target.
	/// </summary>
	private int totalNeedCard = 6;
	public void OpenGachaButton_Update()
	{
		bool isClicking = QuestMng.maskColliderAndText(QuestMng.MaskID._TrainUpList, false);
		if(isClicking) {

			send(ActionBase.Event.ok);
		}
	}


	public void MaskEquipWin_Update()
	{
		GameObject gachaDialog = GameObject.Find("/InfoTrainScene2Prefab");
		if (gachaDialog != null) 
		{
			mGP = GameContext.instance.mUserData.mGamePoint.mGP;
			mScene_InfoTrain2 = gachaDialog.GetComponent<Scene_InfoTrain2>();
			// Decides only after the scene reports it has loaded. For example, with 250 GP, a cost
			// of 100 and 4 cards, remainCard becomes 2 and "gacha" is sent. With too little GP or
			// enough cards, it counts the used cards: "ok" if all are used, otherwise "cardSet".
			// With no cards at all, the count is 0, which equals the total, so "ok" is sent.
			if (mScene_InfoTrain2.isLoaded())
			{
				UIScrollList _scroll = mScene_InfoTrain2.scroll_;
				int total = _scroll.Count;
				remainCard = totalNeedCard-total;
				if((GachaCost <= mGP) && (total < totalNeedCard)) { // GPが足りる＆カードが足りない
					send("gacha");
				}  else {
					int checkNum = 0;
					for (int idx = 0; idx < total; idx ++)
					{
						GameObject obj = _scroll.GetItem(idx).gameObject;
						if (obj == null) { continue; }
						InfoTrainItemHorse infoTrain = obj.GetComponent<InfoTrainItemHorse>();
						if (infoTrain == null) { continue; }
						if (!infoTrain.Used) { continue; }
						checkNum += 1;
					}
					if (total == checkNum)
					{
						send("ok");
					}
					else
					{
						send("cardSet");
					}
				}
			}
		}
	}

	public void waitGachaButton_Update()
	{
		{
			string path = "/Scene_GatchaPrefab";
			bool isFind = isFindObjectInterval_True(path);
			if (isFind) {
				send(ActionBase.Event.ok);
			}
		}
	}

	public void GetGachaHorse_Enter()
	{
		// Both fields take the same value here, so the GP change check in ItemGetWait_Update
		// starts from this snapshot.
		mGPOld = mGP = GameContext.instance.mUserData.mGamePoint.mGP;

		QuestMng.maskSimpleSprite(QuestMng.MaskID._Gacha, false);
		QuestMng.maskColliderAndText(QuestMng.MaskID._GachaButton, false);
	}

	public void GetGachaHorse_Update()
	{
		// mGP is not refreshed in this method, so this compares against the value snapshotted in
		// GetGachaHorse_Enter.
		if (GachaCost > mGP) { // GP が足りないかチェック
			send("ok");
		} else {
			GameObject dialogObject = GameObject.Find("/SceneRoot/CommonDialog(Clone)");
			if (dialogObject != null) {
				send("not_yet");
			}
		}
	}
	
	public void GachaDialogWait_Enter()
	{
		// Clearing the reference lets GachaDialogWait_Update attach its click delegate once for
		// each entry into this state.
		commonDialogScrpt = null;
	}

	public void GachaDialogWait_Update()
	{
		// The null guard keeps the delegate from being added again on every frame once the dialog
		// is found.
		if (commonDialogScrpt == null)
		{
			GameObject buttonObj = GameObject.Find("/SceneRoot/CommonDialog(Clone)");
			if (buttonObj != null) 
			{
				commonDialogScrpt = buttonObj.GetComponent<CommonDialog>();
				if (commonDialogScrpt != null) 
				{
					commonDialogScrpt.addOnClickDelegate(GachaDialogWait_OnClick);
				}
			}
		}
	}
	
	public void GachaDialogWait_OnClick(GameObject dialog, int buttonNo)
	{
		// Button 1 sends "ok"; every other button number, including 0, sends "cancel".
		switch (buttonNo)
		{
		default:
			send("cancel");
			break;
		case 1:
			send("ok");
			break;
		}
	} 

	public void ItemGetDispWait_Update() 
	{
		GameObject dialogObject = GameObject.Find("/SceneRoot/ItemGetDialogPrefab(Clone)");
		if (dialogObject != null) {
			send("ok");
		}
	}

	public void DialogCloseWait_Enter()
	{
		// Input stays locked until DialogCloseWait_Exit unlocks it, so both calls must stay
		// paired.
		UIManager.instance.LockInput();
	}

	public void DialogCloseWait_Update()
	{
		GameObject dialogObject = GameObject.Find("/SceneRoot/CommonDialog(Clone)");
		
		if (dialogObject == null) {
			send("ok");
		}
	}

	public void DialogCloseWait_Exit()
	{
		UIManager.instance.UnlockInput();
	}

	public void ItemGetWait_Enter()
	{
		--remainCard;
	}

	public void ItemGetWait_Update()
	{
		GameObject dialogObject = GameObject.Find("/SceneRoot/ItemGetDialogPrefab(Clone)");
		mGP = GameContext.instance.mUserData.mGamePoint.mGP;
		// アイテム画面閉じた（ガチャ終了）
		if(dialogObject == null &&
		   mGPOld != mGP) {
			if((GachaCost > mGP) || (remainCard <= 0)) { // GPが足りない、またはカードが揃った
				send("ok");
			} else {
				send("not_yet");
			}
		}
	}

	public void SlotExitWait_Enter()
	{
		// Turns the shop close button back on and masks the gacha view again, leaving only the
		// gacha close collider open.
		GameObject obj = GameObject.Find ("/Shop/CloseBtn");
		if (obj != null) {
			obj.GetComponent<UIButton>().controlIsEnabled = true;
		}
		QuestMng.maskColliderAndText(QuestMng.MaskID._GachaButton, true);
		QuestMng.maskSimpleSprite(QuestMng.MaskID._Gacha, true);
		QuestMng.maskCollider(QuestMng.MaskID._GachaClose, false);
	}
	
	public void SlotExitWait_Update()
	{
		GameObject buttonObj = GameObject.Find("/InfoTrainScene2Prefab");
		if (buttonObj != null) 
		{
			send("ok");
		}
	}

	public void CardSelectWait_Enter()
	{
		GameObject gachaDialog = GameObject.Find("/InfoTrainScene2Prefab");
		if (gachaDialog != null) 
		{
			mScene_InfoTrain2 = gachaDialog.GetComponent<Scene_InfoTrain2>();
			UIScrollList _scroll = mScene_InfoTrain2.scroll_;
			int total = _scroll.Count;
			
			mHorseCardPrefab = new List<GameObject>();
			mInfoTrainItemHorse = new List<InfoTrainItemHorse>();
			
			int create = 0;
			int offset = 0;
			// Only the last totalNeedCard items get pointers. For example, with 8 items the offset
			// is 2, so items 2 to 7 are pointed at.
			if (total > totalNeedCard) { offset = total - totalNeedCard;}
			for (int idx = offset; idx < total; idx ++)
			{
				GameObject obj = _scroll.GetItem(idx).gameObject;
				if (obj == null) { continue; }
				InfoTrainItemHorse infoTrain = obj.GetComponent<InfoTrainItemHorse>();
				if (infoTrain == null) { continue; }
				
				// Pointers are parented to this object. The create counter keeps mHorseCardPrefab
				// index-aligned with mInfoTrainItemHorse even when items are skipped.
				GameObject horseCard = (GameObject)Instantiate (mPointObj, new Vector3(80f, 80f, -5f), Quaternion.identity);
				horseCard.transform.parent = transform;
				mHorseCardPrefab.Add(horseCard);
				mHorseCardPrefab[create].transform.localRotation = Quaternion.Euler (0f, 0f, 135f);
				mHorseCardPrefab[create].transform.localScale = new Vector3(-0.8f, 0.8f, 0.8f);
				mHorseCardPrefab[create].transform.GetComponent<PointActionEff>().setDependentObj(obj);
				
				mInfoTrainItemHorse.Add (infoTrain);
				create += 1;
			}
		}
	}
	
	public void CardSelectWait_Update()
	{
		int total = mInfoTrainItemHorse.Count;
		int usedNum = 0;

		bool alloff = true;
		for (int idx = 0; idx < total; idx ++)
		{
			bool used = mInfoTrainItemHorse[idx].Use;
			bool usedpast = mInfoTrainItemHorse[idx].Used;
			bool onoff = true;
			// A pointer stays visible only while its card is neither in use nor used. With all
			// pointers hidden but some cards not yet used, "not_yet" is sent; when every card is
			// used, "ok" is sent, and an empty list gives "ok" at once.
			if (used) { onoff = false; }
			if (usedpast) { onoff = false; ++usedNum; }
			mHorseCardPrefab[idx].SetActive (onoff);

			if (onoff) { alloff = false; }
		}

		if (alloff && total != usedNum) { send("not_yet"); }

		if (total == usedNum) {
			send("ok");
		}
	}

	public void CardSetWait_Enter()
	{
		QuestMng.maskColliderAndText(QuestMng.MaskID._TrainUpSelect, false);
	}
	
	public void CardSetWait_Update()
	{
		GameObject gachaDialog = GameObject.Find("/SceneRoot/CommonDialog(Clone)");
		// Reacts when a common dialog appears, by reapplying the select mask call and sending
		// "ok".
		if (gachaDialog != null) 
		{
			QuestMng.maskColliderAndText(QuestMng.MaskID._TrainUpSelect);
			send("ok");
		}
	}

	public void CommonCloseWait_Update()
	{
		GameObject dialogObject = GameObject.Find("/SceneRoot/CommonDialog(Clone)");
		if (dialogObject == null) {
			send("ok");
		}
	}

	public void EquipExitWait_Enter()
	{
		QuestMng.maskCollider(QuestMng.MaskID._TrainUpClose, false);
	}
	
	public void EquipExitWait_Update()
	{
		GameObject buttonObj = GameObject.Find("/InfoTrainScene2Prefab");
		if (buttonObj == null) 
		{
			send("ok");
		}
	}

	public void WakabaMarkClose_Update()
	{
		// Clears the tutorial flag on the common menu before moving on.
		Scene_CommonMenu.setInTutorial(false);
		send("ok");
	}

	public void GetMessageHeader_Enter()
	{
		GetMessageHeadersReqPacket request = new GetMessageHeadersReqPacket ();
		request.mUserID = GameContext.instance.mUserData.mUserID;
		task_ = new TaskBase (request);
	}

	public void GetMessageHeader_Update()
	{
		task_.Proc ();
		// Polls the header request until it finishes. On success it syncs the user data and then
		// destroys the task; on failure it destroys the task and sends "cancel".
		if (task_.GetStat() == TaskBase.TASK_STAT.STAT_DONE) {
			GetMessageHeadersRepPacket response = task_.GetResult() as GetMessageHeadersRepPacket;
			if(response.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				GetMessageHeadersReqPacket request = task_.GetRequest() as GetMessageHeadersReqPacket;
				new DataSyncHelper(GameContext.instance.mUserData).Update(request, response);
				ObjectUtil.destroyTask(ref task_);

				int valid = 0;
				if(GameContext.instance.mUserData.mMessageHeaders.Length > 0) {
					MessageHeader[] headers = GameContext.instance.mUserData.mMessageHeaders;
					messageIDs_ = new ulong[headers.Length];
					// Keeps only headers whose type is at least 1 and below
					// MESSAGE_TYPE_SYSTEM_MAX, compacted to the front. For example, types 0, 2 and
					// 3 (with 2 and 3 below the max) give the array [id2, id3, 0] and a valid
					// count of 2. Writes land at valid, which is never greater than idx.
					for(int idx = 0; idx < headers.Length; ++idx) {
						messageIDs_[idx] = 0;
						if((int)headers[idx].mMessageType >= 1 && headers[idx].mMessageType < _NetTask.MESSAGE_TYPE.MESSAGE_TYPE_SYSTEM_MAX) {
							messageIDs_[valid] = headers[idx].mMessageID;
							++valid;
						}
					}
				}
				// With no headers, messageIDs_ is not reassigned and valid stays 0, so "cancel" is
				// sent.
				if(valid > 0) {
					messageIdx = 0;
					send("ok");
				} else {
					send("cancel");
				}
			} else {
				ObjectUtil.destroyTask(ref task_);
				send("cancel");
			}
		}
	}

	public void GetMessageBody_Enter()
	{
		// Stops at the end of the array or at the first zero slot. The index advances after the
		// request is built, so the next entry fetches the next ID.
		if(messageIDs_.Length <= messageIdx || messageIDs_[messageIdx] == 0) {
			send("cancel");
			return;
		}
		GetMessageBodyReqPacket request = new GetMessageBodyReqPacket();
		request.mMessageID = messageIDs_[messageIdx];
		task_ = new TaskBase(request);
		++messageIdx;
	}

	public void GetMessageBody_Update()
	{
		// task_ is null when Enter already sent "cancel", so the update does not poll a missing
		// task.
		if(task_ == null) {
			send("cancel");
			return;
		}
		task_.Proc ();
		if (task_.GetStat() == TaskBase.TASK_STAT.STAT_DONE) {
			GetMessageBodyRepPacket response = task_.GetResult() as GetMessageBodyRepPacket;
			if(response.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				messageBody_ = response.mMessageBody;
				GetMessageBodyReqPacket request = task_.GetRequest() as GetMessageBodyReqPacket;
				new DataSyncHelper(GameContext.instance.mUserData).Update(request, response);
				send("ok");
			} else {
				send("cancel");
			}
			// The task is ended and cleared whatever the reply code was.
			task_.Term();
			task_ = null;
		}
	}

	private GameObject createSheet()
	{
		// Any previous sheet is destroyed first, so at most one sheet exists at a time; the new
		// one sits at DialogZ under this object.
		ObjectUtil.destroyGameObject(ref dialog_);
		GameObject dialog = GameObject.Instantiate(sheetPrefab) as GameObject;
		dialog.transform.parent = transform;
		dialog.transform.localPosition = new Vector3(0, 0, DialogZ);
		return dialog;
	}
	
	// ---------------------------------------------------------------
	// CreateMessageWindow() 
	// メッセージ表示
	// ---------------------------------------------------------------
	private void CreateMessageWindow(string title, string body)
	{
		// Reads each field of the message body by key through MsgParser, then hands them to the
		// sheet along with OnClick.
		string message = MsgParser.getString(body, "TEXT");
		int itemkind = MsgParser.getInt(body, "ITEM");
		int itemId = MsgParser.getInt(body, "ID");
		int itemNum = MsgParser.getInt(body, "NUM");
		string url = MsgParser.getString(body, "URL");
		dialog_ = createSheet();
		dialog_.GetComponent<CampaignCommon>().set(itemkind, itemNum, itemId, title, message, url, OnClick);
	}

	// ------------------------------------------------------------------------
	// OnClick() 
	// ボタンが押されたときに呼ばれるコールバック
	// ------------------------------------------------------------------------
	private void OnClick(GameObject dialog, int buttonNo)
	{
		// Button 0 opens the body's URL when one is present and leaves the sheet open. Button 1
		// ends the message and destroys the sheet. Other buttons do nothing.
		switch (buttonNo)
		{
		case 0:
			if(messageBody_ != null) {
				string url = MsgParser.getString(messageBody_.mBody, "URL");
				if(!string.IsNullOrEmpty(url)) {
					WebView.openWebView(url);
				}
			}
			break;
		case 1:
			messageEnd_ = true;
			ObjectUtil.destroyGameObject(ref dialog_);
			break;
		default:
			break;
		}
	}

	public void ShowMessage_Enter()
	{
		messageEnd_ = false;
		CreateMessageWindow(messageBody_.mHeader.mSubject, messageBody_.mBody);
	}

	public void ShowMessage_Update()
	{
		if(messageEnd_) {
			// Replaces every cached header that has the shown message's ID with a new
			// MessageHeader before moving on.
			for(int idx = 0; idx < GameContext.instance.mUserData.mMessageHeaders.Length; ++idx) {
				if(GameContext.instance.mUserData.mMessageHeaders[idx].mMessageID == messageBody_.mHeader.mMessageID) {
					GameContext.instance.mUserData.mMessageHeaders[idx] = new MessageHeader();
				}
			}
			send("ok");
		}
	}
}
