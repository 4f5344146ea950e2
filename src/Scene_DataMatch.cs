/*
 * Runs the versus-match selection screen. A state machine in mode_ fetches opponent match lists
 * from the server, sorts them into four race categories, and rebuilds one menu entry and one
 * ticket panel per non-empty category. The menu scroll reports snaps. FixedUpdate then polls the
 * scroll position until it stops, highlights the chosen entry and fills its panel with tickets in
 * a coroutine, one per frame. Opponent icons download one at a time in Update and are pushed into
 * matching tickets. Picking a ticket checks AP or race tickets, stores the choice in GameContext,
 * fetches race init data and switches to the race scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Scene_DataMatch : MonoBehaviour {
    public Camera mainCamera_;
    public inforHorse infoHorse_;

    public UIStateToggleBtn operationButton_;
    public UIButton operationDummy_;

    public GameObject[] menus_;
    public GameObject[] panels_;
    public UIScrollList menuScroll_;
    public SESlider menuSlider_;
    public SpriteText appropriateGradeText_;

    public UIButton closeButton_;
    public UIButton buttonRaceProgram_;
    public SpriteText textTime_;

    public MainMenuATProgress mainMenuATProgress_;

    public Texture2D panelTextureLightGray0_;
    public Texture2D panelTextureLightGray1_;

    public Texture2D snappedTexture_;
    public Texture2D snappedTexture2_;
    public Texture2D snappedTexture3_;

    /// <summary>
    /// Instantiated through RaceBGMAudioManager.create in Start. The manager it returns is kept in
    /// raceBGMManager_ and is faded out or destroyed when leaving the scene.
    /// </summary>
    public GameObject raceBGMManagerPrefab_ = default(GameObject);
    public RaceBGMAudioManager raceBGMManager_;
    public GameObject ticketPrefab_ = default(GameObject);
    public GameObject limitVSExplainPrefab_ = default(GameObject);

    public WinningStreak winningStreak_ = default(WinningStreak);

    public Material chipA_;
    public Material chipB_;
    public Material blueA_;
    public Material blueB_;

    /// <summary>
    /// Signature of the per-FixedUpdate scroll check. It is swapped between checkScroll (waiting
    /// for the scroll to settle) and checkScrollDummy (idle).
    /// </summary>
    private delegate void CheckScrollDelegate();

    private GameContext gameContext_;
    /// <summary>
    /// Position in menuScroll_ of the highlighted menu entry. -1 means none is highlighted, so the
    /// next snap is always treated as new.
    /// </summary>
    private int lastSnapped_;
    /// <summary>
    /// Original texture of the highlighted entry, kept so it can be put back when the highlight
    /// moves or the menus are rebuilt.
    /// </summary>
    private Texture lastSnappedTexture_;
    private float prevScrollPosition_;
    private CheckScrollDelegate checkScrollDelegate_;

    private const string MenuTextureName_A = "shop_C_chip_A";
    private const string MenuTextureName_B = "shop_C_chip_B";
    private const string MenuTextureName_Gray1 = "gray_C_chip";
    private const string MenuTextureName_Gray2 = "gray_C_chip2";

    private const int OperationState_Normal = 1;
    private const int OperationState_Veteran = 0;

    /// <summary>
    /// Race ticket object types are counted into raceTicketCount_ at index (type -
    /// RaceTicketTypeBase). For example, type 2430 goes to slot 2. Every ticket type must fall
    /// within the RaceTicketTypeNum slots.
    /// </summary>
    private const int RaceTicketTypeBase = 2428;
    private const int RaceTicketTypeNum = 20;
    /// <summary>
    /// Growth races for a horse whose race count has reached this value ask for confirmation first,
    /// while the warning setting is on.
    /// </summary>
    private const int AgingWarningRaceCount = 29;

    private class IconEntry {
        public uint ownerID_;
        public ulong horseID_;
        public string ownerName_;
        public Texture2D icon_;
    }

    /// <summary>
    /// Fixed queue of up to MaxQueue opponent icons, filled by push after each opponent fetch.
    /// update() drives one HTTP request at a time for the entry at next_. pop() hands the finished
    /// entry out and moves on. Decoded icons stay in their entries so find() can return them later.
    /// </summary>
    private class IconDownloader {
        private const int MaxQueue = 12;
        private IconEntry[] entries_ = new IconEntry[MaxQueue];
        private int entryCount_ = 0;
        private int next_ = 0;
        private HTTP.Request request_ = null;

        public IconDownloader() {
            for (int i = 0; i < MaxQueue; ++i) {
                entries_[i] = new IconEntry();
            }
        }

        /// <summary>
        /// Resets every slot, not just the used ones, so find() cannot return icons left from an
        /// earlier opponent list.
        /// </summary>
        public void clear() {
            entryCount_ = 0;
            next_ = 0;
            request_ = null;
            for (int i = 0; i < MaxQueue; ++i) {
                entries_[i].ownerID_ = 0;
                entries_[i].horseID_ = 0;
                entries_[i].icon_ = null;
                entries_[i].ownerName_ = null;
            }
        }

        /// <summary>
        /// Linear search over all MaxQueue slots by owner and horse ID. It returns null when there
        /// is no match or when the icon has not downloaded yet.
        /// </summary>
        public Texture2D find(uint ownerID, ulong horseID) {
            for (int i = 0; i < MaxQueue; ++i) {
                if (entries_[i].ownerID_ == ownerID && entries_[i].horseID_ == horseID) {
                    return entries_[i].icon_;
                }
            }
            return null;
        }

        /// <summary>
        /// Entries beyond MaxQueue are dropped, and owner IDs below 10000 are not queued. Entries
        /// are appended in call order.
        /// </summary>
        public void push(uint ownerID, ulong horseID, string ownerName) {
            if (MaxQueue <= entryCount_) { return; }
            if (ownerID < 10000) { return; }
            entries_[entryCount_].ownerID_ = ownerID;
            entries_[entryCount_].horseID_ = horseID;
            entries_[entryCount_].ownerName_ = ownerName;
            ++entryCount_;
        }

        /// <summary>
        /// Meant to be called once after update() returns true. It advances next_ and drops the
        /// finished request so the next entry starts a new one.
        /// </summary>
        public void pop(out uint ownerID, out ulong horseID, out Texture2D icon) {
            ownerID = entries_[next_].ownerID_;
            horseID = entries_[next_].horseID_;
            icon = entries_[next_].icon_;
            ++next_;
            request_ = null;
        }

        /// <summary>
        /// Returns true only when the current entry's request has finished (with or without a
        /// decoded icon). Once next_ reaches MaxQueue it always returns false. Slots with no name
        /// or a zero ID, including unused slots past entryCount_, are skipped one per call. If no
        /// request can be created, that entry is skipped too.
        /// </summary>
        public bool update() {
            if (MaxQueue <= next_) { return false; }

            if (string.IsNullOrEmpty(entries_[next_].ownerName_) || (entries_[next_].ownerID_ == 0)) {
                ++next_;
                request_ = null;
                return false;
            }

            // The request is created lazily and sent once. Later calls only poll isDone on the
            // same request until pop() clears it.
            if (null == request_) {
                request_ = IconCacheUpdater.createGetRequest( entries_[next_].ownerName_ );
                if (null == request_) {
                    ++next_;
                    return false;
                }
                request_.Send();
            }

            if (request_.isDone) {
                if (null != entries_[next_].icon_) { return true; }

                if (null == request_.exception && null != request_.response) {
                    int statusCode = request_.response.status;
                    // Only 2xx and 3xx responses are decoded. For any other status, or an
                    // exception, the result is returned with a null icon.
                    if (200 <= statusCode && statusCode < 400) {
                        byte[] data = request_.response.Bytes;
                        entries_[next_].icon_ = ObjectUtil.createIconTexture(data);
                    }
                }
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Moves next_ past the queue, so update() returns false from then on.
        /// </summary>
        public void forceEnd() {
            next_ = MaxQueue;
        }
    }

    private IconDownloader iconDownloader_ = new IconDownloader();

    private int currentPanel_;
    /// <summary>
    /// Category whose ticket panel is being filled by updateLoadProgramTicket. -1 when no fill is
    /// running.
    /// </summary>
    private int loadingPanel_ = -1;

    /// <summary>
    /// Deactivates every active panel first, so only panels_[index] is left active afterwards.
    /// </summary>
    protected void bringIn(int index) {
        // clear inactive panels
        foreach (GameObject go in panels_) {
            if (go.activeInHierarchy) {
                go.SetActive(false);
            }
        }

        // load panel
        currentPanel_ = index;
        if (!panels_[currentPanel_].activeInHierarchy) {
            panels_[currentPanel_].SetActive(true);
        }
    }

    /// <summary>
    /// One list per race category (TypeNormal..TypeSpecialLimit), in the order the server sent
    /// them. Set to null on close, which stops the timer work in Update.
    /// </summary>
    private List<_NetTask.MatchInfo>[] matchInfos_;

    private const int TypeNormal = 0;
    private const int TypeLimit = 1;
    private const int TypeSpecial = 2;
    private const int TypeSpecialLimit = 3;
    private const int TypeNum = 4;

    /// <summary>
    /// A non-zero mRaceGrow marks the Normal/Limit pair and zero marks the Special pair. A non-zero
    /// mSpRaceID picks the Limit variant of each pair. For example, grow 0 with spRaceID 5 gives
    /// TypeSpecialLimit.
    /// </summary>
    private int getRaceType(_NetTask.MatchInfo info) {
        if (info.mRaceInfo.mRaceGrow != 0) {
            return (info.mRaceInfo.mSpRaceID != 0) ? TypeLimit : TypeNormal;
        } else {
            return (info.mRaceInfo.mSpRaceID != 0) ? TypeSpecialLimit : TypeSpecial;
        }
    }

    private void createMatchInfos(_NetTask.MatchInfo[] infos) {
        foreach (_NetTask.MatchInfo info in infos) {
            if (null == info) { continue; }
            int type = getRaceType(info);
            matchInfos_[type].Add(info);
        }
    }

    private void Awake() {
        gameContext_ = GameContext.instance;
        gameContext_.setMainCamera(mainCamera_);
    }

    /// <summary>
    /// Order matters: matchInfos_ and banners_ must be allocated before setupUI, because
    /// recreateMenus reads the lists. The opponent fetch state is entered last, once the UI exists.
    /// </summary>
    private void Start() {
        gameContext_.resetRaceRetry();
        gameContext_.mIsVSGhostMatch = false;

        mode_ = new Util.Mode<Scene_DataMatch, State>(this);
        mode_.Set(State.Init);

        matchInfos_ = new List<_NetTask.MatchInfo>[TypeNum];
        for (int i = 0; i < TypeNum; i++) {
            matchInfos_[i] = new List<_NetTask.MatchInfo>();
        }
        banners_ = new GameObject[TypeNum];

        resetOffsetTime();

        // The stored control mode defaults to Normal. It is forced back to Normal when the user is
        // not allowed Veteran control.
        gameContext_.m_race_control = PlayerPrefs.GetInt("RaceControl", OperationState_Normal);
        setOperationState(gameContext_.m_race_control);
        operationDummy_.SetValueChangedDelegate(OnClickOperationDummy);
        if (!DOCMParam.isVeteranOk(GameContext.instance.mUserData)) {
            PlayerPrefs.SetInt("RaceControl", OperationState_Normal);
            setOperationState(OperationState_Normal);
            gameContext_.m_race_control = OperationState_Normal;
        }

        raceBGMManager_ = RaceBGMAudioManager.create(raceBGMManagerPrefab_);
        raceBGMManager_.play(RaceBGMAudioManager.BGM.RaceProgram);

        setupUI();

        LevelLoader.startWipeOut();

        countRaceTicket();

        winningStreak_.initialize();

        mode_.Set(State.FetchVSUsers);
    }

    /// <summary>
    /// Rebuilds the menu scroll with one entry per non-empty category, in category order. The
    /// scroll position is therefore not the category index. With categories 1 and 3 filled, scroll
    /// items 0 and 1 stand for categories 1 and 3.
    /// </summary>
    private void recreateMenus() {
        menuScroll_.ClearList(false);
        int counter = 0;
        for (int i = 0; i < TypeNum; ++i) {
            if (0 < matchInfos_[i].Count) {
                menus_[i].SetActive(true);
                menus_[i].GetComponentInChildren<UIButton>().SetValueChangedDelegate(OnClickMenu);

                Material mat;
                if (matchInfos_[i][0].mRaceInfo.mRaceGrow != 0) {
                    // Growth categories use the chip materials and others use the blue ones. Even
                    // and odd category indices alternate between the A and B variants.
                    mat = ((i & 1) == 0)? chipA_ : chipB_;
                } else {
                    mat = ((i & 1) == 0) ? blueA_ : blueB_;
                }
                menus_[i].GetComponent<Renderer>().sharedMaterial = mat;

                menuScroll_.AddItem(menus_[i]);
                ++counter;
            } else {
                menus_[i].SetActive(false);
            }
        }

        // Keeps the previous highlight position within the new item count. For example,
        // lastSnapped_ 3 with 2 items gives 1, and -1 gives 0. lastSnapped_ is then cleared so the
        // next snap re-highlights even at the same position.
        int newSnapped = Mathf.Clamp(lastSnapped_, 0, Mathf.Max(0, menuScroll_.Count - 1));
        lastSnapped_ = -1;
        menuScroll_.ScrollToItem(newSnapped, 0.0f);
        menuSlider_.setTick(menuScroll_.Count);

        // Scrolling is allowed only when there are at least two menus to move between.
        menuScroll_.controlIsEnabled = 1 < counter;
    }

    private void setupUI() {
        AudioDB adb = gameContext_.mAudioDB;

        closeButton_.SetValueChangedDelegate(OnClickClose);
        closeButton_.soundOnClick = adb.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);

        buttonRaceProgram_.SetValueChangedDelegate(OnClickRaceProgram);
        buttonRaceProgram_.soundOnClick = adb.get(AudioDB.Category.System, (int)AudioDB.System.ok);

        menuScroll_.AddItemSnappedDelegate(MyMenuScrollSnappedDelegate);

        recreateMenus();

        // breeder
        infoHorse_.set(gameContext_.mCurrHorseData, new Vector3(-185.0f, -23.0f, -1.0f), new Vector3(1.3f, 1.1f, 1.0f));
    }

    private void resetRaceProgramTime() {
        textTime_.Text = "00:00";
    }

    private void resetOffsetTime() {
        // Random delay in seconds (between 0.2 and 3) before the refetch is triggered once the
        // program update time passes.
        offsetTime_ = UnityEngine.Random.Range(-3.0f, -0.2f);
    }

    /// <summary>
    /// Takes the earliest mDateTwrd among the first entry of each non-empty category. Stores 0 when
    /// every category is empty, which shows "00:00".
    /// </summary>
    private void updateRaceProgramTime() {
        ulong timeMin = ulong.MaxValue;
        for (int i = 0; i < matchInfos_.Length; ++i) {
            if (0 < matchInfos_[i].Count) {
                if (matchInfos_[i][0].mRaceInfo.mDateTwrd < timeMin) {
                    timeMin = matchInfos_[i][0].mRaceInfo.mDateTwrd;
                }
            }
        }
        raceProgramUpdateTime_ = (timeMin == ulong.MaxValue) ? 0 : timeMin;
    }

    /// <summary>
    /// Called every half second from Update. In Select, the opponent list is refetched once now is
    /// past the update time by more than the random offset. Until then the timer reads "00:00".
    /// Before the update time it shows the remaining minutes and seconds, for example 90 s as
    /// "01:30".
    /// </summary>
    private void setRaceProgramTime() {
        if (raceProgramUpdateTime_ <= 0) {
            resetRaceProgramTime();
            return;
        }

        DateTime updateTime = DOCMTimeUtil.fromUTC(raceProgramUpdateTime_).ToUniversalTime();
        DateTime currentTime = DOCMTimeUtil.UTCNow();

        if (updateTime <= currentTime.AddSeconds(offsetTime_) && mode_.Get() == State.Select) {
            resetOffsetTime();
            mode_.Set(State.FetchVSUsers);
        } else if (updateTime <= currentTime) {
            resetRaceProgramTime();
        } else {
            TimeSpan deltaTime = updateTime - currentTime;
            StringBuilder time = GameStatic.getTempStrBuilder();
            time.AppendFormat("{0:D2}:{1:D2}", deltaTime.Minutes, deltaTime.Seconds);
            textTime_.Text = time.ToString();
        }
    }

    private uint[] raceTicketCount_ = new uint[RaceTicketTypeNum];

    private float count_;
    private float offsetTime_;
    private GameObject[] banners_;
    private ulong raceProgramUpdateTime_;

    // Update is called once per frame
    private void Update() {
        mode_.Proc();

        // count_ keeps the remainder above 0.5 s, so the half-second ticks do not drift with
        // uneven frame times.
        if (matchInfos_ != null) {
            count_ += Time.deltaTime;
            if (0.5f < count_) {
                count_ -= 0.5f;
                setRaceProgramTime();
                winningStreak_.update();
            }
        }

        // Each finished icon is applied only to the matching ticket in the currently shown panel.
        // Tickets in other panels can fetch it later through findIcon.
        if (iconDownloader_.update()) {
            uint ownerID;
            ulong horseID;
            Texture2D icon;
            iconDownloader_.pop(out ownerID, out horseID, out icon);
            if (null != icon) {
                UIScrollList uiList = panels_[currentPanel_].GetComponent<UIScrollList>();
                for (int i = 0; i < uiList.Count; ++i) {
                    TicketDataMatch ticket = uiList.GetItem(i).gameObject.GetComponent<TicketDataMatch>();
                    if (null == ticket) { continue; }
                    uint ticketOwnerID;
                    ulong ticketHorseID;
                    ticket.getID(out ticketOwnerID, out ticketHorseID);
                    if (ownerID == ticketOwnerID &&  horseID == ticketHorseID) {
                        ticket.setIcon(icon);
                        break;
                    }
                }
            }
        }
    }

    private void FixedUpdate() {
        if (null != checkScrollDelegate_) {
            checkScrollDelegate_();
        }
    }

    private void OnDestroy() {
        ObjectUtil.destroyTask(ref task_);
        GameStatic.clearRaceRegulationStringBuilder();
    }

    /// <summary>
    /// A snap is only a signal that the scroll stopped near an item. The real handling waits in
    /// checkScroll until the position stops changing.
    /// </summary>
    private void MyMenuScrollSnappedDelegate(IUIListObject item) {
        prevScrollPosition_ = menuScroll_.ScrollPosition;
        checkScrollDelegate_ = checkScroll;
    }

    private void checkScrollDummy() {
    }

    /// <summary>
    /// Runs every FixedUpdate after a snap. When the position moves less than 0.0005 between two
    /// steps, the scroll counts as settled and snapped() runs, which switches the check back to the
    /// dummy.
    /// </summary>
    private void checkScroll() {
        float distance = Mathf.Abs(menuScroll_.ScrollPosition - prevScrollPosition_);
        prevScrollPosition_ = menuScroll_.ScrollPosition;
        if (distance < 0.0005f) {
            snapped();
        }
    }

    /// <summary>
    /// Restores the saved texture and black label on the highlighted entry before the menus are
    /// rebuilt. Clearing lastSnappedTexture_ stops snapped() from restoring it a second time.
    /// </summary>
    private void resetMenuTexture() {
        if (0 <= lastSnapped_ && null != lastSnappedTexture_) {
            GameObject root = menuScroll_.GetItem(lastSnapped_).gameObject;
            root.GetComponent<Renderer>().material.mainTexture = lastSnappedTexture_;
            UIListItemContainer container = root.GetComponent<UIListItemContainer>();
            SpriteText st = container.spriteText;
            st.Color = Color.black;
        }
        lastSnappedTexture_ = null;
    }

    /// <summary>
    /// Highlights the settled menu entry. It restores the previous entry, saves this entry's
    /// texture and swaps in a highlight texture chosen by the original texture's name. It then maps
    /// the scroll position back to a category and shows that panel.
    /// </summary>
    private void snapped() {
        IUIListObject tgt = menuScroll_.SnappedItem;
        if (tgt == null) { return; }

        if (tgt.Index == lastSnapped_) {
            return;
        }

        if (0 <= lastSnapped_ && null != lastSnappedTexture_) {
            GameObject item = menuScroll_.GetItem(lastSnapped_).gameObject;
            item.GetComponent<Renderer>().material.mainTexture = lastSnappedTexture_;
            UIListItemContainer container = item.GetComponent<UIListItemContainer>();
            SpriteText st = container.spriteText;
            st.Color = Color.black;
        }
        lastSnapped_ = tgt.Index;

        lastSnappedTexture_ = tgt.gameObject.GetComponent<Renderer>().material.mainTexture;
        if (lastSnappedTexture_.name == MenuTextureName_A || lastSnappedTexture_.name == MenuTextureName_B) {
            tgt.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;
        } else if (lastSnappedTexture_.name == MenuTextureName_Gray1 || lastSnappedTexture_.name == MenuTextureName_Gray2) {
            tgt.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture3_;
        } else {
            tgt.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture2_;
        }

        SpriteText st2 = tgt.gameObject.GetComponent<UIListItemContainer>().spriteText;
        st2.Color = Color.white;

        // Walks the non-empty categories, counting scroll positions, until it reaches
        // lastSnapped_. For example, with categories 0 and 2 empty and position 1, target becomes
        // 3.
        int target = 0;
        for (int i = 0; i < matchInfos_.Length; ++i) {
            if (0 < matchInfos_[i].Count) {
                if (target == lastSnapped_) {
                    target = i;
                    break;
                }
                ++target;
            }
        }

        bringIn(target);
        checkScrollDelegate_ = checkScrollDummy;

        if (0 <= target && target < panels_.Length) {
            // The grade note is shown only for categories whose races have a non-zero mRaceGrow.
            if (matchInfos_[target] != null && 0 < matchInfos_[target].Count && matchInfos_[target][0].mRaceInfo.mRaceGrow != 0) {
                appropriateGradeText_.Text = "戦績に反映されます";
                appropriateGradeText_.gameObject.SetActive(true);
            } else {
                appropriateGradeText_.gameObject.SetActive(false);
            }

            UIScrollList uiList = panels_[target].GetComponent<UIScrollList>();
            // A panel is filled only once, when first shown empty. A fill still running for
            // another panel is stopped and that panel is cleared, so it refills from the start
            // when next shown.
            if (uiList.Count <= 0) {
                if (0 <= loadingPanel_ && loadingPanel_ != target) {
                    panels_[loadingPanel_].GetComponent<UIScrollList>().ClearList(true);
                }
                StopAllCoroutines();
                loadingPanel_ = target;
                StartCoroutine(updateLoadProgramTicket(target));
            }
        } else {
            appropriateGradeText_.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns null until that opponent's icon has been downloaded.
    /// </summary>
    public Texture2D findIcon(_NetTask.MatchInfo info) {
        return iconDownloader_.find(info.mRaceUser.mUserID, info.mHorseData.mUniqueID);
    }

    private void OnClickMenu(IUIObject obj) {
        menuScroll_.ScrollToItem(obj.transform.parent.GetComponent<UIListItemContainer>(), 0.3f);
    }

    /// <summary>
    /// The toggle's state numbering is the inverse of the control constants. Veteran (0) shows
    /// toggle state 1, and Normal (1) shows toggle state 0.
    /// </summary>
    private void setOperationState(int i) {
        i = (i == OperationState_Veteran) ? OperationState_Normal : OperationState_Veteran;
        if (operationButton_.StateNum != i) {
            operationButton_.SetToggleState(i);
        }
    }

    /// <summary>
    /// Users allowed Veteran control get a confirm dialog whose wording depends on the current
    /// toggle state. Other users get the toggle reset to Normal and an unlock error.
    /// </summary>
    private void OnClickOperationDummy(IUIObject obj) {
        CommonDialog.CommonDialogDB db = gameContext_.mCommonDialogDB;
        if (DOCMParam.isVeteranOk(GameContext.instance.mUserData)) {
            if (operationButton_.StateNum == OperationState_Veteran) {
                db.createDialog(CommonDialog.ID.ChangeOperation, OnClickDialogChangeOperation, true, -22.0f);
            } else {
                db.createDialog(CommonDialog.ID.ChangeOperationAssist, OnClickDialogChangeOperation, true, -22.0f);
            }
        } else {
            setOperationState(OperationState_Normal);
            db.createDialog(CommonDialog.ID.ErrorUnlockOp, OnClickDialogUnlockOperation, true, -22.0f);
        }
    }

    /// <summary>
    /// On button 1, the toggle's current state number becomes the new control value and the toggle
    /// flips to match. For example, toggle state 1 (Veteran shown) stores Normal and sets the
    /// toggle to 0. The value is saved to PlayerPrefs at once.
    /// </summary>
    private void OnClickDialogChangeOperation(GameObject dialog, int buttonNo) {
        if (buttonNo == 1) {
            int oldValue = (operationButton_.StateNum == OperationState_Normal) ? OperationState_Normal : OperationState_Veteran;
            setOperationState(oldValue);
            gameContext_.m_race_control = oldValue;
            PlayerPrefs.SetInt("RaceControl", gameContext_.m_race_control);
        }
        ObjectUtil.destroyGameObject(ref dialog);
    }

    private void OnClickDialogUnlockOperation(GameObject dialog, int buttoNo) {
        ObjectUtil.destroyGameObject(ref dialog);
    }

    /// <summary>
    /// Nulling matchInfos_ stops the half-second timer in Update, so no refetch is started while
    /// the scene changes.
    /// </summary>
    private void OnClickClose(IUIObject obj) {
        if (raceBGMManager_) {
            raceBGMManager_.destroy();
            raceBGMManager_ = null;
        }

        StopAllCoroutines();

        matchInfos_ = null;

        PlayerPrefs.SetInt("RaceControl", gameContext_.m_race_control);
        gameContext_.ChangeScene(GameContext.Scene.Main);
    }

    private void OnClickRaceProgram(IUIObject obj) {
        WebView.openWebView(GameContext.createVSRaceProgramPageURL(), false, false, OnCloseRaceProgram, null);
    }

    private void OnCloseRaceProgram() {
    }

    private void destroyBanners() {
        for (int i = 0; i < TypeNum; i++) {
            ObjectUtil.destroyGameObject(ref banners_[i]);
        }
    }

    /// <summary>
    /// Replaces this category's banner holder: a child object named "load" that owns the
    /// WebTexture. The WebTexture loads the banner image into the sprite of the returned banner
    /// object. The caller adds that object to the scroll list. The date text is empty for
    /// TypeSpecial.
    /// </summary>
    private GameObject createVSBanner(DateTime timeFrom, DateTime timeTo, int category) {
        ObjectUtil.destroyGameObject(ref banners_[category]);
        banners_[category] = new GameObject("load");
        banners_[category].transform.parent = transform;

        GameObject bannerObj = UnityEngine.Object.Instantiate(limitVSExplainPrefab_) as GameObject;

        Transform explain = bannerObj.transform.FindChild("Text_date");
        if (null != explain) {
            explain.GetComponent<SpriteText>().Text = (category == TypeSpecial) ? string.Empty : DOCMStringUtil.getRaceTimePeriod(timeFrom, timeTo);
        }

        SimpleSprite simpleSprite = bannerObj.GetComponent<SimpleSprite>();

        WebTexture webTexture = banners_[category].AddComponent<WebTexture>();
        webTexture.sprite_ = simpleSprite;

        switch (category) {
            case TypeLimit:
                webTexture.path_ = GameContext.instance.mResourceServerURL + "/banner_limited_vs.png";
                break;
            case TypeSpecial:
                webTexture.path_ = GameContext.instance.mResourceServerURL + "/banner_special_vs.png";
                break;
            case TypeSpecialLimit:
                webTexture.path_ = GameContext.instance.mResourceServerURL + "/banner_limited_special_vs.png";
                break;
        }
        webTexture.reload();
        return bannerObj;
    }

    /// <summary>
    /// Fills a category's panel: a banner first for non-normal categories, then one ticket per
    /// match. It yields a frame after the banner and after each ticket to spread the work. The
    /// slider is resized after each add. loadingPanel_ is cleared only when the fill completes.
    /// </summary>
    IEnumerator updateLoadProgramTicket(int category) {
        if (matchInfos_[category].Count <= 0) {
            yield break;
        }

        List<_NetTask.MatchInfo> matchInfos = matchInfos_[category];
        UIScrollList scroll = panels_[category].GetComponent<UIScrollList>();
        CustomSlider slider = scroll.GetComponent<CustomSlider>();

        if (category != TypeNormal) {
            DateTime timeTo = DOCMTimeUtil.fromUTC(matchInfos[0].mOpenTwrd);
            DateTime timeFrom = DOCMTimeUtil.fromUTC(matchInfos[0].mOpenFrom);

            GameObject bannerObj = createVSBanner(timeFrom, timeTo, category);
            scroll.AddItem(bannerObj);
        }

        yield return 0;

        foreach (_NetTask.MatchInfo matchInfo in matchInfos) {
            GameObject go = UnityEngine.Object.Instantiate(ticketPrefab_) as GameObject;

            TicketDataMatch ticketDataMatch = go.GetComponent<TicketDataMatch>();
            ticketDataMatch.setMatchInfo(matchInfo, raceTicketCount_);

            scroll.AddItem(go);
            slider.setSliderSize();

            yield return 0;
        }
        loadingPanel_ = -1;
        GameContext.unloadAssets();
    }

    /// <summary>
    /// Checks the cost first. AP races compare the need against mAP plus mExAP. Other races must
    /// need a known race-ticket object and enough tickets of it. Then it checks the growth lock and
    /// the race program lookup. Any failure returns early. Some failures show a dialog and some
    /// return silently.
    /// </summary>
    public void OnClickRaceSelect(_NetTask.MatchInfo matchInfo) {
        _NetTask.RaceInformation raceInfo = matchInfo.mRaceInfo;

        if (raceInfo.mNeedObject.mObjectType == (int)_NetTask.OBJECT_TYPE.ITEM_AP) {
            uint haveAP = gameContext_.mUserData.mGamePoint.mAP + gameContext_.mUserData.mGamePoint.mExAP;

            if (raceInfo.mNeedObject.mNum > haveAP) {
                CommonError.createDialog(CommonError.Error.AP, OnClickErrorAP);
                return;
            }
        } else {
            ObjectParam.ObjectInfo objInfo;

            if (!gameContext_.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)raceInfo.mNeedObject.mObjectType, out objInfo)) {
                return;
            }

            if (objInfo.mObjectCategory != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RACE_TICKET) {
                return;
            }

            // Ticket slot as filled by countRaceTicket, so the count is only as current as the
            // last countRaceTicket call.
            uint tktNum = raceTicketCount_[raceInfo.mNeedObject.mObjectType - RaceTicketTypeBase];

            if (raceInfo.mNeedObject.mNum > tktNum) {
                CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;
                db.setString(CommonDialog.ParamID.ItemName, objInfo.mName);
                db.createDialog(CommonDialog.ID.NotEnoughRaceTicket, OnClickErrorRaceTicket, true, -22.0f);
                return;
            }
        }

        if (gameContext_.mCurrHorseData.mGrowLock != 0 && 0 < matchInfo.mRaceInfo.mRaceGrow) {
            CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;
            db.createDialog(CommonDialog.ID.LockHorse, OnClickErrorRaceTicket, true, -22.0f);
            return;
        }

        DOCMParam.RaceProgram raceProgram;
        if (!gameContext_.mRaceParam.TryGetRaceProgram((uint)raceInfo.mRaceID, out raceProgram)) {
            return;
        }

        // The choice is stored in GameContext before the dialog opens, because
        // OnClickConfirmAgingRace proceeds from those stored values.
        if (GameStatic.isWarningRaceSelect() && AgingWarningRaceCount <= gameContext_.mCurrHorseData.mRaceCount && 0 < matchInfo.mRaceInfo.mRaceGrow) {
            gameContext_.mCurrRaceInfomation = raceInfo;
            gameContext_.mCurrRaceProgram = raceProgram;
            gameContext_.mCurrMatchInfo = matchInfo;

            CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;
            GameObject dialog = db.createDialog(CommonDialog.ID.ConfirmAgingRace, OnClickConfirmAgingRace, true, -22.0f);
            CommonDialog comDlg = dialog.GetComponent<CommonDialog>();
            comDlg.addCheckBox("checkBox", 0.0f);

        } else { 
            gameContext_.mCurrRaceInfomation = raceInfo;
            gameContext_.mCurrRaceProgram = raceProgram;
            gameContext_.mCurrMatchInfo = matchInfo;
            mode_.Set(State.FetchRaceData);
        }
    }

    private void OnClickErrorAP(GameObject dialog, int buttonNo) {
        // Negative button numbers are ignored and leave the dialog open. Button 1 fades the BGM
        // and opens the shop additively, with the gift box panel requested through Param0.
        if (0 <= buttonNo) {
            ObjectUtil.destroyGameObject(ref dialog);
            if (buttonNo == 1) {
                raceBGMManager_.startFadeOut(RaceBGMAudioManager.BGM.RaceProgram);
                gameContext_.sendMessage(GameContext.MessageID.Param0, (int)Scene_Shop.Panel.GiftBox);
                GameContext.loadSceneAdditive(GameContext.Scene.Shop);
            }
        }
    }

    private void OnClickErrorRaceTicket(GameObject dialog, int buttonNo) {
        if (0 <= buttonNo) {
            ObjectUtil.destroyGameObject(ref dialog);
        }
    }

    /// <summary>
    /// Button 1 goes on to fetch race data with the choice stored by OnClickRaceSelect. Any other
    /// button clears it. A checked box turns the warning off for later selections, whichever button
    /// was pressed.
    /// </summary>
    private void OnClickConfirmAgingRace(GameObject dialog, int buttonNo) {
        if (0 <= buttonNo) {
            if (buttonNo == 1) {
                // gameContext_ has addtional infomation to execute race. so, these should not be purgeged.

                mode_.Set(State.FetchRaceData);


            } else {
                gameContext_.mCurrRaceInfomation = null;
                gameContext_.mCurrRaceProgram = null;
                gameContext_.mCurrMatchInfo = null;
            }

            Transform checkbox = dialog.transform.FindChild("checkBox");
            if (null != checkbox && checkbox.GetComponent<UIStateToggleBtn>().StateNum == 1) {
                GameStatic.setWarningRaceSelect(false);
            }

            ObjectUtil.destroyGameObject(ref dialog);
        }
    }

    /// <summary>
    /// Rebuilds the per-type ticket totals from the inventory. Duplicate entries of the same type
    /// add up, and objects outside the race-ticket category are ignored.
    /// </summary>
    public void countRaceTicket() {
        Array.Clear(raceTicketCount_, 0, raceTicketCount_.Length);

        ObjectParam.ObjectInfo objInfo;

        foreach (_NetTask.ObjectData objData in gameContext_.mUserData.mInventories) {
            if (null == objData) { continue;  }

            if (!gameContext_.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objData.mObjectType, out objInfo)) {
                continue;
            }

            if (objInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RACE_TICKET) {
                int idx = objData.mObjectType - RaceTicketTypeBase;
                raceTicketCount_[idx] += objData.mNum;
            }
        }
    }

    // ステートマシン

    private enum State {
        Init = 0,
        FetchVSUsers,
        Select,
        FetchRaceData,
        Term,
        End
    }

    private Util.Mode<Scene_DataMatch, State> mode_;

    private _NetTask.TaskBase task_;

    /// <summary>
    /// Locks input for the whole fetch. Any previous task is destroyed before the new request is
    /// built, and the timer shows "00:00" until new times arrive.
    /// </summary>
    private void FetchVSUsers_Init() {
        UIManager.instance.LockInput();
        _NetTask.FetchVsUsersReqPacket packet = new _NetTask.FetchVsUsersReqPacket();
        packet.mUserID = gameContext_.mUserData.mUserID;
        packet.mHorseID = gameContext_.mCurrHorseData.mUniqueID;

        ObjectUtil.destroyTask(ref task_);
        task_ = new _NetTask.TaskBase(packet);

        resetRaceProgramTime();
    }

    /// <summary>
    /// Whether it succeeds or fails, the flow returns to Select. On failure, the current lists,
    /// panels and icons are kept. Only an OK reply replaces them.
    /// </summary>
    private void FetchVSUsers_Proc() {
        task_.Proc();

        switch (task_.GetStat()) {
        case _NetTask.TaskBase.TASK_STAT.STAT_DONE: {
            _NetTask.FetchVsUsersRepPacket packet = task_.GetResult() as _NetTask.FetchVsUsersRepPacket;
            if (packet.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
                // data clear
                for (int i = 0; i < panels_.Length; ++i) {
                    matchInfos_[i].Clear();
                    panels_[i].GetComponent<UIScrollList>().ClearList(true);
                }

                // data set
                createMatchInfos(packet.mMatchInfo);

                iconDownloader_.clear();
                foreach (_NetTask.MatchInfo matchInfo in packet.mMatchInfo) {
                    if (null == matchInfo) { continue; }
                    iconDownloader_.push(matchInfo.mRaceUser.mUserID, matchInfo.mHorseData.mUniqueID, matchInfo.mRaceUser.mUserName);
                }

                // reset banner and menu
                destroyBanners();
                // Must run before recreateMenus, while lastSnapped_ still points at the
                // highlighted item in the old list.
                resetMenuTexture();

                recreateMenus();

                updateRaceProgramTime();
            }
            mode_.Set(State.Select);
        }
        break;
        case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
            mode_.Set(State.Select);
            break;
        }
    }

    /// <summary>
    /// Unlocks the input locked in FetchVSUsers_Init.
    /// </summary>
    private void FetchVSUsers_Term() {
        ObjectUtil.destroyTask(ref task_);
        UIManager.instance.UnlockInput();
    }

    /// <summary>
    /// Builds the race init request from the choice stored by OnClickRaceSelect. m_raceInitData is
    /// cleared first so no stale data reaches the race scene.
    /// </summary>
    private void FetchRaceData_Init() {
        UIManager.instance.LockInput();

        gameContext_.m_raceInitData = null;
        _NetTask.FetchRaceInitDataReqPacket packet = new _NetTask.FetchRaceInitDataReqPacket();

        packet.mUserID = gameContext_.mUserData.mUserID;                                            // ユーザーID
        packet.mRaceID = gameContext_.mCurrRaceInfomation.mRaceID;                                  // 選択したレースID
        packet.mHorseID = gameContext_.mCurrHorseData.mUniqueID;                                    // 育成馬のユニークID
        packet.mCategory = (_NetTask.RaceCategory)gameContext_.mCurrRaceInfomation.mCategory;       // レースカテゴリ
        packet.mWinItem = gameContext_.mCurrRaceInfomation.mWinItem.mObjectType;                    // 勝利報酬アイテムID(賞金以外)
        packet.mSpRaceID = gameContext_.mCurrRaceInfomation.mSpRaceID;                              // スペシャルレース
        packet.mVsGhostID = gameContext_.mCurrMatchInfo.mGhostID;                                   // VSゴーストID
        packet.mVsUserID = gameContext_.mCurrMatchInfo.mRaceUser.mUserID;                           // VSユーザーID

        task_ = new _NetTask.TaskBase(packet);

        if (null != mainMenuATProgress_) {
            mainMenuATProgress_.disableUpdate();
        }

        winningStreak_.set();
    }

    /// <summary>
    /// On OK, syncs user data from the request and reply, stores the init data, marks a ghost match
    /// and passes the opponent icon (possibly null) to the race scene. A missing-race-data reply
    /// refetches the opponent list. Other replies and errors return to Select. The task is
    /// destroyed in every finished case.
    /// </summary>
    private void FetchRaceData_Proc() {
        task_.Proc();

        switch (task_.GetStat()) {
            case _NetTask.TaskBase.TASK_STAT.STAT_DONE: {
                _NetTask.FetchRaceInitDataRepPacket packet = task_.GetResult() as _NetTask.FetchRaceInitDataRepPacket;
                if (packet.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
                    gameContext_.m_block_reload_server_time = true;
                    _NetTask.FetchRaceInitDataReqPacket req = task_.GetRequest() as _NetTask.FetchRaceInitDataReqPacket;
                    new _NetTask.DataSyncHelper(gameContext_.mUserData).Update(req, packet);

                    gameContext_.m_raceInitData = packet;

                    gameContext_.mIsVSGhostMatch = true;

                    Texture2D icon = iconDownloader_.find(gameContext_.mCurrMatchInfo.mRaceUser.mUserID, gameContext_.mCurrMatchInfo.mHorseData.mUniqueID);
                    gameContext_.sendMessage(GameContext.MessageID.VisitingData, icon);

                    mode_.Set(State.Term);
                } else if (packet.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_RACEDATA_NOT_FOUND) {
                    mode_.Set(State.FetchVSUsers);
                } else {
                    // マッチングできませんでした
                    mode_.Set(State.Select);
                }
                ObjectUtil.destroyTask(ref task_);
            }
            break;
        case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
            ObjectUtil.destroyTask(ref task_);
            mode_.Set(State.Select);
            break;
        }
    }

    private void FetchRaceData_Term() {
        UIManager.instance.UnlockInput();
    }

    /// <summary>
    /// Saves the control mode and starts the BGM fade. Term_Proc then waits for the wipe before
    /// changing scene.
    /// </summary>
    private void Term_Init() {
        PlayerPrefs.SetInt("RaceControl", gameContext_.m_race_control);
        raceBGMManager_.startFadeOut(RaceBGMAudioManager.BGM.RaceProgram);
    }

    public void Term_Proc() {
        // Switches only when no level loader exists or it has reached WaitWipeOut. Entering End
        // stops this from running again.
        if (!LevelLoader.exist() || LevelLoader.getState >= LevelLoader.State.WaitWipeOut) {
            gameContext_.ChangeScene(GameContext.Scene.RaceMain);
            gameContext_.mIsTimeBonus = false;
            gameContext_.mIsWinningStreakBonus = WinningStreak.isVSBonus();
            mode_.Set(State.End);
        }
    }
}
