/*
 * A medal shop dialog built on Scene_Shop. Start returns early when there is no user data.
 * Otherwise it resets the snap state, shows the medal count and restarts billing, then calls
 * postStart either at once or after a shop update task. postStart wires the buttons, fills the
 * category scroll, calls init and brings in panel 0. init filters the user's shopping menus into
 * list 0 and highlights the first category. snapped moves that highlight and builds a category's
 * items lazily through the updateMedalLoad coroutine. While seqBuy_ is set, closing is blocked;
 * the IScene_Gatcha end-sequence callbacks destroy it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using _NetTask;

public class FarmMedalShopDialog : Scene_Shop, IScene_Gatcha
{
	/// <summary>
	/// Set through setOnFinishDelegate; OnClickClose invokes it at most once and then clears it.
	/// </summary>
	protected ObjectUtil.OnFinishDelegate onFinishDelegate_ = null;

	/// <summary>
	/// Each medal table holds a single entry, 5, so panel 0 is the only index they accept; it maps
	/// panel 0 to entry 5 of the base title tables.
	/// </summary>
	protected static int[] CategoryTitleMedalTable = new int[] {

		5
		
	};
	
	
	protected static int[] CategorySubtitleMedalTable = new int[] {
		
		5
		
	};

	/// <summary>
	/// snapped passes this entry to createWarnMessage as the category index of the snapped panel.
	/// </summary>
	protected static int[] CategoryIndexTable = new int[] {
		
		5
		
	};

	public void setOnFinishDelegate(ObjectUtil.OnFinishDelegate onFinishDelegate)
	{
		onFinishDelegate_ = onFinishDelegate;
	}

	/// <summary>
	/// Calls made through IScene_Gatcha reach this empty body, not the public updateNumMedals
	/// further down.
	/// </summary>
	void IScene_Gatcha.updateGathaPoint()
	{
		
	}
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		// The entry log is written before the user-data check, so it is recorded even when the
		// dialog does no setup.
		LogObject.addEnterLog(LogObject.LogPrefKey.LogShopFeed);
		// Without user data postStart never runs, so no buttons are wired and the dialog cannot be
		// closed through closeButton_.
		if (GameContext.instance.mUserData == null)
		{
			return;
		}

		seqBuy_ = null;
		lastSnapped_ = -1;
		lastSnappedTexture_ = null;
		// The dummy check stays in place until the menu scroll snaps, when
		// MyMenuScrollSnappedDelegate swaps in checkScroll.
		checkScrollDelegate_ = new CategoryIconHolder.CheckScrollDelegate(checkScrollDummy);

		updateNumMedals();

		InAppBilling.getInstance().restart();

		// With no update task the setup finishes at once; otherwise finishing the setup is left to
		// the updateTask coroutine.
		_NetTask.TaskBase task = createShopUpdateTask();
		if (task == null)
		{
			postStart();
		}
		else
		{
			StartCoroutine(updateTask(task));
		}
	}

	protected override void postStart()
	{
		closeButton_.SetValueChangedDelegate(OnClickClose);
		buttonMoveToItemHorse_.SetValueChangedDelegate(onClickMoveToItemHorse);
		buttonMileageDetail_.SetValueChangedDelegate(onClickMileageDetail);
		menuScroll_.AddItemSnappedDelegate(MyMenuScrollSnappedDelegate);

		AudioDB audioDB = GameContext.instance.mAudioDB;
		closeButton_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		GameContext gameContext = GameContext.instance;
		// Every menu item is activated and added to menuScroll_ here, before init, because init
		// reads item 0 back from menuScroll_.
		foreach (GameObject menuItem in menuItems_)
		{
			menuItem.SetActive(true);
			menuItem.GetComponentInChildren<UIButton>().SetValueChangedDelegate(OnClickMenu);
			menuScroll_.AddItem(menuItem);
		}
		
		// The slider gets one tick per category item.
		menuSlider_.setTick(menuItems_.Length);
		init();
		bringIn(0);
	}

	/// <summary>
	/// Builds the shop items of one category. For each ShoppingMenu it creates an item with no
	/// bonus object and registers it in the ticket list, then yields one frame. After that it wraps
	/// the item in an ItemColumn, appends it to the panel's scroll and resizes the slider. Because
	/// of the yield, a long list is spread over several frames.
	/// </summary>
	private IEnumerator updateMedalLoad(int category)
	{
		List<ShoppingMenu> menuList = menuLists_[category];
		UIScrollList scroll = panelScrolls_[category];
		CustomSlider slider = scroll.GetComponent<CustomSlider>();
		
		List<ShoppingMenu>.Enumerator enumerator = menuList.GetEnumerator();

		while (enumerator.MoveNext())
		{
			{
				ObjectData omake = null;
				
				GameObject go0 = createItem(enumerator.Current, omake);
				
				addItemToTicketList(go0, enumerator.Current);
				yield return 0;
				
				GameObject item = (GameObject)GameObject.Instantiate(itemColumnPrefab_);
				item.GetComponent<ItemColumn>().set(go0);
				scroll.AddItem(item);
				
				slider.setSliderSize();
			}
		}
	}

	protected override void setTitleText(int panel)
	{
		// The panel index goes through the medal tables first, so panel 0 shows base title 5 and
		// base subtitle 5.
		categoryTitle_.Text = CategoryTitleTable[CategoryTitleMedalTable[panel]];
		categorySubtitle_.Text = CategorySubtitleTable[CategorySubtitleMedalTable[panel]];
	}

	protected override void MyMenuScrollSnappedDelegate(IUIListObject item)
	{
		// Records where the scroll stopped and turns on the real scroll check; snapped switches it
		// back to the dummy.
		prevScrollPosition_ = menuScroll_.ScrollPosition;
		checkScrollDelegate_ = new CategoryIconHolder.CheckScrollDelegate(checkScroll);
	}

	protected override void OnClickClose(IUIObject obj)
	{
		// Closing is ignored while a purchase sequence is open; the IScene_Gatcha end callbacks
		// destroy seqBuy_ and so allow it again.
		if (seqBuy_ == null)
		{
			if (onFinishDelegate_ != null)
			{
				onFinishDelegate_();
				// Cleared after the call, so a second close request cannot fire the callback
				// twice.
				onFinishDelegate_ = null;
			}
			
			Destroy(this.gameObject);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		GameContext.unloadAssets();
	}

	protected override void init()
	{
		GameContext gameContext = GameContext.instance;
		UserData userData = gameContext.mUserData;
		ShoppingMenu[] shoppingMenu = userData.mShoppingMenu;
		//既存カテゴリ数だけ毎に、リスト作成
		menuLists_ = new List<ShoppingMenu>[panelScrolls_.Length];
		for (int i = 0; i < panelScrolls_.Length; i++)
		{
			menuLists_[i] = new List<ShoppingMenu>();
		}

		//カテゴリー名
		ShoppingInfo[] shoppingInfo = userData.mShoppingInfo;
		// Copies each ShoppingInfo comment into CategorySubtitleTable from index 0 and stops once
		// the table is full. Since setTitleText reads entry 5, the sixth ShoppingInfo's comment
		// becomes the shown subtitle.
		int index = 0;
		foreach (ShoppingInfo ss in shoppingInfo)
		{
			CategorySubtitleTable[index++] = ss.mComment;
			if (index >= CategorySubtitleTable.Length)
			{
				break;
			}
		}

		ObjectParam objectParam = gameContext.mObjectParam;
		
		ObjectParam.ObjectInfo info;
		MakePayments makePayment = new MakePayments();
		
		int category = existFood_ ? 2 : 1;
		
		foreach (ShoppingMenu item in shoppingMenu)
		{
			// Menus whose object type has no ObjectParam entry are skipped.
			if (!objectParam.TryGetObjectInfo((OBJECT_TYPE)item.mBuy.mObjectType, out info))
			{
				continue;
			}
			
			// A menu is dropped only when both conditions hold: its user limit is zero or less,
			// and mTimeTwrd is at or past 4102412400.
			if (item.mUserLimitNum <= 0 && item.mTimeTwrd >= 4102412400)
			{
				continue;
			}
			
			// A foreach iteration variable cannot be passed by ref, so the menu is copied to a
			// local before being handed to convert.
			ShoppingMenu ss;
			ss = item;
			
			// Entries that convert rejects are dropped; the converted copy is what goes into the
			// list.
			if (!makePayment.convert(ref ss, omakeMap_))
			{
				continue;
			}
			
			// Every accepted menu lands in list 0, whatever its category.
			menuLists_[0].Add(ss);
		}

		int selectedIndex = 0;

		
		// Highlights category 0. Its original texture is saved so snapped can restore it, then it
		// gets snappedTexture_ and white text.
		IUIListObject listObject = menuScroll_.GetItem(selectedIndex);
		lastSnapped_ = selectedIndex;
		lastSnappedTexture_ = listObject.gameObject.GetComponent<Renderer>().material.mainTexture;

		listObject.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;

		SpriteText spriteText = listObject.gameObject.GetComponent<UIListItemContainer>().spriteText;
		spriteText.Color = Color.white;

		setTitleText(selectedIndex);

		//先頭をピックアップ
		menuScroll_.ScrollToItem(selectedIndex, 0.1f);
	}

	protected override void snapped()
	{
		IUIListObject listObject = menuScroll_.SnappedItem;
		if (null == listObject)
		{
			return;
		}
		// The previous highlight is undone only when one was recorded; Start sets lastSnapped_ to
		// -1, which skips this step.
		if (lastSnapped_ >= 0 && lastSnappedTexture_ != null)
		{
			GameObject prevSnapped = menuScroll_.GetItem(lastSnapped_).gameObject;
			prevSnapped.GetComponent<Renderer>().material.mainTexture = lastSnappedTexture_;
			
			SpriteText spriteText = prevSnapped.GetComponent<UIListItemContainer>().spriteText;
			spriteText.Color = Color.black;
		}
					
		// The new item's own texture is saved before it is overwritten, so the next snap can put
		// it back.
		lastSnapped_ = listObject.Index;
		lastSnappedTexture_ = listObject.gameObject.GetComponent<Renderer>().material.mainTexture;

		listObject.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;

		SpriteText ss = listObject.gameObject.GetComponent<UIListItemContainer>().spriteText;
		ss.Color = Color.white;

		bringIn(listObject.Index);
		setTitleText(lastSnapped_);

		createWarnMessage(CategoryIndexTable[lastSnapped_], menuLists_[lastSnapped_].Count);
		checkScrollDelegate_ = new CategoryIconHolder.CheckScrollDelegate(checkScrollDummy);
		
		GameContext gameContext = GameContext.instance;
		_NetTask.UserData us = gameContext.mUserData;
		_NetTask.ShoppingMenu[] shoppingMenu = us.mShoppingMenu;

		// loadFlags_ ensures each category's items are built at most once, however often the user
		// snaps back to it.
		if (0 <= lastSnapped_ && lastSnapped_ < menuItems_.Length)
		{
			if (!loadFlags_.get(lastSnapped_))
			{
				loadFlags_.set(lastSnapped_, true);
				StartCoroutine(updateMedalLoad(lastSnapped_));
			}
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

	void IScene_Gatcha.endSeqGatcha(IGatchaInfo info, _NetTask.DrawGatchaRepPacket result)
	{
		// Ending either gatcha sequence destroys seqBuy_, which lets OnClickClose work again.
		ObjectUtil.destroyGameObject(ref seqBuy_);
	}

	void IScene_Gatcha.endSeqList()
	{
		ObjectUtil.destroyGameObject(ref seqBuy_);
	}

	uint IScene_Gatcha.getNumGatchaTicket(ushort type)
	{
		uint TicketNum = 0;
		return TicketNum;
	}

	/// <summary>
	/// Every category byte maps to panel 0.
	/// </summary>
	protected override int getCategoryIndex(byte category)
	{
		return 0;
	}

	bool IScene_Gatcha.canMoveToDepot()
	{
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

	void onClickMoveToItemHorse(IUIObject obj)
	{
		GameContext gameContext = GameContext.instance;
		// Param0 is set to 1 before the dialog closes and the Item scene is loaded additively.
		gameContext.sendMessage(GameContext.MessageID.Param0, 1);

		close();

		GameContext.loadSceneAdditive(GameContext.Scene.Item);

	}

	void onClickMileageDetail(IUIObject obj)
	{
		WebView.openWebView(GameContext.createMileageDetailURL(), false, true, null, null);
	}
	
	public void updateNumMedals()
	{
		// Returns quietly when the medal label is not assigned.
		if (null == numMedals_)
		{
			return;
		}

		GameContext gameContext = GameContext.instance;

		uint num = gameContext.getNumMedals();
		// The count is shown followed by the counter suffix.
		numMedals_.Text = num.ToString() + "枚";
	}
}
