/*
 * Shared enums for race code: player slots, distance classes, parameter kinds, input types and
 * difficulty ranks.
 */
using UnityEngine;

//レースの各種パラメータ定義
//レース進行で使うものをまとめておく

//使用プレイヤーのID
public enum PLAYER_ID
{
	PID_NONE = -1,	//PID異常
	PID_1,		//1P
	PID_2,		//2P
	PID_3,		//3P
	PID_4,		//4P
	/// <summary>
	/// Equals 4, the number of player slots, since PID_1 starts at 0.
	/// </summary>
	PID_MAX,	//最大数
};

//RaceProgramの定義
public enum DISTANCE_DETAIL_TYPE
{
	DISTANCE_DETAIL_TYPE_SHORT = 0,		//ショート
	DISTANCE_DETAIL_TYPE_MIDDLE,		//マイル
	DISTANCE_DETAIL_TYPE_LONG,			//ロング
	/// <summary>
	/// Value 3, so numeric order doesn't follow distance length.
	/// </summary>
	DISTANCE_DETAIL_TYPE_VERY_SHORT,	//ショートショート
};

//パラメータ
public enum PARA_CD
{
	PA_START = 0,
	PA_CORNER,
	PA_BOX,
	PA_COMPETITION,
	PA_TENACITY,
	PA_AGILITY,
};

//入力デバイス
public enum INPUT_TYPE
{
	IT_NONE,
	IT_WHIP,
	IT_CHASE,
	IT_HOLD,
};


/// <summary>
/// Ranks rise from C (0) to EX (6).
/// </summary>
public enum RACE_PROGRAM_DIFFICULTY {
	RPD_C = 0,
	RPD_B = 1,
	RPD_A = 2,
	RPD_S = 3,
	RPD_SS = 4,
	RPD_SSS = 5,
	RPD_EX = 6,
};
