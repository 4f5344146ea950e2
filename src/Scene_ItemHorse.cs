/*
 * Runs the horse depot screen with two panels, active horses and retired horses, chosen by
 * snapping a side menu scroll list. When the menu settles on a new entry, the current panel's
 * horse objects are destroyed and a coroutine rebuilds them. It reads the user's stored horses,
 * sorts them and creates one DepotItem per horse, spread over several frames. It then lays them
 * out in rows of three under the active rarity filter tab. Horses can be ticked for bulk sale
 * through sellBulkDialog_, or sold one at a time through a SeqSell instance whose finish callbacks
 * reset buttons and recount horses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scene_ItemHorse : CategoryIconHolder, MenuUserItemInterface, SellItemInterface
{
	/// <summary>
	/// Local position of the warning shown when the selected panel has no horses.
	/// </summary>
	public static readonly Vector3 WarnPos = new Vector3(147.0f, -46.0f, -0.8f);
	
	/// <summary>
	/// Indices into panelScrolls_; they also equal the menu entry index that shows each panel.
	/// </summary>
	const int ActivePanel = 0; 
	const int RetirePanel = 1;

	public GameObject itemHorsePrefab_;
	public UIScrollList menuScroll_;
	public UIScrollList[] panelScrolls_;
	public GameObject[] menuItems_;
	public SESlider menuSlider_;
	public UIButton closeButton_;
	public GameObject filterTabGroup_;
	public UIStateToggleBtn[] filterTabs_;
	public UIButton horseSelectMax_;
	public UIButton horseClearSelect_;
	public Texture2D snappedTexture_;
	public SpriteText[] numSraText_;
	public SellBulkDialog sellBulkDialog_;					// 馬売却ダイアログ
	public UIButton buttonBulkSell_;

	/// <summary>
	/// Index of the highlighted menu entry, or -1 before init(); used to restore that entry's
	/// texture when another entry snaps.
	/// </summary>
	int lastSnapped_;
	/// <summary>
	/// Original texture of the highlighted entry, swapped out for snappedTexture_ while it is
	/// highlighted.
	/// </summary>
	Texture lastSnappedTexture_;
	float prevScrollPosition_;
	/// <summary>
	/// Called every FixedUpdate; points to checkScroll only while the menu is settling after a
	/// snap, and to the empty checkScrollDummy otherwise.
	/// </summary>
	CheckScrollDelegate checkScrollDelegate_;	
	
	public GameObject warnMessagePrefab_;
	public GameObject bgmPrefab_;
	public GameObject seqSellPrefab_;
	
	GameObject horseInfo_;
	
	/// <summary>
	/// Horse shown in horseInfo_; its retired flag decides which popup component is read back in
	/// showInfo.
	/// </summary>
	_NetTask.HorseData target_;
	GameObject dialog_;
	GameObject warnMessage_;
	GameObject bgm_;
	int numActiveHorses_;
	int numRetiredHorses_;
	GameObject seqSell_;
	int currentPanel_;
	int selectedFilterTab_;
	/// <summary>
	/// Horse objects for the loaded panel, kept so filter tab changes can re-lay them out without
	/// reloading; null until the first load finishes.
	/// </summary>
	DepotItem[] horseGameObjects_;

	/// <summary>
	/// Starts a single-item sale unless a sale sequence already exists. Masks, bandages and shadows
	/// with a count of zero or less are ignored.
	/// </summary>
	void SellItemInterface.onClickSellButton(DepotItem item)
	{
		if (item.Caregory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_MASK || 
			item.Caregory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BANDAGE || 
			item.Caregory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_SHADOW)
		{
			if (item.Data.mNum <= 0)
			{
				return;
			}
		}
				
		if (null == seqSell_)
		{
			seqSell_ = Instantiate(seqSellPrefab_) as GameObject;
			seqSell_.transform.parent = transform;
			seqSell_.GetComponent<SeqSell>().set(item, this);
		}
	}

	// 馬売却（1体）
	void SellItemInterface.onClickHorseSellButton(DepotItem item, int prevIsCheck)
	{
		// A ticked horse is unticked and removed, and the bulk dialog resets once it becomes
		// empty. An unticked horse is refused with a warning once 30 are selected; otherwise it is
		// added, and the dialog resets first if this is the first selection.
		if (prevIsCheck == (int)DepotItem.SellCheckResult.CHECKED)
		{
			item.toggleSellCheck();
			sellBulkDialog_.subHorse(item);
			if (sellBulkDialog_.NumItems == 0)
			{
				sellBulkDialog_.reset(false);
			}
		}
		else
		{
			if (sellBulkDialog_.NumItems >= 30)
			{
				// Only one warning dialog at a time; OnClickDialog clears dialog_ when it is
				// closed.
				if (null == dialog_)
				{
					CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;

					// パラメータのセット
					{
						db.setString(CommonDialog.ParamID.ItemNum, 30.ToString());
					}
					// NOTE:基本的に、ウィンドウが表示されている時にスクロールの入力が効かない位置で出す
					dialog_ = db.createDialog(CommonDialog.ID.WarnMaxBulkSelling, new CommonDialog.OnClickButton(OnClickDialog), true, -22.0f);
				}
				return;
			}

			if (sellBulkDialog_.NumItems == 0)
			{
				sellBulkDialog_.reset(true);
			}

			item.toggleSellCheck();
			sellBulkDialog_.addHorse(item);
		}
	}

	void SellItemInterface.onFinishSell(DepotItem item)
	{
		// The sequence object is released before the buttons are reset, so a new sale can start
		// right away.
		ObjectUtil.destroyGameObject(ref seqSell_);
		if (null != item)
		{
			// Items with object data are plain items; otherwise horse data marks a horse, whose
			// sale changes the counts shown.
			if (null != item.Data)
			{
				item.resetButton();
			}
			else if (null != item.HorseData)
			{
				item.resetButtonHorse();
				calcNumHorses();
			}
		}
	}
	
	void SellItemInterface.onFinishSellHorses(DepotItem[] items, int resultCode)
	{
		ObjectUtil.destroyGameObject(ref seqSell_);
		sellBulkDialog_.reset(false);

		if (items != null)
		{
			// The loop stops at the first null, which matches OnClickBulkSell clearing every slot
			// past the selected count.
			foreach(DepotItem item in items)
			{
				if (null == item)
				{
					break;
				}
				item.resetButtonHorse();
			}
			calcNumHorses();
		}
	}

	void MenuUserItemInterface.useItem(_NetTask.ObjectData obj)
	{
		// 使用できないので何もしない
	}

	void MenuUserItemInterface.showInfo(_NetTask.HorseData horse)
	{
		// Acts as a toggle: opens a popup for the horse's retired state, closes it when the same
		// horse is clicked again, and reuses the open popup for a different horse.
		if (horseInfo_ == null)
		{
			GameObject horsePrefab = (horse.mRetired == (byte)1) ? sraParentPopupPrefab_: sraActivePopupPrefab_;
			horseInfo_ = Instantiate(horsePrefab) as GameObject;
			if (horse.mRetired == (byte)1)
			{
				horseInfo_.GetComponent<MainMenuSRARetirePopup>().set(horse, new MainMenuSRAPopupBase.OnCloseDelegate(closeHorseInfo));
			}
			else
			{
				horseInfo_.GetComponent<MainMenuSRAActivePopup>().set(horse, new MainMenuSRAPopupBase.OnCloseDelegate(closeHorseInfo));
			}

			target_ = horse;
		}
		else
		{
			_NetTask.HorseData curData;
			if (target_.mRetired == (byte)1)
			{
				curData = horseInfo_.GetComponent<MainMenuSRARetirePopup>().Data;
			}
			else
			{
				curData = horseInfo_.GetComponent<MainMenuSRAActivePopup>().Data;
			}
			
			if (horse == curData)
			{
				closeHorseInfo();
			}
			else
			{
				if (horse.mRetired == (byte)1)
				{
					horseInfo_.GetComponent<MainMenuSRARetirePopup>().set(horse, new MainMenuSRAPopupBase.OnCloseDelegate(closeHorseInfo));
				}
				else
				{
					horseInfo_.GetComponent<MainMenuSRAActivePopup>().set(horse, new MainMenuSRAPopupBase.OnCloseDelegate(closeHorseInfo));
				}
				target_ = horse;
			}
		}
	}

	void MenuUserItemInterface.showInfo(_NetTask.ObjectData obj)
	{
		// 使用できないので何もしない
	}

	Texture2D MenuUserItemInterface.getCategoryIcon(ObjectParam.OBJECT_CATEGORY category)
	{
		return getCategoryIcon(category);
	}

	uint MenuUserItemInterface.getHarnessUseNum(ushort objectType)
	{
		return 0;
	}

	private void bringIn(int index)
	{
		// Hides every panel and then shows only the one at index, so exactly one panel list is
		// visible afterwards.
		foreach (UIScrollList scroll in panelScrolls_)
		{
			if (scroll.gameObject.activeInHierarchy)
			{
				scroll.gameObject.SetActive(false);
			}
		}
		
		currentPanel_ = index;
		if (!panelScrolls_[currentPanel_].gameObject.activeInHierarchy)
		{
			panelScrolls_[currentPanel_].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Recounts stored horses into active and retired totals and writes the total against the
	/// maximum into every count label. Slots with unique ID 0, or whose horse ID is not found in
	/// the horse data table, are skipped, as in updateLoadHorse.
	/// </summary>
	private void calcNumHorses()
	{
		numActiveHorses_ = 0;
		numRetiredHorses_ = 0;
		
		_NetTask.UserData userData = GameContext.instance.mUserData;
		ItemHorseDataParam data = GameContext.instance.mItemHorseDataParam;
		foreach (_NetTask.ItemHorseData item in userData.mItemHorse)
		{
			if (item.mUniqueID == 0)
			{
				continue;
			}
			
			_NetTask.HorseData horse;
			if (!data.TryGetItemHorseData(item.mItemHorseID, out horse))
			{
				continue;
			}
			
			if (horse.mRetired == 1)
			{
				numRetiredHorses_++;
			}
			else
			{
				numActiveHorses_++;
			}
		}
		
		int max = GameContext.instance.getMaxItemHorses();
		TextTable table = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
		string maskStr = table.get("NumSRA");
		// The NumSRA text is a format string taking the total count and the maximum.
		string mess = string.Format(maskStr, (numRetiredHorses_ + numActiveHorses_), max);
		foreach (SpriteText sra in numSraText_)
		{
			sra.Text = mess;
		}
	}

	void Start()
	{
		MainMenuCamera.Visible3D(false);
		MainMenuCamera.LockCamera(true);
		Scene_CommonMenu.SetVisible(false);
		
		// Every menu entry's button scrolls the menu to that entry; the panel then changes through
		// the snap handling, not in this click.
		foreach (GameObject itemObj in menuItems_)
		{
			itemObj.GetComponentInChildren<UIButton>().SetValueChangedDelegate(new EZValueChangedDelegate(OnClickMenu));
		}
	
		// タブを表示
		lastSnapped_ = -1;
		lastSnappedTexture_ = null;
		foreach (GameObject itemObj in menuItems_)
		{
			menuScroll_.AddItem(itemObj);
		}
		// The slider gets one tick per menu entry.
		menuSlider_.setTick(menuItems_.Length);

		// Counts must be known before init(), because createWarnMessage and the first load use
		// them.
		calcNumHorses();
		
		// NOTE:カテゴリアイコンメニューを生成する前に、この処理を呼ばないとスクロールの位置がずれる
		filterTabGroup_.SetActive(false);

		initFilterPanelTabs();

		init();
		menuScroll_.AddItemSnappedDelegate(new UIScrollList.ItemSnappedDelegate(MyMenuScrollSnappedDelegate));
		buttonBulkSell_.SetValueChangedDelegate(new EZValueChangedDelegate(OnClickBulkSell));
		closeButton_.SetValueChangedDelegate(new EZValueChangedDelegate(OnClickClose));
		
		{
			AudioDB db = GameContext.instance.mAudioDB;

			AudioSource source;
			source = db.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
			buttonBulkSell_.soundOnClick = source;

			source = db.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
			closeButton_.soundOnClick = source;
		}

		bgm_ = Instantiate(bgmPrefab_) as GameObject;
		bgm_.transform.parent = transform;
		bgm_.GetComponent<AudioFadeEffect>().play();

		filterTabGroup_.SetActive(true);
		// Loads the active panel first, matching the menu entry 0 that init() highlights.
		StartCoroutine(updateLoadHorse(0, numActiveHorses_, 0));
	}

	private void initFilterPanelTabs()
	{
		AudioSource source = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
		// Each tab stores its own index in Data, which onClickFilterPanelTab reads back as the
		// selected tab.
		for (int i = 0; i < filterTabs_.Length; i++)
		{
			filterTabs_[i].Data = i;
			filterTabs_[i].Start();
			filterTabs_[i].SetValueChangedDelegate(new EZValueChangedDelegate(onClickFilterPanelTab));
			filterTabs_[i].soundToPlay = source;
		}

		horseSelectMax_.SetValueChangedDelegate(new EZValueChangedDelegate(onClickHorseSelectMax));
		horseSelectMax_.soundOnClick = source;
		horseClearSelect_.SetValueChangedDelegate(new EZValueChangedDelegate(onClickHorseClearSelect));
		horseClearSelect_.soundOnClick = source;
		// Tab 0 shows all horses without a rarity filter.
		setFilterTab(0);
	}

	private void setFilterTab(int select)
	{
		// Only the selected tab is set ON; all others are set OFF.
		selectedFilterTab_ = select;
		for (int i = 0; i < filterTabs_.Length; i++)
		{
			filterTabs_[i].SetState(i == select ? (int)UIStateToggleBtn.SELECT_TYPE.ON : (int)UIStateToggleBtn.SELECT_TYPE.OFF);
		}
	}

	private void onClickFilterPanelTab(IUIObject obj)
	{
		UIStateToggleBtn tab = obj as UIStateToggleBtn;
		int nextTab = (int)tab.Data;
		// Clicking the tab that is already selected does nothing, so the lists are not rebuilt for
		// no reason.
		if (nextTab == selectedFilterTab_)
		{
			return;
		}

		setFilterTab(nextTab);
		if (horseGameObjects_ == null)
		{
			return;
		}
		
		// Every horse object is moved back under this screen before the list rows are cleared, so
		// the horses can be placed in new rows by filterHorses.
		foreach (DepotItem horse in horseGameObjects_)
		{
			horse.transform.parent = transform;	// 親子付け外しだけか
		}
		
		// Selections are cleared so the bulk dialog holds no horse that the new filter might hide.
		onClickHorseClearSelect(null);
		if (currentPanel_ == RetirePanel)
		{
			panelScrolls_[RetirePanel].ClearList(true);
			filterHorses(horseGameObjects_, panelScrolls_[RetirePanel]);
		}
		else if (currentPanel_ == ActivePanel)
		{
			panelScrolls_[ActivePanel].ClearList(true);
			filterHorses(horseGameObjects_, panelScrolls_[ActivePanel]);
		}
	}

	// 馬の個数分繰り返しフィルタする
	private void filterHorses(DepotItem[] horseGameObjects, UIScrollList scroll)
	{
		CustomSlider sliderScript = scroll.GetComponent<CustomSlider>();
		// Lays horses out three per row in their array order. With no filter, 7 horses give two
		// full rows from indices 0 to 5 and a last row holding only index 6.
		int numHorses = horseGameObjects.Length;

		if (selectedFilterTab_ == 0)
		{
			// 無しのときは全部チェック
			int loop = numHorses / 3;
			for (uint i = 0; i < loop; i++)
			{
				uint n = i * 3;
				GameObject row = Scene_Item.createRow(horseGameObjects[n].gameObject, horseGameObjects[n + 1].gameObject, horseGameObjects[n + 2].gameObject);
				scroll.AddItem(row);
			}
			
			GameObject go0 = null;
			GameObject go1 = null;
			int tmp = loop * 3;
			int edge = numHorses - tmp;
			if (edge > 0)
			{
				go0 = horseGameObjects[tmp].gameObject;
				if (edge >= 2)
				{
					go1 = horseGameObjects[tmp + 1].gameObject;
				}
				GameObject row = Scene_Item.createRow(go0, go1, null);
				scroll.AddItem(row);
			}
		}
		else
		{
			// 整数を7から引くことで希少度 (星の数)
			int filter = 7 - selectedFilterTab_;

			GameObject[] row = new GameObject[3];
			int col = 0;

			for (uint i = 0; i < numHorses; i++)
			{
				DepotItem item = horseGameObjects[i];
				// Horses with another rarity are detached and deactivated, so they stay out of
				// every row until another tab lays them out again.
				if (filter != item.HorseData.mItemRarity)
				{
					horseGameObjects[i].transform.parent = transform;	// 親子付け外しだけで良いのか
					horseGameObjects[i].gameObject.SetActive(false);
					continue;
				}

				// Matching horses fill row slots in order; a row is added each time three have
				// been collected.
				row[col] = horseGameObjects[i].gameObject;
				col++;
				if (col < 3)
				{
					continue;
				}

				GameObject g = Scene_Item.createRow(row[0], row[1], row[2]);
				scroll.AddItem(g);
				row[0] = null;
				row[1] = null;
				row[2] = null;
				col = 0;
			}

			// A partly filled last row is still added, with its empty slots left null.
			if (col > 0)
			{
				GameObject g = Scene_Item.createRow(row[0], row[1], row[2]);
				scroll.AddItem(g);
			}
		}

		// Slider size is recalculated after rows are added, so it matches the new list length.
		sliderScript.setSliderSize();
		GameContext.GC();
	}

	private DepotItem createHorseObject(Scene_Item.TmpHorseData d)
	{
		GameObject obj = Instantiate(itemHorsePrefab_) as GameObject;
		obj.transform.parent = transform;
		DepotItem horseIconScript = obj.GetComponent<DepotItem>();
		horseIconScript.set(d.horse_, d.uniqueID_, this);	// 売却・装備
		obj.SetActive(false);
		return horseIconScript;
	}
	
	private void clearHorseGameObjects()
	{
		if (horseGameObjects_ == null)
		{
			return;
		}
		
		foreach (DepotItem horse in horseGameObjects_)
		{
			Destroy(horse.gameObject);
		}
		horseGameObjects_ = null;
	}

	/// <summary>
	/// numHorses only sizes the buffer. It must be at least the number of stored horses with this
	/// retire flag, or tmp[numFound] overflows.
	/// </summary>
	IEnumerator updateLoadHorse(int panel, int numHorses, byte retireFlag)
	{
		// NOTE:画面キャプチャで止まるようなので、IE後に処理する
		// 上手くそこで止められない
		yield return new WaitForSeconds(0.2f);

		_NetTask.UserData userData = GameContext.instance.mUserData;
		_NetTask.ItemHorseData[] itemHorse = userData.mItemHorse;

		// まずは必要数分馬のデータを最低限。
		ItemHorseDataParam horseDataParam = GameContext.instance.mItemHorseDataParam;

		// Entries of tmp are copied from each matching horse in the order of the user's horse
		// array.
		Scene_Item.TmpHorseData[] tmp = new Scene_Item.TmpHorseData[numHorses];
		int numFound = 0;
		foreach (_NetTask.ItemHorseData item in itemHorse)
		{
			if (item.mUniqueID == 0)
			{
				continue;
			}
			
			_NetTask.HorseData horse;
			if (!horseDataParam.TryGetItemHorseData(item.mItemHorseID, out horse))
			{
				continue;
			}
			
			// retireFlag 0 collects active horses and 1 collects retired ones.
			if (horse.mRetired == retireFlag)
			{
				tmp[numFound].horse_    = horse;
				tmp[numFound].uniqueID_ = item.mUniqueID;
				++numFound;
			}
		}
		// Only the first numFound entries are sorted. The rest of tmp stays default.
		Sort.introsort<Scene_Item.TmpHorseData>(tmp, numFound, Scene_Item.CompHorseRarityReverse);
	
		// Yields one frame between sorting and creating objects.
		yield return (object)0;
		
		//======
		// 初回ロード時はやや重いのでカットする。
		DepotItem[] horseGameObjects = new DepotItem[numFound];
		int count = 0;
		for (int i = 0; i < numFound; i++)
		{
			horseGameObjects[i] = createHorseObject(tmp[i]);
			// Yields a frame after each 11 objects, spreading creation of large collections over
			// several frames.
			if (++count > 10)
			{
				count = 0;
				yield return (object)0;		
			}
		}
		
		// Layout uses the panel passed in, not currentPanel_, so the panel requested when the load
		// started is the one filled.
		filterHorses(horseGameObjects, panelScrolls_[panel]);

		// カテゴリ切り替えで使うデータを残しておきます
		horseGameObjects_ = horseGameObjects;
	}
	
	/// <summary>
	/// Shows panel 0, highlights menu entry 0 and scrolls to it at once, and shows the empty
	/// warning if needed. The scroll check stays idle until the menu reports a snap.
	/// </summary>
	private void init()
	{
		int index = 0;
		bringIn(index);
		
		checkScrollDelegate_ = new CheckScrollDelegate(checkScrollDummy);
		IUIListObject targetItem = menuScroll_.GetItem(index);
		lastSnapped_ = index;
		lastSnappedTexture_ = targetItem.gameObject.renderer.material.mainTexture;
		targetItem.gameObject.renderer.material.mainTexture = snappedTexture_;
		SpriteText text = targetItem.gameObject.GetComponent<UIListItemContainer>().spriteText;
		text.Color = Color.white;
		
		menuScroll_.ScrollToItem(index, 0.0f);

		createWarnMessage(index);
	}

	private void FixedUpdate()
	{
		checkScrollDelegate_();
	}

	/// <summary>
	/// Stops any running horse load so it cannot keep creating objects after the screen is
	/// destroyed.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		ObjectUtil.destroyGameObject(ref dialog_);
		StopAllCoroutines();
	}

	/// <summary>
	/// A snap can be reported while the list still moves; this records the position and turns on
	/// the settling check.
	/// </summary>
	private void MyMenuScrollSnappedDelegate(IUIListObject item)
	{
		prevScrollPosition_ = menuScroll_.ScrollPosition;
		checkScrollDelegate_ = new CheckScrollDelegate(checkScroll);
	}

	private void checkScrollDummy()
	{
	}
	
	private void checkScroll()
	{
		// The menu counts as settled once it moves less than 0.0005 between two fixed steps;
		// snapped then runs once and switches the check off.
		float diff = Mathf.Abs(menuScroll_.ScrollPosition - prevScrollPosition_);
		prevScrollPosition_ = menuScroll_.ScrollPosition;
		if (diff < 0.0005f)
		{
			snapped();
		}
	}

	private void snapped()
	{
		// 次のアイテムの取得
		IUIListObject snappedItem = menuScroll_.SnappedItem;
		// Without a snapped item the settling check stays on and runs again next step.
		if (snappedItem == null)
		{
			return;
		}
		
		// 前回のアイテムを処理
		if (lastSnapped_ >= 0 && lastSnappedTexture_ != null)
		{
			GameObject lastItem = menuScroll_.GetItem(lastSnapped_).gameObject;
			lastItem.renderer.material.mainTexture = lastSnappedTexture_;			
			SpriteText ltext = lastItem.GetComponent<UIListItemContainer>().spriteText;
			ltext.Color = Color.black;
		}

		int prevIndex = lastSnapped_;

		// 現在いるアイテムを保存	
		lastSnapped_ = snappedItem.Index;
		lastSnappedTexture_ = snappedItem.gameObject.renderer.material.mainTexture;
		snappedItem.gameObject.renderer.material.mainTexture = snappedTexture_;		
		SpriteText text = snappedItem.gameObject.GetComponent<UIListItemContainer>().spriteText;
		text.Color = Color.white;
		
		// パネルの表示更新
		if (prevIndex != snappedItem.Index)
		{
			bringIn(snappedItem.Index);
		}
		checkScrollDelegate_ = new CheckScrollDelegate(checkScrollDummy);
		createWarnMessage(lastSnapped_);

		// Only a changed menu index inside the panel range reloads: running loads are stopped,
		// selections dropped, both lists and all horse objects destroyed, and the new panel is
		// loaded with its own count and retired flag.
		if (0 <= lastSnapped_ && lastSnapped_ < panelScrolls_.Length && prevIndex != snappedItem.Index)
		{
			StopAllCoroutines();
			sellBulkDialog_.reset(false);
			
			panelScrolls_[ActivePanel].ClearList(true);
			panelScrolls_[RetirePanel].ClearList(true);
			clearHorseGameObjects();
			
			if (lastSnapped_ == ActivePanel)
			{
				filterTabGroup_.SetActive(true);
				StartCoroutine(updateLoadHorse(ActivePanel, numActiveHorses_, 0));
			}
			else if (lastSnapped_ == RetirePanel)
			{
				filterTabGroup_.SetActive(true);
				StartCoroutine(updateLoadHorse(RetirePanel, numRetiredHorses_, 1));
			}
			
			// アイテムスクロールの生成を待ってから生成するようにした
			GameContext.GC();
		}
	}

	private void close()
	{
		if (null != bgm_)
		{
			// stopOverScene hands fading off to the BGM object, so the reference is dropped rather
			// than destroyed here.
			bgm_.GetComponent<AudioFadeEffect>().stopOverScene();
			bgm_ = null;
		}

		closeHorseInfo();
		// Camera and common menu are restored after Destroy is requested, because Destroy takes
		// effect at the end of the frame.
		Destroy(gameObject);	
		MainMenuCamera.Visible3D(true);
		MainMenuCamera.LockCamera(false);
		Scene_CommonMenu.SetVisible(true);
	}

	private void OnClickClose(IUIObject obj)
	{
		close();
	}	
	
	private void OnClickMenu(IUIObject obj)
	{
		menuScroll_.ScrollToItem(obj.transform.parent.GetComponent<UIListItemContainer>(), 0.3f);
	}

	public void closeHorseInfo()
	{
		ObjectUtil.destroyGameObject(ref horseInfo_);
		target_ = null;
	}

	private void createWarnMessage(int index)
	{
		// Shows a warning only when the panel for index has no horses; a panel with horses hides
		// any existing warning.
		bool isExist = false;
		switch (index)
		{
		case 0:
			if (numActiveHorses_ > 0)
			{
				isExist = true;
			}
			break;
		case 1:
			if (numRetiredHorses_ > 0)
			{
				isExist = true;
			}
			break;
		default:
			break;
		}

		if (isExist)
		{
			if (warnMessage_ != null)
			{
				warnMessage_.SetActive(false);
			}
			return;
		}

		// １件もなかったら表示
		CommonWarning.KeyID key = CommonWarning.KeyID.DepoFacility;
		bool hasShopButton = false;
		bool hasGachaButton = false;
		int partNumber = 0;
		switch (index)
		{
		case 0:
			hasShopButton = false;
			hasGachaButton = false;
			partNumber = 0;
			key = CommonWarning.KeyID.DepoActive;
			break;
		case 1:
			hasShopButton = false;
			hasGachaButton = false;
			partNumber = 0;
			key = CommonWarning.KeyID.DepoRetire;
			break;
		// Indices other than 0 and 1 never show a warning.
		default:
			if (warnMessage_ != null)
			{
				warnMessage_.SetActive(false);
			}
			return;
		}

		// One warning object is created on first need and then shown or hidden on later calls.
		if (null == warnMessage_)
		{
			warnMessage_ = Instantiate(warnMessagePrefab_) as GameObject;
			warnMessage_.transform.parent = transform;
			warnMessage_.transform.localPosition = WarnPos;
		}
		else
		{
			warnMessage_.SetActive(true);
		}

		// Both panels set no shop or gacha flag, so the warning gets ButtonType.None.
		CommonWarning.ButtonType buttonType = CommonWarning.ButtonType.None;
		if (hasShopButton)
		{
			buttonType = CommonWarning.ButtonType.Shop;
		}
		else if (hasGachaButton)
		{
			buttonType = CommonWarning.ButtonType.Gatcha;
		}

		warnMessage_.GetComponent<CommonWarning>().set(key, new CommonWarning.OnClickButton(onClickWarnButton), buttonType, partNumber, hasShopButton);
	}

	private void onClickWarnButton(bool shop)
	{
	}

	private void OnClickBulkSell(IUIObject obj)
	{
		// 一括売却
		if (null == seqSell_ && sellBulkDialog_.NumItems > 0)
		{
			int numItems = sellBulkDialog_.NumItems;
			DepotItem[] items = sellBulkDialog_.SellItems;
			// Slots past the selected count are nulled, because onFinishSellHorses stops at the
			// first null.
			for (int i = numItems; i < items.Length; i++)
			{
				items[i] = null;
			}

			seqSell_ = Instantiate(seqSellPrefab_) as GameObject;
			seqSell_.transform.parent = transform;
			seqSell_.GetComponent<SeqSell>().set(items, this);							
		}
	}

	private void OnClickDialog(GameObject dialog, int buttonNo)
	{
		// Any non-negative button closes the warning dialog.
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
		}
	}

	private void onClickHorseSelectMax(IUIObject obj)
	{
		if (horseGameObjects_ == null)
		{
			return;
		}

		// The earlier count decides whether the dialog's appear animation is needed.
		int prevNum = sellBulkDialog_.NumItems;
		// All selections are removed first, so the horses are then chosen again from the start of
		// the loaded array.
		foreach (DepotItem horse in horseGameObjects_)
		{
			horse.setSellCheck(false);
			sellBulkDialog_.subHorse(horse);
		}
		if (selectedFilterTab_ == 0)
		{
			foreach (DepotItem horse in horseGameObjects_)
			{
				// Horses that cannot be sold are skipped, and selection stops once the dialog
				// reports it is full.
				if (!horse.canSell())
				{
					continue;
				}
				horse.setSellCheck(true);
				sellBulkDialog_.addHorse(horse);
				if (sellBulkDialog_.isMax())
				{
					break;
				}
			}
		}
		else
		{
			int filter = 7 - selectedFilterTab_;
			foreach (DepotItem horse in horseGameObjects_)
			{
				if (horse.HorseData.mItemRarity != filter)
				{
					continue;
				}
				if (!horse.canSell())
				{
					continue;
				}
				horse.setSellCheck(true);
				sellBulkDialog_.addHorse(horse);
				if (sellBulkDialog_.isMax())
				{
					break;
				}
			}
		}

		// Hides the dialog when nothing could be selected, and plays its appear animation only
		// when it was empty before.
		if (sellBulkDialog_.NumItems <= 0)
		{
			sellBulkDialog_.startAnim(false);
		}
		else if (prevNum <= 0)
		{
			sellBulkDialog_.startAnim(true);
		}
	}

	private void onClickHorseClearSelect(IUIObject obj)
	{
		if (horseGameObjects_ == null)
		{
			return;
		}

		// Unticks every loaded horse, including any hidden by the current filter, then resets the
		// dialog.
		foreach (DepotItem horse in horseGameObjects_)
		{
			horse.setSellCheck(false);
			sellBulkDialog_.subHorse(horse);
		}

		sellBulkDialog_.reset(false);
	}
}
