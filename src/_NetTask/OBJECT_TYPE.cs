/*
 * Names the object_type numbers that the client and server share. Points and currencies sit in the
 * low numbers, facilities start at 80 and unlocks at 1001, with feed, items, breeding tools, tack
 * and item horses above that. Many names are aliases for the same number, so a switch can list
 * only one name per number, and Enum.ToString on such a value may return any of its names. Casting
 * an int to OBJECT_TYPE never fails, so a number with no name here, such as 18, still passes
 * through as a plain value.
 */
namespace _NetTask {
	// オブジェクト (ポイント、施設、アイテム、馬) の種類。サーバーのデータの object_type に入る値で、
	// コードが数値で比べる値・範囲・先頭からの差分に合わせてある。同じものの別名は同じ値
	public enum OBJECT_TYPE
	{
		// ---- なし ----
		OBJ_TYPE_NONE				= 0,
		/// <summary>
		/// NONE and NULL are the same 0 as OBJ_TYPE_NONE, so an OBJECT_TYPE field left at its
		/// default equals all three.
		/// </summary>
		NONE						= 0,
		NULL						= 0,

		// ---- ポイント ----
		OBJ_TYPE_CP					= 1,
		CP							= 1,
		OBJECT_CP					= 1,
		CARROT_PIECE				= 1,
		/// <summary>
		/// The value 2 has five names, so a comparison against POINT or DREAM_COIN matches the same
		/// objects as one against OBJ_TYPE_DP.
		/// </summary>
		OBJ_TYPE_DP					= 2,
		DP							= 2,
		OBJECT_DP					= 2,
		POINT						= 2,
		DREAM_COIN					= 2,
		OBJ_TYPE_AP					= 3,	// 参加費
		AP							= 3,
		OBJ_TYPE_OWNERRANK_EXP		= 4,	// オーナーランク経験値
		EXP							= 4,
		OBJ_TYPE_EX_AP				= 5,	// 特別AP (999 まで)
		EXAP						= 5,
		OBJ_TYPE_GP					= 6,	// 99999 まで
		GP							= 6,
		/// <summary>
		/// RACE_HORSE is also 6, so a check for GP is true for RACE_HORSE as well, and the two
		/// cannot be told apart by value.
		/// </summary>
		RACE_HORSE					= 6,
		OBJ_TYPE_CHAMPION_CP		= 7,
		HEART						= 8,
		CURRENCY					= 9,	// 課金
		MOON_DP						= 10,
		DATAMATCH_POINT				= 11,
		OBJ_TYPE_MILEAGE			= 12,	// ウマコメダル
		MEDAL						= 12,
		OBJ_TYPE_MILEAGE_POINT		= 13,
		DATAMATCH_MEDAL				= 14,
		FREE_MEDAL					= 15,
		GROUPMATCH_POINT			= 16,
		CUP_CP						= 17,
		/// <summary>
		/// No member has the value 18, between CUP_CP and CUP_CP_FREE.
		/// </summary>
		CUP_CP_FREE					= 19,
		ATTRACT_POINT				= 20,
		ATTRACT_POINT_FREE			= 21,
		ANIC_POINT					= 22,
		JC							= 23,
		COIN						= 24,
		OBJECT_FLOWER				= 25,
		MONEY						= 26,
		DAMA_ITEM					= 27,

		// ---- 施設 (TRAIN_CORN と TRAIN_NUM の間。MapManagerScript.getFacility) ----
		TRAIN_CORN					= 80,
		TRAIN_POOL					= 81,
		TRAIN_TURF_S				= 82,
		TRAIN_DIRT_S				= 83,
		TRAIN_WOOD_P_S				= 84,
		TRAIN_SLOPE_S				= 85,
		TRAIN_TURF_W				= 86,
		TRAIN_DIRT_W				= 87,
		TRAIN_WOOD_P_W				= 88,
		TRAIN_SLOPE_W				= 89,
		TRAIN_FOREST				= 90,
		/// <summary>
		/// These aliases are written as TRAIN_* names, so they move with those members if a TRAIN_*
		/// value changes. OBJECT_TYPE_TRAINING0 and UPDOWN_POOL both resolve to 81.
		/// </summary>
		OBJECT_TYPE_TRAINING0		= TRAIN_POOL,
		UPDOWN_POOL					= TRAIN_POOL,
		UPDOWN_TURF					= TRAIN_TURF_S,
		UPDOWN_DIRT					= TRAIN_DIRT_S,
		UPDOWN_SAND					= TRAIN_WOOD_P_S,
		UPDOWN_UPHiLL				= TRAIN_SLOPE_S,
		UPDOWN_SUFTURF				= TRAIN_TURF_W,
		UPDOWN_DIRTSTURF			= TRAIN_DIRT_W,
		UPDOWN_SAND2				= TRAIN_WOOD_P_W,
		UPDOWN_UPHiLL2				= TRAIN_SLOPE_W,
		/// <summary>
		/// T0 to T8 are the literals 81 to 89. They equal TRAIN_POOL through TRAIN_SLOPE_W but are
		/// not tied to them, so changing a TRAIN_* value leaves these behind. For example, T4 is
		/// 85, the same as TRAIN_SLOPE_S.
		/// </summary>
		T0							= 81,	// 調教施設の通し番号
		T1							= 82,
		T2							= 83,
		T3							= 84,
		T4							= 85,
		T5							= 86,
		T6							= 87,
		T7							= 88,
		T8							= 89,
		/// <summary>
		/// These are also literals 81 to 89: TRAINING_ROOM equals TRAIN_POOL and T0, and
		/// TURN_COURSE equals TRAIN_SLOPE_W and T8.
		/// </summary>
		TRAINING_ROOM				= 81,	// 調教施設の名前 (GameStatic.facilities の並び)
		HOT_WALKER					= 82,
		GRASS_COURSE				= 83,
		DIRT_COURSE					= 84,
		HILL_COURSE					= 85,
		OIKIRI_COURSE				= 86,
		UPHILL_COURSE				= 87,
		UNDER_COURSE				= 88,
		TURN_COURSE					= 89,
		TRAINING_CENTER				= 91,
		TRAIN_RACE					= 100,	// 本場 (SCHOOL_OF_STILLATWHITE): the map lets a horse ready to race drop on it
		TRAIN_GROW					= 94,
		BREEDING					= 95,
		STORAGE						= 96,
		OBJECT_FACILITY_TURF		= 97,
		SCHOOL_OF_STILLATWHITE		= 100,	// 本場 (レースセンター)
		VS_CUP_RACE_COURSE			= 101,
		AUTO_RACE_COURSE			= 102,
		OBJ_PERSONAL				= 103,
		BLACKJACK					= 104,
		ICECREAM_DEVICE				= 105,
		SONY						= 106,
		CLUB_MATCH					= 107,
		PRESENT_BOX					= 108,
		BUILD_EXTRA_FAC				= 111,	// 厩舎
		OBJECT_RANKING_CENTER		= 122,
		FACILITY_123				= 123,
		EMBLEM_DRAGON				= 150,	// エンブレムの先頭
		/// <summary>
		/// EMBLEM_DRAGON at 150 lies between TRAIN_CORN and this bound, inside the range the
		/// facility heading describes.
		/// </summary>
		TRAIN_NUM					= 200,

		// ---- アイテム ----
		ITEM_823					= 823,

		// ---- アンロック ----
		OBJ_TYPE_UNLOCK_HEART_VESSEL			= 1001,
		OBJ_TYPE_UNLOCK_SHOP_LV_LAND			= 1002,
		OBJ_TYPE_UNLOCK_SHOP_LV_FEED			= 1003,
		OBJ_TYPE_UNLOCK_SHOP_LV_BREEDING_ITEM	= 1004,
		OBJ_TYPE_UNLOCK_MANUAL_OPERATION		= 1005,
		OBJ_TYPE_UNLOCK_FRIEND_RACE				= 1006,
		OBJECT_FRIEND_MAX						= 1007,
		OBJECT_ITEMHORSE_MAX					= 1008,
		UNLOCK_CREATE_OWNER_ICON				= 1013,
		OBJECT_ICON_RACING_MOON					= 1014,
		EXTRA_FARM								= 1019,
		MENU_1019								= 1019,
		OBJECT_RETIRE_STALL_MAX					= 1020,	// 引退馬厩舎の拡張 (Scene_Shop: 0x3fc)

		// ---- 飼料 (2001 から 2399。ObjectParam.RelianceVal) ----
		FEED						= 2001,
		CHOCO						= 2102,	// ウマコチョコ
		COOKIE						= 2104,	// ウマオクッキー

		// ---- アイテム ----
		ITEM_AP						= 2401,
		SPTRAINING_TICKET			= 2402,
		SPRACECOUNT_RECOVER_1		= 2403,
		OBJ_USE_ITEM_SP_RACECOUNT_01	= 2403,
		SPRACECOUNT_RECOVER_2		= 2404,
		OBJ_USE_ITEM_SP_RACECOUNT_02	= 2404,
		EVOLUTION_AMULET			= 2405,
		EVOLUTION_FOOD				= 2406,
		ITEM_HORSE_1				= 2407,
		ITEM_HORSE_2				= 2408,
		ITEM_HORSE_3				= 2409,
		HORSE_COMBINE_03			= 2410,
		HORSE_COMBINE_04			= 2411,
		HORSE_COMBINE_05			= 2412,
		HORSE_COMBINE_06			= 2413,
		ITEM_TRIAN_NARROW			= 2414,
		ITEM_TRIAN_HEART			= 2415,
		ITEM_TRIAN_WAKU				= 2416,
		ITEM_TRIAN_SPADE			= 2417,
		BT_COLLECTION_ITEM_MANIA_BUILDING_S_PARK	= 2418,
		OBJ_FIREWALL_KEY			= 2419,
		OBJ_ETC_BONUS				= 2420,
		RACE_LAND					= 2421,	// 売地
		ROCKET_START				= 2422,	// ロケットスタート
		ROCKET						= 2422,
		REPLAY_NUM					= 2423,	// リプレイ券 (RankingView。売れないアイテムの先頭 2423 に置いた)
		ROCKET_START_V2				= 2471,
		TICKET_START				= 2473,	// レースチケットの先頭
		TITLE_OWNER_RANK_00			= 2769,	// ニックネームの先頭

		// ---- 交配道具 (BreedingParam) ----
		OBJ_TYPE_ITEM_BREEDING_MALE_0		= 3000,
		/// <summary>
		/// Members without a value count up by one from 3000: MALE is 3000–3003, FEMALE 3004–3007,
		/// SIRE 3008–3011 and DAM 3012–3015.
		/// </summary>
		OBJ_TYPE_ITEM_BREEDING_MALE_1,
		OBJ_TYPE_ITEM_BREEDING_MALE_2,
		OBJ_TYPE_ITEM_BREEDING_MALE_3,
		OBJ_TYPE_ITEM_BREEDING_FEMALE_0,
		OBJ_TYPE_ITEM_BREEDING_FEMALE_1,
		OBJ_TYPE_ITEM_BREEDING_FEMALE_2,
		OBJ_TYPE_ITEM_BREEDING_FEMALE_3,
		OBJ_TYPE_ITEM_BREEDING_SIRE_0,
		OBJ_TYPE_ITEM_BREEDING_SIRE_1,
		OBJ_TYPE_ITEM_BREEDING_SIRE_2,
		OBJ_TYPE_ITEM_BREEDING_SIRE_3,
		OBJ_TYPE_ITEM_BREEDING_DAM_0,
		OBJ_TYPE_ITEM_BREEDING_DAM_1,
		OBJ_TYPE_ITEM_BREEDING_DAM_2,
		OBJ_TYPE_ITEM_BREEDING_DAM_3,
		/// <summary>
		/// The explicit 3016 matches the next implicit value after DAM_3 (3015), and FUR_ANY_1 to
		/// FUR_ANY_3 follow as 3017 to 3019. A member inserted above would push DAM_3 onto 3016,
		/// the same value as this member, with no compile error.
		/// </summary>
		OBJ_TYPE_ITEM_BREEDING_FUR_ANY_0	= 3016,	// BreedingParam.FurBaseType
		OBJ_TYPE_ITEM_BREEDING_FUR_ANY_1,
		OBJ_TYPE_ITEM_BREEDING_FUR_ANY_2,
		OBJ_TYPE_ITEM_BREEDING_FUR_ANY_3,
		HORSE_SKIN_START			= 3076,	// 毛色の差分 (4 つずつ)

		// ---- 馬装 (面子は 4000 から。ObjectParam.GetMenkoID) ----
		OBJ_TYPE_NONE_BANDAGE		= 4500,
		OBJ_TYPE_NONE_SHADOW__ROLL	= 4600,

		// ---- アイテム馬 (値 - OBJ_ITEM_HORSE_TOP がアイテム馬ID) ----
		OBJ_ITEM_HORSE_TOP			= 5000,
		HORSE						= 5000,
		/// <summary>
		/// Applying the item horse rule: 6438 − 5000 gives item horse ID 1438.
		/// </summary>
		OBJ_TYPE_SRA_1438			= 6438,	// 追い切り－短期間
		OBJECT_T6438				= 6438,
	}
}
