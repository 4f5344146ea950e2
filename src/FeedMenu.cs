/*
 * Builds and runs the feed screen of the stable menu: one card per food in the user's inventory
 * goes into a scroll list, the player picks one, and then a 3D feeding animation and a result
 * sequence play. Start and resetFoods both run the updateLoad coroutine, which rebuilds the list
 * over several frames, sorts the cards with the chosen comparator and restores the earlier
 * selection. A single highlight object, select_, is reparented under whichever list item is
 * selected, so it must be detached before the list or its items are destroyed. The lock_ flag
 * stops the shop, gacha, return and feed buttons from acting while a dialog or feed is under way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FeedMenu : StableMenuBase
{
	public delegate void OnClickDelegate();
	public delegate void OnFinishResultDelegate();
	/// <summary>
	/// Called with the fed food once the 3D feed animation finishes, from OnFinishFeedAnim.
	/// </summary>
	public delegate void OnSelectFeed(_NetTask.ObjectData food);
	private enum State
	{
		Idle,
		Anim
	};

	private const float	ScrollMenuAnimTime	= 0.3f;
	/// <summary>
	/// Used as the x of the scroll panel's move target: negative in togglePanel to slide it out,
	/// positive in OnMenuMoveFinish to slide it in.
	/// </summary>
	private const float	ScrollMenuOffset	= 1150f;
	private const float	MainMenuAnimTime	= 0.3f;

	public UIScrollList					foodScrollList_ = null;
	public FeedHorseAbility				abilityPanel_ = null;
	public GameObject					foodCardPrefab_ = null;
	public GameObject					foodCard3DPrefab_ = null;
	public UIButton						buttonShop_ = null;
	public UIButton						buttonGatcha_ = null;
	public GameObject					shopDialogPrefab_ = null;
	public GameObject					gatchaDialogPrefab_ = null;
	public GameObject					selectPrefab_ = null;
	public GameObject					scrollPanel_ = null;
	public GameObject					seqFeedResultPrefab_ = null;
	public GameObject					foodCardEmptyPrefab_ = null;
	public OnSelectFeed					onSelectDelegate_ = null;
	public OnFinishResultDelegate		onFinishResultDelegate_ = null;
	public GameObject					foodBoxPos_ = null;
	public GameObject					legType_ = null;
	public OnClickDelegate				onClickNextDelegate_ = null;
	public OnClickDelegate				onClickReturnDelegate_	= null;
	public UIButton						buttonFeed_ = null;
	public SimpleSprite					spriteFeed_ = null;
	public Texture2D					transparent_ = null;
	public SpriteText					relianceAddPrefix_ = null;
	public SpriteText					relianceAdd_ = null;
	public SpriteText					textGP_ = null;
	public MainMenuATProgress			mainMenuATProgress_ = null;
	public GameObject					esaSE_;
	
	/// <summary>
	/// Move targets for the whole menu: showMenu moves it up, and togglePanel(true) moves it down
	/// before the scroll panel slides in.
	/// </summary>
	private static readonly Vector3		MenuPosUp	= new Vector3 (0f, 115f, 0f);
	private static readonly Vector3		MenuPosDown	= new Vector3 (0f, -115f, 0f);

	private TrainingResult.Result	result_ = new TrainingResult.Result();
	/// <summary>
	/// Index into the sorted feedFoodCards_ of the card to reselect, or -1 for none; scrollTo uses
	/// it once the panel has slid in.
	/// </summary>
	private int						lastSelectedIndex_ = -1;
	private GameObject				seqFeedResult_;
	private _NetTask.HorseData		currentHorse_;
	private GameObject				glowAnimObject_;
	/// <summary>
	/// Highlight object, made again on each load; setSelect parents it under the chosen list item
	/// and removeFromListObject returns it to this transform.
	/// </summary>
	private GameObject				select_;
	public  bool					scrollPanelVisible_ = false;
	public  UIStateToggleBtn		sortButton_;
	/// <summary>
	/// Saved to prefs in OnDestroy and read back in Start.
	/// </summary>
	private GameStatic.SortFoodType	sortType_;
	private FeedFoodCard			selected_;
	/// <summary>
	/// Set while a shop or gacha dialog or a feed is in progress; closeShopDialog and
	/// OnClickNoneDialog (buttons 0 and 2) clear it.
	/// </summary>
	private bool					lock_;

	private int						numFeedFoodCard_;
	/// <summary>
	/// Sized to the whole inventory, so only the first numFeedFoodCard_ entries are filled; sort
	/// and every loop stop at that count.
	/// </summary>
	private FeedFoodCard[]			feedFoodCards_;

	/// <summary>
	/// Remembers the last food type fed to each horse, loaded and saved under the user ID.
	/// </summary>
	private FeedLog					feedLog_;
	/// <summary>
	/// Object type of the current selection, 0 for the dummy card; a reload while the panel is
	/// visible reselects this type.
	/// </summary>
	private uint					lastSelectedType_;
	

	public _NetTask.HorseData CurrentHorse
	{
		get {
			return currentHorse_;
		}
	}

	/// <summary>
	/// Clamps a stored pref or toggle state into 0..2 before the cast, so a saved 5 becomes 2 and
	/// -1 becomes 0.
	/// </summary>
	private GameStatic.SortFoodType intToSortFoodType(int type) {
		return (GameStatic.SortFoodType)Mathf.Clamp(type, 0, 2);
	}

	/* Monobehaviour functions ---------------------------------------------- */
	protected override void Awake()
	{
		base.Awake();

		result_ = new TrainingResult.Result();
		// The ability panel stays hidden until a card is pressed.
		toggleAbilityPanel(false);
		feedLog_ = new FeedLog();
		feedLog_.load(GameContext.instance.mUserData.mUserID);
	}
	
	// Use this for initialization
	protected override void Start ()
	{
		lock_ = false;
		AudioSource se = GameContext.instance.mAudioDB.get(AudioDB.Category.System,
		                                                   (int)AudioDB.System.window_open_a);
		buttonShop_.SetValueChangedDelegate(openShopDialog);
		buttonShop_.soundOnClick = se;
		// Shop and gacha buttons stay hidden until the scroll panel finishes sliding in
		// (CompletionMoveInDelegate).
		buttonShop_.gameObject.SetActive(false);

		buttonGatcha_.SetValueChangedDelegate(openGatchaDialog);
		buttonGatcha_.soundOnClick = se;
		buttonGatcha_.gameObject.SetActive(false);

		sortButton_.soundToPlay = se;
		// The tutorial forces ID order and hides the sort toggle; otherwise the saved order is
		// used and shown on the toggle.
		if (QuestMng.instance.isInvokeTutorial()) {
			sortType_ = GameStatic.SortFoodType.IDAscend;
			sortButton_.gameObject.SetActive(false);
		} else {
			sortType_ = intToSortFoodType(GameStatic.getPrefInt(GameStatic.PrefKey.SortFoodType, 0));
			sortButton_.SetToggleState((int)sortType_, true);
		}

		StartCoroutine(updateLoad());
	}

	public void initUI()
	{
		AudioDB adb = GameContext.instance.mAudioDB;
		// Wires sounds and click handlers; the feed button uses SetValueChangedDelegate, so it
		// replaces any earlier handler.
		nextButton_.soundOnClick = adb.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		returnButton_.soundOnClick = adb.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		buttonFeed_.soundOnClick = adb.get(AudioDB.Category.System, (int)AudioDB.System.kettei);

		nextButton_.AddValueChangedDelegate( OnClickNextButton );
		returnButton_.AddValueChangedDelegate( OnClickReturnButton );
		buttonFeed_.SetValueChangedDelegate( OnClickFeedButton );
	}

	/// <summary>
	/// Passed to FeedFoodCard3D as its finish callback: tells the owner which food was fed, then
	/// moves the menu back up.
	/// </summary>
	private void OnFinishFeedAnim(_NetTask.ObjectData food_)
	{
		if (null != onSelectDelegate_) {
			onSelectDelegate_(food_);
		}
		showMenu();
	}

	private void OnDestroy()
	{
		// Persists the sort order so the next screen opens with it.
		GameStatic.setPrefInt(GameStatic.PrefKey.SortFoodType, (int)sortType_);
		ObjectUtil.destroyGameObject(ref seqFeedResult_);
		//カードを削除する前にリストから切り離して、属するキャンバスを撤去する
		if (select_ != null) {
			removeFromListObject();		//親を撤去するまえに子供を切り離しておく

			select_.transform.parent = null;
			Destroy(select_);
			select_ = null;
		}
	}
	
	/* public functions ---------------------------------------------- */

	public void set()
	{
		// 馬状態設定
		currentHorse_ = GameContext.instance.CurrentHorse;
		if (null != currentHorse_) {
			// Without a current horse, result_ keeps its old values and is still pushed to both
			// ability panels below.
			result_.set( currentHorse_ );
			setLegType(currentHorse_.mLegType);
			abilityPanel_.setLegType(currentHorse_.mLegType);
			abilityPanel_.setTaste(currentHorse_.mUniqueID);
			abilityPanel_.setCareer(currentHorse_.mRaceCount, currentHorse_.mWinCount);
		}
		
		// ステータス値設定
		abilityPanel_.setAbility(result_);
		abilityPanelSmall_.setAbility(result_);
	}

	public void resetFoods()
	{
		// Stops a load already in progress, so two updateLoad runs never fill the list at the same
		// time.
		StopAllCoroutines();
		StartCoroutine(updateLoad());
	}

	/// <summary>
	/// Rebuilds the card list across several frames: it drops the old highlight and items, resets
	/// the feed button to its disabled look, makes a new highlight, then builds, sorts and adds the
	/// cards before turning sorting back on.
	/// </summary>
	private IEnumerator updateLoad()
	{
		GameContext gc = GameContext.instance;
		if (null != select_) {
			removeFromListObject();
			ObjectUtil.destroyGameObject(ref select_);
		}
		foodScrollList_.ClearList(true);
		CustomSlider slider = foodScrollList_.GetComponent<CustomSlider>();
		slider.setSliderSize();
		// Sort clicks stay detached until the end, so a toggle during the load cannot re-sort a
		// half-filled array.
		sortButton_.RemoveValueChangedDelegate(OnClickSortType);
		feedFoodCards_ = null;
		textGP_.Text = gc.mUserData.mGamePoint.mGP.ToString();
		buttonFeed_.controlIsEnabled = false;
		buttonFeed_.spriteText.SetColor(Color.clear);
		buttonFeed_.SetColor(Color.black);
		ObjectUtil.setTextureToSprite(spriteFeed_, transparent_);
		// Yields split the work across frames.
		yield return 0;

		select_ = GameObject.Instantiate(selectPrefab_) as GameObject;
		select_.transform.parent = transform;
		resetSelect();

		_NetTask.HorseData horseData = gc.mCurrHorseData;
		// カード設定
		if(horseData != null) {
			setHorseStatus(horseData);
		}

		confidences_.disableFeedAdd();

		yield return 0;

		_NetTask.UserData userData = gc.mUserData;
		GameObject card = null;
		ObjectParam objParam = gc.mObjectParam;
		bool isTutorial = QuestMng.instance.isInvokeTutorial();
		// In the tutorial the list gets two empty placeholder cards and at most one real card, the
		// first food entry of type 2002; feedFoodCards_ stays null, so resortList does nothing.
		if (isTutorial) {
			for (int i = 0; i < 2; i++) {
				card = GameObject.Instantiate(foodCardEmptyPrefab_) as GameObject;
				foodScrollList_.AddItem(card);
			}

			ObjectParam.ObjectInfo oi;
			foreach (_NetTask.ObjectData od in userData.mInventories) {
				// Entries with type 0 or a count of 0 are skipped.
				if (od.mObjectType == 0 || od.mNum == 0) {
					continue;
				}

				if (!objParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)od.mObjectType, out oi)) {
					continue;
				}

				if (oi.mObjectCategory != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD) {
					continue;
				}

				if (od.mObjectType == 2002) {
					card = GameObject.Instantiate(foodCardPrefab_) as GameObject;
					card.GetComponentInChildren<FeedFoodCard>().set(od, oi, this);
					foodScrollList_.AddItem(card);
					break;
				}
			}

			slider.setSliderSize();
		} else {
			// Outside the tutorial a dummy card always sits at list index 0, which is why list
			// indices are card indices plus 1 in scrollTo and resortList.
			card = GameObject.Instantiate(foodCardPrefab_) as GameObject;
			FeedFoodCard fc = card.GetComponentInChildren<FeedFoodCard>();
			fc.setDummy(this);
			foodScrollList_.AddItem(card);

			//カードの作成に時間がかかというか、シーン遷移してしまうので
			//先に作成した歩留まりの良いFeedFoodCard クラスをコピーして必要分を作成しておき、データを設定してからソートして
			//ソートが終わったタイミングでリストを構築する
			feedFoodCards_ = new FeedFoodCard[userData.mInventories.Length];
			
			// When the panel is already visible (a reload after the shop closes) the current
			// selection is kept; otherwise the horse's last fed type from the log is used, or 0
			// with no horse, which matches no card since type 0 is skipped.
			uint			lastSelected;
			if (scrollPanelVisible_) {
				lastSelected = lastSelectedType_;
			} else {
				lastSelected = (horseData != null) ? feedLog_.find(horseData.mUniqueID) : 0;
			}
			FeedFoodCard	lastSelectedObj = null;
			numFeedFoodCard_ = 0;
			int load = 0;
			
			//	そこでカードの生成と、ソートを切り分けて見えている目は見えなくしてしまうようにした
			
			foreach (_NetTask.ObjectData od in userData.mInventories) {
				if (od == null || od.mObjectType == 0 || od.mNum == 0) {
					continue;
				}
				
				ObjectParam.ObjectInfo	oi;
				if (!objParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)od.mObjectType, out oi)) {
					continue;
				}

				if (oi.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD) {
					card = GameObject.Instantiate(foodCardPrefab_) as GameObject;
					feedFoodCards_[numFeedFoodCard_] = card.GetComponentInChildren<FeedFoodCard>();
					feedFoodCards_[numFeedFoodCard_].set(od, oi, this);
					feedFoodCards_[numFeedFoodCard_].transform.parent.gameObject.SetActive(false);
					if (od.mObjectType == lastSelected) {
						lastSelectedObj = feedFoodCards_[numFeedFoodCard_];
					}
					++numFeedFoodCard_;
				}
				// Counts every inventory entry, food or not, and yields after each 21st; 50
				// entries give two yields.
				if ((++load) > 20) {
					load = 0;
					yield return 0;
				}
			}
			
			// Only the first numFeedFoodCard_ entries are sorted, so the null tail is never
			// compared.
			sort(numFeedFoodCard_, feedFoodCards_);
			yield return 0;

			lastSelectedIndex_ = -1;
			for (int i=0; i<numFeedFoodCard_; ++i) {
				foodScrollList_.AddItem(feedFoodCards_[i].transform.parent.gameObject);
				if (lastSelectedObj == feedFoodCards_[i]) {
					//	前回選択されたものを探してハライライト表示する
					//	ライトを当てるまでいかなくても暗くするだけにしてくれ
					//	正直うっとおしい
					lastSelectedIndex_ = i;
				}
			}

			slider.setSliderSize();

			// Hidden panel: OnMenuMoveFinish does the scroll and reselect when it slides in.
			if (scrollPanelVisible_) {
				scrollTo(lastSelectedIndex_);
			}
		}
		sortButton_.SetValueChangedDelegate(OnClickSortType);

		yield return 0;
		GameContext.GC();
	}

	/// <summary>
	/// Re-sorts the loaded cards in place and re-adds them without destroying them
	/// (ClearList(false)), keeping the dummy on top and reselecting selected_.
	/// </summary>
	private void resortList()
	{
		if (feedFoodCards_ == null) {
			return;
		}

		FeedFoodCard	pickableCard = null;
		IUIListObject	item = foodScrollList_.GetItem(0);
		if (item != null) {
			item.gameObject.SetActive(true);
			FeedFoodCard	fc = item.gameObject.GetComponentInChildren<FeedFoodCard>();
			if (fc.IsDummy) {
				pickableCard = fc;
			}
		}
		foodScrollList_.ClearList(false);
		sort(numFeedFoodCard_, feedFoodCards_);
		if (null != pickableCard) {
			foodScrollList_.AddItem(pickableCard.transform.parent.gameObject);
		}

		int	nextSelectedIndex = -1;
		for (int i=0; i<numFeedFoodCard_; ++i) {
			foodScrollList_.AddItem(feedFoodCards_[i].transform.parent.gameObject);
			if (selected_ == feedFoodCards_[i]) {
				//	前回選択されたものを探してハライライト表示する
				//	ライトを当てるまでいかなくても暗くするだけにしてくれ
				//	正直うっとおしい
				nextSelectedIndex = i;
			}
		}
		if (0 <= nextSelectedIndex) {
			// The +1 skips the dummy: a selection sorted to index 3 is list item 4.
			foodScrollList_.ScrollToItem(nextSelectedIndex + ((null != pickableCard) ? 1 : 0), 0f);
			GameObject obj = feedFoodCards_[nextSelectedIndex].transform.parent.gameObject;
			setSelect(obj.GetComponent<UIListItemContainer>(), feedFoodCards_[nextSelectedIndex]);
			select_.GetComponent<SimpleSprite>().Unclip();
		}
		foodScrollList_.GetComponent<CustomSlider>().setSliderSize();
	}

	// --------------------------------------------------
	// for UI
	// --------------------------------------------------
	private void OnClickNextButton( IUIObject obj )
	{
		if(onClickNextDelegate_ != null) {
			onClickNextDelegate_();
		}
	}

	private void OnClickReturnButton( IUIObject obj )
	{
		// Return is ignored while a dialog or feed holds lock_.
		if(!lock_ && onClickReturnDelegate_ != null) {
			onClickReturnDelegate_();
		}
	}

	/// <summary>
	/// Reuses an existing StableMenuMover, so a new move replaces a running one instead of adding a
	/// second component.
	/// </summary>
	private void createMoveAnim( GameObject subject, Vector3 to, float time, StableMenuMover.OnFinish onFinish)
	{
		StableMenuMover m = subject.GetComponent<StableMenuMover>();
		if (null == m) {
			m = subject.AddComponent<StableMenuMover>();
			m.set(to, time, onFinish);
		} else {
			m.reset(to, time, onFinish);
		}
	}

	/// <summary>
	/// Showing moves the whole menu down first, and OnMenuMoveFinish then slides the panel in;
	/// hiding slides the panel out and clears the flag at once.
	/// </summary>
	public void togglePanel(bool enable)
	{
		if (enable) {
			if (scrollPanelVisible_ == false) {
				createMoveAnim(gameObject, MenuPosDown, ScrollMenuAnimTime, OnMenuMoveFinish);
			}
		}
		else {
			if (scrollPanelVisible_ == true) {
				createMoveAnim(scrollPanel_, new Vector3(-ScrollMenuOffset, 0f, 0f), ScrollMenuAnimTime, CompletionMoveOutDelegate);
				scrollPanelVisible_ = false;
			}
		}
	}

	public void showMenu()
	{
		createMoveAnim(gameObject, MenuPosUp, ScrollMenuAnimTime, null);
	}

	void OnMenuMoveFinish()
	{
		// The flag is set here, after the menu move ends, not when togglePanel starts it.
		if (scrollPanelVisible_ == false) {
			createMoveAnim(scrollPanel_, new Vector3(ScrollMenuOffset, 0f, 0f), ScrollMenuAnimTime, CompletionMoveInDelegate);
			scrollPanelVisible_ = true;
			scrollTo(lastSelectedIndex_);
		}
	}
	
	/// <summary>
	/// Index is into feedFoodCards_; -1 does nothing. OnClick(null) acts like a tap on the card.
	/// </summary>
	private void scrollTo(int index)
	{
		if (0 <= index) {
			foodScrollList_.ScrollToItem(index + 1, 0f);
			feedFoodCards_[index].OnClick(null);
			if (null != select_) {
				select_.GetComponent<SimpleSprite>().Unclip();
			}
		}
	}

	void CompletionMoveInDelegate()
	{
		// Items are repositioned and shop and gacha shown only after the slide-in ends.
		foodScrollList_.RepositionItems();
		buttonShop_.gameObject.SetActive(true);
		buttonGatcha_.gameObject.SetActive(true);
	}

	void CompletionMoveOutDelegate()
	{
		// The panel object is turned off only after the slide-out ends.
		scrollPanel_.SetActive(false);
		buttonShop_.gameObject.SetActive(false);
		buttonGatcha_.gameObject.SetActive(false);
	}

	public void OnDrop( FeedFoodCard obj )
	{
		// The dummy card opens the FeedNothing dialog, filled with the horse's data, instead of
		// feeding; OnClickNoneDialog handles the answer.
		if (obj.IsDummy) {
			///ダミーカードを呼んだ
			CommonDialog.CommonDialogDB cdd = GameContext.instance.mCommonDialogDB;

			if (null != currentHorse_) {
				cdd.setParam(currentHorse_);
			}
			cdd.createDialog(CommonDialog.ID.FeedNothing, OnClickNoneDialog, true, -22f);
			return;
		}
		StartFoodCardAnim();
	}
	/// <summary>
	/// Disables the feed button, hides the panels, spawns the 3D card that flies from the feed
	/// button to the food box and then calls OnFinishFeedAnim, and slides the scroll panel out.
	/// </summary>
	void StartFoodCardAnim()
	{
		buttonFeed_.controlIsEnabled = false;
		buttonFeed_.spriteText.SetColor(Color.clear);
		buttonFeed_.SetColor(Color.black);
		ObjectUtil.setTextureToSprite(spriteFeed_, transparent_);
		toggleAbilityPanel(false);
		showReturnButton(false);
		if (null != abilityPanel_) {
			abilityPanel_.destoryUpIcons();
		}
		confidences_.clearYellow();

		GameObject card = GameObject.Instantiate(foodCard3DPrefab_) as GameObject;
		card.transform.parent = transform;
		card.GetComponent<FeedFoodCard3D>().set(selected_,
		                                        buttonFeed_.transform.position,
		                                        foodBoxPos_.transform.position,
		                                        OnFinishFeedAnim
		                                        );
		togglePanel(false);

		ObjectUtil.PlayOneShot(esaSE_.GetComponent<AudioSource>());
		if (null != selected_ && false == selected_.IsDummy) {
			// Saves the log only when update reports a change; the dummy card is never logged.
			if (feedLog_.update(currentHorse_.mUniqueID, selected_.food_.mObjectType)) {
				feedLog_.save(GameContext.instance.mUserData.mUserID);
			}
		}
	}

	public void toggleAbilityPanel(bool active, _NetTask.ObjectData data=null)
	{
		if( active ) {
			abilityPanel_.gameObject.SetActive(true);
		}
		else {
			abilityPanel_.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the ability gain preview for the pressed card's food and moves the highlight onto it.
	/// </summary>
	public void OnFoodCardPress( UIListItemContainer listObj, FeedFoodCard data )
	{
		if(null != data) {
			if (data.IsDummy) {
				abilityPanel_.setAbilityUpEffect( currentHorse_, data.food_);

				setSelect(listObj, data);
			
			} else {
				abilityPanel_.setAbilityUpEffect( currentHorse_, data.food_);
				setSelect(listObj, data);
			}
		}
	}
	public FeedHorseAbility getHorseAbility()
	{
		return abilityPanel_;
	}
	public TrainingResult.Result getResult()
	{
		return result_;
	}
	public void setResultHorseData(_NetTask.HorseData horseData)
	{
		// Does nothing when no horse was set.
		if (null != currentHorse_) {
			result_.set(currentHorse_, horseData);
			abilityPanel_.set(result_);
		}
	}
	public void startResult(OnFinishResultDelegate onFinishDelegate, uint prevExp, uint nextExp)
	{
		onFinishResultDelegate_ = onFinishDelegate;
		// The sequence is made once; a second call while it exists only replaces the finish
		// callback.
		if (null == seqFeedResult_) {
			seqFeedResult_ = GameObject.Instantiate(seqFeedResultPrefab_) as GameObject;
			SeqFeed seq = seqFeedResult_.GetComponent<SeqFeed>();
			seq.menu_ = this;
			seq.prevExp_ = prevExp;
			seq.nextExp_ = nextExp;
		}
	}

	public void endResult()
	{
		// Destroys the sequence before calling back, so the callback may start a new one.
		ObjectUtil.destroyGameObject(ref seqFeedResult_);
		if (null != onFinishResultDelegate_) {
			onFinishResultDelegate_();
		}
	}

	public void copyAbility()
	{
		setLegType(result_.legType_);
		abilityPanelSmall_.copy(result_);
	}

	public void openShopDialog(IUIObject uiObj)
	{
		// Ignored while locked; pauses the progress display, hides the preview and clears the
		// selection before the dialog opens.
		if (!lock_) {
			lock_ = true;
			if (mainMenuATProgress_ != null) {
				mainMenuATProgress_.disableUpdate();
			}
			toggleAbilityPanel(false);
			resetSelect();
			GameObject o = GameObject.Instantiate(shopDialogPrefab_) as GameObject;
			FeedShopDialog fsd = o.GetComponent<FeedShopDialog>();
			fsd.setOnFinishDelegate(closeShopDialog);
		}
	}

	public void openGatchaDialog(IUIObject uiObj)
	{
		if (!lock_) {
			lock_ = true;
			if (mainMenuATProgress_ != null) {
				mainMenuATProgress_.disableUpdate();
			}
			toggleAbilityPanel(false);
			resetSelect();
			GameObject o = GameObject.Instantiate(gatchaDialogPrefab_) as GameObject;
			FeedGatchaDialog fsd = o.GetComponent<FeedGatchaDialog>();
			// The gacha dialog reuses closeShopDialog as its finish callback.
			fsd.setOnFinishDelegate(closeShopDialog);
		}
	}

	public void closeShopDialog()
	{
		lock_ = false;
		if (mainMenuATProgress_ != null) {
			mainMenuATProgress_.enableUpdate();
		}
		// Reloads the list so it shows the current inventory and GP.
		resetFoods();
	}

	public void onClickNone(UIListItemContainer listObj, FeedFoodCard data)
	{
		if (null != data && null != data.food_) {
			abilityPanel_.setAbilityUpEffect(currentHorse_, data.food_);
			setSelect(listObj, data);
		}
	}

	private void OnClickNoneDialog(GameObject dialog, int buttonNo)
	{
		UnityEngine.Object.Destroy(dialog);
		// Buttons 0 and 2 only release the lock; button 1 goes on to feed the selected dummy card.
		switch (buttonNo) {
		case 0:
		case 2:
			lock_ = false;
			break;

		case 1:
			StartFoodCardAnim();
			break;
		}
	}

	private void OnClickFeedButton(IUIObject obj)
	{
		// Needs a selection and no lock; lock_ is set before OnDrop.
		if (null != selected_ && false == lock_) {
			lock_ = true;
			OnDrop(selected_);
		}
	}

	private void setSelect(IUIListObject obj, FeedFoodCard data)
	{
		removeFromListObject();
		select_.transform.parent = obj.transform;
		// Sits just in front of the item, at x -2 and z -0.6.
		select_.transform.localPosition = new Vector3(-2, 0, -6 * 0.1f);
		select_.SetActive(true);

		selected_ = data;
		// Gives the feed button its enabled look and shows the chosen food's texture on it.
		buttonFeed_.controlIsEnabled = true;
		Color col = new Color(0f, 0.14f, 0.14f, 1f);
		buttonFeed_.spriteText.SetColor(col);
		buttonFeed_.SetColor(Color.white);
		ObjectUtil.setTextureToSprite(spriteFeed_, data.texture_);

		// No reliance gain is shown for the dummy or a card without food.
		if (data.IsDummy || null == data.food_) {
			relianceAddPrefix_.gameObject.SetActive(false);
			relianceAdd_.gameObject.SetActive(false);
			lastSelectedType_ = 0;
			confidences_.disableFeedAdd();
		} else {
			relianceAddPrefix_.gameObject.SetActive(true);
			relianceAdd_.gameObject.SetActive(true);
	
			ObjectParam.ObjectInfo oi;
			if (GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)data.food_.mObjectType, out oi)) {
				relianceAdd_.Text = ObjectUtil.getItemRelianceAdd(oi.mRelianceValue);
				// The yellow confidence preview uses the per-horse value from GameContext, while
				// the text shows the item's base value; an unknown type shows 0.
				int relianceValue = GameContext.instance.GetFoodRelianceValue(oi.mObjectType, currentHorse_.mUniqueID);
				confidences_.setYellow((uint)relianceValue);
			} else {
				relianceAdd_.Text = ObjectUtil.getItemRelianceAdd(0);
				confidences_.disableFeedAdd();
			}
			lastSelectedType_ = selected_.food_.mObjectType;
		}
		UIListItemContainer	item = obj as UIListItemContainer;
		if (null != item) {
			SimpleSprite	ss = select_.GetComponent<SimpleSprite>();
			// Registered with the item and clipped to the list rect so it scrolls and clips with
			// the card.
			item.AddChild(select_);
			ss.ClippingRect = foodScrollList_.ClientClippingRect;
		}
	}

	private void resetSelect()
	{
		removeFromListObject();
		select_.SetActive(false);
		relianceAddPrefix_.gameObject.SetActive(false);
		relianceAdd_.gameObject.SetActive(false);
		confidences_.disableFeedAdd();
	}

	/// <summary>
	/// Returns the highlight to this transform if it sits under a list item, unclipping it and
	/// removing it from that container.
	/// </summary>
	private void removeFromListObject()
	{
		//自分が属していれば切り離す、カード破壊時に試している
		if (select_.transform.parent != transform) {
			GameObject	parentObj = select_.transform.parent.gameObject;
			UIListItemContainer	item = parentObj.GetComponent<UIListItemContainer>();
			select_.transform.parent = transform;
			if (null != item) {
				SimpleSprite ss = select_.GetComponent<SimpleSprite>();
				ss.Unclip();
				item.RemoveChild(ss.gameObject);
			}
		}
	}

	/// <summary>
	/// Comparators return true when v0 goes before v1; this one orders by object type, low first.
	/// </summary>
	private bool CompIDAscend(FeedFoodCard v0, FeedFoodCard v1)
	{
		return v0.food_.mObjectType < v1.food_.mObjectType;
	}
	/// <summary>
	/// Lower rarity first; equal rarity puts higher reliance first, then higher type. With equal
	/// rarity, reliance 10 comes before 5.
	/// </summary>
	private bool CompRarityAscend(FeedFoodCard v0, FeedFoodCard v1)
	{
		if (v0.info_.mRarity == v1.info_.mRarity) {
			if (v0.info_.mRelianceValue == v1.info_.mRelianceValue) {
				//IDで降順
				return v1.food_.mObjectType < v0.food_.mObjectType;
			} else {
				return v1.info_.mRelianceValue < v0.info_.mRelianceValue;
			}
		} else {
			return v0.info_.mRarity < v1.info_.mRarity;
		}
	}
	/// <summary>
	/// Same ties as CompRarityAscend, but higher rarity first.
	/// </summary>
	private bool CompRarityDescend(FeedFoodCard v0, FeedFoodCard v1)
	{
		if (v0.info_.mRarity == v1.info_.mRarity) {
			if (v0.info_.mRelianceValue == v1.info_.mRelianceValue) {
				//IDで降順
				return v1.food_.mObjectType < v0.food_.mObjectType;
			} else {
				return v1.info_.mRelianceValue < v0.info_.mRelianceValue;
			}
		} else {
			return v1.info_.mRarity < v0.info_.mRarity;
		}
	}

	private void sort(int num, FeedFoodCard[] foods)
	{
		Sort.CmpFunc<FeedFoodCard>	cmpFunc;
		
		// IDAscend and any other value use the ID order.
		switch (sortType_) {
		  case GameStatic.SortFoodType.RarityDescend:	cmpFunc = CompRarityDescend; break;
		  case GameStatic.SortFoodType.RarityAscend:	cmpFunc = CompRarityAscend; break;
		  default:										cmpFunc = CompIDAscend; break;
		}
		Sort.introsort<FeedFoodCard>(foods, num, cmpFunc);
	}

	private void OnClickSortType(IUIObject obj)
	{
		// Reads the toggle's new state, clamped, and re-sorts without reloading.
		sortType_ = intToSortFoodType(sortButton_.StateNum);
		resortList();
	}
}
