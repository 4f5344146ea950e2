/*
 * A food shop dialog built on Scene_Shop that lists only the menus relevant to one object
 * category, fixed to food in Awake. Start resets per-session state and runs a shop update task
 * when one exists, otherwise it calls postStart directly. postStart checks whether any category 3
 * menu exists; if none does, it drops the second panel and remaps the static category tables. init
 * then sorts menus into per-panel lists and fills panel 0 at once. Later panels are filled lazily
 * by a coroutine the first time snapped selects them. Most IScene_Gatcha members do nothing, and
 * the sequence-end callbacks only destroy seqBuy_.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _NetTask;
using UnityEngine;

public class FeedShopDialog : Scene_Shop, IScene_Gatcha
{
	/// <summary>
	/// Title, subtitle and warning-index lookups per visible panel. They are static, so every
	/// dialog shares them, and postStart rewrites them each time.
	/// </summary>
	protected static int[] CategoryTitleFeedTable = new[] { 0, 1, 4 };

	protected static int[] CategoryFeedSubtitleTable = new[] { 0, 3, 4 };

	protected static int[] CategoryIndexTable = new[] { 0, 1, 4 };

	protected ObjectUtil.OnFinishDelegate onFinishDelegate_;

	/// <summary>
	/// Only objects of this category reach panel 1 or qualify a set in the special panel. Awake
	/// sets it to food.
	/// </summary>
	protected ObjectParam.OBJECT_CATEGORY targetItemCategory_;

	/// <summary>
	/// Stores the value in numSRAHorses_ and does nothing else with it here.
	/// </summary>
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

	public void setOnFinishDelegate(ObjectUtil.OnFinishDelegate onFinishDelegate)
	{
		onFinishDelegate_ = onFinishDelegate;
	}

	void IScene_Gatcha.updateGathaPoint()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		// Must run before Start/postStart, which branch on this category.
		targetItemCategory_ = ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD;
	}

	protected override void Start()
	{
		LogObject.addEnterLog(LogObject.LogPrefKey.LogShopFeed);
		// Without user data the dialog stops here: postStart, init and menu wiring never run.
		if (GameContext.instance.mUserData == null)
		{
			return;
		}
		seqBuy_ = null;
		lastSnapped_ = -1;
		lastSnappedTexture_ = null;
		checkScrollDelegate_ = checkScrollDummy;
		shopTickets_.updateNumTicket();
		InAppBilling.getInstance().restart();
		// When no update task is needed, postStart runs immediately; otherwise the task is run
		// through the updateTask coroutine.
		_NetTask.TaskBase shopUpdateTask = createShopUpdateTask();
		if (shopUpdateTask != null)
		{
			StartCoroutine(updateTask(shopUpdateTask));
		}
		else
		{
			postStart();
		}
	}

	protected override void postStart()
	{
		closeButton_.SetValueChangedDelegate(OnClickClose);
		menuScroll_.AddItemSnappedDelegate(MyMenuScrollSnappedDelegate);
		AudioDB aDB = GameContext.instance.mAudioDB;
		closeButton_.soundOnClick = aDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		shopLevelFeed_ = OwnerRankExpTable.GetShopLevelFeed(GameContext.instance.mUserData);
		shopLevelBreedingItem_ = OwnerRankExpTable.GetShopLevelBreedingItem(GameContext.instance.mUserData);
		shopLevelLand_ = OwnerRankExpTable.GetShopLevelLand(GameContext.instance.mUserData);
		GameContext gameContext = GameContext.instance;
		// Any menu with mCategory 3 counts as food. Other target categories skip the check and
		// keep all panels.
		if (targetItemCategory_ == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD)
		{
			ShoppingMenu[] shoppingMenu = gameContext.mUserData.mShoppingMenu;
			foreach (ShoppingMenu shoppingMenu2 in shoppingMenu)
			{
				if (shoppingMenu2.mCategory == 3)
				{
					existFood_ = true;
					break;
				}
			}
		}
		else
		{
			existFood_ = true;
		}
		if (!existFood_)
		{
			// No food: only entries 0 and 1 are rewritten. Panel 1 then takes the title and
			// subtitle at 4 and the warning index 3.
			CategoryTitleFeedTable[0] = 0;
			CategoryFeedSubtitleTable[0] = 0;
			CategoryIndexTable[0] = 0;
			CategoryTitleFeedTable[1] = 4;
			CategoryFeedSubtitleTable[1] = 4;
			CategoryIndexTable[1] = 3;
			// Panel 1 is removed. Example with three panels: menuItems_[2] first takes [1]'s
			// texture, then slot 2 shifts down into slot 1. The surviving tab therefore keeps the
			// second tab's image. The texture loop runs downward so each copy reads a texture not
			// yet overwritten.
			GameObject removedPanel = panels_[1];
			GameObject removedMenuItem = menuItems_[1];
			int index = panels_.Length - 1;
			while (1 < index)
			{
				menuItems_[index].GetComponent<Renderer>().material.mainTexture = menuItems_[index - 1].GetComponent<Renderer>().material.mainTexture;
				index--;
			}
			for (int k = 2; k < panels_.Length; k++)
			{
				panels_[k - 1] = panels_[k];
				panelScrolls_[k - 1] = panelScrolls_[k];
				menuItems_[k - 1] = menuItems_[k];
			}
			// The arrays are shrunk before the removed objects are destroyed, so no slot points at
			// a destroyed object.
			Array.Resize(ref panels_, panels_.Length - 1);
			Array.Resize(ref panelScrolls_, panelScrolls_.Length - 1);
			Array.Resize(ref menuItems_, menuItems_.Length - 1);
			UnityEngine.Object.Destroy(removedPanel);
			UnityEngine.Object.Destroy(removedMenuItem);
		}
		else
		{
			CategoryTitleFeedTable[0] = 0;
			CategoryFeedSubtitleTable[0] = 0;
			CategoryIndexTable[0] = 0;
			CategoryTitleFeedTable[1] = 1;
			CategoryFeedSubtitleTable[1] = 3;
			CategoryIndexTable[1] = 1;
			CategoryTitleFeedTable[2] = 4;
			CategoryFeedSubtitleTable[2] = 4;
			CategoryIndexTable[2] = 4;
		}
		// Tabs are added in their final order, so a tab's scroll index matches its panel and table
		// index.
		foreach (GameObject menuItem in menuItems_)
		{
			menuItem.SetActive(true);
			menuItem.GetComponentInChildren<UIButton>().SetValueChangedDelegate(OnClickMenu);
			menuScroll_.AddItem(menuItem);
		}
		menuSlider_.setTick(menuItems_.Length);
		init();
		bringIn(0);
	}

	private void loadSpecial()
	{
		// Panel 0 is marked loaded so snapped never starts updateFeedLoad for it.
		loadFlags_.set(0, true);
		GameObject column = null;
		List<ShoppingMenu> list = menuLists_[0];
		CustomSlider slider = panelScrolls_[0].GetComponent<CustomSlider>();
		int setCount = 0;
		MenuSet[] buys = null;
		// Groups panel 0's menus into sets. A set gets a column only if at least one of its
		// objects has known info in the target category; objects without info are skipped.
		createMenuSets(ref setCount, ref buys, list);
		ObjectParam mObjectParam = GameContext.instance.mObjectParam;
		ObjectParam.ObjectInfo info;
		for (int i = 0; i < setCount; i++)
		{
			bool hasTargetItem = false;
			foreach (ShoppingMenu p in buys[i].menus_)
			{
				if (!mObjectParam.TryGetObjectInfo((OBJECT_TYPE)p.mBuy.mObjectType, out info))
				{
					continue;
				}
				if (targetItemCategory_ == info.mObjectCategory)
				{
					hasTargetItem = true;
					break;
				}
			}
			if (hasTargetItem)
			{
				column = UnityEngine.Object.Instantiate(itemColumnPrefab_);
				ObjectData omake = null;
				// Any bonus object is keyed by the first menu's ID in the set and stays null when
				// absent.
				omakeMap_.TryGetValue(buys[i].menus_[0].mShoppingMenuID, out omake);
				ItemSP itemSP = column.GetComponentInChildren<ItemColumn>().setupSP(buys[i].menus_, itemSPPrefab_, shopLevelBreedingItem_, shopLevelFeed_, shopLevelLand_, inTutorial_, this, OnClickBuy, OnClickBuySet, showInfo, showInfoSet, trainFacilityDoublesIcon_, omake);
				addItemToTicketList(itemSP, buys[i].menus_[0]);
				panelScrolls_[0].AddItem(column);
			}
		}
		slider.setSliderSize();
	}

	/// <summary>
	/// Builds panel columns of three items, yielding a frame after each item and each column to
	/// spread the work. Example: 7 menus give cols = 2, then a third column holding only the
	/// seventh item with two null slots.
	/// </summary>
	private IEnumerator updateFeedLoad(int category)
	{
		int count = 0;
		List<ShoppingMenu> list = menuLists_[category];
		UIScrollList scroll = panelScrolls_[category];
		CustomSlider slider = scroll.GetComponent<CustomSlider>();
		List<ShoppingMenu>.Enumerator iter = list.GetEnumerator();
		// Moves the enumerator onto the first element; each created item then advances it once. An
		// empty list creates nothing.
		iter.MoveNext();
		int cols = list.Count / 3;
		for (int i = 0; i < cols; i++)
		{
			ObjectData omake2 = null;
			GameObject go0 = createItem(iter.Current, omake2);
			addItemToTicketList(go0, iter.Current);
			iter.MoveNext();
			go0.SetActive(false);
			yield return 0;
			GameObject go1 = createItem(iter.Current, omake2);
			addItemToTicketList(go1, iter.Current);
			iter.MoveNext();
			go1.SetActive(false);
			yield return 0;
			GameObject go2 = createItem(iter.Current, omake2);
			addItemToTicketList(go2, iter.Current);
			iter.MoveNext();
			go2.SetActive(false);
			yield return 0;
			GameObject item = UnityEngine.Object.Instantiate(itemColumnPrefab_);
			item.GetComponent<ItemColumn>().set(go0, go1, go2);
			scroll.AddItem(item);
			slider.setSliderSize();
			yield return 0;
		}
		int itemCount = list.Count - cols * 3;
		if (itemCount > 0)
		{
			ObjectData omake = null;
			GameObject go0 = createItem(iter.Current, omake);
			addItemToTicketList(go0, iter.Current);
			iter.MoveNext();
			go0.SetActive(false);
			yield return 0;
			GameObject go3 = null;
			if (itemCount >= 2)
			{
				go3 = createItem(iter.Current, omake);
				addItemToTicketList(go3, iter.Current);
				iter.MoveNext();
				go3.SetActive(false);
				yield return 0;
			}
			GameObject item2 = UnityEngine.Object.Instantiate(itemColumnPrefab_);
			item2.GetComponent<ItemColumn>().set(go0, go3, null);
			scroll.AddItem(item2);
			slider.setSliderSize();
			yield return 0;
		}
		count++;
		// The campaign line goes on the same panel where init places category 5 menus: 2 with
		// food, 1 without.
		int cpIndex = (existFood_ ? 2 : 1);
		if (cpIndex == category)
		{
			createCPLine(scroll);
		}
	}

	protected override void setTitleText(int panel)
	{
		// Two-step lookup. Example: with no food, panel 1 maps to entry 4 of both base tables.
		categoryTitle_.Text = CategoryTitleTable[CategoryTitleFeedTable[panel]];
		categorySubtitle_.Text = CategorySubtitleTable[CategoryFeedSubtitleTable[panel]];
	}

	protected override void MyMenuScrollSnappedDelegate(IUIListObject item)
	{
		// Records the position and turns on real scroll checking; snapped switches it back to
		// checkScrollDummy.
		prevScrollPosition_ = menuScroll_.ScrollPosition;
		checkScrollDelegate_ = checkScroll;
	}

	protected override void OnClickClose(IUIObject obj)
	{
		// Closing is ignored while a buy sequence exists. The finish callback is cleared so it
		// fires at most once.
		if (seqBuy_ == null)
		{
			if (onFinishDelegate_ != null)
			{
				onFinishDelegate_();
				onFinishDelegate_ = null;
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public override void scrollToPointMenu()
	{
		// Always targets menu index 2, whatever the number of panels.
		scrollTo(2);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameContext.unloadAssets();
	}

	protected override void init()
	{
		UserData mUserData = GameContext.instance.mUserData;
		ShoppingMenu[] mShoppingMenu = mUserData.mShoppingMenu;
		// One list per remaining panel, so the no-food layout gets two.
		menuLists_ = new List<ShoppingMenu>[panelScrolls_.Length];
		for (int i = 0; i < panelScrolls_.Length; i++)
		{
			menuLists_[i] = new List<ShoppingMenu>();
		}
		ShoppingInfo[] mShoppingInfo = mUserData.mShoppingInfo;
		int subtitleIndex = 0;
		foreach (ShoppingInfo shoppingInfo in mShoppingInfo)
		{
			// Copies server comments into the subtitle table in order, stopping when the table is
			// full.
			CategorySubtitleTable[subtitleIndex] = shoppingInfo.mComment;
			subtitleIndex++;
			if (subtitleIndex >= CategorySubtitleTable.Length)
			{
				break;
			}
		}
		ObjectParam mObjectParam = GameContext.instance.mObjectParam;
		ObjectParam.ObjectInfo info;
		MakePayments makePayments = new MakePayments();
		int num2 = (existFood_ ? 2 : 1);
		foreach (ShoppingMenu shoppingMenu in mShoppingMenu)
		{
			// Skips unknown object types, and menus with mUserLimitNum <= 0 whose mTimeTwrd is at
			// or above 4102412400.
			if (!mObjectParam.TryGetObjectInfo((OBJECT_TYPE)shoppingMenu.mBuy.mObjectType, out info) || (shoppingMenu.mUserLimitNum <= 0 && 4102412400uL <= shoppingMenu.mTimeTwrd))
			{
				continue;
			}
			ShoppingMenu sendInfo = shoppingMenu;
			// convert may rewrite the copied menu and fill omakeMap_; a failed conversion drops
			// the menu.
			if (!makePayments.convert(ref sendInfo, omakeMap_))
			{
				continue;
			}
			// Category 0 goes to panel 0 and category 5 to the last panel. Other categories go to
			// panel 1 only for target-category objects, so without food panel 1 receives both
			// groups.
			switch (shoppingMenu.mCategory)
			{
			case 0:
				menuLists_[0].Add(sendInfo);
				break;
			case 5:
				menuLists_[num2].Add(sendInfo);
				break;
			default:
				if (info.mObjectCategory == targetItemCategory_)
				{
					menuLists_[1].Add(sendInfo);
				}
				break;
			}
		}
		loadSpecial();
		int firstIndex = 0;
		IUIListObject item = menuScroll_.GetItem(firstIndex);
		lastSnapped_ = firstIndex;
		// The first tab's own texture is saved so snapped can restore it when another tab is
		// chosen.
		lastSnappedTexture_ = item.gameObject.GetComponent<Renderer>().material.mainTexture;
		item.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;
		SpriteText spriteText = item.gameObject.GetComponent<UIListItemContainer>().spriteText;
		spriteText.Color = Color.white;
		setTitleText(firstIndex);
		menuScroll_.ScrollToItem(firstIndex, 0.1f);
	}

	protected override void snapped()
	{
		IUIListObject snappedItem = menuScroll_.SnappedItem;
		if (snappedItem == null)
		{
			return;
		}
		// Restores the previously highlighted tab's texture and black text before highlighting the
		// new one.
		if (lastSnapped_ >= 0 && lastSnappedTexture_ != null)
		{
			GameObject lastItem = menuScroll_.GetItem(lastSnapped_).gameObject;
			lastItem.GetComponent<Renderer>().material.mainTexture = lastSnappedTexture_;
			SpriteText spriteText = lastItem.GetComponent<UIListItemContainer>().spriteText;
			spriteText.Color = Color.black;
		}
		lastSnapped_ = snappedItem.Index;
		lastSnappedTexture_ = snappedItem.gameObject.GetComponent<Renderer>().material.mainTexture;
		snappedItem.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;
		SpriteText spriteText2 = snappedItem.gameObject.GetComponent<UIListItemContainer>().spriteText;
		spriteText2.Color = Color.white;
		bringIn(snappedItem.Index);
		setTitleText(lastSnapped_);
		// Warns using the mapped category index and the number of menus on that panel.
		createWarnMessage(CategoryIndexTable[lastSnapped_], menuLists_[lastSnapped_].Count);
		checkScrollDelegate_ = checkScrollDummy;
		// loadFlags_ ensures each panel is filled only once.
		if (0 <= lastSnapped_ && lastSnapped_ < menuItems_.Length && !loadFlags_.get(lastSnapped_))
		{
			loadFlags_.set(lastSnapped_, true);
			StartCoroutine(updateFeedLoad(lastSnapped_));
		}
	}

	void IScene_Gatcha.OnClickGatchaListButton(IGatchaInfo info)
	{
	}

	void IScene_Gatcha.OnClickGatchaAddedButton(IGatchaInfo info)
	{
	}

	void IScene_Gatcha.OnClickGatchaButton(IGatchaInfo info)
	{
	}

	void IScene_Gatcha.endSeqGatcha(IGatchaInfo info, DrawGatchaRepPacket result)
	{
		// Ending a draw or list sequence frees seqBuy_, which lets the close button work again.
		ObjectUtil.destroyGameObject(ref seqBuy_);
	}

	void IScene_Gatcha.endSeqList()
	{
		ObjectUtil.destroyGameObject(ref seqBuy_);
	}

	uint IScene_Gatcha.getNumGatchaTicket(ushort type)
	{
		return 0u;
	}

	/// <summary>
	/// Categories 2 and 5 map to 1; every other value maps to 0.
	/// </summary>
	protected override int getCategoryIndex(byte category)
	{
		switch (category)
		{
		case 2:
		case 5:
			return 1;
		default:
			return 0;
		}
	}

	bool IScene_Gatcha.canMoveToDepot()
	{
		// Always false: this dialog offers no move to the depot.
		return false;
	}

	void IScene_Gatcha.toDepot()
	{
	}

	void IScene_Gatcha.updateNumMedals()
	{
	}

	void IScene_Gatcha.moveToSellHorse()
	{
	}

	void IScene_Gatcha.moveToMedalShop()
	{
	}
}
