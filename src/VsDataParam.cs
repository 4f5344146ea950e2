/*
 * Holds the client-side state of a dual match (DM), filled from _NetTask data: programs, blocks,
 * groups, rewards, entries, settings, and decks keyed by deck ID. It also reads the user's point
 * balances from GameContext. Most members are plain get/set properties, and the helpers search
 * these lists. For example, they map a horse power to a group index, pick the next group-1 race
 * from the current time, or count the entries still open from block and deck data. Times are
 * carried as UNIX seconds and turned into DateTime through DOCMTimeUtil.fromUTC or the epoch
 * helpers below. Several methods read the data through GameStatic.instance.vsDataParam instead of
 * this.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Scenes/MainVs/VsDataParam)")]
public class VsDataParam : MonoBehaviour 
{
    //**************************報酬のタイプ*********************************
    public const int REWARD_RACERANK = 1;         // レース中の順位報酬
    /// <summary>
    /// These codes are matched against DMatchReward.mRewardType in getGroupeRewardList and turned
    /// into labels by getRewardTypeString.
    /// </summary>
    public const int REWARD_PRELIMINARY = 2;      // 予選報酬
    public const int REWARD_REVIVAL = 3;          // 敗者復活戦報酬
    public const int REWARD_SEMIFINAL = 4;        // 準決勝報酬
    public const int REWARD_FINAL = 5;            // 決勝戦報酬
    public const int REWARD_SUPPORTMINE = 6;      // 自らが受けた応援報酬
    public const int REWARD_SUPPORT = 7;          // 応援した報酬
    //***********************順位報酬（GROUP）********************************
    public const int GROUP_RANK1 = 1;             // 1着
    public const int GROUP_RANK2 = 2;             // 2着
    public const int GROUP_RANK3 = 3;             // 3着
 
    //********************ユーザーが取得するアイテムのKey*********************
    public const string REWARD_PREFS_KEY = "VSDATA_REWARD";


    private int deckResetPayCp;                 //デッキリセットでのCP払い人数
    public int DeckResetPayCp
    {
        get { return deckResetPayCp; }
        set { deckResetPayCp = value; }
    }
    
    //本番用のDMグループ
    /// <summary>
    /// DMグループ(List)
    /// </summary>
    private List<_NetTask.DMatchProgram> mProgram = new List<_NetTask.DMatchProgram>();
    /// <summary>
    /// DMグループ(すべて)
    /// </summary>
    public List<_NetTask.DMatchProgram> MProgram
    {
        get { return mProgram; }
        set { mProgram = value; }
    }

    //本番用のDMブロック
    /// <summary>
    /// DMブロック(List)
    /// </summary>
    private List<_NetTask.DMatchBlock> mBlock = new List<_NetTask.DMatchBlock>();
    /// <summary>
    /// DMブロック(すべて)
    /// </summary>
    public List<_NetTask.DMatchBlock> MBlock
    {
        get { return mBlock; }
        set { mBlock = value; }
    }


    //DMデイ
    private int mDay;

    public int MDay
    {
        get { return mDay; }
        set { mDay = value; }
    }


    //DM残人数
    private int mSemifinalistNum;

    public int MSemifinalistNum
    {
        get { return mSemifinalistNum; }
        set { mSemifinalistNum = value; }
    }

    //レースプログラム数
    private int mProgramLen;

    public int MProgramLen
    {
        get { return mProgramLen; }
        set { mProgramLen = value; }
    }

    //現在のランク
    private int rankNow;

    public int RankNow
    {
        get { return rankNow; }
        set { rankNow = value; }
    }

    //現在のグループ
    private int groupeNow;

    public int GroupeNow
    {
        get { return groupeNow; }
        set { groupeNow = value; }
    }

    // この時間を過ぎると次にトライできる敗者復活戦を取得しに行く
    public static System.DateTime nextReloadVsDataTimeOnce = new System.DateTime(1970, 1, 1, 0, 0, 0);

    //ポイント情報
    private _NetTask.DMatchPointInfo pointNow;

    public _NetTask.DMatchPointInfo PointNow
    {
        get { return pointNow; }
        set { pointNow = value; }
    }

    // デュアルマッチグループ
    public class DeckData
    {
        public _NetTask.DMatchDeck mMatchDeck;                // deck情報
        /// <summary>
        /// The comment gives five horses, matching the five slots mHorseID0 to mHorseID4 that
        /// getEntryHorseNum counts.
        /// </summary>
        public _NetTask.HorseData[] mHorseData;                // 馬情報(5頭分)
    }

    //マッチデッキ
    private Dictionary<int, DeckData> mDeck = new Dictionary<int, DeckData>();
    //マッチデッキプロパティ
    /// <summary>
    /// マッチデッキ
    /// </summary>
    public Dictionary<int, DeckData> MDeck
    {
        get { return mDeck; }
        set { mDeck = value; }
    }

    //デッキリセット回数
    private int deckResetCount;

    public int DeckResetCount
    {
        get { return deckResetCount; }
        set { deckResetCount = value; }
    }

    //エントリーペイアップ回数
    private int raceEPupCount;

    public int RaceEPupCount
    {
        get { return raceEPupCount; }
        set { raceEPupCount = value; }
    }

    //エントリーペイアップ残り回数のチェック
    public bool RaceEPupLimitCheck()
    {
        //上限値から今行った回数を引いている
        return (mDatamatchSetting.mResetCountLimit - raceEPupCount) > 0;
    }

	//DMエントリー
	private List<_NetTask.DMatchEntry> mMatchEntry = new List<_NetTask.DMatchEntry>();
	//DMエントリープロパティ
	/// <summary>
	/// DMエントリー
	/// </summary>
	public List<_NetTask.DMatchEntry> MMatchEntry
	{
		get { return mMatchEntry;} 
		set { mMatchEntry = value;}
	}
	
	//DMエントリーステータス
	private List<_NetTask.DMatchEntryStatus> mMatchEntryStatus = new List<_NetTask.DMatchEntryStatus>();
	//DMエントリーステータスプロパティ
	/// <summary>
	/// DMエントリーステータス
	/// </summary>
	public List<_NetTask.DMatchEntryStatus> MMatchEntryStatus
	{
		get { return mMatchEntryStatus;} 
		set { mMatchEntryStatus = value;}
	}
	
	//ロックされた馬IDリスト
	private List<_NetTask.DMatchLockedHorse> mLockedHorseIDList = new List<_NetTask.DMatchLockedHorse>();
	//ロックされた馬IDリストプロパティ
	/// <summary>
	/// ロックされた馬IDリスト
	/// </summary>
	public List<_NetTask.DMatchLockedHorse> MLockedHorseIDList
	{
		get { return mLockedHorseIDList;} 
		set { mLockedHorseIDList = value;}
	}
	
	//参加馬
	private List<_NetTask.HorseData> mHorseData = new List<_NetTask.HorseData>();
	//参加馬プロパティ
	public List<_NetTask.HorseData> HorseData
	{
		get { return mHorseData;} 
		set { mHorseData = value;}
	}

	private bool is_main_ex3;
	public bool Is_main_ex3
	{
		get { return is_main_ex3;} 
		set { is_main_ex3 = value;}
	}

	//報酬メダル数
	private int mRewardMedalNum;
	public int MRewardMedalNum
	{
		get { return mRewardMedalNum;} 
		set { mRewardMedalNum = value;}
	}

    // デュアルマッチ応援設定
    public class DMatchYellSetting
    {
        public uint mYellLen;                    // 設定数
        /// <summary>
        /// Starts with length 1 regardless of mYellLen, which is stored separately from the array
        /// length.
        /// </summary>
        public _NetTask.DMatchYell[] mYell = new _NetTask.DMatchYell[1];
    }

	//DM応援設定
	public DMatchYellSetting mDMatchYellSetting = new DMatchYellSetting();      

    /// <summary>
    /// Holds the event-wide limits and yell settings that come with a dual match.
    /// </summary>
    public class DatamatchSetting
    {
        public int mDMatchID;
        public int mDateFrom;
        public int mDateTwrd;
        public int mPublishFrom;
        public int mPublishTwrd;
        public int mGroupLen;
        public int mRewardLen;
        public int mHorsePowLowerLimit;
        public int mBonusPointType;
        public int mBonusPointRatio;
        public int mItemUseLimit;
        public int mQualifyingResetLimit;
        public int mRestorationResetLimit;
        /// <summary>
        /// RaceEPupLimitCheck allows another entry pay-up only while this limit minus raceEPupCount
        /// is above 0. For example, a limit of 3 with 3 uses gives false.
        /// </summary>
        public int mResetCountLimit;
        public int mResetDeckNeedCP;
        public List<int> mAtNum = new List<int>();// 0~5
        public int mYellMedalLimit;
        public int mYellSingleLimit;
        public int mYellFrameLimit;
        public int mYellSingleRatio;
        public int mYellFrameRatio;
        public int mYellObjectID;
        public int mYellTimeLimit;
        public int mYellTargetRankLen = 33;
        public string mYellTargetRank = string.Empty;
        public int mOuenTimelimit = 50;   // 応援できる時間
        public int mCloseFlag;             // 中止フラグ 0=ok 1=中止中
    }

    //DM設定
    public DatamatchSetting mDatamatchSetting = new DatamatchSetting();


	//本番用のDMグループ
	private List<_NetTask.DMatchGroup> mGroup = new List<_NetTask.DMatchGroup>();
	/// <summary>
	/// DMグループ(List)
	/// </summary>
	public List<_NetTask.DMatchGroup> MGroup
	{
		get { return mGroup;} 
		set { mGroup = value;}
	}


	//本番用のDMリワード
	private List<_NetTask.DMatchReward> mReward = new List<_NetTask.DMatchReward>();
	/// <summary>
	/// DMリワード
	/// </summary>
	public List<_NetTask.DMatchReward> MReward
	{
		get { return mReward;} 
		set { mReward = value;}
	}
							
	/// <summary>
	/// Maps a numeric object ID to a short label. IDs 12 and 16 both give the medal label, IDs 11
	/// and 1 both give CP, and any other ID gives an empty string.
	/// </summary>
	public string pointname(int id)                   //IDからポイント名を返す
	{                                        //持ってるポイント
		if( id == 2 )                          //DP(デュアル）
			return "DP";
	    
        if( id == 12 || id == 16 )              //MD(デュアルメダル) 
            return "メダル";
    
        if( id == 6 )                          //GP(グループ)
            return "GP";

        if( id == 11 || id == 1 )              //CP(CPフリー) 
            return "CP";

        if( id == 3 )                          //AP(AT)
            return "AT";

			return string.Empty;

	}

	/// <summary>
	/// Formats the user's balance for an object type with the 枚 suffix, read from
	/// GameContext.instance.mUserData.mGamePoint. The free attract-point type shows mAP plus mExAP,
	/// ATTRACT_POINT shows mAP alone, and both medal types go through updateNumMedals. An unmatched
	/// type gives an empty string.
	/// </summary>
	public string pointvalue( _NetTask.OBJECT_TYPE id )          //IDから金額を返す
	{
		if( id == _NetTask.OBJECT_TYPE.DATAMATCH_POINT )                 //DP(デュアル）
			return GameContext.instance.mUserData.mGamePoint.mDP.ToString() + "枚";
	    
        if( id == _NetTask.OBJECT_TYPE.DATAMATCH_MEDAL || id == _NetTask.OBJECT_TYPE.FREE_MEDAL)            //MD(デュアルメダル) 
            return updateNumMedals();
    
        if( id == _NetTask.OBJECT_TYPE.GROUPMATCH_POINT )                //GP(グループ)
            return GameContext.instance.mUserData.mGamePoint.mGP.ToString() + "枚";

        if( id == _NetTask.OBJECT_TYPE.CUP_CP )             //CP
            return GameContext.instance.mUserData.mGamePoint.mCP.ToString() + "枚";

        if( id == _NetTask.OBJECT_TYPE.CUP_CP_FREE )        //CP(CPフリー) 
            return GameContext.instance.mUserData.mGamePoint.mCPFree.ToString() + "枚";

        if( id == _NetTask.OBJECT_TYPE.ATTRACT_POINT_FREE )              //AP(AT)
            return ( GameContext.instance.mUserData.mGamePoint.mAP + GameContext.instance.mUserData.mGamePoint.mExAP ).ToString() + "枚";

        if( id == _NetTask.OBJECT_TYPE.ATTRACT_POINT )                   //AP(AT)
            return GameContext.instance.mUserData.mGamePoint.mAP.ToString() + "枚";
			return string.Empty;

	}

    /// <summary>
    /// Uses the same branches as pointvalue but returns the raw number cast to int. An unmatched
    /// type gives 0, which looks the same as a zero balance.
    /// </summary>
    public int pointvalue_int(_NetTask.OBJECT_TYPE id)          //IDから金額を返す
    {
        if (id == _NetTask.OBJECT_TYPE.DATAMATCH_POINT)                 //DP(デュアル）
            return (int)GameContext.instance.mUserData.mGamePoint.mDP;

        if (id == _NetTask.OBJECT_TYPE.DATAMATCH_MEDAL || id == _NetTask.OBJECT_TYPE.FREE_MEDAL)            //MD(デュアルメダル) 
            return  (int)updateNumMedals_int();

        if (id == _NetTask.OBJECT_TYPE.GROUPMATCH_POINT)                //GP(グループ)
            return (int)GameContext.instance.mUserData.mGamePoint.mGP;

        if (id == _NetTask.OBJECT_TYPE.CUP_CP)             //CP
            return (int)GameContext.instance.mUserData.mGamePoint.mCP;

        if (id == _NetTask.OBJECT_TYPE.CUP_CP_FREE)        //CP(CPフリー) 
            return (int)GameContext.instance.mUserData.mGamePoint.mCPFree;

        if (id == _NetTask.OBJECT_TYPE.ATTRACT_POINT_FREE)              //AP(AT)
            return (int)(GameContext.instance.mUserData.mGamePoint.mAP + GameContext.instance.mUserData.mGamePoint.mExAP);

        if (id == _NetTask.OBJECT_TYPE.ATTRACT_POINT)                   //AP(AT)
            return (int)GameContext.instance.mUserData.mGamePoint.mAP;

        return 0;

    }


    public string updateNumMedals()
    {
        // アイテム(メダル)所持数表示更新
        GameContext context = GameContext.instance;

        uint numVal = context.getNumMedals();
            // Builds the same "N枚" form as the other balances in pointvalue, with the count from
            // GameContext.getNumMedals.
            return "" + numVal + "枚";
    }
    public int updateNumMedals_int()
    {
        // アイテム(メダル)所持数表示更新
        GameContext context = GameContext.instance;

        uint numVal = context.getNumMedals();
        // getNumMedals returns a uint, which is cast here to fit pointvalue_int.
        return  (int)numVal ;
    }


    /// <summary>
    /// Keyed by horse power. VsHistoryEntry.set indexes this map with a result's mHorsePower, so it
    /// needs an entry for every power that can appear.
    /// </summary>
    private Dictionary<double, Texture> numTexture = new Dictionary<double, Texture>();
    public Dictionary<double, Texture> NumTexture
    {
        get { return numTexture; }
        set { numTexture = value; }
    }

    /// <summary>
    /// Searches MGroup in order for the first entry whose mGroup equals the argument and returns
    /// its title. It returns an empty string when the list is empty or no group matches. The
    /// parameter hides the mGroup field inside this method, so the comparison uses the argument.
    /// </summary>
    public string getGroupTitle(int mGroup)
    {
        string value = string.Empty;
        if (MGroup.Count != 0)
        {
            for (int index = 0; index < MGroup.Count; index++)
            {
                int groupId = MGroup[index].mGroup;
                if (mGroup == groupId)
                {
                    value = MGroup[index].mGroupTitle;
                    break;
                }
            }
        }
        return value;
    }

    /// <summary>
    /// Collects the rewards whose mGroup equals the argument into a new list sorted by mRankFrom,
    /// from lowest to highest. The mReward list itself is not reordered.
    /// </summary>
    public List<_NetTask.DMatchReward> getRankRewardList(int rank)
    {
        List<_NetTask.DMatchReward> wk = new List<_NetTask.DMatchReward>();
        foreach (var temp in mReward)
        {
            if (temp.mGroup == rank)
            {
                wk.Add(temp);
            }
        }
        wk.Sort(CompareByRankFrom);
        return wk;
    }
    /// <summary>
    /// Narrows a list, such as the one from getRankRewardList, to one reward type (see the REWARD_
    /// constants). The new list is again sorted by mRankFrom.
    /// </summary>
    public List<_NetTask.DMatchReward> getGroupeRewardList(int rewardType, List<_NetTask.DMatchReward> rankList)
    {
        List<_NetTask.DMatchReward> wk = new List<_NetTask.DMatchReward>();
        foreach (var temp in rankList)
        {
            if (temp.mRewardType == rewardType)
            {
                wk.Add(temp);
            }
        }
        wk.Sort(CompareByRankFrom);
        return wk;
    }
    /// <summary>
    /// Comparison delegate for Sort. For example, x.mRankFrom 1 and y.mRankFrom 4 give -3, so x
    /// sorts before y.
    /// </summary>
    public static int CompareByRankFrom(_NetTask.DMatchReward x, _NetTask.DMatchReward y)
    {
        return (int)(x.mRankFrom - y.mRankFrom);
    }
    /// <summary>
    /// Returns the label for a reward type code. Codes other than 1 to 7 give an empty string.
    /// </summary>
    public string getRewardTypeString(int rewardType)
    {
        string ret = string.Empty;
        switch (rewardType) 
        {
        case REWARD_RACERANK:
            ret = "着順報酬";
            break;
        case REWARD_PRELIMINARY:
            ret = "予選報酬";
            break;
        case REWARD_REVIVAL:
            ret = "敗者復活戦報酬";
            break;
        case REWARD_SEMIFINAL:
            ret = "準決勝報酬";
            break;
        case REWARD_FINAL:
            ret = "決勝報酬";
            break;
        case REWARD_SUPPORTMINE:
            ret = "応援された報酬";
            break;
        case REWARD_SUPPORT:
            ret = "応援した報酬";
            break;
        }
        return ret;
    }
    
    // ゼロから始まるUNIXエポックの値を、DateTime構造体に直すための定数
    private static readonly DateTime UNIX_EPOCH = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    
    /// <summary>
    /// Converts to UTC before subtracting the epoch, so the same moment gives the same seconds
    /// whether it was passed as local or UTC time. The ulong cast drops any fraction, so 90.7
    /// seconds after the epoch gives 90.
    /// </summary>
    public ulong FromDateTime (DateTime dateTime)
    {
        var timeSpan = dateTime.ToUniversalTime () - UNIX_EPOCH;
        
        return ( ulong )timeSpan.TotalSeconds;
    }
    
    /// <summary>
    /// Reverses FromDateTime but returns local time. The sub-second part dropped by FromDateTime
    /// cannot be recovered.
    /// </summary>
    public DateTime FromUnixTime (ulong unixTime)
    {
        return UNIX_EPOCH.AddSeconds (unixTime).ToLocalTime ();
    }

    // デュアルマッチのブロックタイプを比較するルーチン
    public static int CompareByInt(_NetTask.DMatchPointInfo x, _NetTask.DMatchPointInfo y)
    {
        // Sorts point info by block type from lowest to highest, through the integer difference of
        // the two values.
        return (int)(x.mBlockType) - (int)(y.mBlockType);
    }

    public static int CompareByUnixTime(_NetTask.DMatchProgram x, _NetTask.DMatchProgram y)
    {
        // Orders programs by race time from earliest to latest for checkNextRace. For example,
        // race times of 1000 and 1600 seconds give -600, so the first sorts first.
        return ((int)(x.mRaceTime) - (int)(y.mRaceTime));
    }


    // 現在の時刻から判断して、次に行われるレースを返す
    public _NetTask.DMatchProgram checkNextRace(DateTime localNow)
    {
        // Only group 1 programs are considered, and they are read from
        // GameStatic.instance.vsDataParam rather than this instance's MProgram.
        List<_NetTask.DMatchProgram> prog = new List<_NetTask.DMatchProgram>();

        //グループ１のみ
        for (int i = 0; i < GameStatic.instance.vsDataParam.MProgram.Count; i++)
        {
            _NetTask.DMatchProgram progWk = GameStatic.instance.vsDataParam.MProgram[i];
            if (progWk.mGroup == 1)
            {
                prog.Add(progWk);
            }

        }

        bool nextRaceflag = false;                                 //次のレースがあるかどうか
        // The filtered and sorted array is also stored in the public raceProgramGroupe_1 field,
        // where callers can read it after this call.
        raceProgramGroupe_1 = prog.ToArray();

        //日時の昇順に並び替え
        System.Array.Sort(raceProgramGroupe_1, CompareByUnixTime);
        _NetTask.DMatchProgram dMatchProgram = new _NetTask.DMatchProgram();
        //時刻のレースを順に比較し、現在時刻が抽選開始前 現在時刻がレース開始より前
        for (int i = 0; i < raceProgramGroupe_1.Length; i++)
        {
            // The loop returns the earliest program whose race time and mEntryTwrd are both still
            // later than localNow. localNow is compared directly with DOCMTimeUtil.fromUTC
            // results, so it has to use the same time basis.
            dMatchProgram = raceProgramGroupe_1[i];
            DateTime raceTime = DOCMTimeUtil.fromUTC(dMatchProgram.mRaceTime);
            DateTime EntryTime = DOCMTimeUtil.fromUTC(dMatchProgram.mEntryTwrd);
            //UTC現在時刻 < UTCレース開始時刻 && UTC現在時刻 < UTC抽選開始時刻
            if (localNow < DOCMTimeUtil.fromUTC(dMatchProgram.mRaceTime) && localNow < DOCMTimeUtil.fromUTC(dMatchProgram.mEntryTwrd))
            {
                nextRaceflag = true;
                return dMatchProgram;
            }
        }

        // 次のレースがなければフラグをたてる
        if (!nextRaceflag)
        {
            // When no program qualifies, including when there is no group 1 program at all, a new
            // default DMatchProgram is returned rather than null. Callers therefore see "no race"
            // through its field values.
            _NetTask.DMatchProgram next = new _NetTask.DMatchProgram();
            dMatchProgram = next;
        }
        return dMatchProgram;

    }

    /// <summary>
    /// Returns true when any block has a positive mDMatchBlockID. The loop keeps scanning after a
    /// match without changing the result, and an empty mBlock gives false.
    /// </summary>
    public bool getOpenVsData()
    {
        bool openflg = false;
        foreach (var blockinfo in mBlock)
        {
            if ( blockinfo.mDMatchBlockID > 0)
            {
                openflg = true;
            }
        }
        return openflg;
    }

    // 馬のパワーと表示されているランク一致チェック
    public int getRank(int power)
    {
        // 100 marks a power that no group range covers.
        int retRank = 100;

        Debug.Log("power="+power);
        for (int index = 0; index < mGroup.Count; index++)
        {
            if ( mGroup[index].mHorsePowFrom <= power && power <= mGroup[index].mHorsePowTo)
            {
                // The result is zero-based, so a group with mGroup 2 gives 1. Each match
                // overwrites retRank, so when ranges overlap the last matching group in mGroup
                // wins.
                retRank = mGroup[index].mGroup -1;
            }
        }
        Debug.Log("rank=" + retRank);
        return retRank;
    }

    public int mUrl;
    public int MUrl
    {
        get { return mUrl; }
        set { mUrl = value; }
    }

    //曜日取得
    public int getmDayWeek()
    {
        //月末開始の対応
        DateTime dateMDay = DOCMTimeUtil.fromUTC((ulong)mDay);               //1970年からの秒で入ってくるのでシステムの日にちに変換					
        // mDay holds UNIX seconds. The DayOfWeek value is returned as its number, from 0 for
        // Sunday to 6 for Saturday.
        byte dmatchDay = (byte)dateMDay.DayOfWeek;
        Debug.Log("today=" + dmatchDay); 
        Debug.Log("MDAY="+DOCMTimeUtil.fromUTC((ulong)mDay));
        return dmatchDay;
    }

    // デバッグのために残している。リリースされるものではありません
    public List<_NetTask.FetchReplayVsDataRepPacket> DebugReplayData = new List<_NetTask.FetchReplayVsDataRepPacket>();
    public List<_NetTask.VsDataResult> DebugReplayData_DataResult = new List<_NetTask.VsDataResult>();


    public _NetTask.GetYellHistoryRepPacket         result_GetYellHistoryRepPacket;                         // 応援した情報

    public GameContext.Scene                        replay_scene;                                            // リプレイをする場合、どちらのシーンのリプレイを行うか

    /// <summary>
    /// Filled by checkNextRace and null until that method first runs.
    /// </summary>
    public _NetTask.DMatchProgram[] raceProgramGroupe_1;                                                     // レースプログラムのID1のみのもの

    /// <summary>
    /// Looks up the deck in GameStatic.instance.vsDataParam.MDeck and reports whether its block
    /// type is 3 or higher. An unknown ID or an empty deck map gives false. The result is also kept
    /// in the semiFinalFlag field.
    /// </summary>
    public bool checkSemiFinalFlag(int mDMatchDeckID)
    {
        semiFinalFlag = false;
        if (GameStatic.instance.vsDataParam.MDeck.Count != 0 && GameStatic.instance.vsDataParam.MDeck.ContainsKey(mDMatchDeckID))
        {
            VsDataParam.DeckData deckInfo = GameStatic.instance.vsDataParam.MDeck[mDMatchDeckID];
            if (deckInfo.mMatchDeck.mBlockType >= 3)
            {//ブロックタイプが３以上は準決勝以上
                semiFinalFlag = true;
            }
        }
        else
        {
            semiFinalFlag = false;
        }
        return semiFinalFlag;
    }

    /// <summary>
    /// Returns the mBlockType of the block with this ID, or 0 if there is none. The loop does not
    /// stop at a match, so if several blocks share the ID the last one wins.
    /// </summary>
    public int getBlockType(uint mDMatchBlockID)
    {
        int blockType = 0;
        foreach (var blockInfo in mBlock)
        {
            if (blockInfo.mDMatchBlockID == mDMatchBlockID)
            {
                blockType = blockInfo.mBlockType;
            }
        }
        return blockType;
    }
    /// <summary>
    /// Holds the most recent result of checkSemiFinalFlag.
    /// </summary>
    private bool semiFinalFlag = false;

    public bool debugreplayFlag = false;       // デバッグ用のリプレイマークを出すためのフラグ


    //アイテムのローカルでの利用
    public void useItem(int objectId,int useNum)
    {
        //リストにあるものなら利用
        if (GameContext.instance != null)
        {
            // Subtracts useNum from every inventory entry whose object type equals objectId cast
            // to ushort. Only the in-memory inventory in GameContext is changed here, and nothing
            // happens when GameContext.instance is null.
            _NetTask.ObjectData[] objectDatas = GameContext.instance.mUserData.mInventories;
            foreach (_NetTask.ObjectData objectInfo in objectDatas)
            {
                if (objectInfo.mObjectType == (ushort)objectId)
                {
                    objectInfo.mNum -= (uint)useNum;
                }
            }
        }
    }

    //デュアルマッチ表示用エントリー可能残馬利用
    public int getEntryHorseNum()
    {
        // Entries still open = entries per horse × horses in a deck − entries already made. For
        // example, 2 per horse with 5 filled slots gives 10, and with 3 items in mMatchEntry the
        // result is 7.
        int entryNum = 0;
        int maxEntryNum = 0;
        int entryPerHorse = 0;

        //NetTasceのＤＭブロックを取得
        foreach (_NetTask.DMatchBlock blockinfo in mBlock)
        {
            // The per-horse count is taken from the first block with a nonzero ID only.
            if (blockinfo.mDMatchBlockID != 0)
            {
                entryPerHorse = blockinfo.mEntryPerHorse;
                Debug.Log(")block.mEntryPerHorse = " + entryPerHorse);
                break;
            }
        }
        //出走可能数の算出//
        int horseCount = 0;
        if (mDeck.Count != 0)
        {
            foreach (DeckData deckInfo in mDeck.Values)
            {
                // Counts the nonzero horse IDs among the five slots. The break below limits the
                // count to the first deck the Dictionary enumerates, and that order is not
                // defined.
                if (deckInfo.mMatchDeck.mHorseID0 != 0)
                {
                    horseCount++;
                }
                if (deckInfo.mMatchDeck.mHorseID1 != 0)
                {
                    horseCount++;
                }
                if (deckInfo.mMatchDeck.mHorseID2 != 0)
                {
                    horseCount++;
                }
                if (deckInfo.mMatchDeck.mHorseID3 != 0)
                {
                    horseCount++;
                }
                if (deckInfo.mMatchDeck.mHorseID4 != 0)
                {
                    horseCount++;
                }
                break;
            }
            maxEntryNum = entryPerHorse * horseCount;
            Debug.Log("maxEntryNum(" + maxEntryNum + ")=perHorse(" + entryPerHorse + ")*horseCount(" + horseCount + ")");
        }
        // With no decks, or no block with a nonzero ID, maxEntryNum stays 0 and the result is
        // minus the number of entries.
        entryNum = maxEntryNum - mMatchEntry.Count;
        Debug.Log("entryNum=" + entryNum);
        return entryNum;//１０　－　自分のエントリー数
    }
    /// <summary>
    /// Start and Update are empty, so this component's state changes only through its properties,
    /// fields and methods.
    /// </summary>
    void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
