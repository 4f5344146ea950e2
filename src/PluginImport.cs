/*
 * Wraps a native race-simulation library behind one persistent Unity component that any caller
 * reaches through instance. A race begins with RaceInit, which serializes course and app data,
 * calls the native init and decodes its output into m_init. Each frame, RaceProcBefore and
 * RaceProcNext fill an input buffer, and RaceProc sends that buffer to the native step, which
 * writes every horse's state into mProcOut. RaceProc then rebuilds the rnk lookup table, and it
 * builds the unum and fav tables on the first step after init. The getters read horses by slot or
 * through those tables, RaceResult fetches the final result once, and RaceTerm ends the race; the
 * remaining methods pass course, spline and corner queries straight to the native side, some
 * caching their output in fields.
 */
using UnityEngine;
using System;
using System.Text;
using System.Runtime.InteropServices;

/// <summary>
/// Use this script to communicate with native plugins
/// </summary>
public class PluginImport : MonoBehaviour
{
	public bool m_is_Start=false;				// DLL初期化済み
    /// <summary>
    /// Set to true by RaceTerm after the native termination call returns.
    /// </summary>
    public bool m_isRaceTerm = false;


	// DLLファイル名。DLL参照先がすべてここに集まるので、DLLを束ねたい場合はここをいじれば良いです
	private const string dllName = "DOC2009Plugin";

    #region シングルトン
    /// <summary>
    /// Cache behind instance; OnDestroy and destroy clear it so the next access searches the scene
    /// or creates a new component.
    /// </summary>
    private static PluginImport s_Instance;
	/// <summary>
	/// Filled by FromArray from the native init output on each RaceInit; getUserId2HorseId reads
	/// its entries.
	/// </summary>
	public	DOCMINIT_CS_RESULT	m_init		= new DOCMINIT_CS_RESULT() ;
    /// <summary>
    /// Once true, RaceResult returns without calling the native side, so the result is fetched or
    /// injected only once.
    /// </summary>
    public bool m_is_create_result = false;

    /// <summary>
    /// False after RaceInit and AutoRaceReplayInit; the first RaceProc that reaches the native step
    /// builds the unum and fav tables and then sets it.
    /// </summary>
    public bool m_is_call_proc_first = false;
    public static int RACE_PROC_IN_NUM = 100;
    /// <summary>
    /// Number of frames committed by RaceProcNext since the last RaceProc; it is also the index of
    /// the slot that RaceProcBefore currently writes to.
    /// </summary>
    private int mProcCount = 0;
    /// <summary>
    /// Pinned and handed to the native step as a pointer, so its element layout must match what the
    /// native side reads.
    /// </summary>
    private RaceProcIn[] mProcIn = new RaceProcIn[RACE_PROC_IN_NUM];
    /// <summary>
    /// Written in place by the native step; a nonzero end means the race has finished.
    /// </summary>
    public RaceProcOut mProcOut;

	/// <summary>
	/// Number of slots that the sort, start and goal loops visit; the order arrays hold 16 entries,
	/// so values above 16 would index past them.
	/// </summary>
	public	int					mHorseNum	= 16;


    /// <summary>
    /// Maps rnk to slot index; rebuilt on every native step by sortRho.
    /// </summary>
    private int[] m_rnk_order=new int[16];
    /// <summary>
    /// Maps unum to slot index; built once per init by sortUnum.
    /// </summary>
    private int[] m_unum_order=new int[16];
    /// <summary>
    /// Maps fav to slot index; built once per init by sortFav.
    /// </summary>
    private int[] m_fav_order=new int[16];
    private DOCMCALC_CS_RESULT m_result = new DOCMCALC_CS_RESULT();

    /// <summary>
    /// プラグインのインスタンスを受け取る
    /// </summary>
    public static PluginImport instance
    {
        // Looks in three places in turn: the cached field, then the scene, and only if both are
        // empty a new GameObject with this component.
        get
        {
            if(s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(PluginImport)) as PluginImport;
                
                if(s_Instance == null)
                {
					GameObject obj = new GameObject();
                    obj.name = "PluginImport";
 
                    s_Instance = obj.AddComponent(typeof(PluginImport)) as PluginImport;
                }
            }
            return s_Instance;
        }
    }

    
    void Start()
    {
        // Keeps the object across scene loads so the cached instance stays valid.
        DontDestroyOnLoad(this);
    }

    void OnDestroy()
    {
        s_Instance = null;
    }

    public void destroy()
    {
        s_Instance = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// プラグインが存在するかどうか
    /// </summary>
    public static bool Exists()
    {
        // Checks only the cached field; unlike instance it never searches the scene or creates an
        // object.
        return !(s_Instance == null);
    }
    #endregion

    // デバッグ用の関数
    public void TestFunc(byte[] initData)
    {
		string	error	= string.Empty ;
        RaceInit(initData, error, null, null, null, null);

        // Runs a whole race with no input: each pass commits an empty frame and steps until the
        // native side sets end.
        int count = 0;
        while (mProcOut.end == 0)
        {
            RaceProcNext();
            RaceProc();
            if (count % 10 == 0)
            {
                string s = count.ToString()+", "+mProcOut.horse_00.run_dis+", , pos:("+mProcOut.horse_00.x.ToString()+","+mProcOut.horse_00.z.ToString()+")"+mProcOut.horse_00.stamina.ToString() ;
            }
        }

        RaceTerm();
    }

    // この辺からDLLの中の関数

    // 最初に距離を渡すとコースのキーを返却する関数
    [DllImport(dllName)]
    static extern int DOCM_GetCourseTrackID(byte[] raceInitData);

    [DllImport(dllName)]
    static extern int DOCM_GetCourseSubTrackID(int trackID, [In] byte[] trackData);

	/// <summary>
	/// Thin public wrappers over the native course lookups.
	/// </summary>
	public	static int GetCourseTrackID( byte[] raceInitData )
	{
        return DOCM_GetCourseTrackID (raceInitData);
	}

	public	static int GetCourseSubTrackID( int trackID, byte[] trackData )
	{
		return DOCM_GetCourseSubTrackID ( trackID, trackData );
	}
    /// <summary>
    /// Serialized into a fixed 260-byte block: a 256-byte zero-padded ASCII path followed by a
    /// 4-byte little-endian int written by BinaryWriter.
    /// </summary>
    public struct AppInitData
    {
        /// <summary>
        /// 4 * 64 + 4 = 260, which is PATH_LENGTH plus one int; it is used only as the stream's
        /// starting capacity.
        /// </summary>
        public const int DATA_SIZE = 4 * 64 + 4;
        public const int PATH_LENGTH = 256;

		public	string	mAppDataPath;
		public	int		mSomeValue;        // おそらく実装されることがないと思われる。

        /// <summary>
        /// 与えられた文字列を指定された長さのバイト配列に変換する。
        /// </summary>
        public static byte[] StringToByte(string str, int size)
        {
            // The array starts zero-filled, so a short string is padded with zero bytes; a string
            // longer than size makes CopyTo throw, a null string throws, and non-ASCII characters
            // become '?'.
            byte[] result = new byte[size];
            Encoding.ASCII.GetBytes(str).CopyTo(result, 0);
            return result;
        }

        public byte[] ToArray()
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream(DATA_SIZE);
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);

			writer.Write(StringToByte(mAppDataPath, PATH_LENGTH));
            writer.Write(mSomeValue);

            return stream.ToArray();
        }
    }

    // build059プラグインのレース計算初期化　DOCM_RaceInit
    [DllImport (dllName)]
    static extern void DOCM_RaceInit (
        [In] byte[] raceInitData,
        [In] byte[] appInitData,
        [In] byte[] trackData,
        [In] byte[] trackSub,
        [In] byte[] splineData,
        [In] byte[] splineSub,
        [In] [Out] byte[] outData
    );
    [DllImport (dllName)]
    static extern void DOCM_SetAutoFlag (int autoFlag);

	public	void	RaceInit( byte[] raceInitData, string dataPath, byte[] trackData, byte[] trackSub, byte[] splineData, byte[] splineSub, int autoFlag = 0)
	{
        // Cleared first so RaceIsEnd and the TestFunc loop see a running race before the first
        // step.
        mProcOut.end = 0;
        AppInitData appInit;
		appInit.mAppDataPath = dataPath;
        appInit.mSomeValue = 612;
        byte[] initData;
        initData = appInit.ToArray();
        // The native init writes into this buffer and FromArray decodes from it, so it must be at
        // least as large as the native output.
        byte[] outputData = new byte[3803];

	    //自動走行のフラグをサイン前に設定
        DOCM_SetAutoFlag(autoFlag);
        DOCM_RaceInit (
		    raceInitData,
            initData,
			trackData,
			trackSub,
			splineData,
            splineSub,
            outputData
        );
        m_init.FromArray(outputData);

        //レースプロック関数を1度でも呼んだか
		m_is_call_proc_first = false ;
	}

    public DOCMINIT_CS_RESULT GetRaceInitOut()
    {
        return m_init;
    }

	[DllImport (dllName)]
	static extern int CheckTrainingUpValue_(int total, int imp, int addParam, byte limitLv);

	/// <summary>
	/// The native call ignores nowVal; the clamp afterwards keeps nowVal + result at or below 127.
	/// Example: nowVal 120 with a native result of 10 gives 130 &gt; 127, so 7 is returned. A
	/// nowVal above 127 produces a negative result.
	/// </summary>
	public static int CheckTrainingUpValue(int total, int imp, int addParam, int nowVal, byte limitLv)
	{
		int result = CheckTrainingUpValue_(total, imp, addParam, limitLv);
		// 127を超える場合は127分低い値で返却する
		if (127 < nowVal + result)
		{
			result = 127 - nowVal;
		}

		return result;
	}

    /// <summary>
    /// Each field is a 16-bit mask with one bit per horse id, so only ids 0–15 can be represented.
    /// </summary>
    public struct RaceProcIn
    {
        public UInt16 whip;
        public UInt16 push;
        public UInt16 hold;
    };

    /// <summary>
    /// The native step writes this by ref, so the field order and the 22 inline Horse slots must
    /// match the native layout; slots are addressed by index through GetRaceHorse and SetRaceHorse.
    /// </summary>
    public struct RaceProcOut
    {
        /// <summary>
        /// Zero while the race runs; RaceInit clears it and the native step sets it.
        /// </summary>
        public Int32 end;
        public Horse horse_00;
        public Horse horse_01;
        public Horse horse_02;
        public Horse horse_03;
        public Horse horse_04;
        public Horse horse_05;
        public Horse horse_06;
        public Horse horse_07;
        public Horse horse_08;
        public Horse horse_09;
        public Horse horse_10;
        public Horse horse_11;
        public Horse horse_12;
        public Horse horse_13;
        public Horse horse_14;
        public Horse horse_15;
        public Horse horse_16;
        public Horse horse_17;
        public Horse horse_18;
        public Horse horse_19;
        public Horse horse_20;
        public Horse horse_21;

        public struct Horse
        {
            public float x;
            public float y;
            public float z;
            public float vecx;
            public float vecy;
            public float vecz;
            public float ry;
            public float slope;
            public float slant;
            public float stamina;
            public float run_dis;
            public float now_dis;
            public float rem_dis;
            public int start_flg;
            public int goal_flg;
            public int rnk;
            public int unum;
            public int fav;
            public int rocket_start;
            public int motion;
            public int run_cnt;
            public int tactics_area;
            public int now_num;
            public int now_line;

            public float base_kph;
            public float legtype_merit_now_front_runner;
            public float legtype_merit_now_start_dash;
            public float legtype_merit_now_last_spurt;
            public float legtype_merit_now_stretch_runner;
            public float legtype_merit_now_almighty;

            public float kph;
            public float opr_value;

            public int parameter_condition;
            public int whip_warning_total_frm;

            public int reliance;
            public int cnt;
            public int starter_timing;
            public int opr;
    	};
	};


    // 1フレーム毎の計算
    [DllImport(dllName)]
    static extern void DOCM_RaceProc(int loopCount, [In] System.IntPtr ptr, [In] [Out] ref RaceProcOut procOut);

    // 入力の登録 1:鞭 2:押す 3:抑える
    public void RaceProcBefore(int id, int input)
    {
        // Input is dropped once the buffer is full. Codes other than 1–3 do nothing, and bits are
        // OR-ed, so several horses and repeated calls add up within one slot.
        if (mProcCount < mProcIn.Length)
        {
            switch (input)
            {
                case 1:
                    mProcIn[mProcCount].whip |= (ushort)(1 << id);
                    break;
                case 2:
                    mProcIn[mProcCount].push |= (ushort)(1 << id);
                    break;
                case 3:
                    mProcIn[mProcCount].hold |= (ushort)(1 << id);
                    break;
            }
        }
    }

    public void RaceProcNext()
    {
        // With 100 slots, mProcCount stops at 99; past that point the error is logged and input
        // keeps landing in slot 99.
        if (RACE_PROC_IN_NUM - 1 <= mProcCount)
        {
            Debug.LogError("RACE_PROC_IN_NUM_MAX");
            return;
        }
        mProcCount++;
        // The new slot may still hold bits from an earlier batch, because RaceProc clears only
        // slot 0.
        mProcIn[mProcCount].whip = mProcIn[mProcCount].push = mProcIn[mProcCount].hold = 0;
    }

    public void RaceProc()
    {
        // Pinning stops the garbage collector from moving the array while the native side reads it
        // through the raw pointer; the handle is freed after the call.
        GCHandle handle = GCHandle.Alloc(mProcIn, GCHandleType.Pinned);
        // With no committed frames the native step is skipped and no table is rebuilt, but slot 0
        // is still cleared below, so input registered since then is lost.
        if (mProcCount > 0)
        {
            DOCM_RaceProc(mProcCount, handle.AddrOfPinnedObject(), ref mProcOut);
            if (!m_is_call_proc_first)
            {
                sortUnum();
                sortFav();
                m_is_call_proc_first = true;
            }
            // Ranks change while the race runs, so this table is rebuilt on every step, unlike the
            // unum and fav tables.
            sortRho();
        }
        handle.Free();

        // Starts the next batch at slot 0; committed frames are never sent twice.
        mProcCount = 0;
        mProcIn[mProcCount].whip = mProcIn[mProcCount].push = mProcIn[mProcCount].hold = 0;
    }

    [DllImport(dllName)]
    static extern uint Math_rand_count();

    public uint MathRandCountGet()
    {
        uint count = 0;
        count = Math_rand_count();
        return count;
    }

    /// <summary>
    /// Horse is a struct, so each copy is edited and written back; without SetRaceHorse the changes
    /// would be lost. Clearing the first-step flag makes the next RaceProc rebuild the unum and fav
    /// tables.
    /// </summary>
    public void AutoRaceReplayInit()
    {
        m_is_call_proc_first = false;
        for (int i = 0; i < mHorseNum; i++)
        {
            RaceProcOut.Horse horse = GetRaceHorse(i);
            horse.start_flg = 0;
            horse.goal_flg = 0;
            SetRaceHorse(i, horse);
        }
    }

    /// <summary>
    /// Ids outside 0–21 are ignored.
    /// </summary>
    public void SetRaceHorse(int id, RaceProcOut.Horse horse)
    {
        switch (id)
        {
            case 0:
                mProcOut.horse_00 = horse;
                break;
            case 1:
                mProcOut.horse_01 = horse;
                break;
            case 2:
                mProcOut.horse_02 = horse;
                break;
            case 3:
                mProcOut.horse_03 = horse;
                break;
            case 4:
                mProcOut.horse_04 = horse;
                break;
            case 5:
                mProcOut.horse_05 = horse;
                break;
            case 6:
                mProcOut.horse_06 = horse;
                break;
            case 7:
                mProcOut.horse_07 = horse;
                break;
            case 8:
                mProcOut.horse_08 = horse;
                break;
            case 9:
                mProcOut.horse_09 = horse;
                break;
            case 10:
                mProcOut.horse_10 = horse;
                break;
            case 11:
                mProcOut.horse_11 = horse;
                break;
            case 12:
                mProcOut.horse_12 = horse;
                break;
            case 13:
                mProcOut.horse_13 = horse;
                break;
            case 14:
                mProcOut.horse_14 = horse;
                break;
            case 15:
                mProcOut.horse_15 = horse;
                break;
            case 16:
                mProcOut.horse_16 = horse;
                break;
            case 17:
                mProcOut.horse_17 = horse;
                break;
            case 18:
                mProcOut.horse_18 = horse;
                break;
            case 19:
                mProcOut.horse_19 = horse;
                break;
            case 20:
                mProcOut.horse_20 = horse;
                break;
            case 21:
                mProcOut.horse_21 = horse;
                break;
        }
        return;
    }

    /// <summary>
    /// Ids outside 0–21 return a zeroed Horse.
    /// </summary>
    public RaceProcOut.Horse GetRaceHorse(int id)
    {
        RaceProcOut.Horse horse = new RaceProcOut.Horse();

        switch (id)
        {
            case 0:
                horse = mProcOut.horse_00;
                break;
            case 1:
                horse = mProcOut.horse_01;
                break;
            case 2:
                horse = mProcOut.horse_02;
                break;
            case 3:
                horse = mProcOut.horse_03;
                break;
            case 4:
                horse = mProcOut.horse_04;
                break;
            case 5:
                horse = mProcOut.horse_05;
                break;
            case 6:
                horse = mProcOut.horse_06;
                break;
            case 7:
                horse = mProcOut.horse_07;
                break;
            case 8:
                horse = mProcOut.horse_08;
                break;
            case 9:
                horse = mProcOut.horse_09;
                break;
            case 10:
                horse = mProcOut.horse_10;
                break;
            case 11:
                horse = mProcOut.horse_11;
                break;
            case 12:
                horse = mProcOut.horse_12;
                break;
            case 13:
                horse = mProcOut.horse_13;
                break;
            case 14:
                horse = mProcOut.horse_14;
                break;
            case 15:
                horse = mProcOut.horse_15;
                break;
            case 16:
                horse = mProcOut.horse_16;
                break;
            case 17:
                horse = mProcOut.horse_17;
                break;
            case 18:
                horse = mProcOut.horse_18;
                break;
            case 19:
                horse = mProcOut.horse_19;
                break;
            case 20:
                horse = mProcOut.horse_20;
                break;
            case 21:
                horse = mProcOut.horse_21;
                break;
        }
        return horse;
    }

	/// <summary>
	/// With clamp, rnk is pulled into 0..mHorseNum-1; without it, an out-of-range rnk is logged and
	/// still used as an index, so a value outside 0–15 throws.
	/// </summary>
	public	RaceProcOut.Horse	getRnkHorse( int rnk, bool clamp )
	{
		if (clamp)
		{
			if ( rnk < 0 )
			{
				rnk = 0;
			}

			if ( rnk >= mHorseNum )
			{
				rnk = mHorseNum-1;
			}
		}

		if( 0 > rnk || rnk >= mHorseNum )
		{
			Debug.LogError("not permission rnk");
		}
        return GetRaceHorse(m_rnk_order[rnk]);
	}

	public RaceProcOut.Horse getUnumHorse(int unum, bool clamp)
    {
		// Clamps whatever clamp says; with mHorseNum 16, unum 20 reads entry 15.
		unum = Mathf.Clamp( unum, 0, mHorseNum-1 ) ;
        return GetRaceHorse(m_unum_order[unum]);
    }

	/// <summary>
	/// Same clamping and logging rules as getRnkHorse, applied to the fav table.
	/// </summary>
	public	RaceProcOut.Horse	getFavHorse( int fav, bool clamp )
	{
		if (clamp)
		{
			if ( fav < 0 )
			{
				fav = 0;
			}

			if ( fav >= mHorseNum )
			{
				fav = mHorseNum-1;
			}
		}

		if( 0 > fav || fav >= mHorseNum )
		{
			Debug.LogError("not permission fav");
		}
		return GetRaceHorse(m_fav_order[fav]);
	}

    /// <summary>
    /// Inverts slot to rnk: if slot 3 reports rnk 0, then m_rnk_order[0] = 3 and getRnkHorse(0)
    /// returns slot 3. On a duplicate rnk the later slot wins, a rnk that no slot reports keeps its
    /// old entry, and a value outside 0–15 throws after the log.
    /// </summary>
    private void sortRho()
    {
        for (int i = 0; i < mHorseNum; i++)
        {
            RaceProcOut.Horse horse = GetRaceHorse(i);
            if (0 > horse.rnk || horse.rnk >= mHorseNum)
            {
                Debug.LogError("unknown ho.rho");
            }
            m_rnk_order[horse.rnk] = i;
        }
    }

    /// <summary>
    /// Same inversion for unum, run once per init.
    /// </summary>
    private void sortUnum()
    {
        for (int i = 0; i < mHorseNum; i++)
        {
            RaceProcOut.Horse horse = GetRaceHorse(i);
            if (0 > horse.unum || horse.unum >= mHorseNum)
            {
                Debug.LogError("unknown ho.unum");
            }
            m_unum_order[horse.unum] = i;
        }
    }

    /// <summary>
    /// Same inversion for fav, run once per init.
    /// </summary>
    private void sortFav()
    {
        for (int i = 0; i < mHorseNum; i++)
        {
            RaceProcOut.Horse horse = GetRaceHorse(i);
            if (0 > horse.fav || horse.fav >= mHorseNum)
            {
                Debug.LogError("unknown ho.fav");
            }
            m_fav_order[horse.fav] = i;
        }
    }

	/// <summary>
	/// Returns 0 for a leg type not listed.
	/// </summary>
	public	float	getLegTypeMeritNow(int id, DOCMParam.LEG_TYPE legType)
	{
        float result = 0.0f;
		RaceProcOut.Horse ho = GetRaceHorse(id);
        switch (legType)
		{
			case DOCMParam.LEG_TYPE.LEG_TYPE_FRONT_RUNNER: 
            result = ho.legtype_merit_now_front_runner;
			break;
			case DOCMParam.LEG_TYPE.LEG_TYPE_START_DASH:
            result = ho.legtype_merit_now_start_dash;
			break;
			case DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT:
			result = ho.legtype_merit_now_last_spurt;
			break;
			case DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER:
			result = ho.legtype_merit_now_stretch_runner;
			break;
			case DOCMParam.LEG_TYPE.LEG_TYPE_ALMIGHTY:
			result = ho.legtype_merit_now_almighty;
			break;
		default:	break;
		}

		return result;
	}

	public	bool	RaceIsEnd()
	{
	    return 0 != mProcOut.end;
	}

    // 1位のスタートフラグが立っているか
    public bool isTopHorseStarted()
    {        
        bool isStarted = false;
		// Goes through the clamped rnk table; before any step the table is all zeros, so this
		// reads slot 0.
		if( getRnkHorse(0,true).start_flg > 0 )
        {
            isStarted = true;
        }
        return isStarted;
    }


    // 全ての馬がスタートしたかどうか
    public bool isAllStarted()
    {        
        // ANDs the flag over the first mHorseNum slots; with mHorseNum 0 the result is true.
        bool isAllStarted = true;
        for (int i = 0; i < mHorseNum; i++)
        {
			bool isStarted = false ;
            int start = GetRaceHorse(i).start_flg;
            if (start > 0)
            {
                isStarted = true;
            }else
            {
                isStarted = false;
            }
            isAllStarted &= isStarted;
        }
        return isAllStarted;
    }

    // 全ての馬がゴールしたかどうか
    public bool isAllGoaled()
    {
        // Same AND over goal flags, also true when mHorseNum is 0.
        bool isAllGoaled = true;  
        for (int i = 0; i < mHorseNum; i++)
        {
			bool isGoaled = false ;
            int goal = GetRaceHorse(i).goal_flg;
            if (goal > 0)
            {
                isGoaled = true;
            }
            else
            {
                isGoaled = false;
            }
            isAllGoaled &= isGoaled;
        }
        return isAllGoaled;
    }


    // 結果出力関係

    // DOCMレーシングプレビューを呼び出すと使用できます
    [DllImport(dllName)]
    static extern void DOCM_RaceResult([In] [Out] byte[] outData);

	/// <summary>
	/// Only the first call reaches the native side, decoding a 4865-byte buffer into m_result.
	/// </summary>
	public	void	RaceResult()
    {
        if (m_is_create_result)
        {
            return;
        }
        m_is_create_result = true;
        byte[] outputData = new byte[4865];
        DOCM_RaceResult(outputData);
        m_result.FromArray(outputData);
    }

    /// <summary>
    /// Marks the result as present, so a later RaceResult will not overwrite the injected one with
    /// native data.
    /// </summary>
    public void SetRaceResult(DOCMCALC_CS_RESULT result)
    {
        m_result = result;
        m_is_create_result = true;
    }

    /// <summary>
    /// Indexes the result by slot id, not by rnk; out-of-range ids are logged and return an empty
    /// Horse.
    /// </summary>
    public DOCMCALC_CS_RESULT.Horse GetRaceHorseResult(int id)
    {
            if (id >= mHorseNum || id < 0)
            {
                Debug.LogError("not id");
                return new DOCMCALC_CS_RESULT.Horse();
            }
            return m_result.horse[id];
    }

    public DOCMCALC_CS_RESULT GetRaceResult()
    {
        return m_result;
    }
	
	// 終了
	[DllImport(dllName)]
	static extern void DOCM_RaceTerm();
	
	public	void	RaceTerm()
	{
		DOCM_RaceTerm();

        m_isRaceTerm = true;
	}

    /// ==============================================================================
	//------------------------------------------------
	// スプライン情報の取得関係
	//------------------------------------------------
	[DllImport(dllName)]
	static extern int DOCM_GetSplinePointNum();
	
	[DllImport(dllName)]
	static extern void DOCM_GetSpline(
		[In] [Out]			float[]			pnts_f,
		[In] [Out]					float[]				dist_per,
		[In] [Out]				ref float straight_per
	);

    /// <summary>
    /// Copy of the last straight_per returned by GetSplinePoint.
    /// </summary>
    public float m_straight_per=0;
    /// <summary>
    /// Asks for the point count n, and the native side fills 2n xyz points and 2n distance values.
    /// Example: n = 50 gives 300 floats unpacked into 100 Vector3. The ref arrays are replaced with
    /// new ones, not reused.
    /// </summary>
    public void  GetSplinePoint(ref Vector3[] pnts, ref float[] dist_per, ref float straight_per)
    {
		int pointCount = DOCM_GetSplinePointNum();
		float[] temp_data    = new float[pointCount*2*3] ;
		dist_per = new float[pointCount*2] ;
		
		DOCM_GetSpline( temp_data, dist_per, ref straight_per );
		
		pnts = new Vector3[pointCount*2] ;
		int	cnt = 0 ;
		for( int i = 0; i < pnts.Length; i++ )
		{
            pnts[i].x = temp_data[cnt++];
            pnts[i].y = temp_data[cnt++];
            pnts[i].z = temp_data[cnt++];
        }


        m_straight_per = straight_per;
    }

    /// ==============================================================================
    // コーナー出口位置を通過中は１、コーナー位置で２、そうでなければ０を帰す
    /// ==============================================================================
    ///

	[DllImport(dllName)]
	static extern int DOCM_RC_isNearCorner3(
		[In]		int		corner_pos	,					// コーナー出口地点番号
		[In]		float	now_dis		,					// 今の走行距離
		[In]		float	ofs_dis							// 補正走行距離
	);												
	/// <summary>
	/// Any nonzero native value gives true, so the values 1 and 2 cannot be told apart here.
	/// </summary>
	public	bool	isNearCorner3(int corner_pos, float now_dis, float ofs_dis)
	{
		int		val ;
		bool	ret = true ;
		
		val = DOCM_RC_isNearCorner3(corner_pos, now_dis, ofs_dis);
		
		if( val == 0 )
		{
			ret = false ;
		}
		
		return ret ;
	}

    /// ==============================================================================
    // コーナー出口位置を通過中は１、そうでなければ０を帰す
    /// ==============================================================================
    ///

	[DllImport(dllName)]
	static extern int DOCM_RC_isNearCorner(
		[In]		int		corner_pos	,					// コーナー出口地点番号
		[In]		float	now_dis		,					// 今の走行距離
		[In]		float	ofs_dis1	,					// 先側補正走行距離
		[In]		float	ofs_dis2						// コーナー出口側補正走行距離
	);												
													
	/// <summary>
	/// Converts the native int to bool: zero is false and anything else is true.
	/// </summary>
	public	bool	isNearCorner(int corner_pos, float now_dis, float ofs_dis1, float ofs_dis2)
	{
		int		val ;
		bool	ret = true ;
		
		val = DOCM_RC_isNearCorner(corner_pos, now_dis, ofs_dis1, ofs_dis2);
		
		if( val == 0 )
		{
			ret = false ;
		}
		
		return ret ;
	}
	
    /// ==============================================================================
    // UV加速度レートマップから値を取る
    /// ==============================================================================
    ///

	[DllImport(dllName)]
	static extern void DOCM_RC_getPointData(
		[In]	ref	PointDataIn		inData		,		// 入力用
		[In]	[Out]	ref	PointDataOut	outData					// 出力用
	);
	/// <summary>
	/// Pass-through calls; the native side writes the result into the caller's ref struct.
	/// </summary>
	public	void	getPointData(ref PointDataIn inData, ref PointDataOut outData)
	{
		DOCM_RC_getPointData( ref inData, ref outData );
	}
    /// ==============================================================================
    // スプラインから地点情報を取る
    /// ==============================================================================
    ///

	[DllImport(dllName)]
	static extern void DOCM_RC_getPointIn(
		[In]					int						num		,		// スプラインナンバー
		[In]	[Out]	ref		PointInDataOut			outData			// 出力用
	);
	public	void	getPointInData(int num, ref PointInDataOut outData)
	{
		DOCM_RC_getPointIn( num, ref outData );
	}
    /// ==============================================================================
    // スプラインからコーナー出口地点の地点情報を取る
    /// ==============================================================================
    ///

	[DllImport(dllName)]
	static extern void DOCM_RC_getPointInCorner(
		[In]					int						corner_pos	,		// コーナー出口地点番号
		[In]	[Out]	ref		PointInDataOut			outData				// 出力用
	);
	public	void	getPointInDataCorner(int corner_pos, ref PointInDataOut outData)
	{
		DOCM_RC_getPointInCorner( corner_pos, ref outData );
	}

	[DllImport(dllName)]
	static extern void DOCM_RC_getCornerSplNum(
		[In]					int						corner_pos	,		// コーナー出口地点番号
		[In]	[Out]	ref		float					num
	);
	public	void	getCornerSplNum(int corner_pos, ref float num)
	{
		DOCM_RC_getCornerSplNum( corner_pos, ref num );
	}

    /// ==============================================================================
    // 最適化レーンの走行情報の計算
    /// ==============================================================================
    ///

	[DllImport(dllName)]
	static extern void DOCM_RC_getWinningRunData(
		[In]					int			cnt			,		// 出力データ数
		[In]					int			is_canter	,		// 0:コーナー, 1:直線
		[In]	[Out]	ref		WinRunDataOut	outData				// 出力用
	);
    /// <summary>
    /// Holds the last output of calcWinningRunData; getWinningRunData returns a copy, which stays
    /// zeroed until calc has run.
    /// </summary>
    private WinRunDataOut m_winOutData = new WinRunDataOut();
    public void  calcWinningRunData(int cnt, int is_canter)
	{
        DOCM_RC_getWinningRunData( cnt, is_canter, ref m_winOutData );
	}

    public WinRunDataOut getWinningRunData()
    {
        return m_winOutData;
    }

    /// <summary>
    /// Scans a fixed 16 entries regardless of mHorseNum, so the last match wins; with no match it
    /// logs and falls back to slot 0.
    /// </summary>
    public int getUserId2HorseId(uint user_id)
    {
            int id=-1 ;
            for (int i = 0; i < 16; i++)
            {
                if( GetRaceInitOut().entries[i].owner.ownerID == user_id )
                {
                    id = i ;
                }
            }
            if( id == -1 )
            {
                Debug.LogError("not horse id");
                id = 0 ;
            }
		    return id ;
    }


	[DllImport(dllName)]
	static extern void DOCM_RC_getOfsPosition(
		[In]					int				unum		,		// 馬ナンバー
		[In]					float			ofs_dis		,		// 補正値
		[In]	[Out]	ref		OfsPosOut		outData				// 出力用
	);
    /// <summary>
    /// Holds the last output of calcOfsPosData; getOfsPosOut returns a copy of it.
    /// </summary>
    private OfsPosOut m_ofsPosOutData = new OfsPosOut();
    public void  calcOfsPosData(int unum, float ofs_dis)
	{
        DOCM_RC_getOfsPosition( unum, ofs_dis, ref m_ofsPosOutData );
	}

	public OfsPosOut	getOfsPosOut()
    {
        return m_ofsPosOutData;
    }
	[DllImport(dllName)]
	static extern void DOCM_SetAutoRocket(
		[In]			int			id		,		// 馬ナンバー
		[In]			int			flag			// フラグ
	);
	/// <summary>
	/// Pass-through to the native setter for one horse's flag.
	/// </summary>
	public	void	SetAutoRocket(int id, int flag)
	{
        DOCM_SetAutoRocket( id, flag );
	}







    // 終了時に呼び出される
	[DllImport(dllName)]
	static extern void DOCM_Shutdown();

	/// <summary>
	/// Native-side shutdown, separate from RaceTerm.
	/// </summary>
	public	void	Shutdown()
	{
		DOCM_Shutdown() ;
	}

    // outputに使う構造体
    public struct OfsPosOut
    {
        /// <summary>
        /// The output structs that follow use default sequential layout, so their field order and
        /// types must match what the native side writes.
        /// </summary>
        public float posx;
        public float posy;
        public float posz;
        public float vecx;
        public float vecy;
        public float vecz;
    };

    /// <summary>
    /// Passed by ref as input to the native point lookup.
    /// </summary>
    public struct PointDataIn
    {
        public int num;
        public int line;
    };

	public struct PointDataOut
	{
		public float posx;
		public float posy;
		public float posz;
		public int bias_lv;
	};

    public struct PointInDataOut
    {
        public float posx;
        public float posy;
        public float posz;
        public float vecx;
        public float vecy;
		public float vec90x;
		public float vec90y;
        public int flag;
        public float nxt_dis;
        public float rem_dis;
        public float curvature;
        public int run_on;
    };

    public struct WinRunDataOut
    {
        public float posx;
        public float posy;
        public float posz;
        public float vecx;
        public float vecy;
        public float vecz;
    };

}
