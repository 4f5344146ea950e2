/*
 * Runs the gatcha screen: it reads draw offers from user data, filters them by owner rank,
 * tutorial state, draw limits and kakuhen status, and places each one as a banner, lottery item or
 * step-up ticket in the panel for its category. Start shows the menu, then runs updateTask when
 * the shop data needs refreshing, and after that initialize builds the panels over several frames.
 * Snapping the category menu swaps the visible panel and its titles, and FixedUpdate polls until
 * the scroll has settled. Draw, list and shopping sequences go through seqGatcha_, and only one
 * can be open at a time. When a sequence ends, ticket and medal counts are refreshed through
 * GatchaTickets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements IScene_Gatcha so that lottery items and the draw sequences can call back into the
/// screen to open sequences, read ticket counts and leave for other scenes.
/// </summary>
public class Scene_Gatcha : CategoryIconHolder, IScene_Gatcha
{
	public GameObject itemPrefab_;
	public GameObject lotterySRAPrefab_;
	public GameObject lotteryFeedPrefab_;
	public GameObject horseGatchaExplainPrefab_;
	public GameObject gatchaStepupTicketPrefab_;
	public GameObject gatchaStepupExplainPrefab_;
	public GameObject seqGatchaPrefab_;
	public GameObject seqShoppingPrefab_;
	public GameObject horseGatchaKakuhenPrefab_;
	public GameObject bgmPrefab_;
	public GameObject warnMessagePrefab_;
	public GameObject maskPrefab_;
	public GameObject stepDetailButton;

	public SpriteText textNumSRATicket_;
	/// <summary>
	/// Step-up series keyed by mStepupID. The first pass of initialize adds every GatchaInfo with
	/// the same ID to one GatchaStepUp, and each series is initialized only after the whole list
	/// has been read.
	/// </summary>
	public Dictionary<uint,GatchaStepUp> stepList = new Dictionary<uint,GatchaStepUp>();
	public UIButton buttonClose_;
	public UIScrollList menuScroll_;
	public UIScrollList[] panelScrolls_;
	public GameObject[] menuItems_;
	public SESlider menuSlider_;
	public GameObject[] panels_;

	public SpriteText categoryTitle_;
	public SpriteText categorySubtitle_;
	public Texture2D kakuhenGachaTicketPanel_;
	public Texture2D snappedTexture_;
	public UIButton bannerButton_;
	public UIButton noahButton_;

	public SpriteText numMedals_;

	/// <summary>
	/// Holds the ticket counts and every lottery or step-up item created here, so that a finished
	/// draw can refresh all ticket labels in one call.
	/// </summary>
	private GatchaTickets gatchaTickets_ = new GatchaTickets();

	public UIStateToggleBtn[] filterTabs_;

	public bool callFromTrainBoost_;

	public bool inTutorial_;

	public enum MenuIndex
	{
		Horse = 0,
		Food,
		Special,
		Other,
		League,
		Noah
	};

	/// <summary>
	/// Single-bit flags tested against GatchaInfo.mGatchaType: draw-count limit, owner-rank
	/// requirement, tutorial-only, and the two kakuhen display kinds. Because each is one bit, a
	/// draw can carry several at once.
	/// </summary>
	private const _NetTask.GATCHA_TYPE LotteryTypeLimitDrawCount = (_NetTask.GATCHA_TYPE)64;
	private const _NetTask.GATCHA_TYPE LotteryTypePayOwnerRank = (_NetTask.GATCHA_TYPE)128;
	private const _NetTask.GATCHA_TYPE LotteryTypeNotTutorial = (_NetTask.GATCHA_TYPE)256;
	private const _NetTask.GATCHA_TYPE LotteryTypeKakuhenDispFeed = (_NetTask.GATCHA_TYPE)4096;
	private const _NetTask.GATCHA_TYPE LotteryTypeKakuhenDispHorse = (_NetTask.GATCHA_TYPE)8192;
	/// <summary>
	/// Threshold compared with mTimeTwrd in the draw-limit filter. A draw that has reached its user
	/// limit is hidden only when this value is at or below its mTimeTwrd, so a used-up draw with a
	/// smaller mTimeTwrd stays listed.
	/// </summary>
	private const ulong UnlimitedTimeTwrd = 4102412400;

	/// <summary>
	/// Number of owned horses with a nonzero mUniqueID; initialize overwrites the value Start gives
	/// it with the result of countSRAHorses.
	/// </summary>
	protected int numSRAHorses_ = 0;
	int IScene_Gatcha.NumSRAHorses
	{
		get
		{
			return numSRAHorses_;
		}
		set
		{
			numSRAHorses_ = value;
		}
	}
	protected uint numHorseGatchaTickets_ = 0;

	/// <summary>
	/// Index of the highlighted menu item, or -1 before init runs. At the end of loading,
	/// initialize shows the empty-panel warning for this index.
	/// </summary>
	protected int lastSnapped_;
	static readonly Vector3 WarnPos = new Vector3(147,-46,-0.8f);
	/// <summary>
	/// Original texture of the highlighted menu item; snapped puts it back when another item takes
	/// the highlight.
	/// </summary>
	protected Texture lastSnappedTexture_;
	protected float prevScrollPosition_;
	/// <summary>
	/// Called on every FixedUpdate. It is checkScrollDummy while the menu is idle and checkScroll
	/// after the list reports a snap, so snapped runs only once scrolling has stopped.
	/// </summary>
	protected CheckScrollDelegate checkScrollDelegate_;
	protected GameObject warnMessage_;
	protected GameObject bgm_;
	/// <summary>
	/// The running draw, list or shopping sequence. While it is non-null, every entry point that
	/// would open another sequence or leave the scene returns early.
	/// </summary>
	private GameObject seqGatcha_;
	protected string foodBannerURL_;
	protected string sraBannerURL_;
	protected string specialBannerURL_;
	protected string otherBannerURL_;
	protected string leagueBannerURL_;
	protected string noahBannerURL_;
	private int selectedFilterTab_ = 0;
	/// <summary>
	/// League draw items without the banner, captured after loading so that filterLeagueGatcha can
	/// rebuild the league list from them. It stays null when the league panel held only the banner
	/// or nothing at all.
	/// </summary>
	private GameObject[] leagueGatcha_ = null;
	/// <summary>
	/// First item of the league panel, kept so that each filter rebuild can put it back at the top.
	/// </summary>
	private GameObject leagueGatchaBanner_ = null;

	// gatcha をロード完了した。
	private bool loaded_ = false;

	// ホースを購入したので再ロードする
	private bool needReloadHorses_ = false;

	#region mask
	private const string MaskName="mask";
	/// <summary>
	/// Adds a mask named MaskName to the scene root at z -22 and starts the busy indicator.
	/// OnClickClose raises the mask before loading the training-boost scene, and Start clears it
	/// when the screen is opened from there.
	/// </summary>
	public static void createSceneRootMask(GameObject prefab)
	{
		GameObject mask=GameObject.Instantiate(prefab) as GameObject;
		mask.name=MaskName;
		mask.transform.position=new Vector3(0,0,-22);
		SceneRoot.addChild(mask);
		GameContext.instance.startIndicator();
	}
	/// <summary>
	/// Removes only the first child named MaskName. The indicator is stopped even when there is no
	/// scene root or no mask.
	/// </summary>
	public static void clearSceneRootMask()
	{
		GameObject sceneRoot=SceneRoot.getInstance();
		if(null!=sceneRoot)
		{
			for(int i=0;i<sceneRoot.transform.childCount;i++)
			{
				Transform child=sceneRoot.transform.GetChild(i);
				if(child.name==MaskName)
				{
					GameObject.Destroy(child.gameObject);
					break;
				}
			}
		}
		GameContext.instance.stopIndicator();
	}
	#endregion

	private int currentPanel_=0;

	/// <summary>
	/// Shows exactly one panel: every active panel is hidden first, then the panel at index is
	/// activated. Index must therefore be a valid position in panels_.
	/// </summary>
	protected void bringIn(int index)
	{
		foreach(GameObject gameObject in panels_)
		{
			if(gameObject.activeInHierarchy)
				gameObject.SetActive(false);
		}
		currentPanel_=index;
		if(!panels_[currentPanel_].activeInHierarchy)
			panels_[currentPanel_].SetActive(true);
	}

	/// <summary>
	/// Shows the user's mGP value in textNumSRATicket_, and does nothing when that label is not
	/// assigned.
	/// </summary>
	void IScene_Gatcha.updateGathaPoint()
	{
		if(null!=textNumSRATicket_)
		{
			textNumSRATicket_.Text = GameContext.instance.mUserData.mGamePoint.mGP.ToString();
		}
	}

	/// <summary>
	/// Does nothing when a BGM object already exists, so repeated calls never stack tracks;
	/// otherwise it fades a new instance in as a child of this scene.
	/// </summary>
	public void playBGM()
	{
		if(null!=bgm_)
			return;

		bgm_ = Instantiate(bgmPrefab_) as GameObject;
		bgm_.transform.parent = transform;
		bgm_.GetComponent<AudioFadeEffect>().set(0, 0.3f);
		bgm_.GetComponent<AudioFadeEffect>().play();
	}

	/// <summary>
	/// Hands the track to stopOverScene and drops the reference, so that playBGM can create a new
	/// one later.
	/// </summary>
	public void stopBGM()
	{
		if(null!=bgm_)
		{
			bgm_.GetComponent<AudioFadeEffect>().stopOverScene();
			bgm_=null;
		}
	}

	// Use this for initialization
	protected override void Awake()
	{
		// Tutorial mode is on only while the invoked tutorial quest is the gatcha one; Start and
		// initialize use it to lock the menu and hold back horse banners. The partner banner is
		// hidden unless the SDK is connected and also reports an offer.
		base.Awake();

		callFromTrainBoost_ = false;

		_NetTask.QUEST_ID quest_id = QuestMng.instance.getInvokedTutorial();
		inTutorial_ = quest_id == _NetTask.QUEST_ID.QUEST_TUTORIAL_08;

		loaded_=false;

		if (!NoahUnity.Noah.Instance.IsConnecting () || !NoahUnity.Noah.Instance.GetOfferFlag ()) {
			GameObject.Find("banner_gacha_noah").SetActiveRecursively(false);
		}
	}

	protected virtual void Start ()
	{
		LogObject.addEnterLog(LogObject.LogPrefKey.LogGatcha);

		// Param0 says whether the screen was opened from training boost. It decides between
		// clearing the transition mask and hiding the main menu, and it is read before
		// clearMessages empties the messages.
		GameContext gameContext = GameContext.instance;
		gameContext.receiveMessageAsBool(GameContext.MessageID.Param0,ref callFromTrainBoost_);
		if (callFromTrainBoost_) {
			clearSceneRootMask();
		} else {
			MainMenuCamera.Visible3D (false);
			MainMenuCamera.LockCamera (true);
			Scene_CommonMenu.SetVisible(false);
		}
		gameContext.clearMessages();

		this.lastSnapped_ = -1;
		this.lastSnappedTexture_=null;
		// Polling starts idle; it only switches to checkScroll after a snap.
		checkScrollDelegate_=new CheckScrollDelegate(checkScrollDummy);

		// initialize replaces this value with countSRAHorses once the horse data is read.
		numSRAHorses_=150;

		buttonClose_.SetValueChangedDelegate(new EZValueChangedDelegate(OnClickClose));
		noahButton_.SetValueChangedDelegate(new EZValueChangedDelegate(onClickBannerNOAH));
		AudioDB adb = GameContext.instance.mAudioDB;
		buttonClose_.soundOnClick = adb.get(AudioDB.Category.System,(int)AudioDB.System.window_close_a);
		// A BGM object handed over in Param1 is re-parented to this scene; without one, playBGM
		// starts a fresh track.
		if (GameContext.instance.receiveMessageAsGameObject(GameContext.MessageID.Param1,ref bgm_))
		{
			bgm_.transform.parent = transform;
		}
		else
		{
			playBGM();
		}

		textNumSRATicket_.Text = gameContext.mUserData.mGamePoint.mGP.ToString();

		initFilterPanelTabs();

		// The league panel starts hidden; bringIn activates it only when its menu item is
		// selected.
		panels_[(int)MenuIndex.League].SetActive(false);

		// During the tutorial the menu can't be scrolled or clicked, so the player stays on the
		// panel that init selects. Outside the tutorial, each menu button scrolls the menu to its
		// own item.
		if (inTutorial_) {
			menuScroll_.controlIsEnabled = false;
			foreach (GameObject menuItem in menuItems_) {
				menuItem.GetComponentInChildren<UIButton>().controlIsEnabled = false;
			}
		} else {
			foreach(GameObject menuItem in menuItems_)
			{
				menuItem.GetComponentInChildren<UIButton>().SetValueChangedDelegate(
					new EZValueChangedDelegate(OnClickMenu));
			}
		}
		foreach(GameObject menuItem in menuItems_)
		{
			menuScroll_.AddItem(menuItem);
		}
		menuSlider_.setTick(menuItems_.Length);

		// Counts are read from the inventory before any lottery item exists, so the items created
		// in initialize can query them straight away.
		gatchaTickets_.updateNumGatchaTicket();
		((IScene_Gatcha)this).updateNumMedals ();

		// When the shop needs refreshing, updateTask runs that task and the kakuhen fetch and then
		// starts initialize; otherwise initialize starts at once.
		_NetTask.TaskBase task=Scene_Shop.createShopUpdateTask();
		if(null==task)
		{
			StartCoroutine(initialize());
		}
		else
		{
			StartCoroutine(updateTask(task));
		}
	}
	/// <summary>
	/// Runs with input locked. The shop task is stepped once per frame, its data is merged into
	/// user data only on a success reply, and the task ends when it finishes. The kakuhen info
	/// request is then stepped the same way and its result stored in GameContext on success, before
	/// input is unlocked and initialize starts.
	/// </summary>
	protected IEnumerator updateTask(_NetTask.TaskBase task)
	{
		UIManager.instance.LockInput();
		while(null!=task)
		{
			yield return 0;
			task.Proc();

			_NetTask.TaskBase.TASK_STAT stat=task.GetStat();
			switch(stat)
			{
				default:
					break;

				case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				{
					_NetTask.FetchShopDataRepPacket packet=task.GetResult() as _NetTask.FetchShopDataRepPacket;
					if(packet.mServerResult.reply_code==_NetTask.SERVER_RESULT.SERVER_RESULT_OK)
					{
						_NetTask.FetchShopDataReqPacket request=task.GetRequest() as _NetTask.FetchShopDataReqPacket;
						_NetTask.DataSyncHelper helper=new _NetTask.DataSyncHelper (GameContext.instance.mUserData);
						helper.Update(request,packet);
					}
					task.Term();
					task=null;
				}
				break;
			}
		}

		// 確変ガチャ2のデータを取得する
		_NetTask.TaskBase task_=new _NetTask.TaskBase(new _NetTask.Get_Kakuhen_InfoReqPacket()
		{
			mUserID=GameContext.instance.mUserData.mUserID
		});
		while(null!=task_)
		{
			task_.Proc();

			_NetTask.TaskBase.TASK_STAT stat=task_.GetStat();
			switch(stat)
			{
				default:
					break;

				case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				{
					_NetTask.Get_Kakuhen_InfoRepPacket packet=task_.GetResult() as _NetTask.Get_Kakuhen_InfoRepPacket;
					if(packet.mServerResult.reply_code==_NetTask.SERVER_RESULT.SERVER_RESULT_OK)
					{
						GameContext.instance.setKakuhenGachaInfo(packet.mGatchaKakuhenInfo,packet.mKakuhenOmakeInfo,packet.mUserKakuhenInfo);
					}
					task_.Term();
					task_=null;
				}
				break;
				
			}
			yield return null;
		}
		
		UIManager.instance.UnlockInput();
		
		StartCoroutine(initialize());
	}

	/// <summary>
	/// Instantiates the banner prefab and appends it to scroll. When url is non-empty, a WebTexture
	/// child under parent loads the image from the resource server into the banner's SimpleSprite;
	/// with an empty url the bare prefab is still added.
	/// </summary>
	public static void createBanner(string url,UIScrollList scroll,Transform parent,GameObject prefab)
	{
		GameObject go=Instantiate(prefab) as GameObject;
		if(!string.IsNullOrEmpty(url))
		{
			GameObject texLoadGO=new GameObject("texload");
			texLoadGO.transform.parent=parent;
			WebTexture webTexture=texLoadGO.AddComponent<WebTexture>();
			webTexture.sprite_=go.GetComponent<SimpleSprite>() as SimpleSprite;
			webTexture.path_=GameContext.instance.mResourceServerURL + "/" + url;
			webTexture.reload ();
		}
		scroll.AddItem(go);
	}
	/// <summary>
	/// Counts the entries whose mUniqueID is nonzero; for example, unique IDs {0, 12, 5} give 2.
	/// </summary>
	public static int countSRAHorses(_NetTask.ItemHorseData[] horses)
	{
		int count = 0;
		foreach(_NetTask.ItemHorseData horse in horses)
		{
			// キャラ違い
			if(0==horse.mUniqueID)
			{
				continue;
			}
			else
			{
				++count;
			}
		}
		return count;
	}
	/// <summary>
	/// Builds one step-up ticket item for a whole series, binds it to the scene, registers it with
	/// gatchaTickets so that draws refresh its ticket text, and appends it to scroll.
	/// </summary>
	public static void createStepupGatcha(string url,UIScrollList scroll,Transform parent,
		GatchaStepUp gatchaStepUp,IScene_Gatcha sceneGatcha,GatchaTickets gatchaTickets,
		EZValueChangedDelegate onValueChanged,
		GameObject explainPrefab,GameObject ticketPrefab)
	{
		GameContext gameContext = GameContext.instance;

		GameObject ticket = GameObject.Instantiate(ticketPrefab) as GameObject;
		GatchaStepUpTicket gatchaStepUpTicket = ticket.GetComponent<GatchaStepUpTicket>();
		gatchaStepUpTicket.set(gatchaStepUp, sceneGatcha);
		gatchaTickets.addLottery(gatchaStepUpTicket);
		scroll.AddItem(ticket);
		
		
		Debug.Log("AddItem ="+gatchaStepUpTicket.name);

	}

	/// <summary>
	/// Builds all panels in stages and yields between them so the work spreads over frames. The
	/// stages are: subtitles and menu highlight, banner URLs and step-up series, banners, filtering
	/// into gatchaPair, and item creation. loaded_ becomes true only after every item exists, and
	/// only then does snapped show empty-panel warnings.
	/// </summary>
	private IEnumerator initialize()
	{
		_NetTask.UserData userData=GameContext.instance.mUserData;

		// チケットとショップの説明文の変換
		_NetTask.ShoppingInfo[] shoppingInfo = userData.mShoppingInfo;
		int count = 0;
		// Copies shop comments into the shared subtitle table in order and stops when the table is
		// full. Extra comments are ignored, and table slots beyond the last comment keep their
		// earlier text.
		foreach(_NetTask.ShoppingInfo info in shoppingInfo)
		{
			Scene_Shop.CategorySubtitleTable[count] = info.mComment;
			count++;
			if(count>=Scene_Shop.CategorySubtitleTable.Length)
				break;
		}

		// The snap delegate is attached before init scrolls to the start item.
		menuScroll_.AddItemSnappedDelegate(new UIScrollList.ItemSnappedDelegate(MyMenuScrollSnappedDelegate));
		bringIn(0);

		init();

		numSRAHorses_=countSRAHorses(userData.mItemHorse);
		yield return 0;

		_NetTask.GatchaInfo[] infoes=userData.mGatchaInfo;

		foodBannerURL_=string.Empty;
		sraBannerURL_=string.Empty;
		specialBannerURL_=string.Empty;
		otherBannerURL_=string.Empty;
		leagueBannerURL_=string.Empty;
		noahBannerURL_=string.Empty;
				
		string gatchaStepUpURL=string.Empty;


		// First pass: each category keeps the first non-empty banner URL it meets, and every draw
		// with a nonzero mStepupID joins its series in stepList. The first step-up banner URL is
		// kept as well.
		foreach(_NetTask.GatchaInfo info in infoes)
		{
			if(!string.IsNullOrEmpty(info.mBannerURL))
			{
				switch(DOCMParam.getGatchaType(info))
				{
				case DOCMParam.GatchaType.FOOD:
					// 1st　最初のバナー
					if(string.IsNullOrEmpty(foodBannerURL_))
						foodBannerURL_=info.mBannerURL;
					break;
				case DOCMParam.GatchaType.SRA:
					// 1st　最初のバナー
					if(string.IsNullOrEmpty(sraBannerURL_))
						sraBannerURL_=info.mBannerURL;
					break;
				case DOCMParam.GatchaType.SPECIAL:
					// 1st　最初のバナー
					if(string.IsNullOrEmpty(specialBannerURL_))
						specialBannerURL_=info.mBannerURL;
					break;
				case DOCMParam.GatchaType.OTHER:
					// 1st　最初のバナー
					if(string.IsNullOrEmpty(otherBannerURL_))
						otherBannerURL_=info.mBannerURL;
					break;
				case DOCMParam.GatchaType.LEAGUE:
					// 1st　最初のバナー
					if(string.IsNullOrEmpty(leagueBannerURL_))
						leagueBannerURL_=info.mBannerURL;
					break;
				case DOCMParam.GatchaType.NOAH:
					// 1st　最初のバナー
					if(string.IsNullOrEmpty(noahBannerURL_))
						noahBannerURL_=info.mBannerURL;
					break;

				default:
					break;
				}
			}

			if(0==info.mStepupID)
				continue;

			GatchaStepUp gatchaStepUp=new GatchaStepUp();
			if(stepList.ContainsKey(info.mStepupID))
			{
				stepList[info.mStepupID].addGatchaInfo(info);
			}
			else
			{
				GatchaStepUp step=new GatchaStepUp();
				stepList.Add(info.mStepupID,gatchaStepUp);
				stepList[info.mStepupID].addGatchaInfo(info);
			}

			if(string.IsNullOrEmpty(gatchaStepUpURL)&&!string.IsNullOrEmpty(info.mBannerURL))
				gatchaStepUpURL=info.mBannerURL;	
		}
		// Series are initialized only after all of their draws have been added.
		if(stepList.Count!=0)
		{
			foreach(KeyValuePair<uint,GatchaStepUp> pair in stepList)
			{
				pair.Value.initialize();
			}
		}



		GatchaPair gatchaPair=new GatchaPair(infoes.Length);
		yield return 0;

		// The horse banner appears only when the tutorial is finished and the gatcha tutorial is
		// not running. The other banners are always created, even with an empty URL.
		bool tutrialEnd=QuestMng.instance.isTutorailEnd();
		if (tutrialEnd) {
			if (!inTutorial_) {
				// チュートリアル中は馬ガチャを作らない
				createBanner(sraBannerURL_,panelScrolls_[(int)MenuIndex.Horse],transform,horseGatchaExplainPrefab_);
			}
		}
		createBanner(foodBannerURL_,panelScrolls_[(int)MenuIndex.Food],transform,horseGatchaExplainPrefab_);
		createBanner(specialBannerURL_,panelScrolls_[(int)MenuIndex.Special],transform,horseGatchaExplainPrefab_);
		createBanner(otherBannerURL_,panelScrolls_[(int)MenuIndex.Other],transform,horseGatchaExplainPrefab_);
		// リーグ終了中なら leagueGatchaBanner_ は未生成なので生成する
		createBanner(leagueBannerURL_,panelScrolls_[(int)MenuIndex.League],transform,horseGatchaExplainPrefab_);
		// At this point a non-empty league panel holds only the banner, so item 0 is recorded for
		// the filter to restore.
		if(0<panelScrolls_[(int)MenuIndex.League].Count) {
			leagueGatchaBanner_=panelScrolls_[(int)MenuIndex.League].GetItem(0).gameObject;
		}

		uint level; 
		float gaugeValue;
		// The owner level from EXP is needed for the rank-gated draws below.
		DOCMStringUtil.getOwnerRankExpString(userData.mGamePoint.mEXP, out level, out gaugeValue);

		UIScrollList scroll=null;
		CustomSlider slider = null;
		// Second pass filters draws: a rank-gated draw needs the owner level, a tutorial-only draw
		// needs tutorial mode, and a limited draw is dropped once it is used up and open-ended.
		// After that, count records whether a matching menu exists: 0 skips the draw, a positive
		// value adds it, and -1 adds it and then stops the whole pass.
		foreach(_NetTask.GatchaInfo info in infoes)
		{
			// ユーザーのレベルが足りない
			if((info.mGatchaType & LotteryTypePayOwnerRank)!=0 && level < info.mOwnerRankLimit)
			{
				continue;
			}
			// チュートリアル用のガチャはチュートリアル中以外に出さない。
			if (!inTutorial_ && ((info.mGatchaType & LotteryTypeNotTutorial)==LotteryTypeNotTutorial)) {
				continue;
			}

			// 上限ユーザー回数に到達している かつ 公開終了日時が無期限
			if((info.mGatchaType & LotteryTypeLimitDrawCount)!=0 && info.mUserLimitNum <= info.mUserDrawCount && UnlimitedTimeTwrd<=info.mTimeTwrd)
			{
				continue;
			}

			count=0;
			GameObject prefab=null;
			DOCMParam.GatchaType gatchaType = DOCMParam.getGatchaType(info);
			// Food and other draws use the feed prefab and are kept when any object menu has the
			// same category.
			if(gatchaType == DOCMParam.GatchaType.FOOD || gatchaType == DOCMParam.GatchaType.OTHER)
			{
				prefab=lotteryFeedPrefab_;
				
				foreach(_NetTask.GatchaObjMenu objMenu in userData.mGatchaObjMenu)
				{
					if(objMenu.mCategory==info.mCategory)
					{
						count++;
						break;
					}
				}
			}
			else if(gatchaType == DOCMParam.GatchaType.SPECIAL || (tutrialEnd && gatchaType == DOCMParam.GatchaType.LEAGUE))
			{
				prefab=lotteryFeedPrefab_;
				
				foreach(_NetTask.GatchaObjMenu objMenu in userData.mGatchaObjMenu)
				{
					if(objMenu.mCategory==info.mCategory)
					{
						count++;
						break;
					}
				}
				// ぴっくあっぷがtutriarlのerror表示になる
				if (count <= 0) {
					prefab=lotterySRAPrefab_;
					foreach(_NetTask.GatchaHorseMenu horseMenu in userData.mGatchaHorseMenu)
					{
						if(horseMenu.mCategory==info.mCategory)
						{
							count++;
						}
					}
				}
			}
			else // ホースガチャ
			{
				// Horse draws are skipped until the tutorial is finished.
				if (!tutrialEnd) {
					// 属性変更を選んでる場合 tutorial が清算しきってないと誤動作する時がある。 hasResult が無くなっても online_ がきびしい。
					continue;					
				}
					// tutorial が終わってないとhasMenu_ がとれない場合がある。
				prefab=lotterySRAPrefab_;
				// In tutorial mode a matching horse menu matters only for a tutorial-flagged draw,
				// which sets count to -1; outside tutorial mode the first match counts. For
				// example, a flagged draw with a matching menu is added and then ends the pass.
				foreach(_NetTask.GatchaHorseMenu horseMenu in userData.mGatchaHorseMenu)
				{
					if(horseMenu.mCategory==info.mCategory)
					{
						// チュートリアルを含むので引き込めないガチャは表示しない
						if(inTutorial_)
						{ 
							_NetTask.ObjectData pay=Lottery.getPayObject(info);
							if((info.mGatchaType & LotteryTypeNotTutorial)== LotteryTypeNotTutorial)
							{
								count=-1;
								break;
							}
						}
						else
						{ 
							count++;
							break;
						}
					}
				}
			}
			if(0!=count)
			{
				// A draw is skipped when gatchaPair.findStepId returns true for its step-up ID.
				if(gatchaPair.findStepId(info.mStepupID))
					continue;

				// 馬ガチャ(最終表示 天井なしガチャ) は確変ガチャ情報も持っているか調べる
				if((info.mGatchaType & LotteryTypeKakuhenDispHorse)==LotteryTypeKakuhenDispHorse
					||(info.mGatchaType & LotteryTypeKakuhenDispFeed)==LotteryTypeKakuhenDispFeed)
				{
					// A draw flagged for either kakuhen display is kept only when GameContext has
					// active kakuhen info for its group and category, and it then uses the kakuhen
					// prefab.
					if(GameContext.instance.checkActiveGachaInfo(info.mGroupID,(int)info.mCategory))
					{
						 prefab = horseGatchaKakuhenPrefab_;
						 gatchaPair.addKakuhen(info, gatchaType, prefab);
					}
					else
						continue;
				}
				else
				{
					gatchaPair.add(info,gatchaType,prefab);
				}

				if(0>count)
					break;
			}
		}

		yield return 0;

		count=0;
		// Creation pass. A pair with a step-up ID becomes a single step-up ticket for its whole
		// series, placed in the panel for its type. Any other pair is instantiated from its
		// prefab, marked kakuhen or not, bound to info0_ and info1_, and placed by pair.type_.
		for(int i=0;i<gatchaPair.Size;++i)
		{
			GatchaPair.Pair pair=gatchaPair.get(i);

			// ステップアップガチャの生成
			if(0<pair.info0_.mStepupID)
			{
				switch(DOCMParam.getGatchaType(pair.info0_))
				{
				case DOCMParam.GatchaType.FOOD:
					scroll = panelScrolls_[(int)MenuIndex.Food];
					break;
					
				case DOCMParam.GatchaType.SRA:
					scroll = panelScrolls_[(int)MenuIndex.Horse];
					break;
					
				case DOCMParam.GatchaType.SPECIAL:
					scroll = panelScrolls_[(int)MenuIndex.Special];
					break;
					
				case DOCMParam.GatchaType.LEAGUE:
					scroll = panelScrolls_[(int)MenuIndex.League];
					break;

				//NOAH 
				case DOCMParam.GatchaType.NOAH:
					scroll = panelScrolls_[(int)MenuIndex.Noah];
					break;

				default:
					scroll = panelScrolls_[(int)MenuIndex.Other];
					break;
				}

				// The first pass put every nonzero step-up ID into stepList, so this lookup finds
				// the series.
				GatchaStepUp gatchaStepUp=stepList[pair.info0_.mStepupID];
				createStepupGatcha(gatchaStepUpURL,scroll,transform,gatchaStepUp,this,gatchaTickets_,onClickStepUpDetail,
				                   gatchaStepupExplainPrefab_,gatchaStepupTicketPrefab_);

				// The help button is shown as soon as any step-up ticket exists.
				if(stepDetailButton != null)
				{
					stepDetailButton.SetActive(true);
				}

			}
			// 通常生成
			else
			{
				GameObject item=Instantiate(pair.prefab_) as GameObject;

				Lottery lottery=item.GetComponent<Lottery>();

				//確変ガチャ中かチェック
				if(GameContext.instance.checkKakuhen(pair.info0_))
				{
					lottery.setKakuhenFlag(true);
				}
				else
				{
					lottery.setKakuhenFlag(false);
				}
				lottery.set(pair.info0_,pair.info1_, this);
				
				switch(pair.type_)
				{
				case DOCMParam.GatchaType.FOOD:
					scroll = panelScrolls_[(int)MenuIndex.Food];
					break;
					
				case DOCMParam.GatchaType.SRA:
					scroll = panelScrolls_[(int)MenuIndex.Horse];
					break;
					
				case DOCMParam.GatchaType.SPECIAL:
					scroll = panelScrolls_[(int)MenuIndex.Special];
					break;
					
				case DOCMParam.GatchaType.LEAGUE:
					scroll = panelScrolls_[(int)MenuIndex.League];
					break;

				//NOAH
				case DOCMParam.GatchaType.NOAH:
					scroll = panelScrolls_[(int)MenuIndex.Noah];
					break;

				default:
					scroll = panelScrolls_[(int)MenuIndex.Other];
					break;
				}
				// Registering the item lets endSeqGatcha refresh its ticket text after a draw.
				gatchaTickets_.addLottery(lottery);
				scroll.AddItem(item);

				//-----slider変更用
				slider = scroll.gameObject.GetComponent<CustomSlider>();
				slider.setSliderSize();
				//-----slider変更用

				if(3<++count)
				{
					count=0;
					yield return 0;
				}
			}
		}
	loaded_=true;

		// Captures the league items after the banner for filtering. With a banner and 5 draws,
		// Count is 6 and offset is 1, giving a 5-element array; with only the banner the array is
		// null.
		scroll=panelScrolls_[(int)MenuIndex.League];
		int offset=(null!=leagueGatchaBanner_)?1:0;
		if(offset<scroll.Count)
		{
			leagueGatcha_=new GameObject[scroll.Count-offset];
			for(int i=offset;i<scroll.Count;i++)
			{
				leagueGatcha_[i-offset]=scroll.GetItem(i).gameObject;
			}
		}
		else
			leagueGatcha_=null;

		// snapped skips warnings while loading, so the warning for the highlighted panel is shown
		// here once loading ends.
		if(lastSnapped_>=0)
			createWarnMessage(lastSnapped_);

		GameContext.GC();
		yield break;
	}

	/// <summary>
	/// Scrolls the category menu to index with no animation time.
	/// </summary>
	public void scrollTo(int index)
	{
		if(menuScroll_)
		{
			menuScroll_.ScrollToItem(index,0.0f);
		}
	}

	/// <summary>
	/// Sets the title and subtitle from the Scene_Shop tables. League and any index not listed
	/// clear both texts.
	/// </summary>
	protected virtual void setTitleText(int panel)
	{
		switch(panel)
		{
		case (int)MenuIndex.Horse:
			categoryTitle_.Text = Scene_Shop.CategoryGatchaTitleTable[(int)Scene_Shop.CategoryGatcha.Horse];
			categorySubtitle_.Text = Scene_Shop.CategorySubtitleTable[(int)Scene_Shop.CategoryId.Ticket];
			break;
		case (int)MenuIndex.Food:
			categoryTitle_.Text = Scene_Shop.CategoryGatchaTitleTable[(int)Scene_Shop.CategoryGatcha.Food];
			categorySubtitle_.Text = Scene_Shop.CategorySubtitleTable[(int)Scene_Shop.CategoryId.Item];
			break;
		case (int)MenuIndex.Other:
			categoryTitle_.Text = Scene_Shop.CategoryGatchaTitleTable[(int)Scene_Shop.CategoryGatcha.Other];
			categorySubtitle_.Text = Scene_Shop.CategorySubtitleTable[(int)Scene_Shop.CategoryId.Special];
			break;
		case (int)MenuIndex.Special:
			categoryTitle_.Text = Scene_Shop.CategoryGatchaTitleTable[(int)Scene_Shop.CategoryGatcha.Special];
			categorySubtitle_.Text =string.Empty;
			break;
		//NOAH 
		case (int)MenuIndex.Noah:
			categoryTitle_.Text = Scene_Shop.CategoryGatchaTitleTable[(int)Scene_Shop.CategoryGatcha.Noah];
			categorySubtitle_.Text =string.Empty;
			break;
		default:
			categoryTitle_.Text = string.Empty;
			categorySubtitle_.Text = string.Empty;
			break;
		}
	}

	protected void checkScrollDummy()
	{
	}
	/// <summary>
	/// Compares the current position with the one from the previous FixedUpdate. Once the list
	/// moves less than 0.0005 in one step, the scroll counts as settled and snapped runs.
	/// </summary>
	protected void checkScroll()
	{
		float diff=Mathf.Abs(menuScroll_.ScrollPosition-prevScrollPosition_);
		prevScrollPosition_=menuScroll_.ScrollPosition;
		if(diff<0.0005f)
		{
			snapped();
		}
	}

	/// <summary>
	/// Picks the start item from a Gatcha message (0 when there is none), highlights it with
	/// snappedTexture_ while saving its original texture, sets the titles and scrolls there.
	/// </summary>
	protected virtual void init()
	{
		int index=0;
		int arg=-1;
		if(GameContext.instance.receiveMessageAsInt(GameContext.MessageID.Gatcha,ref  arg))
		{
			index=Mathf.Clamp(arg,0, menuScroll_.Count);
		}
		checkScrollDelegate_=new CheckScrollDelegate(checkScrollDummy);
		IUIListObject selectedItem = menuScroll_.GetItem(index);
		lastSnapped_=index;
		lastSnappedTexture_=selectedItem.gameObject.GetComponent<Renderer>().material.mainTexture;
		selectedItem.gameObject.GetComponent<Renderer>().material.mainTexture=snappedTexture_;
		SpriteText text=selectedItem.gameObject.GetComponent<UIListItemContainer>().spriteText;
		text.Color=Color.white;
		setTitleText(index);
		menuScroll_.ScrollToItem(index,0.01f);
	}

	/// <summary>
	/// Restores the previous item's texture and black text, highlights the newly snapped item,
	/// swaps in its panel and titles, and puts polling back to the dummy. Warnings and a GC pass
	/// happen only after loading, and GC runs only when the selection actually changed.
	/// </summary>
	protected virtual void snapped()
	{
		IUIListObject selectedItem=menuScroll_.SnappedItem;
		if(null==selectedItem)
		{
			return;
		}
		if(lastSnapped_>=0 && null!=lastSnappedTexture_)
		{
			GameObject lastSelectedGameObject=menuScroll_.GetItem(lastSnapped_).gameObject;
			lastSelectedGameObject.GetComponent<Renderer>().material.mainTexture=lastSnappedTexture_;
			SpriteText lastSelectedText=lastSelectedGameObject.GetComponent<UIListItemContainer>().spriteText;
			lastSelectedText.Color=Color.black;
		}
		int lastSnapped=lastSnapped_;
		lastSnapped_=selectedItem.Index;
		lastSnappedTexture_=selectedItem.gameObject.GetComponent<Renderer>().material.mainTexture;
		selectedItem.gameObject.GetComponent<Renderer>().material.mainTexture=snappedTexture_;
		SpriteText selectedText=selectedItem.gameObject.GetComponent<UIListItemContainer>().spriteText;
		selectedText.Color=Color.white;
		bringIn(selectedItem.Index);
		setTitleText(lastSnapped_);
		if(loaded_)
		{
			createWarnMessage(lastSnapped_);
			if(lastSnapped!=selectedItem.Index)
			{
				GameContext.GC();
			}
		}
		checkScrollDelegate_=new CheckScrollDelegate(checkScrollDummy);
	}
	
	void FixedUpdate()
	{
		checkScrollDelegate_();
	}

	/// <summary>
	/// The list may still be moving when it reports a snap, so this records the position and starts
	/// checkScroll polling instead of switching panels at once.
	/// </summary>
	protected virtual void MyMenuScrollSnappedDelegate(IUIListObject item)
	{
		prevScrollPosition_=menuScroll_.ScrollPosition;
		checkScrollDelegate_=new CheckScrollDelegate(checkScroll);
	}

	/// <summary>
	/// Ignored while a sequence is open. Otherwise it destroys the scene, then either raises the
	/// mask and passes Param0 true to the training-boost scene it returns to, or restores the
	/// common menu and the 3D camera.
	/// </summary>
	protected virtual void OnClickClose(IUIObject obj)
	{
		if(null==seqGatcha_)
		{
			stopBGM();

			if (needReloadHorses_) {
				Scene_CommonMenu.reloadHorses();
			}
			GameObject.Destroy(this.gameObject);
			if (callFromTrainBoost_) {
				GameContext gameContext = GameContext.instance;

				createSceneRootMask(maskPrefab_);
				gameContext.sendMessage(GameContext.MessageID.Param0,true);
				GameContext.loadSceneAdditive(GameContext.Scene.TrainingBoost);
			} else {
				Scene_CommonMenu.SetVisible(true);
				MainMenuCamera.Visible3D (true);
				MainMenuCamera.LockCamera (false);
			}

		}
	}

	/// <summary>
	/// Also destroys any open sequence and unloads unused assets when the screen goes away.
	/// </summary>
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		ObjectUtil.destroyGameObject (ref seqGatcha_);
		GameContext.unloadAssets ();
	}


	/// <summary>
	/// Each tab stores its own index in Data for onClickFilterPanelTab to read, and tab 0 starts
	/// selected.
	/// </summary>
	private void initFilterPanelTabs()
	{
		AudioSource se = GameContext.instance.mAudioDB.get(AudioDB.Category.System,(int)AudioDB.System.ok);
		for(int cnt = 0 ; cnt < filterTabs_.Length; ++cnt)
		{
			filterTabs_[cnt].Data = cnt;
			filterTabs_[cnt].Start();
			filterTabs_[cnt].SetValueChangedDelegate(new EZValueChangedDelegate(onClickFilterPanelTab));
			filterTabs_[cnt].soundToPlay = se;
		}
		
		setFilterTab(0);
	}

	/// <summary>
	/// State 0 marks the selected tab and state 1 all the others.
	/// </summary>
	private void setFilterTab(int select)
	{
		this.selectedFilterTab_ = select;
		for(int cnt = 0; cnt < filterTabs_.Length; ++cnt)
		{
			filterTabs_[cnt].SetState( (cnt == select) ? 0 : 1);
		}
	}

	/// <summary>
	/// Clicking the tab that is already selected only re-asserts its state. A different tab updates
	/// the selection and rebuilds the league list, but only when league items were captured.
	/// </summary>
	private void onClickFilterPanelTab(IUIObject obj)
	{
		UIStateToggleBtn button = obj as UIStateToggleBtn;
		int select = (int)button.Data;
		if(select == this.selectedFilterTab_)
		{
			filterTabs_[select].SetState(0);
			return;
		}
		
		setFilterTab(select);

		if(leagueGatcha_==null)
			return;

		filterLeagueGatcha();
	}

	/// <summary>
	/// Empties the league list without destroying its items and puts the banner back. Tab 0 then
	/// re-adds every captured item. Other tabs keep only items whose draw pays with the object type
	/// chosen for that tab; the rest are parented to this scene and deactivated, so they survive
	/// until another filter brings them back.
	/// </summary>
	private void filterLeagueGatcha()
	{
		UIScrollList scroll=panelScrolls_[(int)MenuIndex.League];
		scroll.ClearList(false);
		if(null!=leagueGatchaBanner_)
			scroll.AddItem(leagueGatchaBanner_);


		if(this.selectedFilterTab_ == 0)
		{
			foreach(GameObject item in leagueGatcha_)
			{
				scroll.AddItem(item);
			}
		}
		else
		{
			// 毎月の変更チケットの限定だけにする
			ushort objectType;
			switch(this.selectedFilterTab_)
			{
			case 1:
				objectType=2974;
				break;
			case 2:
				objectType=2973;
				break;
			case 3:
				objectType=2972;
				break;
			case 4:
				objectType=2971;
				break;
			default:
				objectType=2970;
				break;
			}
			foreach(GameObject go in leagueGatcha_)
			{
				go.SetActive(true);
				Lottery lottery = go.GetComponent<Lottery>();
				_NetTask.GatchaInfo info=lottery.Info;
				if((null==info)||(info.mPay.mObjectType!=objectType))
				{
					go.transform.parent=transform;

					go.SetActive(false);
				}
				else
				{
					scroll.AddItem(go);
				}
			}
		}
	}
	
	/// <summary>
	/// Opens the step-up help page in a web view.
	/// </summary>
	private void onClickStepUpDetail(IUIObject obj)
	{
		WebView.openWebView(GameContext.createGatchaStepUpHelpURL(), false, false, null, null);
	}

	/// <summary>
	/// Each of these three handlers opens one SeqGatcha in its own mode unless a sequence is
	/// already running, passing the scene as both of its callback arguments.
	/// </summary>
	void IScene_Gatcha.OnClickGatchaListButton(IGatchaInfo info)
	{
		if(null!=seqGatcha_)
			return;

		seqGatcha_=Instantiate(seqGatchaPrefab_) as GameObject;
		SeqGatcha seq=seqGatcha_.GetComponent<SeqGatcha>();
		seq.set(SeqGatcha.Mode.List,info,this,this);
	}

	void IScene_Gatcha.OnClickGatchaAddedButton(IGatchaInfo info)
	{
		if(null!=seqGatcha_)
			return;
		seqGatcha_=Instantiate(seqGatchaPrefab_) as GameObject;
		SeqGatcha seq=seqGatcha_.GetComponent<SeqGatcha>();
		seq.set(SeqGatcha.Mode.Added,info,this,this);
	}

	void IScene_Gatcha.OnClickGatchaButton(IGatchaInfo info)
	{
		if(null!=seqGatcha_)
			return;

		seqGatcha_=Instantiate(seqGatchaPrefab_) as GameObject;
		SeqGatcha seq=seqGatcha_.GetComponent<SeqGatcha>();
		seq.set(SeqGatcha.Mode.Gatcha,info,this,this);
	}

	/// <summary>
	/// Returns false and opens a shortage dialog when a pay of type 1 exceeds mCP or a pay of type
	/// 2 exceeds mDP. Any other pay type always passes.
	/// </summary>
	bool checkPay(_NetTask.ObjectData pay)
	{
		_NetTask.GamePoint gp = GameContext.instance.mUserData.mGamePoint;
		bool canGatcah = true;
		
		CommonDialog.CommonDialogDB cdb = GameContext.instance.mCommonDialogDB;
		
		switch (pay.mObjectType) {
			case (1):
			// CP入手画面
			if (gp.mCP < pay.mNum) {
				canGatcah = false;
				cdb.createDialog(CommonDialog.ID.NotEnoughCP, OnCheckClickCP, true, -22.0f);
			}
			break;
			case(2):
			if (gp.mDP < pay.mNum) {
				canGatcah = false;
				cdb.createDialog(CommonDialog.ID.NotEnoughDP, OnCheckClickDP, true, -22.0f);
			}
			break;
		}
		return canGatcah;
	}
	
	/// <summary>
	/// A negative buttonNo leaves the dialog open. Button 1 also scrolls the menu to item 2, which
	/// is MenuIndex.Special.
	/// </summary>
	void OnCheckClickCP(GameObject dialog, int buttonNo)
	{
		if(buttonNo < 0)
			return ;
		GameObject.Destroy(dialog);

		// 1ならCP取得
		if(1==buttonNo)
		{
			scrollTo(2);
		}
	}
	
	/// <summary>
	/// A negative buttonNo leaves the dialog open; any other button just closes it.
	/// </summary>
	void OnCheckClickDP(GameObject dialog, int buttonNo)
	{
		if(buttonNo < 0)
			return;

		GameObject.Destroy(dialog);
	}

	/// <summary>
	/// Works only when no sequence is open: it stops the BGM, shows the 3D view, sends the CP
	/// destination to Shop through Param0, loads Shop and destroys this scene.
	/// </summary>
	void IScene_Gatcha.scrollToPointMenu()
	{
		if(null==seqGatcha_)
		{
			if(null != bgm_)
			{
				bgm_.GetComponent<AudioFadeEffect>().stopOverScene();
				bgm_=null;
			}
			MainMenuCamera.Visible3D(true);
			GameContext.instance.sendMessage(GameContext.MessageID.Param0,(int)Scene_Shop.Panel.CP);
			GameContext.loadSceneAdditive(GameContext.Scene.Shop);
			GameObject.Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Scrolls to the list container that holds the clicked button; the snap delegate then switches
	/// the panel.
	/// </summary>
	public void OnClickMenu(IUIObject obj)
	{
		menuScroll_.ScrollToItem(obj.gameObject.transform.parent.GetComponent<UIListItemContainer>(),0.3f);
	}

	/// <summary>
	/// Closes the sequence. After a draw (non-null info) it refreshes the counts, updates the drawn
	/// item through its kakuhen path when the result carries a nonzero group ID, and refreshes the
	/// ticket text on every registered item.
	/// </summary>
	void IScene_Gatcha.endSeqGatcha(IGatchaInfo info,_NetTask.DrawGatchaRepPacket result)
	{
		ObjectUtil.destroyGameObject (ref seqGatcha_);
		if(null!=info)
		{
			gatchaTickets_.updateNumGatchaTicket();
			
			//確変ガチャチェック
			if(0 != result.mUserKakuhenInfo.mGroupID)
			{
				info.updateKakuhen();
			}
			else
			{
				info.update();
			}
			gatchaTickets_.updateLotteries();
		}
	}

	void IScene_Gatcha.endSeqList()
	{
		ObjectUtil.destroyGameObject (ref seqGatcha_);
	}

	/// <summary>
	/// Reads the count cached by GatchaTickets.getNum; the cache changes only when
	/// updateNumGatchaTicket runs.
	/// </summary>
	uint IScene_Gatcha.getNumGatchaTicket(ushort type)
	{
		return gatchaTickets_.getNum(type);
	}

	/// <summary>
	/// True when any non-null omake menu entry has the same category as info; false when the list
	/// is null or has no match.
	/// </summary>
	public static bool findGatchaAdded(_NetTask.GatchaInfo info)
	{
		_NetTask.GatchaObjMenu[] objMenu=GameContext.instance.mUserData.mGatchaOmakeMenu;
		if(null==objMenu)
			return false;

		foreach(_NetTask.GatchaObjMenu gatcha in objMenu)
		{
			if(null==gatcha)
				continue;
			if(info.mCategory==gatcha.mCategory)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Opens a shopping sequence for data unless a sequence is already running; endSeqShopping
	/// clears it again.
	/// </summary>
	public void OnClickBuy(_NetTask.ShoppingMenu data)
	{
		if(null!=seqGatcha_)
			return;
		
		seqGatcha_=Instantiate(seqShoppingPrefab_) as GameObject;
		SeqShopping seq=seqGatcha_.GetComponent<SeqShopping>();
		seq.shoppingMenu_=data;
		seq.onFinishShopping_=new SeqShopping.OnFinishShopping(endSeqShopping);
		seq.scrollTo_=null;
	}

	public void endSeqShopping(_NetTask.ShoppingMenu data)
	{
		ObjectUtil.destroyGameObject (ref seqGatcha_);
	}

	/// <summary>
	/// Hides the warning when the panel has items, or for the league panel when captured league
	/// items exist even though the filtered list is empty. Otherwise the warning is created once at
	/// WarnPos and reused after that.
	/// </summary>
	protected void createWarnMessage(int index)
	{
		if(0<panelScrolls_[index].Count || ((index == (int)MenuIndex.League) && null!=leagueGatcha_ ))
		{
			if(null!=warnMessage_)
				warnMessage_.SetActive(false);
		}
		else
		{
			CommonWarning.KeyID key=CommonWarning.KeyID.WarnGatcha;
		
			if(null==warnMessage_)
			{
				warnMessage_=Instantiate(warnMessagePrefab_) as GameObject;
				warnMessage_.transform.parent=transform;
				warnMessage_.transform.localPosition=WarnPos;
			}
			else
			{
				warnMessage_.SetActive(true);
			}
			warnMessage_.GetComponent<CommonWarning>().set(key,null,CommonWarning.ButtonType.None,0,false);
		}
	}
	/// <summary>
	/// Always allows moving to storage.
	/// </summary>
	bool IScene_Gatcha.canMoveToDepot()
	{
		return true;
	}
	/// <summary>
	/// Works only from the main scene with no sequence open. It sends Param0 1 for the item scene
	/// and clears callFromTrainBoost_, so that OnClickClose restores the main menu instead of
	/// loading training boost.
	/// </summary>
	void IScene_Gatcha.toDepot()
	{
		if(null==seqGatcha_)
		{
			GameContext gameContext=GameContext.instance;
			if(gameContext.mCurrentScene==GameContext.Scene.Main)
			{
				callFromTrainBoost_ = false;
				gameContext.sendMessage(GameContext.MessageID.Param0,1);
				OnClickClose(null);
				GameContext.loadSceneAdditive(GameContext.Scene.Item);
			}
		}
	}
	void IScene_Gatcha.updateNumMedals()
	{
		if(null==numMedals_)
		{
			return;
		}

		GameContext gameContext=GameContext.instance;
		uint numMedals=gameContext.getNumMedals();
		numMedals_.Text=numMedals.ToString();
	}

	/// <summary>
	/// Same hand-off to the item scene as toDepot, but with no scene or sequence check.
	/// </summary>
	void IScene_Gatcha.moveToSellHorse()
	{
		GameContext gameContext=GameContext.instance;
		callFromTrainBoost_ = false;
		gameContext.sendMessage(GameContext.MessageID.Param0,1);
		OnClickClose(null);
		GameContext.loadSceneAdditive(GameContext.Scene.Item);
	}

	/// <summary>
	/// Leaves for the shop with Param0 4; callFromTrainBoost_ is cleared so that OnClickClose
	/// restores the main menu.
	/// </summary>
	void IScene_Gatcha.moveToMedalShop()
	{
		GameContext gameContext=GameContext.instance;
		callFromTrainBoost_ = false;
		gameContext.sendMessage(GameContext.MessageID.Param0,4);
		OnClickClose(null);
		GameContext.loadSceneAdditive(GameContext.Scene.Shop);
	}

	public void OnClickFriendInfo(IUIObject obj)
	{
		GameContext.loadSceneAdditive(GameContext.Scene.InfoFriend);
	}

	// barner noah ここから
	public static void onClickBannerNOAH()
	{
		// Both overloads open the Noah offer wall for the user ID string; the overload with a
		// parameter fits EZ GUI's value-changed delegate.
		string plyaerId = GameContext.instance.mUserData.mUserID.ToString();
		NoahUnity.Noah.Instance.Offer(plyaerId, (NoahUnity.Noah.Orientation)4, null);
	}

	public static void onClickBannerNOAH(IUIObject obj)
	{
		string plyaerId = GameContext.instance.mUserData.mUserID.ToString();
		NoahUnity.Noah.Instance.Offer(plyaerId, (NoahUnity.Noah.Orientation)4, null);
	}
	//barner noah ここまで

	public class GatchaTickets
	{
		/// <summary>
		/// Counts live in one array: slots 0 to 571 are indexed by object type minus
		/// FirstTicketType, and the last two slots hold the two extra item types.
		/// </summary>
		public const int NumTickets = 572;
		public const int NumExtraItems = 2;
		private const int FirstTicketType = 2428;
		private const ushort ExtraItemType0 = 2102;
		private const ushort ExtraItemType1 = 2104;

		private List<IGatchaInfo> lotteries_ = new List<IGatchaInfo>();
		private uint[] numGatchaTickets_ = new uint[NumTickets+NumExtraItems];

		/// <summary>
		/// Zeroes every slot and then refills from the inventory, so items no longer owned read 0.
		/// </summary>
		public void updateNumGatchaTicket()
		{
			for(int i=0;i<numGatchaTickets_.Length;i++)
			{
				numGatchaTickets_[i]=0;
			}
			foreach(_NetTask.ObjectData item in GameContext.instance.mUserData.mInventories)
			{
				if(ObjectUtil.isGatchaTicket(item.mObjectType) || ObjectUtil.isRaceTicket(item.mObjectType))
				{
					int index=item.mObjectType-FirstTicketType;
					numGatchaTickets_[index]=item.mNum;
				}
				else if(item.mObjectType==ExtraItemType0)
				{
					numGatchaTickets_[NumTickets]=item.mNum;
				}
				else if(item.mObjectType==ExtraItemType1)
				{
					numGatchaTickets_[NumTickets+1]=item.mNum;
				}
			}
		}

		public void addLottery(IGatchaInfo lottery)
		{
			lotteries_.Add(lottery);
		}

		/// <summary>
		/// Asks every registered item to redraw its ticket count after the counts change.
		/// </summary>
		public void updateLotteries()
		{
			foreach(IGatchaInfo lottery in lotteries_)
			{
				lottery.updateNumGatchaTicketText();
			}
		}

		/// <summary>
		/// Example: type 2430 maps to slot 2. Type 2102 gives a negative index and so returns slot
		/// 572. A type outside both ranges returns 0.
		/// </summary>
		public uint getNum(ushort type)
		{
			int index=type-FirstTicketType;
			if(index<0 || numGatchaTickets_.Length<=index)
			{
				if(type==ExtraItemType0)
				{
					return numGatchaTickets_[NumTickets];
				}
				if(type==ExtraItemType1)
				{
					return numGatchaTickets_[NumTickets+1];
				}
				return 0;
			}
			return numGatchaTickets_[index];
		}
	}
}
