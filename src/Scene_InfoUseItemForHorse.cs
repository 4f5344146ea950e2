/*
 * Shows the player's active horses in a scroll list and lets them spend one of two race-count
 * recovery items on a chosen horse. Start reads three GameContext messages: it runs the start
 * callback, stores the close callback and keeps the preselected horse ID. It then fills in the
 * item names and held counts, starts the coroutine that builds the list and enters SCROLL. A list
 * entry calls SelectItem, which either shows a no-item dialog or moves to SELECT, whose
 * confirmation dialog leads through onClickSelectUseItem to REQUEST. There the use request is
 * polled every frame from Update through mode_. A good reply updates the horse, its entry and the
 * counts and moves to RECIEVE; an error moves to REQUEST_FAILED, and every result dialog returns
 * to SCROLL through onClickOK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using _NetTask;

public class Scene_InfoUseItemForHorse : InfoListBase
{
	/// <summary>
	/// Local position given to the warning object when createWarnMessage first creates it under
	/// this scene.
	/// </summary>
	public static readonly Vector3 WarnPos = new Vector3(0,0,-0.8f);
	public static readonly Vector3 InfoPos = new Vector3(0, 110, -17.0f);

	// シーンのステート
	public enum State
	{
		/// <summary>
		/// Resting state; every result dialog and the cancel button come back here, and its Init
		/// does nothing.
		/// </summary>
		SCROLL,
		/// <summary>
		/// Entered from SelectItem only when at least one of the chosen item is held; its Init
		/// opens the confirmation dialog.
		/// </summary>
		SELECT,
		/// <summary>
		/// Input is locked in REQUEST_Init and released in REQUEST_Term, so the player cannot act
		/// while the request is in flight.
		/// </summary>
		REQUEST,
		/// <summary>
		/// Reached on an error reply code or a task error; shows the failure dialog naming the
		/// horse.
		/// </summary>
		REQUEST_FAILED,
		/// <summary>
		/// Reached only after a SERVER_RESULT_OK reply has been applied; shows the completion
		/// dialog.
		/// </summary>
		RECIEVE,
	}

	/// <summary>
	/// Each value doubles as an index into useItemForHorseListEntryPrefabs_ through
	/// GetUseItemTypeID.
	/// </summary>
	public enum USE_ITEM_TYPE
	{
		/// <summary>
		/// Value 0, so this type uses prefab element 0.
		/// </summary>
		SPRACECOUNT_RECOVER = 0
	}

	/// <summary>
	/// Never reassigned in this class, so every switch on it takes the SPRACECOUNT_RECOVER branch.
	/// </summary>
	private USE_ITEM_TYPE useItemType = USE_ITEM_TYPE.SPRACECOUNT_RECOVER;

	private GameContext gameContext = null;

	// 現役馬リストの項目（アクティブにして表示する）
	public GameObject[] useItemForHorseListEntryPrefabs_ = null;

	// 現役馬情報
	public SpriteText horseNumText_ = null;
	// 現役馬ラベル
	public SpriteText labelNumText_ = null;

	// 馬情報プレハブ
	public GameObject	horseInfoPrefab_ = null;
	// 予告メッセージのプレファブ
	public GameObject	warnMessagePrefab_ = null;

	// 選択中の購入品情報
	ObjectParam.ObjectInfo	selectItemInfo = null;                  //This Item Use

	//上段アイテム名
	public SpriteText		textItem1Name = null;
	//下段アイテム名
	public SpriteText		textItem2Name = null;

	//総所持数　上段
	public SpriteText		textItem1TotalNum = null;
	//総所持数　下段
	public SpriteText		textItem2TotalNum = null;

	// 選択馬情報
	private GameObject	horseInfo_ = null;
	// 選択馬予告
	private GameObject	warnMessage_ = null;

	//タイトルテキスト
	public SpriteText		textTitle_ = null;


	// クローズ時に呼ばれるコールバック関数
	ObjectUtil.OnFinishDelegate	onCloseDelegate_ = null;

	// 馬の最大頭数
	private int			stallMax_ = 0;

	// 選択位置です
	private int selectIndex_ = 0;

	// 選択馬情報
	private _NetTask.HorseData selectHorse_ = null;

	//アイテムID
	_NetTask.OBJECT_TYPE	useItemID1;
	/// <summary>
	/// Both IDs come from the list entry class in Start; setTextAllUseItemNum reads them to show
	/// the held count in the upper and lower rows.
	/// </summary>
	_NetTask.OBJECT_TYPE	useItemID2;

	/// <summary>
	/// Stays 0 when no HorseID message arrives; updateLoad moves the matching horse to the top of
	/// the list.
	/// </summary>
	private ulong selectHorseID = 0;

	/// <summary>
	/// Every dialog here is built through it, with the setString calls made just before
	/// createDialog.
	/// </summary>
	private CommonDialog.CommonDialogDB	dialogDB = null;

    /// <summary>
    /// Set switches the state; Update advances the current state once per frame.
    /// </summary>
    private Util.Mode<Scene_InfoUseItemForHorse, State>	mode_ = null;

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	// 開始
	public override void Start()
	{
		base.Start();
		
		gameContext	= GameContext.instance;

		dialogDB = gameContext.mCommonDialogDB;

		mode_ = new Util.Mode<Scene_InfoUseItemForHorse, State>(this);

		// コールバック
		object	param	= null;
		// The start callback runs at once, while the close callback is only stored and runs later
		// from OnClickClose.
		if(gameContext.receiveMessage(GameContext.MessageID.StartCallback, ref param))
		{
			ObjectUtil.OnFinishDelegate func = param as ObjectUtil.OnFinishDelegate;
			if(func != null)
			{
				func();
			}
		}
		// 終了時のコールバック
		if (gameContext.receiveMessage(GameContext.MessageID.CloseCallback, ref param))
		{
			onCloseDelegate_ = param as ObjectUtil.OnFinishDelegate;
		}
		//選択した馬の情報
		if(gameContext.receiveMessage(GameContext.MessageID.HorseID, ref param))
		{
			// Unboxing cast: the message must carry a boxed ulong, or the cast throws
			// InvalidCastException.
			selectHorseID = (ulong)param;
		}


		horseInfo_ = null;

		// Closing goes through OnClickClose so the stored close callback runs before the scene is
		// destroyed.
		closeButton_.SetValueChangedDelegate(OnClickClose);

		switch (useItemType)
		{
			//出走権利回復
			case USE_ITEM_TYPE.SPRACECOUNT_RECOVER:

				useItemID1 = UseSPRaceCountRecoverForHorseListEntry.GetUseItemID1();
				useItemID2 = UseSPRaceCountRecoverForHorseListEntry.GetUseItemID2();

				ObjectParam.ObjectInfo	itemInfo;
				ObjectParam.ObjectInfo	itemInfo2;

				textTitle_.Text = "出走権利";
				labelNumText_.Text = "現役馬";

				//アイテムデータ取得
				gameContext.mObjectParam.TryGetObjectInfo	(useItemID1, out itemInfo);
				gameContext.mObjectParam.TryGetObjectInfo	(useItemID2, out itemInfo2);

				textItem1Name.Text = itemInfo.mName;
				textItem2Name.Text = itemInfo2.mName;

				setTextAllUseItemNum();

			break;
		}

		
		// 現役馬リスト構築
		rebuildList();
		
		// 選択ステートへ
		mode_.Set(State.SCROLL);
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void rebuildList()
	{
		// Entries are built by a coroutine so their creation is spread over several frames.
		StartCoroutine(updateLoad());
	}

	private IEnumerator updateLoad()
	{
		UserData userData = gameContext.mUserData;
		Listing.ActiveHorse list = new Listing.ActiveHorse(userData.mHorseData);
		stallMax_ = 0;
		// The capacity shown after the slash is the number of BUILD_EXTRA_FAC facilities; three
		// such facilities give a denominator of 3.
		foreach(FacilityData facility in gameContext.mUserData.mFacilities)
		{
			if(facility != null && facility.mType == (ushort)OBJECT_TYPE.BUILD_EXTRA_FAC)
			{
				++stallMax_;
			}
		}
		yield return 0;
		// The array is sized to the list count and filled in getNext order until getNext returns
		// null.
		int horseCount = list.Count;
		//馬の数
		setHorseNumText(horseCount);

		// 0の時飛ばしていたけど常に見せる
		createWarnMessage(horseCount);

		// ソートを掛けなければならない
		HorseData[] data = new HorseData[horseCount];
		List<HorseData> dataList = new List<HorseData>();      //リスト化

		uint index = 0;
		HorseData horse = list.getNext();
		while(horse != null)
		{
			data[index] = horse;
			++index;
			horse = list.getNext();
		}

		OrderLog orderLog = gameContext.mActiveOrderLog;
		// Sorting by the active order log makes the list follow the player's saved horse order.
		HorseData[] orderedHorseData = orderLog.order(data, horseCount);

		for(int i = 0; i < orderedHorseData.Length; i++)
		{
			// Moves the preselected horse to the front: a later match is inserted at index 0, and
			// a match that is already first is simply added and stays first. Example: order A, B,
			// C with B selected becomes B, A, C.
			if(dataList.Count > 0 && orderedHorseData[i].mUniqueID == selectHorseID)
			{
				dataList.Insert(0,orderedHorseData[i]);
				continue;
			}

			dataList.Add(orderedHorseData[i]);
		}

		HorseData[] data2 = dataList.ToArray();

		yield return 0;

		GameObject obj = null;
		CustomScroll scrollList		= scroll_.gameObject.GetComponent<CustomScroll>();
		CustomSlider	customSlider = scroll_.GetComponent<CustomSlider>();

		Texture2D texBase = null;
		Texture2D texMark = null;

		foreach(HorseData entry in data2)
		{
			texBase = IconTextureLoader.loadHorseBase(entry.mFurColor);
			texMark = IconTextureLoader.loadHorseMark(entry.mFaceMarking);

			// The prefab is picked by item type, element 0 for race-count recovery.
			obj		= GameObject.Instantiate(useItemForHorseListEntryPrefabs_[GetUseItemTypeID()]) as GameObject;

			switch (useItemType)
			{
				case USE_ITEM_TYPE.SPRACECOUNT_RECOVER:
					UseSPRaceCountRecoverForHorseListEntry item = obj.GetComponent<UseSPRaceCountRecoverForHorseListEntry>();
					item.Parent = scrollList;
					item.set(entry,texBase,texMark,this);
					break;
			}
			
			// Entries are appended in data2 order, so a scroll index maps back to the same horse;
			// REQUEST_Proc relies on this through selectIndex_.
			scroll_.AddItem(obj);

			customSlider.setSliderSize();

			// One entry per frame; the slider is resized after each add so it matches the list as
			// it grows.
			yield return 0;
		}

	}
	
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	void SCROLL_Init()
	{
		
	}

	// 選択
	public void SelectItem(int _selectIndex,_NetTask.HorseData _horse,_NetTask.OBJECT_TYPE _selectItemID)
	{
		// アイテムID取得
		selectIndex_ = _selectIndex;
		selectHorse_ = _horse;

		// selectItemInfo and selectHorse_ are read later by SELECT_Init, REQUEST_Init and the
		// dialogs, so both are stored before any state change.
		gameContext.mObjectParam.TryGetObjectInfo(_selectItemID,out selectItemInfo);

		//所持品数を確認して未所持の場合はエラーダイアログを表示する
		uint haveItemNum = gameContext.getNumObjects	(selectItemInfo.mObjectType);

		// The count is unsigned, so this is true only for zero; the no-item dialog returns to
		// SCROLL through onClickOK.
		if (haveItemNum <= 0)
		{
			dialogDB.setString(CommonDialog.ParamID.ItemName, selectItemInfo.mName);
			dialogDB.setString(CommonDialog.ParamID.HorseName, selectHorse_.mName);
			dialogDB.createDialog(CommonDialog.ID.NotSPRaceCountRecover, onClickOK);
		}
		else
		{
			mode_.Set(State.SELECT);
		}
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	void SELECT_Init()
	{
		// Only the two recovery item types open a dialog; any other type leaves the scene in
		// SELECT with no dialog.
		switch (selectItemInfo.mObjectType)
		{
			//出走権利回復
			case _NetTask.OBJECT_TYPE.SPRACECOUNT_RECOVER_1:

				dialogDB.setString(CommonDialog.ParamID.ItemName, selectItemInfo.mName);
				dialogDB.setString(CommonDialog.ParamID.HorseName, selectHorse_.mName);
				dialogDB.createDialog(CommonDialog.ID.RaceRightsRecovery, onClickSelectUseItem);

				break;

			//出走権利フル回復
			case _NetTask.OBJECT_TYPE.SPRACECOUNT_RECOVER_2:

				dialogDB.setString(CommonDialog.ParamID.ItemName, selectItemInfo.mName);
				dialogDB.setString(CommonDialog.ParamID.HorseName, selectHorse_.mName);
				dialogDB.createDialog(CommonDialog.ID.RaceRightsFullRecovery, onClickSelectUseItem);

				break;
		}
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	void REQUEST_Init()
	{
		// 入力ロック
		UIManager.instance.LockInput();

		UseItemForHorseReqPacket packet = new UseItemForHorseReqPacket();
		packet.mUserID		= gameContext.mUserData.mUserID;
		packet.mHorseID		= selectHorse_.mUniqueID;
		packet.mItem		= (ushort)selectItemInfo.mObjectType;                                         //使用アイテムの指定

		//アイテム毎にパケット内容を変更
		switch (selectItemInfo.mObjectType)
		{
			//出走権利回復
			case _NetTask.OBJECT_TYPE.SPRACECOUNT_RECOVER_1:

				// Both item types consume exactly one item per use.
				packet.mItemNum = 1;
				break;

			//出走権利フル回復
			case _NetTask.OBJECT_TYPE.SPRACECOUNT_RECOVER_2:

				packet.mItemNum = 1;
				break;
		}

		// パケット作成
		task_ = new TaskBase(packet);
	}
	
	void REQUEST_Proc()
	{
		// While the task is neither DONE nor ERROR, the state stays REQUEST and is polled again
		// next frame.
		task_.Proc();
		if(task_.GetStat() == TaskBase.TASK_STAT.STAT_DONE)
		{
			UseItemForHorseRepPacket reply = (task_.GetResult() as UseItemForHorseRepPacket);
			if (reply.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
			{
				switch (useItemType)
				{
					//出走権利回復
					case USE_ITEM_TYPE.SPRACECOUNT_RECOVER:

						//通信後の情報更新処理
						selectHorse_.mSpRaceCount = reply.mHorseData.mSpRaceCount;

						//アイテム毎に異なるクラスを使用
						UseSPRaceCountRecoverForHorseListEntry item = scroll_.GetItem(selectIndex_).gameObject.GetComponent<UseSPRaceCountRecoverForHorseListEntry>();
						// The entry is found again by selectIndex_ and shows the new race count
						// returned by the server.
						item.SetRaceRightsWithSetAllButonDisable(selectHorse_.mSpRaceCount);


						// 通信
						UseItemForHorseReqPacket req = (task_.GetRequest() as UseItemForHorseReqPacket);
						DataSyncHelper helper = new DataSyncHelper(gameContext.mUserData);
						// The held counts are refreshed after the sync, so they reflect the user
						// data as it stands after it.
						helper.Update(req, reply);
	
						setTextAllUseItemNum();

						break;
				}

				// 受信
				mode_.Set(State.RECIEVE);
			}
			else
			{
				mode_.Set(State.REQUEST_FAILED);
			}
		}
		else if(task_.GetStat() == TaskBase.TASK_STAT.STAT_ERROR)
		{
			// ダメ
			mode_.Set(State.REQUEST_FAILED);
		}
	}

	/// <summary>
	/// Ends any task still held and releases the input lock taken in REQUEST_Init.
	/// </summary>
	void REQUEST_Term()
	{
		if(task_ != null)
		{
			task_.Term();
			task_ = null;
		}
		
		// 入力ロック解除
		UIManager.instance.UnlockInput();
	}

	void REQUEST_FAILED_Init()
	{
		dialogDB.setString(CommonDialog.ParamID.HorseName, selectHorse_.mName);
		dialogDB.createDialog(CommonDialog.ID.RaceRightsRecoveryFailed, onClickOK);
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	void RECIEVE_Init()
	{
		dialogDB.setString(CommonDialog.ParamID.HorseName, selectHorse_.mName);
		dialogDB.createDialog(CommonDialog.ID.RaceRightsRecoveryComplete, onClickOK);
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	void Update()
	{
		mode_.Proc();
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void setHorseNumText(int num)
	{
		// Shows horses over capacity; for example, 3 horses and 4 facilities give "3/4".
		horseNumText_.Text = string.Format("{0}/{1}", num, stallMax_);
	}
	
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	public void OnClickClose(IUIObject obj)
	{
		// obj may be null when this is reached from onClickWarnButton.
		if(onCloseDelegate_ != null)
		{
			onCloseDelegate_();
		}

		ObjectUtil.destroyGameObject(ref horseInfo_);

		OnClose();
		Destroy(this.gameObject);
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	// 情報を閉じる
	public void closeInfo()
	{
		ObjectUtil.destroyGameObject(ref horseInfo_);
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	// 告知メッセージ生成
	private void createWarnMessage(int count)
	{
		// With any horses the warning is hidden if it exists; with none it is created once and
		// reused later.
		if(count > 0)
		{
			if(warnMessage_ != null)
			{
				warnMessage_.SetActive(false);
			}
			return;
		}
		CommonWarning.KeyID id = CommonWarning.KeyID.ActiveList;

		if(null == warnMessage_)
		{
			warnMessage_ = GameObject.Instantiate(warnMessagePrefab_) as GameObject;
			warnMessage_.transform.parent			= this.transform;
			warnMessage_.transform.localPosition	= WarnPos;
		}
		else
		{
			warnMessage_.SetActive(true);
		}
		CommonWarning warning	= warnMessage_.GetComponent<CommonWarning>();
		// The warning's button leads to onClickWarnButton, which closes this scene and opens the
		// farm.
		warning.set(id, onClickWarnButton, CommonWarning.ButtonType.Farm, 0, false);
	}

	private void onClickWarnButton(bool shop)
	{
		OnClickClose(null);
		// The scene is closed first, so its close callback runs before the scene change.
		gameContext.ChangeScene(GameContext.Scene.Farm);
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void onClickSelectUseItem(GameObject dialog, int buttonNo)
	{
		// A negative button number leaves the dialog open and the state at SELECT.
		if (buttonNo < 0)
		{
			// 何もなければ何もしない
			return;
		}

		//受信
		if (0 <= buttonNo)
		{
			// Button 0 cancels back to SCROLL and any higher number sends the request; the dialog
			// is destroyed in both cases.
			if (1 <= buttonNo)
			{
				mode_.Set(State.REQUEST);
			}
			else
			{
				mode_.Set(State.SCROLL);
			}
			Destroy(dialog);
		}
	}

	private void onClickOK(GameObject dialog, int buttonNo)
	{
		// Used by every result dialog, whatever the button, to return to SCROLL.
		mode_.Set(State.SCROLL);
		Destroy(dialog);

	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private uint GetUseItemTypeID()
	{
		// Enum-to-index conversion used to pick the list entry prefab.
		return (uint)useItemType;
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void setTextAllUseItemNum()
	{
		setTextItem1TotalNum(useItemID1);
		setTextItem2TotalNum(useItemID2);
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//現在のアイテム所持数のテキストを更新
	private void setTextItem1TotalNum(_NetTask.OBJECT_TYPE objectType)
	{
		uint haveItemNum = gameContext.getNumObjects(objectType);

		StringBuilder strB = GameStatic.getTempStrBuilder();
		// Colour tags wrap the number and the unit; for example, 5 held gives
		// "[#fbd829]5[#d7d8d8]枚".
		strB.AppendFormat("[#fbd829]{0}[#d7d8d8]枚", haveItemNum);
		string haveItemText = strB.ToString();

		textItem1TotalNum.Text = haveItemText;
	}
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//現在のアイテム所持数のテキストを更新
	private void setTextItem2TotalNum(_NetTask.OBJECT_TYPE objectType)
	{
		uint haveItemNum = gameContext.getNumObjects(objectType);

		StringBuilder strB = GameStatic.getTempStrBuilder();
		strB.AppendFormat("[#fbd829]{0}[#d7d8d8]枚", haveItemNum);
		string haveItemText = strB.ToString();

		// Same format as the upper row, shown in the lower row.
		textItem2TotalNum.Text = haveItemText;
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------
}
