/*
 * Runs the race-selection screen for deck-based matches. Awake counts the decks that pass
 * VS_TIme_Data.Semifinalcheck and picks the first one. Start then fetches that deck's horse data
 * from the server, and HorseRaceDataADD uses it to rebuild five VSHorce_data records, replaying
 * existing server entries (MMatchEntry) into each horse's five numbered slots. Race tickets are
 * built for the chosen time slot, filtered by group, block and ground sort. Clicking a ticket
 * fills or clears a provisional slot (status 0) and updates the AT cost and item-use counters. The
 * entry button then sends one EntryDatamatch request per provisional slot, and each success chains
 * the next through Entry_success. Update runs a deadline timer that removes provisional slots
 * whose entry time has passed. Screen flow goes through two Util.Mode machines, MODE and STATE,
 * whose handlers follow the NAME_Init/_Proc/_Term pattern.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;
using System.Text;
using _NetTask;

public partial class Scene_RaseSelectVsData : MonoBehaviour
{
    /// <summary>
    /// Shown by updateLoadProgramTicket when at least one ticket was rejected by
    /// vs_ticket.vs_setup, and hidden again by HorseRaceDataADD and onClickDay.
    /// </summary>
    public GameObject _image;
    public Material rankMaterial;
    /// <summary>
    /// Indexed by the deck's group minus one in DeckabiltyText, so group values start at 1: group 1
    /// uses rank[0], group 3 uses rank[2].
    /// </summary>
    public Texture[] rank;

    /// <summary>
    /// Sizes entryHorseList: one element per deck horse slot, matching mHorseID0 to mHorseID4 of
    /// the deck.
    /// </summary>
    private const int AT_MAXNUM = 5;
    private const int NumProgramTypes = 3;

    private const string MenuTextureName_A = "shop_C_chip_A";
    private const string MenuTextureName_B = "shop_C_chip_B";
    private const string MenuTextureName_Gray1 = "gray_C_chip";
    private const string MenuTextureName_Gray2 = "gray_C_chip2";

    public const string HorseGrowRaceText = "戦績に反映されます";
    /// <summary>
    /// Prefixed in checkRegulationHorseItemID to the text of each regulation that the current horse
    /// already satisfies.
    /// </summary>
    public const string TextCleared = "【CLEAR】";

    /// <summary>
    /// Overwritten in STATE_SELECT_Proc from m_currRaceInformation, together with the race ID, win
    /// item, special race ID and difficulty below.
    /// </summary>
    private RaceCategory mRaceCategory = RaceCategory.RACE_CATEGORY_HIGH_ROLLER;
    private bool m_is_quest_3 = false;

    private ushort mRaceID;
    private ushort mWinItem;
    private uint mSpRaceID;
    private RACE_DIFFICULTY_TYPE raceDifficulty_;

    private GameContext mGameCtx = null;

    private GameStatic mGameStc = null;

    public VsDataParam vs;

    private TaskBase mTask;
    /// <summary>
    /// Filled from the server reply in STATE_PROGRAM_WAIT_Proc, together with mRaceEventData.
    /// </summary>
    private RaceInformation[] mRaceInformation;
    private CategoryInformation[] mCategoryInfomation;
    private RaceEventData mRaceEventData;
    private AudioFadeEffect bgm_;
    public GameObject bgmPrefab_;
    public GameObject m_infor_horse_obj;
    /// <summary>
    /// Read by getRecoIconGrade as [mode, category], where mode comes from getCurrentMode.
    /// </summary>
    private List<RaceInformation>[,] m_menuLists;
    private VsRaceInformation[] vs_mRaceInformation;
    private List<VsRaceInformation>[,] vs_menuLists;
    private List<GameObject>[,] m_ticketLists;
    private RaceInformation m_currRaceInformation;

    public uint mUserID;
    public uint mDMatchDeckID;
    public ulong mHorseID;
    public uint mDMatchProgramID;
    public byte mAtNum;

    /// <summary>
    /// Entries allowed per horse for the block of the last clicked race. OnClickRaceSelect sets it
    /// from the matching DMatchBlock and copies it to every horse, and slot k may be used only
    /// while rampNum &gt; k-1.
    /// </summary>
    private int rampNum;
    private int rampType;
    /// <summary>
    /// Per-click marker: reset to 0 by OnClickRaceSelect, set to 2 when cancelrace moved a race
    /// from another horse (registonly then skips its own display update), and to 3 when the move
    /// was refused.
    /// </summary>
    private int cancelrace__;
    /// <summary>
    /// Set to 1 by cancelrace, cancelraceonly and registonly. If it is still 0 after
    /// OnClickRaceSelect, no slot action happened and the "cannot exceed entries" dialog is shown.
    /// </summary>
    private int passint;
    private TaskBase task_;
    /// <summary>
    /// Program ID that goes with NextEntryTime, used by Entry_success to show the time until that
    /// race starts.
    /// </summary>
    private uint NextRaceID;
    private uint _mDMatchBlockID;
    private ulong _mDay;
    private string _mDayName;
    private List<RacePrefab> RaceprefabList;
    private ObjectData mHelperItem_set = new ObjectData();
    private ObjectData mHelperItem_set_t = new ObjectData();
    /// <summary>
    /// Race-ticket counts by object type, stored at index type - 2428. For example, type 2430 with
    /// mNum 3 adds 3 to index 2, so the ticket types must fall within 2428..2447.
    /// </summary>
    private uint[] raceTicketCount_ = new uint[20];
    /// <summary>
    /// Lowest _untime among entries confirmed by the server. It starts at a fixed large value, so
    /// the first confirmed entry always replaces it.
    /// </summary>
    private ulong NextEntryTime = 5499393630;
    private bool deckFg = true;

    /// <summary>
    /// Base for FromDateTime and FromUnixTime. It is declared in UTC, so conversions go through
    /// ToUniversalTime and ToLocalTime.
    /// </summary>
    private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public class VS_Select_race_data
    {
        public uint[] RaceDeckID;
        public ulong mHorseID;
    }

    /// <summary>
    /// Holds the selected deck's block type, group, base day time and ticket sort mode. From the
    /// base time it derives the time-slot boundaries that filter tickets and classify entries.
    /// </summary>
    public class VS_TIme_Data
    {
        /// <summary>
        /// Base time in Unix seconds, set from vsDataParam.MDay. _ASA, _HIRU and _YORU are fixed
        /// offsets from it.
        /// </summary>
        ulong _untime;
        byte mBlockType;
        byte mGroup;
        /// <summary>
        /// Ticket sort mode, 0..2, cycled by nextSort and read by SortTEXT and SortCheck.
        /// </summary>
        int sort;
        const string ALL = "全て";
        const string SIBA = "芝";
        const string DART = "ダート";

        public int Sort
        {
            get
            {
                return sort;
            }
            set
            {
                sort = value;

            }
        }

        /// <summary>
        /// Cycles 0 → 1 → 2 → 0. Any value outside 0..2 returns to 0, so the mode cannot drift out
        /// of range.
        /// </summary>
        public void nextSort()
        {
            if (sort == 0)
            {
                sort = 1;
            }
            else if (sort == 1)
            {
                sort = 2;
            }
            else if (sort == 2)
            {
                sort = 0;
            }
            else
            {
                sort = 0;
            }
        }

        /// <summary>
        /// Label for the sort button: mode 0 gives the turf label, mode 1 the dirt label, and mode
        /// 2 or any other value the "all" label.
        /// </summary>
        public string SortTEXT()
        {
            if (sort == 0)
            {
                return SIBA;
            }
            else if (sort == 1)
            {
                return DART;
            }
            else if (sort == 2)
            {
                return ALL;
            }
            return ALL;
        }

        /// <summary>
        /// Ticket filter for updateLoadProgramTicket. Mode 0 accepts every ticket type, mode 1 only
        /// type 0 and mode 2 only type 1, where the types come from getTicketTypeIndex (0 for turf
        /// ground, 1 otherwise).
        /// </summary>
        public bool SortCheck(int ticketType)
        {
            if (sort == 0)
            {
                return true;
            }
            if (sort == 1 && ticketType == 0)
            {
                return true;
            }
            else if (sort == 2 && ticketType == 1)
            {
                return true;
            }
            return false;
        }

        public void _untimeset(ulong _ut)
        {
            _untime = _ut;
        }

        public ulong _untimeget()
        {
            return _untime;
        }

        public void mBlockTypeset(byte mBT)
        {
            mBlockType = mBT;
        }

        /// <summary>
        /// Returns false only for block type 2 while the current time is strictly between _HIRU()
        /// and _YORU(). Awake and deckswitch skip decks that return false when they count and
        /// choose decks.
        /// </summary>
        public bool Semifinalcheck()
        {
            if (mBlockType == 2 &&
                (Scene_RaseSelectVsData.FromDateTime(DOCMTimeUtil.getLocalNow()) > _HIRU() &&
                Scene_RaseSelectVsData.FromDateTime(DOCMTimeUtil.getLocalNow()) < _YORU()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the raw block type without looking it up in MBlock, unlike mDMatchBlockIDget.
        /// </summary>
        public uint mDMatchBlockIDget_only()
        {
            return mBlockType;

        }

        /// <summary>
        /// Maps the block type to the mDMatchBlockID of the first MBlock entry with that type, for
        /// comparison with DMatchProgram.mDMatchBlockID. With no match it falls back to the block
        /// type itself.
        /// </summary>
        public uint mDMatchBlockIDget()
        {
            for (int i = 0; i < GameStatic.instance.vsDataParam.MBlock.Count; i++)
            {
                if (GameStatic.instance.vsDataParam.MBlock[i].mBlockType == mBlockType)
                {
                    return Convert.ToUInt32(GameStatic.instance.vsDataParam.MBlock[i].mDMatchBlockID);
                }
            }
            return mBlockType;
        }



        /// <summary>
        /// Maps block types 1..4 to themselves and anything else to 1. The result indexes
        /// mDatamatchSetting.mAtNum, so that array needs at least five elements.
        /// </summary>
        public int ATSelect()
        {
            if (mBlockType == 1)
            {
                return 1;
            }
            else if (mBlockType == 2)
            {
                return 2;
            }
            else if (mBlockType == 3)
            {
                return 3;
            }
            else if (mBlockType == 4)
            {
                return 4;
            }
            return 1;
        }

        /// <summary>
        /// Decides whether an entry time belongs to the selected time slot. Block type 4 accepts
        /// everything. Slot 0 means before _ASA, slot 1 strictly between _ASA and _HIRU, slot 2
        /// strictly between _HIRU and _YORU, and slot 4 accepts all. Example: _untime 1000 gives
        /// boundaries 44200, 58600 and 73200, so an entry at 50000 is in slot 1. A time exactly on
        /// a boundary falls in no slot. For block 3 both early boundaries are 0, so only slot 2 can
        /// match.
        /// </summary>
        public bool IsASAHIRUYORU(int time, ulong mEntryTwrd)
        {
            if (mBlockType == 4)
            {
                return true;
            }
            bool forceLock = false;
            if (time == 0)
            {
                return mEntryTwrd < _ASA();
            }
            else if (time == 1)
            {
                return mEntryTwrd > _ASA() &&
                mEntryTwrd < _HIRU();
            }
            else if (time == 2)
            {
                return mEntryTwrd > _HIRU() &&
                mEntryTwrd < _YORU();

            }
            else if (time == 4)
            {
                return true;
            }

            return forceLock;
        }

        /// <summary>
        /// Start boundary offset from _untime. Block type 3 returns 0, which makes every unsigned
        /// time count as at or after it.
        /// </summary>
        public ulong _ASA()
        {
            if (mBlockType == 3)
            {
                return 0;
            }
            return _untime + 43200;
        }

        /// <summary>
        /// Second boundary. It is also 0 for block type 3, so nowEventtime returns 2 for every time
        /// in that block.
        /// </summary>
        public ulong _HIRU()
        {
            if (mBlockType == 3)
            {
                return 0;
            }
            return _untime + 57600;
        }

        /// <summary>
        /// End boundary, _untime + 72000 for every block type.
        /// </summary>
        public ulong _YORU()
        {
            return _untime + 64800 + 7200;
        }

        /// <summary>
        /// Classifies a time as slot 0 (before _ASA), 1 (before _HIRU) or 2 (later). With _untime
        /// 1000, v = 60000 gives 2. EntryData, race_cansel_base and the ramp updates use it to tag
        /// slots.
        /// </summary>
        public int nowEventtime(ulong v)
        {
            if (v < _ASA())
            {
                return 0;
            }
            else if (v < _HIRU())
            {
                return 1;
            }
            return 2;
        }

        /// <summary>
        /// Same classification with both boundaries moved 600 seconds earlier, used by UIButton for
        /// the initial slot. For block 3, 0 - 600 wraps around as ulong, so the first test holds
        /// and 0 is returned, but UIButton overrides the result for blocks 3 and 4.
        /// </summary>
        public int nowEventtime_initial(ulong v)
        {
            if (v < _ASA() - 600)
            {
                return 0;
            }
            else if (v < _HIRU() - 600)
            {
                return 1;
            }
            return 2;
        }

        /// <summary>
        /// The first element is the block type as text and the rest are the slot labels for that
        /// block: block 1 has three slots, block 2 has two, and blocks 3 and 4 have a single label.
        /// </summary>
        public string[] Block()
        {
            if (mBlockType == 4)
            {
                return new string[] { "4", "準決勝" };
            }
            else if (mBlockType == 3)
            {
                return new string[] { "3", "決勝" };
            }
            else if (mBlockType == 2)
            {
                return new string[] { "2", "朝", "昼" };
            }
            return new string[] { "1", "朝", "昼", "夜" };
        }

        /// <summary>
        /// True for block types above 2. EntryData then sets the slot's rump to 3 instead of a time
        /// slot.
        /// </summary>
        public bool is_Block()
        {
            if (mBlockType > 2)
            {
                return true;
            }
            return false;
        }

        public void mGroupset(byte mGr)
        {
            mGroup = mGr;
        }

        public int mGroupget()
        {
            return mGroup;
        }
    }

    private const int StaticTopOffset = 1;

    public delegate void CheckScrollDelegate();

    /// <summary>
    /// Per-horse entry record. Five numbered groups hold each slot's program ID, status (is_DeckN),
    /// entry time, time slot (rump) and item flag. The unnumbered fields hold the slot currently
    /// being sent: Entry_Start copies them, and EntryDatamatch reads them.
    /// </summary>
    [System.Serializable]
    public abstract class Horse_data_base
    {
        public uint mUserID;                       // ユーザーID
        public uint mDMatchDeckID;                 // デッキID
        public ulong mHorseID;                     // 馬ID
        public uint mDMatchProgramID;              // レースID
        public uint mDMatchProgramID1;
        public uint mDMatchProgramID2;
        public uint mDMatchProgramID3;
        public uint mDMatchProgramID4;
        public uint mDMatchProgramID5;
        public byte mAtNum;                        // 消費するAT ※1福徳枚
        /// <summary>
        /// Slot status values used here: 0 is a provisional choice not yet sent, 4 is set by
        /// Entry_Start once the slot is sent, and confirmed entries are recorded as status 1.
        /// EntryData counts every status other than 0 and 4 in entry_count.
        /// </summary>
        public int is_Deck;
        public int is_Deck1;
        public int is_Deck2;
        public int is_Deck3;
        public int is_Deck4;
        public int is_Deck5;
        public ulong _untime;
        public ulong mEntryTwrd1;
        public ulong mEntryTwrd2;
        public ulong mEntryTwrd3;
        public ulong mEntryTwrd4;
        public ulong mEntryTwrd5;
        public int rump1;
        public int rump2;
        public int rump3;
        public int rump4;
        public int rump5;

        public byte mUseItem;
        public byte mUseItem1;
        public byte mUseItem2;
        public byte mUseItem3;
        public byte mUseItem4;
        public byte mUseItem5;
        public ObjectData mHelperItem = new ObjectData();
    }

    /// <summary>
    /// Adds the horse's name, resolved HorseData and per-horse entry limit to the base record.
    /// rampNum is overwritten by OnClickRaceSelect and OnClickRaceSelect_hitosi.
    /// </summary>
    [System.Serializable]
    public class VSHorce_data : Horse_data_base
    {
        public string mName;
        public HorseData mHorseData = new HorseData();
        public int rampNum = 2;

    };

    private readonly System.Collections.Generic.Dictionary<int, List<VSHorce_data>> mDictionary = new System.Collections.Generic.Dictionary<int, List<VSHorce_data>>();

    /// <summary>
    /// One record per deck horse slot (mHorseID0..4). HorseRaceDataADD replaces all five on each
    /// rebuild, so references held elsewhere go stale after a rebuild.
    /// </summary>
    public VSHorce_data vshorce_data0 = new VSHorce_data();
    public VSHorce_data vshorce_data1 = new VSHorce_data();
    public VSHorce_data vshorce_data2 = new VSHorce_data();
    public VSHorce_data vshorce_data3 = new VSHorce_data();
    public VSHorce_data vshorce_data4 = new VSHorce_data();
    /// <summary>
    /// Deck data keyed by deck key, taken from vsDataParam.MDeck. deck_selected is one of these
    /// keys.
    /// </summary>
    private Dictionary<int, VsDataParam.DeckData> mDeck = new Dictionary<int, VsDataParam.DeckData>();
    public VsDataParam.DeckData deck = new VsDataParam.DeckData();
    public VS_TIme_Data vs_TIme_Data = new VS_TIme_Data();

    /// <summary>
    /// Horse data packed without gaps for the deck slots with a non-zero horse ID. count gives how
    /// many elements are filled, and both are passed to HorseSelect_.setHorseList.
    /// </summary>
    private HorseData[] entryHorseList = new HorseData[AT_MAXNUM];

    /// <summary>
    /// Coroutine entry point. It wires the close button, then waits for GetDatamatchHorseData,
    /// which ends by calling HorseRaceDataADD, so the deck state exists before Start_select builds
    /// the UI. When deckFg is false, only the wipe-out load runs.
    /// </summary>
    IEnumerator Start()
    {
        AudioDB audioDB = GameContext.instance.mAudioDB;
        AudioSource kettei02 = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
        buttonClose_.soundOnClick = kettei02;
        buttonClose_.SetValueChangedDelegate(OnClickClose);

        yield return StartCoroutine(GetDatamatchHorseData());
        if (!deckFg)
        {
            StartCoroutine(updateLoad());
        }
        else
        {
            Start_select();
        }
    }

    /// <summary>
    /// Order matters here. UIButton reads _mBlockType, and SetNums(true) reads vs_entry_HorseList,
    /// both set by HorseRaceDataADD. Input stays locked until setupUI unlocks it during
    /// STATE_SELECT_Init. The mode machine is created before the state machine, and the state is
    /// set to STATE_SELECT only after the BGM starts.
    /// </summary>
    private void Start_select()
    {
        // ステート初期化前に共通メニューを消す
        Scene_CommonMenu instance = Scene_CommonMenu.findInstance();
        if (instance)
        {
            instance.setVisible(false);
        }

        this.UIButton();
        SetNums(true);

        mGameCtx.mUIManager.LockInput();

        m_st_mode = new Util.Mode<Scene_RaseSelectVsData, MODE>(this);
        m_st_mode.Set(MODE.MODE_INIT);
        m_st_state = new Util.Mode<Scene_RaseSelectVsData, STATE>(this);

        // 初期化が終わるまではどうせ選べないので勝手にロードを開始しちゃう。
        StartCoroutine(updateLoad());

        playBGM();

        // Entering STATE_SELECT goes with STATE_SELECT_Init, which shows the panel for
        // int_vs_select_day and starts loading the tickets.
        m_st_state.Set(STATE.STATE_SELECT);

        // レースカウントの各号アイテム数計算
        countRaceTicket();

        // レースの締め切り時間の取得
        raceEndTimeCheck();
    }

    private int m_high_roller_index = -1;

    /// <summary>
    /// Recounts the race tickets in the inventory. It clears the array first, skips null slots and
    /// objects with no info, and adds mNum for every object whose category is the race-ticket
    /// category, at index type - 2428.
    /// </summary>
    public void countRaceTicket()
    {
        Array.Clear(raceTicketCount_, 0, raceTicketCount_.Length);
        ObjectParam.ObjectInfo info;
        foreach (ObjectData o in mGameCtx.mUserData.mInventories)
        {

            if (o == null)
            {
                continue;
            }

            if (!mGameCtx.mObjectParam.TryGetObjectInfo((OBJECT_TYPE)o.mObjectType, out info))
            {
                continue;
            }

            if (info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RACE_TICKET)
            {
                int id = o.mObjectType - 2428;
                raceTicketCount_[id] += o.mNum;
            }
        }
    }

    /// <summary>
    /// Reads the count for a ticket object type through the same 2428 offset that countRaceTicket
    /// uses.
    /// </summary>
    public uint getRaceTicketCount(ushort type)
    {
        return raceTicketCount_[type - 2428];
    }

    /// <summary>
    /// currentMode_ is saved to preferences in MODE_TERM_Init and returned by getCurrentMode for
    /// regular categories.
    /// </summary>
    int currentMode_;
    int currentMode;
    int prevMode_ = 0;
    int currentPanel_;

    /// <summary>
    /// Runs before Start. It scans the inventory for item types 2475 and 2477: each adds its count
    /// to SuperHITOSINumRemainingNum and fills a helper-item template (mNum 1) that EntryDatamatch
    /// sends. The scan stops at the first 2477 it finds. It then sets the item label, the camera
    /// and the sort label, and chooses the first deck that passes Semifinalcheck.
    /// </summary>
    private void Awake()
    {
        Debug.Log(GameStatic.instance.vsDataParam.mDatamatchSetting.mItemUseLimit);
        GameContext.instance.mCurrHorseData = null;
        mGameCtx = GameContext.instance;

        ObjectParam.ObjectInfo Info;
        ObjectData[] mObjectData = mGameCtx.mUserData.mInventories;
        ObjectParam mObjectParam = mGameCtx.mObjectParam;
        foreach (ObjectData o in mObjectData)
        {

            // Skips empty inventory slots and slots with zero count before matching the two item
            // types.
            if (o.mObjectType == 0 || o.mNum == 0)
            {
                continue;
            }
            if (o.mObjectType == 2475 && o.mNum > 0)
            {
                Debug.Log(o.mNum);
                SuperHITOSINumRemainingNum_M = Convert.ToInt32(o.mNum);
                SuperHITOSINumRemainingNum = SuperHITOSINumRemainingNum + SuperHITOSINumRemainingNum_M;
                mHelperItem_set.mObjectType = o.mObjectType;
                mHelperItem_set.mNum = 1;
                bool test = mObjectParam.TryGetObjectInfo((OBJECT_TYPE)o.mObjectType, out Info);
                Debug.Log(test);
            }
            else if (o.mObjectType == 2477 && o.mNum > 0)
            {
                Debug.Log(o.mNum);
                SuperHITOSINumRemainingNum_T = Convert.ToInt32(o.mNum);
                SuperHITOSINumRemainingNum = SuperHITOSINumRemainingNum + SuperHITOSINumRemainingNum_T;
                mHelperItem_set_t.mObjectType = o.mObjectType;
                mHelperItem_set_t.mNum = 1;
                bool test = mObjectParam.TryGetObjectInfo((OBJECT_TYPE)o.mObjectType, out Info);
                Debug.Log(test);
                break;
            }
        }
        // Reads the name of type 2475 whether or not the user owns it. The label is that name with
        // "チケット" removed.
        mGameCtx.mObjectParam.TryGetObjectInfo((OBJECT_TYPE)2475, out Info);
        StringBuilder builder = GameStatic.getTempStrBuilder();
        builder.Append(Info.mName);
        SuperHITOSIText_.Text = ReplaceEmpty(builder.ToString(), "チケット");
        mGameStc = GameStatic.instance;
        mGameCtx.setMainCamera(m_main_camera_obj.GetComponent<Camera>());

        vsSortText_.Text = vs_TIme_Data.SortTEXT();
        // After this point mDeck holds every deck, and the loop below counts only the decks that
        // pass the time check.
        mDeck = GameStatic.instance.vsDataParam.MDeck;

        foreach (KeyValuePair<int, VsDataParam.DeckData> pair in mDeck)
        {
            // _untime and the block type are set for each deck, because Semifinalcheck reads both.
            vs_TIme_Data._untimeset(Convert.ToUInt64(GameStatic.instance.vsDataParam.MDay));
            vs_TIme_Data.mBlockTypeset(mDeck[pair.Key].mMatchDeck.mBlockType);
            if (vs_TIme_Data.Semifinalcheck())
            {
                // 0 means no deck has been chosen yet, so the first deck that passes supplies
                // deck_selected and its position among the passing decks.
                if (deck_selected == 0)
                {
                    deck_selected = pair.Key;
                    deck_selected_count = deck_Count;
                }
                deck_Count++;

                // Shows the selected deck's 1-based position over the number of passing decks. If
                // the second of three passing decks is selected, the final text is "2/3".
                vstext_.Text = (deck_selected_count + 1) + "/" + deck_Count;
            }
        }
    }

    //リプレース文字列
    public string ReplaceEmpty(string self, string oldValue)
    {
        // Removes every occurrence of oldValue from self.
        return self.Replace(oldValue, "");
    }

    /// <summary>
    /// Set by onItemSnappedDelegate to the horse under the snapped card. OnClickRaceSelect treats
    /// this horse as the one choosing races.
    /// </summary>
    public ulong horseData_id_now = 0;
    public string horseData_name_now;
    GameObject horseCard = null;
    public uint mDMatchDeckID_now;
    public List<VSHorce_data> vs_entry_HorseList = new List<VSHorce_data>();
    public List<DMatchEntry> MMatchEntry;
    /// <summary>
    /// Number of decks that passed Semifinalcheck. deck_selected_count is the 0-based position of
    /// deck_selected among them, and deckswitch uses both to cycle.
    /// </summary>
    public int deck_Count = 0;
    public int deck_selected = 0;
    public int deck_selected_count = 0;

    /// <summary>
    /// Entries allowed per horse for the selected deck's block type, set by HorseRaceDataADD.
    /// EntryData fills slot k only while rampNum_master &gt; k-1.
    /// </summary>
    public int rampNum_master = 0;
    int count = 0;

    List<ObjectData>[] menuLists_ = new List<ObjectData>[]
    {
      new List<ObjectData>(), //無効なID
      new List<ObjectData>(),
      new List<ObjectData>(),
      new List<ObjectData>(),
      new List<ObjectData>(),
      new List<ObjectData>(),
    };

    int Deckabilty_ = 0;
    int Ability_count_ = 0;
    /// <summary>
    /// entry_count counts replayed slots with a status other than 0 and 4, and SetNums compares it
    /// with the maximum to hide the entry button. entry_MACCOUNT counts only replayed slots 2..5.
    /// </summary>
    int entry_count = 0;
    int entry_MACCOUNT = 0;
    ulong nextRaceTime;
    /// <summary>
    /// Deadline timer for Update: testc_ accumulates seconds, and a check runs when it reaches
    /// test_f seconds.
    /// </summary>
    float testc_ = 0;
    float test_f = 1;

    /// <summary>
    /// racelist holds future entry deadlines in ascending order. racelimit_time is the next
    /// deadline, with 0 meaning none, and racelimit_count is the index race_cancel resumes from.
    /// </summary>
    List<RaceList> racelist;
    ulong racelimit_time = 0;
    int racelimit_count = 0;
    /// <summary>
    /// Rebuilds all entry state for deck_selected. It resets the counters, copies block, day and
    /// name, takes entries-per-horse for the block type, reconfigures vs_TIme_Data, and then for
    /// each of the five horse IDs resolves HorseData and replays the server entries into slots.
    /// Before calling it, mDeck[deck_selected].mHorseData must be filled, as GetDatamatchHorseData
    /// does.
    /// </summary>
    public void HorseRaceDataADD()
    {
        _image.gameObject.SetActive(false);
        superHITOSINum = 0;
        entry_count = 0;
        entry_MACCOUNT = 0;
        _mBlockType = mDeck[deck_selected].mMatchDeck.mBlockType;
        // Holds the deck's block type value, as the previous line does.
        _mDMatchBlockID = mDeck[deck_selected].mMatchDeck.mBlockType;
        _mDay = mDeck[deck_selected].mMatchDeck.mDay;
        _mDayName = mDeck[deck_selected].mMatchDeck.mDeckName;
        // The first MBlock with the deck's block type supplies mEntryPerHorse. If none matches,
        // rampNum_master keeps its previous value.
        foreach (DMatchBlock mDMatchBlock in GameStatic.instance.vsDataParam.MBlock)
        {
            if (mDMatchBlock.mBlockType != _mBlockType)
            {
                continue;
            }
            rampNum_master = mDMatchBlock.mEntryPerHorse;
            break;
        }
        vs_TIme_Data.mBlockTypeset(_mBlockType);
        MMatchEntry = GameStatic.instance.vsDataParam.MMatchEntry;
        count = 0;
        entryHorseList = new HorseData[AT_MAXNUM];

        vs_entry_HorseList = new List<VSHorce_data>();

        vshorce_data0 = new VSHorce_data();
        vshorce_data1 = new VSHorce_data();
        vshorce_data2 = new VSHorce_data();
        vshorce_data3 = new VSHorce_data();
        vshorce_data4 = new VSHorce_data();

        // Must come before the EntryData calls, which read _untime, the block type and the group
        // through nowEventtime and is_Block.
        vs_TIme_Data.mBlockTypeset(mDeck[deck_selected].mMatchDeck.mBlockType);
        vs_TIme_Data._untimeset(Convert.ToUInt64(GameStatic.instance.vsDataParam.MDay));
        vs_TIme_Data.mGroupset(mDeck[deck_selected].mMatchDeck.mGroup);
        vshorce_data0.mHorseID = mDeck[deck_selected].mMatchDeck.mHorseID0;
        vshorce_data0.mDMatchDeckID = mDeck[deck_selected].mMatchDeck.mDMatchDeckID;
        // HorseData_selct returns null when the deck's horse list has no horse with that ID. It
        // also sets mName on a match.
        vshorce_data0.mHorseData = HorseData_selct(vshorce_data0, mDeck[deck_selected].mHorseData, mDeck[deck_selected].mMatchDeck.mHorseID0);
        // Replays the server entries for this horse and deck into the numbered slots, advancing
        // superHITOSINum, entry_count and entry_MACCOUNT.
        EntryData(vshorce_data0, vshorce_data0.mDMatchDeckID);
        // A zero horse ID marks an empty deck slot. It is left out of entryHorseList and count,
        // but its record is still added to vs_entry_HorseList below.
        if (mDeck[deck_selected].mMatchDeck.mHorseID0 != 0)
        {
            entryHorseList[count] = vshorce_data0.mHorseData;
            Deckabilty(entryHorseList[count]);
            count++;
        }

        vshorce_data1.mHorseID = mDeck[deck_selected].mMatchDeck.mHorseID1;
        vshorce_data1.mDMatchDeckID = mDeck[deck_selected].mMatchDeck.mDMatchDeckID;
        vshorce_data1.mHorseData = HorseData_selct(vshorce_data1, mDeck[deck_selected].mHorseData, mDeck[deck_selected].mMatchDeck.mHorseID1);
        EntryData(vshorce_data1, vshorce_data1.mDMatchDeckID);
        if (mDeck[deck_selected].mMatchDeck.mHorseID1 != 0)
        {
            entryHorseList[count] = vshorce_data1.mHorseData;
            Deckabilty(entryHorseList[count]);
            count++;
        }


        vshorce_data2.mHorseID = mDeck[deck_selected].mMatchDeck.mHorseID2;
        vshorce_data2.mDMatchDeckID = mDeck[deck_selected].mMatchDeck.mDMatchDeckID;
        vshorce_data2.mHorseData = HorseData_selct(vshorce_data2, mDeck[deck_selected].mHorseData, mDeck[deck_selected].mMatchDeck.mHorseID2);
        EntryData(vshorce_data2, vshorce_data2.mDMatchDeckID);
        if (mDeck[deck_selected].mMatchDeck.mHorseID2 != 0)
        {
            entryHorseList[count] = vshorce_data2.mHorseData;
            Deckabilty(entryHorseList[count]);
            count++;
        }


        vshorce_data3.mHorseID = mDeck[deck_selected].mMatchDeck.mHorseID3;
        vshorce_data3.mDMatchDeckID = mDeck[deck_selected].mMatchDeck.mDMatchDeckID;
        vshorce_data3.mHorseData = HorseData_selct(vshorce_data3, mDeck[deck_selected].mHorseData, mDeck[deck_selected].mMatchDeck.mHorseID3);
        EntryData(vshorce_data3, vshorce_data3.mDMatchDeckID);
        if (mDeck[deck_selected].mMatchDeck.mHorseID3 != 0)
        {
            entryHorseList[count] = vshorce_data3.mHorseData;
            Deckabilty(entryHorseList[count]);
            count++;
        }


        vshorce_data4.mHorseID = mDeck[deck_selected].mMatchDeck.mHorseID4;
        vshorce_data4.mDMatchDeckID = mDeck[deck_selected].mMatchDeck.mDMatchDeckID;
        vshorce_data4.mHorseData = HorseData_selct(vshorce_data4, mDeck[deck_selected].mHorseData, mDeck[deck_selected].mMatchDeck.mHorseID4);
        EntryData(vshorce_data4, vshorce_data4.mDMatchDeckID);
        if (mDeck[deck_selected].mMatchDeck.mHorseID4 != 0)
        {
            entryHorseList[count] = vshorce_data4.mHorseData;
            Deckabilty(entryHorseList[count]);
            count++;
        }


        // All five records go in, in deck slot order, including empty ones, so loops over
        // vs_entry_HorseList always see five horses.
        vs_entry_HorseList.Add(vshorce_data0);
        vs_entry_HorseList.Add(vshorce_data1);
        vs_entry_HorseList.Add(vshorce_data2);
        vs_entry_HorseList.Add(vshorce_data3);
        vs_entry_HorseList.Add(vshorce_data4);

        mDMatchDeckID_now = mDeck[deck_selected].mMatchDeck.mDMatchDeckID;
        // A zero deck day clears the date label instead of formatting 1970.
        if (_mDay == 0)
        {
            VsDateText_.Text = "";
        }
        else
        {
            VsDateText_.Text = DOCMStringUtil.getVSData_datetime(FromUnixTime(Convert.ToUInt32(_mDay)), 1) + "のデッキ";
        }
        // superHITOSINum now counts the replayed entries that used an item. The points display and
        // RaceEPupCount are refreshed from it.
        superHITOSIPOINT(superHITOSINum, GameStatic.instance.vsDataParam.mDatamatchSetting.mItemUseLimit);
        GameStatic.instance.vsDataParam.RaceEPupCount = superHITOSINum;

        DeckabiltyText();

    }
    public SpriteText TextSuperHITOSINumRemaining;
    /// <summary>
    /// Owned count of item types 2475 and 2477 together. It falls as the user marks slots to use an
    /// item and rises when the marks are removed; the _T and _M fields hold the per-type counts
    /// found in Awake.
    /// </summary>
    int SuperHITOSINumRemainingNum = 0; //残り超ひとしアイテム数
    int SuperHITOSINumRemainingNum_T = 0; //残り超ひとしアイテム数
    int SuperHITOSINumRemainingNum_M = 0; //残り超ひとしアイテム数
    /// <summary>
    /// Index 0 is the gray material and index 1 the lit one, as the inline comments in
    /// superHITOSIPOINT show.
    /// </summary>
    public Material[] HITOSIMate_array;
    public GameObject[] hitosipoint_array;
    /// <summary>
    /// Activates only the indicators with i &lt; mItemUseLimit. For each active one it restyles
    /// indicators 0 and 1, with later rules overriding earlier ones, so the array needs at least
    /// two elements. hero_ is min(owned, limit). It also writes a "+ n" text for the choices beyond
    /// two.
    /// </summary>
    void superHITOSIPOINT(int superHITOSINum, int mItemUseLimit)//count/超ひとしの選択回数
    {
        for (int i = 0; i < hitosipoint_array.Length; i++)
        {
            if (mItemUseLimit > i)
            {
                hitosipoint_array[i].SetActive(true);

                int hero_ = (SuperHITOSINumRemainingNum) > mItemUseLimit ? mItemUseLimit : SuperHITOSINumRemainingNum;



                // Example: limit 2 and one item chosen leaves one choice, so the right indicator
                // is lit and the left gray. Otherwise both start lit before the rules below.
                if (mItemUseLimit - superHITOSINum == 1)//超ひとし選択数が超ひとし選択可能数－１ならポイント灯す
                {
                    hitosipoint_array[1].GetComponent<Renderer>().material = HITOSIMate_array[1]; //ポイント灯す
                    hitosipoint_array[0].GetComponent<Renderer>().material = HITOSIMate_array[0];//ポイント灰色
                }
                else
                {
                    hitosipoint_array[0].GetComponent<Renderer>().material = HITOSIMate_array[1];
                    hitosipoint_array[1].GetComponent<Renderer>().material = HITOSIMate_array[1];
                }

                // hero_ 0 means nothing is owned, so both are gray. hero_ 1 lights only the right
                // indicator. These override the branch above.
                if (hero_ == 0)
                {
                    hitosipoint_array[1].GetComponent<Renderer>().material = HITOSIMate_array[0];
                    hitosipoint_array[0].GetComponent<Renderer>().material = HITOSIMate_array[0];
                }
                if (hero_ == 1)
                {
                    hitosipoint_array[1].GetComponent<Renderer>().material = HITOSIMate_array[1];
                    hitosipoint_array[0].GetComponent<Renderer>().material = HITOSIMate_array[0];
                }

                // With every allowed choice used, both go gray whatever is owned.
                if (mItemUseLimit - superHITOSINum == 0)//超ひとし全部の選択＝０なら全部灰色
                {
                    hitosipoint_array[1].GetComponent<Renderer>().material = HITOSIMate_array[0];
                    hitosipoint_array[0].GetComponent<Renderer>().material = HITOSIMate_array[0];//ポイント灰色
                }

                // A limit of 1 shows the single choice on the left indicator, grayed once it is
                // used or when nothing is owned.
                if (mItemUseLimit == 1) //UseLimitが１の場合左を消し右だけを残す
                {
                    hitosipoint_array[1].GetComponent<Renderer>().material = HITOSIMate_array[0];
                    hitosipoint_array[0].GetComponent<Renderer>().material = HITOSIMate_array[1];
                    if (superHITOSINum == 1)
                    {
                        hitosipoint_array[1].GetComponent<Renderer>().material = HITOSIMate_array[0];//ポイント灰色
                        hitosipoint_array[0].GetComponent<Renderer>().material = HITOSIMate_array[0];//ポイント灰色
                    }
                    if (SuperHITOSINumRemainingNum == 0)
                    {
                        hitosipoint_array[1].GetComponent<Renderer>().material = HITOSIMate_array[0]; //ポイント灰色にする
                        hitosipoint_array[0].GetComponent<Renderer>().material = HITOSIMate_array[0];//ポイント灰色
                    }
                }

                if (hero_ >= 3)//最大表示数の2以上ならテキスト
                {
                    if (mItemUseLimit - superHITOSINum > 2)
                    {
                        TextSuperHITOSINumRemaining.Text = " ＋　" + (mItemUseLimit - superHITOSINum - 2);
                    }
                    else
                    {
                        TextSuperHITOSINumRemaining.Text = "";
                    }
                }
                else
                {
                    TextSuperHITOSINumRemaining.Text = "";
                }
                // Owning zero or one item always clears the extra-count text, whatever was set
                // above.
                if (SuperHITOSINumRemainingNum == 0 || SuperHITOSINumRemainingNum == 1)
                {
                    TextSuperHITOSINumRemaining.Text = "";
                }
            }
            else
            {
                hitosipoint_array[i].SetActive(false);
            }
        }



    }


    /// <summary>
    /// Adds the horse's level from DOCMParam to a running total and counts the horse.
    /// </summary>
    void Deckabilty(HorseData horseData)
    {
        Ability_count_++;
        Deckabilty_ = Deckabilty_ + DOCMParam.getHorseLevel(horseData);
    }
    /// <summary>
    /// Shows the rank texture for the selected deck's group, rank[group - 1].
    /// </summary>
    void DeckabiltyText()
    {
        rankMaterial.mainTexture = rank[mDeck[deck_selected].mMatchDeck.mGroup - 1];
    }

    /// <summary>
    /// デッキに登録された馬を収集する
    /// </summary>
    public HorseData HorseData_selct(VSHorce_data vshorce_data, HorseData[] _horsedata, ulong mHorseID)
    {
        HorseData dataTemp = new HorseData();
        GameContext instance = GameContext.instance;
        for (int i = 0; i < _horsedata.Length; i++)
        {
            if (mHorseID == _horsedata[i].mUniqueID)
            {
                vshorce_data.mName = _horsedata[i].mName;
                return _horsedata[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 出走状況を追加する
    /// </summary>
    public void EntryData(VSHorce_data vshorce_data, uint mDMatchDeckID)
    {
        for (int i = 0; i < MMatchEntry.Count; i++)
        {

            if (MMatchEntry[i].mHorseID != vshorce_data.mHorseID)
            {
                continue;
            }

            if (MMatchEntry[i].mDMatchDeckID != mDMatchDeckID)
            {
                continue;
            }

            // Slot 1 is free while its program ID is 0 and at least one entry per horse is
            // allowed. Later branches need progressively larger rampNum_master.
            if (vshorce_data.mDMatchProgramID1 == 0 && rampNum_master > 0)
            {
                vshorce_data.mDMatchProgramID1 = MMatchEntry[i].mDMatchProgramID;
                vshorce_data.is_Deck1 = MMatchEntry[i].mStatus;
                vshorce_data.mUseItem1 = MMatchEntry[i].mUseItem;
                if (vshorce_data.mUseItem1 != 0)
                {
                    // Every replayed entry with an item flag counts toward superHITOSINum, the
                    // number of item uses already committed.
                    superHITOSINum++;
                }

                // race_time_select returns 0 when the program is missing from race_list. The rump
                // then stays at its old value, because the slot-tagging step below is skipped.
                vshorce_data.mEntryTwrd1 = race_time_select(vshorce_data, vshorce_data.mDMatchProgramID1);
                if (vshorce_data.is_Deck1 != 0 && vshorce_data.is_Deck1 != 4)
                {
                    entry_count++;
                }
                if (vshorce_data.mEntryTwrd1 != 0)
                {
                    vshorce_data.rump1 = vs_TIme_Data.nowEventtime(vshorce_data.mEntryTwrd1);
                    // For block types 3 and 4 the slot is tagged 3 instead of a time slot 0..2.
                    if (vs_TIme_Data.is_Block()) //決勝戦チェック
                    {
                        vshorce_data.rump1 = 3;
                    }
                }

                continue;
            }
            else if (vshorce_data.mDMatchProgramID2 == 0 && rampNum_master > 1)
            {
                entry_MACCOUNT++;
                vshorce_data.mDMatchProgramID2 = MMatchEntry[i].mDMatchProgramID;
                vshorce_data.is_Deck2 = MMatchEntry[i].mStatus;
                vshorce_data.mUseItem2 = MMatchEntry[i].mUseItem;
                if (vshorce_data.mUseItem2 != 0)
                {
                    superHITOSINum++;
                }
                vshorce_data.mEntryTwrd2 = race_time_select(vshorce_data, vshorce_data.mDMatchProgramID2);
                if (vshorce_data.is_Deck2 != 0 && vshorce_data.is_Deck2 != 4)
                {
                    entry_count++;
                }
                if (vshorce_data.mEntryTwrd2 != 0)
                {
                    vshorce_data.rump2 = vs_TIme_Data.nowEventtime(vshorce_data.mEntryTwrd2);
                    if (vs_TIme_Data.is_Block()) //決勝戦チェック
                    {
                        vshorce_data.rump2 = 3;
                    }
                }
                continue;
            }
            else if (vshorce_data.mDMatchProgramID3 == 0 && rampNum_master > 2)
            {
                entry_MACCOUNT++;
                vshorce_data.mDMatchProgramID3 = MMatchEntry[i].mDMatchProgramID;
                vshorce_data.is_Deck3 = MMatchEntry[i].mStatus;
                vshorce_data.mUseItem3 = MMatchEntry[i].mUseItem;
                if (vshorce_data.mUseItem3 != 0)
                {
                    superHITOSINum++;
                }
                vshorce_data.mEntryTwrd3 = race_time_select(vshorce_data, vshorce_data.mDMatchProgramID3);
                if (vshorce_data.is_Deck3 != 0 && vshorce_data.is_Deck3 != 4)
                {
                    entry_count++;
                }
                if (vshorce_data.mEntryTwrd3 != 0)
                {
                    vshorce_data.rump3 = vs_TIme_Data.nowEventtime(vshorce_data.mEntryTwrd3);
                    if (vs_TIme_Data.is_Block()) //決勝戦チェック
                    {
                        vshorce_data.rump3 = 3;
                    }
                }
                continue;
            }
            else if (vshorce_data.mDMatchProgramID4 == 0 && rampNum_master > 3)
            {
                entry_MACCOUNT++;
                vshorce_data.mDMatchProgramID4 = MMatchEntry[i].mDMatchProgramID;
                vshorce_data.is_Deck4 = MMatchEntry[i].mStatus;
                vshorce_data.mUseItem4 = MMatchEntry[i].mUseItem;
                if (vshorce_data.mUseItem4 != 0)
                {
                    superHITOSINum++;
                }
                vshorce_data.mEntryTwrd4 = race_time_select(vshorce_data, vshorce_data.mDMatchProgramID4);
                if (vshorce_data.is_Deck4 != 0 && vshorce_data.is_Deck4 != 4)
                {
                    entry_count++;
                }
                if (vshorce_data.mEntryTwrd4 != 0)
                {
                    vshorce_data.rump4 = vs_TIme_Data.nowEventtime(vshorce_data.mEntryTwrd4);
                    if (vs_TIme_Data.is_Block()) //決勝戦チェック
                    {
                        vshorce_data.rump4 = 3;
                    }
                }
                continue;
            }
            else if (vshorce_data.mDMatchProgramID5 == 0 && rampNum_master > 4)
            {
                entry_MACCOUNT++;
                vshorce_data.mDMatchProgramID5 = MMatchEntry[i].mDMatchProgramID;
                vshorce_data.is_Deck5 = MMatchEntry[i].mStatus;
                vshorce_data.mUseItem5 = MMatchEntry[i].mUseItem;
                if (vshorce_data.mUseItem5 != 0)
                {
                    superHITOSINum++;
                }
                vshorce_data.mEntryTwrd5 = race_time_select(vshorce_data, vshorce_data.mDMatchProgramID5);
                if (vshorce_data.is_Deck5 != 0 && vshorce_data.is_Deck5 != 4)
                {
                    entry_count++;
                }
                if (vshorce_data.mEntryTwrd5 != 0)
                {
                    vshorce_data.rump5 = vs_TIme_Data.nowEventtime(vshorce_data.mEntryTwrd5);
                    if (vs_TIme_Data.is_Block()) //決勝戦チェック
                    {
                        vshorce_data.rump5 = 3;
                    }
                }
                continue;
            }


        }
    }

    /// <summary>
    /// Returns the mEntryTwrd of the race_list program with that ID, or 0 for ID 0 or an unknown
    /// program. Only the ID is used for the lookup.
    /// </summary>
    public ulong race_time_select(VSHorce_data vshorce_data, uint mDMatchProgramID)
    {
        if (mDMatchProgramID == 0)
        {
            return 0;
        }
        for (int i = 0; i < race_list.Count; i++)
        {
            if (mDMatchProgramID == race_list[i].mDMatchProgramID)
            {
                return race_list[i].mEntryTwrd;
            }
        }

        return 0;
    }

    /// <summary>
    /// Taken from vsDataParam.MProgram by the field initializer, which runs when the component is
    /// constructed, before Awake. updateLoadProgramTicket declares its own local of the same name.
    /// </summary>
    List<DMatchProgram> race_list = GameStatic.instance.vsDataParam.MProgram;
    string nextRaceName = string.Empty;
    /// <summary>
    /// Stores the start time and name of the given program in nextRaceTime and nextRaceName for the
    /// completion dialog. It returns false, leaving both unchanged, for ID 0 or an unknown program.
    /// </summary>
    public bool set_race_next_select(uint mDMatchProgramID)
    {
        if (mDMatchProgramID == 0)
        {
            return false;
        }
        for (int i = 0; i < race_list.Count; i++)
        {
            if (mDMatchProgramID == race_list[i].mDMatchProgramID)
            {
                nextRaceTime = race_list[i].mRaceTime;
                nextRaceName = race_list[i].mRaceName;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the given deck ID equals the deck ID of the selected deck.
    /// </summary>
    public bool set_DeckCheck(uint mDMatchDeckID)
    {
        if (mDMatchDeckID == mDeck[deck_selected].mMatchDeck.mDMatchDeckID)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same lookup as race_time_select: entry deadline for a program ID, 0 when not found.
    /// </summary>
    public ulong set_race_time_select(uint mDMatchProgramID)
    {
        if (mDMatchProgramID == 0)
        {
            return 0;
        }
        for (int i = 0; i < race_list.Count; i++)
        {
            if (mDMatchProgramID == race_list[i].mDMatchProgramID)
            {
                return race_list[i].mEntryTwrd;
            }
        }

        return 0;
    }

    /// <summary>
    /// Race name for a program ID, or an empty string for ID 0 or an unknown program.
    /// </summary>
    public string set_race_name_select(uint mDMatchProgramID)
    {
        if (mDMatchProgramID == 0)
        {
            return string.Empty;
        }
        for (int i = 0; i < race_list.Count; i++)
        {
            if (mDMatchProgramID == race_list[i].mDMatchProgramID)
            {
                return race_list[i].mRaceName;
            }
        }

        return string.Empty;
    }



    /// <summary>
    /// Activates the container, tints its UIAutoSprite cyan, then sets its active flag back to the
    /// activeInHierarchy value read before.
    /// </summary>
    void disableItemContainer(IUIListObject obj)
    {
        GameObject obj_container = obj.gameObject;
        bool wasActive = obj_container.activeInHierarchy;
        obj_container.SetActive(true);
        UIAutoSprite button_sprite = obj_container.GetComponent<UIAutoSprite>();
        button_sprite.SetColor(Color.cyan);
        obj_container.SetActive(wasActive);
    }

    /// <summary>
    /// Builds tmplist in the order morning, noon, night, so its indices match the onClickDay
    /// arguments 0, 1 and 2. It wires every button with the same click sound, positions buttons for
    /// the block type and picks the initial slot from the current time. It reads _mBlockType, so
    /// HorseRaceDataADD must run first.
    /// </summary>
    void UIButton()
    {
        tmplist = new System.Collections.Generic.List<UIButton>();
        tmplist.Add(buttonASA_);
        tmplist.Add(buttonHIRU_);
        tmplist.Add(buttonYORU_);

        AudioDB db = mGameCtx.mAudioDB;
        AudioSource kettei02 = db.get(AudioDB.Category.System, (int)AudioDB.System.ok);


        buttonASA_.SetValueChangedDelegate(onClickASA_);
        buttonASA_.soundOnClick = kettei02;
        buttonASA_.gameObject.SetActive(true);



        buttonHIRU_.SetValueChangedDelegate(onClickHIRU_);
        buttonHIRU_.soundOnClick = kettei02;
        buttonHIRU_.gameObject.SetActive(true);

        buttonYORU_.SetValueChangedDelegate(onClickYORU_);
        buttonYORU_.soundOnClick = kettei02;
        buttonYORU_.gameObject.SetActive(true);


        buttonFINAL_.SetValueChangedDelegate(onClickFinal_);
        buttonFINAL_.soundOnClick = kettei02;
        buttonFINAL_.gameObject.SetActive(true);

        buttonSEMIFINAL_.SetValueChangedDelegate(onClickSemiFinal_);
        buttonSEMIFINAL_.soundOnClick = kettei02;
        buttonSEMIFINAL_.gameObject.SetActive(true);

        buttonEntry_.SetValueChangedDelegate(onClickEntry_);
        buttonEntry_.soundOnClick = kettei02;
        buttonEntry_.gameObject.SetActive(true);

        buttonHelpWeb_.SetValueChangedDelegate(onClickHelpWeb);
        buttonHelpWeb_.soundOnClick = kettei02;
        buttonHelpWeb_.gameObject.SetActive(true);

        buttonSort_.SetValueChangedDelegate(onClickSort);
        buttonSort_.soundOnClick = kettei02;
        buttonSort_.gameObject.SetActive(true);

        buttonSwitching_.SetValueChangedDelegate(onClickSwitching_);
        buttonSwitching_.soundOnClick = kettei02;

        // Moves one button by a fixed offset on each call, so UIButton must run only once per
        // scene.
        buttonSwitching_def();

        // Example: for block type 2 at a time after _HIRU - 600 the result is 2, which is clamped
        // to 1 because block 2 only offers two slots. Blocks 3 and 4 are always set to slot 2.
        int_vs_select_day = vs_TIme_Data.nowEventtime_initial(FromDateTime(DOCMTimeUtil.getLocalNow()));
        if (_mBlockType == 2)
        {
            if (int_vs_select_day == 2)
            {
                int_vs_select_day = 1;
            }
        }
        else if (_mBlockType == 4
                 || _mBlockType == 3)
        {
            int_vs_select_day = 2;

        }


        // Disables the button of the chosen slot and enables the others.
        UIButton_init(int_vs_select_day);
    }

    /// <summary>
    /// Moves to the next sort mode and refreshes its label, then creates a fresh state machine in
    /// STATE_SELECT so the ticket list is rebuilt with the new filter.
    /// </summary>
    void onClickSort(IUIObject obj)
    {
        Debug.Log("SORT");
        vs_TIme_Data.nextSort();
        vsSortText_.Text = vs_TIme_Data.SortTEXT();
        m_st_state = new Util.Mode<Scene_RaseSelectVsData, Scene_RaseSelectVsData.STATE>(this);
        m_st_state.Set(STATE.STATE_SELECT);
    }

    void onClickHelpWeb(IUIObject obj)
    {
        TutorialManager.startTutorialWIS(TutorialManager.TutorialID.VSDATA_RASESELECT);
    }

    /// <summary>
    /// Compares the user's mAP + mExAP with nowTempRegistrationAtNum, the AT cost of the pending
    /// provisional slots. If there is not enough, an information dialog appears; otherwise a
    /// confirm dialog sends the choice to Entry_.
    /// </summary>
    void onClickEntry_(IUIObject obj)
    {
        if (mGameCtx == null)
        {
            mGameCtx = GameContext.instance;
        }

        GamePoint g_point = mGameCtx.mUserData.mGamePoint;
        uint tempAT = g_point.mAP + g_point.mExAP;

        if (tempAT < nowTempRegistrationAtNum)
        {

            CommonDialog.createInstance(
                false, true, false,
                string.Empty,
                mGameCtx.mCommonDialogDB.getText(CommonDialog.ID.NotEnoughAT),
                OnClickDialog,
                null, null, true, -26f, true
            );
            return;
        }

        CommonDialog.createInstance(true, true, false, "登録", "\n\n 本登録をおこないます", Entry_, null, null, true, -26f, true, 0f, 0f, 500f, 378f);
    }

    /// <summary>
    /// Any non-negative button index closes the dialog.
    /// </summary>
    private void OnClickDialog(GameObject dialog, int buttonNo)
    {
        if (buttonNo >= 0)
        {
            Destroy(dialog);
        }
    }



    void onClickFinal_(IUIObject obj)//決勝
    {
    }
    void onClickSemiFinal_(IUIObject obj)//準決
    {
    }
    /// <summary>
    /// The indices passed to onClickDay match the tmplist order and the panels_ indices.
    /// </summary>
    void onClickASA_(IUIObject obj)//朝
    {
        onClickDay(0);
    }
    void onClickHIRU_(IUIObject obj)//昼
    {
        onClickDay(1);
    }
    void onClickYORU_(IUIObject obj)//夜
    {
        onClickDay(2);
    }

    /// <summary>
    /// Button 1 starts sending. Entry_Start returns 1 when no provisional slot remains, and the
    /// screen is then rebuilt. It returns 2 after launching one request, and the rest are chained
    /// by Entry_success. Failure dialogs from EntryDatamatch also use this callback, so pressing 1
    /// there continues with the remaining slots.
    /// </summary>
    void Entry_(GameObject dialog, int buttonNo)
    {
        if (buttonNo == 1)
        {
            if (Entry_Start() == 1)
            {
                HorseRaceDataADD();
                UIButton_init(int_vs_select_day);
                m_st_state = new Util.Mode<Scene_RaseSelectVsData, Scene_RaseSelectVsData.STATE>(this);
                Debug.Log("ddd");
                m_st_state.Set(STATE.STATE_SELECT);

            }
            Destroy(dialog.gameObject);
        }
        else if (buttonNo == 0)
        {
            Destroy(dialog.gameObject);
        }

    }

    int dialog = 0;
    GameObject ret;
    /// <summary>
    /// Shows the "receiving" dialog only on the first step of a chain, because dialog stays 1 until
    /// the chain ends. After 0.5 s it tries to send the next provisional slot. When none remains,
    /// it closes the dialog and shows completion with the time until NextRaceID starts. Example:
    /// two pending slots. The first success runs this, which sends the second; the second success
    /// runs it again, and it finds none and reports completion.
    /// </summary>
    IEnumerator Entry_success(string horsename, string racename)
    {
        if (dialog == 0)
        {
            ret = CommonDialog.createInstance("受付", "\n\n受付中です。\n\n ", Entry_out, -26f, 0, 0, 500, 370, false);
        }
        dialog = 1;
        yield return new WaitForSeconds(0.5f);
        if (Entry_Start() == 1)
        {
            dialog = 0;
            Destroy(ret);
            bool next_race_select = set_race_next_select(NextRaceID);
            if (next_race_select)
            {
                // nextRaceTime is in Unix seconds. It is turned into a local DateTime and compared
                // with the local now to get the remaining time shown.
                TimeSpan span = FromUnixTime(Convert.ToUInt32(nextRaceTime)) - DOCMTimeUtil.getLocalNow();
                string getTime = DOCMStringUtil.getRaceTimestring_data(span);
                CommonDialog.createInstance("受付", "\n受付完了しました。\n　出走まで　\n　約" + getTime + "です。 ", Entry_update, -26f, 0, 0, 500, 370, true);
            }
            else
            {
                CommonDialog.createInstance("受付", "\n\n受付完了しました。\n\n ", Entry_update, -26f, 0, -80, 500, 378, true);
            }
        }
    }
    /// <summary>
    /// Callback of the waiting dialog. It does nothing, because Entry_success destroys that dialog
    /// itself.
    /// </summary>
    void Entry_out(GameObject dialog, int buttonNo)
    {
    }
    /// <summary>
    /// Called after the completion dialog. It rebuilds from MMatchEntry, which now holds the new
    /// status-1 entries, resets the slot buttons, restarts selection and re-snapshots the counts.
    /// </summary>
    void Entry_update(GameObject dialog, int buttonNo)
    {
        Destroy(dialog.gameObject);
        HorseRaceDataADD();
        UIButton_init(int_vs_select_day);
        m_st_state = new Util.Mode<Scene_RaseSelectVsData, Scene_RaseSelectVsData.STATE>(this);
        m_st_state.Set(STATE.STATE_SELECT);
        SetNums(true);
    }

    /// <summary>
    /// Scans the horses in order and each horse's slots 1..5, and takes the first slot with a
    /// program and status 0. It marks that slot 4 so it is not picked again, copies its entry time
    /// and item flag to the unnumbered fields, starts EntryDatamatch and returns 2. It sends at
    /// most one request per call and returns 1 when nothing is pending.
    /// </summary>
    int Entry_Start()
    {

        int aiu = 1;

        for (int i = 0; i < vs_entry_HorseList.Count; i++)
        {
            if (vs_entry_HorseList[i].mDMatchProgramID1 != 0 && vs_entry_HorseList[i].is_Deck1 == 0)
            {
                vs_entry_HorseList[i].is_Deck1 = 4;
                vs_entry_HorseList[i]._untime = vs_entry_HorseList[i].mEntryTwrd1;
                vs_entry_HorseList[i].mUseItem = vs_entry_HorseList[i].mUseItem1;
                // mDMatchProgramID is assigned after StartCoroutine. This works because
                // StartCoroutine runs EntryDatamatch only up to its first yield, which comes
                // before the packet reads the ID; moving that read above the yield would send the
                // previous ID.
                StartCoroutine(EntryDatamatch(vs_entry_HorseList[i]));
                aiu = 2;
                vs_entry_HorseList[i].mDMatchProgramID = vs_entry_HorseList[i].mDMatchProgramID1;
                break;
            }
            else if (vs_entry_HorseList[i].mDMatchProgramID2 != 0 && vs_entry_HorseList[i].is_Deck2 == 0)
            {
                vs_entry_HorseList[i].is_Deck2 = 4;
                vs_entry_HorseList[i]._untime = vs_entry_HorseList[i].mEntryTwrd2;
                vs_entry_HorseList[i].mUseItem = vs_entry_HorseList[i].mUseItem2;
                StartCoroutine(EntryDatamatch(vs_entry_HorseList[i]));
                aiu = 2;
                vs_entry_HorseList[i].mDMatchProgramID = vs_entry_HorseList[i].mDMatchProgramID2;
                break;
            }
            else if (vs_entry_HorseList[i].mDMatchProgramID3 != 0 && vs_entry_HorseList[i].is_Deck3 == 0)
            {
                vs_entry_HorseList[i].is_Deck3 = 4;
                vs_entry_HorseList[i]._untime = vs_entry_HorseList[i].mEntryTwrd3;
                vs_entry_HorseList[i].mUseItem = vs_entry_HorseList[i].mUseItem3;
                StartCoroutine(EntryDatamatch(vs_entry_HorseList[i]));
                aiu = 2;
                vs_entry_HorseList[i].mDMatchProgramID = vs_entry_HorseList[i].mDMatchProgramID3;
                break;
            }
            else if (vs_entry_HorseList[i].mDMatchProgramID4 != 0 && vs_entry_HorseList[i].is_Deck4 == 0)
            {
                vs_entry_HorseList[i].is_Deck4 = 4;
                vs_entry_HorseList[i]._untime = vs_entry_HorseList[i].mEntryTwrd4;
                vs_entry_HorseList[i].mUseItem = vs_entry_HorseList[i].mUseItem4;
                StartCoroutine(EntryDatamatch(vs_entry_HorseList[i]));
                aiu = 2;
                vs_entry_HorseList[i].mDMatchProgramID = vs_entry_HorseList[i].mDMatchProgramID4;
                break;
            }
            else if (vs_entry_HorseList[i].mDMatchProgramID5 != 0 && vs_entry_HorseList[i].is_Deck5 == 0)
            {
                vs_entry_HorseList[i].is_Deck5 = 4;
                vs_entry_HorseList[i]._untime = vs_entry_HorseList[i].mEntryTwrd5;
                vs_entry_HorseList[i].mUseItem = vs_entry_HorseList[i].mUseItem5;
                StartCoroutine(EntryDatamatch(vs_entry_HorseList[i]));
                aiu = 2;
                vs_entry_HorseList[i].mDMatchProgramID = vs_entry_HorseList[i].mDMatchProgramID5;
                break;
            }
        }

        return aiu;
    }
    /// <summary>
    /// tempRegistrationNum and tempRegistrationIndex are the count and index seen on the previous
    /// SetNums call. nowTempRegistrationAtNum is the AT cost of the pending choices.
    /// </summary>
    int tempRegistrationNum, nowTempRegistrationAtNum, tempRegistrationIndex, registrationDefIndex, registrationNowIndex;

    /// <summary>
    /// Reads the chosen and maximum entry counts from HorseSelect_, shows "chosen/max", and hides
    /// the entry button once entry_count reaches the maximum. With listSet it reloads the horse
    /// list, resets the AT cost and takes a new baseline. Otherwise it adjusts the AT cost by one
    /// mAtNum step whenever the count changed since the last call.
    /// </summary>
    void SetNums(bool listSet = false)
    {
        int temp_index = -1;//-1から始める
        int registrationNum = 0; //選んだ数
        if (listSet)
        {
            nowTempRegistrationAtNum = 0;
            HorseSelect_.setHorseList(onItemSnappedDelegate, false, false, entryHorseList, count, vs_entry_HorseList, vs_TIme_Data, this);
        }
        registrationNum = HorseSelect_.GetNowBlockTypeHorsesRamp();
        int MaxRamp = HorseSelect_.GetNowBlockTypeMaxRamp();
        registrationText.Text = registrationNum + "/" + MaxRamp;


        if (entry_count >= MaxRamp)
        {
            buttonEntry_.gameObject.SetActive(false);
            is_buttonEntry_ = false;
        }
        else
        {
            buttonEntry_.gameObject.SetActive(true);
            is_buttonEntry_ = true;
        }

        // temp_index is min(count, 5) - 1, with a count of 0 also giving 0. For example, counts 0,
        // 1, 3 and 7 give 0, 0, 2 and 4.
        if (registrationNum >= 5)
        {
            temp_index = temp_index + 5;
        }
        else if (registrationNum == 0)
        {
            temp_index = 0;
        }
        else
        {
            temp_index = temp_index + registrationNum;
        }



        if (listSet)
        {
            if (registrationNum == 0)
            {
                registrationDefIndex = temp_index;
            }
            else
            {
                registrationDefIndex = temp_index + 1;
            }
            tempRegistrationIndex = temp_index;
            tempRegistrationNum = registrationNum;


        }
        else
        {

            if (tempRegistrationNum != registrationNum)
            {
                // Example: baseline 2 with index 1, and a click raises the count to 3 with index
                // 2, so one mAtNum[ATSelect()] is added. A drop subtracts one step. A change of
                // several at once still moves only one step.
                if (tempRegistrationIndex <= temp_index && tempRegistrationNum < registrationNum)
                {
                    nowTempRegistrationAtNum = nowTempRegistrationAtNum + GameStatic.instance.vsDataParam.mDatamatchSetting.mAtNum[vs_TIme_Data.ATSelect()];
                }
                else if (tempRegistrationNum > registrationNum)
                {
                    nowTempRegistrationAtNum = nowTempRegistrationAtNum - GameStatic.instance.vsDataParam.mDatamatchSetting.mAtNum[vs_TIme_Data.ATSelect()];
                }
                tempRegistrationNum = registrationNum;
            }
            tempRegistrationIndex = temp_index;
        }
        atNumText.Text = "" + nowTempRegistrationAtNum + "枚";

    }


    /// <summary>
    /// Moves to the next deck that passes Semifinalcheck, wrapping from the last to the first. It
    /// updates vs_TIme_Data, the selection and the "n/total" label, refetches that deck's horse
    /// data (which rebuilds the entries when it arrives), and resets the slot to the current time
    /// slot.
    /// </summary>
    void deckswitch()
    {
        vstext_.Text = "";
        mDeck = GameStatic.instance.vsDataParam.MDeck;
        int deck_selected_count_ = 0;
        int count_c = 0;
        if (deck_selected_count == deck_Count - 1)
        {
            deck_selected_count_ = 0;
        }
        else
        {
            deck_selected_count_ = deck_selected_count + 1;
        }
        if (deck_Count == -1)
        {
            deck_Count = 0;
        }
        foreach (KeyValuePair<int, VsDataParam.DeckData> pair in mDeck)
        {
            vs_TIme_Data._untimeset(Convert.ToUInt64(GameStatic.instance.vsDataParam.MDay));
            vs_TIme_Data.mBlockTypeset(mDeck[pair.Key].mMatchDeck.mBlockType);
            if (vs_TIme_Data.Semifinalcheck())
            {


                if (deck_selected_count_ == count_c)
                {
                    vs_TIme_Data.mBlockTypeset(pair.Value.mMatchDeck.mBlockType);
                    vs_TIme_Data.mGroupset(pair.Value.mMatchDeck.mGroup);
                    deck_selected = pair.Key;
                    vstext_.Text = (count_c + 1) + "/" + deck_Count;
                    deck_selected_count = count_c;
                    break;
                }

                count_c++;

            }
        }

        StartCoroutine(GetDatamatchHorseData());
        // Uses nowEventtime without the 600-second lead that UIButton applies through
        // nowEventtime_initial.
        int int_vs_select_day_ = vs_TIme_Data.nowEventtime(FromDateTime(DOCMTimeUtil.getLocalNow()));
        if (_mDay == 0)
        {
            VsDateText_.Text = "";
        }
        else
        {
            VsDateText_.Text = DOCMStringUtil.getVSData_datetime(FromUnixTime(Convert.ToUInt32(_mDay)), 1) + "のデッキ";
        }
        onClickDay(int_vs_select_day_);
        SetNums(true);
    }

    /// <summary>
    /// Confirm-dialog callback: button 1 switches the deck, and both 0 and 1 close the dialog.
    /// </summary>
    void deckswitch(GameObject dialog, int buttonNo)
    {
        if (buttonNo == 1)
        {
            deckswitch();
            Destroy(dialog.gameObject);
        }
        else if (buttonNo == 0)
        {
            Destroy(dialog.gameObject);
        }
    }

    /// <summary>
    /// While the entry button is visible (is_buttonEntry_), switching first asks for confirmation,
    /// since the message warns that provisional choices are cleared. Otherwise it switches at once.
    /// </summary>
    void onClickSwitching_(IUIObject obj)
    {
        if (is_buttonEntry_)
        {
            CommonDialog.createInstance(
                true, true, false, "注意！",
               "\n\nデッキの変更をおこなうと、\n仮登録が消去されます",
                deckswitch,
                null, null, true, -26f, true
            );
        }
        else
        {
            deckswitch();
        }
    }


    /// <summary>
    /// Finds the button for block types 4, 3 or 2 by scene object name and shifts it by a fixed
    /// offset. It shows the deck-switch button only when more than one deck passed the time check,
    /// and otherwise hides the "n/total" label as well.
    /// </summary>
    void buttonSwitching_def()
    {
        Vector3 buttonTempVector;
        if (_mBlockType == 4)//決勝
        {
            buttonTempVector = GameObject.Find("FINALButton").transform.position;
            GameObject.Find("FINALButton").transform.position = new Vector3(buttonTempVector.x, buttonTempVector.y - 320, buttonTempVector.z);

        }
        else if (_mBlockType == 3)//準決
        {
            buttonTempVector = GameObject.Find("SEMIFINALButton").transform.position;
            GameObject.Find("SEMIFINALButton").transform.position = new Vector3(buttonTempVector.x, buttonTempVector.y - 220, buttonTempVector.z);

        }
        else if (_mBlockType == 2)//復活
        {
            buttonTempVector = GameObject.Find("RESURRECTIONOFLOSERSButton").transform.position;
            GameObject.Find("RESURRECTIONOFLOSERSButton").transform.position = new Vector3(buttonTempVector.x - 200, buttonTempVector.y, buttonTempVector.z);

        }

        if (deck_Count > 1)
        {
            buttonSwitching_.gameObject.SetActive(true);
        }
        else
        {
            buttonSwitching_.gameObject.SetActive(false);
            vstext_.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Selects slot i, disables its button and restarts STATE_SELECT with a new state machine, so
    /// the tickets for that slot are reloaded.
    /// </summary>
    void onClickDay(int i)
    {
        _image.gameObject.SetActive(false);
        int_vs_select_day = i;
        UIButton_init(i);
        m_st_state = new Util.Mode<Scene_RaseSelectVsData, Scene_RaseSelectVsData.STATE>(this);
        m_st_state.Set(STATE.STATE_SELECT);

    }

    /// <summary>
    /// Passes false only for the button at index ix, so exactly that slot's button is treated
    /// differently from the others.
    /// </summary>
    void UIButton_init(int ix)
    {
        for (int i = 0; i < tmplist.Count; i++)
        {
            ObjectUtil.enableButton3((i != ix), tmplist[i]);
        }
    }

    bool is_buttonEntry_ = true;
    /// <summary>
    /// Unlocks input, marks ticket setup as ready, shows the panel for int_vs_select_day, registers
    /// the snap delegate, sizes the slider and scrolls to that index. It returns the index, which
    /// STATE_SELECT_Init uses as the panel to fill.
    /// </summary>
    int setupUI()
    {
        // 子要素が触れるように。
        mGameCtx.mUIManager.UnlockInput();

        mIsSetTicketInitialize = true;


        System.Collections.Generic.List<string> gradeList = new System.Collections.Generic.List<string>();

        System.Collections.Generic.List<bool> g1ModeList = new System.Collections.Generic.List<bool>();

        bool forceLock = false;

        m_promote_grade = 0;

        int category = int_vs_select_day;
        int getDefaultIndex = 0;

        category = int_vs_select_day;
        snapped();

        //++++++++ カテゴリ表示初期化 ++++++++
        bringIn(category);

        // ++++++++ ボタン監視用 ++++++++
        menuScroll_.AddItemSnappedDelegate(MyMenuScrollSnappedDelegate);

        // ++++++++ スクロールの大きさを設定 ++++++++
        menuSlider_.setTick(menuScroll_.Count);


        // ---- 初期化 ----
        menuScroll_.ScrollToItem(category, 0f);


        return category;
    }

    void addToList(System.Collections.Generic.List<string> gradeList, System.Collections.Generic.List<bool> g1ModeList, string str, bool mode)
    {
        gradeList.Add(str);
        g1ModeList.Add(mode);
    }

    /// <summary>
    /// Runs setupUI and then repeats its panel, delegate, slider and scroll steps for the same
    /// index.
    /// </summary>
    void scroll()
    {
        int category = setupUI();


        //++++++++ カテゴリ表示初期化 ++++++++
        bringIn(category);


        //++++++++ ボタン監視用 ++++++++
        menuScroll_.AddItemSnappedDelegate(MyMenuScrollSnappedDelegate);

        //++++++++ スクロールの大きさを設定 ++++++++
        menuSlider_.setTick(menuScroll_.Count);

        // ---- 初期化 ----
        menuScroll_.ScrollToItem(category, 0f);
    }

    private float prevScrollPosition_;
    CheckScrollDelegate checkScrollDelegate_;
    int lastSnapped_;
    Texture lastSnappedTexture_ = null;
    bool mIsSetTicketInitialize = false;
    bool mIsUIInitialized = false;

    /// <summary>
    /// Records the scroll position and arms checkScroll, which calls snapped once movement between
    /// two checks drops below 0.0005.
    /// </summary>
    void MyMenuScrollSnappedDelegate(IUIListObject item)
    {
        prevScrollPosition_ = menuScroll_.ScrollPosition;
        checkScrollDelegate_ = checkScroll;
    }

    void checkScroll()
    {
        float diff = Mathf.Abs(menuScroll_.ScrollPosition - prevScrollPosition_);
        prevScrollPosition_ = menuScroll_.ScrollPosition;
        if (diff < 0.0005f)
        {
            snapped();
        }
    }

    void snapped()
    {
    }

    /// <summary>
    /// Deactivates every panel and activates the one at index, which must be within panels_.
    /// </summary>
    protected void bringIn(int index)
    {
        foreach (GameObject w in panels_)
        {
            w.SetActive(false);
        }

        currentPanel_ = index;

        panels_[currentPanel_].SetActive(true);
    }

    /// <summary>
    /// Clears the shared current-horse selection so it does not carry over after the component is
    /// disabled.
    /// </summary>
    void OnDisable()
    {
        GameContext.instance.mCurrHorseData = null;
    }

    /// <summary>
    /// When the snapped card has a MatchHorseInfo with horse data, it makes that horse current and
    /// records its ID, name and card object. OnClickRaceSelect and the ramp updates act on these
    /// values.
    /// </summary>
    void onItemSnappedDelegate(IUIListObject item)
    {
        MatchHorseInfo horseInfo = item.gameObject.GetComponent<MatchHorseInfo>();
        if (null != horseInfo && horseInfo.horseData_ != null)
        {
            if (mGameCtx.mCurrHorseData != horseInfo.horseData_)
            {
                mGameCtx.mCurrHorseData = horseInfo.horseData_;
            }
            horseData_id_now = horseInfo.horseData_.mUniqueID;
            horseData_name_now = horseInfo.horseData_.mName;
            horseCard = item.gameObject;
        }
    }

    /// <summary>
    /// Waits one frame, then starts the LevelLoader wipe-out.
    /// </summary>
    IEnumerator updateLoad()
    {
        yield return 0;
        LevelLoader.startWipeOut();
    }

    void OnClickClose(IUIObject obj)
    {
        selectScrne("close");
    }

    /// <summary>
    /// Only "close" does anything: it stops the BGM and returns to the VsChoice scene.
    /// </summary>
    void selectScrne(string select)
    {
        if (select == "close")
        {
            stopBGM();
            GameContext.instance.ChangeScene(GameContext.Scene.VsChoice);
        }
    }

    public void stopBGM()
    {
        if (bgm_ != null)
        {
            bgm_.stopOverScene();
            bgm_ = null;
        }
    }

    /// <summary>
    /// Creates the BGM object only when none exists, parents it to this object and starts it.
    /// stopBGM clears bgm_ so the next call creates a new one.
    /// </summary>
    public void playBGM()
    {
        if (null == bgm_)
        {
            GameObject bgmObj = Instantiate(bgmPrefab_);
            bgmObj.transform.parent = transform;
            bgm_ = bgmObj.GetComponent<AudioFadeEffect>();
            bgm_.play();
        }
    }

    /// <summary>
    /// Runs the mode machine every frame, then the deadline timer. When racelimit_time is 0 it only
    /// keeps the timer running. Once the deadline has passed, it expires those entries, moves to
    /// the next deadline and rechecks after 20 s. Before that, it waits exactly the remaining
    /// seconds: with the deadline 90 s away, test_f becomes 90.
    /// </summary>
    void Update()
    {
        if (m_st_mode != null)
        {
            m_st_mode.Proc();
        }

        testc_ += Time.deltaTime;
        if (testc_ >= test_f)
        {
            if (racelimit_time == 0)
            {
                testc_ -= test_f;
                return;
            }

            ulong now = FromDateTime(DOCMTimeUtil.getLocalNow());
            if (now >= racelimit_time)
            {
                testc_ = 0;
                test_f = 20;
                racelimit_time = race_cancel(racelimit_time);
            }
            else
            {
                testc_ = 0;
                if (racelimit_time > FromDateTime(DOCMTimeUtil.getLocalNow()))
                {
                    test_f = (float)(racelimit_time - FromDateTime(DOCMTimeUtil.getLocalNow()));
                }
                else
                {
                    test_f = 20;
                }
            }
        }
    }

    // 締め切りを過ぎた仮登録を取り消す
    void race_cansel_base(ulong _mRaceID)
    {
        ulong raceID = 0;
        ulong horseID = 0;
        for (int i = 0; i < vs_entry_HorseList.Count; i++)
        {
            if (vs_entry_HorseList[i].mDMatchProgramID1 == _mRaceID && vs_entry_HorseList[i].is_Deck1 == 0)
            {
                raceID = _mRaceID;
                horseID = vs_entry_HorseList[i].mHorseID;
                vsentrycansel(vs_entry_HorseList[i], 1, 0);
                break;
            }
            if (vs_entry_HorseList[i].mDMatchProgramID2 == _mRaceID && vs_entry_HorseList[i].is_Deck2 == 0)
            {
                raceID = _mRaceID;
                horseID = vs_entry_HorseList[i].mHorseID;
                vsentrycansel(vs_entry_HorseList[i], 2, 0);
                break;
            }
            if (vs_entry_HorseList[i].mDMatchProgramID3 == _mRaceID && vs_entry_HorseList[i].is_Deck3 == 0)
            {
                raceID = _mRaceID;
                horseID = vs_entry_HorseList[i].mHorseID;
                vsentrycansel(vs_entry_HorseList[i], 3, 0);
                break;
            }
            if (vs_entry_HorseList[i].mDMatchProgramID4 == _mRaceID && vs_entry_HorseList[i].is_Deck4 == 0)
            {
                raceID = _mRaceID;
                horseID = vs_entry_HorseList[i].mHorseID;
                vsentrycansel(vs_entry_HorseList[i], 4, 0);
                break;
            }
            if (vs_entry_HorseList[i].mDMatchProgramID5 == _mRaceID && vs_entry_HorseList[i].is_Deck5 == 0)
            {
                raceID = _mRaceID;
                horseID = vs_entry_HorseList[i].mHorseID;
                vsentrycansel(vs_entry_HorseList[i], 5, 0);
                break;
            }
        }

        if (horseID == 0)
        {
            return;
        }

        GameObject horseObj = HorseSelect_.horseList_check(horseID);
        ulong entryTime = set_race_time_select(Convert.ToUInt32(raceID));
        int eventTime = vs_TIme_Data.nowEventtime(entryTime);
        HorseSelect_.HorseRamp(horseObj, horseID, Convert.ToUInt32(raceID), rampNum_master, eventTime);
        SetNums(false);
    }

    /// <summary>
    /// Starting at racelimit_count, it expires every racelist entry whose deadline equals the given
    /// one, and stops at the first later deadline, which it returns. Example: deadlines [100, 100,
    /// 250] with limit 100 expire two entries, set the index to 2 and return 250. When the list
    /// runs out it returns limit + 600. The parameter shadows the field, so the new deadline
    /// reaches the field only through the value Update assigns.
    /// </summary>
    ulong race_cancel(ulong racelimit_time)
    {
        ulong nextLimit = racelimit_time + 600;
        int index = racelimit_count;
        if (racelist == null)
        {
            return nextLimit;
        }
        while (index < racelist.Count)
        {
            if (racelist[index].mEntryTwrd == racelimit_time)
            {
                race_cansel_base(racelist[index].mRaceID);
            }
            else if (racelist[index].mEntryTwrd > racelimit_time)
            {
                racelimit_count = index;
                racelimit_time = racelist[index].mEntryTwrd;
                nextLimit = racelimit_time;
                break;
            }
            index++;
        }
        return nextLimit;
    }

    /// <summary>
    /// Collects the programs that have a known race program, match this deck's group and block ID,
    /// and have a deadline still in the future, then sorts them by deadline. The first deadline
    /// becomes racelimit_time. With an empty list, racelist[0] throws and is caught, so
    /// racelimit_time keeps its value and Update stays idle.
    /// </summary>
    void raceEndTimeCheck()
    {
        List<DMatchProgram> programs = GameStatic.instance.vsDataParam.MProgram;
        racelist = new List<RaceList>();
        DateTime now = DOCMTimeUtil.getLocalNow();
        int index = 0;
        while (index < programs.Count)
        {
            info = programs[index];
            DOCMParam.RaceProgram raceProgram;
            if (!mGameCtx.mRaceParam.TryGetRaceProgram(info.mRaceID, out raceProgram))
            {
                index++;
                continue;
            }

            if (info.mGroup != vs_TIme_Data.mGroupget())
            {
                index++;
                continue;
            }

            if (vs_TIme_Data.mDMatchBlockIDget() != info.mDMatchBlockID)
            {
                index++;
                continue;
            }

            ulong nowTime = FromDateTime(now);
            if (programs[index].mEntryTwrd > nowTime)
            {
                racelist.Add(new RaceList(programs[index].mEntryTwrd, programs[index].mDMatchProgramID));
            }
            index++;
        }

        racelist.Sort(mEntryTwrd);
        racelimit_count = 0;
        try
        {
            if (racelist != null)
            {
                racelimit_time = racelist[0].mEntryTwrd;
            }
        }
        catch (ArgumentOutOfRangeException)
        {
        }
    }

    /// <summary>
    /// Ascending comparison by mEntryTwrd for List.Sort, returning -1, 0 or 1.
    /// </summary>
    int mEntryTwrd(RaceList x, RaceList y)
    {
        if (x.mEntryTwrd > y.mEntryTwrd)
        {
            return 1;
        }
        if (x.mEntryTwrd < y.mEntryTwrd)
        {
            return -1;
        }
        return 0;
    }

    private uint m_promote_grade = 0;

    private int m_appropriateGradeIndex;

    //-----------------------------------------------------
    // ステート管理
    //-----------------------------------------------------
    private Util.Mode<Scene_RaseSelectVsData, MODE> m_st_mode = null;
    /// <summary>
    /// Selection-flow state machine, advanced each frame by ModeMainUpdate once the mode reaches
    /// MODE_MAIN.
    /// </summary>
    private Util.Mode<Scene_RaseSelectVsData, STATE> m_st_state = null;

    /// <summary>
    /// MODE_INIT moves to MODE_LOAD, which moves straight to MODE_MAIN. MODE_TERM moves to
    /// MODE_NONE after the scene change.
    /// </summary>
    private enum MODE
    {
        MODE_INIT = 0,
        MODE_LOAD = 1,
        MODE_MAIN = 2,
        MODE_TERM = 3,
        MODE_NONE = 4,
    }

    private enum STATE
    {
        STATE_NONE = 0,
        STATE_SELECT = 1,
        STATE_RACEDATA_WAIT = 2,
        STATE_RACE_INIT = 3,
        STATE_RACE_TERM = 4,
        STATE_NETWORK_ERROR = 5,
        STATE_DONE = 6,
    }

    /// <summary>
    /// Pairs an entry deadline with a program ID, stored in mRaceID, for the deadline timer.
    /// </summary>
    [System.Serializable]
    public class RaceList
    {
        public ulong mEntryTwrd;
        public uint mRaceID;
        /**************************************************************************/
        /*!
         @brief コンストラクタ
        */
        /**************************************************************************/
        public RaceList(ulong mEntryTwrd, uint mRaceID)
        {
            this.mEntryTwrd = mEntryTwrd;
            this.mRaceID = mRaceID;
        }
    }



    /// <summary>
    /// A ticket object paired with its program ID, collected by updateLoadProgramTicket and
    /// searched by raceList_check.
    /// </summary>
    [System.Serializable]
    public class RacePrefab
    {
        public GameObject raceprefab;
        public ulong mDMatchProgramID;
        /**************************************************************************/
        /*!
         @brief コンストラクタ
        */
        /**************************************************************************/
        public RacePrefab(GameObject raceprefab, ulong mDMatchProgramID)
        {
            this.raceprefab = raceprefab;
            this.mDMatchProgramID = mDMatchProgramID;
        }
    }

    //------------------------------ RaceSelect -------------------------------------
    public DMatchProgram info { get; private set; }

    public GameObject m_race_bgm_mng_prefab = null;

    public GameObject m_race_bgm_mng_obj = null;


    /// <summary>
    /// Ticket prefab per ticket type: index 0 for turf ground and 1 for other ground, as
    /// getTicketTypeIndex returns.
    /// </summary>
    public GameObject[] m_ticket_prefab = null;

    public GameObject m_blackPlaneObj = null;
    //-----------------------------------------------------

    public UIButton buttonClose_ = null;

    public UIButton buttonASA_ = null;
    public UIButton buttonHIRU_ = null;
    public UIButton buttonYORU_ = null;
    public UIButton buttonFINAL_ = null;
    public UIButton buttonSEMIFINAL_ = null;
    public UIButton buttonSwitching_ = null;
    public UIButton buttonEntry_ = null;
    public UIButton buttonHelpWeb_ = null;
    public UIButton buttonSort_ = null;

    public SpriteText vsSortText_ = null;
    public SpriteText vstext_ = null;
    public SpriteText VsDateText_ = null;
    public SpriteText SuperHITOSIText_ = null;

    /// <summary>
    /// Panel filled by the previous STATE_SELECT_Init, cleared when the next one runs.
    /// </summary>
    private int ins_vs_select_day_before;
    /// <summary>
    /// Selected time slot, which is also the panels_ and tmplist index: 0, 1 or 2.
    /// </summary>
    private int int_vs_select_day = 1;


    System.Collections.Generic.List<UIButton> tmplist;


    /// <summary>
    /// Closes the dialog for any button.
    /// </summary>
    public void OnClickSimpleDialogEnd(GameObject dialog, int buttonNo)
    {
        Destroy(dialog.gameObject);
    }

    /// <summary>
    /// Confirm dialog whose OK button (1) leaves the scene through selectScrne and whose cancel
    /// button (0) only closes it.
    /// </summary>
    public GameObject DialogEntry(string title, string msg)
    {
        return CommonDialog.createInstance(true, true, false, title, msg, OnClickEntry, null, null, true, -26f, true);
    }

    public void OnClickEntry(GameObject dialog, int buttonNo)
    {
        if (buttonNo == 1)
        {
            selectScrne("close");
        }
        else if (buttonNo == 0)
        {
            Destroy(dialog.gameObject);
        }
    }

    //-----------------------------------------------------

    public byte _mBlockType { get; private set; }


    void ModeMainUpdate()
    {
        m_st_state.Proc();
    }

    /// <summary>
    /// isLoaded is always true, so the mode moves to MODE_MAIN on the first frame in MODE_LOAD.
    /// </summary>
    void ModeLoadUpdate()
    {
        bool isLoaded = true;
        mGameCtx = GameContext.instance;
        if (isLoaded)
        {
            m_st_mode.Set(MODE.MODE_MAIN);
            return;
        }
    }

    public void MODE_INIT_Init()
    {
        m_st_mode.Set(MODE.MODE_LOAD);
    }

    public void MODE_INIT_Proc()
    {
    }

    public void MODE_INIT_Term()
    {
    }

    public void MODE_LOAD_Init()
    {
    }

    public void MODE_LOAD_Proc()
    {
        ModeLoadUpdate();
    }

    public void MODE_LOAD_Term()
    {
    }

    public void MODE_MAIN_Init()
    {
    }

    public void MODE_MAIN_Proc()
    {
        ModeMainUpdate();
    }

    public void MODE_MAIN_Term()
    {
    }

    /// <summary>
    /// Saves the race control and mode to preferences and moves the black plane under /MainMenu
    /// when it exists. It updates the bonus flags, resetting the lose count when there is no time
    /// bonus, and fades the race BGM unless an auto tutorial is due (tutorial number other than
    /// -1).
    /// </summary>
    public void MODE_TERM_Init()
    {
        PlayerPrefs.SetInt("RaceControl", mGameCtx.m_race_control);
        GameStatic.setPrefInt(GameStatic.PrefKey.RaceMode, currentMode_);

        GameObject mainMenu = GameObject.Find("/MainMenu");
        if (mainMenu != null)
        {
            m_blackPlaneObj.SetActive(true);
            m_blackPlaneObj.transform.parent = mainMenu.transform;
        }

        mGameCtx.mIsTimeBonus = TimeBonus.isTimeBonus();
        mGameCtx.mIsWinningStreakBonus = false;
        if (!mGameCtx.mIsTimeBonus)
        {
            GameStatic.setLoseCount(0, GameStatic.PrefKey.LoseCount);
        }

        int tutorialNo = RaceUtil.getRaceAutoTutorialNo();
        if (tutorialNo == -1)
        {
            m_race_bgm_mng_obj.GetComponent<RaceBGMAudioManager>().startFadeOut(RaceBGMAudioManager.BGM.RaceProgram);
        }
    }

    /// <summary>
    /// Waits until there is no LevelLoader or its state has reached 3 or more, then changes to
    /// RaceMain and parks the mode in MODE_NONE so the change happens once.
    /// </summary>
    public void MODE_TERM_Proc()
    {
        if (!LevelLoader.exist() || (int)LevelLoader.getState >= 3)
        {
            GameContext.instance.ChangeScene(GameContext.Scene.RaceMain);
            m_st_mode.Set(MODE.MODE_NONE);
        }
    }

    public void MODE_TERM_Term()
    {
    }

    //-----------------------------------------------------

    // 必要なアイテムが足りないと警告を出すよう
    // 競争馬別に所有しているものが違うと不公平になってしまうため。
    public static bool checkRegulationHorseItemID(GameContext gameContext, out int numRegulations, out string lockText, RaceInformation raceInfo)
    {
        lockText = string.Empty;
        CommonDialog.CommonDialogDB commonDB = gameContext.mCommonDialogDB;
        TextTable textTable = GameStatic.instance.getTable(GameStatic.TableID.raceSelect);

        System.Text.StringBuilder lockBuilder = GameStatic.getRaceRequlationStringBuilder();

        numRegulations = 0;
        int numCleared = 0;
        HorseData currentHorseData = gameContext.mCurrHorseData;
        for (int i = 0; i < raceInfo.mRaceRegID.Length; ++i)
        {
            if (raceInfo.mRaceRegID[i] != 26)
            {
                continue;
            }

            HorseData restriction;
            if (!gameContext.mItemHorseDataParam.TryGetItemHorseData(raceInfo.mRegVal[i], out restriction))
            {
                continue;
            }
            numRegulations++;

            commonDB.setString(CommonDialog.ParamID.OwnerName, restriction.mName);
            string str = commonDB.getText(textTable.@get("reg_horse"));

            if (0 < lockBuilder.Length)
            {
                lockBuilder.AppendLine();
            }

            if (raceInfo.mRegVal[i] != currentHorseData.mBreedingItemID)
            {
                lockBuilder.Append(str);
            }
            else
            {
                ++numCleared;
                lockBuilder.Append(TextCleared);
                lockBuilder.Append(str);
            }
        }

        lockText = lockBuilder.ToString();
        return 0 < numRegulations && numCleared <= 0;
    }

    /// <summary>
    /// For categories below 100 it uses the mCategoryInfomation element with that category, which
    /// must be present; for others it uses the event's category info. mes_id 0..4 picks the TITLE,
    /// COMMENT, DETAIL, HORSELOCK or TIMELOCK section of the comment, and any other value gives an
    /// empty string.
    /// </summary>
    string getCategoryMessage(RaceCategory cate, int mes_id)
    {
        CategoryInformation categoryInfo;
        if ((int)cate < 100)
        {

            int i = 0;
            for (i = 0; i < mCategoryInfomation.Length; ++i)
            {
                if (mCategoryInfomation[i].mCategory == (int)cate)
                {
                    break;
                }
            }

            categoryInfo = mCategoryInfomation[i];
        }
        else
        {
            categoryInfo = mRaceEventData.mCategoryInfo;
        }

        switch (mes_id)
        {
            case 0:
                return MsgParser.getString(categoryInfo.mComment, "TITLE");
            case 1:
                return MsgParser.getString(categoryInfo.mComment, "COMMENT");
            case 2:
                return MsgParser.getString(categoryInfo.mComment, "DETAIL");
            case 3:
                return MsgParser.getString(categoryInfo.mComment, "HORSELOCK");
            case 4:
                return MsgParser.getString(categoryInfo.mComment, "TIMELOCK");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Scores each race as |recommended distance - race distance| + 10000 when the ground differs,
    /// and returns v0's score minus v1's, so a positive result means v1 fits better. Example:
    /// recommended 2000 on turf, v0 a 1800 turf race scoring 200, v1 a 2400 dirt race scoring
    /// 10400, result -10200.
    /// </summary>
    int recommendCompare(RaceInformation v0, RaceInformation v1, int recommendDistance, DOCMParam.GROUND_TYPE recommendGround)
    {
        DOCMParam raceParam = mGameCtx.mRaceParam;
        DOCMParam.RaceProgram v0_raceInfo, v1_raceInfo;
        raceParam.TryGetRaceProgram(v0.mRaceID, out v0_raceInfo);
        raceParam.TryGetRaceProgram(v1.mRaceID, out v1_raceInfo);

        int v0_distAbs = System.Math.Abs(recommendDistance - (int)v0_raceInfo.mDistance);
        int v1_distAbs = System.Math.Abs(recommendDistance - (int)v1_raceInfo.mDistance);

        int v0_groundDiff = v0_raceInfo.mGroundType == recommendGround ? 0 : 10000;
        int v1_groundDiff = v1_raceInfo.mGroundType == recommendGround ? 0 : 10000;

        int v0_rate = v0_distAbs + v0_groundDiff;
        int v1_rate = v1_distAbs + v1_groundDiff;

        return v0_rate - v1_rate;
    }

    /// <summary>
    /// Regular categories (isRegularRace) use currentMode_; every other category uses mode 0.
    /// </summary>
    int getCurrentMode(int category)
    {
        if (isRegularRace(category))
        {
            return currentMode_;
        }
        return 0;
    }

    /// <summary>
    /// Picks the best-fitting race index in m_menuLists[mode, category] for the current horse. It
    /// skips races with no program data, sex-limited races for female horses and races on the other
    /// ground, and keeps the lowest recommendCompare score, with ties keeping the earlier race. It
    /// returns -1 when nothing qualifies.
    /// </summary>
    int getRecoIconGrade(int category)
    {
        HorseData horseData = mGameCtx.mCurrHorseData;
        int recommendDistance;
        DOCMParam.GROUND_TYPE recommendGround;
        Scene_RaceSelect.getRecommendType(out recommendDistance, out recommendGround, (DOCMParam.LEG_TYPE)horseData.mLegType, (DOCMParam.GROUND_TYPE)horseData.mGroundType);
        int mode = getCurrentMode(category);

        DOCMParam race = mGameCtx.mRaceParam;
        List<RaceInformation> menu = m_menuLists[mode, category];

        RaceInformation raceInfo = null;
        int index = -1;

        for (int i = 0; i < menu.Count; ++i)
        {
            DOCMParam.RaceProgram raceProgram;
            if (!race.TryGetRaceProgram(menu[i].mRaceID, out raceProgram))
            {
                continue;
            }

            if (raceProgram.mSexLimit && horseData.mSexType == (int)DOCMParam.SEX_TYPE.SEX_TYPE_FEMALE)
            {
                continue;
            }

            if ((int)raceProgram.mGroundType != horseData.mGroundType)
            {
                continue;
            }

            if (index < 0)
            {
                index = i;
                raceInfo = menu[i];
                continue;
            }

            if (0 < recommendCompare(raceInfo, menu[i], recommendDistance, recommendGround))
            {
                index = i;
                raceInfo = menu[i];
            }
        }
        return index;
    }

    /// <summary>
    /// Only the ground type decides: turf gives 0 and every other ground gives 1.
    /// </summary>
    int getTicketTypeIndex(RaceCategory cate, DOCMParam.GROUND_TYPE g_type)
    {
        int ticketIndex = 0;

        if (g_type == DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF)
        {
            ticketIndex = 0;
        }
        else
        {
            ticketIndex = 1;
        }

        return ticketIndex;
    }

    public GameObject[] panels_ = null;
    public Texture2D panelTextureLightGray0_; //4
    public Texture2D panelTextureLightGray1_; //28


    public Texture2D snappedTexture_; //28
    public Texture2D snappedTexture2_; //28
    public Texture2D snappedTexture3_; //28
    public UIScrollList menuScroll_ = null;
    public SESlider menuSlider_ = null;

    public RaceSelectMenuBuilder menuScrollGrade_ = null;

    public GameObject menuScrollGameobject;

    public MainMenuATProgress mainMenuATProgress_ = null;

    public SpriteText appropriateGradeText_ = null;

    public SpriteText appropriateGradeText_Auto = null;

    public UIButton buttonRaceProgram_ = null;

    public SpriteText vsDataMatchInduction_ = null;
    public SpriteText registrationText = null;
    public SpriteText atNumText = null;
    public SpriteText superHITOSINumText = null;
    /// <summary>
    /// Items marked for use across all slots. It is shown against mItemUseLimit, and
    /// OnClickRaceSelect_hitosi checks it against that limit.
    /// </summary>
    int superHITOSINum = 0; //使う超ひとしアイテム数

    public TimeBonus timeBonus_ = null;

    public UIScrollList raceModeScroll_ = null;

    /// <summary>
    /// Builds the program-fetch request for the current horse, so mCurrHorseData must be set before
    /// this runs.
    /// </summary>
    public void STATE_PROGRAM_WAIT_Init()
    {
        raceModeScroll_.ScrollToItem(currentMode_, 0);

        FetchRaceProgramsReqPacket send = new FetchRaceProgramsReqPacket();
        send.mUserID = mGameCtx.mUserData.mUserID;
        send.mHorseID = GameContext.instance.mCurrHorseData.mUniqueID;
        mTask = new _NetTask.TaskBase(send);
    }

    /// <summary>
    /// Polls the task each frame until it finishes. On OK it stores the programs and event data;
    /// otherwise it passes the result code to WarningDisp. Either way it ends the task and returns
    /// to STATE_SELECT.
    /// </summary>
    public void STATE_PROGRAM_WAIT_Proc()
    {
        mTask.Proc();

        _NetTask.TaskBase.TASK_STAT stat = mTask.GetStat();

        if (stat != TaskBase.TASK_STAT.STAT_DONE)
        {
            return;
        }

        FetchRaceProgramsRepPacket recv = (mTask.GetResult() as FetchRaceProgramsRepPacket);
        if (recv.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
        {
            mRaceInformation = recv.mRacePrograms;
            mRaceEventData = recv.mRaceEvent;
        }
        else
        {
            WarningDisp.instance.ServerResult = recv.mServerResult.reply_code;
        }

        mTask.Term();
        mTask = null;

        m_st_state.Set(STATE.STATE_SELECT);
    }

    void startLoadProgramTicket()
    {
        OwnerGradeInfo up;
    }

    /// <summary>
    /// Requests horse data for deck_selected and polls once per frame until the task is done. It
    /// then stores the reply in the selected deck and calls HorseRaceDataADD, so the entry state is
    /// rebuilt only after the data arrives.
    /// </summary>
    IEnumerator GetDatamatchHorseData()
    {
        GameStatic mGameStc = GameStatic.instance;

        _NetTask.TaskBase testTask;
        // The dictionary key deck_selected is sent as the deck ID.
        testTask = new TaskBase(new GetDatamatchHorseDataReqPacket() { mUserID = GameContext.instance.mUserData.mUserID, mDMatchDeckID = Convert.ToUInt32(deck_selected) });
        float count__ = 0;
        while (testTask != null)
        {
            count__ += Time.deltaTime;
            testTask.Proc();
            TaskBase.TASK_STAT stat = testTask.GetStat();
            if (stat != TaskBase.TASK_STAT.STAT_DONE)
            {
                yield return null;
                continue;
            }
            GetDatamatchHorseDataRepPacket recv = testTask.GetResult() as GetDatamatchHorseDataRepPacket;

            deckFg = true;
            mDeck[deck_selected].mHorseData = recv.mHorseData;

            testTask.Term();
            testTask = null;
            HorseRaceDataADD();
        }
        yield return null;
    }

    /// <summary>
    /// StopAllCoroutines ends every coroutine on this component, including running fetches, entry
    /// requests and dialog chains. The ticket loader is therefore restarted at the end of this
    /// method. The previously filled panel and the panel at lastSnapped_ are cleared before the new
    /// slot's tickets load.
    /// </summary>
    public void STATE_SELECT_Init()
    {
        int category = setupUI();

        StopAllCoroutines();

        UIScrollList currentPanel_get = panels_[lastSnapped_].GetComponent<UIScrollList>();
        currentPanel_get.ClearList(true);

        if (0 <= ins_vs_select_day_before && ins_vs_select_day_before < panels_.Length)
        {
            currentPanel_get = panels_[ins_vs_select_day_before].GetComponent<UIScrollList>();
            if (currentPanel_get)
            {
                currentPanel_get.ClearList(true);
            }
        }

        ins_vs_select_day_before = category;
        mIsSetTicketInitialize = true;
        menuScroll_.controlIsEnabled = false;

        // setAppropriateText only updates currentMode for the chosen category.
        setAppropriateText(category);

        StartCoroutine(updateLoadProgramTicket(category));
    }

    /// <summary>
    /// Does nothing until a race is chosen, the UI is marked initialized and ticket setup is ready.
    /// It then copies the race details into the scene fields and the current race program. Without
    /// a current horse it shows a warning; otherwise it moves to STATE_RACEDATA_WAIT. The chosen
    /// race is cleared either way, so each choice is handled once.
    /// </summary>
    public void STATE_SELECT_Proc()
    {
        if (m_currRaceInformation == null)
        {
            return;
        }

        if (!mIsUIInitialized)
        {
            return;
        }

        if (!mIsSetTicketInitialize)
        {
            return;
        }


        mRaceID = m_currRaceInformation.mRaceID;
        mRaceCategory = (RaceCategory)m_currRaceInformation.mCategory;
        DOCMParam.RaceProgram raceProgram;
        mGameCtx.mRaceParam.TryGetRaceProgram((UInt32)m_currRaceInformation.mRaceID, out raceProgram);
        mGameCtx.mCurrRaceProgram = raceProgram;

        mWinItem = m_currRaceInformation.mWinItem.mObjectType;
        mSpRaceID = m_currRaceInformation.mSpRaceID;
        raceDifficulty_ = (RACE_DIFFICULTY_TYPE)m_currRaceInformation.mHardMode;

        if (GameContext.instance.mCurrHorseData == null)
        {
            WarningDisp.instance.mText = "出場する馬を選択してください";
        }
        else
        {
            m_st_state.Set(STATE.STATE_RACEDATA_WAIT);
        }
        // 終わった時に初期化しておく
        m_currRaceInformation = null;
    }

    public void STATE_SELECT_Term()
    {
    }

    /// <summary>
    /// Alternates row backgrounds by index parity: even rows get panelTextureLightGray1_ and odd
    /// rows panelTextureLightGray0_.
    /// </summary>
    void setMenuTexture(int index)
    {
        Texture2D tmp = ((index & 1) == 0) ? panelTextureLightGray1_ : panelTextureLightGray0_;
        menuScroll_.GetItem(index).gameObject.GetComponent<SimpleSprite>().GetComponent<Renderer>().material.mainTexture = tmp;
    }

    void setAppropriateText(int menuIndex)
    {
        currentMode = getCurrentMode(menuIndex);
    }

    //-----------------------------------------------------

    IEnumerator updateLoadProgramTicket(int category)
    {
        // ちょっとは待ってくれ！
        yield return new WaitForSeconds(0.2f);

        CommonDialog.CommonDialogDB dialogDB = GameContext.instance.mCommonDialogDB;
        TextTable textTable = GameStatic.instance.getTable(GameStatic.TableID.raceSelect);
        List<DMatchProgram> race_list = GameStatic.instance.vsDataParam.MProgram;
        // +++++++++++++++++ 子の追加対象を取得 +++++++++++++++++
        UIScrollList scroll = panels_[category].GetComponent<UIScrollList>();
        CustomSlider slider = scroll.gameObject.GetComponent<CustomSlider>();

        bool forceLock = false;
        int recoIndex = -1;
        int itemCount = 0;
        int numRequlationLocks = 0;
        int itemCounttest = 0;

        int registcount = 0;
        RaceprefabList = new List<RacePrefab>();
        while (itemCount < race_list.Count)
        {

            info = race_list[itemCount];
            uint mRaceID = info.mRaceID;
            DOCMParam.RaceProgram raceProgram;
            if (!mGameCtx.mRaceParam.TryGetRaceProgram(mRaceID, out raceProgram))
            {
                itemCount++;
                continue;
            }

            if (info.mGroup != vs_TIme_Data.mGroupget())
            {
                itemCount++;
                continue;
            }

            if (!vs_TIme_Data.IsASAHIRUYORU(int_vs_select_day, info.mEntryTwrd))
            {
                itemCount++;
                continue;
            }

            if (vs_TIme_Data.mDMatchBlockIDget() != info.mDMatchBlockID)
            {
                itemCount++;
                continue;
            }

            int ticket_bun = getTicketTypeIndex((RaceCategory)info.mRaceCategory, raceProgram.mGroundType);
            if (!vs_TIme_Data.SortCheck(ticket_bun))
            {
                itemCount++;
                continue;
            }

            GameObject ticketObj = Instantiate(m_ticket_prefab[ticket_bun]);
            vs_ticket tmp = ticketObj.GetComponent<vs_ticket>();
            // registcount is raised for every instantiated ticket and lowered again when vs_setup
            // accepts it, so it ends as the number of rejected tickets.
            bool entry_check = tmp.vs_setup(info, raceProgram, this);
            registcount++;
            if (entry_check)
            {
                registcount--;
                ticketObj.AddComponent<UIListItemContainer>();
                scroll.AddItem(ticketObj);
                RaceprefabList.Add(new RacePrefab(ticketObj, info.mDMatchProgramID));
                slider.setSliderSize();
            }
            else
            {
                Destroy(ticketObj);
            }
            itemCount++;


        }
        if (registcount == 0)
        {
            _image.gameObject.SetActive(false);
        }
        else
        {
            _image.gameObject.SetActive(true);
        }
        // Re-enables the menu scroll that STATE_SELECT_Init disabled, then waits a frame before
        // GameContext.GC.
        menuScroll_.controlIsEnabled = true;
        yield return 0;
        GameContext.GC();
    }

    /// <summary>
    /// Category 0 or below is never regular. Otherwise the range is 1..7, or 1..8 when
    /// m_promote_grade is non-zero.
    /// </summary>
    bool isRegularRace(int category)
    {
        if (category <= 0)
        {
            return false;
        }

        int start = 1;
        int end = (m_promote_grade == 0) ? 7 : 8;

        return (start <= category && category <= end);
    }

    /// <summary>
    /// Logs the IDs and writes the snapped horse's name onto the ticket in mode 1. It always
    /// returns true.
    /// </summary>
    internal bool vs_ticket_RaceSelect(uint horse_id, DMatchProgram _vs_data_, vs_ticket vs_ticket)
    {
        Debug.Log(_vs_data_.mDMatchProgramID);
        Debug.Log(horse_id);
        vs_ticket.HorseName(_vs_data_.mDMatchBlockID, horseData_name_now, horseData_id_now, 1);
        return true;
    }

    /// <summary>
    /// Toggles item use on the slot where the ticket's horse holds this program: hitosi 0 turns it
    /// on (returns 1) and hitosi 1 turns it off (returns 0). It returns 5 when turning on with none
    /// owned and 4 when superHITOSINum - hitosi reaches the limit. Example with limit 2 and two
    /// used: turning on gives 2 ≥ 2, so 4; turning off gives 1, so it proceeds. It returns -1 when
    /// no slot matches. Slot checks use rampNum from the last OnClickRaceSelect.
    /// </summary>
    public int OnClickRaceSelect_hitosi(DMatchProgram _vs_data_, vs_ticket vs_ticket, int hitosi)
    {
        int useItem = 0;
        int returnCode = 0;
        if (hitosi == 0)
        {
            useItem = 1;
            returnCode = 1;
        }
        if (hitosi == 1)
        {
            useItem = 0;
            returnCode = 0;
        }

        if (SuperHITOSINumRemainingNum <= 0 && hitosi == 0)
        {
            return 5;
        }
        if (superHITOSINum - hitosi >= GameStatic.instance.vsDataParam.mDatamatchSetting.mItemUseLimit)
        {
            return 4;
        }

        for (int i = 0; i < vs_entry_HorseList.Count; i++)
        {
            vs_entry_HorseList[i].rampNum = rampNum;
            if (vs_entry_HorseList[i].mDMatchProgramID1 == _vs_data_.mDMatchProgramID && vs_entry_HorseList[i].mHorseID == vs_ticket.horceID && rampNum > 0)
            {
                vs_entry_HorseList[i].mUseItem1 = Convert.ToByte(useItem);
                HitosiTextAdd(hitosi);
                return returnCode;
            }
            if (vs_entry_HorseList[i].mDMatchProgramID2 == _vs_data_.mDMatchProgramID && vs_entry_HorseList[i].mHorseID == vs_ticket.horceID && rampNum > 1)
            {
                vs_entry_HorseList[i].mUseItem2 = Convert.ToByte(useItem);
                HitosiTextAdd(hitosi);
                return returnCode;
            }
            if (vs_entry_HorseList[i].mDMatchProgramID3 == _vs_data_.mDMatchProgramID && vs_entry_HorseList[i].mHorseID == vs_ticket.horceID && rampNum > 2)
            {
                vs_entry_HorseList[i].mUseItem3 = Convert.ToByte(useItem);
                HitosiTextAdd(hitosi);
                return returnCode;
            }
            if (vs_entry_HorseList[i].mDMatchProgramID4 == _vs_data_.mDMatchProgramID && vs_entry_HorseList[i].mHorseID == vs_ticket.horceID && rampNum > 3)
            {
                vs_entry_HorseList[i].mUseItem4 = Convert.ToByte(useItem);
                HitosiTextAdd(hitosi);
                return returnCode;
            }
            if (vs_entry_HorseList[i].mDMatchProgramID5 == _vs_data_.mDMatchProgramID && vs_entry_HorseList[i].mHorseID == vs_ticket.horceID && rampNum > 4)
            {
                vs_entry_HorseList[i].mUseItem5 = Convert.ToByte(useItem);
                HitosiTextAdd(hitosi);
                return returnCode;
            }
        }

        superHITOSINumText.Text = superHITOSINum + "/" + GameStatic.instance.vsDataParam.mDatamatchSetting.mItemUseLimit;
        superHITOSIPOINT(superHITOSINum, GameStatic.instance.vsDataParam.mDatamatchSetting.mItemUseLimit);
        return -1;
    }

    /// <summary>
    /// Moves one item between the owned-remaining and used counters, in the direction hitosi gives,
    /// and redraws the points.
    /// </summary>
    public void HitosiTextAdd(int hitosi)
    {
        if (hitosi == 0)
        {
            SuperHITOSINumRemainingNum--;
            superHITOSINum++;
        }
        else if (hitosi == 1)
        {
            SuperHITOSINumRemainingNum++;
            superHITOSINum--;
        }
        superHITOSIPOINT(superHITOSINum, GameStatic.instance.vsDataParam.mDatamatchSetting.mItemUseLimit);
    }

    /// <summary>
    /// Refunds one item: one more owned-remaining, one fewer used, then redraws the points.
    /// </summary>
    public void HitosiTextTake()
    {
        SuperHITOSINumRemainingNum++;
        superHITOSINum--;
        superHITOSIPOINT(superHITOSINum, GameStatic.instance.vsDataParam.mDatamatchSetting.mItemUseLimit);
    }

    /// <summary>
    /// Handles a ticket click for the snapped horse. Another horse holding the race is released
    /// when cancelrace allows it. If the snapped horse already holds the race, its slot is cleared;
    /// otherwise the first empty slot within rampNum gets the program, entry time and item flag.
    /// Example: rampNum 2 and slot 1 holding race A; a click on B fills slot 2, and a later click
    /// on A clears slot 1. If nothing happened, passint stays 0 and the limit dialog appears.
    /// </summary>
    public void OnClickRaceSelect(DMatchProgram _vs_data_, vs_ticket vs_ticket, int hitosi)
    {
        rampNum = 0;
        cancelrace__ = 0;
        passint = 0;
        // rampNum stays 0 when no block matches the program's block ID, which blocks every slot
        // below.
        foreach (DMatchBlock block in GameStatic.instance.vsDataParam.MBlock)
        {
            if (block.mDMatchBlockID != _vs_data_.mDMatchBlockID)
            {
                continue;
            }
            rampNum = block.mEntryPerHorse;
            break;
        }

        // 別の馬が同じレースに登録していれば取り消す
        for (int i = 0; i < vs_entry_HorseList.Count; i++)
        {
            vs_entry_HorseList[i].rampNum = rampNum;
            // cancelrace has side effects (display updates and dialogs). Because of &&, it runs
            // only when the slot holds this program for a different horse and rampNum allows the
            // slot.
            if (vs_entry_HorseList[i].mDMatchProgramID1 == _vs_data_.mDMatchProgramID && vs_entry_HorseList[i].mHorseID != horseData_id_now && rampNum > 0 && cancelrace(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID))
            {
                vsentrycansel(vs_entry_HorseList[i], 1, hitosi);
            }
            if (vs_entry_HorseList[i].mDMatchProgramID2 == _vs_data_.mDMatchProgramID && vs_entry_HorseList[i].mHorseID != horseData_id_now && rampNum > 1 && cancelrace(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID))
            {
                vsentrycansel(vs_entry_HorseList[i], 2, hitosi);
            }
            if (vs_entry_HorseList[i].mDMatchProgramID3 == _vs_data_.mDMatchProgramID && vs_entry_HorseList[i].mHorseID != horseData_id_now && rampNum > 2 && cancelrace(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID))
            {
                vsentrycansel(vs_entry_HorseList[i], 3, hitosi);
            }
            if (vs_entry_HorseList[i].mDMatchProgramID4 == _vs_data_.mDMatchProgramID && vs_entry_HorseList[i].mHorseID != horseData_id_now && rampNum > 3 && cancelrace(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID))
            {
                vsentrycansel(vs_entry_HorseList[i], 4, hitosi);
            }
            if (vs_entry_HorseList[i].mDMatchProgramID5 == _vs_data_.mDMatchProgramID && vs_entry_HorseList[i].mHorseID != horseData_id_now && rampNum > 4 && cancelrace(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID))
            {
                vsentrycansel(vs_entry_HorseList[i], 5, hitosi);
            }
        }

        // 選択中の馬の登録・取り消し
        for (int i = 0; i < vs_entry_HorseList.Count; i++)
        {
            if (vs_entry_HorseList[i].mHorseID != horseData_id_now)
            {
                continue;
            }

            // A slot already holding this program is checked across all five numbers before any
            // empty slot, so a second click on the same race always clears it rather than adding a
            // duplicate.
            if (vs_entry_HorseList[i].mDMatchProgramID1 == _vs_data_.mDMatchProgramID && rampNum > 0)
            {
                cancelraceonly(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID);
                vsentrycansel(vs_entry_HorseList[i], 1, 0);
            }
            else if (vs_entry_HorseList[i].mDMatchProgramID2 == _vs_data_.mDMatchProgramID && rampNum > 1)
            {
                cancelraceonly(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID);
                vsentrycansel(vs_entry_HorseList[i], 2, 0);
            }
            else if (vs_entry_HorseList[i].mDMatchProgramID3 == _vs_data_.mDMatchProgramID && rampNum > 2)
            {
                cancelraceonly(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID);
                vsentrycansel(vs_entry_HorseList[i], 3, 0);
            }
            else if (vs_entry_HorseList[i].mDMatchProgramID4 == _vs_data_.mDMatchProgramID && rampNum > 3)
            {
                cancelraceonly(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID);
                vsentrycansel(vs_entry_HorseList[i], 4, 0);
            }
            else if (vs_entry_HorseList[i].mDMatchProgramID5 == _vs_data_.mDMatchProgramID && rampNum > 4)
            {
                cancelraceonly(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID);
                vsentrycansel(vs_entry_HorseList[i], 5, 0);
            }
            else if (vs_entry_HorseList[i].mDMatchProgramID1 == 0 && rampNum > 0)
            {
                registonly(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID);
                vs_entry_HorseList[i].mDMatchProgramID1 = _vs_data_.mDMatchProgramID;
                vs_entry_HorseList[i].mEntryTwrd1 = _vs_data_.mEntryTwrd;
                vs_entry_HorseList[i].mUseItem1 = Convert.ToByte(hitosi);
                GameStatic.instance.vsDataParam.RaceEPupCount = superHITOSINum;
            }
            else if (vs_entry_HorseList[i].mDMatchProgramID2 == 0 && rampNum > 1)
            {
                registonly(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID);
                vs_entry_HorseList[i].mDMatchProgramID2 = _vs_data_.mDMatchProgramID;
                vs_entry_HorseList[i].mEntryTwrd2 = _vs_data_.mEntryTwrd;
                vs_entry_HorseList[i].mUseItem2 = Convert.ToByte(hitosi);
                GameStatic.instance.vsDataParam.RaceEPupCount = superHITOSINum;
            }
            else if (vs_entry_HorseList[i].mDMatchProgramID3 == 0 && rampNum > 2)
            {
                registonly(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID);
                vs_entry_HorseList[i].mDMatchProgramID3 = _vs_data_.mDMatchProgramID;
                vs_entry_HorseList[i].mEntryTwrd3 = _vs_data_.mEntryTwrd;
                vs_entry_HorseList[i].mUseItem3 = Convert.ToByte(hitosi);
                GameStatic.instance.vsDataParam.RaceEPupCount = superHITOSINum;
            }
            else if (vs_entry_HorseList[i].mDMatchProgramID4 == 0 && rampNum > 3)
            {
                registonly(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID);
                vs_entry_HorseList[i].mDMatchProgramID4 = _vs_data_.mDMatchProgramID;
                vs_entry_HorseList[i].mEntryTwrd4 = _vs_data_.mEntryTwrd;
                vs_entry_HorseList[i].mUseItem4 = Convert.ToByte(hitosi);
                GameStatic.instance.vsDataParam.RaceEPupCount = superHITOSINum;
            }
            else if (vs_entry_HorseList[i].mDMatchProgramID5 == 0 && rampNum > 4)
            {
                registonly(_vs_data_, vs_ticket, vs_entry_HorseList[i].mHorseID);
                vs_entry_HorseList[i].mDMatchProgramID5 = _vs_data_.mDMatchProgramID;
                vs_entry_HorseList[i].mEntryTwrd5 = _vs_data_.mEntryTwrd;
                vs_entry_HorseList[i].mUseItem5 = Convert.ToByte(hitosi);
                GameStatic.instance.vsDataParam.RaceEPupCount = superHITOSINum;
            }

            vs_entry_HorseList[i].mDMatchProgramID = _vs_data_.mDMatchProgramID;
            vs_entry_HorseList[i].mUserID = GameContext.instance.mUserData.mUserID;
            // Runs for the snapped horse even when no slot changed. It sets the unnumbered program
            // ID, the user ID and an AT value of 2.
            vs_entry_HorseList[i].mAtNum = 2;
        }

        if (passint == 0)
        {
            CommonDialog.createInstance(true, false, false, "エントリー失敗", rampNum + "回を超える回数エントリーはできません。", OnClickSimpleDialogEnd, null, null, true, -26f, true);
        }
        // Recomputes the AT cost from the new provisional count.
        SetNums(false);
    }

    /// <summary>
    /// Clears slot i (1..5) of the record. It refunds one item through HitosiTextTake when the slot
    /// used one, unless hitosi is 1. Any other i changes nothing.
    /// </summary>
    void vsentrycansel(VSHorce_data vSHorce_data, int i, int hitosi)
    {
        if (i == 1)
        {
            vSHorce_data.mDMatchProgramID1 = 0;
            vSHorce_data.mEntryTwrd1 = 0;
            vSHorce_data.rump1 = 0;
            if (vSHorce_data.mUseItem1 == 1 && hitosi != 1)
            {
                HitosiTextTake();
            }
            vSHorce_data.mUseItem1 = 0;
        }
        else if (i == 2)
        {
            vSHorce_data.mDMatchProgramID2 = 0;
            vSHorce_data.mEntryTwrd2 = 0;
            vSHorce_data.rump2 = 0;
            if (vSHorce_data.mUseItem2 == 1 && hitosi != 1)
            {
                HitosiTextTake();
            }
            vSHorce_data.mUseItem2 = 0;
        }
        else if (i == 3)
        {
            vSHorce_data.mDMatchProgramID3 = 0;
            vSHorce_data.mEntryTwrd3 = 0;
            vSHorce_data.rump3 = 0;
            if (vSHorce_data.mUseItem3 == 1 && hitosi != 1)
            {
                HitosiTextTake();
            }
            vSHorce_data.mUseItem3 = 0;
        }
        else if (i == 4)
        {
            vSHorce_data.mDMatchProgramID4 = 0;
            vSHorce_data.mEntryTwrd4 = 0;
            vSHorce_data.rump4 = 0;
            if (vSHorce_data.mUseItem4 == 1 && hitosi != 1)
            {
                HitosiTextTake();
            }
            vSHorce_data.mUseItem4 = 0;
        }
        else if (i == 5)
        {
            vSHorce_data.mDMatchProgramID5 = 0;
            vSHorce_data.mEntryTwrd5 = 0;
            vSHorce_data.rump5 = 0;
            if (vSHorce_data.mUseItem5 == 1 && hitosi != 1)
            {
                HitosiTextTake();
            }
            vSHorce_data.mUseItem5 = 0;
        }
    }

    /// <summary>
    /// Asks HorseSelect_ whether the snapped horse can take the race in its time slot, where result
    /// 3 counts as a refusal. On success it updates the other horse's display, renames the ticket
    /// in mode 2, sets cancelrace__ to 2 and returns true. On refusal it sets 3, shows the limit
    /// dialog and returns false.
    /// </summary>
    bool cancelrace(DMatchProgram _vs_data_, vs_ticket vs_ticket, ulong mHorseID)
    {
        passint = 1;
        ulong entryTime = set_race_time_select(_vs_data_.mDMatchProgramID);
        int eventTime = vs_TIme_Data.nowEventtime(entryTime);
        int rampResult = HorseSelect_.HorseRamp(horseCard, horseData_id_now, _vs_data_.mDMatchProgramID, rampNum, eventTime);
        if (rampResult != 3)
        {
            cancelrace__ = 2;
            GameObject otherHorse = HorseSelect_.horseList_check(vs_ticket.horceID);
            HorseSelect_.HorseRamp(otherHorse, vs_ticket.horceID, _vs_data_.mDMatchProgramID, rampNum, rampType);
            vs_ticket.HorseName(_vs_data_.mDMatchBlockID, horseData_name_now, horseData_id_now, 2);
            return true;
        }

        cancelrace__ = 3;
        CommonDialog.createInstance(true, false, false, "エントリー失敗", rampNum + "回を超える回数エントリーはできません。", OnClickSimpleDialogEnd, null, null, true, -26f, true);
        return false;
    }

    /// <summary>
    /// Updates the snapped horse's ramp display for the race and renames the ticket in mode 1. It
    /// also sets passint so no limit dialog follows.
    /// </summary>
    public void cancelraceonly(DMatchProgram _vs_data_, vs_ticket vs_ticket, ulong mHorseID)
    {
        passint = 1;
        ulong entryTime = set_race_time_select(_vs_data_.mDMatchProgramID);
        int eventTime = vs_TIme_Data.nowEventtime(entryTime);
        HorseSelect_.HorseRamp(horseCard, horseData_id_now, _vs_data_.mDMatchProgramID, rampNum, eventTime);
        vs_ticket.HorseName(_vs_data_.mDMatchBlockID, horseData_name_now, horseData_id_now, 1);
    }

    /// <summary>
    /// Skips the ramp update when cancelrace already did it on this click (cancelrace__ 2).
    /// Otherwise a result of 3 shows the limit dialog, and any other result renames the ticket in
    /// mode 2.
    /// </summary>
    public void registonly(DMatchProgram _vs_data_, vs_ticket vs_ticket, ulong mHorseID)
    {
        passint = 1;
        if (cancelrace__ != 2)
        {
            ulong entryTime = set_race_time_select(_vs_data_.mDMatchProgramID);
            int eventTime = vs_TIme_Data.nowEventtime(entryTime);
            int rampResult = HorseSelect_.HorseRamp(horseCard, horseData_id_now, _vs_data_.mDMatchProgramID, rampNum, eventTime);
            if (rampResult == 3)
            {
                CommonDialog.createInstance(true, false, false, "エントリー失敗", rampNum + "回を超える回数エントリーはできません。", OnClickSimpleDialogEnd, null, null, true, -26f, true);
            }
            else
            {
                vs_ticket.HorseName(_vs_data_.mDMatchBlockID, horseData_name_now, horseData_id_now, 2);
            }
        }
    }

    /// <summary>
    /// Updates only the snapped horse's ramp display and the counts, using the entries-per-horse of
    /// the program's block (0 when no block matches). No slot data changes.
    /// </summary>
    public void OnClickRaceSelect(DMatchProgram _vs_data_)
    {
        int entryPerHorse = 0;
        foreach (DMatchBlock block in GameStatic.instance.vsDataParam.MBlock)
        {
            if (block.mDMatchBlockID != _vs_data_.mDMatchBlockID)
            {
                continue;
            }
            entryPerHorse = block.mEntryPerHorse;
            break;
        }
        ulong entryTime = set_race_time_select(_vs_data_.mDMatchProgramID);
        int eventTime = vs_TIme_Data.nowEventtime(entryTime);
        HorseSelect_.HorseRamp(horseCard, horseData_id_now, _vs_data_.mDMatchProgramID, entryPerHorse, eventTime);
        SetNums(false);
    }

    /// <summary>
    /// Sends one entry request for the slot Entry_Start prepared. On success it records a
    /// DMatchEntry with status 1, uses up one owned item when the slot used one, updates the
    /// earliest next race and starts Entry_success to send the next slot. Known failure codes show
    /// a message whose OK button continues through Entry_; unknown codes and task errors end
    /// silently.
    /// </summary>
    IEnumerator EntryDatamatch(VSHorce_data data_)
    {
        // The AT value is read before the first yield, as it was for the block type when
        // Entry_Start ran.
        int tempAtNum = GameStatic.instance.vsDataParam.mDatamatchSetting.mAtNum[vs_TIme_Data.ATSelect()];
        yield return 0;

        EntryDatamatchReqPacket packet = new EntryDatamatchReqPacket();
        packet.mUserID = GameContext.instance.mUserData.mUserID;
        packet.mDMatchDeckID = mDMatchDeckID_now;
        packet.mHorseID = data_.mHorseID;
        packet.mDMatchProgramID = data_.mDMatchProgramID;
        packet.mAtNum = (byte)tempAtNum;
        // Attaches the helper template of whichever owned item, 2475 or 2477, comes first in
        // inventory order.
        if (data_.mUseItem != 0)
        {
            foreach (ObjectData o in mGameCtx.mUserData.mInventories)
            {
                if (o.mObjectType == 0 || o.mNum == 0)
                {
                    continue;
                }
                if (o.mObjectType == 2475 && o.mNum > 0)
                {
                    packet.mHelperItem.mObjectType = mHelperItem_set.mObjectType;
                    packet.mHelperItem.mNum = mHelperItem_set.mNum;
                    break;
                }
                if (o.mObjectType == 2477 && o.mNum > 0)
                {
                    packet.mHelperItem.mObjectType = mHelperItem_set_t.mObjectType;
                    packet.mHelperItem.mNum = mHelperItem_set_t.mNum;
                    break;
                }
            }
        }

        task_ = new TaskBase(packet);
        task_.Proc();
        EntryDatamatchRepPacket result = null;
        bool loop = true;
        // Advanced once for each request sent.
        registrationDefIndex = registrationDefIndex + 1;
        do
        {
            task_.Proc();
            TaskBase.TASK_STAT stat = task_.GetStat();
            if (stat == TaskBase.TASK_STAT.STAT_DONE)
            {
                result = (EntryDatamatchRepPacket)task_.GetResult();
                if (result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
                {
                    DMatchEntry entry = new DMatchEntry();
                    entry.mDMatchProgramID = data_.mDMatchProgramID;
                    entry.mDMatchDeckID = mDMatchDeckID_now;
                    entry.mHorseID = data_.mHorseID;
                    entry.mStatus = 1;
                    entry.mRaceUnique = 0;
                    entry.mRaceRank = 0;
                    entry.mPointNum = 0;
                    if (data_.mUseItem != 0)
                    {
                        entry.mUseItem = 1;
                        // Mirrors the server's item use locally by reducing the first owned 2475
                        // or 2477 stack by one.
                        foreach (ObjectData o in mGameCtx.mUserData.mInventories)
                        {
                            if (o.mObjectType == 0 || o.mNum == 0)
                            {
                                continue;
                            }
                            if (o.mObjectType == 2475 && o.mNum > 0)
                            {
                                o.mNum--;
                                break;
                            }
                            if (o.mObjectType == 2477 && o.mNum > 0)
                            {
                                o.mNum--;
                                break;
                            }
                        }
                    }
                    MMatchEntry.Add(entry);
                    // data_._untime is the slot's entry deadline copied by Entry_Start. The
                    // smallest one picks the race reported by the completion dialog.
                    if (NextEntryTime > data_._untime)
                    {
                        NextEntryTime = data_._untime;
                        NextRaceID = data_.mDMatchProgramID;
                    }
                    StartCoroutine(Entry_success(data_.mName, set_race_name_select(data_.mDMatchProgramID)));
                    nowTempRegistrationAtNum = 0;
                    // Resets the AT cost of pending choices to 0 and refreshes the counts before
                    // syncing user data with the request and reply.
                    SetNums(false);
                    new DataSyncHelper(GameContext.instance.mUserData).Update(packet, result);
                }
                else
                {
                    string message = null;
                    switch ((int)result.mServerResult.reply_code)
                    {
                        case -98:
                            message = "\n\nアクセスに失敗したため" + data_.mName + "の登録に失敗しました。 再度ログインしてください";
                            break;
                        case -97:
                            message = "\n\n登録に失敗しました" + data_.mName + "の登録に失敗しました。 ";
                            break;
                        case 73:
                            message = "\n\n選択されたっデッキが見つからないため" + data_.mName + "の登録に失敗しました。 ";
                            break;
                        case 74:
                            message = "\n\n指定したレースがみつからないため" + data_.mName + "の登録に失敗しました。 ";
                            break;
                        case 75:
                            message = "\n\n参加しているブロックが異なるため" + data_.mName + "の登録に失敗しました。 ";
                            break;
                        case 76:
                            message = "\n\n受付時間前のため" + data_.mName + "の登録に失敗しました。 ";
                            break;
                        case 82:
                            message = "\n\n登録されたランクとレースが一致しない" + data_.mName + "の登録に失敗しました。 ";
                            break;
                        case 77:
                            message = "\n\n受付時間が過ぎているため" + data_.mName + "の登録に失敗しました。 ";
                            break;
                        case 78:
                            message = "\n\n受付回数を超過しているため" + data_.mName + "の登録に失敗しました。\n\n ";
                            break;
                        case 79:
                            Debug.Log("79.別の馬が既にエントリーしている");
                            message = "\n\n別の馬がレースにエントリしているため" + data_.mName + "の登録に失敗しました。\n\n ";
                            break;
                        case 13:
                            Debug.Log("13.持ち物が足りません");
                            message = "\n\nアイテムが足りないため。" + data_.mName + "の登録に失敗しました。\n\n ";
                            break;
                    }
                    if (message != null)
                    {
                        // Uses Entry_ as the callback, so OK moves on to the next provisional slot
                        // and cancel only closes.
                        CommonDialog.createInstance("受付", message, Entry_, -28f, 0f, 0f, true, 378, 600);
                    }
                }
                loop = false;
            }
            else if (stat == TaskBase.TASK_STAT.STAT_ERROR)
            {
                loop = false;
            }
            yield return null;
        } while (loop);

        if (result == null)
        {
            yield return 0;
        }
        yield return 0;
    }

    /// <summary>
    /// Ends the last entry request task through ObjectUtil.destroyTask when the component is
    /// destroyed.
    /// </summary>
    void OnDestroy()
    {
        ObjectUtil.destroyTask(ref task_);
    }

    /// <summary>
    /// Converts to UTC and returns whole seconds since the Unix epoch, dropping any fraction:
    /// 1970-01-01 00:01:30.7 UTC gives 90.
    /// </summary>
    public static ulong FromDateTime(DateTime dateTime)
    {
        double seconds = (dateTime.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
        return (ulong)seconds;
    }

    /// <summary>
    /// Inverse of FromDateTime: epoch plus the given seconds, converted to local time.
    /// </summary>
    public static DateTime FromUnixTime(long unixTime)
    {
        return UNIX_EPOCH.AddSeconds(unixTime).ToLocalTime();
    }

    /// <summary>
    /// Returns the ticket object loaded for a program ID, or null. RaceprefabList exists only after
    /// updateLoadProgramTicket has run at least once.
    /// </summary>
    public GameObject raceList_check(ulong mDMatchProgramID)
    {
        for (int i = 0; i < RaceprefabList.Count; i++)
        {
            if (RaceprefabList[i].mDMatchProgramID == mDMatchProgramID)
            {
                return RaceprefabList[i].raceprefab;
            }
        }
        return null;
    }

    /// <summary>
    /// Its Camera becomes the game context's main camera in Awake.
    /// </summary>
    public GameObject m_main_camera_obj = null;

    // 以下レースナビ
    public HorseSelect HorseSelect_ = null;
}
