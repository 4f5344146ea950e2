/*
 * Holds the shared constants, enums and static helpers for horse and race data. The helpers turn a
 * horse's raw stats into a power value, a 0..1 gauge, a 1-based level with its glyph, a rarity,
 * and pattern-mark buckets. They also pick race grades and CPU power from tables, unlock features
 * from inventory entries and owner grade, and check event and gift settings against the local
 * clock. Most helpers are static and take _NetTask data as arguments. The card, event and gift
 * lookups read public static dictionaries and arrays that must be populated before they run. The
 * only instance state is a race program map that RaceProgramInit fills from a binary table,
 * TryGetRaceProgram reads and RaceProgramTerm clears.
 */
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Nearly every member is static; the race program map and its three methods are the only
/// per-instance part.
/// </summary>
public class DOCMParam
{
	// 初期加入選択馬スタミナ最大値
	public const float _STAMINA_MAX_ = 100;
	// 1馬身の長さ.
	public const float HORSE_1LENGTH = 2.4f;
	// キャンター時速.
	public const float CANTER_KPH = 40.5f;
	///! [CNV:Comment] サーバ通信で使用する勝負服の絵柄数
	public const uint PRON_DATA_LEN = 20;
	///! [CNV:Comment] ハンデ上限
	public	const	uint	LOAD_KG_MAX	= 9;
	// 名前ラベルを出す仲間の馬の最大数（自分の馬の後に並べる）
	public	const	int		USER_GROSTA_MAX	= 3;
	///! [CNV:Comment] 追い切り－短期間
    public const _NetTask.OBJECT_TYPE OBJ_TYPE_SRA_SHORT_TIME = _NetTask.OBJECT_TYPE.OBJ_TYPE_SRA_1438;
    
    ///! [CNV:Comment] 花火状態
    private const int	BOMB =		3;
    ///! [CNV:Comment] 花火の結果馬性格ブーストが乗算される。四捨五入
	private const float		BOMB_1 =	2.8f;  
	/// <summary>
	/// BOMB_1, BOMB_2 and BOMB_3 are the mutation multipliers that GetPotentialval and
	/// GetPotentialDigital choose from mEvoFuncFlag 1, 2 and 3.
	/// </summary>
	private const float		BOMB_2 =	3f;  
	private const float		BOMB_3 =	3.5f;  

    ///! [CNV:Comment] 賞金の分母です
	public	const	uint	WIN_GRADERACE_KIND_MAX					=512;
	public	const	uint	EARNINGS_UNIT							= 100000;
	// 賞金/レース/回数が保持できる最大の値
	public	const	uint	EARNINGS_INVALID						= 0x00040000;
	// レース/回数が保持できる最大の値
	public	const	uint	TOTAL_RACE_INVALID						= 0x00000040;
	// 繁殖回数が保持できる最大の値
	public	const	uint	BREED_CNT_INVALID						= 0x00000040;
    
    // タイムが確定されていない
	private const	uint	RACE_TIME_INVALID						= 32768;
	// タイム超過の定義、これ以上タイムはありえない
	private const	uint	RACE_TIME_TIMEOUT						= 27000;

	// ペース平均直線距離減算速度定義、１秒あたりの減算距離を求める演算で使用
	private const	uint	RACE_PACE_MAX							= 4096;
	// 前半３ハロン定義、１秒あたりの減算距離を求める演算で使用
	private const	uint	RACE_START_3FURLONG_TIME_MAX			= 8192;
	// 後半３ハロン定義、１秒あたりの減算距離を求める演算で使用
	private const	uint	RACE_LAST_3FURLONG_TIME_MAX				= 8192;

	// キャラクターリソース保持最大数
	public const	int		HORSE_MAX								= 16;	// HORSE_CHARACTER_RESOURCE_MAX
	/// <summary>
	/// Alias of HORSE_MAX, so the two always agree.
	/// </summary>
	public const	int		MAX_HORSE_NUM							= HORSE_MAX;	// リソース数
	// 表示できる一族名の最大数
	public const	int		EXPMARK_HUMAN_MAX						= 10;
	// 表示できる地方競馬・大井競馬場・世界のレースを除いた正式なレース名の最大文字数
	public const int		RACENAME_LEN_LONG						= 42;
	// 表示できる地方競馬・大井競馬場・世界のレースを除いた正式でないレース名の最大文字数
	public const int		RACENAME_LEN_SHORT						= 30;
	//  CPU相手レースの対戦相手数一覧
	public	const	uint	PLAYER_CPU_NUM							= 100;
	public	const	uint	PLAYER_CPU_ENTRY						=   4;

    //---------------------------------------------------
	// 馬パワー関係
	
	// パワーとレベルの関係、パワーの 0 ～ 1 値
	private const float HorsePowerMin = 400.0f;
	private const float HorsePowerMax = 1100.0f;
	/// <summary>
	/// Precomputed 1 / 700, the width of the 400..1100 power range, so normalising multiplies
	/// instead of divides.
	/// </summary>
	private const float HorsePowerInv = 1.0f / (HorsePowerMax - HorsePowerMin);
	
	// 能力（レース出走時の値）の最大
	public const byte MaxAbility = 127;
	// オーナーランクの最大
	public const int MaxOwnerRank = 26;
	// オーナーランクの各OWNER_GRADEの上限ランク
	public const int OwnerClassLimit = 6;

	//---------------------------------------------------
	//■周回のシード
	//---------------------------------------------------
	public static uint mEPBonusID_;
	/// <summary>
	/// Together with mEPBonusID_, these fields hold the config last matched by
	/// checkEventBonusConfig. They keep their previous values when a lookup misses.
	/// </summary>
	public static ulong mDateFrom_;
	public static ulong mDateTwrd_;
	public static _NetTask.EventBonusTime[]      mTime_; //期間
	public static _NetTask.EventBonusRule[]      mRule_; //期間内の報酬付加条件

	/**
	 *  飛空艇のレース
	 */
	private const string Event_name_occurring = "特効中";

	// 飛空艇イベントアイテム
	private const ushort DOCEVENTITEM01 = 2922;
	/// <summary>
	/// The only two item numbers that checkDocEventItem accepts inside its time window.
	/// </summary>
	private const ushort DOCEVENTITEM02 = 2923;
	
    //---------------------------------------------------
    
    /**
	// 成長型 → パターンマーク
	*/
	public static DOCMParam.PATTERN_TYPE GetHorseGrowPatternMark( _NetTask.HorseData horse, int id ){
		// id picks one of six growth-improvement fields, from 0 (start) to 5 (agility); any other
		// id leaves value at 0, which falls into bucket 0.
		int value = 0;
		switch( id ){
		case 0: value = horse.mStartImp; break;
		case 1: value = horse.mCornerImp; break;
		case 2: value = horse.mBoxImp; break;
		case 3: value = horse.mCompeImp; break;
		case 4: value = horse.mTenacImp; break;
		case 5: value = horse.mAgilityImp; break;
		}
		// Values above 31 are capped, but anything from 29 upward already lands in the top bucket
		// 11.
		if( 31 < value ){	// 31超えた場合は31
			value = 31;
		}	
		// Lower bounds of the 12 buckets. Scanning from the top returns the highest bucket whose
		// bound is at most value, so 12 gives bucket 4 (bound 10).
		int[] buf = new int[]{ 0,3,5,8,10,13,16,18,21,24,26,29 };
		for( int i=buf.Length-1; i>=0; i-- ){
			if( buf[i] <= value ){
				return (DOCMParam.PATTERN_TYPE)i;
			}
		}
		// Only a negative value gets here, since bucket 0's bound is 0.
		return (DOCMParam.PATTERN_TYPE)0;
	}
	
	/**
	// 潜在能力値 → パターンマーク
	*/
	public static DOCMParam.PATTERN_TYPE GetPotentialPatternMark( _NetTask.HorseData horse, int id ){
		// id 0..3 picks speed, stamina, sharpness or guts; other ids leave 0 and return bucket 0.
		int value = 0;
		switch( id ){
		case 0: value = horse.mSpeed; break;
		case 1: value = horse.mStamina; break;
		case 2: value = horse.mSharpness; break;
		case 3: value = horse.mGut; break;
		}
		if( MaxAbility < value ){	// 127超えた場合は127。32ビット整数で作成しているので、入力時でも130などになることある
			value = MaxAbility;
		}
		// Eight bucket bounds: 70 meets 64 at index 4, and the cap at MaxAbility keeps the top
		// result at 7.
		int[] buf = new int[]{ 0,18,36,49,64,75,85,97 };
		for( int i=buf.Length-1; i>=0; i-- ){
			if( buf[i] <= value ){
				return (DOCMParam.PATTERN_TYPE)i;
			}
		}
		return (DOCMParam.PATTERN_TYPE)0;
	}
	
	/**
	// 花火潜在能力の数値取得
	*/
	public static int GetPotentialval( _NetTask.HorseData horse, int id ){
		// Returns -1 when the horse has no bomb flag, which keeps that case apart from a clamped
		// 0. Otherwise mEvoFuncFlag 1, 2 or 3 selects BOMB_1, BOMB_2 or BOMB_3, and any other flag
		// falls back to BOMB_1.
		double mEvoBonusBomb = 0.0f;
        if( horse.mEvoBonusBomb == 0 ){
			return -1;
        }else if( horse.mEvoFuncFlag == 1 ){
			mEvoBonusBomb = BOMB_1;
		}else if( horse.mEvoFuncFlag == 2 ){
			mEvoBonusBomb = BOMB_2;
		}else if( horse.mEvoFuncFlag == 3 ){
			mEvoBonusBomb = BOMB_3;
		}else{
			mEvoBonusBomb = BOMB_1;
		}
		
		// The mutation share of the stat is replaced by that share times the multiplier: mSpeed
		// 90, mMutation[0] 5 and flag 2 give 90 - 5 + 15 = 100. Convert.ToInt32 rounds to the
		// nearest integer with ties to even, so 5 × 3.5 = 17.5 becomes 18. An id outside 0..3
		// returns 0.
		int Potential = 0;
		switch( id ){
		case 0: Potential = horse.mSpeed		- horse.mMutation[0] + Convert.ToInt32((double)horse.mMutation[0] * mEvoBonusBomb); break;
		case 1: Potential = horse.mStamina		- horse.mMutation[1] + Convert.ToInt32((double)horse.mMutation[1] * mEvoBonusBomb); break;
		case 2: Potential = horse.mSharpness	- horse.mMutation[2] + Convert.ToInt32((double)horse.mMutation[2] * mEvoBonusBomb); break;
		case 3: Potential = horse.mGut			- horse.mMutation[3] + Convert.ToInt32((double)horse.mMutation[3] * mEvoBonusBomb); break;
		}
		// Only the lower bound is applied; unlike GetPotentialDigital, the result can exceed
		// MaxAbility.
		if( Potential < 0 ){	// データ作成時のために下限も定義
            Potential = 0;
		}
		return Potential;
	}
	/**
	// 潜在能力値 → 段階値
	*/
	public static int GetPotentialDigital( _NetTask.HorseData horse, int id ){
		int value = 0;
		// Unlike GetPotentialval, a missing bomb or an unrecognised flag keeps the multiplier at
		// 0, so the mutation share is dropped: 90 - 5 + 0 = 85.
		double mEvoBonusBomb = 0.0f;
		
        if( horse.mEvoBonusBomb != 0 ){
            if( horse.mEvoFuncFlag == 1 ){
                mEvoBonusBomb = BOMB_1; 
            }else if( horse.mEvoFuncFlag == 2 ){
                mEvoBonusBomb = BOMB_2;
            }else if( horse.mEvoFuncFlag == 3 ){
                mEvoBonusBomb = BOMB_3;
            } 
        }
		switch( id ){
			case 0: value = horse.mSpeed		- horse.mMutation[0] + Convert.ToInt32((double)horse.mMutation[0] * mEvoBonusBomb); break;
			case 1: value = horse.mStamina		- horse.mMutation[1] + Convert.ToInt32((double)horse.mMutation[1] * mEvoBonusBomb); break;
			case 2: value = horse.mSharpness	- horse.mMutation[2] + Convert.ToInt32((double)horse.mMutation[2] * mEvoBonusBomb); break;
			case 3: value = horse.mGut			- horse.mMutation[3] + Convert.ToInt32((double)horse.mMutation[3] * mEvoBonusBomb); break;
		}
		// The value is clamped to 0..MaxAbility before bucketing, so the bucket search always
		// finds a bound.
		if( MaxAbility < value ){	// 127超えた場合は127。32ビット整数で作成しているので、入力時でも130などになることある
			value = MaxAbility;
		}else if( value < 0 ){	// データ作成時のために下限も定義
            value = 0;
		}
		// Bounds map the value to a 1-based step. 85 meets 81 at index 5 and returns 6; 0 to 40
		// returns 1; 115 and above returns 8.
		int[] buf = new int[]{ 0,41,51,61,71,81,100,115 };	//異常値対策
		for (int i = buf.Length - 1; i >= 0; i--) {
			if (buf[i] <= value) {
				return i + 1;
			}
		}
		// Falls back to step 1, the same result that bound 0 gives.
		return 1;
	}

	/**
	*ガチャ種別の取得
	*/
	public static DOCMParam.GatchaType getGatchaType( _NetTask.GatchaInfo info ){
		// Bits are tested in a fixed priority: a value with both LEAGUE and HORSE bits reports
		// LEAGUE, then SPECIAL, SRA and FOOD come in that order. NOAH is never returned here.
		if( ( info.mGatchaType & _NetTask.GATCHA_TYPE.GATCHA_TYPE_LEAGUE ) != 0 ){
			return DOCMParam.GatchaType.LEAGUE;
		}
		if( ( info.mGatchaType & _NetTask.GATCHA_TYPE.GATCHA_TYPE_SPECIAL ) != 0 ){
			return DOCMParam.GatchaType.SPECIAL;
		}
		if( ( info.mGatchaType & _NetTask.GATCHA_TYPE.GATCHA_TYPE_HORSE ) != 0 ){
			return DOCMParam.GatchaType.SRA;
		}
		if( ( info.mGatchaType & _NetTask.GATCHA_TYPE.GATCHA_TYPE_FOOD ) != 0 ){
			return DOCMParam.GatchaType.FOOD;
		}
		return DOCMParam.GatchaType.OTHER;
	}

	/**
	*レベルアップに必要なDPの取得
	*/
	public static int getLevelUpNeedDP( int level ){
		// Indexed directly by level, so level must be 0..9 or the access throws
		// IndexOutOfRangeException. Levels 0 and 1 need 0 DP.
		int[] needDP = new int[]{ 0, 0, 300, 400, 500, 700, 1000, 1300, 1600, 2000 };
		return needDP[level];
	}

	/**
	*手動操作が解禁されているか
	*/
	public static bool isVeteranOk( _NetTask.UserData userData ){
		// Unlocked when any inventory entry carries the unlock object type. The scan stops at the
		// first match, and an empty inventory returns false.
		_NetTask.OBJECT_TYPE type = _NetTask.OBJECT_TYPE.OBJ_TYPE_UNLOCK_MANUAL_OPERATION;
		for( int i = 0; i < userData.mInventories.Length; i++ ){
			if( userData.mInventories[i].mObjectType == (ushort)type ){
				return true;
			}
		}
		return false;
	}

	/**
	*フレンドレースが解禁されているか
	*/
	public static bool isFriendRaceOK( _NetTask.UserData userData ){
		// Same inventory scan as isVeteranOk, with the friend-race unlock type.
		_NetTask.OBJECT_TYPE type = _NetTask.OBJECT_TYPE.OBJ_TYPE_UNLOCK_FRIEND_RACE;
		for( int i = 0; i < userData.mInventories.Length; i++ ){
			if( userData.mInventories[i].mObjectType == (ushort)type ){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true for every user; the argument is not read.
	/// </summary>
	public static bool isCarnivalRaceOK( _NetTask.UserData userData ){
		return true;
	}

	/**
	*オーナークラスレースが解禁されているか
	*/
	public static bool isOwnerClassRaceOK( _NetTask.UserData userData ){
		// Unlocked from owner grade 1 upward; grade 0 or below stays locked.
		return 1 <= (int)userData.mPlayData.mOwnerGrade.mOwnerGrade;
	}

	/**
	*難易度ノーマルが解禁されているか
	*/
	public static bool isRaceDifficultyNormalOK( _NetTask.UserData userData ){
		// Looks for object type 1017 in the inventory; isRaceDifficultyHardOK does the same with
		// 1018.
		for( int i = 0; i < userData.mInventories.Length; i++ ){
			if( userData.mInventories[i].mObjectType == 1017 ){
				return true;
			}
		}
		return false;
	}

	/**
	*難易度ハードが解禁されているか
	*/
	public static bool isRaceDifficultyHardOK( _NetTask.UserData userData ){
		for( int i = 0; i < userData.mInventories.Length; i++ ){
			if( userData.mInventories[i].mObjectType == 1018 ){
				return true;
			}
		}
		return false;
	}
	
	// グレード別のCPUパワー情報
	static CpuPowerData[] CpuPowerNormalTbl = {
		new CpuPowerData(   0,   0 ),
		new CpuPowerData(0x0046,0x0049 ), // GRADE_RACE_G1			
		new CpuPowerData(0x003C,0x0041 ), // GRADE_RACE_G2			
		new CpuPowerData(0x0030,0x0034 ), // GRADE_RACE_G3			
		new CpuPowerData(0x002C,0x0032 ), // GRADE_RACE_OPEN_SP
		new CpuPowerData(0x0021,0x0028 ), // GRADE_RACE_OPEN			
		new CpuPowerData(0x0016,0x001E ), // GRADE_RACE_MAIDEN			
		new CpuPowerData(0x0014,0x0014 ), // GRADE_RACE_ALLOWANCE			
	};
	
	/// <summary>
	/// GetPowerOfRace indexes this table by raceID for G1 races. CpuPowerNormalTbl is indexed by
	/// grade ordinal instead.
	/// </summary>
	static CpuPowerData[] CpuPowerG1Tbl = {
		new CpuPowerData(0x0050,0x0051 ),
		new CpuPowerData(0x0050,0x0051 ),	
		new CpuPowerData(0x0050,0x0051 ),
		new CpuPowerData(0x0050,0x0051 ),	
		new CpuPowerData(0x0050,0x0051 ),	
		new CpuPowerData(0x005A,0x0056 ),	
		new CpuPowerData(0x005A,0x0056 ),	
		new CpuPowerData(0x0050,0x0051 ),	
		new CpuPowerData(0x0050,0x0051 ),	
		new CpuPowerData(0x0050,0x0051 ),	
		new CpuPowerData(0x005A,0x0056 ),	
		new CpuPowerData(0x0050,0x0051 ),	
		new CpuPowerData(0x005A,0x0056 ),	
		new CpuPowerData(0x005A,0x0056 ),	
		new CpuPowerData(0x0064,0x0051 ),	
		new CpuPowerData(0x0050,0x0051 ),	
		new CpuPowerData(0x0050,0x0051 ),	
		new CpuPowerData(0x0050,0x0051 ),	
		new CpuPowerData(0x005A,0x0056 ),	
		new CpuPowerData(0x0050,0x0051 ),	
		new CpuPowerData(0x0050,0x0051 ),	
		new CpuPowerData(0x005A,0x0056 ),	
		new CpuPowerData(0x0064,0x005A ),	
		new CpuPowerData(0x0046,0x0049 ),
		new CpuPowerData(0x0046,0x0049 ),
		new CpuPowerData(0x0064,0x005A ),
		new CpuPowerData(0x0064,0x005C ),
		new CpuPowerData(0x0064,0x005B ),
		new CpuPowerData(0x0055,0x0054 ),
		new CpuPowerData(0x0064,0x005B ),
		new CpuPowerData(0x0055,0x0054 ),
		new CpuPowerData(0x0056,0x0051 ),
		new CpuPowerData(0x0056,0x0051 ),
		new CpuPowerData(0x0058,0x0053 ),
		new CpuPowerData(0x0059,0x0054 ),
		new CpuPowerData(0x0058,0x0053 ),
		new CpuPowerData(0x0060,0x005B ),
		new CpuPowerData(0x0058,0x0053 ),
		new CpuPowerData(0x005A,0x0055 ),
		new CpuPowerData(0x0055,0x0052 ),
		new CpuPowerData(0x0058    ,0x0053    ),
		new CpuPowerData(0x005A,  0x0055),
		new CpuPowerData(0x0054,    0x004E),
		new CpuPowerData(0x005c,0x0058  ),
		new CpuPowerData(0x005A,0x0053  ),
		new CpuPowerData(0x0056,0x004E  ),
		new CpuPowerData(0x0049,    0x0049),
		new CpuPowerData(0x0056,0x004E  ),
		new CpuPowerData(0x0056,0x004E  ),
		new CpuPowerData(0x0056,0x004E  ),
		new CpuPowerData(0x0064,0x005B ),
		new CpuPowerData(0x005A,0x0057   ),
		new CpuPowerData(0x0056,0x0050   ),
		new CpuPowerData(0x0056,0x0053   ),
		new CpuPowerData(0x0059,0x0055   ),
		new CpuPowerData(0x005C,0x0058   ),
		new CpuPowerData(0x0055,0x0052   ),
		new CpuPowerData(0x005A,0x0056 ),
		new CpuPowerData(0x0055,0x0054 ),
		new CpuPowerData(0x005A,0x0056 ),
		new CpuPowerData(0x0055,0x0054 ),
		new CpuPowerData(0x005A,0x0056 ),
		new CpuPowerData(0x0055,0x0054 ),
		new CpuPowerData(0x0055,  0x0054 ),
		new CpuPowerData(0x0064,  0x005A ),
		new CpuPowerData(0x0064,  0x005A ),
		new CpuPowerData(0x0064,  0x005A ),
		new CpuPowerData(0x005A,  0x0056 ),
	};
	
	// レースのグレードとパワーランクを元に、パワー値を割り出す
	public static int GetPowerOfRace( int raceID, DOCMParam.GRADE grade, int rating ){
		// G1 races take their row from CpuPowerG1Tbl by raceID, so raceID must be within that
		// table. Other grades take their row from CpuPowerNormalTbl by ordinal, so row 0 of that
		// table is never read here.
		DOCMParam.CpuPowerData cp;
		if( grade == DOCMParam.GRADE.RACE_GRADE_G1 ){
			cp = CpuPowerG1Tbl[raceID];
		}else{
			cp = CpuPowerNormalTbl[(int)grade];
		}
		// The result is 6 × (growth / running × rating) + rating × 4 × 2.2. A row of 60 and 80
		// with rating 50 gives 0.75 × 50 = 37.5, then 225 + 440 = 665. The int cast truncates the
		// fraction.
		float raceCoefG = (float)cp.growth_val / (float)cp.running_val;
		float raceCoef = raceCoefG * (float)rating;
		float H = (float)rating;
		return (int)((raceCoef * 6f) + (H * 4f * 2.2f));
	}
	
	// パワー値の取得（基礎能力値　＋　成長上昇値：生の値）
	public static float GetHorsePower( _NetTask.HorseData horse ){
		// The six growth stats count once and the four running stats count 2.2 times: growth 300
		// and running 250 give 300 + 550 = 850.
		float growVal = (float)( horse.mStart + horse.mCorner + horse.mBox + horse.mCompe + horse.mTenac + horse.mAgility );
		float runVal  = (float)( horse.mSpeed + horse.mStamina + horse.mSharpness + horse.mGut );
		return( growVal + ( runVal * 2.2f ) );
	}
	
	// パワー値の取得（基礎能力値　＋　成長上昇値：生の値）
	public static float GetHorsePower( DOCMINIT_CS_RESULT.Entry.Horse horse ){
		// Same formula for a result entry, read from its lower-case fields.
		float growVal = (float)( horse.start + horse.corner + horse.box + horse.compe + horse.tenac + horse.agility );
		float runVal  = (float)( horse.speed + horse.stamina + horse.sharpness + horse.gut );
		return( growVal + ( runVal * 2.2f ) );
	}

	/**
	// パワー値（0..1）とレベル表示文字の取得
	*/
	public static void GetHorsePower01( out float power, out string levelGlyph, _NetTask.HorseData horse ){
		// The raw power feeds both the 0..1 gauge and the glyph; the glyph also uses the imp sum
		// and the bomb flag.
		float raw     = GetHorsePower( horse );
        power = calcHorsePower01(raw);
		int impsum = horse.GetImpSum();
        levelGlyph = getHorseLevelGlyph(raw , impsum,horse.mEvoBonusBomb);
	}
	
	/// <summary>
	/// Repeats the GetHorsePower formula for an entry. The bomb flag comes from bit value 4 of
	/// padding[0], mapped to 1 or 0.
	/// </summary>
	public static void GetHorsePower01( out float power, out string levelGlyph, DOCMINIT_CS_RESULT.Entry.Horse horse ){
		float growVal = (float)( horse.start + horse.corner + horse.box + horse.compe + horse.tenac+ horse.agility );
		float runVal  = (float)( horse.speed + horse.stamina + horse.sharpness + horse.gut );
		
		float raw     = growVal + ( runVal * 2.2f );
		
		int impsum = horse.impSum;
        
        power = calcHorsePower01(raw);
        
        levelGlyph = getHorseLevelGlyph(raw , impsum,(4 & horse.padding[0]) == 4 ? (byte)1 : (byte)0);
	}
	
	// 0..1 区間の値に変換
	public static float calcHorsePower01( float raw )
	{
		// Clamps raw to 400..1100, then maps it linearly to 0..1: 850 gives 450 / 700 ≈ 0.643, and
		// anything at or below 400 gives 0.
		if( raw < HorsePowerMin ){
			raw = HorsePowerMin;
		}else if( HorsePowerMax < raw ){	// オーバースペックで範囲外が来る可能性がある
			raw = HorsePowerMax;
		}

		return ( raw - HorsePowerMin ) * HorsePowerInv;
    }
	
	/// <summary>
	/// Unsigned overload of the clamped mapping.
	/// </summary>
	public static float GetHorsePower01( uint value ){
		return calcHorsePower01( (float)value );
	}
	
	/**
	// パワー値を正規化した値（0以下は0）
	*/
	public static float  GetHorsePower( float value ){
		// No upper clamp, unlike calcHorsePower01: 1450 maps to 1.5, and values below 400 give 0.
		return Math.Max(0.0f, (value - HorsePowerMin) * HorsePowerInv );
	}
	

	// 潜在能力ブーストされた箇所
	public static byte GetPotentialBoostFlags( _NetTask.HorseData horse ){
		return horse.mPotentialBoostFlags;
	}
	
	// 潜在能力が指定箇所でブーストされたかどうか
	public static bool IsPotentialBoosted( _NetTask.HorseData horse, POTENTIAL_BOOST param ){
		// param is a POTENTIAL_BOOST bit; passing several bits combined returns true if any one of
		// them is set.
		return ( ( GetPotentialBoostFlags( horse ) & (byte)param ) != 0 );
	}
	
	/**
		馬レアリティ逆引きテーブル参照処理
	*/
	public static int GetHorseRarity( _NetTask.HorseData horse ){
		
		// 基礎能力値合計の格付けテーブル
		int[] rtblUp   = new int[]{ 166, 220, 252, 284, 292,        };
		// 基礎能力値+成長値のうち成長値分を重み付けするための係数テーブル
		float[] arFactor = new float[]{ 0.50f, 0.32f, 0.24f, 0.20f, 0.16f, 0.00f  };
		
		// 初期値は５レアリティ
		int eth_idx = 5;
		// 成長値格付けループ
		for( int i=0; i < rtblUp.Length; i++ ){
			// 基礎能力値合計が指定テーブル数値未満
			if( horse.mBaseSum < rtblUp[i] ){
				// eth_idx becomes the first index whose bound exceeds mBaseSum. mBaseSum 230 stops
				// at index 2 (252) and uses factor 0.24. A sum of 292 or more keeps 5, whose
				// factor 0.00 ignores growth.
				eth_idx = i;
				break;
			}
		}
		
		// 重み付け係数取得
		float growFactor = arFactor[ eth_idx ];
		
		
		// 走破能力値合計
        int cmpSum = ( horse.mSpeed + horse.mStamina + horse.mGut + horse.mSharpness );
        // 走破能力値合計から基礎能力値合計を引いて成長値部分を算出
		int grow   = ( cmpSum - horse.mBaseSum );
		// 重み付け成長値
		int wg = (int)( grow * growFactor );
		// 重み付け成長値を計算に含めた基礎能力値合計
		int sum = ( horse.mBaseSum + wg );
		
		// 衝撃のBOOL値より６レアリティ ｜ 7レアリティ 判定
		if( 270 < sum && 118 < horse.GetImpSum() ){
			// With mBaseSum 230 and a running total of 330, growth 100 × 0.24 = 24 gives sum 254.
			// That is not above 260, so the table below decides. Rarity 7 needs sum above 270 and
			// imp sum above 118; rarity 6 needs above 260 and above 112.
			return 7;
		}else if( 260 < sum && 112 < horse.GetImpSum() ){
			return 6;
		}
		
		// 重み付け成長値を計算に含んだ基礎能力値合計数値範囲から初期レアリティ判定
		// エトワール数テーブル
		int[] elm = new int[]{ 130, 165, 180, 200, 235, 2500 };
		// 成長値分も含めた合計数値範囲からレアリティ数算出
		int ct = 4;	// 初期値
		// The first bound at or above sum gives the rarity: 254 passes 235 and meets 2500, so 5,
		// while sum 200 gives 3. Only a sum above 2500 keeps the default 4, and the whole method
		// returns 0 to 7.
		for( int i=0; i < elm.Length; i++ ){
			if( sum <= elm[ i ] ){
				ct = i;
				break;
			}
		}
		
		return ct;
	}
	
	/**
		馬ステータスの能力値を添字で取得する処理
	*/
	public static byte getHorseAbility( int index, _NetTask.HorseData horseData ){
		// Index order matches PARA_CD, from start at 0 to agility at 5; other indexes return 0.
		switch( index ){
			case 0:  return horseData.mStart;
			case 1:  return horseData.mCorner;
			case 2:  return horseData.mBox;
			case 3:  return horseData.mCompe;
			case 4:  return horseData.mTenac;
			case 5:  return horseData.mAgility;
			default: return 0;
		}
	}

	// グレード別適正パワーテーブル
	private static float[] appro_power_easy = new float[]{
		980,	// G1
		870,	// G2
		760,	// G3
		650	, // OPEN_SALE
		540	, // OPEN
		430	, // MAIDEN
		340	, // ALLOWANCE
	};
	/// <summary>
	/// Thresholds are indexed by GRADE ordinal, from 0 (G1) to 6 (ALLOWANCE). appro_power_easy
	/// holds the same values shifted one grade lower, with 340 added at the end.
	/// </summary>
	private static float[] appro_power = new float[]{
		1080,	// G1
		980	, // G2
		870	, // G3
		760	, // OPEN_SALE
		650	, // OPEN
		540	, // MAIDEN
		430	, // ALLOWANCE
	};

	/**
		レースグレードの適正パワー取得
	*/
	public static float getAppropriatePower( DOCMParam.GRADE grade ){
		// Grades from TUTORIAL upward fall outside the table and return 0.
		int index = (int)grade;
		if( 0 <= index && index < appro_power.Length ){
			return appro_power[index];
		}
		return 0.0f;
	}
	
	/**
		レースグレード取得
	*/
	public static DOCMParam.GRADE getAppropriateGrade(float horsePower,_NetTask.RACE_DIFFICULTY_TYPE difficulty){
		// Returns the highest grade whose threshold the power strictly exceeds: 800 gives OPEN_SP
		// on normal and G3 on easy, both through 760. Any other difficulty returns G1 without a
		// check. A power not above the last threshold returns ALLOWANCE.
		float[] power;
		if(difficulty==_NetTask.RACE_DIFFICULTY_TYPE.RACE_DIFFICULTY_EASY)
			power = appro_power_easy;
		else if(difficulty==_NetTask.RACE_DIFFICULTY_TYPE.RACE_DIFFICULTY_NORMAL)
			power = appro_power;
		else
			return DOCMParam.GRADE.RACE_GRADE_G1;
		for( int i=0; i<power.Length; i++ ){
			if( horsePower > power[i] ){
				return (DOCMParam.GRADE)i;
			}
		}
		return DOCMParam.GRADE.RACE_GRADE_ALLOWANCE;
	}
	
	/// <summary>
	/// Nineteen ascending bounds; getHorseLevel picks the highest index whose bound is below the
	/// power.
	/// </summary>
	private static float[] HorseLevelTable = new float[]{
		399.9f, 494.9f, 550.9f ,609.9f ,669.9f,709.9f,749.9f,794.9f,839.9f,935.9f,
		986.9f,1039.9f ,1089.9f ,1141.9f ,1193.9f,1245.9f,1297.9f,1349.9f,1401.9f
	};
	
	/// <summary>
	/// Indexed by the 1-based level from getHorseLevel, so index 0 appears only for power at or
	/// below 399.9 with no bonus steps. Those level methods reach index 22 at most, so only
	/// getHorseLevelGlyph(int) can reach the last three entries.
	/// </summary>
	private static string[] HorseLevelGlyphTable = new string[]{
		"a", "b", "c" , "d", "e","f","g","h","i","j",
		"k","l","m" , "n", "o","p","q","r","s","t",
		"u","pow21","pow22" , "pow23", "pow24","pow25"
	};

	/**
		馬パワーの値から、馬レベルの値を丸ごと取得。
	*/
	public static int getHorseLevel( _NetTask.HorseData horse ){
		// If the horse has no bomb but its mItemHorseID is in arousalCardInfo, 1 is written to the
		// argument's mEvoBonusBomb before the level is computed. This adds one level step.
		float power = GetHorsePower( horse );
        int impsum  = horse.GetImpSum();
        //カードが有効なら当てる
		if(horse.mEvoBonusBomb == 0 &&	checkarousalCardHorse(horse.mItemHorseID))horse.mEvoBonusBomb = 1;
		return getHorseLevel( power , impsum , horse.mEvoBonusBomb);
	}
	
	
	
	/**
		馬パワーの値から、馬レベルの値を丸ごと取得。
	*/
	public static int getHorseLevel( float horsePower , int impSum ,byte mEvoBonusBomb){
		// Scans down from index 18 and stops at the first bound below the power; a power at or
		// below 399.9 leaves level at -1. Power 500 stops at index 1 (494.9) and, with no bonus,
		// returns 2.
		int level = HorseLevelTable.Length-1;
		
		for( ; 0<=level; level-- ){
			if( HorseLevelTable[level] < horsePower ){
				break;
			}
		}
		// 花火 = 馬レアリティ
		if (mEvoBonusBomb > 0) {
			level++;
		}
		
		// Two more steps can stack: power above 1450 with imp sum above 112, and power above 1480
		// with imp sum above 118. Power 1490 hits index 18; with a bomb and imp sum 120 it returns
		// 18 + 3 + 1 = 22.
		if(1450.0f < horsePower && 112 < impSum){ 
			level++; 
		}
        
        if(1480.0f < horsePower && 118 < impSum){ 
			level++; 
		}

		return( level + 1 );
	}
    
	
	/// <summary>
	/// True from level 21. It calls getHorseLevel(horse), so it shares that overload's write to
	/// mEvoBonusBomb.
	/// </summary>
	public static bool checkSLEPlusHorseLevel(_NetTask.HorseData horse){
		int level = getHorseLevel( horse );
		if (level >= 21) return true;
		return false;
	}
	
	/// <summary>
	/// Uses the 1-based level, including the arousal-card step, as the glyph index.
	/// </summary>
	public static string getHorseLevelGlyph( _NetTask.HorseData horse ){
		return HorseLevelGlyphTable[getHorseLevel( horse )];
	}
	/**
	馬パワーレベル取得
	*/
	public static string getHorseLevelGlyph( int level ){
		// No range check, so level must be 0..25.
		return HorseLevelGlyphTable[level];
	}
	/**
	馬パワーの値から、馬レベルの値を丸ごと取得。
	*/
	public static string getHorseLevelGlyph( float horsePower,int impSum ,byte mEvoBonusBomb){
		int level = getHorseLevel( horsePower , impSum , mEvoBonusBomb);
		
		return HorseLevelGlyphTable[level];
	}
	/**
		勝利回数によるポイントボーナスの取得
	*/
	public static int getVSWinBonusEP( int winCount, int[] VSWinBonusEPTable )
	{
		// Wins past the end of the table reuse its last entry: with 5 entries, 9 wins read index
		// 4. A negative count or an empty table throws.
		winCount = VSWinBonusEPTable.Length <= winCount ? VSWinBonusEPTable.Length - 1 : winCount;
		return VSWinBonusEPTable[ winCount ];
	}
	/**
	同血進化条件チェック。
	*/
	public static bool isSimilarImp(_NetTask.HorseData horse0,_NetTask.HorseData horse1){
		// True only when all six imp fields are equal between the two horses.
		if( horse0.mStartImp != horse1.mStartImp )return false;
		if( horse0.mCornerImp != horse1.mCornerImp )return false;
		if( horse0.mBoxImp != horse1.mBoxImp )return false;
		if( horse0.mCompeImp != horse1.mCompeImp )return false;
		if( horse0.mTenacImp != horse1.mTenacImp )return false;
		if( horse0.mAgilityImp != horse1.mAgilityImp )return false;
		return true;
	}
	
	/**
	*ローカルレース難易度变換
	*/
	public static int toLocalRaceDifficulty(_NetTask.RACE_DIFFICULTY_TYPE difficulty){
		// EASY and NORMAL keep their own numeric values, and every other difficulty becomes 2.
		// toGlobalRaceDifficulty maps any unrecognised integer back to HARD.
		switch(difficulty){
			case _NetTask.RACE_DIFFICULTY_TYPE.RACE_DIFFICULTY_NORMAL : return (int)_NetTask.RACE_DIFFICULTY_TYPE.RACE_DIFFICULTY_NORMAL;
			case _NetTask.RACE_DIFFICULTY_TYPE.RACE_DIFFICULTY_EASY   : return (int)_NetTask.RACE_DIFFICULTY_TYPE.RACE_DIFFICULTY_EASY;
			default: return 2;
		}
	}
	
	public static _NetTask.RACE_DIFFICULTY_TYPE toGlobalRaceDifficulty(int difficulty){
		switch(difficulty){
			case (int)_NetTask.RACE_DIFFICULTY_TYPE.RACE_DIFFICULTY_EASY   : return  _NetTask.RACE_DIFFICULTY_TYPE.RACE_DIFFICULTY_EASY;
			case (int)_NetTask.RACE_DIFFICULTY_TYPE.RACE_DIFFICULTY_NORMAL : return _NetTask.RACE_DIFFICULTY_TYPE.RACE_DIFFICULTY_NORMAL;
			default: return _NetTask.RACE_DIFFICULTY_TYPE.RACE_DIFFICULTY_HARD;
		}
	}	
	
	public static int getOwnerClass(uint ownerClass, _NetTask.OWNER_GRADE ownerGrade)
	{
		// A class of 0..6 is used as is. A larger class is replaced by grade + 6, with a grade of
		// 0 or below treated as 1: class 30 with grade 3 gives 9, and with grade 0 gives 7. The
		// result is capped at MaxOwnerRank, so grade 25 gives 26.
		int cls;
		// ランク問題対処
		if (ownerClass <= (uint)OwnerClassLimit) {
			// 正常ならそのままランク値として使用
			cls = (int)ownerClass;
		} else {
			// 異常なら、オーナーグレードから復元
			_NetTask.OWNER_GRADE grade = ownerGrade <= 0 ? (_NetTask.OWNER_GRADE)1 : ownerGrade;
			cls = (int)grade + OwnerClassLimit;
		}
		return (cls < DOCMParam.MaxOwnerRank) ? cls : DOCMParam.MaxOwnerRank;
		
	}

	/**
	*プレイデータからのオーナークラス取得
	*/
	public static int getOwnerClass(_NetTask.PlayData playData){
		// Only the first element of mOwnerClass is used.
		return getOwnerClass(playData.mOwnerClass[0], playData.mOwnerGrade.mOwnerGrade);
	}
	
	/**
	*レースゲストからのオーナークラス取得
	*/
	public static int getOwnerClass(_NetTask.RaceUserData playData){
		return getOwnerClass(playData.mOwnerClass, playData.mOwnerGrade);
	}
	
	/**
	*クラブメンバーからのオーナークラス取得
	*/
	public static int getOwnerClass(_NetTask.ClubMember clubMember){
		return getOwnerClass( clubMember.mOwnerClass, clubMember.mOwnerGrade );
	}
	
	public static int getOwnerClass(_NetTask.OWNER_GRADE ownerGrade)
	{
		// Skips the class check and always adds OwnerClassLimit: grade 2 gives 8, and the result
		// is capped at 26.
		int ownerClass = (int)ownerGrade + OwnerClassLimit;
		return (ownerClass < DOCMParam.MaxOwnerRank) ? ownerClass : DOCMParam.MaxOwnerRank;
	}
	
	/**
		オーナーグレードにより、最低値／最高値判定
	*/
	public static bool isMinOwnerGrade( _NetTask.OWNER_GRADE ownerGrade ){
		// Grades of 1 and below count as minimum; isMaxOwnerGrade treats 20 and above as maximum.
		return 1 >= (int)ownerGrade;
	}
	
	public static bool isMaxOwnerGrade( _NetTask.OWNER_GRADE ownerGrade ){
		return 20 <= (int)ownerGrade;
	}
	/**
	1OVER以上武勇伝解禁
	*/
	public static bool isUnlockOwnerPromote( _NetTask.OWNER_GRADE ownerGrade ){
		// Any grade above 0 unlocks.
		return 0 < (int)ownerGrade;
	}
	/**
	クラブに所属している
	*/
	public static bool isClubMember( _NetTask.CLUB_ROLL roll ){
		// Only the LEADER and MEMBER roles count as membership.
		return  roll == _NetTask.CLUB_ROLL.CLUB_ROLL_LEADER || roll == _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER;
	}
	
	// 特殊カード
	public static Dictionary<uint,_NetTask.SpecialCardData> specialCardInfo = new Dictionary<uint,_NetTask.SpecialCardData>();
	// 馬配布カード
	public static Dictionary<uint,_NetTask.ArousalCardData> arousalCardInfo = new Dictionary<uint,_NetTask.ArousalCardData>();
	/// <summary>
	/// mSetting and mTarget start null. GetSpecaialgiftSetting reads their Length, so both must be
	/// assigned before it is called.
	/// </summary>
	public static _NetTask.SpecialGiftSetting[] mSetting = null;
	public static _NetTask.SpecialGiftTarget[] mTarget = null;
	/// <summary>
	/// Reciprocal of 127, so an ability can be scaled to 0..1 by multiplying.
	/// </summary>
	public static readonly float InvMaxAbility = 1.0f / MaxAbility;

	/**
	*特効カードに登録されている馬からチェックを行う
	*/
	public static bool checkSpecialHorse(uint horseId)
	{
		bool ret = false;
		ret = specialCardInfo.ContainsKey(horseId);
		return ret;
	}
	/**
	* @brief 馬配布カードに登録されている馬からチェックを行う
	* @param horseID: 馬のID
	* @return 存在している場合ture それ以外は　false が帰ります。
	*/
	public static bool checkarousalCardHorse(uint horseId)
	{
		bool ret = false;
		// A plain key lookup; an id not in arousalCardInfo returns false.
		ret = arousalCardInfo.ContainsKey(horseId);
		return ret;
	}
	/**
	*チケット事態の最大の値を返す。
	*/
	public static int GetSpecaialgiftSetting(int mConsumeATNum=0,int mCategory =0,ulong datatime = 0L){

		uint mSpeacial_Gift_Id = 0;
		uint mPriorty = 0;
		
		// A datatime of 0 means now, in the form DOCMTimeUtil.FromDateTime produces, so explicit
		// values must use that same form.
		if(datatime == 0){
			datatime = DOCMTimeUtil.FromDateTime(DOCMTimeUtil.getLocalNow());
		}
		
		// A setting qualifies when datatime lies strictly between its mDateFrom and mDateTwrd and
		// at least one mTarget entry matches. Targets are checked against the arguments alone, not
		// against setting j.
		for(int j=0;j<mSetting.Length;j++){
			if(mSetting[j].mDateFrom < datatime &&
			   mSetting[j].mDateTwrd > datatime )
			{
				for(int M =0 ;M < mTarget.Length;M++)
				{
					
					// Passing -1 for both category and count matches every target. Otherwise a
					// target matches when its count is -1 or at most mConsumeATNum, and its
					// category is -1 or equal to mCategory.
					if(
					   (mCategory == -1 && mConsumeATNum == -1) ||//チケットの記録読み込み時
					   (
					   (mTarget[M].mConsumeATNum == -1 ||	mTarget[M].mConsumeATNum <= mConsumeATNum) && 
							   (mTarget[M].mCategory == -1 || mTarget[M].mCategory == mCategory)//特集処理を含めた時の確認処理
							   )
					   ){
						// The first qualifying setting is always taken; later ones replace it only
						// with a higher priority, or while the held priority is 0. Priorities 2,
						// 5, 3 return the priority-5 setting's id. If nothing qualifies, the
						// result is 0.
						if(mPriorty == 0 || mPriorty < mSetting[j].mPriorty) {
							mPriorty = mSetting[j].mPriorty;
							mSpeacial_Gift_Id = mSetting[j].mSpecialGiftID;
						}
					}
				}
			}
		}
		
		
		// Category 16 forces the result to 0, whatever the search found.
		if(mCategory == 16){//セレプラ時はtrue
			mSpeacial_Gift_Id = 0;
		}
		
		// Convert.ToInt32 throws OverflowException for an id above int.MaxValue.
		return System.Convert.ToInt32(mSpeacial_Gift_Id);
	}
	
	// イベントデータ
	public static Dictionary<uint,_NetTask.EventBonusConfig> EventBonusConfiginfo = new Dictionary<uint,_NetTask.EventBonusConfig>();
	public static Dictionary<uint,_NetTask.EventBonusConfig> EventBonusConfiginfo_Event = new Dictionary<uint,_NetTask.EventBonusConfig>();

	/**
	*飛空艇イベントデータからEPBonusIDを元に条件をチェック
	*/
	public static bool checkEventBonusConfig(uint mEPBonusID_)
	{
		// Looks the config up by EPBonusID. On a hit, its ID, date range, time windows and rules
		// are copied into the static fields; on a miss those fields keep their old values. The
		// parameter hides the static mEPBonusID_, which is why that write is class-qualified.
		bool ret = false;
		ret = EventBonusConfiginfo.ContainsKey(mEPBonusID_);
		
		if(ret)
		{
			DOCMParam.mEPBonusID_ = EventBonusConfiginfo[mEPBonusID_].mEPBonusID;
			mDateFrom_ = EventBonusConfiginfo[mEPBonusID_].mDateFrom;
			mDateTwrd_ = EventBonusConfiginfo[mEPBonusID_].mDateTwrd;
			mTime_ = EventBonusConfiginfo[mEPBonusID_].mTime;
			mRule_ = EventBonusConfiginfo[mEPBonusID_].mRule;
		}
		return ret;
	}
	
	/**
	*飛空艇イベントデータからmEventIDを元に条件をチェック
	*/
	public static bool checkEventBonusConfig_mEventID(uint mEventID)
	{
		// Linear scan over every config value; returns true as soon as one has the event ID.
		foreach (var pair in EventBonusConfiginfo)
		{
			if(pair.Value.mEventID == mEventID)
			{
				return true;
			}
		}
		
		return false;
	}
	/**
	*飛空艇イベントデータからmEventID,mRaceIDを元に条件をチェック
	*/
	public static bool checkEventBonusConfig_RaceID(uint mEventID, ushort mRaceID,ref List<uint> mRegVal, ref List<uint> mRegid ,ref ushort mCategory,ref List<_NetTask.ObjectData> mReward,ref List<uint> mPointRatio)
	{
		// All ref outputs are replaced with new empty lists and mCategory is reset to 0, so the
		// caller's earlier lists are left as they were and no old entries appear in the results.
		mRegid = new List<uint>();
		mRegVal = new List<uint>();
		mReward = new List<_NetTask.ObjectData>();
		mCategory = 0;
		mPointRatio = new List<uint>();
		Dictionary<uint,uint> pointData = new Dictionary<uint,uint>();

		bool point=true;
		
		foreach (var pair in EventBonusConfiginfo)
		{
			//mEventIDが合致した
			if(pair.Value.mEventID == mEventID)
			{
				
				// Only configs for mEventID are examined, and within each only rules whose
				// mCategory equals mRaceID.
				for(int i=0;i<pair.Value.mRule.Length;i++)
				{
					//mRaceIDが合致した
					if(mRaceID == pair.Value.mRule[i].mCategory)
					{
						bool is_pointexists = true;
						
						//ポイント獲得可能数を配列に生成
						pointData[pair.Value.mRule[i].mRegVal] = pair.Value.mRule[i].mPointRatio; 
						uint erroridx = 0;
						foreach(uint ratio in mPointRatio){
							if(ratio < pointData[pair.Value.mRule[i].mRegVal])
							{
								is_pointexists = true;
								erroridx = pointData[pair.Value.mRule[i].mRegVal];
							}else{
								pointData[pair.Value.mRule[i].mRegVal] = ratio;
							}
							is_pointexists =false;
						}
						//変数の格納
						if ( checkEventBonusConfig_mTime( pair.Value.mEPBonusID, mEventID ,mRaceID)
						    && (pair.Value.mDateFrom < Convert.ToUInt64(DOCMTimeUtil.FromDateTime(DOCMTimeUtil.getLocalNow()))
						        && Convert.ToUInt64(DOCMTimeUtil.FromDateTime(DOCMTimeUtil.getLocalNow())) < pair.Value.mDateTwrd)
						    ) 
						{
							// A rule is kept only when the time-of-day check passes for its config
							// and the current time lies strictly between the config's mDateFrom
							// and mDateTwrd. mCategory ends as the last kept rule's category,
							// which equals mRaceID.
							mRegid.Add(pair.Value.mRule[i].mRegID);
							mRegVal.Add(pair.Value.mRule[i].mRegVal);
							mReward.Add(pair.Value.mRule[i].mReward);
							mCategory =pair.Value.mRule[i].mCategory;
							if(is_pointexists && erroridx != 0){
								mPointRatio.Add(erroridx);
							}else{
							// Each kept rule appends exactly one item to each list, so mRegid,
							// mRegVal, mReward and mPointRatio always have the same length.
							mPointRatio.Add(pointData[pair.Value.mRule[i].mRegVal]); //点数取得率のデフォルト値を確保
							}

						}
					}
				}
				
			}
		}
		// Returns false unless some kept rule has mRegID 3 or 26, even when other rules were kept
		// and written to the outputs.
		bool isFound =false;
		//記録情報がない場合は落とされる
		foreach(uint regID in mRegid)
		{
			if(regID == 3 || regID == 26){
				isFound = true;
				break;
			}
		}
		if(!isFound){
			return false;
		}
		
		return point;
	}
	
	/**
	 *飛空艇イベントデータから時間帯の条件をチェック
	 */
	public static bool checkEventBonusConfig_mTime(uint mEPBonusID,uint mEventID,ushort mRaceID )
	{
		// Starts true, so the check passes when no config matches both IDs or a matching config
		// has no windows.
		bool ret = true;
		
		foreach (var pair in EventBonusConfiginfo)
		{
			if(pair.Value.mEPBonusID == mEPBonusID)
			{
				if(pair.Value.mEventID == mEventID){
					//mTimeは時間帯を指すので配列で判定取る
					for(int i=0;i<pair.Value.mTime.Length;i++)
					{
						ulong mTimeSec = 0;
						// The current local time as seconds since midnight, from hour and minute
						// only: 14:30 gives 50400 + 1800 = 52200.
						mTimeSec = Convert.ToUInt64(DOCMTimeUtil.getLocalNow().Hour)*60*60;//時間帯
						ulong mTimeMin = Convert.ToUInt64(DOCMTimeUtil.getLocalNow().Minute)*60;//分
						
						//時間帯取得
						mTimeSec += mTimeMin;
						// Inside a window, with both bounds exclusive, sets true and leaves the
						// window loop. A window with either bound 0 is skipped, and any other miss
						// sets false. ret carries across windows and configs: windows (0, 3600)
						// and (36000, 43200) at 14:30 give false.
						if(pair.Value.mTime[i].mTimeFrom < mTimeSec && mTimeSec < pair.Value.mTime[i].mTimeTwrd){
							ret = true;
							break;
						}else if( pair.Value.mTime[i].mTimeFrom == 0 || pair.Value.mTime[i].mTimeTwrd == 0){//例外設定: 0の時
							continue;
						} else {
							ret = false;
						}
					}
					
					
				}
				
			}
		}
		return ret;
	}
	
	
	/**
	*@brief 飛空挺のイベントアイテムで、期間内かどうかを確かめる処理
	*/
	public static bool checkDocEventItem(ushort item,ulong playstart = 0,ulong playend = 0)
	{
		// Both bounds are exclusive and compared with DOCMTimeUtil.UTCToSecNow(). With the default
		// playend of 0 the test fails, so callers must pass both bounds.
		if(playstart < DOCMTimeUtil.UTCToSecNow() && playend > DOCMTimeUtil.UTCToSecNow())
		{
			return (item == DOCEVENTITEM01 || item == DOCEVENTITEM02);
		}
		return false;
	}

	public static string getEvent_name_occurring()
	{
		// Exposes the private label constant.
		return Event_name_occurring;
	}

	/// <summary>
	/// A pair whose ratio growth_val / running_val scales the rating in GetPowerOfRace.
	/// </summary>
	public struct CpuPowerData
	{
		public int growth_val;
		public int running_val;

		public CpuPowerData(int g_val, int run_val)
		{
			growth_val = g_val;
			running_val = run_val;
		}
	}

    /// <summary>
    /// One race's program record as read by RaceProgramTbl.ReadBin. The string fields start empty
    /// so that a default record holds no null names.
    /// </summary>
    public class RaceProgram
	{
		public uint 		mRaceID;
		public string 		mRaceNameLong = string.Empty;
		public string 		mRaceNameShort = string.Empty;
		public DOCMParam.GRADE	mRaceGrade;
		public bool 		mJpnFlag;
		public uint 		mRaceRating;
		public bool 		mSexLimit;
		public uint 		mTrackID;
		public uint 		mCourseID;
		public string 		mCourseName = string.Empty;
		public DOCMParam.GROUND_TYPE	mGroundType;
		public uint 		mDistance;
		public uint 		mInOutType;
		public uint 		mRoundType;
		/// <summary>
		/// A value type, so ReadBin assigns each mRaceLevel entry in place through its array index.
		/// </summary>
		public struct RaceLevel
		{
			public uint 		mRaceLevel;
			public uint 		mCpuRating;
			public uint 		mGhostLevel;
		}
		/// <summary>
		/// Always three entries, matching the three triples ReadBin reads for each record.
		/// </summary>
		public RaceLevel[] 	mRaceLevel = new RaceLevel[3];
	};

	public class RaceProgramTbl
	{
		/// <summary>
		/// Reads records in a fixed order until the stream ends: a UInt32 ID, two length-prefixed
		/// strings, the grade as a UInt32, and so on, then three level triples. Each record is
		/// stored under its ID, so a repeated ID overwrites the earlier one. Existing map entries
		/// are kept, and a truncated last record throws EndOfStreamException.
		/// </summary>
		public static void ReadBin(byte[] bin, Dictionary<uint, RaceProgram> map) {
			using (var ms = new MemoryStream(bin)) {
				var br = new BinaryReader(ms);
				while (ms.Position < ms.Length) {
					var rp = new DOCMParam.RaceProgram();
					rp.mRaceID = br.ReadUInt32();
					rp.mRaceNameLong = br.ReadString();
					rp.mRaceNameShort = br.ReadString();
					rp.mRaceGrade = (DOCMParam.GRADE)br.ReadUInt32();
					rp.mJpnFlag = br.ReadBoolean();
					rp.mRaceRating = br.ReadUInt32();
					rp.mSexLimit = br.ReadBoolean();
					rp.mTrackID = br.ReadUInt32();
					rp.mCourseID = br.ReadUInt32();
					rp.mCourseName = br.ReadString();
					rp.mGroundType = (DOCMParam.GROUND_TYPE)br.ReadUInt32();
					rp.mDistance = br.ReadUInt32();
					rp.mInOutType = br.ReadUInt32();
					rp.mRoundType = br.ReadUInt32();
					for (int i = 0; i < 3; ++i) {
						rp.mRaceLevel[i].mRaceLevel = br.ReadUInt32();
						rp.mRaceLevel[i].mCpuRating = br.ReadUInt32();
						rp.mRaceLevel[i].mGhostLevel = br.ReadUInt32();
					}
					map[rp.mRaceID] = rp;
				}
			}
		}
	}
	/// <summary>
	/// The per-instance map that RaceProgramInit fills and TryGetRaceProgram reads.
	/// </summary>
	private Dictionary<uint, RaceProgram> mProgramMap = new Dictionary<uint, RaceProgram>();

	/// <summary>
	/// Returns false with a null record for an unknown ID, which includes every ID before
	/// RaceProgramInit or after RaceProgramTerm.
	/// </summary>
	public bool TryGetRaceProgram(uint raceID, out RaceProgram raceProgram) {
		return mProgramMap.TryGetValue(raceID, out raceProgram);
	}

	/// <summary>
	/// Adds to whatever the map already holds, so call RaceProgramTerm first to reload from
	/// scratch.
	/// </summary>
	public void RaceProgramInit(byte[] bin) {
		RaceProgramTbl.ReadBin(bin, mProgramMap);
	}

	public void RaceProgramTerm() {
		mProgramMap.Clear();
	}
	public enum PARAM_TYPE : byte
	{
		PARAM_TYPE_LIMIT = 127,	// パラメータ保持領域の最大数(7ビットで表現可能な最大数)

		PARAM_TYPE_INVALID = 0x80,	///< Type数最大値
	};

	public enum RELIANCE_PARAM_TYPE : byte
	{
		RELIANCE_PARAM_TYPE_INVALID = 0x21,	///< Type数最大値
	};

	public enum GRCOND : byte
	{
		GRCOND_FIRM,		// (一般：固め)
		GRCOND_GOOD,		// (一般：良)
		GRCOND_YIELDING,	// (一般：やや重)
		GRCOND_HEAVY,		// (一般：重)
		GRCOND_MAX
	};

	public enum LOAD_EARNINGS : byte
	{
		LOAD_EARNINGS_LV0,
		LOAD_EARNINGS_LV1,	// (一般：900万　2000m以下)
		LOAD_EARNINGS_LV2,	// (一般：1200万　2201m～2500m)
		LOAD_EARNINGS_LV3,	// (一般：3000万　2501m以上)
		LOAD_EARNINGS_LV4	, // (一般：一般：5100万　2601m以上)
		LOAD_EARNINGS_LV5,	// (一般：16000万　3401m以上)
		LOAD_EARNINGS_MAX
	};

	public enum INOUT_TYPE : byte
	{
		INOUT_TYPE_STRAIGHT,	// 直線
		INOUT_TYPE_OUT,			// 外回り
		INOUT_TYPE_OTHERS,		// その他
		INOUT_TYPE_OTHERS2,		// その他 ちゃんぴおんこーすの、中距離、短距離を追加
		INOUT_TYPE_OTHERS3,		// その他 ちゃんぴおんこーすの、中距離、長距離を追加
		INOUT_TYPE_INVALID
	};

	public enum ROUND_TYPE : byte
	{
		ROUND_TYPE_LEFT,
		ROUND_TYPE_RIGHT,
		ROUND_TYPE_INVALID
	};

	public enum GROUND_TYPE : byte
	{
		GROUND_TYPE_TURF  = 0,
		GROUND_TYPE_DIRT	 ,
		GROUND_TYPE_WOOD   ,
		GROUND_TYPE_SLOPE  ,
		GROUND_TYPE_MAX		 
	};

	/// <summary>
	/// The MISSING_NUMBER members take their own numbers (23, 24 and 27 to 30), so
	/// COURSE_MIHO_COURSE is 25 and COURSE_SNOW is 31.
	/// </summary>
	public enum COURSE : byte
	{
		COURSE_NONE	 ,
		COURSE_SAPPORO	 ,
		COURSE_HAKODATE	 ,
		COURSE_FUKUSHIMA	 ,
		COURSE_NIGATA		 ,
		COURSE_TOKYO		 ,
		COURSE_NAKAYAMA	 ,
		COURSE_CHUKYO		 ,
		COURSE_KYOTO		 ,
		COURSE_HANSHIN	 ,
		COURSE_KOKURA		 ,
		COURSE_DORBETOR		 ,
		COURSE_DORBETOR2		 ,
		COURSE_OHI		 ,
		COURSE_DUBAI		 ,
		COURSE_LONGCHAMP	 ,
		COURSE_ASCOT		 ,
		COURSE_KENTUCKY	 ,
		COURSE_SHA_TIN	 ,
		
		COURSE_KAWASAKI	 ,
		COURSE_MORIOKA	 ,
		
		COURSE_DORBETOR3		 ,
		COURSE_DORBETOR4		 ,
		
		COURSE_MISSING_NUMBER23     ,
		COURSE_MISSING_NUMBER24     ,
		
		// みほコース
		COURSE_MIHO_COURSE          ,
		COURSE_MIHO_SLOPE           ,

		COURSE_MISSING_NUMBER27     ,
		COURSE_MISSING_NUMBER28     ,
		COURSE_MISSING_NUMBER29     ,
		COURSE_MISSING_NUMBER30     ,

		COURSE_SNOW					,	// 雪コース
		COURSE_SNOW2				,
		COURSE_LONGCHAMP2			,
		COURSE_OIKAWA				,
		COURSE_TENNO				,
		COURSE_QUEST				,
		COURSE_NISEKO				,
		
		COURSE_MAX
	};

	// 名前で扱う特定レースのプログラムID。有馬記念の番号は配信データになく分からないので、
	// どのプログラムにも当たらない 0 にしてある（0 は空きの番号）。
	public enum FIX_PROGRAM_ID : uint
	{
		ARIMA_KINEN = 0,
	};

	public	enum DISTANCE_TYPE : byte
	{
		DISTANCE_TYPE_SHORT,
		DISTANCE_TYPE_MIDDLE,
		DISTANCE_TYPE_LONG,
		DISTANCE_TYPE_MAX
	};

	/// <summary>
	/// Ordinals 0 to 6 index appro_power, appro_power_easy and CpuPowerNormalTbl.
	/// NORMAL_RACE_GRADE_NUM is set to 8, the same value as RACE_GRADE_WORLDRACE, and
	/// RACE_GRADE_MAX is 9.
	/// </summary>
	public enum GRADE : byte
	{
		RACE_GRADE_G1			   = 0,
		RACE_GRADE_G2,
		RACE_GRADE_G3,
		RACE_GRADE_OPEN_SP,
		RACE_GRADE_OPEN,
		RACE_GRADE_MAIDEN,
		RACE_GRADE_ALLOWANCE,
		RACE_GRADE_TUTORIAL,
		RACE_GRADE_WORLDRACE,
		RACE_GRADE_MAX,
		NORMAL_RACE_GRADE_NUM	   = 8
	};

	public	enum TENSION : byte
	{
		TENSION_NORMAL,		//!< 走破能力値の減速度は通常の増減値
		TENSION_HIGH1,		//!< 走破能力値の減速度が+1箇所 （テンションボーナス+）
		TENSION_HIGH2,		//!< 走破能力値の減速度が+2箇所 （テンションボーナス++）
		TENSION_NUM
	}

	public	enum SECRET_FOOD_PARAM_TYPE : byte
	{
		SECRET_FOOD_PARAM_LIMIT = 0x1f,	// 秘伝能力値変化型がとれる領域の最大数(5ビットで表現可能な最大数)
	};

	public enum CORUSE_REGIONAL : byte
	{
		CR_NONE,
		CR_KANTO,		// 東日本コース
		CR_CYUKYO,		// 中京コース
		CR_KANSAI,		// 西日本コース
	};

	/// <summary>
	/// LOADTYPE_MAX is 3, and the two members after it continue at 4 and 5, so MAX is not an upper
	/// bound of the members.
	/// </summary>
	public enum LOADTYPE : byte
	{
		LOADTYPE_NORMAL,
		LOADTYPE_HANDICAP_0,
		LOADTYPE_HANDICAP_1,
		LOADTYPE_MAX,
		LOADTYPE_ALLOWANCE,		// (馬齢別通常ハンデ)
		LOADTYPE_AGE,			// (○歳戦ハンデ)
	}
	
	/// <summary>
	/// Values are explicit, and SEXLIMIT_MAX sits at 2 between FEMALE and MALE.
	/// </summary>
	public enum SEXLIMIT : byte
	{
		SEXLIMIT_NONE = 0,
		SEXLIMIT_FEMALE = 1,	// SPFOOD.hとは違うので注意！
		SEXLIMIT_MAX = 2,	// SPFOOD.hとは違うので注意！
		SEXLIMIT_MALE = 3,
		SEXLIMIT_MALEGELTING = 4,
		SEXLIMIT_MALEFEMALE = 5,
		SEXLIMIT_INVALID
	};

	public	enum ORDER_KIND_DEF : byte
	{
		ORDER_KIND_1ST_CORNER,	// 第1コーナー番手取得
		ORDER_KIND_2ND_CORNER,	// 第2コーナー番手取得
		ORDER_KIND_3RD_CORNER,	// 第3コーナー番手取得
		ORDER_KIND_4TH_CORNER,	// 第4コーナー番手取得
		ORDER_KIND_INVALID
	}

	public	enum DIFF_KIND_DEF : byte
	{
		DIFF_KIND_DH,
		DIFF_KIND_NOSE,
		DIFF_KIND_SHD,
		DIFF_KIND_HEAD,
		DIFF_KIND_SNK,
		DIFF_KIND_NECK,
		DIFF_KIND_0_12,
		DIFF_KIND_0_34,
		DIFF_KIND_1,
		DIFF_KIND_1_14,
		DIFF_KIND_1_12,
		DIFF_KIND_1_34,
		DIFF_KIND_2,
		DIFF_KIND_2_12,
		DIFF_KIND_3,
		DIFF_KIND_3_12,
		DIFF_KIND_4,
		DIFF_KIND_5,
		DIFF_KIND_6,
		DIFF_KIND_7,
		DIFF_KIND_8,
		DIFF_KIND_9,
		DIFF_KIND_DIST,
		DIFF_KIND_INVALID
	}

	public	enum USER_TYPE : byte
	{
		USER_TYPE_NOTHORSE_COURSE,		// 造馬なし・コース予想
		USER_TYPE_NOTHORSE_CAMERA,		// 造馬なし・カメラワーク調整
		USER_TYPE_RACE_CPU,				// レース・ライバル（CPU）
		USER_TYPE_RACE_CPUOPRHISTORY1,	// レース・ライバル（CPU）・一つ前の馬と同じ
		USER_TYPE_RACE_CPUOPRHISTORY2,	// レース・ライバル（CPU）・二つ前の馬と同じ
		USER_TYPE_RACE_CPU_DELIVER_NORMAL,	// レース・ライバル（ゲスト調教データ・通常手札データ）
		USER_TYPE_RACE_USER,			// レース・ユーザ
		USER_TYPE_RACE_USERNOOWNERCARD,	// レース・ユーザ・オーナーカード未使用
		USER_TYPE_RACE_USERNOTCONNECTED,	// レース・接続されていなかったプレイヤー
		USER_TYPE_RACE_USERSIMULATED,	// レース・ポイントランキング用・シミュレーションだけ行われるプレイヤー
		USER_TYPE_WORLDRACE_CPU,		// ワールドレース・CPU
		USER_TYPE_WORLDRACE_USER,		// ワールドレース・ユーザ
		USER_TYPE_WORLDRACE_USERNOTACTICS,	// ワールドレース・作戦なしユーザ
		USER_TYPE_TRAINING_CPU,				// 調教・CPU
		USER_TYPE_TRAINING_USER,			// 調教・ユーザ
		USER_TYPE_ADVERTISE_CPU,			// 広告・CPU
		USER_TYPE_ADVERTISE_USER,			// 広告・ユーザ
		USER_TYPE_RACE_CPU_DELIVER_EARNINGS,	// レース・ライバル（CPU）・賞金のポイントへの変換機能削除に伴い作成
		USER_TYPE_RACE_CPU_DELIVER_GHOST,	// レース・ライバル・ゴースト
		USER_TYPE_RACE_CPU_SCORESIMULATOR,	// スコアシミュレーター。オンラインでエディット前後のパワー取得用。
		USER_TYPE_INVALID
	}

	public enum RUN_MODE : byte
	{
		RUN_RACE,		// レース
		RUN_TRAINING,	// 追い切り
		RUN_RACE_INVALID
	};

	public enum WEATHER : byte
	{
		WEATHER_FINE,		// 晴れ
		WEATHER_CLOUDY,		// 曇り
		WEATHER_LIGHTRAINY,	// 小雨
		WEATHER_RAINY,		// 雨
		WEATHER_SNOWY,		// 雪
		WEATHER_MAX,
	}

	public enum TRAINING_RESULT : byte
	{
		TRAINING_RESULT_PERFECT,	//!< エクセレント
		TRAINING_RESULT_GOOD,		//!< グレート
		TRAINING_RESULT_SOSO,		//!< ソーソー

	};

	public enum UNDER_PARAM_LEVEL : byte
	{
		PARAM_LEVEL1,	// 固定値レベル１
		PARAM_LEVEL2,	// 固定値レベル２
		PARAM_LEVEL3,	// 固定値レベル３
		UNDER_PARAM_LEVEL_INVALID
	}

	public	enum ACCENT_NUM_DEF : int
	{
		ACCNT_NUM = 2,
	}

	public enum EXPMARK_TYPE : byte
	{
		EXPMARK_TYPE_NOMARK,
		EXPMARK_TYPE_CROSS,
		EXPMARK_TYPE_WHITETRIANGLE,
		EXPMARK_TYPE_BLACKTRIANGLE,
		EXPMARK_TYPE_SINGLECIRCLE,
		EXPMARK_TYPE_DOUBLECIRCLE,
		EXPMARK_TYPE_BLACKCIRCLE,
		EXPMARK_TYPE_INVALID
	}

	/// <summary>
	/// Each member is the previous one plus one, so the values run 0 to 7, the same range
	/// GetHorseRarity returns.
	/// </summary>
	public enum HORSEBIN_RARITY : byte
	{
		HORSEBIN_RARITY_COMMON        = 0,
		HORSEBIN_RARITY_UNCOMMON      = HORSEBIN_RARITY_COMMON + 1,
		HORSEBIN_RARITY_RARE          = HORSEBIN_RARITY_UNCOMMON + 1,
		HORSEBIN_RARITY_SR          = HORSEBIN_RARITY_RARE + 1,
		HORSEBIN_RARITY_LE        = HORSEBIN_RARITY_SR + 1,
		HORSEBIN_RARITY_LE_PLUS        = HORSEBIN_RARITY_LE + 1,
		HORSEBIN_RARITY_SLE           = HORSEBIN_RARITY_LE_PLUS + 1,
		HORSEBIN_RARITY_SLE_PLUS           = HORSEBIN_RARITY_SLE + 1
	}

	/// <summary>
	/// This order matches getHorseAbility's index and GetHorseGrowPatternMark's id.
	/// </summary>
	public enum PARA_CD : byte
	{
		PA_START	   = 0	,	// スタート
		PA_CORNER			,	// コーナー
		PA_BOX				,	// バ群
		PA_COMPETITION		,	// 競争
		PA_TENACITY			,	// 根性
		PA_AGILITY			,	// 敏捷
	};

	public enum LEG_TYPE : byte
	{
		LEG_TYPE_FRONT_RUNNER,		// 前半型
		LEG_TYPE_START_DASH,		// スタートダッシュ型
		LEG_TYPE_LAST_SPURT,		// 根性型
		LEG_TYPE_STRETCH_RUNNER,	// 後半型
		LEG_TYPE_ALMIGHTY,			// オールマイティ型
		LEG_TYPE_INVALID
	}

	public	enum COND_APTITUDE_KIND : byte
	{
		COND_APTITUDE_KIND_TURF_FIRM,
		COND_APTITUDE_KIND_TURF_GOOD,
		COND_APTITUDE_KIND_TURF_YIELDING,
		COND_APTITUDE_KIND_TURF_HEAVY,
		COND_APTITUDE_KIND_DIRT_FIRM,
		COND_APTITUDE_KIND_DIRT_GOOD,
		COND_APTITUDE_KIND_DIRT_YIELDING,
		COND_APTITUDE_KIND_DIRT_HEAVY,
		COND_APTITUDE_KIND_INVALID
	}

	public	enum RACE_AREA_KIND : byte
	{
		AREA_START = 0,	// スタート直後
		AREA_1,			// 1 コーナー
		AREA_2,			// 2 コーナー
		AREA_3,			// 3 コーナー
		AREA_4,			// 4 コーナー
		AREA_5,			// ゴール前
		AREA_LAST,		// 最終区間開始
		AREA_INVALID
	}

	public	enum SEX_TYPE : byte
	{
		SEX_TYPE_MALE = 1,	// (雄)
		SEX_TYPE_FEMALE,	// (牝)
		SEX_TYPE_GELD,		// (騙)
		SEX_TYPE_INVALID
	}

	public	enum DIST_APTITUDE_KIND_PARAM_TYPE	: byte
	{
		DIST_APTITUDE_KIND_PARAM_TYPE_INVALID = 0x10,	///<距離適正パラメータ数最大値
	}

	public	enum APTITUDE_CONDITION : byte
	{
		APTI_COND_FIRM,
		APTI_COND_GOOD,
		APTI_COND_YIELDING,
		APTI_COND_HEAVY,
		APTI_COND_MAX
	};

	public enum COND_APTITUDE_KIND_PARAM_TYPE : byte
	{
		COND_APTITUDE_KIND_PARAM_TYPE_INVALID = 0x64,	///< Type数最大値
	};

	public	enum CHARACTER_TYPE : byte
	{
		CHARACTER_MILD,
		CHARACTER_WILD,
		CHARACTER_COWARD,
		CHARACTER_SLOVENLY,
		CHARACTER_STATELY,
		CHARACTER_TYPE_INVALID
	} ;

	public	enum RUNNINGFORM_TYPE : byte
	{
		RUNNINGFORM_LOW,	//! 脚の上がり具合は低い
		RUNNINGFORM_MIDDLE,	//! 脚の上がり具合は普通
		RUNNINGFORM_HIGH,	//! 脚の上がり具合は高い
		RUNNINGFORM_TYPE_INVALID
	} ;

	public	enum DOMINANT_LEG_TYPE : byte
	{
		DOMINANT_ALMIGHTY = 0,	//! 左右の脚の利き足は無し　同じ
		DOMINANT_RIGHT,			//! 左右の脚の利き足は右が利き足
		DOMINANT_LEFT,			//! 左右の脚の利き足は左が利き足
		DOMINANT_LEG_INVALID
	} ;

	public	enum LEG_DOMINANCE_TYPE : byte
	{
		LEG_DOMINANCE_MAX = 3,
	};

	public	enum RACE_LINE_IN_OUT : byte
	{
		RACE_LINE_NOT_SELECTED = 0,
		RACE_LINE_IN,
		RACE_LINE_CENTER,
		RACE_LINE_OUT,
		RACE_LINE_MAX
	}

	public	enum SP_FOOD_TYPE : byte
	{
		SP_FOOD_MAX = 0x10,
	};

	public enum MIX_LEVEL : byte
	{
		_MIX_LEVEL_0 = 0,	// 配合レベル低
		_MIX_LEVEL_1 = 1,	// 配合レベル中
		_MIX_LEVEL_2 = 2,	// 配合レベル高
		_MIX_LEVEL_3 = 3,	// 配合レベル超高
		_MIX_LEVEL_MAX
	}

	public	enum RACE_DISTANCE : byte
	{
		DISTANCE_200,
		DISTANCE_1000,
		DISTANCE_1100,
		DISTANCE_1150,
		DISTANCE_1200,
		DISTANCE_1300,
		DISTANCE_1400,
		DISTANCE_1500,
		DISTANCE_1600,
		DISTANCE_1700,
		DISTANCE_1800,
		DISTANCE_1900,
		DISTANCE_2000,
		DISTANCE_2100,
		DISTANCE_2200,
		DISTANCE_2300,
		DISTANCE_2400,
		DISTANCE_2500,
		DISTANCE_2600,
		DISTANCE_2700,
		DISTANCE_2800,
		DISTANCE_2900,
		DISTANCE_3000,
		DISTANCE_3100,
		DISTANCE_3200,
		DISTANCE_3300,
		DISTANCE_3400,
		DISTANCE_3500,
		DISTANCE_3600,
		DISTANCE_3700,
		DISTANCE_3800,
		DISTANCE_3900,
		DISTANCE_4000,
		RACE_DISTANCE_INVALID
	}

    /// <summary>
    /// Zero-based: RANK_01 is 0, so rank n has value n - 1, and RANK_MAX is 18.
    /// </summary>
    public enum RANK_DEF : byte
	{
		RANK_01	=  0	,
		RANK_02		 ,
		RANK_03		 ,
		RANK_04		 ,
		RANK_05		 ,
		RANK_06		 ,
		RANK_07		 ,
		RANK_08		 ,
		RANK_09		 ,
		RANK_10		 ,
		RANK_11		 ,
		RANK_12		 ,
		RANK_13		 ,
		RANK_14		 ,
		RANK_15		 ,
		RANK_16		 ,
		RANK_17		 ,
		RANK_18		 ,
		RANK_MAX		
	} ;
	public	enum GOAL_STATE_DEF : byte
	{
		GOAL_STATE_YET,				/// ゴールしていない
		GOAL_STATE_JUST,			/// たった今ゴールした
		GOAL_STATE_ALREADY,			/// ゴールしてからフレーム経過中
		GOAL_STATE_MAX
	};
    public enum RACE_SEQUENCE : byte
	{
		/// <summary>
		/// Zero is the invalid sequence, so a zeroed sequence value reads as invalid.
		/// </summary>
		RACE_SEQ_INVALID		= 0,
		RACE_SEQ_EDITPARAM,
		RACE_SEQ_INTROHORSE,
		RACE_SEQ_STARTER,
		RACE_SEQ_TITLE,			// タイトル表示中
		RACE_SEQ_GATE_IN,
		RACE_SEQ_RACE_00,		// ゲートオープン前
		RACE_SEQ_RACE_01,		// ゲートオープン
		RACE_SEQ_RACE_02,		// ２ハロン通過
		RACE_SEQ_RACE_03,		// ３ハロン通過
		RACE_SEQ_RACE_04,		// ４ハロン通過
		RACE_SEQ_RACE_05,		// ５ハロン通過
		RACE_SEQ_RACE_06,		// ６ハロン通過
		RACE_SEQ_RACE_07,		// ７ハロン通過
		RACE_SEQ_RACE_08,		// ８ハロン通過
		RACE_SEQ_RACE_09,		// ９ハロン通過
		RACE_SEQ_RACE_10,		// １０ハロン通過
		RACE_SEQ_RACE_11,		// １１ハロン通過
		RACE_SEQ_RACE_12,		// １２ハロン通過
		RACE_SEQ_RACE_13,		// １３ハロン通過
		RACE_SEQ_RACE_14,		// １４ハロン通過
		RACE_SEQ_RACE_15,		// １５ハロン通過
		RACE_SEQ_PHOTOFINISH,	//!< ﾌｫﾄﾌｨﾆｯｼｭ中
		RACE_SEQ_WINNING,	//!< @deprecated これ使用禁止！！
		RACE_SEQ_RESULT,
		RACE_SEQ_MAX
	};
   
	public enum CPU_WISE_TYPE : int
	{
		CPU_WISE_TYPE_UNSTABLE,		//!< 不安定
		CPU_WISE_TYPE_STABLE,		//!< 安定
		CPU_WISE_TYPE_STRONG,		//!< 強め
		CPU_WISE_TYPE_MAX
	} ;

	public enum CPU_WISE_LEVEL : byte
	{
		CPU_WISE_LEVEL_LOW,	// 低水準
		CPU_WISE_LEVEL_MID,	// 中水準
		CPU_WISE_LEVEL_NOR,	// 標準水準
		CPU_WISE_LEVEL_HIG,	// 高水準
		CPU_WISE_LEVEL_TOP,	// 最高水準
		CPU_WISE_LEVEL_MAX
	}
    
	public enum C_DATA : byte
	{
		_C_DATA_PLACE_,
		_C_DATA_GROUND_,
		_C_DATA_L_R_S_,
		_C_DATA_IN_OUT_,
		_C_DATA_DISTANCE_,
		_C_DATA_LAST_,
		_C_DATA_INVALID_,
	};

	/// <summary>
	/// Backed by sbyte so that the lower bound of -15 fits.
	/// </summary>
	public enum MUTATION_VAL : sbyte
	{
		MUTATION_VAL_MIN	= -15,	// 重化変異によるパラメータ減少の最低値
		MUTATION_VAL_MAX	= +15,	// 重化変異によるパラメータ増大の最大値
	}
	
	/*
		* @enum TRACKBIAS_LEVEL
		* @brief 偏向率段階
		*/
	
	public enum TRACKBIAS_LEVEL : byte
	{
		TRACKBIAS_LEVEL_0,
		TRACKBIAS_LEVEL_1,
		TRACKBIAS_LEVEL_2,
		TRACKBIAS_LEVEL_3,
		TRACKBIAS_LEVEL_4,
		TRACKBIAS_LEVEL_5,
		TRACKBIAS_LEVEL_6,
		TRACKBIAS_LEVEL_7,
		TRACKBIAS_LEVEL_INVALID,
	}
	
		/**
	 * @enum TRACKBIAS_PTN
	 * @brief 偏向率パターン
	 */
	
	public enum TRACKBIAS_PTN : byte
	{
		TRACKBIAS_PTN_0,
		TRACKBIAS_PTN_1,
		TRACKBIAS_PTN_2,
		TRACKBIAS_PTN_3,
		TRACKBIAS_PTN_4,
		TRACKBIAS_PTN_5,
		TRACKBIAS_PTN_INVALID,
	}
	public enum LEGMARKING_TYPE : byte
	{
		LEGMARKING_0,
		LEGMARKING_1,
		LEGMARKING_2,
		LEGMARKING_3,
		LEGMARKING_TYPE_INVALID
	};
	public enum WHIPFATIGUE_PARAM_TYPE : byte
	{
		WHIPFATIGUE_PARAM_TYPE_INVALID = 0x08,		///< 使用鞭から受ける疲労度が取れる領域の最大
	} ;
	public enum FATIGUE_PARAM_TYPE : byte
	{
		FATIGUE_PARAM_TYPE_INVALID = 0x08,		///< 疲労度が取れる領域の最大
	} ;
	public enum CPU_RATING_TURF_TYPE : byte
	{
		CPU_RATING_TURF_TYPE_INVALID = 0x80,
	};

	public enum CPU_RATING_DIRT_TYPE : byte
	{
		CPU_RATING_DIRT_TYPE_INVALID = 0x80,
	};
	
	/// <summary>
	/// One bit per running stat; IsPotentialBoosted tests these bits against mPotentialBoostFlags.
	/// </summary>
	public enum POTENTIAL_BOOST : byte
	{
		POTENTIAL_BOOST_SPEED		= 1 << 0,
		POTENTIAL_BOOST_STAMINA		= 1 << 1,
		POTENTIAL_BOOST_SHARPNESS	= 1 << 2,
		POTENTIAL_BOOST_GUTS		= 1 << 3,
	}
	public enum HORSE_DATA_TYPE : byte
	{
		DATATYPE_PLAYER_HORSE,
		DATATYPE_PLAYER_BREEDING_CARDDATA,
		DATATYPE_PLAYER_BREEDING_SERVERDATA,
		DATATYPE_CPU_HORSE,
		DATATYPE_CPU_BREEDING,
		DATATYPE_WR_CPU_HORSE,
		DATATYPE_INVALID,
	} ;
	public enum LEG_KIND : byte
	{
		LEG_KIND_FRONTRIGHT,
		LEG_KIND_FRONTLEFT,
		LEG_KIND_REARRIGHT,
		LEG_KIND_REARLEFT,
		LEG_KIND_INVALID,
	} ;
	public	enum SHADOW_TYPE : byte
	{
		SHADOW_TYPE_INVALID = 0x20,
	} ;
	public enum NAME_LENGTH : byte
	{
		NAME_LEN = 20,
		NAME_LEN_JP = 9,
		OWNER_NAME_LEN = 18,
		OWNER_NAME_LEN_JP = 8,
	} ;
	public enum PARAM_IMP_TYPE : byte
	{
		PARAM_IMP_TYPE_MAX = 0x20,	// 能力値上昇型がとれる領域の最大数
	} ;

	public enum ACCESORY_BRIDLE_TYPE : byte
	{
		ACCESORY_BRIDLE_TYPE_INVALID = 0x20,
	};

	public enum ACCESORY_GIRTH_TYPE : byte
	{
		ACCESORY_GIRTH_TYPE_INVALID = 0x20,
	};

	public enum ACCESORY_REIN_TYPE : byte
	{
		ACCESORY_REIN_TYPE_INVALID = 0x20,
	};

	public enum ACCESORY_RIBBON_TYPE : byte
	{
		ACCESORY_RIBBON_TYPE_INVALID = 0x20,
	};

	public enum ACCESORY_SADDLE_TYPE : byte
	{
		ACCESORY_SADDLE_TYPE_INVALID = 0x20,
	};

	public enum BANDAGE_BASE_COLOR : byte
	{
		BANDAGE_BASE_COLOR_MAX = 0x20,
	};

	public enum BANDAGE_PATTERN_COLOR : byte
	{
		BANDAGE_PATTERN_COLOR_MAX = 0x20,
	};

	public enum BANDAGE_PATTERN_TYPE : byte
	{
		BANDAGE_PATTERN_TYPE_MAX = 0x40,
	};

	public enum CHEEK_TYPE : byte
	{
		CHEEK_TYPE_MAX = 0x20,
	};

	/// <summary>
	/// Thirty-two patterns, 0 to 31, followed by INVALID at 32; FRONTHAIR_TYPE has the same layout.
	/// </summary>
	public enum FACEMARKING_TYPE : byte
	{
		FACEMARKING_00 = 0,
		FACEMARKING_01,
		FACEMARKING_02,
		FACEMARKING_03,
		FACEMARKING_04,
		FACEMARKING_05,
		FACEMARKING_06,
		FACEMARKING_07,
		FACEMARKING_08,
		FACEMARKING_09,
		FACEMARKING_10,
		FACEMARKING_11,
		FACEMARKING_12,
		FACEMARKING_13,
		FACEMARKING_14,
		FACEMARKING_15,
		FACEMARKING_16,
		FACEMARKING_17,
		FACEMARKING_18,
		FACEMARKING_19,
		FACEMARKING_20,
		FACEMARKING_21,
		FACEMARKING_22,
		FACEMARKING_23,
		FACEMARKING_24,
		FACEMARKING_25,
		FACEMARKING_26,
		FACEMARKING_27,
		FACEMARKING_28,
		FACEMARKING_29,
		FACEMARKING_30,
		FACEMARKING_31,
		FACEMARKING_TYPE_INVALID
	};

	/// <summary>
	/// Zero-based like RANK_DEF: FAV_01 is 0 and FAV_MAX is 18.
	/// </summary>
	public enum FAV_DEF : byte
	{
		FAV_01 = 0,
		FAV_02,
		FAV_03,
		FAV_04,
		FAV_05,
		FAV_06,
		FAV_07,
		FAV_08,
		FAV_09,
		FAV_10,
		FAV_11,
		FAV_12,
		FAV_13,
		FAV_14,
		FAV_15,
		FAV_16,
		FAV_17,
		FAV_18,
		FAV_MAX
	};

	public enum FRONTHAIR_TYPE : byte
	{
		FRONTHAIR_00 = 0,
		FRONTHAIR_01,
		FRONTHAIR_02,
		FRONTHAIR_03,
		FRONTHAIR_04,
		FRONTHAIR_05,
		FRONTHAIR_06,
		FRONTHAIR_07,
		FRONTHAIR_08,
		FRONTHAIR_09,
		FRONTHAIR_10,
		FRONTHAIR_11,
		FRONTHAIR_12,
		FRONTHAIR_13,
		FRONTHAIR_14,
		FRONTHAIR_15,
		FRONTHAIR_16,
		FRONTHAIR_17,
		FRONTHAIR_18,
		FRONTHAIR_19,
		FRONTHAIR_20,
		FRONTHAIR_21,
		FRONTHAIR_22,
		FRONTHAIR_23,
		FRONTHAIR_24,
		FRONTHAIR_25,
		FRONTHAIR_26,
		FRONTHAIR_27,
		FRONTHAIR_28,
		FRONTHAIR_29,
		FRONTHAIR_30,
		FRONTHAIR_31,
		FRONTHAIR_INVALID
	};

	public enum FURCOLOR_TYPE : byte
	{
		FURCOLOR_TYPE_CHESTNUT1 = 0,
		FURCOLOR_TYPE_CHESTNUT2,
		FURCOLOR_TYPE_DARKCHESTNUT,
		FURCOLOR_TYPE_BAY1,
		FURCOLOR_TYPE_BAY2,
		FURCOLOR_TYPE_BAY3,
		FURCOLOR_TYPE_DARKBAY1,
		FURCOLOR_TYPE_DARKBAY2,
		FURCOLOR_TYPE_BROWN,
		FURCOLOR_TYPE_BLACK,
		FURCOLOR_TYPE_GREY1,
		FURCOLOR_TYPE_GREY2,
		FURCOLOR_TYPE_GREY3,
		FURCOLOR_TYPE_GREY4,
		FURCOLOR_TYPE_GREYSP,
		FURCOLOR_TYPE_KASU,
		FURCOLOR_TYPE_WHITE,
		FURCOLOR_TYPE_BRONZE,
		FURCOLOR_TYPE_WHITE_BLACK,
		FURCOLOR_TYPE_BLACK_WHITE,
		FURCOLOR_TYPE_KAWARA,
		FURCOLOR_TYPE_GOLD,
		FURCOLOR_TYPE_ALPERSA,
		FURCOLOR_TYPE_SPOTS,
		FURCOLOR_TYPE_DONKEY,
		FURCOLOR_TYPE_DOBERMAN,
		FURCOLOR_TYPE_AILURINAE,
		FURCOLOR_TYPE_ZEBRA,
		FURCOLOR_TYPE_OKAPIA,
		FURCOLOR_TYPE_GIRAFFE,
		FURCOLOR_TYPE_TIGER,
		FURCOLOR_TYPE_PANTHER,
		FURCOLOR_TYPE_WTIGER,
		FURCOLOR_TYPE_WPANTHER,
		FURCOLOR_TYPE_APPALOOSA,
		FURCOLOR_TYPE_GURYURA,
		FURCOLOR_TYPE_SILVERBLACK,
		FURCOLOR_TYPE_CHESTNUT3,
		FURCOLOR_TYPE_GOLD2,
		FURCOLOR_TYPE_CHESTNUTKASU,
		FURCOLOR_TYPE_CHESTNUTBLUE,
		FURCOLOR_TYPE_FJORD,
		FURCOLOR_TYPE_PERCHERON,
		FURCOLOR_TYPE_ROCKY,
		FURCOLOR_TYPE_CLEVELAND,
		FURCOLOR_TYPE_GREY6,
		FURCOLOR_TYPE_PANGARE,
		FURCOLOR_TYPE_BRINDLE,
		FURCOLOR_TYPE_EXMOOR,
		FURCOLOR_TYPE_CHAMPAGNE,
		FURCOLOR_TYPE_DARKBROWNSPOTS,
		FURCOLOR_TYPE_BLACKGOLD,
		FURCOLOR_TYPE_DARKCURLY,
		FURCOLOR_TYPE_BLIGHTCURLY,
		FURCOLOR_TYPE_ICELAND,
		FURCOLOR_TYPE_SABINO,
		FURCOLOR_TYPE_TRICOLOR,
		FURCOLOR_TYPE_SHEEP,
		FURCOLOR_TYPE_SOMALI,
		FURCOLOR_TYPE_BAMBI,
		FURCOLOR_TYPE_REDPANDA,
		FURCOLOR_TYPE_SKUNK,
		FURCOLOR_TYPE_POINTER,
		FURCOLOR_TYPE_STRIPEDAPPLE,
		FURCOLOR_TYPE_FIREZEBRA,
		FURCOLOR_TYPE_KIRIN,
		FURCOLOR_TYPE_SUZAKU,
		FURCOLOR_TYPE_GENBU,
		FURCOLOR_TYPE_SEIRYU,
		FURCOLOR_TYPE_BYAKKO,
		FURCOLOR_TYPE_KINKO,
		FURCOLOR_TYPE_AMETHYST,
		FURCOLOR_TYPE_BLUEPANTHER,
		FURCOLOR_TYPE_PEBBLE,
		FURCOLOR_TYPE_KUROKO,
		FURCOLOR_TYPE_ALBINOZEBRA,
		FURCOLOR_TYPE_AMESHORT,
		FURCOLOR_TYPE_METAL,
		FURCOLOR_TYPE_ZORSE,
		FURCOLOR_TYPE_NOKOTA,
		FURCOLOR_TYPE_NEGAPANDA,
		FURCOLOR_TYPE_BLACKKIRIN,
		FURCOLOR_TYPE_CHOCOMARBLE,
		FURCOLOR_TYPE_CAPPUCCHINO,
		FURCOLOR_TYPE_DUMMY84,
		FURCOLOR_TYPE_DUMMY85,
		FURCOLOR_TYPE_DUMMY86,
		FURCOLOR_TYPE_DUMMY87,
		FURCOLOR_TYPE_DUMMY88,
		FURCOLOR_TYPE_DUMMY89,
		FURCOLOR_TYPE_DUMMY90,
		FURCOLOR_TYPE_DUMMY91,
		FURCOLOR_TYPE_DUMMY92,
		FURCOLOR_TYPE_DUMMY93,
		FURCOLOR_TYPE_DUMMY94,
		FURCOLOR_TYPE_DUMMY95,
		FURCOLOR_TYPE_DUMMY96,
		FURCOLOR_TYPE_DUMMY97,
		FURCOLOR_TYPE_DUMMY98,
		FURCOLOR_TYPE_DUMMY99,
		FURCOLOR_TYPE_DUMMY100,
		FURCOLOR_TYPE_DUMMY101,
		FURCOLOR_TYPE_DUMMY102,
		FURCOLOR_TYPE_DUMMY103,
		FURCOLOR_TYPE_DUMMY104,
		FURCOLOR_TYPE_DUMMY105,
		FURCOLOR_TYPE_DUMMY106,
		FURCOLOR_TYPE_DUMMY107,
		FURCOLOR_TYPE_DUMMY108,
		FURCOLOR_TYPE_DUMMY109,
		FURCOLOR_TYPE_DUMMY110,
		FURCOLOR_TYPE_DUMMY111,
		FURCOLOR_TYPE_DUMMY112,
		FURCOLOR_TYPE_DUMMY113,
		FURCOLOR_TYPE_DUMMY114,
		FURCOLOR_TYPE_DUMMY115,
		FURCOLOR_TYPE_DUMMY116,
		FURCOLOR_TYPE_DUMMY117,
		FURCOLOR_TYPE_DUMMY118,
		FURCOLOR_TYPE_DUMMY119,
		FURCOLOR_TYPE_DUMMY120,
		FURCOLOR_TYPE_DUMMY121,
		FURCOLOR_TYPE_DUMMY122,
		FURCOLOR_TYPE_DUMMY123,
		FURCOLOR_TYPE_DUMMY124,
		FURCOLOR_TYPE_DUMMY125,
		FURCOLOR_TYPE_DUMMY126,
		FURCOLOR_TYPE_DUMMY127,
		/// <summary>
		/// INVALID is set explicitly to 244, which leaves unnamed values between the last DUMMY
		/// member and 244.
		/// </summary>
		FURCOLOR_TYPE_INVALID = 244,
	};

	public enum GROUNDEFFECT_LEVEL : byte
	{
		GROUNDEFFECT_LEVEL_0,
		GROUNDEFFECT_LEVEL_1,
		GROUNDEFFECT_LEVEL_2,
		GROUNDEFFECT_LEVEL_3,
		GROUNDEFFECT_LEVEL_4,
		GROUNDEFFECT_LEVEL_5,
		GROUNDEFFECT_LEVEL_INVALID,
	};

	/// <summary>
	/// getGatchaType never returns NOAH.
	/// </summary>
	public enum GatchaType : int
	{
		FOOD,
		SRA,
		SPECIAL,
		OTHER,
		LEAGUE,
		NOAH,
	};

	public enum MASK_BASE_COLOR : byte
	{
		TERMINAL_MASK_BASE_COLOR_MAX = 16,
		MASK_BASE_COLOR_MAX = 32,
	};

	public enum MASK_EAR_COLOR : byte
	{
		TERMINAL_MASK_EAR_COLOR_MAX = 16,
		MASK_EAR_COLOR_MAX = 32,
	};

	public enum MASK_PATTERN_COLOR : byte
	{
		TERMINAL_MASK_PATTERN_COLOR_MAX = 16,
		MASK_PATTERN_COLOR_MAX = 32,
	};

	/// <summary>
	/// ushort because the bounds go above 255; they rise from EDIT_MASK_PATTERN_TYPE_START at 1 up
	/// to 999.
	/// </summary>
	public enum MASK_PATTERN_TYPE : ushort
	{
		EDIT_MASK_PATTERN_TYPE_START = 1,
		TERMINAL_EDIT_MASK_PATTERN_TYPE_MAX = 30,
		EDIT_MASK_PATTERN_TYPE_MAX = 62,
		CPU_EDIT_MASK_PATTERN_TYPE_MAX = 63,
		SPECIAL_MASK_PATTERN_TYPE_MAX = 151,
		LOCAL_MASK_PATTERN_TYPE_MAX = 399,
		MASK_PATTERN_TYPE_MAX = 999,
	};

	public enum NECK_TYPE : byte
	{
		NECK_TYPE_NORMAL,
		NECK_TYPE_HIGH,
		NECK_TYPE_LOW,
		NECK_TYPE_INVALID
	};

	/// <summary>
	/// Only the invalid value is named. GetHorseGrowPatternMark casts 0 to 11 into this type, and
	/// GetPotentialPatternMark casts 0 to 7, all below 12.
	/// </summary>
	public enum PATTERN_TYPE : byte
	{
		PATTERN_TYPE_INVALID = 12,
	};

	public enum RETIRE_STATUS : int
	{
		CANNOTRETIRE = 0,
		YOUNG = 19,
		MIDDLE = 30,
		ELDER = 40,
	};

	/// <summary>
	/// ushort; members count up from 0, TRACK_ID_INVALID follows the last track, and TRACK_ID_MAX
	/// is fixed at 500.
	/// </summary>
	public enum TRACK_ID : ushort
	{
		TRACK_ID_TOKYO_TURF_1400 = 0,
		TRACK_ID_TOKYO_TURF_1600,
		TRACK_ID_TOKYO_TURF_1800,
		TRACK_ID_TOKYO_TURF_2000,
		TRACK_ID_TOKYO_TURF_2300,
		TRACK_ID_TOKYO_TURF_2400,
		TRACK_ID_TOKYO_TURF_2500,
		TRACK_ID_TOKYO_TURF_2600,
		TRACK_ID_TOKYO_TURF_3400,
		TRACK_ID_TOKYO_DIRT_1200,
		TRACK_ID_TOKYO_DIRT_1300,
		TRACK_ID_TOKYO_DIRT_1400,
		TRACK_ID_TOKYO_DIRT_1600,
		TRACK_ID_TOKYO_DIRT_2100,
		TRACK_ID_TOKYO_DIRT_2400,
		TRACK_ID_NAKAYAMA_TURF_1000,
		TRACK_ID_NAKAYAMA_TURFOUT_1200,
		TRACK_ID_NAKAYAMA_TURF_1400,
		TRACK_ID_NAKAYAMA_TURFOUT_1600,
		TRACK_ID_NAKAYAMA_TURF_1800,
		TRACK_ID_NAKAYAMA_TURF_2000,
		TRACK_ID_NAKAYAMA_TURFOUT_2200,
		TRACK_ID_NAKAYAMA_TURF_2500,
		TRACK_ID_NAKAYAMA_TURFOUT_2600,
		TRACK_ID_NAKAYAMA_TURF_3200,
		TRACK_ID_NAKAYAMA_TURF_3600,
		TRACK_ID_NAKAYAMA_TURFOUT_4000,
		TRACK_ID_NAKAYAMA_DIRT_1000,
		TRACK_ID_NAKAYAMA_DIRT_1200,
		TRACK_ID_NAKAYAMA_DIRT_1700,
		TRACK_ID_NAKAYAMA_DIRT_1800,
		TRACK_ID_NAKAYAMA_DIRT_2400,
		TRACK_ID_NAKAYAMA_DIRT_2500,
		TRACK_ID_NAKAYAMA_DIRT_2600,
		TRACK_ID_KYOTO_TURF_1100,
		TRACK_ID_KYOTO_TURF_1200,
		TRACK_ID_KYOTO_TURF_1400,
		TRACK_ID_KYOTO_TURFOUT_1400,
		TRACK_ID_KYOTO_TURF_1600,
		TRACK_ID_KYOTO_TURFOUT_1600,
		TRACK_ID_KYOTO_TURFOUT_1800,
		TRACK_ID_KYOTO_TURF_2000,
		TRACK_ID_KYOTO_TURFOUT_2000,
		TRACK_ID_KYOTO_TURFOUT_2200,
		TRACK_ID_KYOTO_TURFOUT_2400,
		TRACK_ID_KYOTO_TURFOUT_3000,
		TRACK_ID_KYOTO_TURFOUT_3200,
		TRACK_ID_KYOTO_DIRT_1000,
		TRACK_ID_KYOTO_DIRT_1100,
		TRACK_ID_KYOTO_DIRT_1200,
		TRACK_ID_KYOTO_DIRT_1400,
		TRACK_ID_KYOTO_DIRT_1800,
		TRACK_ID_KYOTO_DIRT_1900,
		TRACK_ID_KYOTO_DIRT_2600,
		TRACK_ID_HANSHIN_TURF_1200,
		TRACK_ID_HANSHIN_TURF_1400,
		TRACK_ID_HANSHIN_TURFOUT_1400,
		TRACK_ID_HANSHIN_TURFOUT_1600,
		TRACK_ID_HANSHIN_TURFOUT_1800,
		TRACK_ID_HANSHIN_TURF_1900,
		TRACK_ID_HANSHIN_TURF_2000,
		TRACK_ID_HANSHIN_TURF_2200,
		TRACK_ID_HANSHIN_TURFOUT_2400,
		TRACK_ID_HANSHIN_TURF_2500,
		TRACK_ID_HANSHIN_TURFOUT_2600,
		TRACK_ID_HANSHIN_TURF_3000,
		TRACK_ID_HANSHIN_TURF_3200,
		TRACK_ID_HANSHIN_DIRT_1100,
		TRACK_ID_HANSHIN_DIRT_1200,
		TRACK_ID_HANSHIN_DIRT_1400,
		TRACK_ID_HANSHIN_DIRT_1700,
		TRACK_ID_HANSHIN_DIRT_1800,
		TRACK_ID_HANSHIN_DIRT_2000,
		TRACK_ID_HANSHIN_DIRT_2600,
		TRACK_ID_CHUKYO_TURF_1000,
		TRACK_ID_CHUKYO_TURF_1200,
		TRACK_ID_CHUKYO_TURF_1700,
		TRACK_ID_CHUKYO_TURF_1800,
		TRACK_ID_CHUKYO_TURF_2000,
		TRACK_ID_CHUKYO_TURF_2500,
		TRACK_ID_CHUKYO_TURF_2800,
		TRACK_ID_CHUKYO_DIRT_1000,
		TRACK_ID_CHUKYO_DIRT_1600,
		TRACK_ID_CHUKYO_DIRT_1700,
		TRACK_ID_CHUKYO_DIRT_2300,
		TRACK_ID_SAPPORO_TURF_1000,
		TRACK_ID_SAPPORO_TURF_1200,
		TRACK_ID_SAPPORO_TURF_1500,
		TRACK_ID_SAPPORO_TURF_1800,
		TRACK_ID_SAPPORO_TURF_2000,
		TRACK_ID_SAPPORO_TURF_2600,
		TRACK_ID_SAPPORO_DIRT_1000,
		TRACK_ID_SAPPORO_DIRT_1700,
		TRACK_ID_SAPPORO_DIRT_2400,
		TRACK_ID_HAKODATE_TURF_1000,
		TRACK_ID_HAKODATE_TURF_1200,
		TRACK_ID_HAKODATE_TURF_1700,
		TRACK_ID_HAKODATE_TURF_1800,
		TRACK_ID_HAKODATE_TURF_2000,
		TRACK_ID_HAKODATE_TURF_2600,
		TRACK_ID_HAKODATE_DIRT_1000,
		TRACK_ID_HAKODATE_DIRT_1700,
		TRACK_ID_HAKODATE_DIRT_2400,
		TRACK_ID_FUKUSHIMA_TURF_1000,
		TRACK_ID_FUKUSHIMA_TURF_1200,
		TRACK_ID_FUKUSHIMA_TURF_1700,
		TRACK_ID_FUKUSHIMA_TURF_1800,
		TRACK_ID_FUKUSHIMA_TURF_2000,
		TRACK_ID_FUKUSHIMA_TURF_2600,
		TRACK_ID_FUKUSHIMA_DIRT_1000,
		TRACK_ID_FUKUSHIMA_DIRT_1150,
		TRACK_ID_FUKUSHIMA_DIRT_1700,
		TRACK_ID_FUKUSHIMA_DIRT_2400,
		TRACK_ID_KOKURA_TURF_1000,
		TRACK_ID_KOKURA_TURF_1200,
		TRACK_ID_KOKURA_TURF_1700,
		TRACK_ID_KOKURA_TURF_1800,
		TRACK_ID_KOKURA_TURF_2000,
		TRACK_ID_KOKURA_TURF_2600,
		TRACK_ID_KOKURA_DIRT_1000,
		TRACK_ID_KOKURA_DIRT_1700,
		TRACK_ID_KOKURA_DIRT_2400,
		TRACK_ID_NIGATA_TURF_1000,
		TRACK_ID_NIGATA_TURF_1200,
		TRACK_ID_NIGATA_TURFOUT_1400,
		TRACK_ID_NIGATA_TURF_1400,
		TRACK_ID_NIGATA_TURFOUT_1600,
		TRACK_ID_NIGATA_TURFOUT_1800,
		TRACK_ID_NIGATA_TURFOUT_2000,
		TRACK_ID_NIGATA_TURF_2000,
		TRACK_ID_NIGATA_TURF_2200,
		TRACK_ID_NIGATA_TURF_2400,
		TRACK_ID_NIGATA_TURFOUT_3000,
		TRACK_ID_NIGATA_TURFOUT_3200,
		TRACK_ID_NIGATA_DIRT_1000,
		TRACK_ID_NIGATA_DIRT_1200,
		TRACK_ID_NIGATA_DIRT_1700,
		TRACK_ID_NIGATA_DIRT_1800,
		TRACK_ID_DORBETOR_TURF_1000,
		TRACK_ID_DORBETOR_TURF_1200,
		TRACK_ID_DORBETOR_TURF_1600,
		TRACK_ID_DORBETOR_TURF_1800,
		TRACK_ID_DORBETOR_TURF_2400,
		TRACK_ID_DORBETOR_DIRT_1400,
		TRACK_ID_DORBETOR_DIRT_1600,
		TRACK_ID_DORBETOR_DIRT_2200,
		TRACK_ID_LONGCHAMP_TURF_1400,
		TRACK_ID_LONGCHAMP_TURF_1600,
		TRACK_ID_LONGCHAMP_TURF_1800,
		TRACK_ID_LONGCHAMP_TURF_2000,
		TRACK_ID_LONGCHAMP_TURF_2200,
		TRACK_ID_LONGCHAMP_TURF_2400,
		TRACK_ID_LONGCHAMP_TURF_2500,
		TRACK_ID_LONGCHAMP_TURF_3000,
		TRACK_ID_ASCOT_TURFS_1207,
		TRACK_ID_ASCOT_TURFS_1408,
		TRACK_ID_ASCOT_TURFS_1609,
		TRACK_ID_ASCOT_TURF_1609,
		TRACK_ID_ASCOT_TURF_2092,
		TRACK_ID_ASCOT_TURF_2414,
		TRACK_ID_ASCOT_TURF_3259,
		TRACK_ID_ASCOT_TURF_9999,
		TRACK_ID_MIHO_TURF_200,
		TRACK_ID_MIHO_DIRT_200,
		TRACK_ID_MIHO_WOOD_200,
		TRACK_ID_MIHO_SLOPE_200,
		TRACK_ID_MIHO_TURF_1815,
		TRACK_ID_MEYDAN_DIRT_1200,
		TRACK_ID_MEYDAN_DIRT_1500,
		TRACK_ID_MEYDAN_DIRT_1600,
		TRACK_ID_MEYDAN_DIRT_1800,
		TRACK_ID_MEYDAN_DIRT_1900,
		TRACK_ID_MEYDAN_DIRT_2000,
		TRACK_ID_MEYDAN_TURF_1000,
		TRACK_ID_MEYDAN_TURF_1200,
		TRACK_ID_MEYDAN_TURF_1400,
		TRACK_ID_MEYDAN_TURF_1600,
		TRACK_ID_MEYDAN_TURF_1800,
		TRACK_ID_MEYDAN_TURF_2000,
		TRACK_ID_MEYDAN_TURF_2410,
		TRACK_ID_MEYDAN_TURF_3000,
		TRACK_ID_MEYDAN_TURF_3200,
		TRACK_ID_INVALID,
		TRACK_ID_MAX = 500,
	};

	public enum UNIFORM_BODYBASECOL_TYPE : byte
	{
		UNIFORM_BODYBASECOL_TYPE_INVALID = 0x20,
	};

	public enum UNIFORM_BODYPATTERNCOL_TYPE : byte
	{
		UNIFORM_BODYPATTERNCOL_TYPE_INVALID = 0x20,
	};

	public enum UNIFORM_BODYPATTERN_TYPE : byte
	{
		UNIFORM_BODYPATTERN_TYPE_INVALID = 0x40,
	};

	public enum UNIFORM_SLEEVEBASECOL_TYPE : byte
	{
		UNIFORM_SLEEVEBASECOL_TYPE_INVALID = 0x20,
	};

	public enum UNIFORM_SLEEVEPATTERNCOL_TYPE : byte
	{
		UNIFORM_SLEEVEPATTERNCOL_TYPE_INVALID = 0x20,
	};

	public enum UNIFORM_SLEEVEPATTERN_TYPE : byte
	{
		UNIFORM_SLEEVEPATTERN_TYPE_INVALID = 0x40,
	};

	/// <summary>
	/// Zero-based like RANK_DEF: UNUM_01 is 0 and UNUM_MAX is 18.
	/// </summary>
	public enum UNUM_DEF : byte
	{
		UNUM_01 = 0,
		UNUM_02,
		UNUM_03,
		UNUM_04,
		UNUM_05,
		UNUM_06,
		UNUM_07,
		UNUM_08,
		UNUM_09,
		UNUM_10,
		UNUM_11,
		UNUM_12,
		UNUM_13,
		UNUM_14,
		UNUM_15,
		UNUM_16,
		UNUM_17,
		UNUM_18,
		UNUM_MAX
	};
}
