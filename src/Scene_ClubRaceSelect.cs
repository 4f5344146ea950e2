/*
 * Drives the online race selection screen for the current horse. Start wires the buttons and
 * music, then Update steps a hand-driven fetch coroutine that asks the server for race parameters.
 * Once a reply arrives, the club, open (rank then growth) and private panels are redrawn every
 * half second from the schedules in netRaceParam_. Each panel keeps its current RaceInformation by
 * reference: a different race triggers a full setMatchInfo, while an unchanged one only
 * re-evaluates its entry button. Entry buttons follow a per-Match wish flag that
 * updateEnableAllEntryButton applies every frame, and they are forced off while a fetch is
 * pending. Clicking an entry runs AP, horse and aging checks, sometimes through chained dialogs,
 * then passes parameters through GameContext messages and changes scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using _NetTask;

public class Scene_ClubRaceSelect : MonoBehaviour
{
    /// <summary>
    /// Values stored in GameContext.m_race_control and in the RaceControl preference; the toggle
    /// button shows the opposite state number, see setOperationState.
    /// </summary>
    private const int OperationState_Normal = 1;
    private const int OperationState_Veteran = 0;
    /// <summary>
    /// Shared period in seconds for the panel refresh in Update and for the throttle between fetch
    /// attempts in startFetchNetRaceProgram.
    /// </summary>
    private const float MaxFetchWaitTime = 0.5f;

    public GameObject clubRoomIDDialogPrefab_;
    public GameObject privateInviteDialogPrefab_;
    public UIButton buttonDebug_;
    public UnityEngine.Camera mainCamera_;
    public inforHorse infoHorse_;
    public UIButton buttonClose_;
    public UIButton buttonRaceProgram_;
    public UIButton buttonRaceProgramWorldMatch_;
    public UIButton buttonRaceProgramPrivateMatch_;
    public UIButton buttonRaceProgram_2;
    public UIButton buttonRaceProgramWorldMatch_2;
    public UIButton buttonRaceProgramPrivateMatch_2;
    public UIButton buttonOffline_;
    public SpriteText textOpenRankDate_;
    public SpriteText textOpenGrowDate_;
    public ClubHorseSelect clubHorseSelect_;
    public GameObject textClubMatchOpen_;
    public TimeBonus timeBonus_;
    public SpecialHorses specialHorses_;
    public GameObject raceBGMManagerPrefab_;
    public RaceBGMAudioManager raceBGMManager_;
    /// <summary>
    /// Indexed by position: 0 is the club panel, 1 the open panel fed by the rank and growth
    /// arrays, 2 the private room panel; Start and the update methods need at least three entries.
    /// </summary>
    public Match[] matches_;
    public GameObject rankUpMatch_;
    public GameObject rankDownMatch_;

    [System.Serializable]
    public class Match
    {
        public SpriteText textSchedule_;
        public SpriteText textTime_;
        public SpriteText textRaceName_;
        public SpriteText textRace_;
        public SpriteText textPrize_;
        public SpriteText textExtra_;
        public SpriteText prizePerticipation_;
        public SpriteText prizeClubWinning_;
        public SpriteText prizeFirst_;
        public UIButton buttonInvite_;
        public UIButton buttonEntry_;
        public UIButton buttonHelp_;
        public UIButton buttonRegId_;
        public SimpleSprite iconAT_;
        public SpriteText textAT_;
        public SimpleSprite iconAT2_;
        public SpriteText textAT2_;
        public SpriteText message_;
        public SpriteText textEP_;
        public GameObject title1_;
        public GameObject title2_;

        /****ここから　出走登録最終週　救済措置****/
        public GameObject RaceProgram_RegID_YES;
        /// <summary>
        /// setMatchInfo swaps the y positions of the YES and NO objects between plus and minus
        /// 286.4028, depending on whether checkmRaceRegID returned a warning text.
        /// </summary>
        public GameObject RaceProgram_RegID_NO;
        /// <summary>
        /// Holds the warning text from checkmRaceRegID; setMatchInfo hides it and the panel's
        /// registration button toggles it.
        /// </summary>
        public GameObject mask_text_obj;
        public SpriteText mask_text_text;
        /****ここまで********/

        public bool isEntryButtonEnabled;
    }

    /// <summary>
    /// Operation mode toggle: a dummy button catches taps, a confirmation dialog applies the
    /// change, and the result is kept both in GameContext.m_race_control and in the RaceControl
    /// preference.
    /// </summary>
    [System.Serializable]
    public class RaceControl
    {
        public UIStateToggleBtn operationButton_;
        public UIButton operationDummy_;

        /// <summary>
        /// Restores the saved mode (default normal) onto the toggle. When DOCMParam.isVeteranOk
        /// refuses the user, the mode is forced back to normal and the preference is rewritten, so
        /// a saved veteran value is not kept for that user.
        /// </summary>
        public void initialize()
        {
            GameContext gameContext = GameContext.instance;
            gameContext.m_race_control = PlayerPrefs.GetInt("RaceControl", OperationState_Normal);

            setOperationState(gameContext.m_race_control);

            operationDummy_.SetValueChangedDelegate(onClickOperationDummy);

            if (!DOCMParam.isVeteranOk(GameContext.instance.mUserData))
            {
                PlayerPrefs.SetInt("RaceControl", OperationState_Normal);
                setOperationState(OperationState_Normal);
                gameContext.m_race_control = OperationState_Normal;
            }
        }

        /// <summary>
        /// Maps the stored value onto the toggle's opposite state number: stored 1 (normal) sets
        /// toggle state 0, and stored 0 (veteran) sets state 1. The parameter is overwritten with
        /// that number, and SetToggleState is skipped when the toggle already matches.
        /// </summary>
        private void setOperationState(int i)
        {
            int operationStateNum;
            if (i == OperationState_Veteran)
            {
                operationStateNum = OperationState_Normal;
            }
            else
            {
                operationStateNum = OperationState_Veteran;
            }
            i = operationStateNum;
            if (operationButton_.StateNum != i)
            {
                operationButton_.SetToggleState(i);
            }
        }

        /// <summary>
        /// For users passing isVeteranOk, it only opens a confirmation dialog chosen by the current
        /// toggle state; the change itself happens in onClickDialogChangeOperation. Other users are
        /// reset to normal and shown the unlock error.
        /// </summary>
        private void onClickOperationDummy(IUIObject obj)
        {
            GameContext gameContext = GameContext.instance;
            CommonDialog.CommonDialogDB commonDialogDB = gameContext.mCommonDialogDB;
            if (DOCMParam.isVeteranOk(gameContext.mUserData))
            {
                if (operationButton_.StateNum == OperationState_Veteran)
                {
                    commonDialogDB.createDialog(CommonDialog.ID.ChangeOperation, onClickDialogChangeOperation, true, -22f);
                }
                else
                {
                    commonDialogDB.createDialog(CommonDialog.ID.ChangeOperationAssist, onClickDialogChangeOperation, true, -22f);
                }
            }
            else
            {
                setOperationState(OperationState_Normal);
                commonDialogDB.createDialog(CommonDialog.ID.ErrorUnlockOp, onClickDialogUnlockOperation, true, -22f);
            }
        }

        /// <summary>
        /// On button 1 the mode flips. From toggle 0, operationStateNum is 0, setOperationState(0)
        /// moves the toggle to 1, and 0 (veteran) is stored. From toggle 1, the toggle goes to 0
        /// and 1 is stored. Any button destroys the dialog.
        /// </summary>
        private void onClickDialogChangeOperation(GameObject dialog, int buttonNo)
        {
            if (buttonNo == 1)
            {
                int operationStateNum = operationButton_.StateNum == OperationState_Normal ? OperationState_Normal : OperationState_Veteran;
                this.setOperationState(operationStateNum);
                GameContext gameContext = GameContext.instance;
                gameContext.m_race_control = operationStateNum;
                PlayerPrefs.SetInt("RaceControl", gameContext.m_race_control);
            }
            ObjectUtil.destroyGameObject(ref dialog);
        }

        private void onClickDialogUnlockOperation(GameObject dialog, int buttoNo)
        {
            ObjectUtil.destroyGameObject(ref dialog);
        }
    }

    /// <summary>
    /// Earliest local time for the next server fetch; MinValue allows one at once. Set from
    /// calcNextFetchTime after each successful reply.
    /// </summary>
    DateTime nextFetchTime_ = DateTime.MinValue;
    /// <summary>
    /// Seconds built up toward the fetch throttle. Starting at the limit lets the first attempt
    /// fetch immediately; it is zeroed when a fetch starts and again when it ends.
    /// </summary>
    float fetchTime_ = MaxFetchWaitTime;

    private GameContext gameContext_;
    /// <summary>
    /// Latest successful reply holding the club, rank, growth and private race arrays; null before
    /// the first success and after an error reply.
    /// </summary>
    private _NetTask.FetchNetRaceParamRepPacket netRaceParam_;
    /// <summary>
    /// Fetch coroutine stepped by Update through MoveNext rather than run by StartCoroutine;
    /// non-null means a fetch is in flight.
    /// </summary>
    private IEnumerator fetchNetRaceParam_;
    private _NetTask.TaskBase task_;
    /// <summary>
    /// Race currently shown in each panel. It is compared by reference in the update...Information
    /// methods to choose between a full redraw and an entry button refresh.
    /// </summary>
    private _NetTask.RaceInformation clubMatchRaceInformation_;
    private _NetTask.RaceInformation openRaceInformation_;
    private _NetTask.RaceInformation privateRaceInformation_;
    /// <summary>
    /// Timer for the half-second panel refresh in Update.
    /// </summary>
    private float time_;
    /// <summary>
    /// True from the moment a fetch is wanted until a reply succeeds. While it is set, every entry
    /// and invite button and the OK buttons of open room dialogs are held disabled.
    /// </summary>
    private bool isFetchRaceparam;
    private bool isPrevFetchRaceparam;

    /// <summary>
    /// Last non-empty open race scanned by updateOpenRace, whether current or not; used to redraw
    /// EP when the horse changes.
    /// </summary>
    private _NetTask.RaceInformation RaceInformation_OpenRace = null;
    /// <summary>
    /// One-shot request for updateEP to apply the special-horse EP ratio; updateOpenRace sets it
    /// right before its own updateEP call, and updateEP clears it on use.
    /// </summary>
    private bool updateEP_OpenRace_flag = false;

    /// <summary>
    /// Widens [start, end] over neighbouring slots whose windows touch or overlap, walking outward
    /// from center until it meets an empty slot (race ID 0) or a gap. Example: with start 100 and a
    /// previous slot from 50 to 100, start becomes 50; a slot before that ending at 40 stops the
    /// walk because 50 &gt; 40. The forward walk mirrors this using the next slots' start and end.
    /// </summary>
    private static void expand(_NetTask.RaceInformation[] infoes, int center, ref UInt64 start, ref UInt64 end)
    {
        UInt64 s = start;
        for (int i = center - 1; 0 <= i; --i)
        {
            if (infoes[i].mRaceID == 0)
            {
                break;
            }
            if (s <= infoes[i].mDateTwrd)
            {
                s = infoes[i].mDateFrom;
            }
            else
            {
                break;
            }
        }
        start = s;

        UInt64 e = end;
        for (int i = center + 1; i < infoes.Length; ++i)
        {
            if (infoes[i].mRaceID == 0)
            {
                break;
            }
            if (infoes[i].mDateFrom <= e)
            {
                e = infoes[i].mDateTwrd;
            }
            else
            {
                break;
            }
        }
        end = e;
    }

    /// <summary>
    /// Binds the scene camera and hides the open panel's extra text and second title, the club open
    /// banner and the rank banners. The update methods show the titles and banners again when the
    /// schedule calls for them.
    /// </summary>
    void Awake()
    {
        gameContext_ = GameContext.instance;
        gameContext_.setMainCamera(mainCamera_);
        matches_[1].textExtra_.gameObject.SetActive(false);
        matches_[1].title2_.SetActive(false);
        textClubMatchOpen_.SetActive(false);
        rankUpMatch_.SetActive(false);
        rankDownMatch_.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        gameContext_.clearRaceInformation();

        // Places the current horse's info card at a fixed offset and scale.
        infoHorse_.set(gameContext_.mCurrHorseData, new Vector3(-185, -23, -1.0f), new Vector3(1.3f, 1.1f, 1.0f));

        AudioDB audioDB = gameContext_.mAudioDB;

        // System sound 3 is the shared decide sound for the entry, invite and program buttons; the
        // close button uses sound 9.
        AudioSource decideSE = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
        buttonClose_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
        buttonRaceProgram_.soundOnClick = decideSE;
        buttonRaceProgramWorldMatch_.soundOnClick = decideSE;
        buttonRaceProgramPrivateMatch_.soundOnClick = decideSE;
        buttonRaceProgram_2.soundOnClick = decideSE;
        buttonRaceProgramWorldMatch_2.soundOnClick = decideSE;
        buttonRaceProgramPrivateMatch_2.soundOnClick = decideSE;
        buttonOffline_.soundOnClick = decideSE;
        matches_[0].buttonEntry_.soundOnClick = decideSE;
        matches_[1].buttonEntry_.soundOnClick = decideSE;
        matches_[2].buttonEntry_.soundOnClick = decideSE;
        matches_[2].buttonInvite_.soundOnClick = decideSE;

        buttonClose_.SetValueChangedDelegate(onClickClose);
        buttonRaceProgram_.SetValueChangedDelegate(onClickRaceProgramClubMatch);
        buttonRaceProgramWorldMatch_.SetValueChangedDelegate(onClickRaceProgramWorldMatch);
        buttonRaceProgramPrivateMatch_.SetValueChangedDelegate(onClickRaceProgramPrivateMatch);
        buttonRaceProgram_2.SetValueChangedDelegate(onClickRaceProgramClubMatch);
        buttonRaceProgramWorldMatch_2.SetValueChangedDelegate(onClickRaceProgramWorldMatch);
        buttonRaceProgramPrivateMatch_2.SetValueChangedDelegate(onClickRaceProgramPrivateMatch);
        buttonOffline_.SetValueChangedDelegate(onClickOffline);
        buttonDebug_.SetValueChangedDelegate(onClickDebug);
        matches_[0].buttonEntry_.SetValueChangedDelegate(onClickClubMatch);
        matches_[1].buttonEntry_.SetValueChangedDelegate(onClickOpenMatch);
        matches_[2].buttonEntry_.SetValueChangedDelegate(onClickPrivateMatch);
        matches_[2].buttonInvite_.SetValueChangedDelegate(onClickPrivateMatchInvite);

        specialHorses_.initialize();

        raceBGMManager_ = RaceBGMAudioManager.create(raceBGMManagerPrefab_);
        raceBGMManager_.play(RaceBGMAudioManager.BGM.RacingG1);

        clubHorseSelect_.setState(0);
        // Snapping the horse list to an item calls onItemSnappedDelegate, which switches the
        // current horse.
        clubHorseSelect_.setHorseList(onItemSnappedDelegate, false, false, null);

        foreach (var match in matches_)
        {
            clear(match);
            setMatchInfo(match, null);
        }

        // クラブマッチ開催情報の取得を開始
        startFetchNetRaceProgram();

        this.setHorseData();

        ClubBBSView.create(false);

        LevelLoader.startWipeOut();


        // The help prefab appears while the ClubHelpShown preference is false; it is loaded from
        // resources, parented to this screen and set to z -22.
        bool show = GameStatic.getPrefBool(GameStatic.PrefKey.ClubHelpShown);
        if (!show)
        {
            GameObject go = AssetBundleManager.ResourcesLoad("ClubHelpPrefab") as GameObject;
            if (null != go)
            {
                go = UnityEngine.GameObject.Instantiate(go) as GameObject;
                go.transform.parent = base.transform;
                ObjectUtil.setLocalPosZ(go, -22);
            }
        }
    }

    /// <summary>
    /// While a fetch coroutine exists, it is stepped once per frame and the panels are not
    /// refreshed. When it finishes with a reply in place, the Photon settings are applied from the
    /// network race config. With no fetch running, the panels are redrawn every half second and a
    /// new fetch is attempted, subject to the guards in startFetchNetRaceProgram.
    /// </summary>
    void Update()
    {
        if (fetchNetRaceParam_ != null)
        {
            if (!fetchNetRaceParam_.MoveNext())
            {
                fetchNetRaceParam_ = null;
                if (netRaceParam_ != null)
                {
                    gameContext_.SetPhotonServerSettings(GameContext.instance.mNetRaceConfig.mPhotonProtocol);
                }
            }
        }
        else
        {
            time_ += Time.deltaTime;
            if (time_ > MaxFetchWaitTime)
            {
                // Subtracting instead of zeroing keeps the overshoot, so a tick reached at 0.6 s
                // leaves 0.1 s toward the next one.
                time_ -= MaxFetchWaitTime;
                this.updateClubMatch();
                this.updateOpenRace();
                this.updatePrivateRace();
            }

            this.startFetchNetRaceProgram();
        }

        // Button enabling is applied every frame, during a fetch too, so a pending fetch disables
        // entry at once.
        specialHorses_._update();
        updateEnableAllEntryButton();
    }

    /// <summary>
    /// Destroys a network task still in flight when the scene goes away.
    /// </summary>
    void OnDestroy()
    {
        ObjectUtil.destroyTask(ref task_);
    }

    /// <summary>
    /// On resume with no fetch running, both throttles are reset so that a new fetch starts within
    /// this same call and the schedules are read again right away.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause && fetchNetRaceParam_ == null)
        {
            fetchTime_ = MaxFetchWaitTime;
            nextFetchTime_ = DateTime.MinValue;
            startFetchNetRaceProgram();
        }
    }

    /// <summary>
    /// Pushes each cached race into its panel; null entries blank the panel and disable its entry
    /// button.
    /// </summary>
    private void setHorseData()
    {
        setMatchInfo(matches_[0], clubMatchRaceInformation_);
        setMatchInfo(matches_[1], openRaceInformation_);
        setMatchInfo(matches_[2], privateRaceInformation_);

    }

    /// <summary>
    /// When the snapped item carries a different horse, that horse becomes current, its event-horse
    /// status is checked and the open panel's EP is redrawn. The cached races are then nulled
    /// before each update runs, so the reference compare in the update...Information methods fails
    /// and every panel is fully redrawn for the new horse, including its registration layout.
    /// Resetting time_ puts the next regular refresh a full half second away.
    /// </summary>
    private void onItemSnappedDelegate(IUIListObject item)
    {
        MatchHorseInfo info = item.gameObject.GetComponent<MatchHorseInfo>();
        if (null != info && info.horseData_ != null && gameContext_.mCurrHorseData != info.horseData_)
        {
            gameContext_.mCurrHorseData = info.horseData_;

            // ●●●スペシャルホース対応上　イベントホース判定→EP倍率・はずれ値調査
            if (this.specialHorses_ != null)
            {
                this.specialHorses_.SpecialHorses_EventHorses_Check(info.horseData_);

                if (this.RaceInformation_OpenRace != null)
                {
                    updateEP(matches_[1], this.RaceInformation_OpenRace);
                }
            }

            // いったんクリアして再取得
            time_ = 0.0f;
            clubMatchRaceInformation_ = null;
            updateClubMatch();
            openRaceInformation_ = null;
            updateOpenRace();
            privateRaceInformation_ = null;
            updatePrivateRace();
        }
    }

    /// <summary>
    /// Saves the mode preference and stops the music before leaving for the match scene.
    /// </summary>
    private void onClickDebug(IUIObject obj)
    {
        terminate();
        gameContext_.ChangeScene(GameContext.Scene.Match);
    }

    /// <summary>
    /// Shared exit step: destroys the BGM manager once and writes the current operation mode to the
    /// RaceControl preference.
    /// </summary>
    private void terminate()
    {
        if (raceBGMManager_)
        {
            raceBGMManager_.destroy();
            raceBGMManager_ = null;
        }
        PlayerPrefs.SetInt("RaceControl", gameContext_.m_race_control);
    }

    /// <summary>
    /// Blanks the texts, hides the three reward rows and greys the entry and invite buttons; the
    /// null checks cover panels that have no race name or invite button.
    /// </summary>
    private void clear(Match match)
    {
        match.textSchedule_.Text = string.Empty;
        if (null != match.textRaceName_)
        {
            match.textRaceName_.Text = string.Empty;
        }
        match.textTime_.Text = string.Empty;
        match.textRace_.Text = string.Empty;
        match.textPrize_.Text = string.Empty;
        match.prizePerticipation_.transform.parent.gameObject.SetActive(false);
        match.prizeClubWinning_.transform.parent.gameObject.SetActive(false);
        match.prizeFirst_.transform.parent.gameObject.SetActive(false);
        if (null != match.buttonInvite_)
        {
            ObjectUtil.setButtonColor(false, match.buttonInvite_);
        }
        ObjectUtil.setButtonColor(false, match.buttonEntry_);
    }

    /// <summary>
    /// Item ID 0 hides the reward row; any other ID shows the row and fills it. One fixed ID shows
    /// '???', horse items show the horse name without a count, and other objects show their name
    /// and count, so an object named A with 3 items gives 'Ax3'. An object missing from the table
    /// leaves the previous text in place.
    /// </summary>
    private void setRewardItem(UInt16 itemID, UInt32 numItems, ref SpriteText item)
    {
        if (itemID == 0)
        {
            item.transform.parent.gameObject.SetActive(false);
            return;
        }

        item.transform.parent.gameObject.SetActive(true);

        if (itemID == 2469)
        {
            item.Text = "???";
        }
        else if (ObjectUtil.isItemHorse(itemID))
        {
            HorseData hd = ObjectUtil.getHorseDataFromItemID(itemID);
            item.Text = hd.mName;
        }
        else
        {
            ObjectParam.ObjectInfo oi;
            if (GameContext.instance.mObjectParam.TryGetObjectInfo((OBJECT_TYPE)itemID, out oi))
            {
                StringBuilder sb = GameStatic.getTempStrBuilder();
                sb.AppendFormat("{0}x{1}", oi.mName, numItems);
                item.Text = sb.ToString();
            }
        }
    }

    /// <summary>
    /// Stores the race on the entry button's Data, which setEntryButton reads, then rebinds the
    /// help and registration buttons on every call. A null race, or one without a race program,
    /// blanks the panel and returns before the registration check.
    /// </summary>
    private void setMatchInfo(Match match, _NetTask.RaceInformation raceInfo)
    {
        match.buttonEntry_.Data = raceInfo;

        setEntryButton(match);

        AudioSource se = gameContext_.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);

        match.buttonHelp_.soundOnClick = se;
        match.buttonHelp_.SetValueChangedDelegate(onClickMatchHelp);

        match.buttonRegId_.soundOnClick = se;
        match.buttonRegId_.SetValueChangedDelegate(onClickMatchRegId);

        DOCMParam.RaceProgram rp;
        if (raceInfo == null || !gameContext_.mRaceParam.TryGetRaceProgram((uint)raceInfo.mRaceID, out rp))
        {
            if (null != match.textRaceName_)
            {
                match.textRaceName_.Text = string.Empty;
            }
            match.textRace_.Text = string.Empty;
            match.textPrize_.Text = string.Empty;
            match.prizePerticipation_.transform.parent.gameObject.SetActive(false);
            match.prizeClubWinning_.transform.parent.gameObject.SetActive(false);
            match.prizeFirst_.transform.parent.gameObject.SetActive(false);
            if (match.textAT_)
            {
                match.textAT_.Text = string.Empty;
            }
            if (match.textAT2_)
            {
                match.textAT2_.Text = string.Empty;
            }
            return;
        }

        if (null != match.textRaceName_)
        {
            // Category 16 gets a fixed label; any other race shows its grade text and short name.
            if (raceInfo.mCategory == 16)
            {
                match.textRaceName_.Text = "クラブ対戦";
            }
            else
            {
                string gradeType = DOCMStringUtil.getGradeTypeStr(rp.mRaceGrade, rp.mJpnFlag);
                match.textRaceName_.Text = GameStatic.getTempStrBuilder().AppendFormat("{0} {1}", gradeType, rp.mRaceNameShort).ToString();
                // The scale is reset before raceNameAutoScale, so each redraw scales from 1 rather
                // than from the previous result.
                match.textRaceName_.gameObject.transform.localScale = new Vector4(1, 1, 1);
                DOCMStringUtil.raceNameAutoScale(match.textRaceName_.Text, match.textRaceName_.gameObject, 10);
            }
        }

        match.textRace_.Text = ClubMain.getCourseString(rp, true);
        string prizeStr = DOCMStringUtil.getEarningStr(raceInfo.mPrize1st, true, DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_LEFT);
        StringBuilder sb1 = GameStatic.getTempStrBuilder();
        // The prize line combines the first-place earnings string with the first-place mGP1st
        // value.
        sb1.AppendFormat("賞金{0} ガチャP{1}", prizeStr, raceInfo.mGP1st);
        match.textPrize_.Text = sb1.ToString();
        // The participation, first-place and club-winning rows come from the run, win and
        // rival-win items in that order.
        setRewardItem(raceInfo.mRunRewardItemID.mObjectType, raceInfo.mRunRewardItemID.mNum, ref match.prizePerticipation_);
        setRewardItem(raceInfo.mWinItem.mObjectType, raceInfo.mWinItem.mNum, ref match.prizeFirst_);
        setRewardItem(raceInfo.mRivalWinItemID.mObjectType, raceInfo.mRivalWinItemID.mNum, ref match.prizeClubWinning_);
        if (match.textAT_)
        {
            // Both AP labels show the same required count from mNeedObject.
            match.textAT_.Text = raceInfo.mNeedObject.mNum.ToString();
        }
        if (match.textAT2_)
        {
            match.textAT2_.Text = raceInfo.mNeedObject.mNum.ToString();
        }

        string warnning_text = string.Empty;

        // The check runs for the current horse. Only its warning text drives the layout below: an
        // empty text selects the YES layout, and anything else selects the NO layout.
        bool FLAG = this.clubHorseSelect_.checkmRaceRegID(gameContext_.mCurrHorseData, raceInfo, out warnning_text, false, true);

        /****ここから　出走登録最終週　救済措置****/
        if (warnning_text == string.Empty)
        {
            // Empty warning: YES moves to y 286.4028 and NO to -286.4028, and the mask text is
            // emptied and hidden.
            Vector3 carem_0 = match.RaceProgram_RegID_YES.transform.localPosition;
            carem_0.y = 286.4028f;
            match.RaceProgram_RegID_YES.transform.localPosition = carem_0;

            Vector3 caren_1 = match.RaceProgram_RegID_NO.transform.localPosition;
            caren_1.y = -286.4028f;
            match.RaceProgram_RegID_NO.transform.localPosition = caren_1;

            match.mask_text_text.Text = warnning_text;
            match.mask_text_obj.SetActive(false);
        }
        else
        {
            // Non-empty warning: the positions swap, and the warning goes into the mask text,
            // which stays hidden until the registration button toggles it.
            Vector3 caren_1 = match.RaceProgram_RegID_NO.transform.localPosition;
            caren_1.y = 286.4028f;
            match.RaceProgram_RegID_NO.transform.localPosition = caren_1;

            Vector3 carem_0 = match.RaceProgram_RegID_YES.transform.localPosition;
            carem_0.y = -286.4028f;
            match.RaceProgram_RegID_YES.transform.localPosition = carem_0;

            match.mask_text_text.Text = warnning_text;
            match.mask_text_obj.SetActive(false);
        }
        /****ここまで********/

        Debug.Log(" test :::::::  " + warnning_text);
    }

    /// <summary>
    /// Hides the EP row when there is no race or EP is zero. Otherwise it shows mEP1st, passed
    /// through Epratioget first when the one-shot flag is set. Because the flag is cleared here,
    /// later calls show the raw value until updateOpenRace sets the flag again right before its own
    /// call.
    /// </summary>
    private void updateEP(Match match, _NetTask.RaceInformation raceInfo)
    {
        if (raceInfo == null || raceInfo.mEP1st <= 0)
        {
            match.textEP_.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            match.textEP_.transform.parent.gameObject.SetActive(true);
            StringBuilder sb = GameStatic.getTempStrBuilder();
            UInt16 epdata = raceInfo.mEP1st;

            if (specialHorses_ != null && updateEP_OpenRace_flag == true)
            {
                updateEP_OpenRace_flag = false;

                System.UInt32 outObj_epratio = specialHorses_.Epratioget(epdata);
                epdata = (System.UInt16)(outObj_epratio);
            }

            sb.AppendFormat("{0}{1}", epdata, string.Empty);
            match.textEP_.Text = sb.ToString();
        }
    }

    /// <summary>
    /// Shows or hides an AP label and its icon together. A panel without the label is skipped; the
    /// icon must exist whenever the label does.
    /// </summary>
    private void setAT(bool enable, SpriteText text, SimpleSprite icon)
    {
        if (null == text)
        {
            return;
        }
        text.gameObject.SetActive(enable);
        icon.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Only records the wish; updateEnableAllEntryButton applies it on the next frame.
    /// </summary>
    private void enableEntryButton(bool enable, Match match)
    {
        match.isEntryButtonEnabled = enable;
    }

    /// <summary>
    /// Reconciles each panel's buttons with the recorded wish every frame, calling enableButton
    /// only when the state differs. The private panel's wish also drives the OK buttons of any open
    /// room ID or invite dialog. While a fetch is pending, everything is forced off instead.
    /// </summary>
    private void updateEnableAllEntryButton()
    {
        if (!isFetchRaceparam)
        {
            foreach (Match match in this.matches_)
            {
                if (match.isEntryButtonEnabled != match.buttonEntry_.controlIsEnabled)
                {
                    ObjectUtil.enableButton(match.isEntryButtonEnabled, match.buttonEntry_);
                }
                if (null != match.buttonInvite_ && match.isEntryButtonEnabled != match.buttonInvite_.controlIsEnabled)
                {
                    ObjectUtil.enableButton(match.isEntryButtonEnabled, match.buttonInvite_);
                }
            }
            enablePrivateDialogButton(matches_[2].isEntryButtonEnabled);
        }
        else
        {
            foreach (Match match in matches_)
            {
                if (match.buttonEntry_.controlIsEnabled)
                {
                    ObjectUtil.enableButton(false, match.buttonEntry_);
                }
                if (null != match.buttonInvite_ && match.buttonInvite_.controlIsEnabled)
                {
                    ObjectUtil.enableButton(false, match.buttonInvite_);
                }
            }
            enablePrivateDialogButton(false);
        }
    }

    /// <summary>
    /// Finds the dialogs by the names Unity gives instantiated copies, the prefab name followed by
    /// '(Clone)', so the lookup depends on those prefab names.
    /// </summary>
    private void enablePrivateDialogButton(bool enable)
    {
        GameObject privateDialogGO = GameObject.Find("PrivateInviteDialogPrefab(Clone)");
        if (privateDialogGO != null)
        {
            ClubPrivateInvite cpi = privateDialogGO.GetComponent<ClubPrivateInvite>();
            if (enable != cpi.buttonOK_.controlIsEnabled)
            {
                ObjectUtil.enableButton(enable, cpi.buttonOK_);
            }
        }
        GameObject privateDialogGO2 = GameObject.Find("ClubIDDialogPrefab(Clone)");
        if (privateDialogGO2 != null)
        {
            ClubRoomID cri = privateDialogGO2.GetComponent<ClubRoomID>();
            cri.setEnableButtonOK(enable);
        }
    }

    /// <summary>
    /// Derives the entry wish from the race in Data. No race, a value that is not RaceInformation,
    /// or a missing race program hides the AP labels and disables entry. A missing current horse
    /// disables entry without touching the labels. Every other path shows the labels and enables
    /// entry; the rights and sex-limit branches end the same way, and the refusal dialogs come from
    /// checkCurrentHorse on click.
    /// </summary>
    private void setEntryButton(Match match)
    {
        if (match.buttonEntry_.Data == null)
        {
            setAT(false, match.textAT_, match.iconAT_);
            setAT(false, match.textAT2_, match.iconAT2_);
            enableEntryButton(false, match);
            return;
        }

        if (match.buttonEntry_.Data as _NetTask.RaceInformation == null)
        {
            setAT(false, match.textAT_, match.iconAT_);
            setAT(false, match.textAT2_, match.iconAT2_);
            enableEntryButton(false, match);
            return;
        }

        _NetTask.RaceInformation ri = match.buttonEntry_.Data as _NetTask.RaceInformation;

        DOCMParam.RaceProgram rp;
        if (!gameContext_.mRaceParam.TryGetRaceProgram((uint)ri.mRaceID, out rp))
        {
            setAT(false, match.textAT_, match.iconAT_);
            setAT(false, match.textAT2_, match.iconAT2_);
            enableEntryButton(false, match);
            return;
        }

        if (gameContext_.mCurrHorseData == null)
        {
            enableEntryButton(false, match);
            return;
        }

        setAT(true, match.textAT_, match.iconAT_);
        setAT(true, match.textAT2_, match.iconAT2_);

        // Category 19 races skip the race rights check.
        bool limitFlag = (ri.mCategory != 19);

        if (limitFlag && !ClubMain.checkMatchRaceHorseRightLimit(gameContext_.mCurrHorseData))
        {
            enableEntryButton(true, match);
            return;
        }
        if (rp.mSexLimit && gameContext_.mCurrHorseData.mSexType != 2)
        {
            enableEntryButton(true, match);
            return;
        }
        enableEntryButton(true, match);
    }

    // エントリー可能かどうか
    private bool checkCurrentHorse(UInt16 raceID, bool raceRight, bool checkSexLimit, _NetTask.RaceInformation raceInfo)
    {
        // The checks stop at the first failure, in this order: missing race program (no dialog),
        // no current horse, the sex limit when requested for a horse whose sex type is not 2,
        // missing race rights when requested, and finally checkmRaceRegID. A true result from
        // checkmRaceRegID refuses entry, and only the horse name dialog parameter is set here.
        Debug.Log("nagare");
        DOCMParam.RaceProgram rp;
        if (!gameContext_.mRaceParam.TryGetRaceProgram(raceID, out rp))
        {
            return false;
        }

        if (gameContext_.mCurrHorseData == null)
        {
            gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorRaceHorse, CommonDialog.onClickDefault);
            return false;
        }

        if (checkSexLimit && rp.mSexLimit && gameContext_.mCurrHorseData.mSexType != 2)
        {
            gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorSexLimit, CommonDialog.onClickDefault);
            return false;
        }
        if (raceRight && !ClubMain.checkMatchRaceHorseRightLimit(gameContext_.mCurrHorseData))
        {
            gameContext_.mCommonDialogDB.setString(CommonDialog.ParamID.HorseName, gameContext_.mCurrHorseData.mName);
            gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorRaceRights, CommonDialog.onClickDefault);
            return false;
        }

        string warning_text = string.Empty;

        bool FLAG = this.clubHorseSelect_.checkmRaceRegID(gameContext_.mCurrHorseData, raceInfo, out warning_text, true, false);

        if (FLAG)
        {
            gameContext_.mCommonDialogDB.setString(CommonDialog.ParamID.HorseName, gameContext_.mCurrHorseData.mName);
            return false;
        }

        return true;
    }

    // 老化警告
    private bool checkGrow(_NetTask.RaceInformation raceInfo, CommonDialog.OnClickButton onClick)
    {
        // Asks only when the warning setting is on, the horse has run at least 29 races and the
        // race has a positive mRaceGrow, so 28 races never warns and 29 does. It then returns
        // false, and the dialog callback, which can read the checkbox named checkBox, continues
        // the entry.
        if (GameStatic.isWarningRaceSelect() && 29 <= gameContext_.mCurrHorseData.mRaceCount && 0 < raceInfo.mRaceGrow)
        {
            CommonDialog.CommonDialogDB commonDialogDB = gameContext_.mCommonDialogDB;
            GameObject dialog = commonDialogDB.createDialog(CommonDialog.ID.ConfirmAgingRace, onClick);
            CommonDialog cd = dialog.GetComponent<CommonDialog>();
            cd.addCheckBox("checkBox", 0.0f);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reads the checkbox that checkGrow added; state 1 turns the warning setting off for later
    /// entries. It must run before the dialog is destroyed.
    /// </summary>
    private void setWarnCheckBox(GameObject dialog)
    {
        Transform checkBoxView = dialog.transform.FindChild("checkBox");
        if (null != checkBoxView)
        {
            UIStateToggleBtn checkBox = checkBoxView.GetComponent<UIStateToggleBtn>();
            if (checkBox.StateNum == 1)
            {
                GameStatic.setWarningRaceSelect(false);
            }
        }
    }

    // AP確認
    private bool checkAT(_NetTask.RaceInformation raceInfo)
    {
        // AP and extra AP count together against the race's required count. For example, 3 AP plus
        // 2 extra AP against a need of 6 gives 5 < 6, which opens the AP error handled by
        // onClickErrorAP.
        System.UInt32 totalAP = gameContext_.mUserData.mGamePoint.mAP + gameContext_.mUserData.mGamePoint.mExAP;
        if (totalAP < raceInfo.mNeedObject.mNum)
        {
            CommonError.createDialog(CommonError.Error.AP, new CommonDialog.OnClickButton(onClickErrorAP));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Negative button numbers are ignored. Button 1 fades the race music, sends 2 as Param0 and
    /// loads the shop additively, so this screen stays loaded beneath it.
    /// </summary>
    private void onClickErrorAP(GameObject dialog, int buttonNo)
    {
        if (0 <= buttonNo)
        {
            ObjectUtil.destroyGameObject(ref dialog);

            if (1 == buttonNo)
            {
                raceBGMManager_.startFadeOut(RaceBGMAudioManager.BGM.RacingG1);
                GameContext.instance.sendMessage(GameContext.MessageID.Param0, 2); // AP
                GameContext.loadSceneAdditive(GameContext.Scene.Shop);
            }
        }
    }

    /// <summary>
    /// Each panel's help button starts its own dialog chain: panel 0 shows help 0, 1 and 2; panel 1
    /// shows 3, 4 and 5; panel 2 shows 6 and 7. Each step's callback destroys its dialog and opens
    /// the next one.
    /// </summary>
    private void onClickMatchHelp(IUIObject obj)
    {
        CommonDialog.CommonDialogDB cdDB = gameContext_.mCommonDialogDB;
        UIButton button = obj as UIButton;
        if (button == matches_[0].buttonHelp_)
        {
            cdDB.createDialog(CommonDialog.ID.ClubMatchHelp0, onClickMatchHelp0);
        }
        else
        if (button == matches_[1].buttonHelp_)
        {
            cdDB.createDialog(CommonDialog.ID.ClubMatchHelp3, onClickMatchHelp3);
        }
        else
        if (button == matches_[2].buttonHelp_)
        {
            cdDB.createDialog(CommonDialog.ID.ClubMatchHelp6, onClickMatchHelp6);
        }
    }

    /// <summary>
    /// Toggles the registration warning text of the panel whose button was pressed; setMatchInfo
    /// hides it again on each full redraw.
    /// </summary>
    private void onClickMatchRegId(IUIObject obj)
    {
        CommonDialog.CommonDialogDB cdDB = gameContext_.mCommonDialogDB;
        UIButton button = obj as UIButton;
        if (button == matches_[0].buttonRegId_)
        {
            matches_[0].mask_text_obj.SetActive(!matches_[0].mask_text_obj.activeInHierarchy);
        }
        else
        if (button == matches_[1].buttonRegId_)
        {
            matches_[1].mask_text_obj.SetActive(!matches_[1].mask_text_obj.activeInHierarchy);
        }
        else
        if (button == matches_[2].buttonRegId_)
        {
            matches_[2].mask_text_obj.SetActive(!matches_[2].mask_text_obj.activeInHierarchy);
        }
    }

    /// <summary>
    /// Only non-negative button numbers advance the chain; a negative one leaves the dialog open.
    /// </summary>
    private void onClickMatchHelp0(GameObject dialog, int buttonNo)
    {
        if (0 <= buttonNo)
        {
            Destroy(dialog);
            gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubMatchHelp1, onClickMatchHelp1);
        }
    }

    private void onClickMatchHelp1(GameObject dialog, int buttonNo)
    {
        if (0 <= buttonNo)
        {
            Destroy(dialog);
            gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubMatchHelp2, CommonDialog.onClickDefault);
        }
    }

    private void onClickMatchHelp3(GameObject dialog, int buttonNo)
    {
        if (0 <= buttonNo)
        {
            Destroy(dialog);
            gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubMatchHelp4, onClickMatchHelp4);
        }
    }

    private void onClickMatchHelp4(GameObject dialog, int buttonNo)
    {
        if (0 <= buttonNo)
        {
            Destroy(dialog);
            gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubMatchHelp5, CommonDialog.onClickDefault);
        }
    }

    private void onClickMatchHelp6(GameObject dialog, int buttonNo)
    {
        if (0 <= buttonNo)
        {
            Destroy(dialog);
            gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubMatchHelp7, CommonDialog.onClickDefault);
        }
    }

    /// <summary>
    /// EP is refreshed on every tick. A race identical by reference only re-evaluates the entry
    /// button; a different object triggers setMatchInfo.
    /// </summary>
    private void updateClubMatchRaceInformation(_NetTask.RaceInformation info)
    {
        updateEP(matches_[0], info);
        if (clubMatchRaceInformation_ == info)
        {
            setEntryButton(matches_[0]);
            return;
        }
        clubMatchRaceInformation_ = info;
        setMatchInfo(matches_[0], clubMatchRaceInformation_);
    }

    // クラブ対戦情報の更新
    private void updateClubMatch()
    {
        // The first non-empty club entry whose end is still ahead decides the panel. Before its
        // start, the panel shows a yellow countdown to the start with entry disabled. Inside its
        // window, it shows the remaining time in red plus the open banner, and setEntryButton
        // decides entry. Entries already over are passed by but kept in nowInfo.
        if (netRaceParam_ == null)
        {
            return;
        }
        RaceInformation[] clubRaceInfo = netRaceParam_.mCvCRace;

        // 内容を調べて表示内容更新
        matches_[0].message_.gameObject.SetActive(false);

        RaceInformation nowInfo = null;

        DateTime now = DOCMTimeUtil.getLocalNow();

        for (int i = 0; i < clubRaceInfo.Length; ++i)
        {
            if (clubRaceInfo[i].mRaceID == 0)
            {
                continue;
            }

            DateTime start = DOCMTimeUtil.fromUTC(clubRaceInfo[i].mDateFrom);
            DateTime end = DOCMTimeUtil.fromUTC(clubRaceInfo[i].mDateTwrd);

            nowInfo = clubRaceInfo[i];

            if (now < start)
            {
                matches_[0].textSchedule_.Text = "エントリー開始まで";
                TimeSpan ts = start - now;
                string timeStr = ClubMain.getTimeString(ts);
                StringBuilder sb = GameStatic.getTempStrBuilder();

                sb.AppendFormat("{0}", timeStr);

                matches_[0].textTime_.Color = Color.yellow;
                matches_[0].textTime_.Text = sb.ToString();

                updateClubMatchRaceInformation(nowInfo);
                // Runs after updateClubMatchRaceInformation, whose setEntryButton may have enabled
                // entry, so the countdown state always ends with entry disabled.
                enableEntryButton(false, matches_[0]);
                textClubMatchOpen_.SetActive(false);

                return;
            }
            else if (now < end)
            {
                matches_[0].textSchedule_.Text = "エントリー受付中！";
                TimeSpan ts = end - now;
                string timeStr = ClubMain.getTimeString(ts);
                StringBuilder sb = GameStatic.getTempStrBuilder();
                sb.AppendFormat("あと{0}", timeStr);
                matches_[0].textTime_.Color = Color.red;
                matches_[0].textTime_.Text = sb.ToString();

                updateClubMatchRaceInformation(nowInfo);

                textClubMatchOpen_.SetActive(true);

                return;
            }
        }

        // No current or upcoming entry remains. With no entries at all the schedule is blanked; if
        // the last entry has ended, the fixed end message is shown. The panel race is then cleared
        // and entry disabled.
        matches_[0].textTime_.Text = string.Empty;
        if (nowInfo == null)
        {
            matches_[0].textSchedule_.Text = string.Empty;
        }
        else
        {
            DateTime end = DOCMTimeUtil.fromUTC(nowInfo.mDateTwrd);
            if (end <= now)
            {
                matches_[0].message_.gameObject.SetActive(true);
                matches_[0].message_.Text = "本日は終了しました";
            }
        }

        updateClubMatchRaceInformation(null);
        enableEntryButton(false, matches_[0]);

        textClubMatchOpen_.SetActive(false);
    }

    /// <summary>
    /// The guards run in order: a running fetch, a live task, or nextFetchTime_ still ahead returns
    /// without changes. Past them, isFetchRaceparam is set, which disables the buttons even when
    /// the throttle then returns because less than 0.5 s has built up; at a deltaTime of 0.016 that
    /// takes 32 calls. Once nextFetchTime_ has passed (MinValue before the first reply), this path
    /// runs on every Update until a reply succeeds, so fetches repeat about every half second and
    /// the buttons stay disabled between them.
    /// </summary>
    private void startFetchNetRaceProgram()
    {
        if (null != fetchNetRaceParam_)
            return;

        if (null != task_)
            return;

        DateTime now = DOCMTimeUtil.getLocalNow();

        if (nextFetchTime_ > now)
        {
            return;
        }

        isFetchRaceparam = true;

        fetchTime_ += Time.deltaTime;
        if (fetchTime_ < MaxFetchWaitTime)
        {
            return;
        }
        fetchTime_ = 0;

        fetchNetRaceParam_ = fetchNetRaceProgram();

    }

    /// <summary>
    /// Returns the end of the first non-empty private entry that has not ended, so the next fetch
    /// waits until that private window closes. With no such entry it returns MaxValue, so no fetch
    /// follows until the app resumes; with no reply, it returns MinValue, which allows one at once.
    /// </summary>
    private DateTime calcNextFetchTime()
    {
        if (netRaceParam_ == null)
        {
            return DateTime.MinValue;
        }

        RaceInformation[] prvInfo = netRaceParam_.mPrivateRace;

        RaceInformation nowInfo = null;

        DateTime now = DOCMTimeUtil.getLocalNow();

        for (int i = 0; i < prvInfo.Length; ++i)
        {
            if (prvInfo[i].mRaceID == 0)
            {
                continue;
            }

            DateTime start = DOCMTimeUtil.fromUTC(prvInfo[i].mDateFrom);
            DateTime end = DOCMTimeUtil.fromUTC(prvInfo[i].mDateTwrd);

            nowInfo = prvInfo[i];

            if (now < end)
            {
                return end;
            }
        }
        return DateTime.MaxValue;
    }

    /// <summary>
    /// Sends the user ID and current horse ID, then polls the task once per frame; only a RET_OK
    /// status ends the loop, and any other status keeps polling. A successful reply is stored and
    /// drawn immediately, then the server time, next fetch time and network config are applied and
    /// isFetchRaceparam is cleared. An error reply drops the stored reply and leaves
    /// isFetchRaceparam set, so entry stays disabled until a later fetch succeeds.
    /// </summary>
    private IEnumerator fetchNetRaceProgram()
    {
        FetchNetRaceParamReqPacket request = new FetchNetRaceParamReqPacket();
        request.mUserID = gameContext_.mUserData.mUserID;
        // mCurrHorseData is dereferenced here, so a current horse must exist before any fetch
        // starts.
        request.mHorseID = gameContext_.mCurrHorseData.mUniqueID;
        task_ = new _NetTask.TaskBase(request);

        for (; ; )
        {
            task_.Proc();

            if (task_.GetStat() == TaskBase.TASK_STAT.STAT_DONE)
            {
                _NetTask.FetchNetRaceParamRepPacket response = task_.GetResult() as _NetTask.FetchNetRaceParamRepPacket;
                if (response.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
                {
                    netRaceParam_ = response;

                    Debug.Log(" FetchNetRaceProgram ");

                    this.updateClubMatch();
                    this.updateOpenRace();
                    this.updatePrivateRace();

                    if (response.mServerTime != 0)
                    {
                        DOCMTimeUtil.setServerTime(response.mServerTime);
                    }

                    nextFetchTime_ = calcNextFetchTime();

                    GameContext.instance.mNetRaceConfig.applyFromNetRaceParam(response);
                    DebugLog.LogPath = netRaceParam_.mParamClientLogURL;
                    isFetchRaceparam = false;
                }
                else
                {
                    netRaceParam_ = null;
                }
                // Destroying the task also nulls task_, which reopens the task guard in
                // startFetchNetRaceProgram.
                ObjectUtil.destroyTask(ref task_);

                break;
            }

            yield return null;
        }

        // Zeroing the throttle makes the next fetch wait for a full half second of built-up calls.
        fetchTime_ = 0;

        yield break;
    }

    /// <summary>
    /// Requires a reply, a club role other than NONE or MEMBER_REQ, a current club race and a
    /// current CvC entry. The horse is checked against the CvC entry's race ID with both rights and
    /// sex limit, then the reply and CvC info go to the CvC match scene.
    /// </summary>
    private void onClickClubMatch(IUIObject obj)
    {
        if (netRaceParam_ == null)
        {
            return;
        }

        if (gameContext_.mUserData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_NONE || gameContext_.mUserData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER_REQ)
        {
            gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorNoClub, CommonDialog.onClickDefault);
            return;
        }

        _NetTask.RaceInformation raceInfo = this.clubMatchRaceInformation_;
        if (raceInfo == null)
        {
            return;
        }

        _NetTask.CvCInfo cvcInfo = ClubMain.getCurrentCvCInfo(gameContext_.mUserData.mCvCInfo);
        if (cvcInfo == null)
        {
            return;
        }

        if (!checkCurrentHorse(cvcInfo.mRaceID, true, true, raceInfo))
        {
            return;
        }

        gameContext_.sendMessage(GameContext.MessageID.Param0, netRaceParam_);
        gameContext_.sendMessage(GameContext.MessageID.Param1, cvcInfo);
        gameContext_.sendMessage(GameContext.MessageID.HorseID, 1); // レース用の馬固定
        gameContext_.ChangeScene(GameContext.Scene.CvCMatch);
    }

    // 開催日
    private void updateOpenSchedule()
    {
        // The rank and growth date labels come from slot 1 of each array, so both arrays need at
        // least two entries. The loops compare only the fixed slot-1 times: they find the first
        // non-empty slot and keep its index while that slot-1 window is current or ahead. An index
        // of -1 hides the label.
        bool isFirstPeriod = false;
        bool isSecondPeriod = false;
        int firstNum = -1;
        int secondNum = -1;

        DateTime firstStart = DOCMTimeUtil.fromUTC(netRaceParam_.mRankRace[1].mDateFrom);
        DateTime firstEnd = DOCMTimeUtil.fromUTC(netRaceParam_.mRankRace[1].mDateTwrd);
        DateTime secondStart = DOCMTimeUtil.fromUTC(netRaceParam_.mGrowRace[1].mDateFrom);
        DateTime secondEnd = DOCMTimeUtil.fromUTC(netRaceParam_.mGrowRace[1].mDateTwrd);

        {
            RaceInformation[] raceInfo = netRaceParam_.mRankRace;

            DateTime now = DOCMTimeUtil.getLocalNow();

            for (int i = 0; i < raceInfo.Length; ++i)
            {
                if (raceInfo[i].mRaceID == 0)
                {
                    continue;
                }

                if (firstStart <= now && now < firstEnd)
                {
                    isFirstPeriod = true;
                    firstNum = i;
                    break;
                }
                else if (now < firstStart)
                {
                    firstNum = i;
                    break;
                }
            }
        }
        {
            RaceInformation[] raceInfo = netRaceParam_.mGrowRace;

            DateTime now = DOCMTimeUtil.getLocalNow();

            for (int i = 0; i < raceInfo.Length; ++i)
            {
                if (raceInfo[i].mRaceID == 0)
                {
                    continue;
                }

                if (secondStart <= now && now < secondEnd)
                {
                    isSecondPeriod = true;
                    secondNum = i;
                    break;
                }
                else if (now < secondStart)
                {
                    secondNum = i;
                    break;
                }
            }
        }

        if (firstNum < 0)
        {
            textOpenRankDate_.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            UIAutoSprite autoSprite = textOpenRankDate_.transform.parent.GetComponent<UIAutoSprite>();
            autoSprite.gameObject.SetActive(true);
            // During the current rank window, the label runs from its start to the growth start
            // instead of to its own end; outside that window it shows the rank window itself. The
            // growth label mirrors this below.
            if (isFirstPeriod)
            {
                textOpenRankDate_.Text  = DOCMStringUtil.getRaceTimeShortPeriod(firstStart, secondStart);
            }
            else
            {
                textOpenRankDate_.Text = DOCMStringUtil.getRaceTimeShortPeriod(firstStart, firstEnd);
            }
            Transform t = textOpenRankDate_.transform.parent.FindChild("name");
            if (t)
            {
                SpriteText text = t.GetComponent<SpriteText>();
                text.SetColor(isFirstPeriod ? Color.red : Color.black);
            }
            // A current window is drawn red on a white sprite and an upcoming one black on cyan;
            // the name child follows the red or black choice.
            if (isFirstPeriod)
            {
                textOpenRankDate_.SetColor(Color.red);
                autoSprite.SetColor(Color.white);
            }
            else
            {
                textOpenRankDate_.SetColor(Color.black);
                autoSprite.SetColor(Color.cyan);
            }
        }

        if (secondNum < 0)
        {
            textOpenGrowDate_.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            UIAutoSprite autoSprite = textOpenGrowDate_.transform.parent.GetComponent<UIAutoSprite>();
            autoSprite.gameObject.SetActive(true);
            if (isSecondPeriod)
            {
                textOpenGrowDate_.Text = DOCMStringUtil.getRaceTimeShortPeriod(secondStart, firstStart);
            }
            else
            {
                textOpenGrowDate_.Text = DOCMStringUtil.getRaceTimeShortPeriod(secondStart, secondEnd);
            }

            Transform t = textOpenGrowDate_.transform.parent.FindChild("name");
            if (t)
            {
                SpriteText text = t.GetComponent<SpriteText>();
                text.SetColor(isSecondPeriod ? Color.red : Color.black);
            }

            if (isSecondPeriod)
            {
                textOpenGrowDate_.SetColor(Color.red);
                autoSprite.SetColor(Color.white);
            }
            else
            {
                textOpenGrowDate_.SetColor(Color.black);
                autoSprite.SetColor(Color.cyan);
            }
        }

        // The first title marks an active rank window and the second an active growth window; both
        // can be off.
        matches_[1].title1_.SetActive(isFirstPeriod);
        matches_[1].title2_.SetActive(isSecondPeriod);
    }

    /// <summary>
    /// The rank banners are hidden first. They show again only for a category 18 race when owner
    /// promotion is unlocked: jockey points at or above the ceiling show rank up, and points at or
    /// below the floor show rank down unless the grade is already the minimum. Example: with
    /// ceiling 100 and floor 20, 100 points shows up and 15 points shows down.
    /// </summary>
    private void updateOpenRaceInformation(_NetTask.RaceInformation info)
    {
        updateEP(matches_[1], info);
        rankUpMatch_.SetActive(false);
        rankDownMatch_.SetActive(false);
        if (info != null)
        {
            _NetTask.OwnerGradeInfo ownerGrade = gameContext_.mUserData.mPlayData.mOwnerGrade;
            if (info.mCategory == 18 && DOCMParam.isUnlockOwnerPromote(ownerGrade.mOwnerGrade))
            {
                if (ownerGrade.mCeilPoint <= ownerGrade.mJockeyPoint)
                {
                    rankUpMatch_.SetActive(true);
                }
                else
                if (ownerGrade.mJockeyPoint <= ownerGrade.mFloorPoint && !DOCMParam.isMinOwnerGrade(ownerGrade.mOwnerGrade))
                {
                    rankDownMatch_.SetActive(true);
                }
            }
        }

        if (openRaceInformation_ == info)
        {
            setEntryButton(matches_[1]);
            return;
        }

        openRaceInformation_ = info;
        setMatchInfo(matches_[1], openRaceInformation_);
    }

    /// <summary>
    /// Rank races are searched before growth races, and the first one whose window contains now is
    /// shown. When none does, the panel falls through to the cleared state as in the other panels.
    /// </summary>
    private void updateOpenRace()
    {
        if (netRaceParam_ == null)
        {
            return;
        }
        this.updateOpenSchedule();

        RaceInformation[] info = netRaceParam_.mRankRace;

        matches_[1].message_.gameObject.SetActive(false);

        RaceInformation nowInfo = null;

        DateTime now = DOCMTimeUtil.getLocalNow();

        for (int i = 0; i < info.Length; ++i)
        {
            if (info[i].mRaceID == 0)
            {
                continue;
            }

            DateTime start = DOCMTimeUtil.fromUTC(info[i].mDateFrom);
            DateTime end = DOCMTimeUtil.fromUTC(info[i].mDateTwrd);

            nowInfo = info[i];

            // Updated for every non-empty entry scanned. With no current race it ends on the last
            // non-empty growth entry, or on the last rank entry when the growth array has none.
            this.RaceInformation_OpenRace = info[i];

            if (start <= now && now < end)
            {
                matches_[1].textSchedule_.Text = DOCMStringUtil.getRaceTimeShortPeriod(start, end);
                TimeSpan ts = end - now;
                string timeStr = ClubMain.getTimeString(ts);
                StringBuilder sb = GameStatic.getTempStrBuilder();
                sb.AppendFormat("あと{0}", timeStr);
                matches_[1].textTime_.Text = sb.ToString();

                // The panel first shows the raw EP through updateOpenRaceInformation. The block
                // below then recomputes event-horse status for this race's category and redraws EP
                // with the ratio.
                updateOpenRaceInformation(nowInfo);

                // ●●●
                if (this.specialHorses_ != null && gameContext_.mCurrHorseData != null)
                {
                    specialHorses_.setRace_id(info[i].mCategory);
                    specialHorses_.SpecialHorses_EventHorses_Check(gameContext_.mCurrHorseData);

                    updateEP_OpenRace_flag = true;
                    updateEP(matches_[1], this.RaceInformation_OpenRace);
                }

                return;
            }
        }

        // 成長戦
        info = netRaceParam_.mGrowRace;

        for (int i = 0; i < info.Length; ++i)
        {
            if (info[i].mRaceID == 0)
            {
                continue;
            }

            DateTime raceStart = DOCMTimeUtil.fromUTC(info[i].mDateFrom);
            DateTime raceEnd = DOCMTimeUtil.fromUTC(info[i].mDateTwrd);

            nowInfo = info[i];

            this.RaceInformation_OpenRace = info[i];

            if (raceStart <= now && now < raceEnd)
            {
                matches_[1].textSchedule_.Text = DOCMStringUtil.getRaceTimeShortPeriod(raceStart, raceEnd);
                TimeSpan ts = raceEnd - now;
                string timeStr = ClubMain.getTimeString(ts);
                StringBuilder sb = GameStatic.getTempStrBuilder();
                sb.AppendFormat("あと{0}", timeStr);
                matches_[1].textTime_.Text = sb.ToString();

                updateOpenRaceInformation(nowInfo);

                // ●●●
                if (this.specialHorses_ != null && gameContext_.mCurrHorseData != null)
                {
                    specialHorses_.setRace_id(info[i].mCategory);
                    specialHorses_.SpecialHorses_EventHorses_Check(gameContext_.mCurrHorseData);

                    updateEP_OpenRace_flag = true;
                    updateEP(matches_[1], this.RaceInformation_OpenRace);
                }

                return;
            }
        }

        matches_[1].textTime_.Text = string.Empty;
        // Here setEntryButton still sees the previous race in Data;
        // updateOpenRaceInformation(null) and enableEntryButton below settle entry to disabled.
        setEntryButton(matches_[1]);

        if (nowInfo == null)
        {
            matches_[1].textSchedule_.Text = string.Empty;
        }
        else
        {
            DateTime raceEnd = DOCMTimeUtil.fromUTC(nowInfo.mDateTwrd);
            if (raceEnd <= now)
            {
                matches_[1].message_.gameObject.SetActive(true);
                matches_[1].message_.Text = "本日は終了しました";
            }
        }

        updateOpenRaceInformation(null);
        enableEntryButton(false, matches_[1]);
    }

    /// <summary>
    /// The checks run in order: a reply and current race, enough AP, then the horse, with race
    /// rights only for category 18 and the sex limit always. Category 19 races go through the lock
    /// and aging checks below; all other races send the reply and race straight to the open match
    /// scene.
    /// </summary>
    private void onClickOpenMatch(IUIObject obj)
    {
        if (netRaceParam_ == null)
        {
            return;
        }

        _NetTask.RaceInformation raceInfo = this.openRaceInformation_;
        if (raceInfo == null)
        {
            return;
        }

        if (!checkAT(raceInfo))
        {
            return;
        }

        bool raceRight = (raceInfo.mCategory == 18);

        if (!checkCurrentHorse(raceInfo.mRaceID, raceRight, true, raceInfo))
        {
            return;
        }

        //スペシャルダイアログ情報
        if (this.specialHorses_ != null)
        {
            specialHorses_.setRaceNeedData();
        }

        // 成長戦
        if (raceInfo.mCategory == 19)
        {
            CommonDialog.CommonDialogDB db = gameContext_.mCommonDialogDB;

            // A grow-locked horse cannot enter a race with positive mRaceGrow. Otherwise checkGrow
            // either shows the aging dialog, whose OK goes straight to the scene through
            // onClickOpenMatchWarnGrow, or returns true so the plain confirmation is shown.
            if (gameContext_.mCurrHorseData.mGrowLock != 0 && 0 < raceInfo.mRaceGrow)
            {
                db.createDialog(CommonDialog.ID.LockHorse, CommonDialog.onClickDefault);
            }
            else if (checkGrow(raceInfo, onClickOpenMatchWarnGrow))
            {
                db.createDialog(CommonDialog.ID.ClubConfirmWorldGrow, onClickOpenMatchWarnGrow2);
            }
        }
        else
        {
            gameContext_.sendMessage(GameContext.MessageID.Param0, netRaceParam_);
            gameContext_.sendMessage(GameContext.MessageID.Param1, openRaceInformation_);
            gameContext_.ChangeScene(GameContext.Scene.OpenMatch);
        }
    }

    /// <summary>
    /// The checkbox is read for any non-negative answer, so declining can still turn the warning
    /// off. Destroy comes after ChangeScene is requested; Unity removes the object at the end of
    /// the frame.
    /// </summary>
    private void onClickOpenMatchWarnGrow(GameObject dialog, int buttonNo)
    {
        if (0 <= buttonNo)
        {
            if (1 == buttonNo)
            {
                gameContext_.sendMessage(GameContext.MessageID.Param0, netRaceParam_);
                gameContext_.sendMessage(GameContext.MessageID.Param1, openRaceInformation_);
                gameContext_.ChangeScene(GameContext.Scene.OpenMatch);
            }

            setWarnCheckBox(dialog);

            Destroy(dialog);
        }
    }

    /// <summary>
    /// Plain growth confirmation: button 1 goes to the open match scene, and any non-negative
    /// button closes the dialog.
    /// </summary>
    private void onClickOpenMatchWarnGrow2(GameObject dialog, int buttonNo)
    {
        if (0 <= buttonNo)
        {
            if (1 == buttonNo)
            {
                gameContext_.sendMessage(GameContext.MessageID.Param0, netRaceParam_);
                gameContext_.sendMessage(GameContext.MessageID.Param1, openRaceInformation_);
                gameContext_.ChangeScene(GameContext.Scene.OpenMatch);
            }

            Destroy(dialog);
        }
    }

    /// <summary>
    /// Same reference rule as the club and open panels: only a different race object triggers
    /// setMatchInfo.
    /// </summary>
    private void updatePrivateRaceInformation(_NetTask.RaceInformation info)
    {
        updateEP(matches_[2], info);
        if (privateRaceInformation_ == info)
        {
            setEntryButton(matches_[2]);
            return;
        }

        privateRaceInformation_ = info;
        setMatchInfo(matches_[2], privateRaceInformation_);
    }

    /// <summary>
    /// Only a private entry whose window contains now is shown, with its remaining time. Upcoming
    /// entries get no countdown, unlike the club panel, and fall through to the cleared state.
    /// </summary>
    private void updatePrivateRace()
    {
        if (netRaceParam_ == null)
        {
            return;
        }
        RaceInformation[] info = netRaceParam_.mPrivateRace;

        matches_[2].message_.gameObject.SetActive(false);

        RaceInformation nowInfo = null;

        DateTime now = DOCMTimeUtil.getLocalNow();

        for (int i = 0; i < info.Length; ++i)
        {
            if (info[i].mRaceID == 0)
            {
                continue;
            }

            DateTime start = DOCMTimeUtil.fromUTC(info[i].mDateFrom);
            DateTime end = DOCMTimeUtil.fromUTC(info[i].mDateTwrd);

            nowInfo = info[i];

            if (start <= now && now < end)
            {
                matches_[2].textSchedule_.Text = DOCMStringUtil.getRaceTimeShortPeriod(start, end);
                TimeSpan ts = end - now;
                string timeStr = ClubMain.getTimeString(ts);
                StringBuilder sb = GameStatic.getTempStrBuilder();
                sb.AppendFormat("あと{0}", timeStr);
                matches_[2].textTime_.Text = sb.ToString();

                updatePrivateRaceInformation(nowInfo);

                return;
            }
        }

        matches_[2].textTime_.Text = string.Empty;
        if (nowInfo == null)
        {
            matches_[2].textSchedule_.Text = string.Empty;
        }
        else
        {
            DateTime end = DOCMTimeUtil.fromUTC(nowInfo.mDateTwrd);
            if (end <= now)
            {
                matches_[2].message_.gameObject.SetActive(true);
                matches_[2].message_.Text = "本日は終了しました";
            }
        }

        updatePrivateRaceInformation(null);
        enableEntryButton(false, matches_[2]);
    }

    // プライベートルーム
    private void onClickPrivateMatch(IUIObject obj)
    {
        // Creating or joining a room skips the sex-limit check, unlike the invite path. The room
        // ID dialog is prefilled with the last room code for this user and day count.
        if (netRaceParam_ == null)
        {
            return;
        }

        _NetTask.RaceInformation raceInfo = this.privateRaceInformation_;
        if (raceInfo == null)
        {
            return;
        }

        if (!checkAT(raceInfo))
        {
            return;
        }

        if (!checkCurrentHorse(raceInfo.mRaceID, true, false, raceInfo))
        {
            return;
        }

        string roomCode = DOCMNetClient.getLastRoomCode(gameContext_.mUserData.mUserID, gameContext_.GetLastDayCount());


        GameObject dialog = Instantiate(clubRoomIDDialogPrefab_) as GameObject;
        dialog.GetComponent<ClubRoomID>().set(roomCode, onClickClubRoomID);
    }

    /// <summary>
    /// The code is read before Destroy. On button 1, the code and current day count are saved only
    /// when the code differs from the saved one, then the code goes to the private match scene as
    /// Param1.
    /// </summary>
    private void onClickClubRoomID(GameObject dialog, int buttonNo)
    {
        if (0 <= buttonNo)
        {
            string roomCode = dialog.GetComponent<ClubRoomID>().getRoomCode();

            Destroy(dialog);

            if (1 == buttonNo)
            {
                string code = PlayerPrefs.GetString("netRaceCode", string.Empty);
                if (code != roomCode)
                {
                    PlayerPrefs.SetInt("netRaceDays", gameContext_.GetLastDayCount());
                    PlayerPrefs.SetString("netRaceCode", roomCode);
                }

                gameContext_.sendMessage(GameContext.MessageID.Param0, netRaceParam_);
                gameContext_.sendMessage(GameContext.MessageID.Param1, roomCode);
                gameContext_.ChangeScene(GameContext.Scene.PrivateMatch);
            }
        }
    }

    // プライベートルーム招待
    private void onClickPrivateMatchInvite(IUIObject obj)
    {
        // Unlike the room ID path, this path also checks the sex limit; on success the invite
        // dialog calls onFinishPrivateMatchInvite when it finishes.
        if (netRaceParam_ == null)
        {
            return;
        }

        _NetTask.RaceInformation raceInfo = this.privateRaceInformation_;

        if (raceInfo == null)
        {
            return;
        }

        if (!checkAT(raceInfo))
        {
            return;
        }

        if (!checkCurrentHorse(raceInfo.mRaceID, true, true, raceInfo))
        {
            return;
        }

        GameObject dialog = Instantiate(privateInviteDialogPrefab_) as GameObject;
        dialog.GetComponent<ClubPrivateInvite>().set(onFinishPrivateMatchInvite);
    }


    /// <summary>
    /// Sends null as Param1 where the room ID path sends a room code, so the private match scene
    /// gets no code from this route.
    /// </summary>
    private void onFinishPrivateMatchInvite()
    {
        gameContext_.sendMessage(GameContext.MessageID.Param0, netRaceParam_);
        gameContext_.sendMessage(GameContext.MessageID.Param1, null);
        gameContext_.ChangeScene(GameContext.Scene.PrivateMatch);
    }

    /// <summary>
    /// terminate runs first to save the mode and stop the music before race info is cleared and the
    /// main scene loads.
    /// </summary>
    private void onClickClose(IUIObject obj)
    {
        terminate();
        gameContext_.clearRaceInformation();
        gameContext_.ChangeScene(GameContext.Scene.Main);
    }

    /// <summary>
    /// Program pages 1, 2 and 3 belong to the club, world and private buttons, and both button sets
    /// share them; closing the web view does nothing.
    /// </summary>
    private void onClickRaceProgramClubMatch(IUIObject obj)
    {
        WebView.openWebView(GameContext.createNetRaceProgramPageURL(1), false, false, onCloseRaceProgram, null);
    }

    private void onClickRaceProgramWorldMatch(IUIObject obj)
    {
        WebView.openWebView(GameContext.createNetRaceProgramPageURL(2), false, false, onCloseRaceProgram, null);
    }

    private void onClickRaceProgramPrivateMatch(IUIObject obj)
    {
        WebView.openWebView(GameContext.createNetRaceProgramPageURL(3), false, false, onCloseRaceProgram, null);
    }

    private void onCloseRaceProgram()
    {
    }

    /// <summary>
    /// Like close, but it also turns auto race off before changing to the RaceSelect scene.
    /// </summary>
    private void onClickOffline(IUIObject obj)
    {
        terminate();
        gameContext_.isAutoRace = false;
        gameContext_.clearRaceInformation();
        gameContext_.ChangeScene(GameContext.Scene.RaceSelect);
    }
}
