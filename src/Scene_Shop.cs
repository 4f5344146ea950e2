/*
 * Runs the shop screen. Start hides the main menu, takes over or creates the BGM, and counts owned
 * training facilities, deed land and tickets. If shop data is older than 15 minutes, it fetches
 * fresh shop data and kakuhen info first, with input locked, and only then calls postStart.
 * postStart builds the category menu, and createCategoryList filters the user's shopping menus
 * into one list per panel. The special panel is filled by loadSpecial, and the other panels are
 * filled by updateLoad the first time their menu entry snaps. Purchases go through OnClickBuy or
 * OnClickBuySet, and endSeqShopping refreshes ticket counts and sold-out states afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using System.Linq;
using _NetTask;

/// <summary>
/// Shop scene component. Unity calls Awake, then Start, and the flow then goes through postStart
/// and initialize. getNumTickets overrides a CategoryIconHolder member, so the base class can read
/// ticket counts from shopTickets_.
/// </summary>
public class Scene_Shop : CategoryIconHolder
{
    // Methods
    protected void bringIn(int index)
    {
        foreach (GameObject panel in this.panels_)
        {
            if (panel.activeInHierarchy)
            {
                panel.SetActive(false);
            }
        }
        this.currentPanel_ = index;
        if (!this.panels_[this.currentPanel_].activeInHierarchy)
        {
            this.panels_[this.currentPanel_].SetActive(true);
        }
    }

    /// <summary>
    /// Runs before Start, so these values are ready before any network or UI work. Clearing
    /// loadFlags_ makes every panel count as not built yet. omakeMap_ must exist before
    /// createCategoryList, because payments.convert fills it there and loadSpecial and
    /// updateCheckPurchaseLimit read it later.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.callFromTrainBoost_ = false;
        // Looked up by absolute scene path and may be null, which is why enableStatusMenu checks
        // for null before toggling it.
        this.statusMenu_ = GameObject.Find("/CommonMenu/ScreenPlacementTop/MainMenuStatusPrefab");
        this.loadFlags_.setAll(false);
        this.inTutorial_ = QuestMng.instance.isInvokeTutorial();
        this.omakeMap_ = new Dictionary<uint, ObjectData>();
    }

    /// <summary>
    /// Unity calls this after Awake. It ends in exactly one call to postStart: directly when no
    /// shop refresh is due, or from the end of the updateTask coroutine.
    /// </summary>
    protected virtual void Start()
    {
        LogObject.addEnterLog(LogObject.LogPrefKey.LogShop);
        MainMenuCamera.Visible3D(false);
        MainMenuCamera.LockCamera(true);
        Scene_CommonMenu.SetVisible(false);
        this.seqBuy_ = null;
        this.lastSnapped_ = -1;
        this.lastSnappedTexture_ = null;
        // FixedUpdate calls checkScrollDelegate_ every step. The empty method keeps scroll
        // checking off until MyMenuScrollSnappedDelegate switches to checkScroll.
        this.checkScrollDelegate_ = new CheckScrollDelegate(this.checkScrollDummy);
        this.callFromTrainingCenter_ = this.callFromTrainingCenter();
        GameContext instance = GameContext.instance;
        // If the calling scene passed a BGM object as Param1, it is reused and reparented under
        // this object. Otherwise a new one is made from bgmPrefab_ and started through its
        // AudioFadeEffect.
        if (instance.receiveMessageAsGameObject(GameContext.MessageID.Param1, ref this.bgm_))
        {
            this.bgm_.transform.parent = base.transform;
        }
        else
        {
            this.bgm_ = UnityEngine.Object.Instantiate<GameObject>(this.bgmPrefab_);
            this.bgm_.transform.parent = base.transform;
            this.bgm_.GetComponent<AudioFadeEffect>().set(0f, 0.3f);
            this.bgm_.GetComponent<AudioFadeEffect>().play();
        }
        // One bit per TrainFacility value, 0 to 9, matching TrainFacility.Num = 10.
        // checkTrainFacilities sets the bits and facilityExist reads them.
        this.trainFacilityFlags_ = new BitArray(10, false);
        // Also recounts numDeedLand_ from owned sell-land facilities. The inventory loop below
        // depends on this count already being set.
        this.checkTrainFacilities();
        UserData mUserData = instance.mUserData;
        ObjectData[] mInventories = mUserData.mInventories;
        // Subtracts the count of the first inventory entry of type 0x975 from the deed count.
        // Example: three sell-land facilities and an inventory count of 1 leave numDeedLand_ at 2.
        // createCategoryList hides 0x975 menus once this drops to 0 or below.
        foreach (ObjectData data2 in mInventories)
        {
            if (data2.mObjectType == 0x975)
            {
                this.numDeedLand_ -= (int) data2.mNum;
                break;
            }
        }
        // Ticket counts must be loaded before items are built, because shop items read them
        // through getNumTickets.
        this.shopTickets_.updateNumTicket();
        this.updateNumMedals();
        InAppBilling.getInstance().restart();
        this.bringIn(0);

        // createShopUpdateTask returns null when the last fetch is 15 minutes old or less, so
        // postStart runs in the same frame. Otherwise the coroutine runs the fetch first, so the
        // category lists are built from refreshed user data.
        TaskBase task = createShopUpdateTask();
        if (null == task)
        {
            this.postStart();
        }
        else
        {
            base.StartCoroutine(this.updateTask(task));
        }
    }

    /// <summary>
    /// Locks UI input for both network round trips. The first loop yields before each Proc, which
    /// polls the shop fetch once per frame. Only an OK reply is merged into user data through
    /// DataSyncHelper; any other reply code leaves the data as it was, and the flow carries on
    /// either way.
    /// </summary>
    protected IEnumerator updateTask(TaskBase task)
    {
        UIManager.instance.LockInput();

        while (null != task)
        {
            yield return 0;

            task.Proc();

            TaskBase.TASK_STAT stat = task.GetStat();
            if (TaskBase.TASK_STAT.STAT_DONE != stat)
            {
                continue;
            }

            // The result is cast with as, so the code relies on the finished task holding a
            // FetchShopDataRepPacket.
            FetchShopDataRepPacket packet = task.GetResult() as FetchShopDataRepPacket;
            if (packet.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
            {
                FetchShopDataReqPacket request = task.GetRequest() as FetchShopDataReqPacket;
                new DataSyncHelper(GameContext.instance.mUserData).Update(request, packet);
            }
            task.Term();
            task = null;
        }

        // A kakuhen info request is always sent here, even when no shop fetch was needed this
        // time, as long as updateTask was started. On an OK reply the gacha, omake and user
        // kakuhen data are stored in GameContext.
        TaskBase kakuhenTask = new TaskBase(new Get_Kakuhen_InfoReqPacket
        {
            mUserID = GameContext.instance.mUserData.mUserID
        });
        // Unlike the loop above, this one calls Proc before yielding, so the first poll happens in
        // the same frame the request is created.
        while (null != kakuhenTask)
        {
            kakuhenTask.Proc();

            TaskBase.TASK_STAT kakuhenStat = kakuhenTask.GetStat();
            if (TaskBase.TASK_STAT.STAT_DONE == kakuhenStat)
            {
                Get_Kakuhen_InfoRepPacket kakuhenPacket = kakuhenTask.GetResult() as Get_Kakuhen_InfoRepPacket;
                if (kakuhenPacket.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
                {
                    GameContext.instance.setKakuhenGachaInfo(kakuhenPacket.mGatchaKakuhenInfo, kakuhenPacket.mKakuhenOmakeInfo, kakuhenPacket.mUserKakuhenInfo);
                }
                kakuhenTask.Term();
                kakuhenTask = null;
            }
            yield return null;
        }

        // Input is unlocked only after both tasks finish, and postStart then builds the UI from
        // the updated data.
        UIManager.instance.UnlockInput();
        this.postStart();
    }

    /// <summary>
    /// Wires the buttons and sounds, reads the shop levels and the TrainBoost flag, decides whether
    /// a food category exists, reorders or removes panels, fills the category menu and subtitles,
    /// and then starts initialize.
    /// </summary>
    protected virtual void postStart()
    {
        // Holds 0x96 until the initialize coroutine calls calcSRAHorses, one frame after init,
        // which overwrites it with the counted value.
        this.NumSRAHorses = 0x96;
        this.closeButton_.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickClose));
        this.buttonMoveToItemHorse_.SetValueChangedDelegate(new EZValueChangedDelegate(this.onClickMoveToItemHorse));
        this.buttonMileageDetail_.SetValueChangedDelegate(new EZValueChangedDelegate(this.onClickMileageDetail));
        AudioDB mAudioDB = GameContext.instance.mAudioDB;
        AudioSource se = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
        this.closeButton_.soundOnClick = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
        this.buttonMoveToItemHorse_.soundOnClick = se;
        this.buttonMileageDetail_.soundOnClick = se;
        GameContext context2 = GameContext.instance;
        // Param0 is read as a bool. If no such message is waiting, the false set in Awake stays.
        // OnClickClose uses this flag to decide whether to reload the TrainingBoost scene.
        context2.receiveMessageAsBool(GameContext.MessageID.Param0, ref this.callFromTrainBoost_);
        this.shopLevelFeed_ = OwnerRankExpTable.GetShopLevelFeed(GameContext.instance.mUserData);
        this.shopLevelBreedingItem_ = OwnerRankExpTable.GetShopLevelBreedingItem(GameContext.instance.mUserData);
        this.shopLevelLand_ = OwnerRankExpTable.GetShopLevelLand(GameContext.instance.mUserData);
        // existFood_ becomes true as soon as any shopping menu has mCategory 3. It decides the
        // panel layout below and the CP and medal panel indices used elsewhere.
        foreach (ShoppingMenu menu in context2.mUserData.mShoppingMenu)
        {
            if (menu.mCategory == 3)
            {
                this.existFood_ = true;
                break;
            }
        }
        // Per-instance copy of the panel titles, because the no-food layout shifts them to match
        // the shortened panel arrays.
        this.CategoryTitleTableImpl = new string[6];
        if (this.existFood_)
        {
            // CategoryIndices maps a menu's mCategory to a panel index. With food, category 3 goes
            // to panel 1, category 1 to panel 2, category 5 to panel 4 and category 4 to panel 5.
            CategoryIndices[0] = 0;
            CategoryIndices[1] = 2;
            CategoryIndices[2] = 3;
            CategoryIndices[3] = 1;
            CategoryIndices[4] = 5;
            CategoryIndices[5] = 4;
            for (int j = 0; j < this.CategoryTitleTableImpl.Length; j++)
            {
                this.CategoryTitleTableImpl[j] = CategoryTitleTable[j];
            }
        }
        else
        {
            // Without food, panel 1 is removed. Category 3 maps to 5, which after the resize is
            // past the last panel of a six-panel layout, so createCategoryList's range check drops
            // those menus.
            CategoryIndices[0] = 0;
            CategoryIndices[1] = 1;
            CategoryIndices[2] = 2;
            CategoryIndices[3] = 5;
            CategoryIndices[4] = 4;
            CategoryIndices[5] = 3;
            GameObject removedPanel = this.panels_[1];
            GameObject removedMenuItem = this.menuItems_[1];
            this.CategoryTitleTableImpl[0] = CategoryTitleTable[0];
            // Runs from the end down so each texture is read before it is overwritten. Copying
            // textures one slot to the right before the objects shift one slot left leaves every
            // remaining slot showing the texture that slot had before.
            for (int k = this.panels_.Length - 1; 1 < k; k--)
            {
                this.menuItems_[k].GetComponent<Renderer>().material.mainTexture = this.menuItems_[k - 1].GetComponent<Renderer>().material.mainTexture;
            }
            // Moves panels, scrolls, menu items and titles from index 2 onward one slot left, over
            // the removed index 1. Afterwards the last slot of each array repeats the one before
            // it.
            for (int m = 2; m < this.panels_.Length; m++)
            {
                this.panels_[m - 1] = this.panels_[m];
                this.panelScrolls_[m - 1] = this.panelScrolls_[m];
                this.menuItems_[m - 1] = this.menuItems_[m];
                this.CategoryTitleTableImpl[m - 1] = CategoryTitleTable[m];
            }

            // Drops the duplicated last slot, so all three arrays stay the same length.
            Array.Resize<GameObject>(ref this.panels_, this.panels_.Length - 1);
            Array.Resize<UIScrollList>(ref this.panelScrolls_, this.panelScrolls_.Length - 1);
            Array.Resize<GameObject>(ref this.menuItems_, this.menuItems_.Length - 1);

            // The removed panel and menu item are destroyed only after no array refers to them any
            // more.
            UnityEngine.Object.Destroy(removedPanel);
            UnityEngine.Object.Destroy(removedMenuItem);
        }
        // Every remaining menu item is activated and added to menuScroll_. Tap-to-scroll handlers
        // are attached only when callFromTrainingCenter_ is set; in the other case init also
        // disables the scroll list itself.
        foreach (GameObject menuItem in this.menuItems_)
        {
            menuItem.SetActive(true);
            if (this.callFromTrainingCenter_)
            {
                menuItem.GetComponentInChildren<UIButton>().SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickMenu));
            }
            this.menuScroll_.AddItem(menuItem);
        }
        // The slider gets one tick per category entry.
        this.menuSlider_.setTick(this.menuItems_.Length);
        // Takes ShoppingInfo entries with menu ID 0, in order, and stores their comments in the
        // static subtitle table at the panel given by CategoryIndices. Example: with food, the
        // third such comment goes to CategorySubtitleTable[3]. The loop stops after six.
        int subtitleIndex = 0;
        foreach (ShoppingInfo info in context2.mUserData.mShoppingInfo)
        {
            if (info.mShoppingMenuID != 0)
            {
                continue;
            }
            CategorySubtitleTable[CategoryIndices[subtitleIndex]] = info.mComment;
            subtitleIndex++;
            if (subtitleIndex >= CategorySubtitleTable.Length)
            {
                break;
            }
        }
        base.StartCoroutine(this.initialize());
    }

    /// <summary>
    /// Builds the category lists, then waits a frame before the filter tabs and snap handler are
    /// set up. The special panel is filled only when callFromTrainingCenter_ is set. calcSRAHorses
    /// runs one frame after init.
    /// </summary>
    private IEnumerator initialize()
    {
        this.createCategoryList();
        yield return 0;
        this.initFilterPanelTabs();
        this.menuScroll_.AddItemSnappedDelegate(new UIScrollList.ItemSnappedDelegate(this.MyMenuScrollSnappedDelegate));

        if (this.callFromTrainingCenter_)
        {
            base.StartCoroutine(this.loadSpecial());
        }

        this.bringIn(0);
        this.init();
        yield return 0;

        this.calcSRAHorses();
    }

    /// <summary>
    /// Returns true only when none of the RaceSelect, DataMatch and AutoTrain scene roots is found.
    /// Unity's implicit bool conversion treats a missing or destroyed object as false.
    /// </summary>
    private bool callFromTrainingCenter()
    {
        GameObject sceneRoot = GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.RaceSelect]);
        if (sceneRoot)
        {
            return false;
        }
        sceneRoot = GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.DataMatch]);
        if (sceneRoot)
        {
            return false;
        }
        sceneRoot = GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.AutoTrain]);
        return !sceneRoot;
    }

    /// <summary>
    /// Counts the item horses whose mUniqueID is not zero. The result replaces the value postStart
    /// put in NumSRAHorses.
    /// </summary>
    public void calcSRAHorses()
    {
        this.numSRAHorses_ = 0;
        foreach (ItemHorseData data in GameContext.instance.mUserData.mItemHorse)
        {
            if (data.mUniqueID != 0)
            {
                this.numSRAHorses_++;
            }
        }
    }

    /// <summary>
    /// Creates one list per panel scroll, then walks all shopping menus. Each menu must pass every
    /// filter below in order before payments.convert may rewrite it and it is added to the list of
    /// its mapped panel.
    /// </summary>
    private void createCategoryList()
    {
        MakePayments payments = new MakePayments();
        UserData mUserData = GameContext.instance.mUserData;
        ShoppingMenu[] mShoppingMenu = mUserData.mShoppingMenu;
        this.menuLists_ = new List<ShoppingMenu>[this.panelScrolls_.Length];
        for (int i = 0; i < this.panelScrolls_.Length; i++)
        {
            this.menuLists_[i] = new List<ShoppingMenu>();
        }
        bool flag = QuestMng.instance.isTutorailEnd();
        int maxRetireHorses = GameContext.instance.getMaxRetireHorses();
        // When the retire horse cap reaches 0xc7 or more, menus that buy type 0x3fc are hidden.
        // endSeqShopping applies the same test to mark them sold out.
        bool flag2 = (maxRetireHorses >= 0xc7);
        OWNER_GRADE mOwnerRank = mUserData.mPlayData.mOwnerGrade.mOwnerGrade;
        // num3 is 0x1c minus the sum of (0x1c - mUserLimitNum) over type 0x6f menus without a rank
        // limit. Example: one such menu with limit 28 gives a sum of 0, so num3 is 28. With limit
        // 0 the sum is 28, num3 is 0, and those menus are hidden below.
        int num3 = 0;
        foreach (ShoppingMenu menu in mShoppingMenu)
        {
            if ((menu.mBuy.mObjectType == 0x6f) && (menu.mOwnerRankLimit <= 0))
            {
                num3 += 0x1c - menu.mUserLimitNum;
            }
        }
        num3 = 0x1c - num3;
        foreach (ShoppingMenu menu2 in mShoppingMenu)
        {
            // Category 1 menus for a training facility the user already owns are skipped.
            // facilityExist returns false for every other type, so those always pass.
            if (menu2.mCategory == 1)
            {
                if (this.facilityExist((OBJECT_TYPE)menu2.mBuy.mObjectType))
                {
                    continue;
                }
            }
            if (menu2.mBuy.mObjectType == 0x975 && this.numDeedLand_ <= 0)
            {
                continue;
            }
            if (menu2.mBuy.mObjectType == 0x3fc && flag2)
            {
                continue;
            }
            // Until the tutorial is finished, item horses are hidden when their horse data has
            // mRetired equal to 0.
            if (!flag && ObjectUtil.isItemHorse(menu2.mBuy.mObjectType))
            {
                HorseData data2 = ObjectUtil.getHorseDataFromItemID(menu2.mBuy.mObjectType);
                if (data2.mRetired == 0)
                {
                    continue;
                }
            }
            // A menu with no remaining user limit is hidden only when mTimeTwrd is at or above
            // that constant; otherwise it stays listed.
            if ((menu2.mUserLimitNum <= 0) && (0xf485d870L <= menu2.mTimeTwrd))
            {
                continue;
            }
            // For type 0x6f without a rank limit, the menu is hidden when num3 is 0 or less. With
            // a rank limit, it is hidden below that owner grade. Otherwise it is appended to
            // stableList_: rank limit 1 is always listed, while other ranks are listed only if
            // stableList_ holds one entry after the add.
            if (menu2.mBuy.mObjectType == 0x6f)
            {
                if (menu2.mOwnerRankLimit <= 0)
                {
                    if (num3 <= 0)
                    {
                        continue;
                    }
                }
                else
                {
                    if (mOwnerRank < ((OWNER_GRADE)((sbyte)menu2.mOwnerRankLimit)))
                    {
                        continue;
                    }
                    if (menu2.mOwnerRankLimit == 1)
                    {
                        this.stableList_.Add(menu2);
                    }
                    else
                    {
                        this.stableList_.Add(menu2);
                        if (1 < this.stableList_.Count)
                        {
                            continue;
                        }
                    }
                }
            }
            // Type 0x3fb menus are gated by owner grade and collected in extraFarmList_. Only the
            // first one collected gets a panel entry; createItem passes the whole list to that
            // item.
            if (menu2.mBuy.mObjectType == 0x3fb)
            {
                if (mOwnerRank < ((OWNER_GRADE)((sbyte)menu2.mOwnerRankLimit)))
                {
                    continue;
                }
                this.extraFarmList_.Add(menu2);
                if (1 < this.extraFarmList_.Count)
                {
                    continue;
                }
            }
            // convert takes the menu by ref and may replace it. A false return drops the menu. The
            // mapped index is checked against the panel count, and mCategory must be below six to
            // index CategoryIndices.
            ShoppingMenu data = menu2;
            if (payments.convert(ref data, this.omakeMap_))
            {
                int index = CategoryIndices[data.mCategory];
                if ((0 <= index) && (index < this.panelScrolls_.Length))
                {
                    this.menuLists_[index].Add(data);
                }
            }
        }
    }

    /// <summary>
    /// Each tab stores its own index in Data, which onClickFilterPanelTab reads back. All tabs
    /// start disabled with no handler until loadSpecial has built the special items.
    /// </summary>
    private void initFilterPanelTabs()
    {
        AudioDB mAudioDB = GameContext.instance.mAudioDB;
        AudioSource se = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
        for (int i = 0; i < this.filterTabs_.Length; i++)
        {
            this.filterTabs_[i].Data = i;
            this.filterTabs_[i].Start();
            this.filterTabs_[i].soundToPlay = se;
            this.filterTabs_[i].controlIsEnabled = false;
        }
        this.setFilterTab(0);
    }

    /// <summary>
    /// State 0 marks the selected tab and state 1 every other tab. selectedFilterTab_ is what
    /// filterSpecial filters by.
    /// </summary>
    private void setFilterTab(int select)
    {
        this.selectedFilterTab_ = select;
        for (int i = 0; i < this.filterTabs_.Length; i++)
        {
            this.filterTabs_[i].SetState((i == select) ? 0 : 1);
        }
    }

    /// <summary>
    /// Rebuilds the special list only when a different tab is chosen, so tapping the current tab
    /// costs nothing.
    /// </summary>
    private void onClickFilterPanelTab(IUIObject obj)
    {
        UIStateToggleBtn btn = obj as UIStateToggleBtn;
        int tab = (int)btn.Data;
        bool isTabChanged = tab != this.selectedFilterTab_;
        this.setFilterTab(tab);
        if (isTabChanged)
        {
            this.filterSpecial();
        }
    }

    /// <summary>
    /// Rebuilds panel 0 from itemSps_. The clear is called with false and the same GameObjects are
    /// re-added, so the filter reshuffles existing columns rather than creating new ones.
    /// </summary>
    private void filterSpecial()
    {
        int index = 0;
        UIScrollList c = this.panelScrolls_[index];
        if (c.Count < index)
        {
            return;
        }
        IUIListObject obj2 = null;
        IUIListObject obj3 = null;
        c.ClearList(false);
        if (obj2 != null)
        {
            c.AddItem(obj2);
        }
        // Tab 0 shows every special column. Tabs 1 to 3 show only ItemSP category 0 to 2, for
        // example tab 2 shows category 1. Columns that do not match are deactivated and reparented
        // to the shop so they stay out of the list.
        if (this.selectedFilterTab_ == 0)
        {
            foreach (GameObject itemSp in this.itemSps_)
            {
                itemSp.SetActive(true);
                c.AddItem(itemSp);
            }
        }
        else
        {
            int category;
            switch (this.selectedFilterTab_)
            {
                case 1:
                    category = 0;
                    break;

                case 2:
                    category = 1;
                    break;

                case 3:
                    category = 2;
                    break;

                default:
                    category = 0;
                    break;
            }
            foreach (GameObject itemSp in this.itemSps_)
            {
                itemSp.SetActive(true);
                ItemSP componentInChildren = itemSp.GetComponentInChildren<ItemSP>();
                if (componentInChildren.category_ == category)
                {
                    c.AddItem(itemSp);
                }
                else
                {
                    itemSp.SetActive(false);
                    itemSp.transform.parent = base.transform;
                }
            }
        }
        if (obj3 != null)
        {
            c.AddItem(obj3);
        }
        // The slider is resized for the new item count after every refilter.
        CustomSlider component = c.GetComponent<CustomSlider>();
        component.setSliderSize();
    }

    /// <summary>
    /// Groups category 0 menus that share an mShoppingMenuID into one MenuSet. Menus buying type 1
    /// are kept only when in-app billing is supported. The array is sized to menuList.Count as an
    /// upper bound, and menuSetCount returns how many slots are used. Example: IDs 7, 7, 9 give two
    /// sets, [7,7] and [9], with a count of 2.
    /// </summary>
    protected static void createMenuSets(ref int menuSetCount, ref MenuSet[] menuSets, List<ShoppingMenu> menuList)
    {
        menuSets = new MenuSet[menuList.Count];
        menuSetCount = 0;
        foreach (ShoppingMenu menu in menuList)
        {
            if ((menu.mCategory == 0) && ((menu.mBuy.mObjectType != 1) || IAPOK()))
            {
                int index = MenuSet.find(menuSetCount, menuSets, menu.mShoppingMenuID);
                if (0 <= index)
                {
                    // MenuSet is a struct, so add must be called on the array element itself; a
                    // copy in a local variable would not change the array.
                    menuSets[index].add(menu);
                }
                else
                {
                    // A fresh slot has menus_ null, so add creates a one-element array holding
                    // this menu.
                    menuSets[menuSetCount++].add(menu);
                }
            }
        }
    }

    /// <summary>
    /// Sets load flag 0 and builds one special column per menu set, one per frame, resizing the
    /// slider each time. When all are built, it enables the filter tabs and attaches their handler.
    /// </summary>
    private IEnumerator loadSpecial()
    {
        this.loadFlags_.set(0, true);
        List<ShoppingMenu> menuList = this.menuLists_[0];
        CustomSlider slider = this.panelScrolls_[0].GetComponent<CustomSlider>();
        int menuSetCount = 0;
        MenuSet[] menuSets = null;
        createMenuSets(ref menuSetCount, ref menuSets, menuList);
        // Kept so filterSpecial can re-add or hide these columns later.
        this.itemSps_ = new GameObject[menuSetCount];
        for (int i = 0; i < menuSetCount; i++)
        {
            GameObject columnObject = UnityEngine.Object.Instantiate<GameObject>(this.itemColumnPrefab_);
            this.itemSps_[i] = columnObject;
            ObjectData omake = null;
            // The omake is looked up by the first menu's ID; TryGetValue leaves it null when there
            // is none.
            this.omakeMap_.TryGetValue(menuSets[i].menus_[0].mShoppingMenuID, out omake);
            ItemSP itemSP = columnObject.GetComponentInChildren<ItemColumn>().setupSP(menuSets[i].menus_, this.itemSPPrefab_, this.shopLevelBreedingItem_, this.shopLevelFeed_, this.shopLevelLand_, this.inTutorial_, this, new Item.OnBuyDelegate(this.OnClickBuy), new ItemSP.OnBuySetDelegate(this.OnClickBuySet), new Item.OnShowInfoDelegate(this.showInfo), new ItemSP.OnShowInfoSetDelegate(this.showInfoSet), this.trainFacilityDoublesIcon_, omake);
            this.addItemToTicketList(itemSP, menuSets[i].menus_[0]);
            this.panelScrolls_[0].AddItem(columnObject);
            slider.setSliderSize();
            yield return 0;
        }
        for (int i = 0; i < this.filterTabs_.Length; i++)
        {
            UIStateToggleBtn btn = this.filterTabs_[i];
            btn.controlIsEnabled = true;
            btn.SetValueChangedDelegate(new EZValueChangedDelegate(this.onClickFilterPanelTab));
        }
        this.setFilterTab(0);
    }

    /// <summary>
    /// Any open info popup is closed before the set list popup is created. If gatchaListPrefab_ is
    /// not assigned, nothing new opens.
    /// </summary>
    protected void showInfoSet(ShoppingMenu[] data)
    {
        this.closeInfo();
        if (null != this.gatchaListPrefab_)
        {
            this.objectPopup_ = UnityEngine.Object.Instantiate<GameObject>(this.gatchaListPrefab_);
            this.objectPopup_.GetComponent<LotteryList>().setForShopSet(data, new LotteryList.OnCloseDelegate(this.onClickCloseShowInfoSet), this);
        }
    }

    protected void onClickCloseShowInfoSet()
    {
        this.closeInfo();
    }

    /// <summary>
    /// Picks the related menu list for the item. stableList_ is used for a rank-limited 0x6f menu
    /// when the list has more than one entry. extraFarmList_ is used for 0x3fb when it has more
    /// than one, and that second check overrides the first. Item horses use their own prefab.
    /// </summary>
    protected GameObject createItem(ShoppingMenu menu, ObjectData omake)
    {
        List<ShoppingMenu> set = null;
        if ((((menu.mBuy.mObjectType == 0x6f) && (0 < menu.mOwnerRankLimit)) && (1 < this.stableList_.Count)) || ((menu.mBuy.mObjectType == 0x3fb) && (1 < this.extraFarmList_.Count)))
        {
            set = this.stableList_;
        }
        if ((menu.mBuy.mObjectType == 0x3fb) && (1 < this.extraFarmList_.Count))
        {
            set = this.extraFarmList_;
        }
        GameObject itemObject = !ObjectUtil.isItemHorse(menu.mBuy.mObjectType) ? UnityEngine.Object.Instantiate<GameObject>(this.itemPrefab_) : UnityEngine.Object.Instantiate<GameObject>(this.itemHorsePrefab_);
        itemObject.transform.parent = base.transform;
        itemObject.GetComponent<Item>().setup(menu, this.shopLevelBreedingItem_, this.shopLevelFeed_, this.shopLevelLand_, this.inTutorial_, this, new Item.OnBuyDelegate(this.OnClickBuy), new Item.OnShowInfoDelegate(this.showInfo), this.trainFacilityDoublesIcon_, omake, set);
        return itemObject;
    }

    /// <summary>
    /// Registers items paid with gacha or race tickets, or with types 0x836 and 0x838, so that
    /// shopTickets_.updateItems refreshes their ticket-count text after a purchase.
    /// </summary>
    protected void addItemToTicketList(GameObject item, ShoppingMenu menu)
    {
        if (((ObjectUtil.isGatchaTicket(menu.mPay.mObjectType) || ObjectUtil.isRaceTicket(menu.mPay.mObjectType)) || (menu.mPay.mObjectType == 0x836)) || (menu.mPay.mObjectType == 0x838))
        {
            this.shopTickets_.addItem(item.GetComponent<Item>());
        }
    }

    /// <summary>
    /// Same test as the GameObject overload, for special set items. The ItemSP is passed straight
    /// to ShopTickets.addItem.
    /// </summary>
    protected void addItemToTicketList(ItemSP itemSP, ShoppingMenu menu)
    {
        if (((ObjectUtil.isGatchaTicket(menu.mPay.mObjectType) || ObjectUtil.isRaceTicket(menu.mPay.mObjectType)) || (menu.mPay.mObjectType == 0x836)) || (menu.mPay.mObjectType == 0x838))
        {
            this.shopTickets_.addItem(itemSP);
        }
    }

    /// <summary>
    /// Fills a panel the first time it is shown, starting one frame later. Menus are placed three
    /// to a column, one column per frame. Example: 7 menus give 2 full columns plus a last column
    /// with 1 item; 8 menus leave 2 items for the last column.
    /// </summary>
    private IEnumerator updateLoad(int category)
    {
        yield return 0;

        List<ShoppingMenu> menuList = this.menuLists_[category];
        UIScrollList scroll = this.panelScrolls_[category];
        CustomSlider slider = scroll.GetComponent<CustomSlider>();
        int numMenus = menuList.Count;
        int cols = numMenus / 3;
        int count = cols * 3;
        for (int i = 0; i < count; i += 3)
        {
            GameObject go0 = this.createItem(menuList[i], null);
            this.addItemToTicketList(go0, menuList[i]);
            GameObject go1 = this.createItem(menuList[i + 1], null);
            this.addItemToTicketList(go1, menuList[i + 1]);
            GameObject go2 = this.createItem(menuList[i + 2], null);
            this.addItemToTicketList(go2, menuList[i + 2]);
            GameObject item = UnityEngine.Object.Instantiate<GameObject>(this.itemColumnPrefab_);
            item.GetComponent<ItemColumn>().set(go0, go1, go2);
            scroll.AddItem(item);
            slider.setSliderSize();
            yield return 0;
        }
        GameObject column0 = null;
        GameObject column1 = null;
        GameObject column2 = null;
        // Leftover items, 1 or 2, go into one final column. Any slot without an item is passed as
        // null to ItemColumn.set.
        int itemCount = menuList.Count - count;
        if (0 < itemCount)
        {
            column0 = this.createItem(menuList[count], null);
            this.addItemToTicketList(column0, menuList[count]);
            if (2 <= itemCount)
            {
                column1 = this.createItem(menuList[count + 1], null);
                this.addItemToTicketList(column1, menuList[count + 1]);
                yield return 0;
            }
            GameObject columnObject = UnityEngine.Object.Instantiate<GameObject>(this.itemColumnPrefab_);
            columnObject.GetComponent<ItemColumn>().set(column0, column1, column2);
            scroll.AddItem(columnObject);
            slider.setSliderSize();
        }
        // The CP panel is 4 with food and 3 without. It also gets the commercial-transactions line
        // appended after its items.
        int cpIndex = this.existFood_ ? 4 : 3;
        if (cpIndex == category)
        {
            createCPLine(scroll);
        }
    }

    /// <summary>
    /// The line's button opens the commercial-transactions page through OnCllickCPLine and uses the
    /// system ok sound.
    /// </summary>
    protected void createCPLine(UIScrollList scroll)
    {
        GameObject instance = UnityEngine.Object.Instantiate<GameObject>(this.cpLinePrefab_);
        var cpLineComponent = instance.GetComponentInChildren<UIButton>();
        cpLineComponent.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnCllickCPLine));
        cpLineComponent.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
        scroll.AddItem(instance);
    }

    protected void OnCllickCPLine(IUIObject obj)
    {
        WebView.openWebView(GameContext.createCommercialTransactionsURL(), false, false, null, null);
    }

    /// <summary>
    /// Runs the scroll check every physics step. It stays a no-op until a snap switches the
    /// delegate to checkScroll.
    /// </summary>
    private void FixedUpdate()
    {
        this.checkScrollDelegate_();
    }

    /// <summary>
    /// A snap event alone does not switch panels. It records the scroll position and lets
    /// checkScroll wait until the list stops moving before snapped runs.
    /// </summary>
    protected virtual void MyMenuScrollSnappedDelegate(IUIListObject item)
    {
        this.prevScrollPosition_ = this.menuScroll_.ScrollPosition;
        this.checkScrollDelegate_ = new CheckScrollDelegate(this.checkScroll);
    }

    /// <summary>
    /// Does nothing while a purchase sequence exists. Unlike OnClickClose, it restores no caller
    /// BGM, does not reload horses and does not return to TrainingBoost.
    /// </summary>
    public void close()
    {
        if (null == this.seqBuy_)
        {
            if (null != this.bgm_)
            {
                this.bgm_.GetComponent<AudioFadeEffect>().stopOverScene();
                this.bgm_ = null;
            }
            UnityEngine.Object.Destroy(base.gameObject);
            Scene_CommonMenu.SetVisible(true);
            MainMenuCamera.Visible3D(true);
            MainMenuCamera.LockCamera(false);
        }
    }

    /// <summary>
    /// Checks the scenes in order RaceSelect, DataMatch, AutoTrain, MatchRaceSelect and restarts
    /// the BGM only for the first scene root found.
    /// </summary>
    private void restoreBGM()
    {
        GameObject sceneRoot = GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.RaceSelect]);
        if (sceneRoot)
        {
            Scene_RaceSelect component = sceneRoot.GetComponent<Scene_RaceSelect>();
            component.m_race_bgm_mng_obj.GetComponent<RaceBGMAudioManager>().play(RaceBGMAudioManager.BGM.RaceProgram);
            component.countRaceTicket();
        }
        else
        {
            sceneRoot = GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.DataMatch]);
            if (sceneRoot)
            {
                Scene_DataMatch match = sceneRoot.GetComponent<Scene_DataMatch>();
                match.raceBGMManager_.play(RaceBGMAudioManager.BGM.RaceProgram);
                match.countRaceTicket();
            }
            else
            {
                sceneRoot = GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.AutoTrain]);
                if (sceneRoot)
                {
                    sceneRoot.GetComponent<Scene_AutoTrain>().playBGM();
                    return;
                }
                sceneRoot = GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.MatchRaceSelect]);
                if (sceneRoot)
                {
                    sceneRoot.GetComponent<Scene_ClubRaceSelect>().raceBGMManager_.play(RaceBGMAudioManager.BGM.RacingG1);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Blocked while a purchase sequence exists. The three caller scenes are each checked on their
    /// own, so every scene found gets its BGM and ticket recount. Horses are reloaded if a gacha
    /// race horse was bought.
    /// </summary>
    protected virtual void OnClickClose(IUIObject obj)
    {
        if (null == this.seqBuy_)
        {
            if (null != this.bgm_)
            {
                this.bgm_.GetComponent<AudioFadeEffect>().stopOverScene();
                this.bgm_ = null;
            }
            GameObject raceSelectRoot = GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.RaceSelect]);
            if (raceSelectRoot)
            {
                Scene_RaceSelect component = raceSelectRoot.GetComponent<Scene_RaceSelect>();
                component.m_race_bgm_mng_obj.GetComponent<RaceBGMAudioManager>().play(RaceBGMAudioManager.BGM.RaceProgram);
                component.countRaceTicket();
            }
            GameObject dataMatchRoot = GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.DataMatch]);
            if (dataMatchRoot)
            {
                Scene_DataMatch match2 = dataMatchRoot.GetComponent<Scene_DataMatch>();
                match2.raceBGMManager_.play(RaceBGMAudioManager.BGM.RaceProgram);
                match2.countRaceTicket();
            }
            GameObject autoTrainRoot = GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.AutoTrain]);
            if (autoTrainRoot)
            {
                autoTrainRoot.GetComponent<Scene_AutoTrain>().playBGM();
            }
            if (this.needReloadHorses_)
            {
                Scene_CommonMenu.reloadHorses();
            }
            UnityEngine.Object.Destroy(base.gameObject);
            // When opened from TrainingBoost, the shop reloads that scene with Param0 set to true
            // instead of showing the common menu again. OnClickBuy clears the flag first for
            // facility purchases.
            if (this.callFromTrainBoost_)
            {
                GameContext.instance.sendMessage(GameContext.MessageID.Param0, true);
                GameContext.loadSceneAdditive(GameContext.Scene.TrainingBoost);
            }
            else
            {
                Scene_CommonMenu.SetVisible(true);
                MainMenuCamera.Visible3D(true);
                MainMenuCamera.LockCamera(false);
            }
        }
    }

    /// <summary>
    /// Destroys any remaining purchase sequence and shows the status menu again, which the medal
    /// panel may have hidden, before assets are unloaded.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        ObjectUtil.destroyGameObject(ref this.seqBuy_);
        this.enableStatusMenu(true);
        GameContext.unloadAssets();
    }

    /// <summary>
    /// Jumps to the item with zero scroll time. If menuScroll_ is missing, nothing happens.
    /// </summary>
    public void scrollTo(int index)
    {
        if (this.menuScroll_)
        {
            this.menuScroll_.ScrollToItem(index, 0f);
        }
    }

    /// <summary>
    /// panel indexes both title tables, so it must be within the current panel layout.
    /// </summary>
    protected virtual void setTitleText(int panel)
    {
        this.categoryTitle_.Text = this.CategoryTitleTableImpl[panel];
        this.categorySubtitle_.Text = CategorySubtitleTable[panel];
    }

    protected void checkScrollDummy()
    {
    }

    /// <summary>
    /// Compares this step's scroll position with the previous one. A change below 0.0005 counts as
    /// stopped. Example: going from 0.5012 to 0.5010 is a change of 0.0002, so snapped runs.
    /// </summary>
    protected void checkScroll()
    {
        float scrollDelta = Mathf.Abs(this.menuScroll_.ScrollPosition - this.prevScrollPosition_);
        this.prevScrollPosition_ = this.menuScroll_.ScrollPosition;
        const float snapThreshold = 0.0005f;
        if (scrollDelta < snapThreshold)
        {
            this.snapped();
        }
    }

    /// <summary>
    /// Picks the starting panel from an int Param0 message. With food, the value is raised by one,
    /// so 0 becomes panel 1. It is then clamped between 0 and menuScroll_.Count. Without a message
    /// the shop opens on panel 0.
    /// </summary>
    protected virtual void init()
    {
        GameContext instance = GameContext.instance;
        int index = 0;
        int data = -1;
        if (instance.receiveMessageAsInt(GameContext.MessageID.Param0, ref data))
        {
            if (this.existFood_)
            {
                data++;
            }
            index = Mathf.Clamp(data, 0, this.menuScroll_.Count);
        }
        GameObject statusObject = null;
        // A visiting-data object passed by the caller is placed under the shop at StatusPosition.
        if (instance.receiveMessageAsGameObject(GameContext.MessageID.VisitingData, ref statusObject))
        {
            statusObject.transform.parent = base.transform;
            statusObject.transform.localPosition = StatusPosition;
        }
        // Highlights the starting item the same way snapped does. Its texture is saved in
        // lastSnappedTexture_ so the next snap can restore it.
        this.checkScrollDelegate_ = new CheckScrollDelegate(this.checkScrollDummy);
        IUIListObject item = this.menuScroll_.GetItem(index);
        this.lastSnapped_ = index;
        this.lastSnappedTexture_ = item.gameObject.GetComponent<Renderer>().material.mainTexture;
        item.gameObject.GetComponent<Renderer>().material.mainTexture = this.snappedTexture_;
        SpriteText spriteText = item.gameObject.GetComponent<UIListItemContainer>().spriteText;
        spriteText.Color = Color.white;
        this.setTitleText(index);
        this.createWarnMessage(index, this.menuLists_[index].Count);
        this.menuScroll_.ScrollToItem(index, 0.01f);
        // Passing 0 as the previous panel means the status menu is hidden right away when the shop
        // opens on the medal panel.
        this.updateMedalDisplay(0, index);
        if (!this.callFromTrainingCenter_)
        {
            // Callers other than the one callFromTrainingCenter detects get a fixed panel, because
            // the category list cannot be scrolled.
            this.menuScroll_.controlIsEnabled = false;
        }
    }

    /// <summary>
    /// The medal panel is 5 with food and 4 without. Entering it hides the status menu and leaving
    /// it shows it again. Example: with food, 2 to 5 hides, 5 to 1 shows, and 2 to 3 changes
    /// nothing.
    /// </summary>
    private void updateMedalDisplay(int prevMenu, int currentMenu)
    {
        int index = this.existFood_ ? 5 : 4;
        if (prevMenu == index)
        {
            if (currentMenu != index)
            {
                this.enableStatusMenu(true);
            }
        }
        else if (currentMenu == index)
        {
            this.enableStatusMenu(false);
        }
    }

    /// <summary>
    /// Restores the old item's texture and black text, highlights the new one, and switches to its
    /// panel. The scroll check then goes back to the no-op delegate.
    /// </summary>
    protected virtual void snapped()
    {
        IUIListObject snappedItem = this.menuScroll_.SnappedItem;
        if (snappedItem != null)
        {
            if ((this.lastSnapped_ >= 0) && !(this.lastSnappedTexture_ == null))
            {
                GameObject lastItemObject = this.menuScroll_.GetItem(this.lastSnapped_).gameObject;
                lastItemObject.GetComponent<Renderer>().material.mainTexture = this.lastSnappedTexture_;
                SpriteText text = lastItemObject.GetComponent<UIListItemContainer>().spriteText;
                text.Color = Color.black;
            }
            int menu = this.lastSnapped_;
            this.lastSnapped_ = snappedItem.Index;
            this.lastSnappedTexture_ = snappedItem.gameObject.GetComponent<Renderer>().material.mainTexture;
            snappedItem.gameObject.GetComponent<Renderer>().material.mainTexture = this.snappedTexture_;
            SpriteText snappedText = snappedItem.gameObject.GetComponent<UIListItemContainer>().spriteText;
            snappedText.Color = Color.white;
            this.bringIn(snappedItem.Index);
            this.setTitleText(this.lastSnapped_);
            this.createWarnMessage(this.lastSnapped_, this.menuLists_[this.lastSnapped_].Count);
            this.checkScrollDelegate_ = new CheckScrollDelegate(this.checkScrollDummy);
            this.updateMedalDisplay(menu, this.lastSnapped_);
            // Panel 0 is never built here, since loadSpecial handles it. Other panels start
            // updateLoad on their first visit. Moving to an already built, different panel calls
            // GameContext.GC instead.
            if ((0 < this.lastSnapped_) && (this.lastSnapped_ < this.menuItems_.Length))
            {
                if (!this.loadFlags_.get(this.lastSnapped_))
                {
                    this.loadFlags_.set(this.lastSnapped_, true);
                    base.StartCoroutine(this.updateLoad(this.lastSnapped_));
                }
                else if (menu != snappedItem.Index)
                {
                    GameContext.GC();
                }
            }
        }
    }

    /// <summary>
    /// Type 1 is checked against CP and type 2 against DP. Other types use the first inventory
    /// entry with a matching type. On any shortfall a dialog is shown and false is returned. A
    /// missing item's name is looked up for the dialog, or left empty if not found.
    /// </summary>
    private bool checkPay(ObjectData pay)
    {
        GameContext instance = GameContext.instance;
        bool flag = true;
        CommonDialog.CommonDialogDB mCommonDialogDB = instance.mCommonDialogDB;
        switch (pay.mObjectType)
        {
            case 1:
                if (instance.mUserData.mGamePoint.mCP < pay.mNum)
                {
                    flag = false;
                    mCommonDialogDB.createDialog(CommonDialog.ID.NotEnoughCP, new CommonDialog.OnClickButton(this.OnCheckClickCP), true, -22f);
                }
                break;

            case 2:
                if (instance.mUserData.mGamePoint.mDP < pay.mNum)
                {
                    flag = false;
                    mCommonDialogDB.createDialog(CommonDialog.ID.NotEnoughDP, new CommonDialog.OnClickButton(this.OnCheckClickDP), true, -22f);
                }
                break;

            default:
                foreach (ObjectData data in instance.mUserData.mInventories)
                {
                    if (data.mObjectType == pay.mObjectType)
                    {
                        if (pay.mNum <= data.mNum)
                        {
                            return true;
                        }
                        break;
                    }
                }
                flag = false;
                ObjectParam.ObjectInfo info;
                if (instance.mObjectParam.TryGetObjectInfo((OBJECT_TYPE)((int)pay.mObjectType), out info))
                {
                    mCommonDialogDB.setString(CommonDialog.ParamID.OwnerName, info.mName);
                }
                else
                {
                    mCommonDialogDB.setString(CommonDialog.ParamID.OwnerName, string.Empty);
                }
                mCommonDialogDB.createDialog(CommonDialog.ID.NotEnoughItem, new CommonDialog.OnClickButton(this.OnCheckClickDP), true, -22f);
                break;
        }
        return flag;
    }

    /// <summary>
    /// Negative button numbers leave the dialog open. Button 1 also scrolls to the CP panel.
    /// </summary>
    private void OnCheckClickCP(GameObject dialog, int buttonNo)
    {
        if (buttonNo >= 0)
        {
            UnityEngine.Object.Destroy(dialog);
            if (buttonNo == 1)
            {
                this.scrollToPointMenu();
            }
        }
    }

    private void OnCheckClickDP(GameObject dialog, int buttonNo)
    {
        if (buttonNo >= 0)
        {
            UnityEngine.Object.Destroy(dialog);
        }
    }

    /// <summary>
    /// Uses the same CP panel index as createWarnMessage and updateLoad: 4 with food, 3 without.
    /// </summary>
    public virtual void scrollToPointMenu()
    {
        if (this.existFood_)
        {
            this.scrollTo(4);
        }
        else
        {
            this.scrollTo(3);
        }
    }

    /// <summary>
    /// Ignored while a purchase sequence exists. Facilities and decorations that checkPay accepts
    /// are handed to a build object and the shop closes. CP-category menus, or menus buying type 1,
    /// first go through the server purchase-limit check. Everything else starts a SeqShopping
    /// sequence.
    /// </summary>
    public void OnClickBuy(ShoppingMenu data)
    {
        if (null == this.seqBuy_)
        {
            if (((data.mCategory == 1) || ObjectUtil.isFacility(data.mBuy.mObjectType)) || ObjectUtil.isDecoration(data.mBuy.mObjectType))
            {
                if (this.checkPay(data.mPay))
                {
                    GameObject obj2 = UnityEngine.Object.Instantiate<GameObject>(this.facilityBuildPrefab_);
                    if (obj2 != null)
                    {
                        MapUnitBuildScript component = obj2.GetComponent<MapUnitBuildScript>();
                        component.createFacility(data);
                        // Cleared so OnClickClose shows the main menu, where the facility gets
                        // built, rather than reloading TrainingBoost.
                        this.callFromTrainBoost_ = false;
                        this.OnClickClose(null);
                    }
                }
            }
            else if ((data.mCategory == 5) || (data.mBuy.mObjectType == 1))
            {
                // The first check sends 0 for the birth field together with the menu ID.
                TaskBase task = new TaskBase(new CheckPurchaseLimitReqPacket
                {
                    mUserID = GameContext.instance.mUserData.mUserID,
                    mBirthYYYYMM = 0,
                    mShoppingMenuID = data.mShoppingMenuID
                });
                this.StartCoroutine(updateCheckPurchaseLimit(task, data, false));
            }
            else
            {
                this.seqBuy_ = UnityEngine.Object.Instantiate<GameObject>(this.seqShoppingPrefab_);
                SeqShopping component = this.seqBuy_.GetComponent<SeqShopping>();
                component.shoppingMenu_ = data;
                component.onFinishShopping_ = new SeqShopping.OnFinishShopping(this.endSeqShopping);
                component.scrollTo_ = new SeqShopping.ScrollToDelegate(this.scrollToPointMenu);
                component.parent_ = this;
            }
        }
    }

    /// <summary>
    /// Locks input until the purchase-limit reply arrives. On OK with a menu present, the product
    /// ID is the lower-cased bundle identifier plus ".cp{mNum}", with "ex" added for sets or when a
    /// nonzero omake exists. Example: bundle id a.b with mNum 500 and an omake gives a.b.cp500ex.
    /// </summary>
    protected IEnumerator updateCheckPurchaseLimit(TaskBase task, ShoppingMenu data, bool isSP)
    {
        UIManager.instance.LockInput();
        while (null != task)
        {
            yield return 0;
            task.Proc();
            TaskBase.TASK_STAT stat = task.GetStat();
            if (TaskBase.TASK_STAT.STAT_DONE != stat)
            {
                continue;
            }

            CheckPurchaseLimitRepPacket packet = task.GetResult() as CheckPurchaseLimitRepPacket;
            switch (packet.mServerResult.reply_code)
            {
                case SERVER_RESULT.SERVER_RESULT_OK:
                    if (data != null)
                    {
                        if (isSP)
                        {
                            if (true == InAppBilling.isSupported())
                            {
                                string productID = string.Format(Binding.GetBundleIdentifier().ToLower() + ".cp{0}ex", data.mBuy.mNum);
                                InAppBilling.getInstance().buy(productID, GameContext.instance.mUserData.mUserID.ToString());
                            }
                        }
                        else
                        {
                            if (true == InAppBilling.isSupported() && data.mBuy.mObjectType == 1)
                            {
                                ObjectData omake = null;
                                omakeMap_.TryGetValue(data.mShoppingMenuID, out omake);

                                if (omake != null && omake.mObjectType != 0)
                                {
                                    string productID = string.Format(Binding.GetBundleIdentifier().ToLower() + ".cp{0}ex", data.mBuy.mNum);
                                    InAppBilling.getInstance().buy(productID, GameContext.instance.mUserData.mUserID.ToString());
                                }
                                else
                                {
                                    string productID = string.Format(Binding.GetBundleIdentifier().ToLower() + ".cp{0}", data.mBuy.mNum);
                                    InAppBilling.getInstance().buy(productID, GameContext.instance.mUserData.mUserID.ToString());
                                }
                            }
                        }
                    }
                    break;

                case SERVER_RESULT.SERVER_RESULT_NG_PURCHASE_AGE_LIMIT:
                    CommonDialog.createInstance(false, true, false, packet.mTitle, packet.mMessage, new CommonDialog.OnClickButton(this.OnFinishPurchaseAgeLimit), null, string.Empty, true, -22f, false);
                    break;

                // The reply's current year and month arrive as a single number. Dividing by 100
                // gives the year and the remainder gives the month; both seed the birth picker.
                case SERVER_RESULT.SERVER_RESULT_NG_BIRTH_NOT_REGISTERED:
                    this.currentYear_ = packet.mCurrentYYYYMM / 100;
                    this.currentMonth_ = packet.mCurrentYYYYMM % 100;
                    CommonDialog.createInstance(false, true, false, packet.mTitle, packet.mMessage, new CommonDialog.OnClickButton(this.OnFinishAgeLimitDescription), null, string.Empty, true, -22f, false);
                    break;

                case SERVER_RESULT.SERVER_RESULT_BIRTH_REGISTERED:
                    CommonDialog.createInstance(false, true, false, packet.mTitle, packet.mMessage, new CommonDialog.OnClickButton(this.OnFinishBirthYearMonthRedisted), null, string.Empty, true, -22f, true);
                    break;
            }
            task.Term();
            task = null;
        }
        UIManager.instance.UnlockInput();
        yield break;
    }

    /// <summary>
    /// Replaces the explanation dialog with the birth year and month picker, starting at the
    /// current year and month from the server.
    /// </summary>
    private void OnFinishAgeLimitDescription(GameObject dialog, int buttonNo)
    {
        ObjectUtil.destroyGameObject(ref dialog);
        this.dialog_ = UnityEngine.Object.Instantiate<GameObject>(this.birthYeatMonthSelectWindow);
        this.dialog_.GetComponent<SellDialog>().setBirthYearMonth(new SellDialog.OnFinishDelegate(this.OnFinishSetBirthYearMonth), this.currentYear_, this.currentMonth_);
    }

    // for commercial ageLimit
    private void OnFinishSetBirthYearMonth(uint num0, uint num1)
    {
        // A year or month of 0 counts as cancelled, and nothing is sent. Otherwise they are packed
        // as year*100+month and checked with menu ID 0 and null data, so an OK reply registers the
        // birth month without buying anything.
        ObjectUtil.destroyGameObject(ref this.dialog_);
        if (num0 <= 0 || num1 <= 0)
        {
            return;
        }
        uint year = num0;
        uint month = num1;
        uint yyyyMM = year * 100 + month;
        TaskBase task = new TaskBase(new CheckPurchaseLimitReqPacket
        {
            mUserID = GameContext.instance.mUserData.mUserID,
            mBirthYYYYMM = yyyyMM,
            mShoppingMenuID = 0
        });
        this.StartCoroutine(updateCheckPurchaseLimit(task, null, false));
    }

    private void OnFinishBirthYearMonthRedisted(GameObject dialog, int buttonNo)
    {
        ObjectUtil.destroyGameObject(ref dialog);
    }

    private void OnFinishPurchaseAgeLimit(GameObject dialog, int buttonNo)
    {
        ObjectUtil.destroyGameObject(ref dialog);
    }

    /// <summary>
    /// If any menu in the set buys type 1, the first such menu goes through the purchase-limit
    /// check with isSP set. Otherwise a SeqShopping sequence handles the whole set under its
    /// combined name.
    /// </summary>
    public void OnClickBuySet(ShoppingMenu[] data)
    {
        if (null == this.seqBuy_)
        {
            ShoppingMenu task = null;
            foreach (ShoppingMenu menu2 in data)
            {
                if (menu2.mBuy.mObjectType == 1)
                {
                    task = menu2;
                    break;
                }
            }
            if (task != null)
            {
                TaskBase task2 = new TaskBase(new CheckPurchaseLimitReqPacket
                {
                    mUserID = GameContext.instance.mUserData.mUserID,
                    mBirthYYYYMM = 0,
                    mShoppingMenuID = task.mShoppingMenuID
                });
                this.StartCoroutine(updateCheckPurchaseLimit(task2, task, true));
            }
            else
            {
                this.seqBuy_ = UnityEngine.Object.Instantiate<GameObject>(this.seqShoppingPrefab_);
                SeqShopping component = this.seqBuy_.GetComponent<SeqShopping>();
                component.shoppingMenuSet_ = data;
                component.shoppingMenuSetName_ = ItemSP.createMenuSetName(data);
                component.onFinishShopping_ = new SeqShopping.OnFinishShopping(this.endSeqShopping);
                component.scrollTo_ = new SeqShopping.ScrollToDelegate(this.scrollToPointMenu);
                component.parent_ = this;
            }
        }
    }

    public void OnClickMenu(IUIObject obj)
    {
        // The clicked button sits inside a list item container, which is its parent. The list
        // scrolls to that container over 0.3 seconds.
        this.menuScroll_.ScrollToItem(obj.transform.parent.GetComponent<UIListItemContainer>(), 0.3f);
    }

    private void onClickMoveToItemHorse(IUIObject obj)
    {
        GameContext instance = GameContext.instance;
        // Param0 set to 1 tells the Item scene how to open. It is sent before the shop closes and
        // the Item scene loads additively.
        instance.sendMessage(GameContext.MessageID.Param0, 1);
        this.close();
        GameContext.loadSceneAdditive(GameContext.Scene.Item);
    }

    private void onClickMileageDetail(IUIObject obj)
    {
        WebView.openWebView(GameContext.createMileageDetailURL(), false, true, null, null);
    }

    protected virtual int getCategoryIndex(byte category)
    {
        return CategoryIndices[category];
    }

    /// <summary>
    /// Callback from SeqShopping. It always destroys the sequence; a null menu means nothing was
    /// bought. Otherwise it recounts tickets and updates the items on the purchased menu's panel.
    /// If that panel was never built, the loops find nothing.
    /// </summary>
    public void endSeqShopping(ShoppingMenu data)
    {
        ObjectUtil.destroyGameObject(ref this.seqBuy_);
        if (data != null)
        {
            if (ObjectUtil.isItemHorse(data.mBuy.mObjectType))
            {
                HorseData horseData = ObjectUtil.getHorseDataFromItemID(data.mBuy.mObjectType);
                if (horseData.IsGatchaRaceHorse())
                {
                    this.needReloadHorses_ = true;
                }
            }
            this.shopTickets_.updateNumTicket();
            this.shopTickets_.updateItems();
            if (0 < data.mCategory)
            {
                // Non-special categories are mapped to their panel through getCategoryIndex.
                UIScrollList component = this.panelScrolls_[this.getCategoryIndex(data.mCategory)];
                if (data.mBuy.mObjectType == 0x975)
                {
                    // Each deed land purchase uses one remaining deed. Items are only marked sold
                    // out when the count reaches 0, after which every 0x975 item on the panel is
                    // marked.
                    this.numDeedLand_--;
                    if (this.numDeedLand_ > 0)
                    {
                        return;
                    }
                    for (int i = 0; i < component.Count; i++)
                    {
                        ItemColumn column = component.GetItem(i).gameObject.GetComponent<ItemColumn>();
                        for (int j = 0; j < column.NumItems; j++)
                        {
                            GameObject itemObject = column.get(j);
                            if (null == itemObject)
                            {
                                continue;
                            }
                            Item item = itemObject.GetComponent<Item>();
                            if ((item != null) && (item.data_.mBuy.mObjectType == 0x975))
                            {
                                item.setSoldOut();
                            }
                        }
                    }
                }
                else if (data.mBuy.mObjectType == 0x3fc)
                {
                    // Re-evaluates every 0x3fc item against the retire cap: at 0xc7 or more they
                    // are all sold out, otherwise each checks its own state.
                    bool isRetireFull = GameContext.instance.getMaxRetireHorses() >= 0xc7;
                    for (int k = 0; k < component.Count; k++)
                    {
                        ItemColumn column = component.GetItem(k).gameObject.GetComponent<ItemColumn>();
                        for (int m = 0; m < column.NumItems; m++)
                        {
                            GameObject itemObject = column.get(m);
                            if (null == itemObject)
                            {
                                continue;
                            }
                            Item item = itemObject.GetComponent<Item>();
                            if (null == item)
                            {
                                continue;
                            }
                            if (item.data_.mBuy.mObjectType != 0x3fc)
                            {
                                continue;
                            }
                            if (isRetireFull)
                            {
                                item.setSoldOut();
                            }
                            else
                            {
                                item.checkSoldOut();
                            }
                        }
                    }
                }
                else
                {
                    for (int n = 0; n < component.Count; n++)
                    {
                        ItemColumn column = component.GetItem(n).gameObject.GetComponent<ItemColumn>();
                        for (int j = 0; j < column.NumItems; j++)
                        {
                            GameObject itemObject = column.get(j);
                            if (null == itemObject)
                            {
                                continue;
                            }
                            Item item = itemObject.GetComponent<Item>();
                            // Only the first item whose data_ equals the purchased menu is
                            // rechecked, then the method returns.
                            if ((item != null) && (item.data_ == data))
                            {
                                item.checkSoldOut();
                                return;
                            }
                        }
                    }
                }
            }
            else
            {
                // Special menus are looked up directly in panelScrolls_[0], because the category
                // is 0. Every column whose first ItemSP holds this menu is reset.
                UIScrollList scroll = this.panelScrolls_[data.mCategory];
                for (int ii = 0; ii < scroll.Count; ii++)
                {
                    IUIListObject item = scroll.GetItem(ii);
                    ItemColumn component = item.gameObject.GetComponent<ItemColumn>();
                    if ((null != component) && (null != component.get(0)))
                    {
                        ItemSP _sp = component.get(0).GetComponent<ItemSP>();
                        if ((null != _sp) && (_sp.data_ == data))
                        {
                            _sp.reset(data);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Static entry point for code outside the shop. It finds a live Scene_Shop and does nothing
    /// when no shop is open.
    /// </summary>
    public static void UpdateNumLimitsGlobal(uint shoppingMenuId)
    {
        Scene_Shop instance = UnityEngine.Object.FindObjectOfType(typeof(Scene_Shop)) as Scene_Shop;
        if (null != instance)
        {
            instance.updateNumLimits(shoppingMenuId);
        }
    }

    /// <summary>
    /// Finds the menu with this ID in user data and refreshes only special-panel items. Items are
    /// matched by menu ID rather than by the menu object, so a rewritten menu still finds its item.
    /// </summary>
    public void updateNumLimits(uint shoppingMenuId)
    {
        ShoppingMenu data = null;
        ShoppingMenu[] mShoppingMenu = GameContext.instance.mUserData.mShoppingMenu;
        foreach (ShoppingMenu menu2 in mShoppingMenu)
        {
            if ((menu2 != null) && (shoppingMenuId == menu2.mShoppingMenuID))
            {
                data = menu2;
                break;
            }
        }
        if ((data != null) && (data.mCategory == 0))
        {
            UIScrollList scroll = this.panelScrolls_[data.mCategory];
            for (int i = 0; i < scroll.Count; i++)
            {
                IUIListObject item = scroll.GetItem(i);
                ItemColumn component = item.gameObject.GetComponent<ItemColumn>();
                if ((null != component) && (null != component.get(0)))
                {
                    ItemSP _sp = component.get(0).GetComponent<ItemSP>();
                    if ((null != _sp) && (_sp.data_.mShoppingMenuID == data.mShoppingMenuID))
                    {
                        _sp.reset(data);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 保有している施設のフラグを更新してください。
    /// </summary>
    protected void checkTrainFacilities()
    {
        // Clears the deed and stable counts and the flags before rescanning, so the method can be
        // called again. Entries that are null or have facility ID 0 are ignored.
        ObjectParam mObjectParam = GameContext.instance.mObjectParam;
        this.numDeedLand_ = 0;
        this.numStables_ = 0;
        this.trainFacilityFlags_.SetAll(false);
        FacilityData[] mFacilities = GameContext.instance.mUserData.mFacilities;
        foreach (FacilityData data in mFacilities)
        {
            if ((data != null) && (data.mFacID != 0))
            {
                switch (((OBJECT_TYPE)data.mType))
                {
                    // Each training type sets the bit whose index equals its TrainFacility value,
                    // so facilityExist can read it back.
                    case OBJECT_TYPE.TRAIN_POOL:
                        this.trainFacilityFlags_.Set(0, true);
                        break;

                    case OBJECT_TYPE.TRAIN_TURF_S:
                        this.trainFacilityFlags_.Set(1, true);
                        break;

                    case OBJECT_TYPE.TRAIN_DIRT_S:
                        this.trainFacilityFlags_.Set(2, true);
                        break;

                    case OBJECT_TYPE.TRAIN_WOOD_P_S:
                        this.trainFacilityFlags_.Set(3, true);
                        break;

                    case OBJECT_TYPE.TRAIN_SLOPE_S:
                        this.trainFacilityFlags_.Set(4, true);
                        break;

                    case OBJECT_TYPE.TRAIN_TURF_W:
                        this.trainFacilityFlags_.Set(5, true);
                        break;

                    case OBJECT_TYPE.TRAIN_DIRT_W:
                        this.trainFacilityFlags_.Set(6, true);
                        break;

                    case OBJECT_TYPE.TRAIN_WOOD_P_W:
                        this.trainFacilityFlags_.Set(7, true);
                        break;

                    case OBJECT_TYPE.TRAIN_SLOPE_W:
                        this.trainFacilityFlags_.Set(8, true);
                        break;

                    case OBJECT_TYPE.TRAIN_FOREST:
                        this.trainFacilityFlags_.Set(9, true);
                        break;

                    case OBJECT_TYPE.BUILD_EXTRA_FAC:
                        this.numStables_++;
                        break;

                    default:
                        {
                            ObjectParam.ObjectInfo info;
                            // Any other facility whose object category is sell land adds one deed;
                            // Start then subtracts the inventory count.
                            if (mObjectParam.TryGetObjectInfo((OBJECT_TYPE)((int)data.mType), out info) && (info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_SELL_LAND))
                            {
                                this.numDeedLand_++;
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Maps a training facility type to its TrainFacility bit and reports whether it is owned.
    /// Every other type returns false.
    /// </summary>
    protected bool facilityExist(OBJECT_TYPE type)
    {
        TrainFacility index;
        switch (type)
        {
            case OBJECT_TYPE.TRAIN_POOL:
                index = TrainFacility.Pool;
                break;

            case OBJECT_TYPE.TRAIN_TURF_S:
                index = TrainFacility.TurfSingle;
                break;

            case OBJECT_TYPE.TRAIN_DIRT_S:
                index = TrainFacility.DirtSingle;
                break;

            case OBJECT_TYPE.TRAIN_WOOD_P_S:
                index = TrainFacility.WoodSingle;
                break;

            case OBJECT_TYPE.TRAIN_SLOPE_S:
                index = TrainFacility.SlopeSingle;
                break;

            case OBJECT_TYPE.TRAIN_TURF_W:
                index = TrainFacility.TurfDouble;
                break;

            case OBJECT_TYPE.TRAIN_DIRT_W:
                index = TrainFacility.DirtDouble;
                break;

            case OBJECT_TYPE.TRAIN_WOOD_P_W:
                index = TrainFacility.WoodDouble;
                break;

            case OBJECT_TYPE.TRAIN_SLOPE_W:
                index = TrainFacility.SlopeDouble;
                break;

            case OBJECT_TYPE.TRAIN_FOREST:
                index = TrainFacility.Forest;
                break;

            default:
                return false;
        }
        return this.trainFacilityFlags_.Get((int)index);
    }

    /// <summary>
    /// Hides the warning when the panel has items. For an empty panel it picks ShopNew, or an
    /// in-app-purchase warning on the CP panel, which is 4 with food and 3 without. Indices outside
    /// 0 to 5 hide the warning and return.
    /// </summary>
    protected void createWarnMessage(int index, int numItems)
    {
        if (numItems > 0)
        {
            if (warnMessage_ != null)
            {
                warnMessage_.SetActive(false);
            }
        }
        else
        {
            CommonWarning.KeyID none;
            switch (index)
            {
                case 0:
                    none = CommonWarning.KeyID.ShopNew;
                    break;
                
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    if (this.existFood_)
                    {
                        if (index == 4)
                        {
                            none = this.getIAPWarning();
                        }
                        else
                        {
                            none = CommonWarning.KeyID.ShopNew;
                        }
                    }else{
                        if (index == 3)
                        {
                            none = this.getIAPWarning();
                        }
                        else
                        {
                            none = CommonWarning.KeyID.ShopNew;
                        }
                    }
                    break;

                default:
                    if (warnMessage_ != null)
                    {
                        warnMessage_.SetActive(false);
                    }
                    return;
            }
            // The warning object is created once at WarnPos under the shop and reused after that,
            // being activated again rather than recreated.
            if (null == this.warnMessage_)
            {
                warnMessage_ = UnityEngine.Object.Instantiate<GameObject>(this.warnMessagePrefab_);
                warnMessage_.transform.parent = base.transform;
                warnMessage_.transform.localPosition = WarnPos;
            }
            else
            {
                warnMessage_.SetActive(true);
            }
            warnMessage_.GetComponent<CommonWarning>().set(none, null, CommonWarning.ButtonType.None, 0, false);
        }
    }

    /// <summary>
    /// WarnDisableIAP when payment permission is off or billing is unsupported; otherwise
    /// WarnInProcessIAP.
    /// </summary>
    private CommonWarning.KeyID getIAPWarning()
    {
        if (!Binding.GetPaymentsPermission())
        {
            return CommonWarning.KeyID.WarnDisableIAP;
        }
        return (InAppBilling.isSupported() ? CommonWarning.KeyID.WarnInProcessIAP : CommonWarning.KeyID.WarnDisableIAP);
    }

    /// <summary>
    /// Rate-limits shop fetches to one per 15 minutes. A negative gap, such as after the clock
    /// moves back, also triggers a fetch. Example: a last update 10 minutes ago returns null, 16
    /// minutes returns a task. The timestamp is stored when the task is created, not when it
    /// finishes.
    /// </summary>
    public static TaskBase createShopUpdateTask()
    {
        System.DateTime now = DOCMTimeUtil.getLocalNow();
        TimeSpan span = now - GameContext.instance.mShopUpdateTime;
        TaskBase task = null;
        double totalMinutes = span.TotalMinutes;
        if (totalMinutes < 0 || 15 < totalMinutes)
        {
            GameContext.instance.mShopUpdateTime = now;
            task = new TaskBase(new FetchShopDataReqPacket
            {
                mUserID = GameContext.instance.mUserData.mUserID,
                mRuntimePlatform = (UNITY_RUNTIME_PLATFORM)UnityEngine.Application.platform
            });
        }
        return task;
    }

    private static bool IAPOK()
    {
        bool flag = false;
        flag = InAppBilling.isSupported();
        return flag;
    }

    /// <summary>
    /// Base-class lookup of owned tickets, served from the counts cached by shopTickets_.
    /// </summary>
    public override uint getNumTickets(ushort type)
    {
        return this.shopTickets_.getNum(type);
    }

    private void enableStatusMenu(bool enable)
    {
        if (null != this.statusMenu_)
        {
            this.statusMenu_.SetActive(enable);
        }
    }

    /// <summary>
    /// Shows the medal count followed by a counter suffix. It is skipped if no text object is
    /// assigned.
    /// </summary>
    public void updateNumMedals()
    {
        if (null != this.numMedals_)
        {
            GameContext instance = GameContext.instance;
            uint numMedals = instance.getNumMedals();
            this.numMedals_.Text = numMedals.ToString() + "枚";
        }
    }

    // Nested Types
    public class ShopTickets
    {
        // Fields
        private List<Item> items_ = new List<Item>();
        /// <summary>
        /// 0x23c slots. Slots 0 to 571 are indexed by ticket type minus 0x97c, slot 572 holds type
        /// 0x836 and slot 573 holds type 0x838. Example: type 0x97c + 5 is stored in slot 5.
        /// </summary>
        private uint[] numTickets_ = new uint[574];
        public const int NumExtraItems = 2;
        public const int NumTickets = 0x23c;

        // Methods
        public void addItem(Item item)
        {
            this.items_.Add(item);
        }

        public uint getNum(ushort type)
        {
            // Types outside the direct range fall back to the two extra slots for 0x836 and 0x838,
            // and any other type reads as 0.
            int index = type - 0x97c;
            if ((index < 0) || (this.numTickets_.Length <= index))
            {
                if (type == 0x836)
                {
                    return this.numTickets_[572];
                }
                if (type == 0x838)
                {
                    return this.numTickets_[573];
                }
                return 0;
            }
            return this.numTickets_[index];
        }

        public void updateItems()
        {
            foreach (Item item in this.items_)
            {
                item.updateNumTicketText();
            }
        }

        /// <summary>
        /// Zeroes every slot, then copies inventory counts. Slots are assigned, not summed, so if a
        /// type appears twice the last entry wins.
        /// </summary>
        public void updateNumTicket()
        {
            for (int i = 0; i < this.numTickets_.Length; i++)
            {
                this.numTickets_[i] = 0;
            }
            ObjectData[] mInventories = GameContext.instance.mUserData.mInventories;
            foreach (ObjectData data in mInventories)
            {
                if (ObjectUtil.isGatchaTicket(data.mObjectType) || ObjectUtil.isRaceTicket(data.mObjectType))
                {
                    // Relies on every gacha or race ticket type lying in the 572 slots starting at
                    // 0x97c.
                    int index = data.mObjectType - 0x97c;
                    this.numTickets_[index] = data.mNum;
                }
                else if (data.mObjectType == 0x836)
                {
                    this.numTickets_[572] = data.mNum;
                }
                else if (data.mObjectType == 0x838)
                {
                    this.numTickets_[573] = data.mNum;
                }
            }
        }
    }

    /// <summary>
    /// A group of menus that share one shopping menu ID. menus_[0] identifies the group for find
    /// and supplies the omake key in loadSpecial.
    /// </summary>
    protected struct MenuSet
    {
        public ShoppingMenu[] menus_;
        /// <summary>
        /// Grows the array by exactly one per call, copying it through Array.Resize. This keeps the
        /// menus in the order they were added.
        /// </summary>
        public void add(ShoppingMenu menu)
        {
            int index = 0;
            if (this.menus_ == null)
            {
                this.menus_ = new ShoppingMenu[1];
            }
            else
            {
                index = this.menus_.Length;
                Array.Resize<ShoppingMenu>(ref this.menus_, this.menus_.Length + 1);
            }
            this.menus_[index] = menu;
        }

        /// <summary>
        /// Linear search over the first size sets, comparing each set's first menu ID. It returns
        /// -1 when none matches, and slots from size onward are never read.
        /// </summary>
        public static int find(int size, MenuSet[] menuSets, uint menuId)
        {
            for (int i = 0; i < size; i++)
            {
                if (menuSets[i].menus_[0].mShoppingMenuID == menuId)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    private enum MODE
    {
        WAIT,
        CONFIRM,
        BUY,
        ERROR
    }

    public enum Message
    {
        StartFood,
        StartFacility,
        StartItem,
        StartCP,
        StartMedal
    }

    /// <summary>
    /// The values are bit positions in trainFacilityFlags_, and Num is the bit count used to size
    /// it.
    /// </summary>
    protected enum TrainFacility
    {
        DirtDouble = 6,
        DirtSingle = 2,
        Forest = 9,
        Num = 10,
        Pool = 0,
        SlopeDouble = 8,
        SlopeSingle = 4,
        TurfDouble = 5,
        TurfSingle = 1,
        WoodDouble = 7,
        WoodSingle = 3
    }

    // CategoryTitleTable / CategorySubtitleTable の並び
    public enum CategoryId
    {
        Special = 0,
        Food,
        Facility,
        Item,
        Ticket,
        Medal
    }

    // 開くパネル (GameContext.MessageID.Param0。BannerScroll と同じ番号)
    public enum Panel
    {
        Food = 0,
        Facility,
        GiftBox,
        CP,
        Medal
    }

    // CategoryGatchaTitleTable の並び
    public enum CategoryGatcha
    {
        Horse = 0,
        Food,
        Special,
        Other,
        League,
        Noah
    }

    // Fields
    public const byte CategoryCP = 5;
    public const byte CategoryFacility = 1;
    public const byte CategoryPoint = 0;
    /// <summary>
    /// Static, so postStart's rewrite is shared by every shop instance. The initial order equals
    /// the layout postStart sets when a food category exists.
    /// </summary>
    private static int[] CategoryIndices = new int[] { 0, 2, 3, 1, 5, 4 };
    public static string[] CategoryTitleTable = new string[] { "オススメ", "エサ購入", "建物購入", "アイテム購入", "ＣＰ購入", "メダル交換所" };
    public static string[] CategoryGatchaTitleTable = new string[] { "馬ガチャ", "エサガチャ", "特設ガチャ", "その他", "リーグガチャ", "お得情報" };
    /// <summary>
    /// Static subtitles keyed by panel index. postStart refills them from ShoppingInfo comments
    /// each time the shop opens.
    /// </summary>
    public static string[] CategorySubtitleTable = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
    public GameObject itemPrefab_;
    public GameObject itemHorsePrefab_;
    public GameObject itemSPPrefab_;
    public GameObject itemColumnPrefab_;
    public GameObject gatchaListPrefab_;
    public UIButton closeButton_;
    public UIScrollList menuScroll_;
    public UIScrollList[] panelScrolls_;
    public GameObject[] menuItems_;
    public SESlider menuSlider_;
    public GameObject[] panels_;
    public SpriteText categoryTitle_;
    public SpriteText categorySubtitle_;
    public UIStateToggleBtn[] filterTabs_;
    public Texture2D snappedTexture_;
    public SpriteText numMedals_;
    public UIButton buttonMoveToItemHorse_;
    public UIButton buttonMileageDetail_;
    public GameObject facilityBuildPrefab_;
    public GameObject seqShoppingPrefab_;
    public GameObject warnMessagePrefab_;
    public bool callFromTrainBoost_;
    public GameObject bgmPrefab_;
    public GameObject cpLinePrefab_;
    /// <summary>
    /// Titles for the current panel layout, indexed the same way as panels_ after postStart.
    /// </summary>
    public string[] CategoryTitleTableImpl;
    public int shopLevelFeed_;
    public int shopLevelBreedingItem_;
    public int shopLevelLand_;
    public bool inTutorial_;
    private int currentPanel_;
    private GameObject statusMenu_;
    public GameObject birthYeatMonthSelectWindow;
    private GameObject dialog_;
    private uint currentYear_;
    private uint currentMonth_;
    /// <summary>
    /// Non-null while a purchase sequence runs. Buy, close and set-buy requests are ignored until
    /// endSeqShopping or OnDestroy destroys it.
    /// </summary>
    protected GameObject seqBuy_;
    /// <summary>
    /// Menu item index currently highlighted, or -1 before init.
    /// </summary>
    protected int lastSnapped_;
    protected Texture lastSnappedTexture_;
    protected float prevScrollPosition_;
    protected CheckScrollDelegate checkScrollDelegate_;
    protected int numSRAHorses_ = 0;
    /// <summary>
    /// Stable menus with a rank limit that passed the filters. createItem passes the list to the
    /// listed item when it has more than one entry.
    /// </summary>
    protected List<ShoppingMenu> stableList_ = new List<ShoppingMenu>();
    protected List<ShoppingMenu> extraFarmList_ = new List<ShoppingMenu>();
    protected List<ShoppingMenu>[] menuLists_;
    /// <summary>
    /// Deed land still purchasable. endSeqShopping decrements it per deed purchase and marks the
    /// items sold out at 0.
    /// </summary>
    protected int numDeedLand_;
    protected int numStables_;
    protected BitArray trainFacilityFlags_;
    protected Scene_Shop.ShopTickets shopTickets_ = new Scene_Shop.ShopTickets();
    protected int selectedFilterTab_;
    protected GameObject[] itemSps_;
    /// <summary>
    /// One bit per panel, set when the panel's items have been built so snapped builds each panel
    /// only once.
    /// </summary>
    protected BitFlag32 loadFlags_;
    protected GameObject warnMessage_;
    protected GameObject bgm_;
    protected bool existFood_;
    protected bool callFromTrainingCenter_;
    protected bool needReloadHorses_;
    /// <summary>
    /// Omake objects keyed by shopping menu ID, filled by payments.convert during
    /// createCategoryList.
    /// </summary>
    protected Dictionary<uint, ObjectData> omakeMap_;
    public static readonly Vector3 StatusPosition = new Vector3(0f, 271f, -3f);
    private static readonly Vector3 WarnPos = new Vector3(147f, -46f, -0.8f);

    public int NumSRAHorses
    {
        get { return numSRAHorses_; }
        set { numSRAHorses_ = value; }
    }
}
