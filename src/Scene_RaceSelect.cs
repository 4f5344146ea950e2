/*
 * Drives the race-selection screen. Start prepares the UI, the BGM and the race-control
 * preference. Two Util.Mode machines then run it: MODE covers the scene life cycle and STATE the
 * screen flow, which fetches race programs from the server, builds the category menu and fills the
 * snapped category's panel with ticket objects through coroutines. Picking a ticket checks AP or
 * race tickets and may open confirmation dialogs; STATE_SELECT_Proc copies the chosen race into
 * fields, requests race init data and, on success, moves MODE to MODE_TERM, which changes to the
 * race scene once the level loader allows it. In the tutorial room the server fetch is replaced by
 * tutorial tickets and init data loaded from resources. m_common_dialog_obj holds the one open
 * dialog that the callbacks destroy, and m_menuLists, indexed by difficulty mode and panel index,
 * is shared by the menu, recommendation, mode-change and ticket-loading code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class Scene_RaceSelect : MonoBehaviour
{
	/// <summary>
	/// Type of checkScrollDelegate_, which FixedUpdate calls every physics step once the UI and
	/// ticket lists are ready; it is switched between checkScroll (armed after a snap event) and
	/// checkScrollDummy (idle).
	/// </summary>
	public delegate void CheckScrollDelegate();
	/// <summary>
	/// First dimension of m_menuLists and m_ticketLists; rows are indexed by the value
	/// DOCMParam.toLocalRaceDifficulty returns for a race and, when reading, by getCurrentMode, so
	/// both must stay below this count.
	/// </summary>
	const int NumProgramTypes = 3;
	/// <summary>
	/// Z bias passed to the detail, lock and mode-change dialogs this screen creates.
	/// </summary>
	const float DialogZBias = -22f;

	private GameContext mGameCtx;

	/// <summary>
	/// Scene life cycle: MODE_INIT_Init moves straight to MODE_LOAD, whose first Proc moves to
	/// MODE_MAIN; MODE_MAIN runs the STATE machine each frame; MODE_TERM waits for the level
	/// loader, changes to the race scene and then parks in MODE_NONE.
	/// </summary>
	private enum MODE
	{
		MODE_INIT = 0,
		MODE_LOAD,
		MODE_MAIN,
		MODE_TERM,
		MODE_NONE,
	}

	/// <summary>
	/// Compared with m_promote_grade, which setupUI takes from the race grade of the promotion
	/// race's program; the matching grade row gets an extra promotion row right after it, shifting
	/// every later regular row by one.
	/// </summary>
	private enum PROMOTE_GRADE : byte
	{
		PG_NONE = 0,
		PG_G1 = 1,
		PG_G2 = 2,
		PG_G3 = 3,
		PG_OPSP = 4,
		PG_OP = 5,
	}

	/// <summary>
	/// Normal flow is PROGRAM_WAIT, SELECT, RACEDATA_WAIT, RACE_INIT, RACE_TERM; the tutorial room
	/// uses TUTORIAL_INIT, TUTORIAL_ROOM_SELECT, TUTORIAL_RACE_INIT, RACE_TERM. A failed server
	/// reply moves to NETWORK_ERROR, where the close and match buttons still work.
	/// </summary>
	private enum STATE
	{
		STATE_NONE = 0,
		STATE_PROGRAM_WAIT = 1,
		STATE_SELECT = 2,
		STATE_RACEDATA_WAIT = 3,
		STATE_RACE_INIT = 4,
		STATE_RACE_TERM = 5,
		STATE_TUTORIAL_INIT = 6,
		STATE_TUTORIAL_ROOM_SELECT = 7,
		STATE_TUTORIAL_RACE_INIT = 8,
		STATE_TUTORIAL_RACE_TERM = 9,
		STATE_NETWORK_ERROR = 10,
		STATE_DONE = 11,
	}

	public GameObject m_infor_horse_obj;

	public GameObject m_main_camera_obj;

	/// <summary>
	/// The one outstanding network request; used first for the program fetch and later for the race
	/// init fetch, polled each frame by the state Proc methods, then terminated and cleared;
	/// OnDestroy destroys any task still held.
	/// </summary>
	private _NetTask.TaskBase mTask;
	/// <summary>
	/// Race init bytes, taken from the server reply in WaitFetchRaceData or from a TextAsset in the
	/// tutorial path.
	/// </summary>
	private byte[] mRaceInitData;
	/// <summary>
	/// mRaceID, mWinItem, mSpRaceID, raceDifficulty_ and mRaceCategory are copied from the chosen
	/// race in STATE_SELECT_Proc and sent by InitFetchRaceData in the race init request.
	/// </summary>
	private ushort mRaceID;
	private ushort mWinItem;
	private uint mSpRaceID;

	private _NetTask.RACE_DIFFICULTY_TYPE raceDifficulty_;

	private PluginImport m_plugin_import;

	/// <summary>
	/// snapped compares the current item's texture name against these four names to pick which
	/// highlight texture replaces it.
	/// </summary>
	private const string MenuTextureName_A = "shop_C_chip_A";
	private const string MenuTextureName_B = "shop_C_chip_B";
	private const string MenuTextureName_Gray1 = "gray_C_chip";
	private const string MenuTextureName_Gray2 = "gray_C_chip2";

	/// <summary>
	/// setMenuTexture gives odd rows panelTextureLightGray0_ and even rows panelTextureLightGray1_.
	/// </summary>
	public Texture2D panelTextureLightGray0_;
	public Texture2D panelTextureLightGray1_;

	/// <summary>
	/// Highlight textures set by snapped: snappedTexture_ replaces the A/B chips, snappedTexture3_
	/// the two gray chips and snappedTexture2_ any other texture.
	/// </summary>
	public Texture2D snappedTexture_;
	public Texture2D snappedTexture2_;
	public Texture2D snappedTexture3_;

	/// <summary>
	/// Shown by setAppropriateText and changeRaceMode when the first race in the selected list has
	/// a nonzero mRaceGrow.
	/// </summary>
	public const string HorseGrowRaceText = "戦績に反映されます";
	private _NetTask.RaceCategory mRaceCategory = _NetTask.RaceCategory.RACE_CATEGORY_ALLOWANCE;
	private _NetTask.RaceInformation[] mRaceInformation;
	private _NetTask.CategoryInformation[] mCategoryInfomation;
	/// <summary>
	/// Prefixed to each regulation line that the current horse already satisfies, in the ticket
	/// lock text built by the regulation checks.
	/// </summary>
	public const string TextCleared = "【CLEAR】";
	private _TutorialTicket.TutorialString m_tutorial_str;
	private _NetTask.RaceEventData mRaceEventData;

	public GameObject m_race_bgm_mng_prefab;
	public GameObject m_race_bgm_mng_obj;

	/// <summary>
	/// Category menu; an item's index is the panel index into panels_ and the second index of
	/// m_menuLists, so the three must stay in the same order.
	/// </summary>
	public UIScrollList menuScroll_;
	public SESlider menuSlider_;
	public RaceSelectMenuBuilder menuScrollGrade_;
	public GameObject menuScrollGameobject;
	public MainMenuATProgress mainMenuATProgress_;

	public UIButton closeButton_;

	public UIButton buttonMatchRace_;
	public UIButton buttonAutoRace_;

	public GameObject m_blackPlaneObj;

	public GameObject m_textManual;

	/// <summary>
	/// One ticket list per menu row; bringIn activates only the panel for the snapped row.
	/// </summary>
	public GameObject[] panels_;
	public SpriteText appropriateGradeText_;
	public SpriteText appropriateGradeText_Auto;
	public UIButton buttonRaceProgram_;

	public SpriteText vsDataMatchInduction_;

	public TimeBonus timeBonus_;

	public GameObject m_NomalRaceGroup_;
	public GameObject m_AutoRaceGroup_;

	public GameObject SpecialGift;
	public GameObject SpecialGift_in;
	public GameObject SpecialBonus_in;
	public SpriteText textcomback;
	public SpriteText textsp;

	const int StaticTopOffset = 1;

	/// <summary>
	/// Indices 0 to 3 are chosen by getTicketTypeIndex (regular turf, regular dirt, special turf,
	/// special dirt); index 4 is the tutorial ticket.
	/// </summary>
	public GameObject[] m_ticket_prefab;
	public GameObject m_bannerSPBeginnerPrefab;

	public GameObject m_bannerSPGatheringPrefab;

	/// <summary>
	/// Races per [difficulty row, panel index], built by startLoadProgramTicket and read when
	/// tickets, recommendations and grow notices are shown.
	/// </summary>
	private List<_NetTask.RaceInformation>[,] m_menuLists;

	/// <summary>
	/// Receives each race ticket object updateLoadProgramTicket creates, under the same [mode,
	/// panel] index.
	/// </summary>
	private List<GameObject>[,] m_ticketLists;

	/// <summary>
	/// The first four tutorial tickets of category 0, filled before updateLoadTutorialTicket first
	/// yields so STATE_TUTORIAL_ROOM_SELECT_Init can pick one by the auto tutorial number.
	/// </summary>
	private _TutorialTicket.TutorialTicket[] m_autoTutorialTicket = new _TutorialTicket.TutorialTicket[4];

	public GameObject m_bannerSPRaceFriendPrefab;
	public GameObject m_bannerSPRaceCarnivalPrefab;
	public GameObject m_bannerSPRaceCarnivalGrowPrefab;
	public GameObject m_bannerSPRaceRankLimitPrefab;
	public GameObject m_bannerSPRaceSpecialPrefab;
	public GameObject m_bannerSPRaceTimePrefab;

	public UIScrollList raceModeScroll_;
	/// <summary>
	/// Index and original texture of the highlighted menu item, so the next snapped call can
	/// restore it; an index of -1 means there is nothing to restore.
	/// </summary>
	private int lastSnapped_ = 0;
	private Texture lastSnappedTexture_ = null;
	/// <summary>
	/// Scroll position at the previous physics step; checkScroll uses the difference to detect when
	/// the menu has stopped.
	/// </summary>
	private float prevScrollPosition_ = 0.0f;
	private CheckScrollDelegate checkScrollDelegate_ = null;
	/// <summary>
	/// Selected race mode as a RaceUtil.Mode index; prevMode_ keeps the last value so a cancelled
	/// confirmation can scroll back to it.
	/// </summary>
	private int currentMode_ = 0;
	private int prevMode_ = 0;

	private int currentPanel_ = 0;

	/// <summary>
	/// The dialog currently open; several entry points return early while it is not null, so only
	/// one dialog exists at a time.
	/// </summary>
	private GameObject m_common_dialog_obj = null;
	/// <summary>
	/// mIsUIInitialized is set at the end of setupUI and mIsSetTicketInitialize once the ticket
	/// lists exist; both must be true before FixedUpdate runs the scroll check and before
	/// STATE_SELECT_Proc acts on a selection.
	/// </summary>
	private bool mIsUIInitialized = false;
	private bool mIsSetTicketInitialize = false;

	/// <summary>
	/// Ticket counts by ticket type minus TICKET_START; 20 slots, so a ticket type outside
	/// TICKET_START..TICKET_START+19 throws in countRaceTicket or getRaceTicketCount.
	/// </summary>
	private uint[] raceTicketCount_ = new uint[20];

	// 格付けレース昇格チェック用
	private uint m_promote_grade = 0;
	// 適性レースへの誘導
	private int m_appropriateGradeIndex = 0;
	/// <summary>
	/// While true, OnClickRaceSelect for tutorial tickets returns at once; it is set when a ticket
	/// is opened outside a race selection.
	/// </summary>
	public bool lockReadTutorial_ = false;

	/// <summary>
	/// Each Update calls m_st_mode.Proc; while in MODE_MAIN that calls m_st_state.Proc, so STATE
	/// only advances during MODE_MAIN.
	/// </summary>
	private Util.Mode<Scene_RaceSelect, MODE> m_st_mode;
	private Util.Mode<Scene_RaceSelect, STATE> m_st_state;
	/// <summary>
	/// timeElapsed counts up in Update and wraps to zero each time it reaches timeOut seconds.
	/// </summary>
	public float timeOut = 3;
	private float timeElapsed;

	/// <summary>
	/// Menu position of the event row, set by setupUI to the menu length when that row is added;
	/// startLoadProgramTicket files high-roller races here, so setupUI must run first.
	/// </summary>
	private int m_high_roller_index = -1;

	_NetTask.RaceInformation m_currRaceInformation = null;
	_TutorialTicket.TutorialTicket m_currTutorialTicket = null;

	bool m_is_tutorial_room = false;
	readonly string[] stateTbl = { "beteran", "assist" };

	/// <summary>
	/// When this quest is ordered, updateLoadProgramTicket locks every ticket but the first on
	/// panel 6.
	/// </summary>
	bool m_is_quest_3 = false;

	/// <summary>
	/// Set by onClickAutoRace so the next race-mode snap applies the mode without a confirmation
	/// dialog; onRaceModeScroll and setupUI clear it.
	/// </summary>
	bool changeMode = false;

	/**
	 * 初期化
	 */
	void Awake()
	{
		// Caches the context and registers the camera during Awake so it is set before any Start
		// runs.
		mGameCtx = GameContext.instance;

		mGameCtx.setMainCamera(m_main_camera_obj.GetComponent<Camera>());
	}

	/**
	 * 開始
	 */
	void Start()
	{
		mGameCtx.resetRaceRetry();

		// Shows the normal or the auto race group according to isAutoRace before anything else is
		// built.
		setChangeUI();

		LogObject.addEnterLog(LogObject.LogPrefKey.LogRaceSelect);

		m_common_dialog_obj = null;

		// Checked once here; the flag later locks tickets on panel 6.
		bool f_3 = QuestMng.instance.IsQuestOrder(_NetTask.QUEST_ID.QUEST_TUTORIAL_03);
		if (f_3)
		{
			m_is_quest_3 = true;
		}

		// システムメッセージの位置のためにサブ画面の表示を切る
		Scene_CommonMenu m = Scene_CommonMenu.findInstance();
		if (m)
		{
			m.setVisible (false);
		}		

		// Input stays locked during the program fetch; OnDestroy balances it with UnlockInput and
		// the tutorial path unlocks it in STATE_TUTORIAL_ROOM_SELECT_Init.
		mGameCtx.mUIManager.LockInput();
		m_is_tutorial_room = (mGameCtx.mCurrentScene == GameContext.Scene.TutorialRoom);
		// MODE_INIT is entered here and its Init moves on to MODE_LOAD; the STATE machine starts
		// in the tutorial or the normal flow depending on the scene.
		m_st_mode = new Util.Mode<Scene_RaceSelect, MODE>(this);
		m_st_mode.Set(MODE.MODE_INIT);

		m_st_state = new Util.Mode<Scene_RaceSelect, STATE>(this);
		if (!m_is_tutorial_room)
		{
			m_st_state.Set(STATE.STATE_PROGRAM_WAIT);
		}
		else
		{
			m_st_state.Set(STATE.STATE_TUTORIAL_INIT);
		}

		// The BGM manager keeps the prefab's name so it can be found by that name.
		m_race_bgm_mng_obj = GameObject.Instantiate(m_race_bgm_mng_prefab);
		m_race_bgm_mng_obj.name = m_race_bgm_mng_prefab.name;

		// During an automatic tutorial in the tutorial room the black plane covers the screen and
		// the club board is removed.
		if ((m_is_tutorial_room == true)&&(RaceUtil.getRaceAutoTutorialNo() != -1))
		{
			m_blackPlaneObj.SetActive(true);
			ClubBBSView.destroy();
		}
		else
		{
			m_blackPlaneObj.SetActive(false);
		}

		// BGM and the wipe-out only start when no automatic tutorial is running.
		if (RaceUtil.getRaceAutoTutorialNo() == -1)
		{
			m_race_bgm_mng_obj.GetComponent<RaceBGMAudioManager>().play(RaceBGMAudioManager.BGM.RaceProgram);
			LevelLoader.startWipeOut();
		}

		appropriateGradeText_.gameObject.SetActive(false);
		appropriateGradeText_Auto.gameObject.SetActive(false);

		// チュートリアル用操作説明パネルの為　最初は非アクティブ
		m_textManual.SetActive(false);

		// ここでは非表示にする
		m_infor_horse_obj.SetActive(false);
		
		
		// The stored race control, defaulting to AUTO, is forced back to AUTO both in memory and
		// in prefs when DOCMParam.isVeteranOk rejects the current user.
		int race_control = PlayerPrefs.GetInt("RaceControl", GameContext.RaceControl.AUTO);
		mGameCtx.m_race_control = race_control;
		if (!DOCMParam.isVeteranOk(GameContext.instance.mUserData))
		{
			PlayerPrefs.SetInt("RaceControl", GameContext.RaceControl.AUTO);
			mGameCtx.m_race_control = GameContext.RaceControl.AUTO;
		}
		
		if (m_is_tutorial_room)
		{
			// チュートリアルの場合、クラブ掲示板は消しておく
			ClubBBSView.destroy();

			// タイムボーナスを非表示
			timeBonus_.gameObject.SetActive(false);
			// チュートリアル中はレースモードを隠す
			raceModeScroll_.gameObject.SetActive(false);
			SpecialGift.SetActive(false);

		}
		else
		{
			// Outside the tutorial the club board, time bonus, race mode and special gift display
			// are set up.
			ClubBBSView.create(false);

			timeBonus_.initialize();
			currentMode_ = mGameCtx.getRaceMode();

			// The race mode list stays disabled until setupUI enables it and registers
			// onRaceModeScroll.
			raceModeScroll_.controlIsEnabled = false;

			// setSpecialGift reports whether a special gift campaign is active; setDocEvent uses
			// that to choose which inner object of SpecialGift to show.
			bool isChangeCampaign = setSpecialGift();
			setDocEvent(isChangeCampaign);
		}

		// Counts are filled now so the ticket check in OnClickRaceSelect has data before any
		// ticket is clicked.
		countRaceTicket();
	}

	void OnDestroy()
	{
		// Balances the input lock taken in Start, destroys any pending network task and clears the
		// shared regulation string builder.
		mGameCtx.mUIManager.UnlockInput();
		ObjectUtil.destroyTask(ref mTask);
		GameStatic.clearRaceRegulationStringBuilder();
	}

	public void unlockOp_OnClick(GameObject dialog, int button_no)
	{
		// Closes the common dialog for any button.
		ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
	}

	public uint getRaceTicketCount(ushort type)
	{
		// Maps a ticket object type to its count slot; for example TICKET_START + 3 reads slot 3.
		return raceTicketCount_[type - (int)_NetTask.OBJECT_TYPE.TICKET_START];
	}

	public void OnClickRaceSelect(_NetTask.RaceInformation data_)
	{
		// Cost check: an AP race compares its cost with AP plus ExAP; for example a cost of 10
		// with AP 6 and ExAP 3 fails (10 > 9) and opens the AP error dialog.
		if (data_.mNeedObject.mObjectType == (int)_NetTask.OBJECT_TYPE.AP)
		{
			if (data_.mNeedObject.mNum > mGameCtx.mUserData.mGamePoint.mAP + mGameCtx.mUserData.mGamePoint.mExAP)
			{
				m_common_dialog_obj = CommonError.createDialog(CommonError.Error.AP, OnClickErrorAP);
				return;
			}
		}
		else
		{
			// Any other cost must be a known object of the race ticket category; an unknown or
			// non-ticket object returns without selecting the race or showing a dialog.
			ObjectParam.ObjectInfo objectInfo;
			if (!mGameCtx.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)data_.mNeedObject.mObjectType, out objectInfo))
			{
				return;
			}

			if (objectInfo.mObjectCategory != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RACE_TICKET)
			{
				return;
			}

			// Not enough tickets opens a dialog naming the ticket item.
			uint raceTicketCount = getRaceTicketCount(data_.mNeedObject.mObjectType);
			if (data_.mNeedObject.mNum > raceTicketCount)
			{
				CommonDialog.CommonDialogDB commonDialog = GameContext.instance.mCommonDialogDB;
				commonDialog.setString(CommonDialog.ParamID.ItemName, objectInfo.mName);
				m_common_dialog_obj = commonDialog.createDialog(CommonDialog.ID.NotEnoughRaceTicket, OnClickErrorRaceTicket);
				return;
			}
		}

        // A horse with mGrowLock set cannot enter a race with a positive mRaceGrow.
        if(GameContext.instance.mCurrHorseData.mGrowLock != 0 && 0 < data_.mRaceGrow)
        {
            CommonDialog.CommonDialogDB commonDialog = GameContext.instance.mCommonDialogDB;
            m_common_dialog_obj = commonDialog.createDialog(CommonDialog.ID.LockHorse, OnClickErrorRaceTicket);
            return;
        }
        // ドキュメントイベント対応
        int docevent_setting_index = DOCMParam.GetSpecaialgiftSetting(Convert.ToInt32(data_.mNeedObject.mNum), (int)data_.mCategory, 0);
		if (docevent_setting_index > 0)
		{
			mGameCtx.mSpecialGiftTarget = new _NetTask.SpecialGiftTarget();
			mGameCtx.mSpecialGiftTarget.mSpecialGiftID = (uint)Convert.ToInt32(docevent_setting_index);
			mGameCtx.mSpecialGiftTarget.mCategory = data_.mCategory;
			mGameCtx.mSpecialGiftTarget.mConsumeATNum = Convert.ToInt32(data_.mNeedObject.mNum);
		}
		else
		{
			mGameCtx.mSpecialGiftTarget = null;
		}

		// 該当レースで高齢化による能力低下を説明
		if (GameStatic.isWarningRaceSelect() && mGameCtx.mCurrHorseData.mRaceCount >= 29 && data_.mRaceGrow > 0)
		{
			mGameCtx.mCurrRaceInfomation = data_;
			CommonDialog.CommonDialogDB commonDialog = GameContext.instance.mCommonDialogDB;
			m_common_dialog_obj = commonDialog.createDialog(CommonDialog.ID.ConfirmAgingRace, OnClickConfirmAgingRace);
			m_common_dialog_obj.GetComponent<CommonDialog>().addCheckBox("checkBox", 0);
			return;
		}
		Debug.Log(mGameCtx.mSpecialGiftTarget);
		Debug.Log(this.mGameCtx.mSpecialGiftTarget);
		// 確定
		m_currRaceInformation = data_;
		mGameCtx.mCurrRaceInfomation = m_currRaceInformation;
	}

	public void OnClickErrorAP(GameObject dialog, int buttonNo)
	{
		// A negative button number leaves the dialog open; button 1 also fades the BGM and opens
		// the shop on the AP item tab, sending the tab through the context message.
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
		}

		if (buttonNo == 1)
		{
			m_race_bgm_mng_obj.GetComponent<RaceBGMAudioManager>().startFadeOut(RaceBGMAudioManager.BGM.RaceProgram);
			GameContext.instance.sendMessage(GameContext.MessageID.Param0, (int)_NetTask.ShopTabType.PRESENT_ITEM_ACTION_POINT);
			GameContext.loadSceneAdditive(GameContext.Scene.Shop);
		}
	}

	public void OnClickErrorRaceTicket(GameObject dialog, int buttonNo)
	{
		// Closes the ticket or lock dialog for any button number of zero or more.
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
		}
	}

	//!確定レース警告イベント
	public void OnClickConfirmAgingRace(GameObject dialog, int buttonNo)
	{
		// Button 1 confirms the race stored in the context; any other button clears it. The
		// checkbox is read before the dialog is destroyed, and a checked state of 1 turns the
		// aging warning off for later selections.
		if (0 <= buttonNo)
		{
			// 確定
			if (buttonNo == 1)
			{
				m_currRaceInformation = mGameCtx.mCurrRaceInfomation;
			}
			else
			{
				mGameCtx.mCurrRaceInfomation = null;
			}
			Transform _check_box = m_common_dialog_obj.transform.FindChild("checkBox");

			if (null != _check_box && _check_box.GetComponent<UIStateToggleBtn>().StateNum == 1)
			{
				GameStatic.setWarningRaceSelect(false);
			}
			ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
		}
	}


	public void OnClickRaceSelect(_TutorialTicket.TutorialTicket data_)
	{
		// Once a tutorial ticket is chosen or the read lock is set, later clicks are ignored.
		if((m_currTutorialTicket != null)||(lockReadTutorial_ != false))
		{
			// 確定後だったら入らないようにする
			return;
		}

		// Only in STATE_TUTORIAL_ROOM_SELECT does a ticket of a type other than TYPE_READ become
		// the selection and start the tutorial race; in every other case the read lock is set. In
		// both cases the ticket's prefab is created from Resources under Tutorial/.
		if((m_st_state.Get() == STATE.STATE_TUTORIAL_ROOM_SELECT) && (data_.m_ticketType != _TutorialTicket.TUTORIAL_TICKET_TYPE.TYPE_READ))
		{
			m_currTutorialTicket = data_;
			m_st_state.Set(STATE.STATE_TUTORIAL_RACE_INIT);
		}
		else
		{
			lockReadTutorial_ = true;
		}

		GameObject.Instantiate(AssetBundleManager.ResourcesLoad("Tutorial/" + data_.prefabName));
	}

	/**
	 * レースの詳細ダイアログ決定イベント.
	 * @param	dialog		...	キャンセルボタンに紐付いたCommonDialogです
	 * @param	button_no	... 押されたボタン
	 */
	public void detailWndBt_OnClick(GameObject dialog, int button_no)
	{
		// Closes the generic detail dialog opened by the default case of OnClickRaceDetail.
		ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
	}

	public void OnClickRaceDetail(_NetTask.RaceCategory category, bool raceGrow)
	{
		// Ignored while any dialog is open, so a second tap cannot stack details.
		if (null != m_common_dialog_obj)
		{
			return;
		}

		// Friend, carnival, beginner and gathering races open a two-page dialog whose button 1
		// leads to a second page; the owner class race has one page; high roller and time attack
		// open the event web page; other categories show the DETAIL text from the category
		// information.
		switch (category)
		{
		case _NetTask.RaceCategory.RACE_CATEGORY_FRIEND_MATCH: // フレンドマッチレース
			m_common_dialog_obj = CommonDialog.createInstance(CommonDialog.ID.DetailFriendMatch0, OnClickDetailFriendMatch, true, DialogZBias);
			break;

		case _NetTask.RaceCategory.RACE_CATEGORY_CARNIVAL_MATCH: // カーニバルマッチレース
			// Grow carnival races use their own pair of detail pages.
			if (raceGrow)
			{
				m_common_dialog_obj = CommonDialog.createInstance(CommonDialog.ID.DetailCarnival10, OnClickDetailCarnivalMatch10, true, DialogZBias);
			}
			else
			{
				m_common_dialog_obj = CommonDialog.createInstance(CommonDialog.ID.DetailCarnival00, OnClickDetailCarnivalMatch00, true, DialogZBias);
			}
			break;

		case _NetTask.RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH: // SPレース
			m_common_dialog_obj = CommonDialog.createInstance(CommonDialog.ID.DetailOwnerClass0, OnClickDetailSpecialSecond, true, DialogZBias);
			break;

		case _NetTask.RaceCategory.RACE_CATEGORY_HIGH_ROLLER: // ハイローラーレース
			WebView.openWebView(GameContext.createEventWebURL(), false, false, OnCloseRaceProgram, null);
			break;

		case _NetTask.RaceCategory.RACE_CATEGORY_EVENT_01: // タイムアタック
			WebView.openWebView(GameContext.createEventWebURL(), false, false, OnCloseRaceProgram, null);
			break;

		case _NetTask.RaceCategory.RACE_CATEGORY_BEGINNER_ONLY: // 初心者
			m_common_dialog_obj = CommonDialog.createInstance(CommonDialog.ID.BeginnerOnly0, OnClickBeginnerOnly, true, DialogZBias);
			break;
			
		case _NetTask.RaceCategory.RACE_CATEGORY_GATHERING: //収集レース
            m_common_dialog_obj = CommonDialog.createInstance(CommonDialog.ID.gathering0, OnClickCategoryGathering, true, DialogZBias);
            break;

		default:
			// Any other category falls back to the DETAIL text read by getCategoryMessage, shown
			// in a generic dialog.
			string str_mes = getCategoryMessage(category, 2);
			m_common_dialog_obj = CommonDialog.createInstance(false, true, false, null, str_mes, detailWndBt_OnClick, null, null, true, DialogZBias, true);
			break;
		}
	}

	/// <summary>
	/// First detail page: any button closes it, and button 1 opens the second page, whose own
	/// callback only closes it.
	/// </summary>
	private void OnClickDetailFriendMatch(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref m_common_dialog_obj);

			if (buttonNo == 1)
			{
				m_common_dialog_obj = CommonDialog.createInstance(CommonDialog.ID.DetailFriendMatch1, OnClickDetailSpecialSecond, true, DialogZBias);
			}
		}
	}

	/// <summary>
	/// Same two-page pattern as the friend match, for the beginner-only detail.
	/// </summary>
	private void OnClickBeginnerOnly(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref m_common_dialog_obj);

			if (buttonNo == 1)
			{
				m_common_dialog_obj = CommonDialog.createInstance(CommonDialog.ID.BeginnerOnly1, OnClickDetailSpecialSecond, true, DialogZBias);
			}
		}
	}

	/// <summary>
	/// Same two-page pattern, for the gathering race detail.
	/// </summary>
	private void OnClickCategoryGathering(GameObject dialog, int buttonNo)
	{
        Debug.Log("RACE_CATEGORY_GATHERING:2");
        if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
			if (buttonNo == 1)
			{
				m_common_dialog_obj = CommonDialog.createInstance(CommonDialog.ID.gathering1, OnClickDetailSpecialSecond, true, DialogZBias);
            }
		}
	}

	/// <summary>
	/// Same two-page pattern, for the non-grow carnival detail.
	/// </summary>
	private void OnClickDetailCarnivalMatch00(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref m_common_dialog_obj);

			if (buttonNo == 1)
			{
				m_common_dialog_obj = CommonDialog.createInstance(CommonDialog.ID.DetailCarnival01, OnClickDetailSpecialSecond, true, DialogZBias);
			}
		}
	}

	/// <summary>
	/// Same two-page pattern, for the grow carnival detail.
	/// </summary>
	private void OnClickDetailCarnivalMatch10(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref m_common_dialog_obj);

			if (buttonNo == 1)
			{
				m_common_dialog_obj = CommonDialog.createInstance(CommonDialog.ID.DetailCarnival11, OnClickDetailSpecialSecond, true, DialogZBias);
			}
		}
	}

	/// <summary>
	/// Same two-page pattern, for the high roller detail.
	/// </summary>
	private void OnClickDetailHighRoller(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref m_common_dialog_obj);

			if (buttonNo == 1)
			{
				m_common_dialog_obj = CommonDialog.createInstance(CommonDialog.ID.DetailHighRoller1, OnClickDetailSpecialSecond, true, DialogZBias);
			}
		}
	}

	/// <summary>
	/// Last page of each detail chain; any button of zero or more closes it.
	/// </summary>
	private void OnClickDetailSpecialSecond(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
		}
	}

	/**
	 * 戻るボタン決定イベント.
	 */
	void OnClickClose(IUIObject obj)
	{
		// Only acts in states where no request or race start is under way. The previous auto flag
		// is captured before it is reset because the preference write needs the old value: race
		// control is saved only when the auto convert flag is set and the screen was not in auto
		// mode.
		if(m_st_state.Get() == STATE.STATE_SELECT || m_st_state.Get() == STATE.STATE_NETWORK_ERROR || m_st_state.Get() == STATE.STATE_TUTORIAL_ROOM_SELECT)
		{
			bool isOldMode = mGameCtx.isAutoRace;
			mGameCtx.isAutoRace = false;
			mGameCtx.clearRaceInformation();
			mGameCtx.ChangeScene(GameContext.Scene.Main);
			m_race_bgm_mng_obj.GetComponent<RaceBGMAudioManager>().destroy();
			if (GameStatic.modeAutoConvertFlag != 0 && isOldMode == false)
			{
				PlayerPrefs.SetInt("RaceControl", mGameCtx.m_race_control);
			}

			// システムメッセージの位置の復旧
			if (Scene_CommonMenu.findInstance())
			{
				Scene_CommonMenu.findInstance().setVisible(true);
			}

		}
	}

	private void onClickMatchRace(IUIObject obj)
	{
		// Same state gate as the close button. Race control is saved unconditionally, the race
		// information and auto flag are cleared, and the scene changes to the match race select
		// screen.
		if (m_st_state.Get() == STATE.STATE_SELECT || m_st_state.Get() == STATE.STATE_NETWORK_ERROR || m_st_state.Get() == STATE.STATE_TUTORIAL_ROOM_SELECT)
		{
			if (m_race_bgm_mng_obj != null)
			{
				m_race_bgm_mng_obj.GetComponent<RaceBGMAudioManager>().destroy();
			}
			PlayerPrefs.SetInt("RaceControl", mGameCtx.m_race_control);

			// システムメッセージの位置の復旧
			if (Scene_CommonMenu.findInstance())
			{
				Scene_CommonMenu.findInstance().setVisible(true);
			}

			mGameCtx.clearRaceInformation();
			if (mGameCtx.isAutoRace)
			{
				mGameCtx.isAutoRace = false;
			}

			mGameCtx.ChangeScene(GameContext.Scene.MatchRaceSelect);
		}
	}

	/**
	 * オートレースボタン決定イベント
	 *
	 */
	private void onClickAutoRace(IUIObject obj)
	{
		// changeMode makes the next race-mode snap from the rebuilt UI apply without a
		// confirmation dialog.
		mGameCtx.isAutoRace = true;
		changeMode = true;
		StartCoroutine(ChangeAutoRace());
	}

	private IEnumerator ChangeAutoRace()
	{
		// Waits for the level loader to reach LOAD before rebuilding the UI, then wipes out.
		// setupUI calls setChangeUI, which now shows the auto group, and with isAutoRace set it
		// shows the match race button and hides the auto button.
		LevelLoader.createInstance(string.Empty, false, false, null);
		while(LevelLoader.getState < LevelLoader.State.LOAD)
		{
			yield return null;
		}

		setupUI();

		LevelLoader.startWipeOut();
	}

	private string getCategoryMessage(_NetTask.RaceCategory cate, int mes_id)
	{
		int count = 0;
		_NetTask.CategoryInformation cateInfo;
		// Categories below 100 are found by a linear search of the fetched category information;
		// higher values use the category information sent with the event data.
		if ((int)cate < 100)
		{
			for (count = 0; count < mCategoryInfomation.Length; count++)
			{
				if ((_NetTask.RaceCategory)mCategoryInfomation[count].mCategory == cate)
				{
					break;
				}
			}
			cateInfo = mCategoryInfomation[count];
		}
		else
		{
			// イベントで返された独自category情報
			cateInfo = mRaceEventData.mCategoryInfo;
		}

		// mes_id 0 to 4 read the TITLE, COMMENT, DETAIL, HORSELOCK and TIMELOCK keys of the
		// comment; any other id returns an empty string.
		switch (mes_id)
		{
		case 0:
			return MsgParser.getString(cateInfo.mComment, "TITLE");
		case 1:
			return MsgParser.getString(cateInfo.mComment, "COMMENT");
		case 2:
			return MsgParser.getString(cateInfo.mComment, "DETAIL");
		case 3:
			return MsgParser.getString(cateInfo.mComment, "HORSELOCK");
		case 4:
			return MsgParser.getString(cateInfo.mComment, "TIMELOCK");
		}

		return string.Empty;
	}

	private void addToList(List<string> gradeList, List<bool> g1ModeList,  string str, bool mode)
	{
		// Keeps the two lists parallel: entry i of each describes menu row i.
		gradeList.Add(str);
		g1ModeList.Add(mode);
	}

	private void enableItemContainer(IUIListObject obj)
	{
		// The object is activated only long enough to tint its sprite white, then set back to the
		// active state it had in the hierarchy.
		GameObject mChild = obj.gameObject;
		bool isContainerActive = mChild.activeInHierarchy;
		mChild.SetActive(true);
		UIAutoSprite sprite = mChild.GetComponent<UIAutoSprite>();
		sprite.SetColor(Color.white);

		mChild.SetActive(isContainerActive);
	}

	private void disableItemContainer(IUIListObject obj)
	{
		// Same as enableItemContainer but tints cyan; snapped and STATE_PROGRAM_WAIT_Init use it
		// for race modes that cannot be chosen.
		GameObject mChild = obj.gameObject;
		bool isContainerActive = mChild.activeInHierarchy;
		mChild.SetActive(true);
		UIAutoSprite sprite = mChild.GetComponent<UIAutoSprite>();
		sprite.SetColor(Color.cyan);

		mChild.SetActive(isContainerActive);
	}

	private int setupUI()
	{
		// Wires the close button and its sound, then builds two parallel lists, the row titles and
		// whether each row uses the G1 texture, which menuScrollGrade_.callStart turns into menu
		// items.
		closeButton_.SetValueChangedDelegate(OnClickClose);
		AudioDB audioDB = mGameCtx.mAudioDB;
		closeButton_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.cancel);

		setChangeUI();

		List<string> menuList = new List<string>();
		List<bool> useG1TextureList = new List<bool>();
		// チュートリアルのメニューは昇格格付け戦の追加を行わない
		m_promote_grade = 0;
		if (!m_is_tutorial_room)
		{
			menuList.Add("頂上決定戦");
			useG1TextureList.Add(true);
			// The first promotion race found sets m_promote_grade from its program's race grade;
			// zero means no promotion row.
			foreach (_NetTask.RaceInformation data in mRaceInformation)
			{

				if (data.mCategory == (int)_NetTask.RaceCategory.RACE_CATEGORY_HORSE_PROMOTE)
				{
					DOCMParam.RaceProgram prog;
					mGameCtx.mRaceParam.TryGetRaceProgram(data.mRaceID, out prog);
					m_promote_grade = (uint)prog.mRaceGrade;
					break;
				}
			}

			bool carnival_grow_lock = false;
			// The first carnival race decides whether the special row uses the grow title.
			foreach (_NetTask.RaceInformation data in mRaceInformation)
			{
				if (data.mCategory == (int)_NetTask.RaceCategory.RACE_CATEGORY_CARNIVAL_MATCH)
				{
					carnival_grow_lock = (data.mRaceGrow != 0);
					break;
				}
			}

			// グレードレースメニュー
			addToList(menuList, useG1TextureList, DOCMStringUtil.getGradeTypeStr(DOCMParam.GRADE.RACE_GRADE_G1, false), false);
			if (m_promote_grade == (uint)PROMOTE_GRADE.PG_G1)
			{
				addToList(menuList, useG1TextureList, DOCMStringUtil.getGradeTypeStr(DOCMParam.GRADE.RACE_GRADE_G1, false) + " 昇格戦", false);
			}
			addToList(menuList, useG1TextureList, DOCMStringUtil.getGradeTypeStr(DOCMParam.GRADE.RACE_GRADE_G2, false), false);
			if (m_promote_grade == (uint)PROMOTE_GRADE.PG_G2)
			{
				addToList(menuList, useG1TextureList, DOCMStringUtil.getGradeTypeStr(DOCMParam.GRADE.RACE_GRADE_G2, false) + " 昇格戦", false);
			}
			addToList(menuList, useG1TextureList, DOCMStringUtil.getGradeTypeStr(DOCMParam.GRADE.RACE_GRADE_G3, false), false);
			if (m_promote_grade == (uint)PROMOTE_GRADE.PG_G3)
			{
				addToList(menuList, useG1TextureList, DOCMStringUtil.getGradeTypeStr(DOCMParam.GRADE.RACE_GRADE_G3, false) + " 昇格戦", false);
			}
			addToList(menuList, useG1TextureList, DOCMStringUtil.getGradeTypeStr(DOCMParam.GRADE.RACE_GRADE_OPEN_SP, false), false);
			if (m_promote_grade == (uint)PROMOTE_GRADE.PG_OPSP)
			{
				addToList(menuList, useG1TextureList, DOCMStringUtil.getGradeTypeStr(DOCMParam.GRADE.RACE_GRADE_OPEN_SP, false) + " 昇格戦", false);
			}
			addToList(menuList, useG1TextureList, DOCMStringUtil.getGradeTypeStr(DOCMParam.GRADE.RACE_GRADE_OPEN, false), false);
			if (m_promote_grade == (uint)PROMOTE_GRADE.PG_OP)
			{
				addToList(menuList, useG1TextureList, DOCMStringUtil.getGradeTypeStr(DOCMParam.GRADE.RACE_GRADE_OPEN, false) + " 昇格戦", false);
			}

			menuList.Add("平場戦");
			useG1TextureList.Add(false);
			menuList.Add("メイクデビュー");
			useG1TextureList.Add(false);

			menuList.Add("フレンドレース");
			useG1TextureList.Add(true);
			if (carnival_grow_lock)
			{
				menuList.Add("育成スペシャルレース");
				useG1TextureList.Add(false);
			}
			else
			{
                menuList.Add("スペシャルレース");

                useG1TextureList.Add(true);
			}

			// An event category above 100 adds a row titled from the NAME key of its comment,
			// placed before the event row.
			if (mRaceEventData.mCategoryInfo.mCategory > 100)
			{
				string ev_title = MsgParser.getString(mRaceEventData.mCategoryInfo.mComment, "NAME");
				// 自作イベントレース
				menuList.Add(ev_title);
				useG1TextureList.Add(true);
			}

			DateTime local_now = DOCMTimeUtil.getLocalNow();
			_NetTask.EventSchedule cur = mGameCtx.mUserData.mEventSchedule;
			bool isWinBonus = WinningStreak.isVSBonus();
			bool isTimeBonus = TimeBonus.isTimeBonus();
			bool hr_enable = false;
			// High roller is enabled when any race of that category has a nonzero race ID.
			foreach (_NetTask.RaceInformation data in mRaceInformation)
			{
				if (data.mRaceID != 0 && (_NetTask.RaceCategory)data.mCategory == _NetTask.RaceCategory.RACE_CATEGORY_HIGH_ROLLER)
				{
					hr_enable = true;
					break;
				}
			}
			// The event row's index is the list length at this point; startLoadProgramTicket files
			// high-roller races under it.
			m_high_roller_index = menuList.Count;
			bool isEventEnable = false;
			// The time attack title is used only inside the event's start and end times, converted
			// from UTC and compared with local time, both ends included.
			if (cur.mEventType == _NetTask.DOCM_GAMEEVENT_TYPE.DOCM_GAMEEVENT_TYPE_TIMEATACK)
			{
				DateTime date_from = DOCMTimeUtil.fromUTC(cur.mEventStart);
				DateTime date_twrd = DOCMTimeUtil.fromUTC(cur.mEventEnd);
				DateTime local = DOCMTimeUtil.getLocalNow();
				if (date_from <= local && local <= date_twrd)
				{
					isEventEnable = true;
				}
			}

			if (isEventEnable)
			{
				menuList.Add("タイムアタック\nイベント専用レース");
				useG1TextureList.Add(true);
			}
			else
			{
				menuList.Add("イベント限定レース");
				useG1TextureList.Add(false);
			}


			// ハイローラーレースメニューの下メッセージ
			vsDataMatchInduction_.transform.parent = panels_[m_high_roller_index].transform;
			vsDataMatchInduction_.transform.localPosition = new Vector3(0, 0, (float)-0.3);
			if (hr_enable)
			{
				vsDataMatchInduction_.gameObject.SetActive(false);
			}
			else
			{

				TextTable tt = GameStatic.instance.getTable(GameStatic.TableID.raceSelect);
				if (isWinBonus)
				{
					bool is_client = false;
					foreach (_NetTask.FacilityData facility in mGameCtx.mUserData.mFacilities)
					{
						// Null entries and type 0 are skipped while looking for the facility.
						if ((null == facility) || (facility.mType == 0))
						{
							continue;
						}
						if (facility.mType == 140) // ゲームセンター 140
						{
							is_client = true;
							break;
						}
					}

					vsDataMatchInduction_.Text = is_client ? tt.get("event_race_02") : tt.get("event_race_03");
				}
				else if (isTimeBonus)
				{
					vsDataMatchInduction_.gameObject.SetActive(false);
				}
				else
				{
					vsDataMatchInduction_.Text = tt.get("event_race_01");
				}
			}

			// The beginner and gathering rows come after the event row; startLoadProgramTicket
			// files their races at 11 and 12 plus the promotion offset.
			menuList.Add("初心者限定");
			useG1TextureList.Add(false);
			
			menuList.Add("収集レース ");
			useG1TextureList.Add(false);

			m_infor_horse_obj.SetActive(true);
			m_infor_horse_obj.GetComponent<inforHorse>().set(mGameCtx.mCurrHorseData, new Vector3(-185.0f, -23f, -1.0f), new Vector3(1.3f, 1.1f, 1f));
			m_textManual.SetActive(false);

			AudioSource cateDecideAudio = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
			buttonRaceProgram_.SetValueChangedDelegate(OnClickRaceProgram);
			buttonRaceProgram_.soundOnClick = cateDecideAudio;

			// Either the match race button or the auto race button is shown: the match button when
			// already in auto mode or when the vs data flag is off; otherwise the auto button,
			// shown only once the training tutorial has ended.
			if (mGameCtx.isAutoRace || false == GameStatic.getvsDataFlag())
			{
				buttonMatchRace_.SetValueChangedDelegate(onClickMatchRace);
				buttonMatchRace_.soundOnClick = cateDecideAudio;
				buttonMatchRace_.gameObject.SetActive(true);
				buttonAutoRace_.gameObject.SetActive(false);
			}
			else
			{
				buttonAutoRace_.SetValueChangedDelegate(onClickAutoRace);
				buttonAutoRace_.soundOnClick = cateDecideAudio;

				bool mTutoEnd = QuestMng.instance.isTrainingTutorailEnd();
				if (mTutoEnd == false)
				{
					buttonAutoRace_.gameObject.SetActive(false);
				}
				else
				{
					buttonAutoRace_.gameObject.SetActive(true);
				}

				buttonMatchRace_.gameObject.SetActive(false);
			}
			// Enabled here because Start disabled it; the snap delegate triggers the mode-change
			// dialogs.
			raceModeScroll_.controlIsEnabled = true;
			raceModeScroll_.AddItemSnappedDelegate(onRaceModeScroll);
		}
		else
		{
			// The tutorial menu has nine fixed rows and hides the horse info and program buttons.
			m_textManual.SetActive(true);
			menuList.Add("操作トライアル");
			useG1TextureList.Add(false);

			menuList.Add("信頼度");
			useG1TextureList.Add(false);

			menuList.Add("競走馬の脚質");
			useG1TextureList.Add(false);

			menuList.Add("レース展開");
			useG1TextureList.Add(false);

			menuList.Add("引退");
			useG1TextureList.Add(false);

			menuList.Add("生産");
			useG1TextureList.Add(false);

			menuList.Add("馬の能力");
			useG1TextureList.Add(false);

			menuList.Add("レースの基本");
			useG1TextureList.Add(false);

			menuList.Add("ポテンシャル");
			useG1TextureList.Add(false);

			m_infor_horse_obj.SetActive(false);

			buttonRaceProgram_.gameObject.SetActive(false);
			buttonMatchRace_.gameObject.SetActive(false);
		}

		// Rows are built only when the list's Mover has no children, so a second call, as from
		// ChangeAutoRace, reuses the existing items.
		GameObject mShadow = menuScrollGameobject.transform.FindChild("Mover").gameObject;
		int m_count = mShadow.transform.childCount;
		if (m_count <= 0)
		{
			menuScrollGrade_.callStart(menuList, useG1TextureList);
		}

		if (!m_is_tutorial_room)
		{
			initMenuTexture();
		}

		menuScroll_.AddItemSnappedDelegate(MyMenuScrollSnappedDelegate);

		// The slider gets one tick per menu item.
		menuSlider_.setTick(menuScroll_.Count);

		m_appropriateGradeIndex = getAppropriateGradeIndex();

		int initialPanel = 0;
		if (m_is_tutorial_room)
		{
			// チュートリアル用操作説明パネル
			lastSnapped_ = -1;
			menuScroll_.ScrollToItem(0, 0f); // 先頭に
		}
		else
		{
			_NetTask.ADVERTISE_TYPE mes_param0 = 0;
			int iconmes = 0;
			// A Param0 message from the previous scene selects the starting row; offset accounts
			// for the promotion row, so a friend race banner lands on 10 without promotion and 11
			// with it. Other message values and a missing message start on the row from
			// getAppropriateGradeIndex.
			if (mGameCtx.receiveMessageAsInt(GameContext.MessageID.Param0, ref iconmes))
			{
				mes_param0 = (_NetTask.ADVERTISE_TYPE)iconmes;
				int offset = (m_promote_grade != 0) ? 1 : 0;
				switch (mes_param0)
				{
				case _NetTask.ADVERTISE_TYPE.ADV_TYPE_BANNER_FRIEND_RACE:
				case _NetTask.ADVERTISE_TYPE.ADV_TYPE_BANNER_EXTRA_RACE:
					initialPanel = 10 + offset;
					break;
				case _NetTask.ADVERTISE_TYPE.ADV_TYPE_BANNER_SPECIAL_RACE:
				case _NetTask.ADVERTISE_TYPE.ADV_TYPE_BANNER_EVENT_TIME_ATACK_RACE:
					initialPanel = 9 + offset;
					break;
				case _NetTask.ADVERTISE_TYPE.ADV_TYPE_BANNER_OWNER_GRADE_RACE:
					initialPanel = 8 + offset;
					break;
				case _NetTask.ADVERTISE_TYPE.ADV_TYPE_RACE:
					initialPanel = 0;
					break;
				case _NetTask.ADVERTISE_TYPE.ADV_TYPE_BANNER_EVENT_RACE:

					UnityEngine.Debug.Log("offset ::                " + offset);
					initialPanel = 12 + offset;
					break;
				default:
					initialPanel = m_appropriateGradeIndex;
					break;
				}
			}
			else
			{
				initialPanel = m_appropriateGradeIndex;
			}
		}

		// Messages are cleared after Param0 is read so the hint applies only once.
		mGameCtx.clearMessages();

		// snapped is called directly so the highlight, panel and mode controls match the start row
		// without waiting for checkScroll. During the first call mIsSetTicketInitialize is still
		// false, so no ticket load starts here; STATE_SELECT_Init starts it itself.
		menuScroll_.ScrollToItem(initialPanel, 0f);
		snapped();

		bringIn(initialPanel);

		mIsUIInitialized = true;

		changeMode = false;

		// STATE_SELECT_Init uses the returned row for the first ticket load and notice.
		return initialPanel;
	}

	private void setChangeUI()
	{
		if (mGameCtx.isAutoRace)
		{
			m_NomalRaceGroup_.gameObject.SetActive(false);
			m_AutoRaceGroup_.gameObject.SetActive(true);
		}
		else
		{
			m_NomalRaceGroup_.gameObject.SetActive(true);
			m_AutoRaceGroup_.gameObject.SetActive(false);
		}
	}

	private void setMenuTexture(int index)
	{
		// Odd index picks panelTextureLightGray0_, even picks panelTextureLightGray1_.
		Texture2D menu_item_texture = (index & 1) != 0 ? panelTextureLightGray0_ : panelTextureLightGray1_;
		menuScroll_.GetItem(index).gameObject.GetComponent<SimpleSprite>().GetComponent<Renderer>().material.mainTexture = menu_item_texture;
	}

	private void initMenuTexture()
	{
		// The end row is 7, or 8 with a promotion row; rows 1 up to the horse's race grade,
		// clamped to 0..end row, get the gray textures, and the end row does too once the horse
		// has raced. For example grade 3 with no promotion grays rows 1 to 3, plus row 7 if
		// mRaceCount is positive.
		int start_idx = 0, end_idx = 0;
		if (m_promote_grade != 0)
		{
            start_idx = 8;
			end_idx = 8;
		}
		else
		{
            start_idx = 7;
            end_idx = 7;
		}

		int rm_idx = Mathf.Clamp(mGameCtx.mCurrHorseData.mRaceGrade, 0, start_idx);
		for (int i = 1; i <= rm_idx; i++)
		{

			setMenuTexture(i);
		}

		if (0 < mGameCtx.mCurrHorseData.mRaceCount)
		{
			setMenuTexture(end_idx);
		}
	}

	public int getAppropriateGradeIndex()
	{
		// Returns -1 in the tutorial room. Otherwise it returns race grade + 1, capped at 6 for a
		// horse that has raced or 7 for one that has not, with the cap one higher when a promotion
		// row exists. For example grade 8 and raced gives min(9, 6) = 6; grade 2 with promotion
		// gives min(3, 7) = 3.
		if (m_is_tutorial_room)
		{
			return -1;
		}
		int appropriate_grade = mGameCtx.mCurrHorseData.mRaceGrade;

		int max_idx = (mGameCtx.mCurrHorseData.mRaceCount > 0) ? 6 : 7;
		if (m_promote_grade != 0)
		{
			max_idx += 1;
		}
		appropriate_grade = Math.Min(appropriate_grade + 1, max_idx);
		return appropriate_grade;
	}

	public void OnClickMenu(IUIObject obj)
	{
		// Scrolls to the clicked button's container over 0.3 s; the snap delegate and checkScroll
		// then run snapped.
		menuScroll_.ScrollToItem(obj.transform.parent.GetComponent<UIListItemContainer>(), 0.3f);
	}

	private void OnClickRaceProgram(IUIObject obj)
	{
		// The program web page depends on the selected race mode.
		WebView.openWebView(GameContext.createRaceProgramPageURL(currentMode_), false, false, OnCloseRaceProgram, null);
	}

	private void OnCloseRaceProgram()
	{
	}

	private void startLoadTutorialTicket()
	{
		// Builds the tutorial ticket lists; it must run before updateLoadTutorialTicket, which
		// reads m_lists.
		m_tutorial_str = new _TutorialTicket.TutorialString();
		m_tutorial_str.initStr();
	}

	private IEnumerator updateLoadTutorialTicket(int category)
	{
		// category indexes both the tutorial lists and panels_.
		int cate = category;

		List<_TutorialTicket.TutorialTicket>[] tutorial_menu = m_tutorial_str.m_lists;
		List<_TutorialTicket.TutorialTicket> tutorial_program = tutorial_menu[cate];
		// 自動チュートリアルのチケットは待つ前に入れる(STATE_TUTORIAL_ROOM_SELECT_Init がすぐ読むため)
		for (int i = 0; (cate == 0) && (i < tutorial_program.Count) && (i < 4); i++)
		{
			m_autoTutorialTicket[i] = tutorial_program[i];
		}

		// Later tickets are added one per frame after a 0.2 s wait; snapped stops this coroutine
		// with StopAllCoroutines when another row is chosen.
		yield return new WaitForSeconds(0.2f);

		UIScrollList scroll = panels_[cate].GetComponent<UIScrollList>();
		CustomSlider slider = scroll.GetComponent<CustomSlider>();

		int itemCount = 0;
		while (itemCount < tutorial_program.Count)
		{

			// Tutorial tickets use prefab 4 and get a list container so the scroll list accepts
			// them; the slider is resized after each add.
			GameObject ticketObj = Instantiate(m_ticket_prefab[4]);
			ticketObj.AddComponent<UIListItemContainer>();
			ticketObj.GetComponent<tutorialTicketItem>().setup(tutorial_program[itemCount]);

			// panelにfor文で加えていく
			scroll.AddItem(ticketObj);

			slider.setSliderSize();

			itemCount++;

			yield return 0;
		}
	}


	private int getTicketTypeIndex(_NetTask.RaceCategory cate, DOCMParam.GROUND_TYPE g_type)
	{
		// Special categories, and event categories 100 to 110, use prefabs 2 and 3; all others use
		// 0 and 1; turf picks the lower of each pair. For example a friend match on dirt gives 3.
		int type_idx = 0;
		switch (cate)
		{
			case _NetTask.RaceCategory.RACE_CATEGORY_FRIEND_MATCH:
			case _NetTask.RaceCategory.RACE_CATEGORY_CARNIVAL_MATCH:
			case _NetTask.RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH:
			case _NetTask.RaceCategory.RACE_CATEGORY_HIGH_ROLLER:
			case _NetTask.RaceCategory.RACE_CATEGORY_BEGINNER_ONLY:
			case _NetTask.RaceCategory.RACE_CATEGORY_GATHERING:
				type_idx = (g_type == DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF) ? 2 : 3;
				break;
			default:
				// イベント独自カテゴリ(100～110)
				if (100 <= (int)cate && (int)cate <= 110)
				{
					type_idx = (g_type == DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF) ? 2 : 3;
				}
				else
				{
					type_idx = (g_type == DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF) ? 0 : 1;
				}
				break;
		}
		return type_idx;
	}

	/**
	 * おすすめレースの比較
	 * 		v0 : List.Indexof(0)
	 * 		v1 : List.Indexof(i)
	 */
	private int recommendCompare(_NetTask.RaceInformation v0, _NetTask.RaceInformation v1, int recommendDistance, DOCMParam.GROUND_TYPE recommendGround)
	{
		// Score is the distance gap plus 10000 when the ground differs; the result is score0 minus
		// score1, so a positive value means v1 is closer. For example with 2000 turf recommended,
		// v0 at 1600 turf scores 400 and v1 at 2200 dirt scores 10200, giving -9800 and keeping
		// v0.
		DOCMParam param = this.mGameCtx.mRaceParam;
		DOCMParam.RaceProgram pg0;
		param.TryGetRaceProgram(v0.mRaceID, out pg0);
		DOCMParam.RaceProgram pg1;
		param.TryGetRaceProgram(v1.mRaceID, out pg1);

		int distance0 = Math.Abs(recommendDistance - (int)pg0.mDistance);
		int distance1 = Math.Abs(recommendDistance - (int)pg1.mDistance);

		int pen0 = (pg0.mGroundType == recommendGround) ? 0 : 10000;
		int pen1 = (pg1.mGroundType == recommendGround) ? 0 : 10000;

		int ret0 = distance0 + pen0;
		int ret1 = distance1 + pen1;


		return ret0 - ret1;
	}

	// 推奨の距離（脚質に合う距離区分の真ん中あたり）と馬場（馬の得意な馬場）
	public static void getRecommendType(out int distance, out DOCMParam.GROUND_TYPE recommendGround, DOCMParam.LEG_TYPE leg, DOCMParam.GROUND_TYPE ground)
	{
		// The distance type is short if the leg type fits short, else long if it fits long, else
		// middle; its enum value indexes the three-entry tables. Dirt uses the dirt table and any
		// other ground the turf table.
		DOCMParam.DISTANCE_TYPE type = DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_MIDDLE;
		if (RaceUtil.isLegJustdist(leg, DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_SHORT))
		{
			type = DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_SHORT;
		}
		else if (RaceUtil.isLegJustdist(leg, DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_LONG))
		{
			type = DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_LONG;
		}
		int[] turf = { 1400, 2000, 3000 };
		int[] dirt = { 1200, 1800, 2500 };
		distance = (ground == DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT) ? dirt[(int)type] : turf[(int)type];
		recommendGround = ground;
	}

	private DOCMStringUtil.RACE_DIFFICULTY getRecommendRaceDifficulty(_NetTask.HorseData horse)
	{

		// Levels up to 13 give AAA, 14 to 15 give S, 16 to 17 give SS and 18 or more give SSS.
		int lv = DOCMParam.getHorseLevel(horse);
		if (lv <= 13)
		{
			return DOCMStringUtil.RACE_DIFFICULTY.DIFF_AAA;
		}
		else if (lv <= 15)
		{
			return DOCMStringUtil.RACE_DIFFICULTY.DIFF_S;
		}
		else if (lv <= 17)
		{
			return DOCMStringUtil.RACE_DIFFICULTY.DIFF_SS;
		}
		else
		{
			return DOCMStringUtil.RACE_DIFFICULTY.DIFF_SSS;
		}

	}

	private DOCMStringUtil.RACE_DIFFICULTY getRecommendRaceData(_NetTask.HorseData horse)
	{
		// Same level thresholds as getRecommendRaceDifficulty.
		int lv = DOCMParam.getHorseLevel(horse);
		if (lv <= 13)
		{
			return DOCMStringUtil.RACE_DIFFICULTY.DIFF_AAA;
		}
		else if (lv <= 15)
		{
			return DOCMStringUtil.RACE_DIFFICULTY.DIFF_S;
		}
		else if (lv <= 17)
		{
			return DOCMStringUtil.RACE_DIFFICULTY.DIFF_SS;
		}
		else
		{
			return DOCMStringUtil.RACE_DIFFICULTY.DIFF_SSS;
		}
	}

	private bool isRegularRace(int category)
	{
		// Regular rows are panels 1 to 7, or 1 to 8 with a promotion row; only these lists are
		// split by difficulty mode. For example panel 8 counts only when m_promote_grade is
		// nonzero.
		if (category <= 0)
		{
			return false;
		}

		int reward_race_min = 1;
		int reward_race_max = (m_promote_grade == 0) ? 7 : 8;
		if ((reward_race_min > category) || (category > reward_race_max))
		{
			return false;
		}

		return true;
	}

	private int getCurrentMode(int category)
	{
		// Non-regular panels read row 0 of m_menuLists, where startLoadProgramTicket files them.
		if (!isRegularRace(category))
		{
			return 0;
		}
		return currentMode_;
	}

	private int getRecoIconGrade(int category)
	{
		// 推奨対象の設定
		_NetTask.HorseData horsedata = mGameCtx.mCurrHorseData;
		int distance;
		DOCMParam.GROUND_TYPE recommendGround;
		getRecommendType(out distance, out recommendGround, (DOCMParam.LEG_TYPE)horsedata.mLegType, (DOCMParam.GROUND_TYPE)horsedata.mGroundType);

		int recoIconGrade = -1;

		int curMode = getCurrentMode(category);
		DOCMParam param = this.mGameCtx.mRaceParam;

		List<_NetTask.RaceInformation> gradeRaceList = m_menuLists[curMode, category];

		_NetTask.RaceInformation recoRace = null;
		int recoRaceIndex = -1;

		for (int i = 0; i < gradeRaceList.Count; i++)
		{

			DOCMParam.RaceProgram pg;
			if (!param.TryGetRaceProgram(gradeRaceList[i].mRaceID, out pg))
			{
				continue;
			}

			// Sex-limited races are skipped for a horse with mSexType 1, and races on the other
			// ground are skipped.
			if (pg.mSexLimit && horsedata.mSexType == 1)
			{
				continue;
			}

			if ((int)pg.mGroundType != horsedata.mGroundType)
			{
				continue;
			}

			// The first eligible race is kept, and a later one replaces it only with a strictly
			// lower score, so ties keep the earlier entry.
			if (recoRaceIndex < 0)
			{
				recoRaceIndex = i;
				recoRace = gradeRaceList[i];
			}
			else if (recommendCompare(recoRace, gradeRaceList[i], distance, recommendGround) > 0)
			{
				recoRaceIndex = i;
				recoRace = gradeRaceList[i];
			}
		}

		if (recoRaceIndex >= 0)
		{
			recoIconGrade = recoRaceIndex;
		}

		return recoIconGrade;
	}

	private int getRecoIconGradeG1(int category)
	{
		// 推奨対象の設定
		_NetTask.HorseData horsedata = mGameCtx.mCurrHorseData;
		int distance;
		DOCMParam.GROUND_TYPE recommendGround;
		getRecommendType(out distance, out recommendGround, (DOCMParam.LEG_TYPE)horsedata.mLegType, (DOCMParam.GROUND_TYPE)horsedata.mGroundType);

		int curMode = getCurrentMode(category);
		DOCMParam param = this.mGameCtx.mRaceParam;

		List<_NetTask.RaceInformation> gradeRaceList = m_menuLists[curMode, category];
		// Two passes. The first finds over, the smallest difficulty among eligible races that is
		// not below the recommended one, and under, which starts at DIFF_SSS and only rises to
		// larger values; the target is over if found, else under.
		DOCMStringUtil.RACE_DIFFICULTY recoRaceDifficulty = getRecommendRaceDifficulty(horsedata);
		DOCMStringUtil.RACE_DIFFICULTY over = DOCMStringUtil.RACE_DIFFICULTY.DIFF_MAX;
		DOCMStringUtil.RACE_DIFFICULTY under = DOCMStringUtil.RACE_DIFFICULTY.DIFF_SSS;
		for (int i = 0; i < gradeRaceList.Count; i++)
		{
			DOCMParam.RaceProgram pg;
			if (!param.TryGetRaceProgram(gradeRaceList[i].mRaceID, out pg))
			{
				continue;
			}

			if (pg.mSexLimit && horsedata.mSexType == 1)
			{
				continue;
			}

			if ((int)pg.mGroundType != horsedata.mGroundType)
			{
				continue;
			}

			DOCMStringUtil.RACE_DIFFICULTY diff = DOCMStringUtil.getDifficulty(pg.mRaceID, pg.mRaceGrade, pg.mRaceRating);
			if (recoRaceDifficulty <= diff && diff < over)
			{
				over = diff;
			}
			if (under < diff)
			{
				under = diff;
			}
		}

		recoRaceDifficulty = (over == DOCMStringUtil.RACE_DIFFICULTY.DIFF_MAX) ? under : over;
		_NetTask.RaceInformation recoRace = null;
		int recoRaceIndex = -1;
		// The second pass considers only eligible races at the target difficulty and keeps the
		// closest by recommendCompare, earliest on ties.
		for (int i = 0; i < gradeRaceList.Count; i++)
		{

			DOCMParam.RaceProgram pg;
			if (!param.TryGetRaceProgram(gradeRaceList[i].mRaceID, out pg))
			{
				continue;
			}

			if (pg.mSexLimit && horsedata.mSexType == 1)
			{
				continue;
			}

			if ((int)pg.mGroundType != horsedata.mGroundType)
			{
				continue;
			}

			DOCMStringUtil.RACE_DIFFICULTY diff = DOCMStringUtil.getDifficulty(pg.mRaceID, pg.mRaceGrade, pg.mRaceRating);
			if (recoRaceDifficulty != diff)
			{
				continue;
			}

			if (recoRaceIndex < 0)
			{
				recoRaceIndex = i;
				recoRace = gradeRaceList[i];
			}
			else if (recommendCompare(recoRace, gradeRaceList[i], distance, recommendGround) > 0)
			{
				recoRaceIndex = i;
				recoRace = gradeRaceList[i];
			}
		}

		return recoRaceIndex;
	}

	private void MyMenuScrollSnappedDelegate(IUIListObject item)
	{
		// A snap event only arms checkScroll; snapped runs once the list has actually stopped.
		prevScrollPosition_ = menuScroll_.ScrollPosition;
		checkScrollDelegate_ = checkScroll;
	}

	private void checkScrollDummy()
	{
	}

	private void checkScroll()
	{
		// For example positions 0.5000 then 0.5003 give a difference of 0.0003, below 0.0005, so
		// the row counts as settled.
		float delta = Mathf.Abs(menuScroll_.ScrollPosition - prevScrollPosition_);
		prevScrollPosition_ = menuScroll_.ScrollPosition;

		if (delta < 0.0005f)
		{
			snapped();
		}
	}

	private void setAppropriateText(int menuIndex)
	{
		int curMode = getCurrentMode(menuIndex);
		// The grow notice shows when the first race of the row's list has nonzero mRaceGrow; the
		// null check covers the tutorial, where m_menuLists is never built.
		if (m_menuLists != null && 0 < m_menuLists[curMode, menuIndex].Count && m_menuLists[curMode, menuIndex][0].mRaceGrow != 0)
		{
			appropriateGradeText_.Text = HorseGrowRaceText;
			appropriateGradeText_Auto.Text = HorseGrowRaceText;
			appropriateGradeText_.gameObject.SetActive(true);
			appropriateGradeText_Auto.gameObject.SetActive(true);
		}
		else
		{
			appropriateGradeText_.gameObject.SetActive(false);
			appropriateGradeText_Auto.gameObject.SetActive(false);
		}
	}

	private void snapped()
	{
		// Restores the previous item's texture and black text, stores the new item's texture, then
		// swaps in a highlight texture chosen by that texture's name.
		IUIListObject item = menuScroll_.SnappedItem;

		// 前のテクスチャを元に戻す
		if (lastSnapped_ >= 0 && lastSnappedTexture_ != null)
		{
			GameObject save = menuScroll_.GetItem(lastSnapped_).gameObject;
			save.GetComponent<Renderer>().material.mainTexture = lastSnappedTexture_;
			SpriteText bar_text = save.GetComponent<UIListItemContainer>().spriteText;
			bar_text.Color = Color.black;
		}
		// The previous index is kept so its panel can be cleared below.
		int last_index = lastSnapped_;

		lastSnapped_ = item.Index;
		lastSnappedTexture_ = item.gameObject.GetComponent<Renderer>().material.mainTexture;
		if (lastSnappedTexture_.name == MenuTextureName_A || lastSnappedTexture_.name == MenuTextureName_B)
		{
			item.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;
		}
		else if (lastSnappedTexture_.name == MenuTextureName_Gray1 || lastSnappedTexture_.name == MenuTextureName_Gray2)
		{
			item.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture3_;
		}
		else
		{
			item.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture2_;
		}

		SpriteText _spriteText = item.gameObject.GetComponent<UIListItemContainer>().spriteText;
		_spriteText.Color = Color.white;

		// カテゴリーメニューの選択を渡す
		bringIn(item.Index);

		// 速度を測定している関数を無効にする
		checkScrollDelegate_ = checkScrollDummy;

		// カテゴリーメニューの制御
		if (!m_is_tutorial_room)
		{
			// Non-regular rows disable the mode list and gray all three modes. Auto race forces
			// Easy and grays the other two. Otherwise Easy is shown as enabled, and Normal and
			// Hard only when unlocked.
			if (!isRegularRace(lastSnapped_))
			{
				raceModeScroll_.controlIsEnabled = false;
				disableItemContainer(raceModeScroll_.GetItem((int)RaceUtil.Mode.Easy));
				disableItemContainer(raceModeScroll_.GetItem((int)RaceUtil.Mode.Normal));
				disableItemContainer(raceModeScroll_.GetItem((int)RaceUtil.Mode.Hard));
			}
			else if (mGameCtx.isAutoRace)
			{
				raceModeScroll_.ScrollToItem((int)RaceUtil.Mode.Easy, 0f);
				raceModeScroll_.controlIsEnabled = false;
				enableItemContainer(raceModeScroll_.GetItem((int)RaceUtil.Mode.Easy));
				disableItemContainer(raceModeScroll_.GetItem((int)RaceUtil.Mode.Normal));
				disableItemContainer(raceModeScroll_.GetItem((int)RaceUtil.Mode.Hard));
			}
			else
			{
				raceModeScroll_.controlIsEnabled = true;
				enableItemContainer(raceModeScroll_.GetItem((int)RaceUtil.Mode.Easy));

				if (mGameCtx.m_is_race_mode_normal_unlocked)
				{
					enableItemContainer(raceModeScroll_.GetItem((int)RaceUtil.Mode.Normal));
				}
				if (mGameCtx.m_is_race_mode_hard_unlocked)
				{
					enableItemContainer(raceModeScroll_.GetItem((int)RaceUtil.Mode.Hard));
				}
			}
		}

		// 初期化
		appropriateGradeText_.gameObject.SetActive(false);
		appropriateGradeText_Auto.gameObject.SetActive(false);

		// Ticket reloads start only once the lists exist, so the snapped call from setupUI before
		// STATE_SELECT_Init finishes skips this block.
		if (0 <= lastSnapped_ && lastSnapped_ < panels_.Length && mIsSetTicketInitialize)
		{
			setAppropriateText(lastSnapped_);

			if (mIsSetTicketInitialize)
			{
				// StopAllCoroutines cancels any ticket load still running for another row before
				// the new panel and the previous one are cleared, so rapid snapping only fills the
				// last row.
				StopAllCoroutines();
				UIScrollList scroll = panels_[lastSnapped_].GetComponent<UIScrollList>();

				scroll.ClearList(true);
				{
					//前のパネルはすぐ破棄
					if (0 <= last_index && last_index < panels_.Length)
					{
						scroll = panels_[last_index].GetComponent<UIScrollList>();
						if (scroll)
						{
							scroll.ClearList(true);

						}
					}
				}
				if (!m_is_tutorial_room)
				{
					StartCoroutine(updateLoadProgramTicket(lastSnapped_));
				}
				else
				{
					StartCoroutine(updateLoadTutorialTicket(lastSnapped_));
				}
			}

		}
	}

	private void startLoadProgramTicket()
	{
		// promote_index shifts the fixed special rows by one when a promotion row exists.
		int promote_index = (m_promote_grade != 0) ? 1 : 0;

		// Every [mode, panel] cell gets an empty list so later reads never find null.
		m_menuLists = new List<_NetTask.RaceInformation>[NumProgramTypes, panels_.Length];
		m_ticketLists = new List<GameObject>[NumProgramTypes, panels_.Length];
		for (int g = 0; g < NumProgramTypes; g++)
		{
			for (int i = 0; i < panels_.Length; i++)
			{
				m_menuLists[g, i] = new List<_NetTask.RaceInformation>();
				m_ticketLists[g, i] = new List<GameObject>();
			}
		}

		_NetTask.OwnerGradeInfo info = mGameCtx.mUserData.mPlayData.mOwnerGrade;
		foreach (_NetTask.RaceInformation data in mRaceInformation)
		{
			// Entries with a negative category or race ID 0 are skipped.
			if (data.mCategory < 0 || data.mRaceID == 0)
			{
				continue;
			}

			// gIndex picks the difficulty row; other categories go to row 0.
			int gIndex = DOCMParam.toLocalRaceDifficulty((_NetTask.RACE_DIFFICULTY_TYPE)data.mHardMode);

			switch ((_NetTask.RaceCategory)data.mCategory)
			{
				case _NetTask.RaceCategory.RACE_CATEGORY_G1:
				case _NetTask.RaceCategory.RACE_CATEGORY_G2:
				case _NetTask.RaceCategory.RACE_CATEGORY_G3:
				case _NetTask.RaceCategory.RACE_CATEGORY_OPEN_SP:
				case _NetTask.RaceCategory.RACE_CATEGORY_OPEN:
				case _NetTask.RaceCategory.RACE_CATEGORY_MAIDEN:
				case _NetTask.RaceCategory.RACE_CATEGORY_ALLOWANCE:
					// 昇格戦の分だけ後ろにずらす
					if ((m_promote_grade != 0) && (m_promote_grade <= data.mCategory))
					{
						m_menuLists[gIndex, data.mCategory+1+1].Add(data);		// indexが被る分を加算する
						break;
					}
					m_menuLists[gIndex, data.mCategory + 1].Add(data);
					break;

				case _NetTask.RaceCategory.RACE_CATEGORY_HIGH_ROLLER: // 開催中アプリイベント
					// Uses the event row index computed in setupUI.
					m_menuLists[0, m_high_roller_index].Add(data);					
					break;

				case _NetTask.RaceCategory.RACE_CATEGORY_HORSE_PROMOTE:
					// 昇格戦
					m_menuLists[gIndex, m_promote_grade + 1].Add(data);
					break;

				case _NetTask.RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH:
					// 格付けレース
					m_menuLists[0, 0].Add(data);
					break;

				case _NetTask.RaceCategory.RACE_CATEGORY_BEGINNER_ONLY: // 初心者
					m_menuLists[0, 11 + promote_index].Add(data);
					break;

				case _NetTask.RaceCategory.RACE_CATEGORY_GATHERING: // 収集レース
					m_menuLists[0, 12 + promote_index].Add(data);
					break;

				default:
					// Without a promotion row, categories above 7 go to a panel equal to their
					// value; otherwise the panel is value + 1. For example category 9 goes to
					// panel 9 without promotion and 10 with it.
					if (m_promote_grade == 0 && 7 < data.mCategory)
					{
						m_menuLists[0, data.mCategory + 1- 1].Add(data);
						break;
					}
					m_menuLists[0, data.mCategory + 1].Add(data);
					break;
			}
		}

		// App独自イベント用処理
		foreach (_NetTask.RaceInformation rb in mRaceEventData.mRacePrograms)
		{
			// The event's own races go to panel 10, or 11 with a promotion row.
			int hr_index = (m_promote_grade != 0) ? 11 : 10;
			m_menuLists[0, hr_index].Add(rb);
		}
	}

	/**
	  * レース開始できない理由IDをチェックする。
	  * @param	gameContext			...  選択されたレースの情報です
	  * @param	lockText			... レース開始できない理由IDのStringBuilder
	  * @param	raceInfo			... レース情報
	  */
	public static bool checkRegulationHorseItemID(GameContext gameContext, out int numRegulations, out string lockText, _NetTask.RaceInformation raceInfo)
	{
		// Only HORSE_BREEDING_ITEM_ID entries whose value names a known item horse are counted;
		// each adds a line with the horse's name, prefixed with the cleared mark when the value
		// equals the current horse's breeding item ID.
		lockText = string.Empty;

		CommonDialog.CommonDialogDB commonDialog = gameContext.mCommonDialogDB;
		TextTable description = GameStatic.instance.getTable(GameStatic.TableID.raceSelect);
		StringBuilder raceRequlation = GameStatic.getRaceRequlationStringBuilder();

		numRegulations = 0;
		int clearRegulationCount = 0;
		_NetTask.HorseData currHorse = gameContext.mCurrHorseData;
		for (int i = 0; i < raceInfo.mRaceRegID.Length; i++)
		{
			if (raceInfo.mRaceRegID[i] != (uint)_NetTask.RaceRegulation.RACE_REG_HORSE_BREEDING_ITEM_ID)
			{
				continue;
			}
			_NetTask.HorseData itemHorse;
			if(gameContext.mItemHorseDataParam.TryGetItemHorseData(raceInfo.mRegVal[i], out itemHorse))
			{
				++numRegulations;
				commonDialog.setString(CommonDialog.ParamID.OwnerName, itemHorse.mName);
				string localizeText = commonDialog.getText(description.get("reg_horse"));
				if (0 < raceRequlation.Length)
				{
					raceRequlation.AppendLine();
				}
				if (raceInfo.mRegVal[i] != currHorse.mBreedingItemID)
				{
					raceRequlation.Append(localizeText);
				}
				else
				{
					// クリア！
					++clearRegulationCount;
					raceRequlation.Append(Scene_RaceSelect.TextCleared);
					raceRequlation.Append(localizeText);
				}
			}
		}
		lockText = raceRequlation.ToString();
		// Locked only when at least one such regulation exists and none is met; for example two
		// entries where the horse matches the second give 2 and 1, so the race is not locked.
		return (0 < numRegulations && !(0 < clearRegulationCount));
	}

	/**
	 * レース開始できない理由IDをチェックする。
	 * @param	gameContext			...  選択されたレースの情報です
	 * @param	lockText			... レース開始できない理由IDのStringBuilder
	 * @param	raceProgram			... プロクラム
	 * @param	regulationID		... レース制限のRACE_REGULATION
	 * @param	regulationVal		... regulationID に紐付く値
	 */
	public static bool checkRegulation(GameContext gameContext, out string lockText, DOCMParam.RaceProgram raceProgram, _NetTask.RaceRegulation regulationID, uint regulationVal)
	{
		// Each case sets the dialog's OwnerName parameter, formats the text from the race select
		// table, and locks when the horse fails; on a pass the text gets the cleared prefix. An ID
		// not listed returns an empty text and no lock.
		lockText = string.Empty;
		CommonDialog.CommonDialogDB commonDialog = gameContext.mCommonDialogDB;
		TextTable description = GameStatic.instance.getTable(GameStatic.TableID.raceSelect);
		bool isLocked = false;
		_NetTask.UserData userData = gameContext.mUserData;
		_NetTask.HorseData currHorse = gameContext.mCurrHorseData;
		switch (regulationID)
		{
			// Locks when earnings are below the value; for example a value of 1,000,000 with
			// earnings of 800,000 locks, and earnings equal to the value pass.
			case _NetTask.RaceRegulation.RACE_REG_MONEY_UPPER:		// 賞金 n円以上
				commonDialog.setString
					(
						CommonDialog.ParamID.OwnerName,
						DOCMStringUtil.getEarningStr(regulationVal, true, DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE)
					);
				lockText = commonDialog.getText(description.get("reg_money_up"));
				if (currHorse.mEarnings < regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			// Locks when earnings exceed the value.
			case _NetTask.RaceRegulation.RACE_REG_MONEY_LOWER:		// 賞金 n円以下
				commonDialog.setString
					(
						CommonDialog.ParamID.OwnerName,
						DOCMStringUtil.getEarningStr(regulationVal, true, DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE)
					);
				lockText = commonDialog.getText(description.get("reg_money_low"));
				if (regulationVal < currHorse.mEarnings)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			// The text names a sire or a dam by the item horse's mSexType; it passes when either
			// parent ID equals the value. If the item horse is not found, the text stays empty and
			// nothing locks.
			case _NetTask.RaceRegulation.RACE_REG_PARENT_ID_EQUAL:	// 指定親馬 (指定した馬の条件)
				
				_NetTask.HorseData itemHorse;
				if (gameContext.mItemHorseDataParam.TryGetItemHorseData(regulationVal, out itemHorse))
				{
					commonDialog.setString(CommonDialog.ParamID.OwnerName, itemHorse.mName);

					lockText = (itemHorse.mSexType == 1) ? commonDialog.getText(description.get("reg_parent_id_sir")) : commonDialog.getText(description.get("reg_parent_id_dam"));
					if ((currHorse.mSireID == regulationVal) || (currHorse.mDamID == regulationVal))
					{
						lockText = Scene_RaceSelect.TextCleared + lockText;
					}
					else
					{
						isLocked = true;
					}

				}
				break;
			// The run and win count checks follow one rule: EQUAL locks on any difference, UPPER
			// locks when below the value and LOWER when above it.
			case _NetTask.RaceRegulation.RACE_REG_RUN_COUNT_EQUAL:		// 走行回数 n回
				commonDialog.setString(CommonDialog.ParamID.OwnerName, regulationVal);
				lockText = commonDialog.getText(description.get("reg_run_eq"));
				if (currHorse.mRaceCount != regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			case _NetTask.RaceRegulation.RACE_REG_RUN_COUNT_UPPER:		// 走行回数 n回以上
				commonDialog.setString(CommonDialog.ParamID.OwnerName, regulationVal);
				lockText = commonDialog.getText(description.get("reg_run_up"));
				if (currHorse.mRaceCount < regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			case _NetTask.RaceRegulation.RACE_REG_RUN_COUNT_LOWER:		// 走行回数 n回以下
				commonDialog.setString(CommonDialog.ParamID.OwnerName, regulationVal);
				lockText = commonDialog.getText(description.get("reg_run_low"));
				if (regulationVal < currHorse.mRaceCount)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			case _NetTask.RaceRegulation.RACE_REG_WIN_COUNT_EQUAL:		// 1着回数 指定回数
				commonDialog.setString(CommonDialog.ParamID.OwnerName, regulationVal);
				lockText = commonDialog.getText(description.get("reg_win_eq"));
				if (currHorse.mWinCount != regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			case _NetTask.RaceRegulation.RACE_REG_WIN_COUNT_UPPER:		// 1着回数 指定回数以上
				commonDialog.setString(CommonDialog.ParamID.OwnerName, regulationVal);
				lockText = commonDialog.getText(description.get("reg_win_up"));
				if (currHorse.mWinCount < regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			case _NetTask.RaceRegulation.RACE_REG_WIN_COUNT_LOWER:		// 1着回数 指定回数以下
				commonDialog.setString(CommonDialog.ParamID.OwnerName, regulationVal);
				lockText = commonDialog.getText(description.get("reg_win_low"));
				if (regulationVal < currHorse.mWinCount)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			case _NetTask.RaceRegulation.RACE_REG_LEG_TYPE_EQUAL:			// 脚質
				commonDialog.setString(CommonDialog.ParamID.OwnerName, DOCMStringUtil.getLegTypeStr((DOCMParam.LEG_TYPE)(byte)regulationVal));
				lockText = commonDialog.getText(description.get("reg_leg"));
				if (currHorse.mLegType != regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			// The grade name comes from the value, but the check only looks at whether either word
			// of mG1WinFlag is nonzero.
			case _NetTask.RaceRegulation.RACE_REG_WIN_GRADE:		// グレードにおける1着履歴
				commonDialog.setString(CommonDialog.ParamID.OwnerName, DOCMStringUtil.getGradeTypeStr((DOCMParam.GRADE)(byte)regulationVal, false));
				lockText = commonDialog.getText(description.get("reg_win_grade"));
				if (0 == currHorse.mG1WinFlag[0] && 0 == currHorse.mG1WinFlag[1])
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			// The value is a race ID; if no program matches, nothing is set and nothing locks;
			// otherwise the horse's G1WinFlag for that ID decides.
			case _NetTask.RaceRegulation.RACE_REG_WIN_RACEID:		// G1レースの指定ID1着履歴
				DOCMParam.RaceProgram raceProgramOfRegulation;
				if (gameContext.mRaceParam.TryGetRaceProgram(regulationVal, out raceProgramOfRegulation))
				{
					commonDialog.setString(CommonDialog.ParamID.OwnerName, raceProgramOfRegulation.mRaceNameShort);
					lockText = commonDialog.getText(description.get("reg_win_raceid"));
					if (!currHorse.G1WinFlag((int)regulationVal))
					{
						isLocked = true;
					}
					else
					{
						lockText = Scene_RaceSelect.TextCleared + lockText;
					}
				}
				break;
			// Same check as the G1 race ID case, using the SP race text.
			case _NetTask.RaceRegulation.RACE_REG_WIN_SPRACEID:	// SPレースの指定ID1着履歴
				DOCMParam.RaceProgram raceProgramOfSP;
				if (gameContext.mRaceParam.TryGetRaceProgram(regulationVal, out raceProgramOfSP))
				{
					commonDialog.setString(CommonDialog.ParamID.OwnerName, raceProgramOfSP.mRaceNameShort);
					lockText = commonDialog.getText(description.get("reg_win_spraceid"));
					if (!currHorse.G1WinFlag((int)regulationVal))
					{
						isLocked = true;
					}
					else
					{
						lockText = Scene_RaceSelect.TextCleared + lockText;
					}
				}
				break;
			// Same check as the G1 race ID case, using the category text.
			case _NetTask.RaceRegulation.RACE_REG_WIN_CATEGORY:	// カテゴリの指定ID1着履歴
				DOCMParam.RaceProgram raceProgramOfCategory;
				if (gameContext.mRaceParam.TryGetRaceProgram(regulationVal, out raceProgramOfCategory))
				{
					commonDialog.setString(CommonDialog.ParamID.OwnerName, raceProgramOfCategory.mRaceNameShort);
					lockText = commonDialog.getText(description.get("reg_win_category"));
					if (!currHorse.G1WinFlag((int)regulationVal))
					{
						isLocked = true;
					}
					else
					{
						lockText = Scene_RaceSelect.TextCleared + lockText;
					}
				}
				break;
			case _NetTask.RaceRegulation.RACE_REG_SEX_TYPE:			// 性別
				commonDialog.setString(CommonDialog.ParamID.OwnerName, DOCMStringUtil.getSexTypeStr((DOCMParam.SEX_TYPE)(byte)regulationVal));
				lockText = commonDialog.getText(description.get("reg_sex"));
				if (currHorse.mSexType != regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			case _NetTask.RaceRegulation.RACE_REG_FURCOLOR:	// 毛色
				commonDialog.setString(CommonDialog.ParamID.OwnerName, DOCMStringUtil.getFurColorStr((DOCMParam.FURCOLOR_TYPE)(byte)regulationVal));
				lockText = commonDialog.getText(description.get("reg_fur_eq"));
				if (currHorse.mFurColor != regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			case _NetTask.RaceRegulation.RACE_REG_FURCOLOR_UPPER:	// 毛色
                // Locks when the horse's fur color value is below the regulation value.
                lockText = commonDialog.getText(description.get("reg_fur_up"));
                if (currHorse.mFurColor < regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			case _NetTask.RaceRegulation.RACE_REG_TURF_DIRT:		// 芝ダート
				commonDialog.setString(CommonDialog.ParamID.OwnerName, DOCMStringUtil.getGroundTypeStr((DOCMParam.GROUND_TYPE)(byte)regulationVal, 0));
				lockText = commonDialog.getText(description.get("reg_ground"));
				if (currHorse.mGroundType != regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			// Horse level comes from DOCMParam.getHorseLevel; UPPER locks below the value, EQUAL
			// on any difference and LOWER above it.
			case _NetTask.RaceRegulation.RACE_REG_HORSELEVEL_UPPER:
				commonDialog.setString(CommonDialog.ParamID.OwnerName, regulationVal);
				lockText = commonDialog.getText(description.get("reg_horselevel_upper"));
				int myHorseLevel3 = DOCMParam.getHorseLevel(currHorse);
				if (myHorseLevel3 < regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			case _NetTask.RaceRegulation.RACE_REG_HORSELEVEL_EQUAL:
				commonDialog.setString(CommonDialog.ParamID.OwnerName, regulationVal);
				lockText = commonDialog.getText(description.get("reg_horselevel_equal"));
				int myHorseLevel1 = DOCMParam.getHorseLevel(currHorse);
				if (myHorseLevel1 != regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			case _NetTask.RaceRegulation.RACE_REG_HORSELEVEL_LOWER:
				commonDialog.setString(CommonDialog.ParamID.OwnerName, regulationVal);
				lockText = commonDialog.getText(description.get("reg_horselevel_lower"));
				int myHorseLevel2 = DOCMParam.getHorseLevel(currHorse);
				if (myHorseLevel2 > regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
           
			// The text uses the name of the gacha whose category matches, or stays empty; the race
			// stays locked unless a gacha horse menu entry of that category has an item horse ID
			// equal to the horse's sire or dam.
			case _NetTask.RaceRegulation.RACE_REG_GATCHA_ID:		// 指定ガチャ

				lockText = string.Empty;
				foreach (_NetTask.GatchaInfo gatchaInfo in gameContext.mUserData.mGatchaInfo)
				{
					if (gatchaInfo.mCategory == regulationVal)
					{
						commonDialog.setString(CommonDialog.ParamID.OwnerName, MsgParser.getString(gatchaInfo.mComment, "NAME"));
						lockText = commonDialog.getText(description.get("reg_gatcha_id"));
						break;
					}
				}

				isLocked = true;
				foreach (_NetTask.GatchaHorseMenu gatchaHorseMenu in gameContext.mUserData.mGatchaHorseMenu)
				{
					if (gatchaHorseMenu.mCategory == regulationVal)
					{
						if ((gameContext.mCurrHorseData.mSireID == gatchaHorseMenu.mItemHorseID) || (gameContext.mCurrHorseData.mDamID == gatchaHorseMenu.mItemHorseID))
						{
							isLocked = false;
							break;
						}
					}
				}
				if (!isLocked)
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			case _NetTask.RaceRegulation.RACE_REG_OWNER_GRADE_EQUAL:
				// The rank name comes from GameStatic.RankName at the class index for the value;
				// this case locks only when the owner grade is below the value.
				uint ownerGrade = (uint)gameContext.mUserData.mPlayData.mOwnerGrade.mOwnerGrade;
				int ownerClassIndex = DOCMParam.getOwnerClass((_NetTask.OWNER_GRADE)(int)regulationVal);
				commonDialog.setString(CommonDialog.ParamID.OwnerName, GameStatic.RankName[ownerClassIndex]);
				lockText = commonDialog.getText(description.get("reg_grade_up"));
				if(ownerGrade < regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;

			case _NetTask.RaceRegulation.RACE_REG_OWNER_GRADE_UPPER:
				// This case locks on any difference between the owner grade and the value.
				uint ownerGrade3 = (uint)gameContext.mUserData.mPlayData.mOwnerGrade.mOwnerGrade;
				int ownerClassIndex3 = DOCMParam.getOwnerClass((_NetTask.OWNER_GRADE)(int)regulationVal);
				commonDialog.setString(CommonDialog.ParamID.OwnerName, GameStatic.RankName[ownerClassIndex3]);
				lockText = commonDialog.getText(description.get("reg_grade_eq"));
				if (ownerGrade3 != regulationVal)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;
			case _NetTask.RaceRegulation.RACE_REG_OWNER_GRADE_LOWER:
				// This case locks when the owner grade is above the value.
				uint ownerGrade2 = (uint)gameContext.mUserData.mPlayData.mOwnerGrade.mOwnerGrade;
				int ownerClassIndex2 = DOCMParam.getOwnerClass((_NetTask.OWNER_GRADE)(int)regulationVal);
				commonDialog.setString(CommonDialog.ParamID.OwnerName, GameStatic.RankName[ownerClassIndex2]);
				lockText = commonDialog.getText(description.get("reg_grade_low"));
				if (regulationVal < ownerGrade2)
				{
					isLocked = true;
				}
				else
				{
					lockText = Scene_RaceSelect.TextCleared + lockText;
				}
				break;

			case _NetTask.RaceRegulation.RACE_REG_HORSE_ITEM_ID_ANY:
					lockText = Scene_RaceSelect.TextCleared + lockText;

				// Locks unless the current horse is a gacha race horse.
				if(currHorse.IsGatchaRaceHorse())
				{
					// あり
				}
				else
				{
					// なし
					isLocked = true;
				}

				break;
            case _NetTask.RaceRegulation.RACE_REG_HORSE_AROUSAL_TYPE01:
                lockText = "覚醒能力を持った競争馬専用";
                // Fixed text; locks unless mEvoFuncFlag is positive. No cleared prefix is added.
                if (currHorse.mEvoFuncFlag > 0u)
                {
                    // あり
                }
                else
                {
                    // なし
                    lockText = "覚醒能力を持った競争馬専用";
                    isLocked = true;
                }
                break;

            case _NetTask.RaceRegulation.RACE_REG_ADAROUSAL:
                lockText = "殿堂現役馬を除く覚醒能力を持った競争馬専用";
                // Passes only when mEvoFuncFlag is positive and mEvoHeredityFlag is zero.
                if (currHorse.mEvoFuncFlag > 0u && currHorse.mEvoHeredityFlag==0)
                {
                    // あり
                }
                else
                {
                    // なし
                    lockText = "殿堂現役馬を除く覚醒能力を持った競争馬専用";
                    isLocked = true;
                }
                break;
		}
		return isLocked;
	}



	IEnumerator updateLoadProgramTicket(int category)
	{
		// The 0.2 s wait lets StopAllCoroutines in snapped cancel a load before it creates
		// anything when rows change quickly.
		yield return new WaitForSeconds(0.2f);

		CommonDialog.CommonDialogDB commonDialog = GameContext.instance.mCommonDialogDB;
		TextTable description = GameStatic.instance.getTable(GameStatic.TableID.raceSelect);

		int cate = category;
		// A missing panel re-enables the menu list so it is not left disabled.
		if (!panels_[cate])
		{
			menuScroll_.controlIsEnabled = true;
			GameContext.GC();
			yield break;
		}

		int mode = getCurrentMode(cate);
		List<_NetTask.RaceInformation> menuList = m_menuLists[mode, cate];
	
		
		UIScrollList scroll = panels_[cate].GetComponent<UIScrollList>();
		CustomSlider slider = scroll.GetComponent<CustomSlider>();

		bool isGradeMenu = false;
		GameObject banner = null;
		bool raceGrow = false;

		// 昇格格付戦 自己格付け
		_NetTask.RaceCategory ms_bnner_cate = _NetTask.RaceCategory.RACE_CATEGORY_EVENT_01;

		// Panel 0 gets the owner rank banner. For other panels the promotion row is removed from
		// the index first; for example panel 9 with a promotion row becomes 8 and gets the friend
		// banner.
		if (cate == 0)
		{
			banner = Instantiate(m_bannerSPRaceRankLimitPrefab);
			ms_bnner_cate = _NetTask.RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH;
		}
		else
		{
			int cate_idx = (m_promote_grade == 0)? cate : Math.Max(cate - 1, 0);
			switch (cate_idx)
			{
				case 1:
					ms_bnner_cate = (m_promote_grade == 0) ? _NetTask.RaceCategory.RACE_CATEGORY_G1 : _NetTask.RaceCategory.RACE_CATEGORY_EVENT_01;
					break;

				case 8:
					banner = Instantiate(m_bannerSPRaceFriendPrefab);
					ms_bnner_cate = _NetTask.RaceCategory.RACE_CATEGORY_FRIEND_MATCH;
					break;

				case 9:
                    // The carnival banner uses the grow version when the list's first race has
                    // nonzero mRaceGrow, and passes that flag to the banner.
                    if (0 < menuList.Count && menuList[0].mRaceGrow != 0)
                    {
                        banner = Instantiate(m_bannerSPRaceCarnivalGrowPrefab);
                        raceGrow = true;
                    }
                    else
                    {
                        banner = Instantiate(m_bannerSPRaceCarnivalPrefab);
                    }

					ms_bnner_cate = _NetTask.RaceCategory.RACE_CATEGORY_CARNIVAL_MATCH;
					break;

				case 10: // ハイローラーレース
					// A banner is added only when setupUI hid the notice under the event row: the
					// time-attack banner inside the event's time window, otherwise the special
					// banner; the break inside the if leaves the switch.
					if (!vsDataMatchInduction_.gameObject.activeSelf)
					{
						_NetTask.EventSchedule cur = mGameCtx.mUserData.mEventSchedule;
						if (cur.mEventType == _NetTask.DOCM_GAMEEVENT_TYPE.DOCM_GAMEEVENT_TYPE_TIMEATACK)
						{
							DateTime date_from = DOCMTimeUtil.fromUTC(cur.mEventStart);
							DateTime date_twrd = DOCMTimeUtil.fromUTC(cur.mEventEnd);
							DateTime local = DOCMTimeUtil.getLocalNow();
							if (date_from <= local && local <= date_twrd)
							{
								banner = Instantiate(m_bannerSPRaceTimePrefab);
								ms_bnner_cate = _NetTask.RaceCategory.RACE_CATEGORY_EVENT_01;
								break;
							}
						}

						banner = Instantiate(m_bannerSPRaceSpecialPrefab);
						ms_bnner_cate = _NetTask.RaceCategory.RACE_CATEGORY_HIGH_ROLLER;
					}
					break;

				case 11: // 初心者
					banner = Instantiate(m_bannerSPBeginnerPrefab);
					ms_bnner_cate = _NetTask.RaceCategory.RACE_CATEGORY_BEGINNER_ONLY;
					break;

				case 12: // 収集レース
					banner = Instantiate(m_bannerSPGatheringPrefab);
					ms_bnner_cate = _NetTask.RaceCategory.RACE_CATEGORY_GATHERING;
					break;
			}
		}

		// The banner goes first in the list, before the tickets.
		if (null != banner)
		{
			RaceBanar rb = banner.AddComponent<RaceBanar>();
			rb.category_ = ms_bnner_cate;
			rb.raceGrow_ = raceGrow;
			rb.initialize();

			scroll.AddItem(banner);
		}

		int recoIconGrade = -1;
		// The recommended icon is only computed on the appropriate grade row, in Easy or Normal
		// mode.
		if (menuList.Count > 0 && cate == m_appropriateGradeIndex)
		{
			switch (currentMode_)
			{
				case (int)RaceUtil.Mode.Easy:
					recoIconGrade = getRecoIconGrade(cate);
					break;
				case (int)RaceUtil.Mode.Normal:
					recoIconGrade = getRecoIconGrade(cate);
					break;
			}
		}

		// One ticket per frame: each race with a known program gets a ticket, its texts and lock
		// state, then is added and the slider resized before yielding.
		for(int count = 0; count < menuList.Count; ++count)
		{

			uint aroucd_flag = 0;
			uint only_beginner_borderline = 0;
			uint soloRaceFlag = 0;
			uint evoAppearanceFlag = 0;
			_NetTask.RaceInformation data = menuList[count];
			ushort raceID = data.mRaceID;
			// Entries with race ID 0 or no program are skipped, but count keeps counting them, so
			// it matches the list index used by recoIconGrade.
			if (raceID == 0)
			{
				continue;
			}

			DOCMParam.RaceProgram raceProgram;
			if (!mGameCtx.mRaceParam.TryGetRaceProgram(raceID, out raceProgram))
			{
				continue;
			}

			int type_idx = getTicketTypeIndex((_NetTask.RaceCategory)data.mCategory, raceProgram.mGroundType);

			GameObject raceTicket = Instantiate(m_ticket_prefab[type_idx]);
			ticket tick = raceTicket.GetComponent<ticket>();
			tick.setup(data, raceProgram, this);
			m_ticketLists[mode, cate].Add(raceTicket);

			raceTicket.AddComponent<UIListItemContainer>();
			_NetTask.RaceCategory currCategory = (_NetTask.RaceCategory)data.mCategory;
			DateTime dateFrom = DOCMTimeUtil.fromUTC(data.mDateFrom).ToUniversalTime();
			DateTime dateTwrd = DOCMTimeUtil.fromUTC(data.mDateTwrd).ToUniversalTime();
			DateTime dateCur = DOCMTimeUtil.UTCNow();

			// Undated races of category 7 or below show difficulty and opponent level, with the
			// CPU form when mHardMode is 1; dated races clear those texts.
			if (data.mDateFrom == 0)
			{
				if (data.mCategory <= 7)
				{
					tick.difficulity2_.Text = DOCMStringUtil.getDifficultyStr3(data.mRaceLevel);
					string _lv = string.Empty;

					if (data.mHardMode == 1)
					{
						_lv = DOCMStringUtil.getRaceHorseLevelCPU(data.mGhostMatchingLevel, "x"); 
					}
					else
					{
						_lv = DOCMStringUtil.getRaceHorseLevel(data.mGhostMatchingLevel, "y");
					}

					tick.horseLevel_.Text = _lv;
					// One exact string from the level formatter is swapped for a respaced form
					// before display.
					if ("zt-uy" == _lv)
					{
						tick.horseLevel_.Text = "zt-   y";
					}
				}

			}
			else
			{
				tick.difficulity_.Text = string.Empty;
				tick.difficulity2_.Text = string.Empty;

				tick.horseLevel_.Text = string.Empty;
			}

			bool is_locked = false;
			int num_regulations = 0;
			bool isNoLockCategory = false;
			string lockReason = string.Empty;
			StringBuilder sb = GameStatic.getRaceRequlationStringBuilder();

			// Owner promotion races have two fixed requirements: promotion must be unlocked with
			// points at the ceiling and a nonzero up bonus, and the horse must have a G1 win.
			// Failing either locks the ticket.
			if (data.mCategory == (int)_NetTask.RaceCategory.RACE_CATEGORY_OWNER_PROMOTE)
			{
				// 格付け戦
				// 現在の馬格とレギュレーションが一致しているか判定する
				_NetTask.OwnerGradeInfo owner_infor = mGameCtx.mUserData.mPlayData.mOwnerGrade;
				_NetTask.HorseData currHorse = mGameCtx.mCurrHorseData;

				num_regulations = 2;
				// 現在の段階を昇格できる段階が来たら
				if (DOCMParam.isUnlockOwnerPromote(owner_infor.mOwnerGrade) == false ||
					owner_infor.mJockeyPoint < owner_infor.mCeilPoint ||
					owner_infor.mUpBonus == 0)
				{
					is_locked = true;
					sb.Append(description.get("reg_promotion"));
				}
				else
				{
					sb.Append(Scene_RaceSelect.TextCleared);
					sb.Append(description.get("reg_promotion"));
				}
				commonDialog.setString(CommonDialog.ParamID.OwnerName, DOCMStringUtil.getGradeTypeStr(DOCMParam.GRADE.RACE_GRADE_G1, false));
				sb.AppendLine();

				if (0 == currHorse.mG1WinFlag[0] && 0 == currHorse.mG1WinFlag[1])
				{
					is_locked = true;
					sb.Append(commonDialog.getText(description.get("reg_win_grade")));
				}
				else
				{
					sb.Append(Scene_RaceSelect.TextCleared);
					sb.Append(commonDialog.getText(description.get("reg_win_grade")));
				}

			}
			else
			{
                // Breeding item regulations come first; then each nonzero regulation ID is checked
                // and counted, its text appended on a new line when both sides are nonempty, and
                // its lock ORed in.
                is_locked = checkRegulationHorseItemID(mGameCtx, out num_regulations, out lockReason, data);
                // レギュレーションチェックが始まる
                sb = GameStatic.getRaceRequlationStringBuilder();
                if (!String.IsNullOrEmpty(lockReason))
                {
                    sb.Append(lockReason);
                }

				for (int i = 0; i < data.mRaceRegID.Length; i++)
				{
					if (data.mRaceRegID[i] == 0)
					{
						continue;
					}
					bool regulationLocked = checkRegulation(mGameCtx, out lockReason, raceProgram, (_NetTask.RaceRegulation)data.mRaceRegID[i], data.mRegVal[i]);

                    // Some regulation IDs also carry values read below: HORSE_PED gives the
                    // awakening flag, BEGINNER_ONLY the EXP borderline, AUTORACE the solo flag and
                    // HORSE_EVO the evo appearance flag.
                    if (Convert.ToInt64(_NetTask.RaceRegulation.RACE_REG_HORSE_PED) == (Int64)data.mRaceRegID[i])
                    {
                        aroucd_flag = data.mRegVal[i];
                    }
					if (Convert.ToInt64(_NetTask.RaceRegulation.RACE_REG_BEGINNER_ONLY) == (Int64)data.mRaceRegID[i])
					{
						only_beginner_borderline = data.mRegVal[i];
					}
					if (Convert.ToInt64(_NetTask.RaceRegulation.RACE_REG_AUTORACE) == (Int64)data.mRaceRegID[i])
					{
						soloRaceFlag = data.mRegVal[i];
					}                    
					if (Convert.ToInt64(_NetTask.RaceRegulation.RACE_REG_HORSE_EVO) == (Int64)data.mRaceRegID[i])
					{
						evoAppearanceFlag = data.mRegVal[i];
					}

                    if (0 < sb.Length && !String.IsNullOrEmpty(lockReason))
					{
						sb.AppendLine();
					}
					sb.Append(lockReason);
					is_locked |= regulationLocked;
					++num_regulations;
				}

			}


			// 女性専用
			if (raceProgram.mSexLimit)
			{
				++num_regulations;
				string msg_str = description.get("race_lock_female_only");
				if (0 < sb.Length)
				{
					sb.AppendLine();
				}
				if (mGameCtx.mCurrHorseData.mSexType == (int)DOCMParam.SEX_TYPE.SEX_TYPE_MALE)
				{
					is_locked = true;
					sb.Append(msg_str);
				}
				else
				{
					sb.Append(Scene_RaceSelect.TextCleared);
					sb.Append(msg_str);
				}
			}

			lockReason = sb.ToString();
			// These two flags reflect the regulation result before the server lock, the allowance
			// rule and the time limit, which may replace the reason and the count below.
			tick.setRegulationLock(0 < num_regulations);
			tick.setRegulationAllCleared(!is_locked);

			// ロック中の場合は開放条件の表示文言を書き換える
			if (((int)data.mLocked & 1) != 0)
			{
				is_locked = true;
				num_regulations = 0;
				tick.setRegulationLock(false);
				switch (currCategory)
				{
					case _NetTask.RaceCategory.RACE_CATEGORY_G1:
						lockReason = commonDialog.getText(description.get("race_lock_gone001"));
						break;

					case _NetTask.RaceCategory.RACE_CATEGORY_G2:
						lockReason = commonDialog.getText(description.get("race_lock_gtwo001"));
						break;

					case _NetTask.RaceCategory.RACE_CATEGORY_G3:
						lockReason = commonDialog.getText(description.get("race_lock_gthree001"));
						break;

					case _NetTask.RaceCategory.RACE_CATEGORY_OPEN_SP:
						lockReason = commonDialog.getText(description.get("race_lock_optoku001"));
						break;

					case _NetTask.RaceCategory.RACE_CATEGORY_OPEN:
						lockReason = commonDialog.getText(description.get("race_lock_open001"));
						break;

					case _NetTask.RaceCategory.RACE_CATEGORY_MAIDEN:
						lockReason = commonDialog.getText(description.get("race_lock_mishouri001"));
						break;

					case _NetTask.RaceCategory.RACE_CATEGORY_ALLOWANCE:
						break;

					default:
						lockReason = getCategoryMessage((_NetTask.RaceCategory)data.mCategory, 3);
						break;
				}
			}

			// Allowance races lock once the horse has any race.
			if (currCategory == _NetTask.RaceCategory.RACE_CATEGORY_ALLOWANCE && 0 < mGameCtx.mCurrHorseData.mRaceCount)
			{
				is_locked = true;
				num_regulations = 0;
				tick.setRegulationLock(false);
				lockReason = description.get("race_lock_allowance");
			}

            // 時限到達
            if (((int)data.mLocked & 4) != 0)
            {
                is_locked = true;
                tick.setRegulationLock(false);
                num_regulations = 0;

                switch (currCategory)
                {
                    case _NetTask.RaceCategory.RACE_CATEGORY_FRIEND_MATCH:
                    case _NetTask.RaceCategory.RACE_CATEGORY_CARNIVAL_MATCH:
                    case _NetTask.RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH:
                    case _NetTask.RaceCategory.RACE_CATEGORY_BEGINNER_ONLY:
                    case _NetTask.RaceCategory.RACE_CATEGORY_GATHERING:
                        break;

                    default:
                        lockReason = getCategoryMessage((_NetTask.RaceCategory)data.mCategory, 4);
                        break;
                }
            }

			// Beginner races lock when EXP exceeds the borderline, for example 5001 against 5000,
			// and solo-only races lock in auto mode.
			if (currCategory == _NetTask.RaceCategory.RACE_CATEGORY_BEGINNER_ONLY)
            {
				tick.setisLocked_arousal(false);
				if (mGameCtx.mUserData.mGamePoint.mEXP > only_beginner_borderline)
				{
					lockReason = "初心者専用";
					is_locked = true;
					tick.setisLocked_arousal(true);
				}
				if (soloRaceFlag == 1 && mGameCtx.isAutoRace)
				{
					lockReason = "ソロプレイレースのみ";
					is_locked = true;
					tick.setisLocked_arousal(true);
				}
				
			//ゲリライベントレースに対するフラグ。イベント期間中かどうか判定する必要なし
			}else if (currCategory == _NetTask.RaceCategory.RACE_CATEGORY_GATHERING)
			{
				tick.setisLocked_arousal(false);
				if(evoAppearanceFlag != 0)
				{
					tick.setismEvoAppearanceFlag(evoAppearanceFlag);
				}
				if(aroucd_flag == 1)
				{
					if (mGameCtx.mCurrHorseData.mEvoFuncFlag > 0 && mGameCtx.mCurrHorseData.mEvoHeredityFlag == 1)
					{
						lockReason = "殿堂現役馬専用";
						is_locked = true;
						tick.setisLocked_arousal(true);
					}
				}
				else if (aroucd_flag ==2)
				{
					if (mGameCtx.mCurrHorseData.mEvoFuncFlag > 0 && mGameCtx.mCurrHorseData.mEvoHeredityFlag == 0)
					{
						lockReason = "覚醒仔馬専用";
						is_locked = true;
						tick.setisLocked_arousal(true);
					}
				}
				else if (aroucd_flag == 3)
				{
					if (mGameCtx.mCurrHorseData.mEvoFuncFlag > 0 && mGameCtx.mCurrHorseData.mEvoHeredityFlag == 0)
					{
						lockReason = "覚醒孫馬専用";
						is_locked = true;
						tick.setisLocked_arousal(true);
					}
				}
				else if (aroucd_flag == 4)
				{
					if (mGameCtx.mCurrHorseData.mEvoFuncFlag == 0 && mGameCtx.mCurrHorseData.mEvoHeredityFlag == 0 && mGameCtx.mCurrHorseData.mEvoBreedingLimit == 0)
					{
						lockReason = "覚醒能力無専用";
						is_locked = true;
						tick.setisLocked_arousal(true);
					}
				}else if(soloRaceFlag == 1 && mGameCtx.isAutoRace)
				{
					//サクサク馬主認可日時
					bool isBeforeOpening = false;
					if (GameStatic.instance.passportStatic.SakusakuOpningTime != 0 )
					{
						DateTime local_now = DOCMTimeUtil.getLocalNow();
						ulong cur = DOCMTimeUtil.FromDateTime(local_now);
						isBeforeOpening = (GameStatic.instance.passportStatic.SakusakuOpningTime > cur);
					}
					if (!isBeforeOpening)
					{
						lockReason = "ソロプレイレースのみ";
						is_locked = true;
						tick.setisLocked_arousal(true);
					}
				}
			}
            

			// With more than two regulations the ticket shows a generic detail text; the full text
			// and count are stored on the ticket.
			if (2 < num_regulations)
			{
				tick.lockReason_.Text = description.get("reg_detail");
			}
			else
			{
				tick.lockReason_.Text = lockReason;
			}
			tick.lockReasonText_ = lockReason;
			tick.numRegulations_ = num_regulations;
                    
			// With quest 3 ordered, every ticket but the first on panel 6 is locked.
			if (m_is_quest_3 && category == 6 && count != 0)
			{
				is_locked = true;
				tick.lockReason_.Text = "ロックされています";
			}
                    
			if (is_locked || isNoLockCategory)
                    {
                        tick.setLock();
                    }
                    else
                    {
                        tick.setUnLock();
                    }
                    
			if (recoIconGrade == count)
                    {
				tick.setRecommend(true);
			}

			scroll.AddItem(raceTicket);
			slider.setSliderSize();

			yield return 0;
		}

		// Re-enables the menu list that STATE_SELECT_Init disabled, once all tickets are added.
		menuScroll_.controlIsEnabled = true;
		GameContext.GC();
	}

	public void countRaceTicket()
	{
		// Counts are rebuilt from zero; null entries and objects that are not race tickets are
		// skipped, and stacks of one type add up, so stacks of 3 and 2 give 5.
		Array.Clear(raceTicketCount_, 0, raceTicketCount_.Length);

		foreach (_NetTask.ObjectData obj in mGameCtx.mUserData.mInventories)
		{
			if (null == obj)
			{
				continue;
			}

			ObjectParam.ObjectInfo objectInfo;
			if (!mGameCtx.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)obj.mObjectType, out objectInfo))
			{
				continue;
			}

			if (objectInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RACE_TICKET)
			{
				int index = obj.mObjectType - (int)_NetTask.OBJECT_TYPE.TICKET_START;
				raceTicketCount_[index] += obj.mNum;
			}
		}
	}

	void Update()
	{
		// The MODE machine runs every frame, and in MODE_MAIN it also runs the STATE machine.
		m_st_mode.Proc();
		if (!m_is_tutorial_room)
		{
			timeBonus_.update();
		}

		timeElapsed += Time.deltaTime;

		// timeElapsed wraps to zero each time it reaches timeOut.
		if (timeElapsed >= timeOut)
		{
			timeElapsed = 0.0f;
		}			
	}

	void setDocEvent(bool t)
	{
		_NetTask.ObjectData[] d_item = GameContext.instance.mUserData.mInventories;

		// The first inventory item with a positive count that checkDocEventItem accepts for the
		// event play window shows SpecialGift; t picks the gift inner object, else the bonus inner
		// object. If none matches, SpecialGift keeps what setSpecialGift set.
		foreach (_NetTask.ObjectData t_item in d_item)
		{
			if (t_item.mNum > 0 && DOCMParam.checkDocEventItem(t_item.mObjectType, GameContext.instance.mUserData.mEventSchedule.mPlayStart, GameContext.instance.mUserData.mEventSchedule.mPlayEnd))
			{
				SpecialGift.SetActive(true);
				if (!t)
				{
					SpecialGift_in.SetActive(false);
					SpecialBonus_in.SetActive(true);
				}
				else
				{
					SpecialGift_in.SetActive(true);
					SpecialBonus_in.SetActive(false);
				}				
				break;
			}
		}
	}


	bool setSpecialGift()
	{
		DateTime local_now = DOCMTimeUtil.getLocalNow();
		ulong cur = DOCMTimeUtil.FromDateTime(local_now);

		// A positive setting for the current time shows SpecialGift; zero or less hides it and
		// returns false.
		int specialgiftID = DOCMParam.GetSpecaialgiftSetting(-1, -1, cur);
		Debug.Log(specialgiftID);
		if (specialgiftID > 0)
		{
			SpecialGift.SetActive(true);
		}
		else
		{
			SpecialGift.SetActive(false);
			return false;
		}

		if(GameContext.instance == null)
		{
			return false;
		}
		Debug.Log(GameContext.instance.mUserData.mIsComeback);
		// mIsComeback values 1, 3 and 5 use the welcome text when the setting is 1; for any user a
		// setting above 1 uses the other text; otherwise the text is empty.
		if (GameContext.instance.mUserData.mIsComeback == 1 || GameContext.instance.mUserData.mIsComeback == 3 || GameContext.instance.mUserData.mIsComeback == 5)
		{
			if (specialgiftID > 1)
			{
				textcomback.Text = "高確率中";
			}
			else
			{
				textcomback.Text = "おかえりなさい";
			}
		}
		else
		{
			if (specialgiftID > 1)
			{
				textcomback.Text = "高確率中";
			}
			else
			{
				textcomback.Text = string.Empty;
			}
		}

		return true;
	}

	void FixedUpdate()
	{
		// The scroll check only runs after setupUI and the ticket lists are ready.
		if (mIsUIInitialized && mIsSetTicketInitialize)
		{
			checkScrollDelegate_();
		}
	}
	protected void bringIn(int index)
	{
		// Hides every panel, then shows the one at index, which must lie within panels_.
		foreach (GameObject p in panels_)
		{
			p.SetActive(false);
		}

		currentPanel_ = index;
		panels_[currentPanel_].SetActive(true);
	}
	void ModeLoadUpdate()
	{
		// Loading finishes at once, so MODE_LOAD moves to MODE_MAIN on its first Proc.
		bool mIsLoadFinished = true;
		mGameCtx = GameContext.instance;

		if (mIsLoadFinished == true)
		{
			m_st_mode.Set(MODE.MODE_MAIN);
		}
	}
	void ModeMainUpdate()
	{
		m_st_state.Proc();
	}
	void InitFetchRaceData()
	{
		// The request uses the fields STATE_SELECT_Proc copied from the chosen race, plus the user
		// and horse IDs.
		_NetTask.FetchRaceInitDataReqPacket reqPacket = new _NetTask.FetchRaceInitDataReqPacket();
		reqPacket.mUserID = mGameCtx.mUserData.mUserID;
		reqPacket.mRaceID = mRaceID;
		reqPacket.mHorseID = mGameCtx.mCurrHorseData.mUniqueID;
		reqPacket.mCategory = mRaceCategory;
		reqPacket.mWinItem = mWinItem;
		reqPacket.mSpRaceID = mSpRaceID;
		reqPacket.mRaceDifficulty = raceDifficulty_;
		mGameCtx.mCurrHorseData = mGameCtx.mCurrHorseData;
		
		mTask = new _NetTask.TaskBase(reqPacket);

		// The AT progress display stops updating and the time bonus is set while the race starts.
		if (null != mainMenuATProgress_)
		{
			mainMenuATProgress_.disableUpdate();
		}
		if (!m_is_tutorial_room)
		{
			timeBonus_.set();
		}
	}
	void WaitFetchRaceData()
	{
		// Polled each frame until the task reports done.
		mTask.Proc();
		_NetTask.TaskBase.TASK_STAT state = mTask.GetStat();

		if (state != _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			return;
		}

		_NetTask.FetchRaceInitDataRepPacket repPacket = mTask.GetResult() as _NetTask.FetchRaceInitDataRepPacket;
		// The reply is stored in the context even on failure.
		mGameCtx.m_raceInitData = repPacket;

		// On success the state moves to STATE_RACE_INIT and server time reload is blocked;
		// otherwise it moves to STATE_NETWORK_ERROR and shows the server result.
		if (repPacket.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
		{
			mRaceInitData = repPacket.mRaceInitData;
			m_st_state.Set(STATE.STATE_RACE_INIT);
			mGameCtx.m_block_reload_server_time = true;
		}
		else
		{
			m_st_state.Set(STATE.STATE_NETWORK_ERROR);
			WarningDisp.instance.ServerResult = repPacket.mServerResult.reply_code;
		}

		_NetTask.FetchRaceInitDataReqPacket reqPacket = mTask.GetRequest() as _NetTask.FetchRaceInitDataReqPacket;

		// Applies the request and reply to the user data in both cases before the task is
		// terminated.
		_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(mGameCtx.mUserData);
		helper.Update(reqPacket, repPacket);

		mTask.Term();
		mTask = null;
	}

	/**
	 * Init MODE_INIT
	 */
	public void MODE_INIT_Init()
	{
		m_st_mode.Set(MODE.MODE_LOAD);
	}

	/**
	 * Proc MODE_INIT
	 */
	public void MODE_INIT_Proc()
	{
	}

	/**
	 * Term MODE_INIT
	 */
	public void MODE_INIT_Term()
	{
	}

	/**
	 * Init MODE_LOAD
	 */
	public void MODE_LOAD_Init()
	{
	}

	/**
	 * Proc MODE_LOAD
	 */
	public void MODE_LOAD_Proc()
	{
		ModeLoadUpdate();
	}

	/**
	 * Term MODE_LOAD
	 */
	public void MODE_LOAD_Term()
	{
	}

	/**
	 * Init MODE_MAIN
	 */
	public void MODE_MAIN_Init()
	{
	}

	/**
	 * Proc MODE_MAIN
	 */
	public void MODE_MAIN_Proc()
	{
		ModeMainUpdate();
	}

	/**
	 * Term MODE_MAIN
	 */
	public void MODE_MAIN_Term()
	{
	}

	/**
	 * Init MODE_TERM
	 */
	public void MODE_TERM_Init()
	{
		// Saves the race control and race mode before leaving the scene.
		PlayerPrefs.SetInt("RaceControl", mGameCtx.m_race_control);
		GameStatic.setPrefInt(GameStatic.PrefKey.RaceMode, currentMode_);

		// In the tutorial the black plane is kept across the scene load and detached from its
		// parent; otherwise it is put under /MainMenu when that object exists.
		if (m_is_tutorial_room)
		{
			m_blackPlaneObj.SetActive(true);
			GameObject.DontDestroyOnLoad(m_blackPlaneObj);
			m_blackPlaneObj.transform.parent = null;
		}
		else
		{
			GameObject parent = GameObject.Find("/MainMenu");
			if (parent != null)
			{
				m_blackPlaneObj.SetActive(true);
				m_blackPlaneObj.transform.parent = parent.transform;
			}

			// The race scene receives the time bonus state; without a time bonus the lose count is
			// reset to 0.
			mGameCtx.mIsTimeBonus = TimeBonus.isTimeBonus();
			mGameCtx.mIsWinningStreakBonus = false;

            //サクサクレースモードオンならその日のリトライ回数を0にする。
            if (!mGameCtx.mIsTimeBonus)
            {
                GameStatic.setLoseCount(0, GameStatic.PrefKey.LoseCount);
            }
		}

		// BGM fades out only when no automatic tutorial runs, matching Start, which only plays it
		// then.
		int auto_type =RaceUtil.getRaceAutoTutorialNo();
		if (auto_type == -1)
		{
			m_race_bgm_mng_obj.GetComponent<RaceBGMAudioManager>().startFadeOut(RaceBGMAudioManager.BGM.RaceProgram);
		}
	}

	/**
	 * Proc MODE_TERM
	 */
	public void MODE_TERM_Proc()
	{
		// Changes to the race scene once no loader exists or the loader has reached LOAD, then
		// moves to MODE_NONE so this runs only once.
		if (false == LevelLoader.exist() || LevelLoader.getState >= LevelLoader.State.LOAD)
		{
			GameContext.instance.ChangeScene(GameContext.Scene.RaceMain);
			m_st_mode.Set(MODE.MODE_NONE);
		}
	}

	/**
	 * Term MODE_TERM
	 */
	public void MODE_TERM_Term()
	{
	}

	/**
	 * Init STATE_NONE
	 */
	public void STATE_NONE_Init()
	{
	}

	/**
	 * Proc STATE_NONE
	 */
	public void STATE_NONE_Proc()
	{
	}

	/**
	 * Term STATE_NONE
	 */
	public void STATE_NONE_Term()
	{
	}

	/**
	 * Init STATE_PROGRAM_WAIT
	 */
	public void STATE_PROGRAM_WAIT_Init()
	{
		// Grays locked race modes and scrolls to the saved mode, then starts the program fetch
		// polled by STATE_PROGRAM_WAIT_Proc.
		if (!mGameCtx.m_is_race_mode_normal_unlocked)
		{
			disableItemContainer(raceModeScroll_.GetItem((int)RaceUtil.Mode.Normal));
		}
		if (!mGameCtx.m_is_race_mode_hard_unlocked)
		{
			disableItemContainer(raceModeScroll_.GetItem((int)RaceUtil.Mode.Hard));
		}
		raceModeScroll_.ScrollToItem(currentMode_, 0);

		_NetTask.FetchRaceProgramsReqPacket packet = new _NetTask.FetchRaceProgramsReqPacket();
		packet.mUserID = mGameCtx.mUserData.mUserID;
		packet.mHorseID = GameContext.instance.mCurrHorseData.mUniqueID;
		mTask = new _NetTask.TaskBase(packet);

	}

	/**
	 * Proc STATE_PROGRAM_WAIT
	 */
	public void STATE_PROGRAM_WAIT_Proc()
	{
		mTask.Proc();
		_NetTask.TaskBase.TASK_STAT state = mTask.GetStat();

		if (state != _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			return;
		}

		_NetTask.FetchRaceProgramsRepPacket packet = mTask.GetResult() as _NetTask.FetchRaceProgramsRepPacket;
		// On success the three arrays every menu builder reads are stored and the state moves to
		// STATE_SELECT. On failure the close button is wired here, because setupUI, which normally
		// wires it, does not run.
		if (packet.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
		{
			mRaceInformation = packet.mRacePrograms;
			mCategoryInfomation = packet.mCategoryInfo;
			mRaceEventData = packet.mRaceEvent;
			m_st_state.Set(STATE.STATE_SELECT);
		}
		else
		{
			m_st_state.Set(STATE.STATE_NETWORK_ERROR);
			closeButton_.SetValueChangedDelegate(OnClickClose);
			WarningDisp.instance.ServerResult = packet.mServerResult.reply_code;
		}
		mTask.Term();
		mTask = null;
	}

	/**
	 * Init STATE_SELECT
	 */
	public void STATE_SELECT_Init()
	{
		// Order matters: setupUI sets m_promote_grade and m_high_roller_index, which
		// startLoadProgramTicket needs; the menu list stays disabled until the first ticket load
		// finishes.
		int panelIndex = setupUI();

		startLoadProgramTicket();

		mIsSetTicketInitialize = true;
		menuScroll_.controlIsEnabled = false;

		setAppropriateText(panelIndex);

		StartCoroutine(updateLoadProgramTicket(panelIndex));
	}

	/**
	 * Proc STATE_SELECT
	 */
	public void STATE_SELECT_Proc()
	{
		// A selection is taken only once the UI and lists exist; it is cleared after one pass, so
		// a missing horse shows a warning and needs a new selection.
		if ((m_currRaceInformation != null) && mIsUIInitialized && mIsSetTicketInitialize)
		{
			mRaceID = m_currRaceInformation.mRaceID;
			mRaceCategory = (_NetTask.RaceCategory)m_currRaceInformation.mCategory;
			DOCMParam.RaceProgram raceProgram;
			mGameCtx.mRaceParam.TryGetRaceProgram(m_currRaceInformation.mRaceID, out raceProgram);
			mGameCtx.mCurrRaceProgram = raceProgram;
			mWinItem = m_currRaceInformation.mWinItem.mObjectType;
			mSpRaceID = m_currRaceInformation.mSpRaceID;
			raceDifficulty_ = (_NetTask.RACE_DIFFICULTY_TYPE)m_currRaceInformation.mHardMode;
			if (GameContext.instance.mCurrHorseData == null)
			{
				WarningDisp.instance.mText = "出場する馬を選択してください";
			}
			else
			{
				m_st_state.Set(STATE.STATE_RACEDATA_WAIT);
			}

			m_currRaceInformation = null;
		}
	}

	/**
	 * Term STATE_SELECT
	 */
	public void STATE_SELECT_Term()
	{
	}

	/**
	 * Init STATE_TUTORIAL_INIT
	 */
	public void STATE_TUTORIAL_INIT_Init()
	{
		// Moves straight to the tutorial room select state.
		m_st_state.Set(STATE.STATE_TUTORIAL_ROOM_SELECT);
	}

	/**
	 * Proc STATE_TUTORIAL_INIT
	 */
	public void STATE_TUTORIAL_INIT_Proc()
	{
	}

	/**
	 * Term STATE_TUTORIAL_INIT
	 */
	public void STATE_TUTORIAL_INIT_Term()
	{
	}

	/**
	 * Init STATE_TUTORIAL_ROOM_SELECT
	 */
	public void STATE_TUTORIAL_ROOM_SELECT_Init()
	{
		// updateLoadTutorialTicket fills m_autoTutorialTicket before its first yield, which
		// StartCoroutine reaches before returning, so the switch below can auto-select tickets 0,
		// 1 and 3; other numbers wait for the user.
		setupUI();
		startLoadTutorialTicket();

		mGameCtx.mUIManager.UnlockInput();

		mIsSetTicketInitialize = true;

		StartCoroutine(updateLoadTutorialTicket(0));
		switch(RaceUtil.getRaceAutoTutorialNo())
		{
			case 0:
				OnClickRaceSelect(m_autoTutorialTicket[0]);
				break;
			case 1:
				OnClickRaceSelect(m_autoTutorialTicket[1]);
				break;
			case 3:
				OnClickRaceSelect(m_autoTutorialTicket[3]);
				break;
			default:
				break;
		}
	}

	/**
	 * Proc STATE_TUTORIAL_ROOM_SELECT
	 */
	public void STATE_TUTORIAL_ROOM_SELECT_Proc()
	{
	}

	/**
	 * Term STATE_TUTORIAL_ROOM_SELECT
	 */
	public void STATE_TUTORIAL_ROOM_SELECT_Term()
	{
	}

	/**
	 * Init STATE_TUTORIAL_RACE_INIT
	 */
	public void STATE_TUTORIAL_RACE_INIT_Init()
	{
		// Init data is loaded from a TextAsset named after the ticket's prefab; when none is found
		// the state stays put.
		TextAsset ta = AssetBundleManager.ResourcesLoad("Race_" + m_currTutorialTicket.prefabName, typeof(TextAsset)) as TextAsset;
		if(ta != null)
		{
			Debug.Log("found TutorialRaceInitData");
			mRaceInitData = ta.bytes;
			mGameCtx.m_raceInitData = new _NetTask.FetchRaceInitDataRepPacket();
			mGameCtx.mCurrRaceInfomation = new _NetTask.RaceInformation();
			mGameCtx.m_raceInitData.mRaceInitData = mRaceInitData;

			// Race index is the achievement ID divided by 2 and the program ID is 1000 plus that
			// index; for example achievement 7 gives index 3 and program 1003.
			uint ach_id = (uint)m_currTutorialTicket.mAchievementInfo.mAchievementID;
			uint race_idx = ach_id/2;
			DOCMParam.RaceProgram raceProgram;
			mGameCtx.mRaceParam.TryGetRaceProgram(1000 + race_idx, out raceProgram);
			mGameCtx.mCurrRaceProgram = raceProgram;

			mGameCtx.m_curr_tutorial_id = (int)race_idx;
			mGameCtx.m_prev_tutorial_id = -1;

			// Both machines move on; the scene change happens in MODE_TERM_Proc.
			m_st_state.Set(STATE.STATE_RACE_TERM);
			m_st_mode.Set(MODE.MODE_TERM);
		}
	}

	/**
	 * Proc STATE_TUTORIAL_RACE_INIT
	 */
	public void STATE_TUTORIAL_RACE_INIT_Proc()
	{
	}

	/**
	 * Term STATE_TUTORIAL_RACE_INIT
	 */
	public void STATE_TUTORIAL_RACE_INIT_Term()
	{

	}

	/**
	 * Init STATE_RACEDATA_WAIT
	 */
	public void STATE_RACEDATA_WAIT_Init()
	{

		// Input stays locked while the race init request runs; STATE_RACEDATA_WAIT_Term unlocks
		// it.
		InitFetchRaceData();

		UIManager.instance.LockInput();
	}

	/**
	 * Proc STATE_RACEDATA_WAIT
	 */
	public void STATE_RACEDATA_WAIT_Proc()
	{
		WaitFetchRaceData();
	}

	/**
	 * Term STATE_RACEDATA_WAIT
	 */
	public void STATE_RACEDATA_WAIT_Term()
	{
		UIManager.instance.UnlockInput();

	}

	/**
	 * Init STATE_RACE_INIT
	 */
	public void STATE_RACE_INIT_Init()
	{
		// Input stays locked while leaving; MODE_TERM_Proc performs the scene change.
		mGameCtx.mUIManager.LockInput();
		m_st_state.Set(STATE.STATE_RACE_TERM);

		m_st_mode.Set(MODE.MODE_TERM);
	}

	/**
	 * Proc STATE_RACE_INIT
	 */
	public void STATE_RACE_INIT_Proc()
	{
		
	}

	/**
	 * Term STATE_RACE_INIT
	 */
	public void STATE_RACE_INIT_Term()
	{

	}

	/**
	 * Init STATE_RACE_TERM
	 */
	public void STATE_RACE_TERM_Init()
	{
	}

	/**
	 * Proc STATE_RACE_TERM
	 */
	public void STATE_RACE_TERM_Proc()
	{
	}

	/**
	 * Term STATE_RACE_TERM
	 */
	public void STATE_RACE_TERM_Term()
	{
	}

	/**
	 * Init STATE_NETWORK_ERROR
	 */
	public void STATE_NETWORK_ERROR_Init()
	{
	}

	/**
	 * Proc STATE_NETWORK_ERROR
	 */
	public void STATE_NETWORK_ERROR_Proc()
	{
	}

	/**
	 * Term STATE_NETWORK_ERROR
	 */
	public void STATE_NETWORK_ERROR_Term()
	{
	}

	/**
	 * Init STATE_DONE
	 */
	public void STATE_DONE_Init()
	{
	}

	/**
	 * Proc STATE_DONE
	 */
	public void STATE_DONE_Proc()
	{
	}

	/**
	 * Term STATE_DONE
	 */
	public void STATE_DONE_Term()
	{
	}

	private void onLockRaceMode(int mode)
	{
		// Scrolls back to the current mode first, even when a dialog is already open, so the list
		// never rests on a locked mode.
		raceModeScroll_.ScrollToItem(currentMode_, 0f);
		if (null != m_common_dialog_obj)
		{
			return;
		}

		// Mode values other than Normal get the Hard lock text.
		CommonDialog.ID id = (mode == (int)RaceUtil.Mode.Normal) ? CommonDialog.ID.LockRaceModeNormal : CommonDialog.ID.LockRaceModeHard;
		CommonDialog.CommonDialogDB commonDialog = mGameCtx.mCommonDialogDB;
		m_common_dialog_obj = commonDialog.createDialog(id, onClickDialog, true, DialogZBias);
	}

	private void onClickMaskLockRace(IUIObject obj)
	{
		// Closes the open dialog.
		ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
	}

	private void onClickDialog(GameObject dialog, int buttonNo)
	{
		// Closes the lock dialog for any button number of zero or more.
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
		}
	}

	private void onClickRaceModeConfirm(GameObject dialog, int buttonNo)
	{
		// The dialog closes for any button; button 1 applies the mode already stored in
		// currentMode_, and any other value restores prevMode_ and scrolls back.
		ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
		if (buttonNo == 1)
		{
			changeRaceMode(currentMode_);
		}
		else
		{
			currentMode_ = prevMode_;
			raceModeScroll_.ScrollToItem(currentMode_, 0f);
		}
	}

	private void onClickMask(IUIObject obj)
	{
		// Tapping the mask cancels like a non-confirm button.
		ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
		currentMode_ = prevMode_;
		raceModeScroll_.ScrollToItem(currentMode_, 0f);
	}

	private void changeRaceMode(int mode)
	{
		// 保存
		GameStatic.setPrefInt(GameStatic.PrefKey.RaceMode, currentMode_);
		
		appropriateGradeText_.gameObject.SetActive(false);
		appropriateGradeText_Auto.gameObject.SetActive(false);

		if (0 <= lastSnapped_ && lastSnapped_ < panels_.Length && mIsSetTicketInitialize)
		{
			if (!isRegularRace(lastSnapped_))
			{
				return;
			}

			int curMode = getCurrentMode(lastSnapped_);
			// The appropriate grade index is recomputed, and the grow notice follows the first
			// race of the new mode's list.
			m_appropriateGradeIndex = getAppropriateGradeIndex();
			if (m_menuLists != null && 0 < m_menuLists[curMode, lastSnapped_].Count && m_menuLists[curMode, lastSnapped_][0].mRaceGrow != 0)
			{
				appropriateGradeText_.Text = HorseGrowRaceText;
				appropriateGradeText_Auto.Text = HorseGrowRaceText;
				appropriateGradeText_.gameObject.SetActive(true);
				appropriateGradeText_Auto.gameObject.SetActive(true);
			}
			else
			{
				appropriateGradeText_.gameObject.SetActive(false);
				appropriateGradeText_Auto.gameObject.SetActive(false);
			}
			if (mIsSetTicketInitialize)
			{
				// Stops any running load and clears the row's panel before loading tickets for the
				// new mode.
				StopAllCoroutines();
				UIScrollList scroll = panels_[lastSnapped_].GetComponent<UIScrollList>();

				scroll.ClearList(true);
				StartCoroutine(updateLoadProgramTicket(lastSnapped_));
			}
		}
	}

	private void onRaceModeScroll(IUIListObject obj)
	{
		// Snaps onto the current mode do nothing.
		if (currentMode_ == obj.Index)
		{
			return;
		}

		// The index is clamped to Easy..Hard; locked Normal or Hard shows the lock dialog and
		// scrolls back without changing the mode.
		int selected = Mathf.Clamp(obj.Index, (int)RaceUtil.Mode.Easy, (int)RaceUtil.Mode.Hard);

		CommonDialog.ID id;
		switch (selected)
		{
			case (int)RaceUtil.Mode.Normal:
				if (!mGameCtx.m_is_race_mode_normal_unlocked)
				{
					onLockRaceMode(selected);
					return;
				}
				id = CommonDialog.ID.ChangeRaceModeNormal;
				break;
			case (int)RaceUtil.Mode.Hard:
				if (!mGameCtx.m_is_race_mode_hard_unlocked)
				{
					onLockRaceMode(selected);
					return;
				}
				id = CommonDialog.ID.ChangeRaceModeHard;
				break;

			default:
				id = CommonDialog.ID.ChangeRaceModeEasy;
				break;
		}
		// prevMode_ is kept so a cancelled dialog can restore it.
		prevMode_ = currentMode_;
		currentMode_ = selected;

		// Normally a confirmation dialog decides; after the auto race switch the mode applies at
		// once and the flag is cleared.
		if (!changeMode)
		{
			CommonDialog.CommonDialogDB commonDialog = mGameCtx.mCommonDialogDB;
			m_common_dialog_obj = commonDialog.createDialog(id, onClickRaceModeConfirm, true, DialogZBias);
		}
		else
		{
			changeRaceMode(currentMode_);
			changeMode = false;
		}
	}
}
