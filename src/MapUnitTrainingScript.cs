/*
 * Runs the map overlay for one selected horse. It reads the current horse from GameContext, finds
 * that horse's grow record if there is one, and sets up buttons, race banners, career text and the
 * position of the horse marker. m_st_mode holds the current MODE and Update steps it through Proc;
 * select mode lets the player tap a map facility to drop the horse on it, retire mode drives a
 * SeqRetire, and grow mode refreshes a countdown. Button callbacks mostly set flags such as isEnd,
 * mIsDecide and lock_, which Update or the mode procs then act on. Once isEnd is set, Update
 * restores the map cursor and destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

public class MapUnitTrainingScript : MonoBehaviour
{
	public delegate void OnFinishDelegate();

	private const float GrowUpdateTime = 1f;

	/// <summary>
	/// Points along the career track; setHorseRetireStatus interpolates between these four points
	/// by race count.
	/// </summary>
	public static readonly Vector3 InitHorsePos = new Vector3(-92f, 1f, -0.2f);

	public static readonly Vector3 InitMiddlePos = new Vector3(-58f, 1f, -0.2f);

	public static readonly Vector3 InitElderPos = new Vector3(17f, 1f, -0.2f);

	public static readonly Vector3 InitLastPos = new Vector3(89f, 1f, -0.2f);

	/// <summary>
	/// Final world position of the horse card after procCardAnim. Its z is also copied onto the
	/// card's start position.
	/// </summary>
	private static readonly Vector3 HorseCardPosition = new Vector3(-395f, -219f, -2.2f);

	/// <summary>
	/// Start and end local positions of mHorseCardFrame while the card slides in.
	/// </summary>
	private static readonly Vector3 HorseFrameInitPos = new Vector3(-580f, -210f, -2f);

	private static readonly Vector3 HorseFramePos = new Vector3(-395f, -210f, -2f);

	/// <summary>
	/// Banner slots. setBanners fills them from right to left, so the first banner shown goes to
	/// BannerPosition2.
	/// </summary>
	private static readonly Vector3 BannerPosition0 = new Vector3(-175.70001f, -149f, -1f);

	private static readonly Vector3 BannerPosition1 = new Vector3(80.98f, -149f, -1f);

	private static readonly Vector3 BannerPosition2 = new Vector3(341f, -149f, -1f);

	/// <summary>
	/// End points of the showBase slide on the first child of mHorseCardFrame: the panel is shown
	/// at BaseStartPos and hidden at BaseEndPos.
	/// </summary>
	private static readonly Vector3 BaseStartPos = new Vector3(-43f, 440f, 2f);

	private static readonly Vector3 BaseEndPos = new Vector3(-1020f, 440f, 2f);

	public GameObject horseInfo;

	public textImport2SpriteTextList PanelTextstring;

	/// <summary>
	/// Called from OnDestroy, and only when the common menu exists. OnClickAction clears it before
	/// changing scene.
	/// </summary>
	public OnFinishDelegate onFinishDelegate;

	public GameObject horseCardPrefab_;

	public GameObject mRetireInfoBasePrefab;

	public GameObject mRetireHorsePrefab;

	public UIButton mButtonAction;

	public UIButton mButtonHarness;

	public UIButton mButtonRetire;

	public UIButton mButtonVsdata;

	public UIButton mButtonHorseGrowCenter;

	public UIButton mButtonRaceRightsRecovery;

	public UIButton mButtonOK;

	public UIButton mButtonCancel;

	public UIButton bannerEventRace_;

	public UIButton bannerEventTimeAttackRace_;

	public UIButton bannerEventSpecialRace_;

	public UIButton bannerEventSpecialRaceGrowRace_;

	public UIButton bannerFriendRace_;

	public UIButton bannerOwnerGradeRace_;

	public UIButton bannerVSRace_;

	public UIButton bannerSakusakuEvent_;

	public UIButton bannerVsDataEvent_;

	public UIButton bannerGatheringRace_;

	public GameObject mHorseAnim;

	public SpriteText mCareer;

	public SpriteText mComment;

	public GameObject mHorseCardFrame;

	public GameObject mConditionBar;

	public SpriteText numKenri_;

	private MapManagerScript mMapManagerScript;

	/// <summary>
	/// Facility index under the cursor from getCollisionHitFacID; a negative value means no
	/// facility.
	/// </summary>
	private int mCollisionHitIndex = -1;

	/// <summary>
	/// Once true, the next Update tears this object down.
	/// </summary>
	private bool isEnd;

	private FacilityUI mFacilityUI;

	private bool mIsCollisionHit;

	public _NetTask.HorseData mHorseData;

	private Int2 mPos;

	/// <summary>
	/// Set by the select-mode OK and cancel handlers and read by MODE_SELECT_Proc.
	/// </summary>
	private bool mIsButtonOk;

	private bool mIsDecide;

	/// <summary>
	/// Blocks the cancel, harness and grow actions while a grow request or grow dialog is pending.
	/// horseFinishGrow and OnClickFinishGrowDialog release it.
	/// </summary>
	private bool lock_;

	private MainMenuCamera mCameraScript;

	private GameObject mHorseInfo;

	private SeqRetire seqRetire_;

	private GameObject mask3D_;

	private GameObject horseCard_;

	/// <summary>
	/// Grow record matched by unique ID in Awake. When it is non-null, Start sets the overlay up in
	/// grow mode.
	/// </summary>
	private _NetTask.GrowHorseData growHorseData_;

	/// <summary>
	/// Countdown to the next grow-time refresh. It starts at 0, so the first grow-mode frame
	/// refreshes at once.
	/// </summary>
	private float growUpdateTime_;

	/// <summary>
	/// Copies of a banner button already in use, made when two advertisements map to the same
	/// button. disableBanners destroys them.
	/// </summary>
	private GameObject extraBanner0_;

	private GameObject extraBanner1_;

	/// <summary>
	/// Auto-train dialog from onClickHorseGrowCenter. It is destroyed when a choice is made or in
	/// OnDestroy.
	/// </summary>
	private GameObject dialog_;

	private HorseButtonUI2.Status mStatus;

	private Util.Mode<MapUnitTrainingScript, MODE> m_st_mode;

	/// <summary>
	/// Passed to horseFinishGrow as the finish-now flag; OnClickCancelGrow clears it.
	/// </summary>
	private bool growFinishNow_;

	private enum MODE
	{
		MODE_WAIT = 0,
		MODE_SELECT = 1,
		MODE_RETIRE = 2,
		MODE_GROW = 3,
		MODE_ERR = 4
	}

	/// <summary>
	/// Registers with SceneRoot, takes the current horse and the map manager, and hides the map
	/// cursor and script panel. The grow-record search needs mHorseData, so it is skipped when
	/// there is no horse. Records with unique ID 0 never match.
	/// </summary>
	private void Awake()
	{
		SceneRoot.addChild(base.gameObject);
		GameContext instance = GameContext.instance;
		mHorseData = instance.CurrentHorse;
		m_st_mode = new Util.Mode<MapUnitTrainingScript, MODE>(this);
		m_st_mode.Set(MODE.MODE_WAIT);
		mMapManagerScript = MapManagerScript.getInstance();
		if (null != mMapManagerScript)
		{
			mMapManagerScript.isCursorDisp(false);
			mMapManagerScript.CloseScriptPanel();
		}
		isEnd = false;
		mapPosRefresh();
		if (mHorseData == null)
		{
			return;
		}
		foreach (_NetTask.GrowHorseData item in instance.mUserData.mGrowHorseData)
		{
			if (item != null && item.mUniqueID != 0L && item.mUniqueID == mHorseData.mUniqueID)
			{
				growHorseData_ = item;
				break;
			}
		}
	}

	/// <summary>
	/// Disables the main action buttons, skipping any that are null. Banners and the grow-center
	/// button are left as they are.
	/// </summary>
	public void disableAll()
	{
		disable(mButtonAction);
		disable(mButtonHarness);
		disable(mButtonRetire);
		disable(mButtonVsdata);
		disable(mButtonOK);
		disable(mButtonCancel);
		disable(mButtonRaceRightsRecovery);
	}

	private void disable(UIButton button)
	{
		if (null != button)
		{
			ObjectUtil.enableButton(enable: false, button);
		}
	}

	/// <summary>
	/// Destroys the button's GameObject and nulls the caller's reference, so later null checks
	/// treat the button as gone.
	/// </summary>
	private void destroyButton(ref UIButton button)
	{
		UnityEngine.Object.Destroy(button.gameObject);
		button = null;
	}

	/// <summary>
	/// Does nothing without a horse. During an invoked tutorial the harness button gets no handler,
	/// and before the tutorial ends grow center and recovery stay disabled. Without a grow record,
	/// OK and cancel become the select-mode flag setters and the mode becomes MODE_SELECT. With a
	/// grow record, OK opens the status dialog, the action and retire buttons become grow cancel
	/// and grow skip, and the mode becomes MODE_GROW.
	/// </summary>
	private void Start()
	{
		PanelTextstring.setupText();
		mIsDecide = false;
		mIsButtonOk = false;
		disableBanners();
		if (mHorseData != null)
		{
			AudioDB mAudioDB = GameContext.instance.mAudioDB;
			AudioSource sound = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
			mButtonHorseGrowCenter.SetValueChangedDelegate(onClickHorseGrowCenter);
			mButtonHorseGrowCenter.soundOnClick = sound;
			mButtonRaceRightsRecovery.SetValueChangedDelegate(onClickRacePrivilegeNumRecovery);
			mButtonRaceRightsRecovery.soundOnClick = sound;
			bool tutorialEnd = QuestMng.instance.isTutorailEnd();
			bool invokeTutorial = QuestMng.instance.isInvokeTutorial();
			if (invokeTutorial)
			{
				ObjectUtil.enableButton(enable: false, mButtonHarness);
				enableButton2(mButtonHorseGrowCenter, enable: false);
				ObjectUtil.enableButton(enable: false, mButtonRaceRightsRecovery);
			}
			else
			{
				mButtonHarness.SetValueChangedDelegate(OnClickButtonHarness);
				mButtonHarness.soundOnClick = sound;
			}
			if (!tutorialEnd)
			{
				enableButton2(mButtonHorseGrowCenter, enable: false);
				ObjectUtil.enableButton(enable: false, mButtonRaceRightsRecovery);
			}
			if (growHorseData_ == null)
			{
				mButtonOK.SetValueChangedDelegate(isOKButton);
				mButtonCancel.SetValueChangedDelegate(isCANCELButton);
				m_st_mode.Set(MODE.MODE_SELECT);
				resetHorseStatus();
			}
			else
			{
				mButtonOK.SetValueChangedDelegate(OnClickButtonOK);
				mButtonCancel.SetValueChangedDelegate(OnClickButtonCancel);
				DateTime dateTime = DOCMTimeUtil.fromUTC(growHorseData_.mCompleteDate);
				DateTime localNow = DOCMTimeUtil.getLocalNow();
				// The action button gets the cancel label while the completion time is still
				// ahead, and the finished label otherwise.
				setGrowCancelButton(localNow < dateTime);
				mButtonAction.SetValueChangedDelegate(OnClickCancelGrow);
				mButtonAction.soundOnClick = sound;
				mButtonRetire.Text = "育成今すぐ終わる";
				mButtonRetire.SetValueChangedDelegate(OnClickSkipGrow);
				mButtonRetire.soundOnClick = sound;
				ObjectUtil.enableButton(enable: false, mButtonHorseGrowCenter);
				setGrowTime();
				m_st_mode.Set(MODE.MODE_GROW);
			}
			mButtonCancel.soundOnClick = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.cancel);
			// Runs after both branches. It changes the retire button's state only when there is no
			// grow record, but it always updates the career text and the marker.
			setHorseRetireStatus(tutorialEnd);
		}
	}

	/// <summary>
	/// Refreshes the cursor position before the mode step, so select mode reads this frame's
	/// position. When isEnd is set, drop markers are cleared only when there is no grow record;
	/// then the cursor restarts and the object is destroyed.
	/// </summary>
	private void Update()
	{
		mapPosRefresh();
		m_st_mode.Proc();
		if (isEnd)
		{
			if (growHorseData_ == null)
			{
				mMapManagerScript.resetDropMaterial();
			}
			mMapManagerScript.isCursorRestart();
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnDestroy()
	{
		ObjectUtil.destroyGameObject(ref dialog_);
		if (null != Scene_CommonMenu.findInstance() && onFinishDelegate != null)
		{
			onFinishDelegate();
			onFinishDelegate = null;
		}
	}

	private void mapPosRefresh()
	{
		mPos = mMapManagerScript.getMapPos();
	}

	private void setGrowCancelButton(bool enableCancel)
	{
		if (enableCancel)
		{
			mButtonAction.Text = "育成キャンセル";
		}
		else
		{
			mButtonAction.Text = "育成完了";
		}
	}

	/// <summary>
	/// Once the completion time is reached, it shows completion, switches the action button label,
	/// disables the skip button and tells the card. Before that, it shows the time left as hours,
	/// minutes and seconds.
	/// </summary>
	private void setGrowTime()
	{
		DateTime dateTime = DOCMTimeUtil.fromUTC(growHorseData_.mCompleteDate);
		DateTime localNow = DOCMTimeUtil.getLocalNow();
		if (dateTime <= localNow)
		{
			mComment.Text = "育成完了";
			setGrowCancelButton(enableCancel: false);
			ObjectUtil.enableButton(enable: false, mButtonRetire);
			if (null != horseCard_)
			{
				HorseButtonUI2 horseCard = horseCard_.GetComponent<HorseButtonUI2>();
				horseCard.setGrowTime();
			}
		}
		else
		{
			TimeSpan timeSpan = dateTime - localNow;
			mComment.Text = $"育成中 あと{timeSpan.Hours:D2}:{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}";
		}
	}

	public void MODE_WAIT_Init()
	{
	}

	public void MODE_WAIT_Proc()
	{
	}

	public void MODE_WAIT_Term()
	{
	}

	/// <summary>
	/// Restarts the cursor in touch mode and marks drop targets on the map for the horse's current
	/// status.
	/// </summary>
	public void MODE_SELECT_Init()
	{
		mMapManagerScript.isCursorRestart();
		mMapManagerScript.touchCursorMode();
		mStatus = HorseButtonUI2.getStatus(mHorseData);
		mMapManagerScript.setDropMaterial(mStatus, mHorseData);
	}

	/// <summary>
	/// A pending OK opens the status dialog and clears both flags, so the overlay stays in select
	/// mode; a pending cancel ends the overlay. Otherwise it finds the facility under the cursor
	/// and updates the cursor's hit indicator. On a tap over a facility, it hands the horse to that
	/// facility's FacilityUI.OnCustomDragDrop.
	/// </summary>
	public void MODE_SELECT_Proc()
	{
		if (mIsDecide)
		{
			if (mIsButtonOk)
			{
				createHorseStatusDialog();
				mIsButtonOk = false;
				mIsDecide = false;
			}
			else
			{
				isEnd = true;
			}
			return;
		}
		mCollisionHitIndex = mMapManagerScript.getCollisionHitFacID(mPos);
		if (0 <= mCollisionHitIndex)
		{
			mIsCollisionHit = true;
		}
		else
		{
			mIsCollisionHit = false;
		}
		mMapManagerScript.isCursorCollisionHit(!mIsCollisionHit);
		if (mMapManagerScript.getInputEvent() == POINTER_INFO.INPUT_EVENT.TAP && mIsCollisionHit)
		{
			GameObject unitObject = mMapManagerScript.getUnitObject(mCollisionHitIndex);
			mFacilityUI = unitObject.GetComponent<FacilityUI>();
			mFacilityUI.OnCustomDragDrop(mHorseData, this);
		}
	}

	public void MODE_SELECT_Term()
	{
	}

	/// <summary>
	/// Creates the 3D mask only once; MODE_RETIRE_Term destroys it.
	/// </summary>
	public void MODE_RETIRE_Init()
	{
		if (null == mask3D_)
		{
			mask3D_ = ObjectUtil.create3DMask(base.transform);
		}
	}

	public void MODE_RETIRE_Proc()
	{
		if (seqRetire_ != null)
		{
			seqRetire_.proc();
		}
	}

	public void MODE_RETIRE_Term()
	{
		ObjectUtil.destroyGameObject(ref mask3D_);
	}

	/// <summary>
	/// Adds 1 instead of resetting, so leftover frame time carries over. Example: at 0.2 with a
	/// 0.25 s frame, the value becomes -0.05, then 0.95, and the countdown text refreshes.
	/// </summary>
	public void MODE_GROW_Proc()
	{
		growUpdateTime_ -= Time.deltaTime;
		if (growUpdateTime_ < 0f)
		{
			growUpdateTime_ += 1f;
			setGrowTime();
		}
	}

	public void isOKButton(IUIObject obj)
	{
		mIsDecide = true;
		mIsButtonOk = true;
	}

	public void isCANCELButton(IUIObject obj)
	{
		mIsDecide = true;
		mIsButtonOk = false;
	}

	/// <summary>
	/// Spawns the card at initPos with the depth of HorseCardPosition, fills it with the horse's
	/// fur and face textures, and slides it into place. StopAllCoroutines stops any earlier card
	/// slide, and also any showBase slide still running.
	/// </summary>
	public void setHorseCard(Vector3 initPos)
	{
		initPos.z = HorseCardPosition.z;
		horseCard_ = UnityEngine.Object.Instantiate(horseCardPrefab_);
		horseCard_.transform.parent = base.transform;
		horseCard_.transform.position = initPos;
		HorseButtonUI2 horseCard = horseCard_.GetComponent<HorseButtonUI2>();
		horseCard.setup(mHorseData, null, IconTextureLoader.loadHorseBase(mHorseData.mFurColor), IconTextureLoader.loadHorseMark(mHorseData.mFaceMarking));
		StopAllCoroutines();
		StartCoroutine(procCardAnim(initPos, horseCard_));
	}

	/// <summary>
	/// Waits one frame, then eases the card and frame over 0.3 s along an ease-in-out curve keyed
	/// on elapsed time. It then snaps both to their end positions and calls GameContext.GC one
	/// frame later.
	/// </summary>
	private IEnumerator procCardAnim(Vector3 initPos, GameObject card)
	{
		yield return 0;
		AnimationCurve curve = AnimationCurve.EaseInOut(0f, 0f, 0.3f, 1f);
		float count = 0f;
		while (count <= 0.3f)
		{
			float t = curve.Evaluate(count);
			Vector3 pos = Vector3.Lerp(initPos, HorseCardPosition, t);
			card.transform.position = pos;
			pos = Vector3.Lerp(HorseFrameInitPos, HorseFramePos, t);
			mHorseCardFrame.transform.localPosition = pos;
			count += Time.deltaTime;
			yield return 0;
		}
		card.transform.position = HorseCardPosition;
		mHorseCardFrame.transform.localPosition = HorseFramePos;
		yield return 0;
		GameContext.GC();
	}

	/// <summary>
	/// Rebuilds the buttons from the horse's status. Train hides the action button and shows grow
	/// center. Feed and Review show the action button with its label and OnClickAction. Any other
	/// status hides both buttons and shows the race banners and the versus-data button instead.
	/// Retire gets OnClickButtonRetire in every case.
	/// </summary>
	public void resetHorseStatus()
	{
		if (mHorseData == null)
		{
			return;
		}
		if (null != horseCard_)
		{
			HorseButtonUI2 horseCard = horseCard_.GetComponent<HorseButtonUI2>();
			horseCard.setModeFromHorseStatus();
		}
		mStatus = HorseButtonUI2.getStatus(mHorseData);
		AudioDB mAudioDB = GameContext.instance.mAudioDB;
		AudioSource sound = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		bool showAction = true;
		switch (mStatus)
		{
		case HorseButtonUI2.Status.Train:
			showAction = false;
			mButtonAction.RemoveValueChangedDelegate(OnClickAction);
			mButtonAction.soundOnClick = null;
			mButtonHorseGrowCenter.gameObject.SetActive(value: true);
			disableBanners();
			disableButton();
			break;
		case HorseButtonUI2.Status.Feed:
			mButtonAction.Text = "エサやり";
			mButtonAction.SetValueChangedDelegate(OnClickAction);
			mButtonAction.soundOnClick = sound;
			mButtonHorseGrowCenter.gameObject.SetActive(value: false);
			disableBanners();
			disableButton();
			break;
		case HorseButtonUI2.Status.Review:
			mButtonAction.Text = "反省";
			mButtonAction.SetValueChangedDelegate(OnClickAction);
			mButtonAction.soundOnClick = sound;
			mButtonHorseGrowCenter.gameObject.SetActive(value: false);
			disableBanners();
			disableButton();
			break;
		default:
			showAction = false;
			mButtonAction.RemoveValueChangedDelegate(OnClickAction);
			mButtonAction.soundOnClick = null;
			mButtonHorseGrowCenter.gameObject.SetActive(value: false);
			setBanners();
			setRaceButtons();
			break;
		}
		mButtonAction.gameObject.SetActive(showAction);
		mButtonRetire.SetValueChangedDelegate(OnClickButtonRetire);
		mButtonRetire.soundOnClick = sound;
	}

	/// <summary>
	/// Hides only the versus-data button.
	/// </summary>
	private void disableButton()
	{
		mButtonVsdata.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Hides the listed banners and destroys the extra copies, so setBanners starts from a clean
	/// set.
	/// </summary>
	private void disableBanners()
	{
		bannerEventRace_.gameObject.SetActive(value: false);
		bannerEventTimeAttackRace_.gameObject.SetActive(value: false);
		bannerEventSpecialRace_.gameObject.SetActive(value: false);
		bannerEventSpecialRaceGrowRace_.gameObject.SetActive(value: false);
		bannerFriendRace_.gameObject.SetActive(value: false);
		bannerOwnerGradeRace_.gameObject.SetActive(value: false);
		bannerSakusakuEvent_.gameObject.SetActive(value: false);
		bannerVsDataEvent_.gameObject.SetActive(value: false);
		bannerGatheringRace_.gameObject.SetActive(value: false);
		ObjectUtil.destroyGameObject(ref extraBanner0_);
		ObjectUtil.destroyGameObject(ref extraBanner1_);
	}

	/// <summary>
	/// Shows the versus-data button only when no tutorial is invoked, the static vs-data flag is on
	/// and the tutorial is finished.
	/// </summary>
	private void setRaceButtons()
	{
		disableButton();
		bool invokeTutorial = QuestMng.instance.isInvokeTutorial();
		if (invokeTutorial || !GameStatic.getvsDataFlag() || !QuestMng.instance.isTutorailEnd())
		{
			return;
		}
		mButtonVsdata.gameObject.SetActive(value: true);
		AudioDB mAudioDB = GameContext.instance.mAudioDB;
		AudioSource sound = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		mButtonVsdata.soundOnClick = sound;
		mButtonVsdata.SetValueChangedDelegate(OnClickVsData);
	}

	/// <summary>
	/// Walks the advertisement list in order and maps each type to its banner button. It skips
	/// unknown types and entries outside their info start and end window, and shows at most three
	/// banners.
	/// </summary>
	private void setBanners()
	{
		disableBanners();
		bool invokeTutorial = QuestMng.instance.isInvokeTutorial();
		if (invokeTutorial || !QuestMng.instance.isTutorailEnd())
		{
			return;
		}
		GameContext instance = GameContext.instance;
		AudioDB mAudioDB = instance.mAudioDB;
		AudioSource sound = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		int bannerCount = 0;
		DateTime localNow = DOCMTimeUtil.getLocalNow();
		foreach (_NetTask.AdvertiseInfo item in instance.mUserData.mAdvertiseInfo)
		{
			UIButton uIButton;
			switch (item.mAdvType)
			{
			case _NetTask.ADVERTISE_TYPE.ADV_TYPE_BANNER_EVENT_RACE:
				uIButton = bannerEventRace_;
				break;
			case _NetTask.ADVERTISE_TYPE.ADV_TYPE_BANNER_EVENT_TIME_ATACK_RACE:
				uIButton = bannerEventTimeAttackRace_;
				break;
			case _NetTask.ADVERTISE_TYPE.ADV_TYPE_BANNER_SPECIAL_RACE:
				uIButton = bannerEventSpecialRace_;
				break;
			case _NetTask.ADVERTISE_TYPE.ADV_TYPE_BANNER_EXTRA_RACE:
				uIButton = bannerEventSpecialRaceGrowRace_;
				break;
			case _NetTask.ADVERTISE_TYPE.ADV_TYPE_BANNER_FRIEND_RACE:
				uIButton = bannerFriendRace_;
				break;
			case _NetTask.ADVERTISE_TYPE.ADV_TYPE_BANNER_OWNER_GRADE_RACE:
				uIButton = bannerOwnerGradeRace_;
				break;
			// The versus banner also needs a running versus event whose play window contains the
			// current time; otherwise the entry is skipped.
			case _NetTask.ADVERTISE_TYPE.ADV_TYPE_BANNER_VS_EVENT:
			{
				_NetTask.EventSchedule mEventSchedule = instance.mUserData.mEventSchedule;
				bool raceEvent = mEventSchedule.mEventID != 0 && _NetTask.DOCM_GAMEEVENT_TYPE.DOCM_GAMEEVENT_TYPE_VS == mEventSchedule.mEventType;
				if (!raceEvent)
				{
					continue;
				}
				DateTime dateTime = DOCMTimeUtil.fromUTC(mEventSchedule.mPlayStart);
				DateTime dateTime2 = DOCMTimeUtil.fromUTC(mEventSchedule.mPlayEnd);
				if (localNow < dateTime || dateTime2 < localNow)
				{
					continue;
				}
				uIButton = bannerVSRace_;
				break;
			}
			case _NetTask.ADVERTISE_TYPE.ADV_TYPE_SAKUSAKU_EVENT:
				uIButton = bannerSakusakuEvent_;
				break;
			case _NetTask.ADVERTISE_TYPE.ADV_TYPE_VSDATA_EVENT:
				uIButton = bannerVsDataEvent_;
				break;
			case _NetTask.ADVERTISE_TYPE.ADV_TYPE_GATHERING_RACE:
				uIButton = bannerGatheringRace_;
				break;
			default:
				continue;
			}
			DateTime dateTime3 = DOCMTimeUtil.fromUTC(item.mInfoStart);
			DateTime dateTime4 = DOCMTimeUtil.fromUTC(item.mInfoEnd);
			if (localNow < dateTime3 || dateTime4 < localNow)
			{
				continue;
			}
			// When a type maps to a banner that is already shown, the button is copied so both
			// entries can show. Only two copies are kept, so a third duplicate moves and rebinds
			// the button already shown.
			if (uIButton.gameObject.activeSelf && (null == extraBanner0_ || null == extraBanner1_))
			{
				if (null == extraBanner0_)
				{
					extraBanner0_ = UnityEngine.Object.Instantiate(uIButton.gameObject);
					extraBanner0_.transform.parent = base.transform;
					uIButton = extraBanner0_.GetComponent<UIButton>();
				}
				else if (null == extraBanner1_)
				{
					extraBanner1_ = UnityEngine.Object.Instantiate(uIButton.gameObject);
					extraBanner1_.transform.parent = base.transform;
					uIButton = extraBanner1_.GetComponent<UIButton>();
				}
			}
			// Places banners by count: the first at BannerPosition2, the second at BannerPosition1
			// and the third at BannerPosition0.
			switch (bannerCount)
			{
			case 0:
				uIButton.transform.localPosition = BannerPosition2;
				break;
			case 1:
				uIButton.transform.localPosition = BannerPosition1;
				break;
			case 2:
				uIButton.transform.localPosition = BannerPosition0;
				break;
			}
			uIButton.gameObject.SetActive(value: true);
			uIButton.Data = (int)item.mAdvType;
			uIButton.soundOnClick = sound;
			uIButton.SetValueChangedDelegate(onClickRaceBanner);
			if (3 <= ++bannerCount)
			{
				break;
			}
		}
	}

	/// <summary>
	/// A child named Bus marks a transition that has already started, so repeat taps are ignored.
	/// Otherwise a Bus child with MapUnitBusScript is created, and its scene is chosen by the
	/// banner's advertisement type. The versus event goes to DataMatch. The sakusaku event races
	/// with auto race on. The vs-data event changes to the VsChoice scene directly. Any other type
	/// races with auto race off and sends the type as Param0.
	/// </summary>
	private void onClickRaceBanner(IUIObject obj)
	{
		if ((bool)base.transform.FindChild("Bus"))
		{
			return;
		}
		GameObject bus = new GameObject("Bus");
		bus.layer = GameStatic.GUILayer;
		bus.transform.parent = base.transform;
		bus.transform.localPosition = Vector3.zero;
		MapUnitBusScript mapUnitBusScript = bus.AddComponent<MapUnitBusScript>();
		_NetTask.ADVERTISE_TYPE advType = (_NetTask.ADVERTISE_TYPE)obj.Data;
		if (advType == _NetTask.ADVERTISE_TYPE.ADV_TYPE_BANNER_VS_EVENT)
		{
			mapUnitBusScript.scene_ = MapUnitBusScript.Scene.DataMatch;
			return;
		}
		if (advType == _NetTask.ADVERTISE_TYPE.ADV_TYPE_SAKUSAKU_EVENT)
		{
			GameContext.instance.isAutoRace = true;
			mapUnitBusScript.scene_ = MapUnitBusScript.Scene.Race;
			GameContext.instance.sendMessage(GameContext.MessageID.Param0, obj.Data);
			return;
		}
		if (advType == _NetTask.ADVERTISE_TYPE.ADV_TYPE_VSDATA_EVENT)
		{
			mMapManagerScript.isDestroyObject(flag: true);
			GameContext.instance.ChangeScene(GameContext.Scene.VsChoice);
			return;
		}
		GameContext.instance.isAutoRace = false;
		mapUnitBusScript.scene_ = MapUnitBusScript.Scene.Race;
		GameContext.instance.sendMessage(GameContext.MessageID.Param0, obj.Data);
	}

	/// <summary>
	/// A disabled button is tinted black and its text gray.
	/// </summary>
	private void enableButton(UIButton button, bool enable)
	{
		button.controlIsEnabled = enable;
		button.SetColor((!enable) ? Color.black : Color.white);
		button.spriteText.SetColor(enable ? Color.white : Color.gray);
	}

	/// <summary>
	/// Tints only the button, cyan when disabled, and leaves the text color alone.
	/// </summary>
	private void enableButton2(UIButton button, bool enable)
	{
		button.controlIsEnabled = enable;
		button.SetColor(enable ? Color.white : Color.cyan);
	}

	/// <summary>
	/// Without a grow record, retire is enabled only when mRaceCount is not negative, there is no
	/// grow lock, the tutorial is done and no QUEST_NORMAL_106_2 exists. The marker moves along
	/// three segments by race count: 0 to 19, 20 to 30, then beyond, held at the last point from 40
	/// on. Example: 25 races gives t = 6/11, about 0.55, between the middle and elder points.
	/// </summary>
	private void setHorseRetireStatus(bool tutorialEnd)
	{
		int mRaceCount = mHorseData.mRaceCount;
		if (growHorseData_ == null)
		{
			bool enable = 0 <= mRaceCount;
			if (mHorseData.mGrowLock != 0)
			{
				enable = false;
			}
			if (!tutorialEnd)
			{
				enable = false;
			}
			if (null != QUEST_NORMAL_106_2.find())
			{
				enable = false;
			}
			enableButton(mButtonRetire, enable);
		}
		mCareer.Text = $"{mRaceCount,2}戦{mHorseData.mWinCount,2}勝";
		Vector3 horsePos;
		int divisor;
		if (mRaceCount <= 19)
		{
			divisor = 19;
			float t = (float)mRaceCount * (1f / (float)divisor);
			horsePos = Vector3.Lerp(InitHorsePos, InitMiddlePos, t);
		}
		else if (mRaceCount <= 30)
		{
			divisor = 11;
			float t2 = (float)(mRaceCount - 19) * (1f / (float)divisor);
			horsePos = Vector3.Lerp(InitMiddlePos, InitElderPos, t2);
		}
		else
		{
			divisor = 10;
			float t3 = Mathf.Clamp01((float)(mRaceCount - 30) * (1f / (float)divisor));
			horsePos = Vector3.Lerp(InitElderPos, InitLastPos, t3);
		}
		mHorseAnim.transform.localPosition = horsePos;
		// Shows 20 minus mSpRaceCount; onClickCloseInfoUseItemForHorse refreshes the same value.
		numKenri_.text = $"{20 - mHorseData.mSpRaceCount}";
	}

	/// <summary>
	/// Reuses one popup instance. OnHoseInfoClose destroys it and clears mHorseInfo, so the next
	/// call makes a new popup.
	/// </summary>
	private void createHorseStatusDialog()
	{
		if (null == mHorseInfo)
		{
			mHorseInfo = UnityEngine.Object.Instantiate(horseInfo);
			mHorseInfo.transform.parent = base.transform;
		}
		mHorseInfo.GetComponent<HorseInfoPopup>().set(mHorseData, false, true, false);
		mHorseInfo.GetComponent<HorseInfoPopup>().closeDelegate_ = OnHoseInfoClose;
	}

	private void OnClickButtonOK(IUIObject obj)
	{
		createHorseStatusDialog();
	}

	/// <summary>
	/// The grow-mode cancel; it is ignored while lock_ is set.
	/// </summary>
	private void OnClickButtonCancel(IUIObject obj)
	{
		if (!lock_)
		{
			isEnd = true;
		}
	}

	/// <summary>
	/// Turns auto race on, asks the map manager to destroy its objects, and then changes scene.
	/// </summary>
	private void OnClickVsData(IUIObject obj)
	{
		GameContext instance = GameContext.instance;
		GameContext.instance.isAutoRace = true;
		mMapManagerScript.isDestroyObject(flag: true);
		instance.ChangeScene(GameContext.Scene.VsChoice);
	}

	/// <summary>
	/// For Feed or Review, sets the current horse and changes scene. onFinishDelegate is cleared
	/// first so OnDestroy does not call it.
	/// </summary>
	private void OnClickAction(IUIObject obj)
	{
		GameContext.instance.CurrentHorse = mHorseData;
		if (mStatus == HorseButtonUI2.Status.Feed)
		{
			onFinishDelegate = null;
			GameContext.instance.ChangeScene(GameContext.Scene.Stable);
		}
		else if (mStatus == HorseButtonUI2.Status.Review)
		{
			onFinishDelegate = null;
			GameContext.instance.ChangeScene(GameContext.Scene.RaceReview);
		}
	}

	/// <summary>
	/// Only for a non-negative race count: resets the card's grow lock and re-enables retire only
	/// when the tutorial is done and mGrowLock is 0. horseCard_ must already exist.
	/// </summary>
	public void resetGrowLock()
	{
		if (0 <= mHorseData.mRaceCount)
		{
			horseCard_.GetComponent<HorseButtonUI2>().resetGrowLock();
			if (QuestMng.instance.isTutorailEnd())
			{
				enableButton(mButtonRetire, mHorseData.mGrowLock == 0);
			}
			else
			{
				enableButton(mButtonRetire, enable: false);
			}
		}
	}

	private void OnHoseInfoClose()
	{
		ObjectUtil.destroyGameObject(ref mHorseInfo);
	}

	/// <summary>
	/// Starts only one retire sequence at a time; OnFinishRetire clears seqRetire_.
	/// </summary>
	private void OnClickButtonRetire(IUIObject obj)
	{
		if (seqRetire_ == null)
		{
			seqRetire_ = new SeqRetire(SeqRetire.ProcMode.Retire, mHorseData, OnFinishRetire, mRetireInfoBasePrefab, mRetireHorsePrefab);
			m_st_mode.Set(MODE.MODE_RETIRE);
		}
	}

	/// <summary>
	/// On success, reloads the menu's horses and ends the overlay; on failure, returns to select
	/// mode. In both cases the sequence reference is dropped.
	/// </summary>
	private void OnFinishRetire(bool success)
	{
		if (success)
		{
			Scene_CommonMenu.reloadHorses();
			isEnd = true;
		}
		else
		{
			m_st_mode.Set(MODE.MODE_SELECT);
		}
		seqRetire_ = null;
	}

	private void OnClickButtonHarness(IUIObject obj)
	{
		if (!lock_)
		{
			GameContext.instance.CurrentHorse = mHorseData;
			GameContext.loadSceneAdditive(GameContext.Scene.Harness);
		}
	}

	/// <summary>
	/// Shows or hides the menu buttons together. The action and grow-center buttons follow the
	/// horse's status, the common menu's bottom bar follows the same flag, and the base panel
	/// slides in or out.
	/// </summary>
	public void showMenu(bool enable)
	{
		mButtonCancel.gameObject.SetActive(enable);
		mButtonRetire.gameObject.SetActive(enable);
		mButtonHarness.gameObject.SetActive(enable);
		mButtonOK.gameObject.SetActive(enable);
		mButtonRaceRightsRecovery.gameObject.SetActive(enable);
		if (mHorseData != null)
		{
			mStatus = HorseButtonUI2.getStatus(mHorseData);
			switch (mStatus)
			{
			case HorseButtonUI2.Status.Train:
				mButtonHorseGrowCenter.gameObject.SetActive(enable);
				break;
			case HorseButtonUI2.Status.Feed:
			case HorseButtonUI2.Status.Review:
				mButtonAction.gameObject.SetActive(enable);
				mButtonHorseGrowCenter.gameObject.SetActive(value: false);
				break;
			default:
				mButtonAction.gameObject.SetActive(value: false);
				mButtonHorseGrowCenter.gameObject.SetActive(value: false);
				break;
			}
		}
		if (null != Scene_CommonMenu.findInstance())
		{
			Scene_CommonMenu.findInstance().showBottom(enable);
		}
		StartCoroutine(showBase(enable));
	}

	/// <summary>
	/// Slides over 0.2 s; time * 5 maps 0 to 0.2 onto 0 to 1, and the final assignment snaps the
	/// panel exactly to end.
	/// </summary>
	private IEnumerator showBase(bool show)
	{
		Vector3 start;
		Vector3 end;
		if (show)
		{
			start = BaseEndPos;
			end = BaseStartPos;
		}
		else
		{
			start = BaseStartPos;
			end = BaseEndPos;
		}
		Transform target = mHorseCardFrame.transform.GetChild(0);
		target.localPosition = start;
		float time = 0f;
		while (time < 0.2f)
		{
			target.localPosition = Vector3.Lerp(start, end, time * 5f);
			yield return 0;
			time += Time.deltaTime;
		}
		target.localPosition = end;
	}

	/// <summary>
	/// While unlocked, marks the request as not finish-now and sets lock_.
	/// </summary>
	private void OnClickCancelGrow(IUIObject obj)
	{
		if (!lock_)
		{
			growFinishNow_ = false;
			lock_ = true;
			CommonDialog.CommonDialogDB mCommonDialogDB = GameContext.instance.mCommonDialogDB;
			DateTime dateTime = DOCMTimeUtil.fromUTC(growHorseData_.mCompleteDate);
			DateTime localNow = DOCMTimeUtil.getLocalNow();
		}
	}

	/// <summary>
	/// While unlocked, sets lock_, which blocks the other lock-guarded buttons until it is
	/// released.
	/// </summary>
	private void OnClickSkipGrow(IUIObject obj)
	{
		if (!lock_)
		{
			CommonDialog.CommonDialogDB mCommonDialogDB = GameContext.instance.mCommonDialogDB;
			DateTime dateTime = DOCMTimeUtil.fromUTC(growHorseData_.mCompleteDate);
			DateTime localNow = DOCMTimeUtil.getLocalNow();
			lock_ = true;
		}
	}

	/// <summary>
	/// A negative buttonNo leaves the dialog open. Button 1 ends the overlay, sends 3 as Param0 and
	/// loads the shop additively.
	/// </summary>
	private void OnCheckClickCP(GameObject dialog, int buttonNo)
	{
		if (0 > buttonNo)
		{
			return;
		}
		UnityEngine.Object.Destroy(dialog);
		if (buttonNo == 1)
		{
			isEnd = true;
			GameContext.instance.sendMessage(GameContext.MessageID.Param0, 3);
			GameContext.loadSceneAdditive(GameContext.Scene.Shop);
		}
	}

	/// <summary>
	/// Button 1 starts the grow-complete request with growFinishNow_; any other non-negative button
	/// releases lock_.
	/// </summary>
	private void OnClickFinishGrowDialog(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			UnityEngine.Object.Destroy(dialog);
			if (buttonNo == 1)
			{
				StartCoroutine(horseFinishGrow(growFinishNow_));
			}
			else
			{
				lock_ = false;
			}
		}
	}

	/// <summary>
	/// Sends a grow-complete request, steps the task once per frame until it ends, then syncs user
	/// data from the reply before Term. lock_ is released whatever the result. Only an OK reply
	/// ends the grow on the card, resets the menu's grow status and closes the overlay.
	/// </summary>
	private IEnumerator horseFinishGrow(bool finishNow)
	{
		GameContext context = GameContext.instance;
		_NetTask.HorseGrowCompleteReqPacket packet = new _NetTask.HorseGrowCompleteReqPacket();
		packet.mUserID = context.mUserData.mUserID;
		packet.mHorseID = growHorseData_.mUniqueID;
		packet.mFinishNow = (finishNow ? 1u : 0u);
		_NetTask.TaskBase task = new _NetTask.TaskBase(packet);
		while (!task.End())
		{
			yield return null;
			task.Proc();
		}
		_NetTask.HorseGrowCompleteRepPacket result = task.GetResult() as _NetTask.HorseGrowCompleteRepPacket;
		new _NetTask.DataSyncHelper(context.mUserData).Update(packet, result);
		task.Term();
		lock_ = false;
		if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
		{
			if (mHorseData != null)
			{
				if (null != horseCard_)
				{
					horseCard_.GetComponent<HorseButtonUI2>().endGrowHorse();
				}
				if ((bool)Scene_CommonMenu.findInstance())
				{
					Scene_CommonMenu.findInstance().resetHorseGrowStatus(mHorseData.mUniqueID);
				}
			}
			isEnd = true;
		}
	}

	/// <summary>
	/// Skipped during an invoked tutorial. The close callback and the horse ID are sent before the
	/// item scene loads additively, and then the menu's horse list is cleared. The callback later
	/// refreshes the count and rebuilds the horse buttons.
	/// </summary>
	private void onClickRacePrivilegeNumRecovery(IUIObject obj)
	{
		if (!QuestMng.exist() || !QuestMng.instance.isInvokeTutorial())
		{
			GameContext.instance.sendMessage(GameContext.MessageID.CloseCallback, new ObjectUtil.OnFinishDelegate(onClickCloseInfoUseItemForHorse));
			GameContext.instance.sendMessage(GameContext.MessageID.HorseID, mHorseData.mUniqueID);
			GameContext.loadSceneAdditive(GameContext.Scene.InfoUseItemForHorse);
			Scene_CommonMenu.findInstance().m_HorseScroll.ClearList(true);
		}
	}

	private void onClickCloseInfoUseItemForHorse()
	{
		numKenri_.Text = $"{20 - mHorseData.mSpRaceCount}";
		Scene_CommonMenu.findInstance().RebuildHorseButtons();
	}

	/// <summary>
	/// Opens the auto-train dialog only when none exists; dialog_ stays set until a choice is made
	/// or OnDestroy runs.
	/// </summary>
	private void onClickHorseGrowCenter(IUIObject obj)
	{
		if (null == dialog_)
		{
			dialog_ = FacilityUI.createAutoTrainDialog(mMapManagerScript.autoTrainPanelPrefab_, onClickDialog, onClickGrowOrQuickStart, onClickHelp);
		}
	}

	/// <summary>
	/// Shared by the auto-train and help dialogs. A non-negative button unlocks the camera and
	/// destroys the dialog it was called for.
	/// </summary>
	private void onClickDialog(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			MainMenuCamera.LockCamera(value: false);
			UnityEngine.Object.Destroy(dialog);
		}
	}

	/// <summary>
	/// Locks the camera and opens the help dialog whose ID is in the button's Data; onClickDialog
	/// unlocks the camera again.
	/// </summary>
	private void onClickHelp(IUIObject obj)
	{
		if (obj.Data != null)
		{
			MainMenuCamera.LockCamera(value: true);
			CommonDialog.ID iD = (CommonDialog.ID)obj.Data;
			CommonDialog.CommonDialogDB mCommonDialogDB = GameContext.instance.mCommonDialogDB;
			mCommonDialogDB.createDialog(iD, onClickDialog, showMask: true, -22f);
		}
	}

	/// <summary>
	/// Closes the auto-train dialog, then picks the scene by the tapped button's name. Any other
	/// name only closes the dialog.
	/// </summary>
	private void onClickGrowOrQuickStart(IUIObject obj)
	{
		ObjectUtil.destroyGameObject(ref dialog_);
		if (obj.name == "ButtonAutoTrain")
		{
			isEnd = true;
			GameContext.instance.ChangeScene(GameContext.Scene.AutoTrain);
		}
		else if (obj.name == "ButtonSpeed")
		{
			isEnd = true;
			GameContext.instance.ChangeScene(GameContext.Scene.SpeedTrain);
		}
	}
}
