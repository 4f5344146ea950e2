/*
 * Runs a G1 race quest as its own state machine: Update drives mode_ each frame, and each State
 * value pairs with methods named <State>_Init and <State>_Proc. StartProceedQuest reports the
 * quest start to the server, unless the start time is zero, in which case it goes straight to
 * Init. Init sets the dialog sequence length, and Quest, QuestStart and QuestClear show text
 * dialogs whose button choice selects the next state. EndProceedQuest reports completion,
 * ReceiveReward shows each received object in turn, UpdateQuest refreshes the quest list and Term
 * destroys the object. task_ holds the one network request in flight and dialog_ the one open
 * dialog; OnDestroy frees both and unlocks the camera.
 */
using UnityEngine;
using System.Text;

public class QUEST_G1_QUEST : FieldQuestBase
{
	/// <summary>
	/// DisplayReward and QuestProc act as waiting states: nothing in this class leaves them except
	/// a dialog click.
	/// </summary>
	enum State
	{
		StartProceedQuest,
		EndProceedQuest,
		ReceiveReward,
		DisplayReward,
		UpdateQuest,
		Init,
		Term,
		Quest,
		QuestStart,
		QuestClear,
		QuestProc,
	}

    MapManagerScript mapManagerScript_;
	/// <summary>
	/// createDialog looks up mParam[0] as a race program, prints mParam[1] as it is, and formats a
	/// positive mParam[2] as a race time.
	/// </summary>
	_NetTask.QuestInfo questInfo_ = null;
	GameObject dialog_ = null;

	// ウマ娘画像
	public Texture2D umako013_;
	/// <summary>
	/// getIconTexture picks among these textures by quest ID and seqCount_.
	/// </summary>
	public Texture2D umako016_;
	public Texture2D umako017_;
	public Texture2D umako019_;
	public Texture2D umako027_;
	public Texture2D umako046_;

	Util.Mode<QUEST_G1_QUEST, State> mode_ = null;
	/// <summary>
	/// The state OnClickDialog switches to when button 1 is pressed.
	/// </summary>
	State nextState_;
	TextTable textTable_ = null;
	string title_ = string.Empty;
	bool cleared_ = false;
	/// <summary>
	/// seqCount_ is the 1-based number of the current dialog and the two-digit suffix of its text
	/// key; seqNum_ is the sequence length used by the scene-00 quest.
	/// </summary>
	int seqCount_ = 0;
	int seqNum_ = 0;

	/// <summary>
	/// Cursor into result_.mReceiveObject, advanced by getNextReward.
	/// </summary>
	int rewardCount_ = 0;
	_NetTask.ProceedQuestRepPacket result_ = null;

	/// <summary>
	/// 表示するウマ娘のアイコンを取得する.
	/// </summary>
	/// <returns>テクスチャ。</returns>
	Texture2D getIconTexture()
	{
		// For the scene 07–28 quests, dialog 1 shows umako019_, dialog 2 no icon and dialog 3
		// umako017_; the scene-00 quest maps dialogs 1 to 5 to five textures; any other quest or
		// count gets null.
		switch(questID_)
		{
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE07:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE08:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE09:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE10:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE11:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE12:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE13:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE14:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE15:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE16:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE17:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE18:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE19:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE20:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE21:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE22:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE23:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE24:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE25:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE26:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE27:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE28:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE07:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE08:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE09:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE10:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE11:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE12:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE13:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE14:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE15:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE16:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE17:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE18:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE19:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE20:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE21:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE22:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE23:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE24:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE25:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE26:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE27:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE28:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE07:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE08:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE09:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE10:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE11:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE12:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE13:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE14:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE15:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE16:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE17:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE18:
			switch(seqCount_)
			{
			case 1:
				return umako019_;
			case 2:
				return null;
			case 3:
				return umako017_;
			default:
				break;
			}
			break;
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE00:
			switch(seqCount_)
			{
			case 1:
				return umako016_;
			case 2:
				return umako027_;
			case 3:
				return umako046_;
			case 4:
				return umako017_;
			case 5:
				return umako013_;
			default:
				break;
			}
			break;
		}
		return null;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		mode_ = new Util.Mode<QUEST_G1_QUEST, State>(this);
		// mode_ is created first, so Update has a state to run even if Start returns early below.
		mode_.Set(State.StartProceedQuest);

		textTable_ = GameStatic.instance.getTable(GameStatic.TableID.QuestText);

		GameObject mapManager = GameObject.Find("MapManagerPrefab");
		if(mapManager != null)
        {
            mapManagerScript_ = mapManager.GetComponent<MapManagerScript>();
			mapManagerScript_.CloseScriptPanel();
		}
		// Without quest info the object destroys itself and skips the camera lock and allMask,
		// though OnDestroy still calls allMask(false) and unlocks the camera.
		if(!QuestMng.instance.TryGetQuestInfo( questID_, out questInfo_))
		{
			Destroy(gameObject);
			return;
		}

		MainMenuCamera.LockCamera(true);
		allMask(true);
    }

	void Update()
	{
		mode_.Proc();
	}

	void OnDestroy()
	{
		// Releases whatever a state may have left: a pending network task, the open dialog, the
		// mask and the camera lock.
		ObjectUtil.destroyTask(ref task_);
		allMask(false);
		ObjectUtil.destroyGameObject(ref dialog_);

		MainMenuCamera.LockCamera(false);
	}

	void OnClickDialog(GameObject dialog, int buttonNo)
	{
		// Negative button numbers are ignored and keep the dialog open; button 1 moves to
		// nextState_, and any other non-negative number ends the quest through Term.
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);

			if (1 == buttonNo)
			{
				mode_.Set(nextState_);
			}
			else
			{
				mode_.Set(State.Term);
			}
		}
	}

	void StartProceedQuest_Init()
	{
		_NetTask.QuestData questData = QuestMng.instance.getEventQuest(questID_);
		if (questData == null)
		{
			mode_.Set(State.Term);
			return;
		}
		// cleared_ later decides whether the first Quest dialog leads to QuestClear or QuestStart.
		cleared_ = (questData.mCleared != 0);

		// 初回挨拶
		if (questData.mStartDateTime == 0)
		{
			mode_.Set(State.Init);
			return;
		}
		// 進捗通信
		_NetTask.ProceedQuestReqPacket newReq = new _NetTask.ProceedQuestReqPacket();
		newReq.mUserID = GameContext.instance.mUserData.mUserID;
		newReq.mProceeding = _NetTask.QUEST_PROCEEDING.QUEST_PROCEEDING_START;
		newReq.mQuestData = questData;
		// The request is only built here; StartProceedQuest_Proc pumps it every frame.
		task_ = new _NetTask.TaskBase(newReq);
	}

	void StartProceedQuest_Proc()
	{
		if (task_ != null)
		{
			task_.Proc();
			_NetTask.TaskBase.TASK_STAT task_stat = task_.GetStat();
			// Only STAT_DONE is acted on, so any other status keeps waiting; an OK reply syncs the
			// user data with the request and reply before Init, and any other reply code goes to
			// Term.
			switch(task_stat)
			{
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				result_ = task_.GetResult() as _NetTask.ProceedQuestRepPacket;
				if (result_.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
				{
					_NetTask.ProceedQuestReqPacket request = task_.GetRequest() as _NetTask.ProceedQuestReqPacket;
					(new _NetTask.DataSyncHelper(GameContext.instance.mUserData)).Update(request, result_);
					mode_.Set(State.Init);
				}
				else
				{
					mode_.Set(State.Term);
				}
				ObjectUtil.destroyTask(ref task_);
				break;
			}
		}
		else
		{
			// With no task there is nothing to wait for, so the quest ends.
			mode_.Set(State.Term);
		}
	}

	void EndProceedQuest_Init()
	{
		_NetTask.QuestData questData = QuestMng.instance.getEventQuest(questID_);
		if (questData == null)
		{
			mode_.Set(State.Term);
			return;
		}
		// 進捗通信
		_NetTask.ProceedQuestReqPacket newReq = new _NetTask.ProceedQuestReqPacket();
		newReq.mUserID = GameContext.instance.mUserData.mUserID;
		newReq.mProceeding = _NetTask.QUEST_PROCEEDING.QUEST_PROCEEDING_FINISH;
		newReq.mQuestData = questData;
		task_ = new _NetTask.TaskBase(newReq);
	}

	void EndProceedQuest_Proc()
	{
		if (task_ != null)
		{
			task_.Proc();
			_NetTask.TaskBase.TASK_STAT task_stat = task_.GetStat();
			switch(task_stat)
			{
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				result_ = task_.GetResult() as _NetTask.ProceedQuestRepPacket;
				// Same handling as the start report, except that on success a non-null
				// mReceiveObject starts the reward loop at index 0, and otherwise the quest goes
				// to UpdateQuest.
				if (result_.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
				{
					_NetTask.ProceedQuestReqPacket request = task_.GetRequest() as _NetTask.ProceedQuestReqPacket;
					(new _NetTask.DataSyncHelper(GameContext.instance.mUserData)).Update(request, result_);
					// ご褒美
					if (result_.mReceiveObject != null)
					{
						rewardCount_ = 0;
						mode_.Set(State.ReceiveReward);
					}
					else
					{
						mode_.Set(State.UpdateQuest);
					}
					ObjectUtil.destroyTask(ref task_);
				}
				else
				{
					mode_.Set(State.Term);
				}
				break;
			}
		}
		else
		{
			mode_.Set(State.Term);
		}
	}

	_NetTask.ObjectData getNextReward()
	{
		// Skips null entries and entries with object type 0, returning the next valid one and
		// leaving rewardCount_ just past it; with entries [null, type 0, item], the first call
		// returns the item and sets rewardCount_ to 3, and the next call returns null.
		while(rewardCount_ < result_.mReceiveObject.Length)
		{
			if ((result_.mReceiveObject[rewardCount_] != null) && (result_.mReceiveObject[rewardCount_].mObjectType != 0))
			{
				return result_.mReceiveObject[rewardCount_++];
			}
			rewardCount_++;
		}
		return null;
	}

	void OnClickReward(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			// Re-entering ReceiveReward resumes at rewardCount_, so one reward is shown per visit.
			mode_.Set(State.ReceiveReward);
		}
	}

	void ReceiveReward_Init()
	{
		// Horse items are checked first and shown without a count check; other objects need a
		// positive count and a known object type, and skipped entries don't stop the loop; when
		// none remain, UpdateQuest follows.
		for(_NetTask.ObjectData objData = getNextReward(); objData != null; objData = getNextReward())
		{
			GameContext context = GameContext.instance;
			// ウマ系のアイテム表示
			if (ObjectUtil.isItemHorse(objData.mObjectType))
			{
				_NetTask.HorseData itemHorse = ObjectUtil.getHorseDataFromItemID(objData.mObjectType);
				if (itemHorse == null)
					continue;
				dialog_ = ItemGetDialog.createInstance(itemHorse, new ItemGetDialog.OnClickButton(OnClickReward), true, CommonDialog.ID.RewardForQuest, -22, ItemGetDialog.BackType.Normal);
				mode_.Set(State.DisplayReward);
				return;
			}

			if (objData.mNum <= 0)
				continue;

			ObjectParam.ObjectInfo objInfo;
			if (context.mObjectParam.TryGetObjectInfo( (_NetTask.OBJECT_TYPE)objData.mObjectType, out objInfo) == false)
				continue;
			dialog_  = ItemGetDialog.createInstance(objData, new ItemGetDialog.OnClickButton(OnClickReward), true, CommonDialog.ID.RewardForQuest, -22, ItemGetDialog.BackType.Normal);
			mode_.Set(State.DisplayReward);
			return;
		}
		mode_.Set(State.UpdateQuest);
	}

	void UpdateQuest_Init()
	{
		// 常設クエスト情報を更新
		QuestMng.instance.UpdateQuestData(GameContext.instance.mUserData.mQuestData);
		// Removes this quest and resets the quest menu flag; UpdateQuest_Proc then goes straight
		// to Term.
		QuestMng.instance.RemoveQuest(questID_);
		QuestBase.resetQuestMenuFlag();
	}

	void UpdateQuest_Proc()
	{
		mode_.Set(State.Term);
	}

	GameObject createDialog(string title, string msg, Texture2D icon)
	{
		// Dialogs without an icon pass isPartsAlpha as true, and only dialog 1 of a sequence gets
		// the toggle button.
		bool isPartsAlpha = (icon == null) ? true : false;
		bool isToggleButton = (seqCount_ == 1) ? true : false;
		GameObject dialog = CommonDialog.createInstance(false, true, isToggleButton, title, msg, new CommonDialog.OnClickButton(OnClickDialog), icon, null, true, -22, isPartsAlpha);

		return dialog;
	}

	void Init_Init()
	{
		UIManager.instance.UnlockInput();

		StringBuilder sb = GameStatic.getTempStrBuilder();
		// The title key is built from the numeric quest ID; for example, ID 1234 gives
		// "quest1234_txtTitle".
		sb.AppendFormat("quest{0}_txtTitle", (int)questID_);
		title_ = textTable_.get(sb.ToString());

		// Quest_Init increments seqCount_ before showing, so the first dialog is number 1; a quest
		// ID not listed here sets no next state.
		seqCount_ = 0;
		switch(questID_)
		{
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE00:
			seqNum_ = 5;
			mode_.Set(State.Quest);
			break;
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE07:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE08:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE09:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE10:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE11:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE12:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE13:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE14:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE15:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE16:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE17:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE18:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE19:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE20:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE21:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE22:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE23:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE24:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE25:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE26:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE27:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU_SCENE28:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE07:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE08:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE09:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE10:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE11:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE12:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE13:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE14:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE15:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE16:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE17:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE18:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE19:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE20:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE21:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE22:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE23:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE24:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE25:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE26:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE27:
		case _NetTask.QUEST_ID.G1_MILLES_TIKAKU2_SCENE28:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE07:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE08:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE09:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE10:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE11:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE12:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE13:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE14:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE15:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE16:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE17:
		case _NetTask.QUEST_ID.G1_SWEEPING_SCENE18:
			seqNum_ = 3;
			mode_.Set(State.Quest);
			break;
		}
	}

	void Term_Init()
	{
		Destroy(gameObject);
	}

	void createDialog()
	{
		StringBuilder sb = GameStatic.getTempStrBuilder();
		// The D2 format pads the count to two digits, so quest 1234 at seqCount_ 3 gives the key
		// "quest1234_txt03".
		sb.AppendFormat("quest{0}_txt{1:D2}", (int)questID_, seqCount_);
		Texture2D icon = getIconTexture();
		string key = sb.ToString();
		string src = textTable_.get(key);
		GameContext context = GameContext.instance;
		CommonDialog.CommonDialogDB db = context.mCommonDialogDB;
		string raceName = string.Empty;
		string raceTime = string.Empty;
		string gradeName = string.Empty;
		string rightName = string.Empty;
		DOCMParam.RaceProgram raceProg;
		// The race details stay empty when the race program in mParam[0] is unknown, and the time
		// stays empty unless mParam[2] is positive.
		if (context.mRaceParam.TryGetRaceProgram(questInfo_.mParam[0], out raceProg))
		{
			raceName = raceProg.mRaceNameShort;
			if (0 < questInfo_.mParam[2])
				raceTime = RaceUtil.getTimeString((int)questInfo_.mParam[2]);
			gradeName = DOCMStringUtil.getGradeTypeStrShort(raceProg.mRaceGrade, raceProg.mJpnFlag);
			rightName = DOCMStringUtil.getInOutTypeStr((DOCMParam.INOUT_TYPE)raceProg.mInOutType);
		}
		// The dialog parameter slots OwnerName, HorseName, SexType, ItemName and CategoryName
		// carry the race name, mParam[1], race time, grade and in/out type, which getText then
		// substitutes into src.
		db.setString(CommonDialog.ParamID.OwnerName, raceName);
		db.setString(CommonDialog.ParamID.HorseName, questInfo_.mParam[1].ToString());
		db.setString(CommonDialog.ParamID.SexType, raceTime);
		db.setString(CommonDialog.ParamID.ItemName, gradeName);
		db.setString(CommonDialog.ParamID.CategoryName, rightName);
		src = db.getText(src);
		dialog_ = createDialog(title_, src, icon);
	}

	void Quest_Init()
	{
		// The scene-00 quest returns to Quest until seqCount_ reaches seqNum_ (5): dialogs 1 to 4
		// lead back to Quest and dialog 5 leads to EndProceedQuest; other quests show dialog 1 and
		// then go to QuestClear or QuestStart depending on cleared_.
		seqCount_++;
		if (questID_ == _NetTask.QUEST_ID.G1_SWEEPING_SCENE00)
		{
			if (seqNum_ <= seqCount_)
			{
				nextState_ = State.EndProceedQuest;
			}
			else
			{
				nextState_ = State.Quest;
			}
		}
		else
		{
			nextState_ = cleared_ ? State.QuestClear : State.QuestStart;
		}

		createDialog();
		// QuestProc waits here, and the dialog click decides what comes next.
		mode_.Set(State.QuestProc);
	}

	void QuestStart_Init()
	{
		// An uncleared quest shows dialog 2 and then ends without reporting completion.
		seqCount_ = 2;
		nextState_ = State.Term;

		createDialog();

		mode_.Set(State.QuestProc);
	}

	void QuestClear_Init()
	{
		// A cleared quest shows dialog 3 and then reports completion through EndProceedQuest.
		seqCount_ = 3;
		nextState_ = State.EndProceedQuest;

		createDialog();
		mode_.Set(State.QuestProc);
	}
}
