/*
 * Builds a speed-training shop window on top of the shared Scene_Shop behaviour. Start either
 * calls postStart at once or hands a shop update task to the updateTask coroutine. postStart wires
 * the close button and tab scroll. When the user's shopping menu has no FEED entry, it removes the
 * second page and shifts the static lookup tables down one slot. init sorts the menus into
 * per-panel lists and fills panel 0 at once; other panels fill lazily when their tab snaps, and
 * loadFlags_ guards against loading one twice. Most gacha interface members are empty, and the end
 * callbacks tear down seqBuy_.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SpeedTrainShop : Scene_Shop , IScene_Gatcha {
	/// <summary>
	/// Per-page lookups: the title index, the subtitle index and the category passed to
	/// createWarnMessage. postStart rewrites them in place when the feed page is removed.
	/// </summary>
	protected static int[] CategoryTitleSpeedTable = new int[] {0, 1, 3, 5};
	protected static int[] CategorySpeedSubtitleTable = new int[] {0, 3, 2, 5};
	protected static int[] CategoryIndexTable = new int[] {0, 1, 2, 4};

	private const int PANEL_INDEX_0 = 0;	// スペシャル
	private const int PANEL_INDEX_1 = 1;	// 餌
	private const int COLUMN_ITEMS = 3;	// ItemColumn 一列のアイテム数
	
	protected ObjectUtil.OnFinishDelegate onFinishDelegate_ = null;

	int IScene_Gatcha.NumSRAHorses { get { return numSRAHorses_; } set { numSRAHorses_ = value; } }

	/// <summary>
	/// The delegate runs at most once, when OnClickClose closes the window, and is then cleared.
	/// </summary>
	public void setOnFinishDelegate(ObjectUtil.OnFinishDelegate onFinishDelegate) {
		onFinishDelegate_ = onFinishDelegate;
	}

	void IScene_Gatcha.updateGathaPoint()
	{
	}

	protected override void Awake() {
		base.Awake();
	}

	/// <summary>
	/// Without user data nothing is set up. The scroll check starts as the dummy and only switches
	/// to checkScroll once the tab list snaps.
	/// </summary>
	protected override void Start() {
		if (null == GameContext.instance.mUserData) {
			return;
		}

		// A null seqBuy_ means no purchase sequence is open, which OnClickClose requires before it
		// closes.
		seqBuy_ = null;
		lastSnapped_ = -1;
		lastSnappedTexture_ = null;
		checkScrollDelegate_ = new CategoryIconHolder.CheckScrollDelegate(checkScrollDummy);

		shopTickets_.updateNumTicket();

		InAppBilling.getInstance().restart();

		_NetTask.TaskBase shopUpdateTask = createShopUpdateTask();
		if (null == shopUpdateTask) {
			postStart();

		} else {
			StartCoroutine(updateTask(shopUpdateTask));
		}
	}

	protected override void postStart() {
		closeButton_.SetValueChangedDelegate(OnClickClose);
		menuScroll_.AddItemSnappedDelegate(MyMenuScrollSnappedDelegate);
		
		AudioDB audioDB = GameContext.instance.mAudioDB;
		closeButton_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);

		// These shop levels are read once and passed into every item set built by loadSpecial.
		shopLevelFeed_ = OwnerRankExpTable.GetShopLevelFeed(GameContext.instance.mUserData);
		shopLevelBreedingItem_ = OwnerRankExpTable.GetShopLevelBreedingItem(GameContext.instance.mUserData);
		shopLevelLand_ = OwnerRankExpTable.GetShopLevelLand(GameContext.instance.mUserData);

		GameContext context = GameContext.instance;
		// Only the presence of one feed-category (3) menu matters, so the loop stops at the first.
		foreach (_NetTask.ShoppingMenu shoppingMenu in context.mUserData.mShoppingMenu) {
			if (shoppingMenu.mCategory == 3) {
				//////////////////////////////////////////////////
				// 餌はある
				existFood_ = true;
				break;
			}
		}

		// The shared tables start from their initial values every time the window is opened.
		CategoryTitleSpeedTable = new int[] {0, 1, 3, 5};
		CategorySpeedSubtitleTable = new int[] {0, 3, 2, 5};
		CategoryIndexTable = new int[] {0, 1, 2, 4};

		// Entries 2 and 3 of each table move to 1 and 2, and slot 3 keeps its old value; for
		// example, the title table {0,1,3,5} becomes {0,3,5,5}.
		if (!existFood_) {
			//////////////////////////////////////////////////
			// 餌はない
			// 牧草と肥料の次へ
			CategoryTitleSpeedTable[1] = CategoryTitleSpeedTable[2];
			CategorySpeedSubtitleTable[1] = CategorySpeedSubtitleTable[2];
			CategoryIndexTable[1] = CategoryIndexTable[2];

			// カテゴリー以外の情報は牧草と肥料の次へ
			CategoryTitleSpeedTable[2] = CategoryTitleSpeedTable[3];
			CategorySpeedSubtitleTable[2] = CategorySpeedSubtitleTable[3];
			CategoryIndexTable[2] = CategoryIndexTable[3];

			// パネル以外の情報は牧草と肥料の次へ
			GameObject tPanel = panels_[1];
			GameObject tMenuItem = menuItems_[1];
			// The copy runs backwards so each tab reads its left neighbour before that neighbour
			// is overwritten. For example, tabs A,B,C,D with textures a,b,c,d end up as A,C,D
			// showing a,b,c.
			for (int i = panels_.Length - 1; 1 < i; i--) {
				menuItems_[i].GetComponent<Renderer>().material.mainTexture = menuItems_[i - 1].GetComponent<Renderer>().material.mainTexture;
			}
			for (int i = 2; i < panels_.Length; ++i) {
				panels_[i - 1] = panels_[i];
				panelScrolls_[i - 1] = panelScrolls_[i];
				menuItems_[i - 1] = menuItems_[i];
			}
			// Array.Resize drops the last element, which is a duplicate left behind by the shift.
			Array.Resize(ref panels_, panels_.Length - 1);
			Array.Resize(ref panelScrolls_, panelScrolls_.Length - 1);
			Array.Resize(ref menuItems_, menuItems_.Length - 1);

			Destroy(tPanel);
			Destroy(tMenuItem);
		}

		// Tabs are added in array order, so a tab's list index matches its panel index.
		foreach (GameObject menuItem in menuItems_) {
			menuItem.SetActive(true);
			menuItem.GetComponentInChildren<UIButton>().SetValueChangedDelegate(OnClickMenu);
			menuScroll_.AddItem(menuItem);
		}

		menuSlider_.setTick(menuItems_.Length);

		// init depends on the compacted arrays and on existFood_: it sizes menuLists_ from
		// panelScrolls_ and picks list indices from existFood_.
		init();
		bringIn(0);	// 初期化
	}

	/// <summary>
	/// Fills panel 0 synchronously and marks it loaded, so snapped never starts updateLoad for it.
	/// Menus are grouped by createMenuSets. A column is built only for sets holding a menu whose
	/// object info has category 16 or type FEED; menus without object info are passed over.
	/// </summary>
	void loadSpecial() {
		loadFlags_.set(PANEL_INDEX_0, true);

		List<_NetTask.ShoppingMenu> menuList = menuLists_[PANEL_INDEX_0];
		CustomSlider scrollSlider = panelScrolls_[PANEL_INDEX_0].GetComponent<CustomSlider>();

		int numMenuSets = 0;
		MenuSet[] menuSets = null;
		createMenuSets(ref numMenuSets, ref menuSets, menuList);

		ObjectParam.ObjectInfo objectInfo;

		ObjectParam objectParam_ = GameContext.instance.mObjectParam;
		for (int i = 0; i < numMenuSets; i++) {
			bool isSpecial = false;
			foreach (var menu in menuSets[i].menus_) {
				if (!objectParam_.TryGetObjectInfo((_NetTask.OBJECT_TYPE)menu.mBuy.mObjectType, out objectInfo)) {
					continue;
				}
				if (objectInfo.mObjectCategory == (ObjectParam.OBJECT_CATEGORY)16) {
					//////////////////////////////////////////////////
					// ないカテゴリーへ
					isSpecial = true;
					break;
				} else if (objectInfo.mObjectType == _NetTask.OBJECT_TYPE.FEED) {
					//////////////////////////////////////////////////
					// 餌はあるカテゴリーへ
					isSpecial = true;
					break;
				}
			}

			if (!isSpecial) {
				continue;
			}

			GameObject uiItemColumn = GameObject.Instantiate(itemColumnPrefab_) as GameObject;
			_NetTask.ObjectData objectDataOmake = null;
			// The bonus data is keyed by the set's first menu ID; when there is none,
			// objectDataOmake stays null.
			omakeMap_.TryGetValue(menuSets[i].menus_[0].mShoppingMenuID, out objectDataOmake);
			ItemSP itemSP = uiItemColumn.GetComponentInChildren<ItemColumn>().setupSP(menuSets[i].menus_, itemSPPrefab_, shopLevelBreedingItem_, shopLevelFeed_, shopLevelLand_,
                    	                                               inTutorial_, this, this.OnClickBuy, this.OnClickBuySet, this.showInfo, this.showInfoSet, trainFacilityDoublesIcon_, objectDataOmake);
			addItemToTicketList(itemSP, menuSets[i].menus_[0]);
			panelScrolls_[PANEL_INDEX_0].AddItem(uiItemColumn);
		}

		scrollSlider.setSliderSize();

		return;
	}

	/// <summary>
	/// Builds one page over many frames: each menu becomes a hidden item, one per frame, and every
	/// three are wrapped in a column added to the scroll, with the slider resized after each
	/// column. The first MoveNext makes Current the first menu. For example, with a COLUMN_ITEMS of
	/// 3, seven menus give two full columns and then one column holding one item and two nulls.
	/// </summary>
	IEnumerator updateLoad(int category) {
		List<_NetTask.ShoppingMenu> list = menuLists_[category];
		UIScrollList scroll = panelScrolls_[category];
		CustomSlider slider = scroll.GetComponent<CustomSlider>();
		List<_NetTask.ShoppingMenu>.Enumerator enumerator = list.GetEnumerator();
		enumerator.MoveNext();
		int cols = list.Count / COLUMN_ITEMS;
		{
			for (int i = 0; i < cols; ++i) {
				_NetTask.ObjectData omake = null;
				GameObject go0 = createItem(enumerator.Current, omake);
				addItemToTicketList(go0, enumerator.Current);
				enumerator.MoveNext();
				go0.SetActive(false);
				yield return 0;
				GameObject go1 = createItem(enumerator.Current, omake);
				addItemToTicketList(go1, enumerator.Current);
				enumerator.MoveNext();
				go1.SetActive(false);
				yield return 0;
				GameObject go2 = createItem(enumerator.Current, omake);
				addItemToTicketList(go2, enumerator.Current);
				enumerator.MoveNext();
				go2.SetActive(false);
				yield return 0;
				GameObject item = GameObject.Instantiate(itemColumnPrefab_) as GameObject;
				item.GetComponent<ItemColumn>().set(go0, go1, go2);
				scroll.AddItem(item);
				slider.setSliderSize();
				yield return 0;
				// 一列処理してフレーム落とす
			}
		}
		GameObject go0_ = null;
		GameObject go1_ = null;
		GameObject go2_ = null;
		// The menus left after the full columns fill one last partial column.
		int itemCount = list.Count - cols * COLUMN_ITEMS;
		if (0 < itemCount) {
			_NetTask.ObjectData omake = null;
			go0_ = createItem(enumerator.Current, omake);
			addItemToTicketList(go0_, enumerator.Current);
			enumerator.MoveNext();
			go0_.SetActive(false);
			yield return 0;
			// No third leftover item is created, so go2_ stays null in that column.
			if (2 <= itemCount) {
				go1_ = createItem(enumerator.Current, omake);
				addItemToTicketList(go1_, enumerator.Current);
				enumerator.MoveNext();
				go1_.SetActive(false);
				yield return 0;
			}
			GameObject item = GameObject.Instantiate(itemColumnPrefab_) as GameObject;
			item.GetComponent<ItemColumn>().set(go0_, go1_, go2_);
			scroll.AddItem(item);
			slider.setSliderSize();
			yield return 0;
		}

		// The CP line goes under the extra page, whose index is 3 with the feed page and 2 without
		// it, matching EXTRA in init.
		int cpIndex = existFood_ ? 3 : 2;
		if (cpIndex == category) {
			createCPLine(scroll);
		}
	}

	/// <summary>
	/// The page index picks an entry in the remapped tables, and that entry indexes the base
	/// class's title and subtitle text.
	/// </summary>
	protected override void setTitleText(int panel) {
		categoryTitle_.Text = CategoryTitleTable[CategoryTitleSpeedTable[panel]];
		categorySubtitle_.Text = CategorySubtitleTable[CategorySpeedSubtitleTable[panel]];
	}

	/// <summary>
	/// Remembers the scroll position at snap time and enables the real scroll check; snapped
	/// switches back to the dummy.
	/// </summary>
	protected override void MyMenuScrollSnappedDelegate(IUIListObject item) {
		prevScrollPosition_ = menuScroll_.ScrollPosition;
		checkScrollDelegate_ = new CategoryIconHolder.CheckScrollDelegate(checkScroll);
	}

	/// <summary>
	/// Destroying the window also runs OnDestroy, which unloads assets.
	/// </summary>
	protected override void OnClickClose(IUIObject obj) {
		// 決済時はキャンセルして消せない
		if (null == seqBuy_) {
			if (null != onFinishDelegate_) {
				onFinishDelegate_();
				onFinishDelegate_ = null;
			}
			Destroy(gameObject);
		}
	}

	public override void scrollToPointMenu() {
		scrollTo(3);
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		// ウインドウが吹き飛ぶ正当ルート
		GameContext.unloadAssets();
	}
	
	/// <summary>
	/// Allocates one list per panel scroll and copies ShoppingInfo comments into
	/// CategorySubtitleTable until the table is full. Menus are skipped if they have no object
	/// info, if they have a user limit of zero or less together with an mTimeTwrd of 4102412400 or
	/// more, or if MakePayments.convert rejects them. Speed-training menus (category 2) go to panel 0 and category 5 goes
	/// to EXTRA. Other menus are placed by object info: category 16 goes to PANEL_INDEX_1, FEED
	/// goes to SPECIAL, and anything else is dropped.
	/// </summary>
	protected override void init() {
		_NetTask.UserData userData = GameContext.instance.mUserData;
		_NetTask.ShoppingMenu[] shoppingMenus = userData.mShoppingMenu;
		menuLists_ = new List<_NetTask.ShoppingMenu>[panelScrolls_.Length];
		for(int i=0; i<panelScrolls_.Length; ++i) {
			menuLists_[i] = new List<_NetTask.ShoppingMenu>();
		}

		// カテゴリ変更
		// index 0:スペシャル
		//		 1:エクストラ
		//		 2:牧草
		//		 3:肥料
		_NetTask.ShoppingInfo[] shoppingInfos = userData.mShoppingInfo;
		int j = 0;
		foreach(_NetTask.ShoppingInfo shoppingInfo in shoppingInfos) {
			CategorySubtitleTable[j] = shoppingInfo.mComment;
			++j;
			if (CategorySubtitleTable.Length <= j) break;
		}

		ObjectParam objectParam_ = GameContext.instance.mObjectParam;
		ObjectParam.ObjectInfo objectInfo;
		MakePayments makePayments = new MakePayments();
		// Both indices drop by one when the feed page was removed: with feed they are 3 and 2,
		// without it 2 and 1.
		int EXTRA = existFood_ ? 3 : 2;
		int SPECIAL = existFood_ ? 2 : 1;
		foreach(_NetTask.ShoppingMenu shoppingMenu in shoppingMenus) {
			if (!objectParam_.TryGetObjectInfo((_NetTask.OBJECT_TYPE)shoppingMenu.mBuy.mObjectType, out objectInfo)) {
				continue;
			}

			///////////////////////////////////////////////
			// 購入可能アイテムではない
			if (shoppingMenu.mUserLimitNum <= 0 && 4102412400UL <= shoppingMenu.mTimeTwrd) continue;

			_NetTask.ShoppingMenu menu = shoppingMenu;
			// menu is passed by reference so convert can rewrite it; a false result drops the
			// menu.
			if (!makePayments.convert(ref menu, omakeMap_)) continue;

			switch (shoppingMenu.mCategory) {
			case 2:	// スピードトレーニングアイテム
				{
					//////////////////////////////////////////////////
					// スペシャルカテゴリー
					menuLists_[PANEL_INDEX_0].Add(menu);
					break;
				}

			case 5:
				{
					//////////////////////////////////////////////////
					// エクストラカテゴリー
					menuLists_[EXTRA].Add(menu);
					break;
				}

			default:
				{
					if ((ObjectParam.OBJECT_CATEGORY)16 == objectInfo.mObjectCategory) {
						menuLists_[PANEL_INDEX_1].Add(menu);
						break;
					}
					else if (_NetTask.OBJECT_TYPE.FEED == objectInfo.mObjectType) {
						//////////////////////////////////////////////////
						// 餌はあるカテゴリー
						menuLists_[SPECIAL].Add(menu);
						break;
					}

					break;
				}
			}

		}

		loadSpecial();

		// Highlights tab 0 the way snapped does and saves its texture, so snapped can restore it
		// when another tab snaps.
		int index = 0;
		IUIListObject item0 = menuScroll_.GetItem(index);
		lastSnapped_ = index;
		lastSnappedTexture_ = item0.gameObject.GetComponent<Renderer>().material.mainTexture;
		item0.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;
		SpriteText spriteText = item0.gameObject.GetComponent<UIListItemContainer>().spriteText;
		spriteText.Color = Color.white;
		setTitleText(index);

		// 最初の表示を決定
		menuScroll_.ScrollToItem(index, 0.1f);
	}

	/// <summary>
	/// Restores the previous tab's texture and black text, then highlights the new tab. It then
	/// brings in its page, title and warning, and starts the lazy load the first time that page is
	/// shown. The warning goes through CategoryIndexTable, so without feed, page 1 warns with
	/// category 2.
	/// </summary>
	protected override void snapped() {
		IUIListObject item = menuScroll_.SnappedItem;
		if (null == item) {
			return;
		}

		// 前回をリセット
		if (0 <= lastSnapped_ && null != lastSnappedTexture_) {
			GameObject go = menuScroll_.GetItem(lastSnapped_).gameObject;
			go.GetComponent<Renderer>().material.mainTexture = lastSnappedTexture_;
			SpriteText st = go.GetComponent<UIListItemContainer>().spriteText;
			st.Color = Color.black;
		}

		// 今回の中央
		lastSnapped_ = item.Index;
		lastSnappedTexture_ = item.gameObject.GetComponent<Renderer>().material.mainTexture;
		item.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;
		SpriteText spriteText = item.gameObject.GetComponent<UIListItemContainer>().spriteText;
		spriteText.Color = Color.white;

		bringIn(item.Index);
		setTitleText(lastSnapped_);
		createWarnMessage(CategoryIndexTable[lastSnapped_], menuLists_[lastSnapped_].Count);
		checkScrollDelegate_ = new CategoryIconHolder.CheckScrollDelegate(checkScrollDummy);

		if (0 <= lastSnapped_ && lastSnapped_ < menuItems_.Length && false == loadFlags_.get(lastSnapped_)) {
			loadFlags_.set(lastSnapped_, true);
			StartCoroutine(updateLoad(lastSnapped_));
		}
	}

	void IScene_Gatcha.OnClickGatchaListButton(IGatchaInfo info) {
	}

	void IScene_Gatcha.OnClickGatchaAddedButton(IGatchaInfo info) {
	}

	void IScene_Gatcha.OnClickGatchaButton(IGatchaInfo info) {
	}

	/// <summary>
	/// Both end callbacks destroy the purchase sequence held in seqBuy_ through ObjectUtil.
	/// </summary>
	void IScene_Gatcha.endSeqGatcha(IGatchaInfo info, _NetTask.DrawGatchaRepPacket result) {
		ObjectUtil.destroyGameObject(ref seqBuy_);
	}

	void IScene_Gatcha.endSeqList() {
		ObjectUtil.destroyGameObject(ref seqBuy_);
	}

	uint IScene_Gatcha.getNumGatchaTicket(ushort type) {
		return 0U;
	}

	/// <summary>
	/// Categories 3 (feed) and 5 map to panel 1, and every other category maps to panel 0; init
	/// instead files category 5 under EXTRA.
	/// </summary>
	protected override int getCategoryIndex(byte category) {
		switch (category) {
		case 3:
		case 5:
			return PANEL_INDEX_1;

		default:
			return PANEL_INDEX_0;
		}
	}

	bool IScene_Gatcha.canMoveToDepot() {
		return false;
	}

	void IScene_Gatcha.toDepot() {
	}

	void IScene_Gatcha.updateNumMedals() { }
	void IScene_Gatcha.moveToSellHorse() { }
	void IScene_Gatcha.moveToMedalShop() { }
}
