/*
 * Turns game values into Japanese display strings and Unity colours through static methods. The
 * values covered are leg types, coat colours, sexes, grades, ground and going, earnings,
 * countdowns, difficulty ranks and player roles. Most methods are switch or table lookups with a
 * fallback for values they don't list. A few read shared state from GameContext.instance: race
 * programs, object info, user data, and the replay, club-match and p2p flags. Many string methods
 * reuse the shared GameStatic.TempStrBuilder, so each one empties it before writing and returns
 * ToString. The returned string therefore doesn't change when the builder is reused later. Player
 * text is filtered by swapping listed words for a fixed mask.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using _NetTask;

/// <summary>
/// 文字列処理
/// </summary>
public class DOCMStringUtil
{
  /// <summary>
  /// Single half-width space that getEarningStr inserts between the 兆, 億 and 万 parts when the SPACE
  /// kerning mode is chosen.
  /// </summary>
  public const string Space = " ";

  //--------------------------------------------------
  // 各施設
  //--------------------------------------------------
  private static readonly string[] CategoryNameTable =
  {
    string.Empty,                     // 0: NONE
    "ポイント",
    "資材",
    "アンロック",                 // 3: 施設アンロック
    "施設", 
    "施設",                            // 5: トレーニングセンター
    "施設",                            // 6: 厩舎
    "施設",                            // 7: 牧場
    "施設",                            // 8: 調教牧場
    "施設",        
    "施設",                          // 10: 自動カートトレーニング
    "施設",
    "デコレーション",                         // 12: JKDオブジェクト
    "デコレーション",                       // 13: Texture配置
    "デコレーション",                       // 14: 記透過オブジェクト
    "デコレーション",         // 15: 解除オブジェクト(植木鉢、施設の門等)
    "エサ",                        // 16: 練習の器
    "アイテム",             // 17: ベイブ用のオモチャ
    "お守り",             // 18: お守り
    "ガチャ馬",   // 19: ガチャ馬
    "メンコ",   // 20: メンコ
    string.Empty,   // 21: プレート
    "称号前半",
    "称号後半",  // 23: 称号後半
    "チケット",
    "チケット",
    "チケット",
    "施設",
    "施設",     // 28: 様子見カート
    "バンデージ",     // 29: ケガ治療・予防アイテム
    "シャドーロール",     // 30: ケガ治療・予防アイテム
    "チケット",     // 31: 馬書き替え券
  };

  /// <summary>
  /// The order of the members must match BuyStatusTable, because getBuyStatusString indexes that
  /// table with the member's integer value.
  /// </summary>
  public enum BuyStatus
  {
    Before = 0,
    Buy,
    Expired,
  }

  /// <summary>
  /// The three entries line up with BuyStatus.Before, Buy and Expired. The first two read as
  /// lead-ins to a remaining-time label, and the third stands alone.
  /// </summary>
  private static readonly string[] BuyStatusTable =
  {
    "販売開始まで",
    "販売終了まで",
    "販売終了",
  };

  /// <summary>
  /// Chooses how getEarningStr pads its output. NONE pads empty units with five spaces so columns
  /// align, and SPACE does the same and also puts a space between units. LEFT drops the blank
  /// padding for empty units so the text starts at the left.
  /// </summary>
  public enum EARNING_KERNING_TYPE
  {
    EARNING_KERNING_TYPE_NONE = 0,
    EARNING_KERNING_TYPE_SPACE,
    EARNING_KERNING_TYPE_LEFT,
  };


  /// <summary>
  /// Result of getPlayerUserTypeColorEnum, turned into actual colours by getPlayerUserTypeFontColor
  /// and getPlayerUserTypeFontColorBase. Both switch on these members, so a new member falls to
  /// their default colour.
  /// </summary>
  public enum PLAYER_USER_TYPE_COLOR
  {
    PUTCOLOR_MINE = 0,  // 自分
    PUTCOLOR_RIVAL,     // ライバル
    PUTCOLOR_FRIEND,    // フレンド
    PUTCOLOR_GHOST,     // GHOST_REPLAY
    PUTCOLOR_GHOSTCPU,  // GHOST_CP
    PUTCOLOR_SRA,       // システム
    PUTCOLOR_SRA_RIVAL,  // システムライバル
    PUTCOLOR_USER_RIVAL,  // ユーザーライバル
    PUTCOLOR_CLUB_MEMBER,  // 同じクラブのメンバー
    PUTCOLOR_CLUB_OPPOSITE,  // 対戦クラブ
    PUTCOLOR_USER,      // ユーザー
    PUTCOLOR_OTHER,     // その他(同じクラブの他人など)
  };

  // 他の言語にメッセージしない
  private static readonly string[] DayOfWeekJPN =
  {
    "日", // 0
    "月",
    "火",
    "水",
    "木",
    "金",
    "土"
  };

  /// <summary>
  /// Exact user ID that getPlayerUserTypeColorEnum checks first. It always maps to PUTCOLOR_SRA or
  /// PUTCOLOR_SRA_RIVAL, before any replay, club or friend rule is applied.
  /// </summary>
  public const uint USER_ID_SRA = 2000U;
  public const uint USER_ID_DORBETOR = 3000U;
  /// <summary>
  /// Boundary used throughout getPlayerUserTypeColorEnum. IDs at or above it are treated as users
  /// (ghost, user rival) and IDs below it as CPU (ghost CPU, rival).
  /// </summary>
  public const uint USER_ID_USER = 10000U;
  /// <summary>
  /// Club ID that getPlayerUserTypeColorEnum compares against during a club match. A host-type
  /// player in this club is shown as the opposing club rather than as a ghost.
  /// </summary>
  public const uint CPU_DEVIVER_CLUB_ID = 2100U;

  private const string WinFormat = "{0}勝";

  /// <summary>
  /// Marks for a non-negative item parameter, chosen by (value + 1) &gt;&gt; 1 and clamped to the
  /// last entry. For example, 0 gives ×, 1 or 2 give △, 3 or 4 give ○, and 5 or more give ◎.
  /// </summary>
  private static readonly char[] AddPatternMark = { '×', '△', '○', '◎' };
  /// <summary>
  /// Mark for a negative item parameter. Every entry is the same, so any negative value prints ▼
  /// whatever its size.
  /// </summary>
  private static readonly char[] AddPatternMinus = { '▼', '▼', '▼', '▼' };
  /// <summary>
  /// Its length, six, sets how many entries of AddParamInfo.mAddParam the item-parameter methods
  /// read. That array must have at least this many elements.
  /// </summary>
  private static readonly char[] AddPatternLabel = { 'ス', 'コ', '馬', '競', '粘', '瞬' };
  // 不適切な単語
  private static readonly string[] BadWords = {
    "しね", "ころす", "きちがい",
    "シネ", "コロス", "キチガイ",
    "殺", "死", "馬鹿", "基地外",
  };

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public DOCMStringUtil()
  {
  }


  /// <summary>
  /// 名前表示のスケール調整
  /// </summary>
  /// <param name="str"></param>
  /// <param name="obj"></param>
  static public void raceNameAutoScale(string str, GameObject obj, int max)
  {
    // Shrinks the object only when the text has more characters than max. The x scale is
    // multiplied by max/length, so with max 8, 10 characters and x 1.0 it becomes 0.8. Shorter
    // text leaves the scale untouched.
    if (max < str.Length)
    {
      // Starts from the current x scale, so calling this twice on the same object shrinks it
      // twice. The y and z scales are always reset to 1.
      obj.transform.localScale = new Vector3((obj.transform.localScale.x * max) / str.Length, 1.0f, 1.0f);
    }
  }

  /// <summary>
  /// Same rule as raceNameAutoScale but starts from the given base scale sx, so repeated calls give
  /// the same result. If the text fits, the existing scale is kept rather than set to sx.
  /// </summary>
  static public void raceNameAutoScaleEx(string str, GameObject obj, int max, float sx)
  {
    if (max < str.Length)
    {
      obj.transform.localScale = new Vector3((sx * max) / str.Length, 1.0f, 1.0f);
    }
  }

  //--------------------------------------------------
  // 脚質
  //--------------------------------------------------
  static public Color getLegTypeStrColor(DOCMParam.LEG_TYPE leg_type)
  {
    // Colours come from GameStatic. Any leg type not listed, including out-of-range enum values,
    // gets the all-round (ALMIGHTY) colour, matching the label fallback in getLegTypeStr.
    Color color = new Color();
    switch (leg_type)
    {
    case DOCMParam.LEG_TYPE.LEG_TYPE_FRONT_RUNNER:
      color = GameStatic.TextColorLegTypeFrontRunner;
      break;
    case DOCMParam.LEG_TYPE.LEG_TYPE_START_DASH:
      color = GameStatic.TextColorLegTypeStartDash;
      break;
    case DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT:
      color = GameStatic.TextColorLegTypeLastSpurt;
      break;
    case DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER:
      color = GameStatic.TextColorLegTypeStretchRunner;
      break;
    case DOCMParam.LEG_TYPE.LEG_TYPE_ALMIGHTY:
      color = GameStatic.TextColorLegTypeAlmighty;
      break;
    default:
      color = GameStatic.TextColorLegTypeAlmighty;
      break;
    }
    return color;
  }

  //--------------------------------------------------
  // 脚質
  //--------------------------------------------------
  static public string getLegTypeStr(DOCMParam.LEG_TYPE leg_type)
  {
    // Full leg-type label. An unknown value falls back to 自在, the same as ALMIGHTY, so the label
    // and getLegTypeStrColor always agree.
    string str = string.Empty;
    switch (leg_type)
    {
    case DOCMParam.LEG_TYPE.LEG_TYPE_FRONT_RUNNER:
      str = "逃げ";
      break;
    case DOCMParam.LEG_TYPE.LEG_TYPE_START_DASH:
      str = "先行";
      break;
    case DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT:
      str = "差し";
      break;
    case DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER:
      str = "追込";
      break;
    case DOCMParam.LEG_TYPE.LEG_TYPE_ALMIGHTY:
      str = "自在";
      break;
    default:
      str = "自在";
      break;
    }
    return str;
  }

  //--------------------------------------------------
  // 短い脚質文字列
  //--------------------------------------------------
  static public string getLegTypeShortStr(DOCMParam.LEG_TYPE leg_type)
  {
    // One-character form of getLegTypeStr for narrow columns, with the same fallback to 自 for
    // unknown values.
    string str = string.Empty;
    switch (leg_type)
    {
    case DOCMParam.LEG_TYPE.LEG_TYPE_FRONT_RUNNER:		// 逃げ
      str = "逃";
      break;
    case DOCMParam.LEG_TYPE.LEG_TYPE_START_DASH:		// 先行
      str = "先";
      break;
    case DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT:		// 差し
      str = "差";
      break;
    case DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER:	// 追込
      str = "追";
      break;
    case DOCMParam.LEG_TYPE.LEG_TYPE_ALMIGHTY:	    // 自在
      str = "自";
      break;
    default:
      str = "自";
      break;
    }
    return str;
  }

  //--------------------------------------------------
  // 展開
  //--------------------------------------------------
  static public string getExpMarkStr(DOCMParam.EXPMARK_TYPE exp_mark_type)
  {
    // Maps the race-development rating to a single symbol. An unknown value prints ×, the same as
    // CROSS, while NOMARK gets a dash so "no rating" is shown differently from "bad".
    string str = string.Empty;
    switch (exp_mark_type)
    {
    case DOCMParam.EXPMARK_TYPE.EXPMARK_TYPE_NOMARK:	// なし
      str = "‐";
      break;
    case DOCMParam.EXPMARK_TYPE.EXPMARK_TYPE_CROSS:
      str = "×";
      break;
    case DOCMParam.EXPMARK_TYPE.EXPMARK_TYPE_WHITETRIANGLE:
      str = "△";
      break;
    case DOCMParam.EXPMARK_TYPE.EXPMARK_TYPE_BLACKTRIANGLE:
      str = "▲";
      break;
    case DOCMParam.EXPMARK_TYPE.EXPMARK_TYPE_SINGLECIRCLE:
      str = "○";
      break;
    case DOCMParam.EXPMARK_TYPE.EXPMARK_TYPE_DOUBLECIRCLE:
      str = "◎";
      break;
    case DOCMParam.EXPMARK_TYPE.EXPMARK_TYPE_BLACKCIRCLE:
      str = "●";
      break;
    default:
      str = "×";
      break;
    }
    return str;
  }

  //--------------------------------------------------
  // 馬場種類
  //--------------------------------------------------
  static public string getGroundTypeStr(DOCMParam.GROUND_TYPE ground_type, int courseID)
  {
    string str = string.Empty;
    switch (ground_type)
    {
    case DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF:
      str = "芝";
      break;
    case DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT:
      // Only course ID 18 relabels dirt as AW. Every other course, and every other ground type,
      // ignores courseID.
      if (courseID == 18) str = "AW";
      else str = "ダート";
      break;
    case DOCMParam.GROUND_TYPE.GROUND_TYPE_WOOD:
      str = "ウッドチップ";
      break;
    case DOCMParam.GROUND_TYPE.GROUND_TYPE_SLOPE:
      str = "坂路";
      break;
    default:
      str = "芝";
      break;
    }
    return str;
  }

  //--------------------------------------------------
  // 馬場種類
  //--------------------------------------------------
  static public string getGroundTypeShortStr(DOCMParam.GROUND_TYPE ground_type, int courseID)
  {
    // Short form of getGroundTypeStr with the same course-18 rule, so the two labels stay in step
    // for the same race.
    string str = string.Empty;
    switch (ground_type)
    {
    case DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF:
      str = "芝";
      break;
    case DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT:
      if (courseID == 18) str = "AW";
      else str = "ダ";
      break;
    case DOCMParam.GROUND_TYPE.GROUND_TYPE_WOOD:
      str = "ウ";
      break;
    case DOCMParam.GROUND_TYPE.GROUND_TYPE_SLOPE:
      str = "坂";
      break;
    default:
      str = "芝";
      break;
    }
    return str;
  }

  /// <summary>
  /// Takes no course ID, so a dirt track labelled AW still gets the dirt colour. An unknown ground
  /// type is green, while its label falls back to 芝.
  /// </summary>
  static public Color getGroundTypeStrColor(DOCMParam.GROUND_TYPE ground_type)
  {
    Color color = new Color();
    switch (ground_type)
    {
    case DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF:
      color = GameStatic.TextColorGlass;
      break;
    case DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT:
      color = GameStatic.TextColorDirt;
      break;
    case DOCMParam.GROUND_TYPE.GROUND_TYPE_WOOD:
      color = Color.red;
      break;
    case DOCMParam.GROUND_TYPE.GROUND_TYPE_SLOPE:
      color = Color.grey;
      break;
    default:
      color = Color.green;
      break;
    }
    return color;
  }

  //--------------------------------------------------
  // 内外
  //--------------------------------------------------
  static public string getInOutTypeStr(DOCMParam.INOUT_TYPE type)
  {
    // Only the outer-course value gives 外. Every other value gives an empty string, so callers can
    // append the result without a check.
    return type == DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT ? "外" : string.Empty;
  }


  //--------------------------------------------------
  // 性別を短い文字列で
  //--------------------------------------------------
  static public string getSexTypeStr(DOCMParam.SEX_TYPE sex_type)
  {
    // An unknown sex value falls back to セ, the same as a gelding.
    string str = string.Empty;
    switch (sex_type)
    {
    case DOCMParam.SEX_TYPE.SEX_TYPE_MALE:	// 牡
      str = "牡";
      break;
    case DOCMParam.SEX_TYPE.SEX_TYPE_FEMALE:		// めす
      str = "牝";
      break;
    case DOCMParam.SEX_TYPE.SEX_TYPE_GELD:	// 騸 (せん)
      str = "セ";
      break;
    default:
      str = "セ";
      break;
    }
    return str;
  }


	static public Color getSexTypeStrColor(DOCMParam.SEX_TYPE sex_type)
	{
		// Colours are built from 0–255 RGB components divided by 255. Gelding and unknown both
		// give green.
		Color color = new Color();
		switch (sex_type)
		{
		case DOCMParam.SEX_TYPE.SEX_TYPE_MALE:	// 牡
			color = new Color(145.0f/255.0f, 175.0f/255.0f, 255.0f/255.0f);
			break;
		case DOCMParam.SEX_TYPE.SEX_TYPE_FEMALE:		// めす
			color = new Color(255.0f/255.0f,  100.0f/255.0f,  120.0f/255.0f);
			break;
		case DOCMParam.SEX_TYPE.SEX_TYPE_GELD:	// 騸 (せん)
			color = Color.green;
			break;
		default:
			color = Color.green;
			break;
		}
		return color;
	}


  //--------------------------------------------------
  // 毛色
  //--------------------------------------------------
  static public string getFurColorTypeStr(DOCMParam.FURCOLOR_TYPE fur_type)
  {
    // Several coat enum values share one label, so the shown name is coarser than the stored type.
    // Anything not listed is shown as 特殊毛; isFurColorSpecial returns true for exactly that set.
    string str = string.Empty;
    switch (fur_type)
    {
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_CHESTNUT1:	// 栗毛
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_CHESTNUT2:
      str = "栗毛";
      break;
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_DARKCHESTNUT:
      str = "栃栗毛";
      break;
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_BAY1:	// 鹿毛
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_BAY2:
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_BAY3:
      str = "鹿毛";
      break;
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_DARKBAY1:	// 黒鹿毛
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_DARKBAY2:
      str = "黒鹿毛";
      break;
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_BROWN:
      str = "青鹿毛";
      break;
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_BLACK:
      str = "青毛";
      break;
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_GREY1:	// 芦毛
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_GREY2:
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_GREY3:
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_GREY4:
      str = "芦毛";
      break;
    default:
      str = "特殊毛";
      break;
    }
    return str;
  }


  /// <summary>
  /// Lists the same coat values that getFurColorTypeStr names explicitly and returns false for
  /// them. Any other value counts as special, so a new coat type added to the enum is special
  /// unless it is added here too.
  /// </summary>
  static public bool isFurColorSpecial(DOCMParam.FURCOLOR_TYPE fur_type)
  {
    switch (fur_type)
    {
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_CHESTNUT1:	// 栗毛
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_CHESTNUT2:
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_DARKCHESTNUT:
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_BAY1:	// 鹿毛
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_BAY2:
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_BAY3:
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_DARKBAY1:	// 黒鹿毛
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_DARKBAY2:
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_BROWN:
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_BLACK:
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_GREY1:	// 芦毛
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_GREY2:
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_GREY3:
    case DOCMParam.FURCOLOR_TYPE.FURCOLOR_TYPE_GREY4:
      return false;
    default:
      break;
    }
    return true;
  }
  
  static public string getFurColorStr(DOCMParam.FURCOLOR_TYPE fur_type)
  {
    // Values 0 to 243 are passed to docm.HorseStatus.get as an ID, and anything outside that
    // range, including negative casts, returns an empty string.
    int fcType = (int)fur_type;
    if (fcType >= 0 && fcType < 244)
    {
      return tormerex.HorseStatus.get((tormerex.HorseStatus.ID)fcType);
    }
    return string.Empty;
  }

  //--------------------------------------------------
  // グレード短い文字
  //--------------------------------------------------
  static public string getGradeTypeStrShort(DOCMParam.GRADE grade_type, bool isJpn)
  {
    // Short grade label. isJpn switches the G1 to G3 labels to the Jpn form, and MAIDEN, ALLOWANCE
    // and unknown grades give an empty string, so callers can treat empty as "no grade".
    string str = string.Empty;
    switch (grade_type)
    {
    case DOCMParam.GRADE.RACE_GRADE_G1:
      if (isJpn == false) str = "ＧⅠ";
      else str = "JpnⅠ";
      break;
    case DOCMParam.GRADE.RACE_GRADE_G2:
      if (isJpn == false) str = "ＧⅡ";
      else str = "JpnⅡ";
      break;
    case DOCMParam.GRADE.RACE_GRADE_G3:
      if (isJpn == false) str = "ＧⅢ";
      else str = "JpnⅢ";
      break;
    case DOCMParam.GRADE.RACE_GRADE_OPEN_SP:				// オープン特別
      str = "OP特";
      break;
    case DOCMParam.GRADE.RACE_GRADE_OPEN:					// オープン
      str = "OP";
      break;
    case DOCMParam.GRADE.RACE_GRADE_MAIDEN:
    case DOCMParam.GRADE.RACE_GRADE_ALLOWANCE:
      break;
    case DOCMParam.GRADE.RACE_GRADE_WORLDRACE:				// WORLDRACE
      str = "WORLDRACE";
      break;
    default:
      break;
    }
    return str;
  }

  //--------------------------------------------------
  // グレード
  //--------------------------------------------------
  static public string getGradeTypeStr(DOCMParam.GRADE grade_type, bool isJpn)
  {
    // Long grade label that differs from the short form only for the open grades.
    // getRaceResultString relies on its empty result for MAIDEN and ALLOWANCE to choose the layout
    // without a grade.
    string str = string.Empty;
    switch (grade_type)
    {
    case DOCMParam.GRADE.RACE_GRADE_G1:
      if (isJpn == false) str = "ＧⅠ";
      else str = "JpnⅠ";
      break;
    case DOCMParam.GRADE.RACE_GRADE_G2:
      if (isJpn == false) str = "ＧⅡ";
      else str = "JpnⅡ";
      break;
    case DOCMParam.GRADE.RACE_GRADE_G3:
      if (isJpn == false) str = "ＧⅢ";
      else str = "JpnⅢ";
      break;
    case DOCMParam.GRADE.RACE_GRADE_OPEN_SP:				// オープン特別
      str = "OPEN特別";
      break;
    case DOCMParam.GRADE.RACE_GRADE_OPEN:					// オープン
      str = "OPEN";
      break;
    case DOCMParam.GRADE.RACE_GRADE_MAIDEN:
    case DOCMParam.GRADE.RACE_GRADE_ALLOWANCE:
      break;
    case DOCMParam.GRADE.RACE_GRADE_WORLDRACE:				// WORLDRACE
      str = "WORLDRACE";
      break;
    default:
      break;
    }
    return str;
  }

  //--------------------------------------------------
  // 距離
  //--------------------------------------------------
  static public string getDistanceTypeStr(DOCMParam.DISTANCE_TYPE d_type)
  {
    // Distance bands not listed give an empty string.
    string str = string.Empty;
    switch (d_type)
    {
    case DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_SHORT:
      str = "短距離";
      break;
    case DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_MIDDLE:
      str = "中距離";
      break;
    case DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_LONG:
      str = "長距離";
      break;
    }
    return str;
  }

  //--------------------------------------------------
  // 芝状態
  //--------------------------------------------------
  static public string getRgcondStr(DOCMParam.GRCOND cond)
  {
    // Going conditions not listed give an empty string, while the colour method below falls back
    // to white for them.
    string str = string.Empty;
    switch (cond)
    {
    case DOCMParam.GRCOND.GRCOND_GOOD:			// 良
      str = "良";
      break;
    case DOCMParam.GRCOND.GRCOND_YIELDING:		// やや重
      str = "やや重";
      break;
    case DOCMParam.GRCOND.GRCOND_HEAVY:			// 重
      str = "重";
      break;
    }
    return str;
  }

  //--------------------------------------------------
  // 芝状態
  //--------------------------------------------------
  static public Color getRgcondStrColor(DOCMParam.GRCOND cond)
  {
    // Colour gets stronger as the going worsens. Good is white, slightly heavy yellow and heavy the
    // RGB value (255, 140, 0).
    Color color = new Color();
    switch (cond)
    {
    case DOCMParam.GRCOND.GRCOND_GOOD:			// 良
      color = Color.white;
      break;
    case DOCMParam.GRCOND.GRCOND_YIELDING:		// やや重
      color = Color.yellow;
      break;
    case DOCMParam.GRCOND.GRCOND_HEAVY:			// 重
      color = new Color(255.0f / 255.0f, 140.0f / 255.0f, 0.0f / 255.0f);
      break;
    default:
      color = Color.white;
      break;
    }
    return color;
  }

  //--------------------------------------------------
  // 性質
  //--------------------------------------------------
  static public string getCharacter(byte character)
  {
    // The raw byte is compared with the integer values of DOCMParam.CHARACTER_TYPE. Any other byte
    // is shown as 素直, the same as CHARACTER_MILD.
    switch (character)
    {
    case (byte)DOCMParam.CHARACTER_TYPE.CHARACTER_MILD:	return "素直";
    case (byte)DOCMParam.CHARACTER_TYPE.CHARACTER_WILD:	return "荒い";
    case (byte)DOCMParam.CHARACTER_TYPE.CHARACTER_COWARD:		return "臆病";
    }
    return "素直";
  }

  //--------------------------------------------------
  // 嗜好
  //--------------------------------------------------
  static public string getTaste(ulong uniqueId)
  {
    // Takes the horse's unique ID modulo 16, so the taste is fixed per horse and always an ID from
    // 0 to 15. For example, ID 35 gives index 3.
    ulong tasteIndex = uniqueId % 16;
    return tormerex.HorseTaste.get((tormerex.HorseTaste.ID)tasteIndex);
  }

  //--------------------------------------------------
  // 遺伝タイプ
  //--------------------------------------------------
  static public string getHeredityType(byte heredityType)
  {
    // BOTH gives an empty string and SIRE gives 父親似. Every other byte, not only DAM, gives 母親似.
    switch (heredityType)
    {
    case (byte)UmaData.HEREDITY_TYPE.BOTH:	return string.Empty;
    case (byte)UmaData.HEREDITY_TYPE.SIRE:	return "父親似";
    }
    return "母親似";
  }

  //-------------------------------------------------
  // レースプレイヤータイプとユーザータイプから文字列用の色を取得
  //-------------------------------------------------
  static public PLAYER_USER_TYPE_COLOR getPlayerUserTypeColorEnum(RACEPLAYER_TYPE ptype, DOCMParam.USER_TYPE utype, uint userID, uint clubID, uint ownClubID)
  {
    // Decides a player's display role in stages. A fixed system ID returns at once; then a
    // mode-specific rule runs for replay, club match or normal play. Last, friend, rival and
    // own-player flags overwrite the result, and a later flag wins. Several mode branches return
    // early and skip those overrides.
    PLAYER_USER_TYPE_COLOR type;

    // IDがSEGAなら他と見分けをつかなくする
    if (userID == USER_ID_SRA)
    {
      // Returns before any mode or flag check, so friend and own-player flags never apply to this
      // ID. Only the RIVAL bit is looked at.
      return ((ptype & RACEPLAYER_TYPE.PLAYER_TYPE_RIVAL) == RACEPLAYER_TYPE.PLAYER_TYPE_RIVAL) ? 
                  DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL : DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA;
    }

    // Default kept for any user type that no branch below matches, for example a replay player
    // that is neither HOST nor DATA, before the overrides run.
    type = PLAYER_USER_TYPE_COLOR.PUTCOLOR_OTHER;
    GameContext ctx = GameContext.instance;
    // In a replay, HOST and DATA players are classified only by club and returned at once, so they
    // never receive the friend, rival or own-player overrides.
    if (ctx.mIsReplay == true)
    {
      // リプレイならクラブに所属しているかで判定
      if (utype == DOCMParam.USER_TYPE.USER_TYPE_RACE_CPU)
      {
        // Club ID 0 means no club, so the player is split into ghost or ghost CPU by the user-ID
        // threshold. For example, user 12000 becomes GHOST and user 500 becomes GHOSTCPU.
        if (clubID == 0)
        {
          // CPU判定（クラブなし）
          type = (userID >= DOCMStringUtil.USER_ID_USER) ? PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOST : PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOSTCPU;
        }
        else
        {
          // リプレイはクラブのメンバー
          type = (clubID == ownClubID) ?  PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_MEMBER : PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE;
        }
        return type;
      }
      else if (utype == DOCMParam.USER_TYPE.USER_TYPE_RACE_USER)
      {
        // DGなどはクラブのみ
        type = (clubID == ownClubID) ?
                  DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_MEMBER : DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE;
        // A DATA player in a replay is only ever a club member or the opposing club. An ownClubID
        // of 0 matches other players with clubID 0 and makes them members.
        return type;
      }
    }
    else if (ctx.mIsClubMatch == true)
    {
      // クラブマッチならクラブを見て判定

      // 1: CPU判定
      if (utype == DOCMParam.USER_TYPE.USER_TYPE_RACE_CPU)
      {
        // If the local player has no club, every host-type player is a ghost or ghost CPU by ID.
        // Host players outside the CPU club get the same split, and only the CPU club returns at
        // once as the opposing club.
        if (ownClubID == 0)
        {
          // 自分がクラブなし.データクラブ側
          type = (userID >= DOCMStringUtil.USER_ID_USER) ? PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOST : PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOSTCPU;
        }
        else if (clubID != CPU_DEVIVER_CLUB_ID)
        {
          // ユーザ
          type = (userID >= DOCMStringUtil.USER_ID_USER) ? PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOST : PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOSTCPU;
        }
        else
        {
          // data
          type = DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE;
          // Returns early, so a host player in the CPU club keeps CLUB_OPPOSITE even if the friend
          // or rival flags are set.
          return type;
        }
      }

      // Checked after the HOST block. A host player left as ghost or ghost CPU falls through this
      // test and goes on to the overrides, while a DATA player returns here.
      if (utype == DOCMParam.USER_TYPE.USER_TYPE_RACE_USER)
      {
        // 自分判定
        if (userID == ctx.mUserData.mUserID)
        {
          type = DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_MINE;
        }
        else
        {
          type = (clubID == ownClubID) ?
              DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_MEMBER : DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE;
        }
        return type;
      }
    }
    else
    {
      // Normal mode. HOST players are ghost or ghost CPU by the ID threshold, and DATA players are
      // MINE if the ID is the local user's, otherwise USER. Neither returns early, so the
      // overrides below can still replace the role.
      if (utype == DOCMParam.USER_TYPE.USER_TYPE_RACE_CPU)
			{
			  type = (userID >= DOCMStringUtil.USER_ID_USER) ?
                  DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOST : DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOSTCPU;
			}
			if (utype == DOCMParam.USER_TYPE.USER_TYPE_RACE_USER)
      {
        // 自分判定
        if (userID == ctx.mUserData.mUserID)
        {
          type = DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_MINE;
        }
        else
        {
          type = DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER;
        }
      }
    }

    // 上書き処理
    if ((ptype & RACEPLAYER_TYPE.PLAYER_TYPE_FRIEND) == RACEPLAYER_TYPE.PLAYER_TYPE_FRIEND)
    {
      // フレンド
      type = DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_FRIEND;
    }
    // The rival override splits on the ID threshold. Below it the role becomes RIVAL, and at or
    // above it the next check makes it USER_RIVAL. Either one replaces FRIEND if both bits are
    // set.
    if (((ptype & RACEPLAYER_TYPE.PLAYER_TYPE_RIVAL) == RACEPLAYER_TYPE.PLAYER_TYPE_RIVAL) && userID < DOCMStringUtil.USER_ID_USER)
    {
      // ライバル（（仮）とりあえずCPUは白色）
      type = DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL;
    }

    // 7: ユーザーライバル
    if (((ptype & RACEPLAYER_TYPE.PLAYER_TYPE_RIVAL) == RACEPLAYER_TYPE.PLAYER_TYPE_RIVAL) && userID >= DOCMStringUtil.USER_ID_USER)
    {
      type = DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER_RIVAL;
    }

    // 自分(ワタシはP2P戦以外）
    if (ctx.m_is_p2p == false && (ptype & RACEPLAYER_TYPE.PLAYER_TYPE_USER) == RACEPLAYER_TYPE.PLAYER_TYPE_USER)
    {
      // Applied last, so the MINE bit beats friend and rival, but only outside p2p play. For
      // example, a p2p player with the MINE and RIVAL bits and ID 15000 ends as USER_RIVAL.
      type = DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_MINE;
	  }
	  return type;
  }

  static public Color getPlayerUserTypeFontColor(PLAYER_USER_TYPE_COLOR type)
  {
    // Starts from white with alpha 1, so any role not given its own colour, including unknown
    // values, stays white. Only MINE, FRIEND and the system roles change the RGB components.
    Color def = Color.white;

    switch (type)
    {
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_MINE:  // 自分
      def.a = 1.0f;
      def.r = 1.0f;
      def.g = 230.0f / 255;
      def.b = 5.0f / 255;
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL:  // ライバル
      def = Color.white;
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_FRIEND:  // フレンド
      def.a = 1.0f;
      def.r = 152.0f / 255;
      def.g = 230.0f / 255;
      def.b = 186.0f / 255;
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOST:  // GHOST_REPLAY
      def = Color.white;
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOSTCPU:  // GHOST_CP
      def = Color.gray;
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA:  // システム
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL:  // システムライバル
      def.a = 1.0f;
      def.r = 210.0f / 255;
      def.g = 210.0f / 255;
      def.b = 210.0f / 255;
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER_RIVAL: // ユーザーライバル
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_MEMBER: // クラブ：メンバー
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE: // クラブ：対戦クラブ
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER:  // ユーザー
      def = Color.white;
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_OTHER:  // その他
      def = Color.grey;
      break;
    default:
      break;
    }
    return def;
  }

  static public Color getPlayerUserTypeFontColorBase(PLAYER_USER_TYPE_COLOR type, bool isBlack)
  {
    // Background or base colour for each role. Starting from white keeps alpha at 1, since the
    // cases only overwrite r, g and b.
    Color def = Color.white;

    switch (type)
    {
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_MINE:  // 自分
      def.r = 0.0f;
      def.g = 138.0f / 255;
      def.b = 255.0f / 255;
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL:  // ライバル
      def.r = 81.0f / 255;
      def.g = 49.0f / 255;
      def.b = 77.0f / 255;
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_FRIEND:  // フレンド
      // isBlack changes only the friend colour, to a slightly darker green; every other role
      // ignores it.
      if (!isBlack) {
        def.r =  26.0f / 255;
        def.g =  87.0f / 255;
        def.b =  45.0f / 255;
      }
      else {
        def.r =  16.0f / 255;
        def.g =  71.0f / 255;
        def.b =  38.0f / 255;
      }
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOST:  // GHOST_REPLAY
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOSTCPU:  // GHOST_CP
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA:  // システム
      def = Color.white;
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL:  // システムライバル
      def.r = 171.0f / 255;
      def.g =  59.0f / 255;
      def.b =  63.0f / 255;
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER_RIVAL: // ユーザーライバル
      def.r = 143.0f / 255;
      def.g = 131.0f / 255;
      def.b = 0.0f;
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_MEMBER: // クラブ：メンバー
      def.r = 0.0f;
      def.g = 138.0f / 255;
      def.b = 255.0f / 255;
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE: // クラブ：対戦クラブ
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER:  // ユーザー
      def.r = 171.0f / 255;
      def.g = 59.0f / 255;
      def.b = 63.0f / 255;
      break;
    case PLAYER_USER_TYPE_COLOR.PUTCOLOR_OTHER:  // その他
    default:
      def = Color.white;
      break;
    }
    return def;
  }

  //
  static public string getDiffEnumStr(int num)
  {
    // Margin labels ordered from smallest to largest gap. The index is the margin code, so 8 gives
    // 1 length and 22 gives 大差.
    string [] en = {
      "同着",     // ID: 0
      "ハナ",     // ID: 1
      "短頭",     // ID: 2
      "頭",     // ID: 3
      "短首",     // ID: 4
      "首",     // ID: 5
      "1/2",    // ID: 6
      "3/4",    // ID: 7
      "1",      // ID: 8
      "1 1/4",  // ID: 9
      "1 1/2",  // ID: 10
      "1 3/4",  // ID: 11
      "2",        // ID: 12
      "2 1/2",        // ID: 13
      "3",        // ID: 14
      "3 1/2",        // ID: 15
      "4",        // ID: 16
      "5",        // ID: 17
      "6",        // ID: 18
      "7",        // ID: 19
      "8",        // ID: 20
      "9",        // ID: 21
      "大差",       // ID: 22
    };

    // Codes at or past the end of the table fall back to index 0 (同着). A negative code is not
    // clamped and throws IndexOutOfRangeException.
    if (en.Length <= num)
      num = 0;
    return en[num];
  }

  //
  static public string getEarningStr(uint earning, bool is_horse, EARNING_KERNING_TYPE kerning_type)
  {
    // The input counts in units of 10万. The remainder modulo 1000, times 10, gives the 万 part, and
    // earning / 1000 gives the 億 part, kept below 10000. earning / 10,000,000 gives the 兆 part.
    // For example, 12345 gives 12億 and 3450万.
    uint man = (earning % 1000) * 10;
    uint oku = (earning / 1000) % 10000;
    uint cho = earning / 10000 / 1000;
    // Empties the shared builder so nothing from an earlier call stays in the result.
    GameStatic.TempStrBuilder.Length = 0;
    // The horse form has no 兆 column and shows the 億 part modulo 10000 as it is, so horse earnings
    // of 1兆 or more lose that part.
    if (is_horse)
    {
      if (oku == 0)
      {
        // Five spaces stand in for an empty unit so numbers line up in columns, except in LEFT
        // mode, which prints nothing for the empty unit.
        if (kerning_type != EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_LEFT) GameStatic.TempStrBuilder.Append("     ");
      }
      else
      {
        if (kerning_type == EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_LEFT)
          GameStatic.TempStrBuilder.AppendFormat("{0}億", oku);
        else
          GameStatic.TempStrBuilder.AppendFormat("{0,3}億", oku);
      }
    }
    else
    {
      if (cho == 0)
      {
        if (kerning_type != EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_LEFT) GameStatic.TempStrBuilder.Append("     ");
      }
      else
      {
        // The 兆 field is always padded to width 3, even in LEFT mode, unlike the 億 field in the
        // horse branch.
        GameStatic.TempStrBuilder.AppendFormat("{0,3}兆", cho);
      }
      if (kerning_type == EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_SPACE) GameStatic.TempStrBuilder.Append(DOCMStringUtil.Space);
      if (oku == 0)
      {
        if (kerning_type != EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_LEFT) GameStatic.TempStrBuilder.Append("     ");
      }
      else
      {
        GameStatic.TempStrBuilder.AppendFormat("{0,4}億", oku);
      }
    }
    if (kerning_type == EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_SPACE) GameStatic.TempStrBuilder.Append(DOCMStringUtil.Space);
    // A zero 万 part is left out unless the whole amount is zero, so 1000 units prints only the 億
    // part while 0 prints "   0万".
    if (man > 0)
      GameStatic.TempStrBuilder.AppendFormat("{0,4}万", man);
    else if (earning == 0)
      GameStatic.TempStrBuilder.Append("   0万");
    return GameStatic.TempStrBuilder.ToString();
  }

  //
  static public string getEPString(uint ep)
  {
    // Builder comes from GameStatic.getTempStrBuilder. For example, ep 120 gives "EP 120pt".
    StringBuilder sb = GameStatic.getTempStrBuilder();
    sb.AppendFormat("EP {0}pt", ep);
    return sb.ToString();
  }

  static public string getTimeString(DateTime date)
  {
    // In a .NET custom format string, "/" and ":" are replaced by the current culture's date and
    // time separators, so the output depends on the device culture.
    return date.ToString("yyyy/MM/dd HH:mm");
  }

  // 半角スペースが英語では折り返しの原因になってしまうので
  // (多言語化の際にスクリプトで対応を求めないようにしてくだされ. (2016/12/04 Fri) )
  static public string getTimeStringMultiLine(DateTime date)
  {
    return date.ToString("yyyy/MM/dd\nHH:mm");
  }

  //
  static public string getTrainTimeString(DateTime date)
  {
    // Month and day on the first line and the deadline time on the second, followed by まで. The
    // full-width colon is copied literally, not replaced by the culture separator.
    return date.ToString("MM/dd\nHH：mmまで");
  }

  // 
  static public string getTrainTimeSpanString(TimeSpan span)
  {
    // Negative parts are clamped to 0, so an expired span shows 00分 instead of a negative value.
    int day = Mathf.Max(span.Days, 0);
    int hour = Mathf.Max(span.Hours, 0);
    int min = Mathf.Max(span.Minutes, 0);
    StringBuilder sb = GameStatic.getTempStrBuilder();
    // Seven or more days shows a flat 1週間. Two to six days shows zero-padded days such as 03日, and
    // exactly one day shows 24時間 whatever the hours. Under a day shows hours and minutes, or just
    // minutes when the hours are 0.
    if (7 <= day) sb.Append("1週間");
    else if (1 < day) sb.AppendFormat("{0:D2}日", day);
    else if (day == 1) sb.Append("24時間");
    else if (0 < hour) sb.AppendFormat("{0:D2}時間{1:D2}分", hour, min);
    else sb.AppendFormat("{0:D2}分", min);
    return sb.ToString();
   }

   static public string getOwnerRankExpString(uint exp, out uint rank, out float currentPercent)
  {
    GameStatic.TempStrBuilder.Length = 0;
    int next, now;
    // Looks up the rank for the total exp and the exp thresholds of the current and next rank. A
    // negative next value means there is no next rank.
    OwnerRankExpTable.GetRankNextExp(out rank, out next, out now, exp);
    int need = next - now;
    // Keeps need at least 1 so the percentage below never divides by zero when the thresholds are
    // equal.
    if (need <= 0) {
      need = 1;
    }
    int have = (int)(exp - now);
    currentPercent = 0.0f;
    // With a next rank, shows progress inside the current rank. For example, exp 150, now 100 and
    // next 300 give "50/200" and 0.25. Without one it shows "have/-" and the percentage stays 0.
    if (0 <= next)
    {
      GameStatic.TempStrBuilder.AppendFormat("{0}/{1}", have, need);
      currentPercent = (float)have / (float)need;
    }
    else
    {
      GameStatic.TempStrBuilder.AppendFormat("{0}/-", have);
    }
    return GameStatic.TempStrBuilder.ToString();
  }

  //
  static public string getCategoryName(ObjectParam.OBJECT_CATEGORY category)
  {
    // Casts the category straight to an index into CategoryNameTable, with no range check.
    return CategoryNameTable[ (int)category ];
  }

  //
  static public string getRealCPNumString(uint number, bool safix)
  {
    // safix adds a CP suffix and prefix adds a leading x; with the flag off, only the bare number
    // is returned.
    if (safix)
    {
      GameStatic.TempStrBuilder.Length = 0;
      GameStatic.TempStrBuilder.AppendFormat("{0}CP", number);
      return GameStatic.TempStrBuilder.ToString();
    }
    return number.ToString();
  }

  //
  static public string getItemNumString(uint number, bool prefix)
  {
    if (prefix)
    {
      GameStatic.TempStrBuilder.Length = 0;
      GameStatic.TempStrBuilder.AppendFormat("x{0}", number);
      return GameStatic.TempStrBuilder.ToString();
    }
    return number.ToString();
  }

  //
  static public string getTimeString(uint time)
  {
    // Casts the uint time to int and delegates the formatting to RaceUtil.getTimeString.
    return RaceUtil.getTimeString( (int)time );
  }

  //
  static public string getBuyStatusString(BuyStatus status)
  {
    // Indexes BuyStatusTable by the enum's integer value; values outside 0 to 2 throw.
    return BuyStatusTable[(int)status];
  }

  //
  static public string getShopLimitTimeString(TimeSpan span)
  {
    GameStatic.TempStrBuilder.Length = 0;
    // The checks go from coarsest to finest. Seven or more days returns a fixed label without
    // using the builder, and under that the string holds every unit from the largest non-zero one
    // down to seconds. For example, 1.5 days gives 1日12時間00分00秒.
    if (span.TotalDays >= 7)
      return "7日以上";
    else if (span.TotalDays >= 1)
      GameStatic.TempStrBuilder.AppendFormat("{0}日{1:D2}時間{2:D2}分{3:D2}秒", span.Days, span.Hours, span.Minutes, span.Seconds);
    else if (span.TotalHours >= 1)
      GameStatic.TempStrBuilder.AppendFormat("{0:D2}時間{1:D2}分{2:D2}秒", span.Hours, span.Minutes, span.Seconds);
    else if (span.TotalMinutes >= 1)
      GameStatic.TempStrBuilder.AppendFormat("{0:D2}分{1:D2}秒", span.Minutes, span.Seconds);
    else
      GameStatic.TempStrBuilder.AppendFormat("{0:D2}秒", span.Seconds);
    return GameStatic.TempStrBuilder.ToString();
  }

  /// <summary>            他言語にメッセージしない - 親コールで                
  /// レース結果の時刻フォーマット変換
  /// </summary>
  /// <param name="dtime"></param>
  static public string getVSData_datetime(DateTime dtime, int i)
  {
    // Date only, with year, month and day written in Japanese units and no zero padding.
    return dtime.ToString("yyyy年M月d日");
  }

  /// <summary>
  /// レースの時間を求めてフォーマット
  /// </summary>
  /// <param name="dtime"></param>
  /// <param name="i"></param>
  /// <returns></returns>
  static public string getRaceTimestring_datetime(DateTime dtime, int i)
  {
    // i picks the format: 1 is month, day and time; 2 is time only; 3 is the full date; 4 is the
    // dashed numeric date. Any other value falls back to the same format as 1.
    if (i == 1)
    { return dtime.ToString("M月d日HH時mm分"); }
    else if (i == 2)
    { return dtime.ToString("HH時mm分"); }
    else if (i == 3)
    { return dtime.ToString("yyyy年M月d日"); }
    else if (i == 4)
    { return dtime.ToString("yyyy-M-d"); }

    return dtime.ToString("M月d日HH時mm分");
  }


  /// <summary>
  /// レースの時間を求めてフォーマット
  /// </summary>
  /// <param name="dtime"></param>
  /// <param name="i"></param>
  /// <returns></returns>
  static public string getRaceTimestring_data(TimeSpan span)
  {
    GameStatic.TempStrBuilder.Length = 0;
    // Any span of a full day or more returns the fixed 1日以上 label. Shorter spans show hours and
    // minutes, then minutes only, then seconds only.
    if (span.TotalDays >= 1)
      return "1日以上";
    else if (span.TotalDays >= 1)
      GameStatic.TempStrBuilder.AppendFormat("{0}日{1:D2}時間{2:D2}分", span.Days, span.Hours, span.Minutes, span.Seconds);
    else if (span.TotalHours >= 1)
      GameStatic.TempStrBuilder.AppendFormat("{0:D2}時間{1:D2}分", span.Hours, span.Minutes, span.Seconds);
    else if (span.TotalMinutes >= 1)
      GameStatic.TempStrBuilder.AppendFormat("{0:D2}分", span.Minutes, span.Seconds);
    else
      GameStatic.TempStrBuilder.AppendFormat("{0:D2}秒", span.Seconds);
    return GameStatic.TempStrBuilder.ToString();
  }

  /// <summary>
  /// レースの時間を求めてフォーマット
  /// </summary>
  /// <param name="dtime"></param>
  /// <param name="i"></param>
  /// <returns></returns>
  static public string getRaceTimestring_data_passport(TimeSpan span, string text)
  {
    GameStatic.TempStrBuilder.Length = 0;
    // More than 365 days counts as owned for good and shows 購入済. From two days the label is text
    // plus whole days, and from one day it adds hours. Under that it shows hours, minutes or
    // seconds, each after text.
    if (span.TotalDays > 365)
      GameStatic.TempStrBuilder.AppendFormat("購入済");
    else if (span.TotalDays >= 2)
      GameStatic.TempStrBuilder.AppendFormat("{0}{1}日", text, span.Days);
    else if (span.TotalDays >= 1)
      GameStatic.TempStrBuilder.AppendFormat("{0}{1}日{2:D2}時間", text, span.Days, span.Hours, span.Minutes, span.Seconds);
    else if (span.TotalHours >= 1)
      GameStatic.TempStrBuilder.AppendFormat("{0}{1:D2}時間", text, span.Hours, span.Minutes, span.Seconds);
    else if (span.TotalMinutes >= 1)
      GameStatic.TempStrBuilder.AppendFormat("{0}{1:D2}分", text, span.Minutes, span.Seconds);
    else
      GameStatic.TempStrBuilder.AppendFormat("{0}{1:D2}秒", text, span.Seconds);
    return GameStatic.TempStrBuilder.ToString();
  }

  /// <summary>
  /// レースの時間を求めてフォーマット
  /// </summary>
  /// <param name="dtime"></param>
  /// <param name="i"></param>
  /// <returns></returns>
  static public string getRaceTimestring_data_passport_count(TimeSpan span, string text)
  {
    GameStatic.TempStrBuilder.Length = 0;
    // Counts in whole days only: more than 365 days is 購入済, one day or more is text plus days, and
    // less than a day is 最終日. Because that last format has no placeholders, text and the other
    // arguments don't appear in it.
    if (span.TotalDays > 365)
      GameStatic.TempStrBuilder.AppendFormat("購入済");
    else if (span.TotalDays >= 1)
      GameStatic.TempStrBuilder.AppendFormat("{0}{1}日", text, span.Days);
    else
      GameStatic.TempStrBuilder.AppendFormat("最終日", text, span.Hours, span.Minutes, span.Seconds);

    return GameStatic.TempStrBuilder.ToString();
  }

  /// <summary>
  /// レースの時間を求めてフォーマット
  /// </summary>
  /// <param name="dtime"></param>
  /// <param name="i"></param>
  /// <returns></returns>
  static public string getRaceLimitTimeString(TimeSpan span)
  {
    GameStatic.TempStrBuilder.Length = 0;
    // Seconds are never shown. Under an hour the result is minutes only, so a span of 45 seconds
    // gives 00分.
    if (span.TotalDays >= 1)
      GameStatic.TempStrBuilder.AppendFormat("{0}日{1:D2}時間{2:D2}分", span.Days, span.Hours, span.Minutes);
    else if (span.TotalHours >= 1)
      GameStatic.TempStrBuilder.AppendFormat("{0:D2}時間{1:D2}分", span.Hours, span.Minutes);
    else
      GameStatic.TempStrBuilder.AppendFormat("{0:D2}分",span.Minutes);
    return GameStatic.TempStrBuilder.ToString();
  }

  //
  static public string getRaceTimePeriod(DateTime from, DateTime to)
  {
    StringBuilder sb = GameStatic.getTempStrBuilder();
    // Month and day are space-padded to width 2 and hours and minutes zero-padded. The weekday
    // comes from DayOfWeekJPN, giving for example " 4/ 7(月) 09:00～ 4/14(月) 21:00".
    sb.AppendFormat("{0,2}/{1,2}({2}) {3:D2}:{4:D2}～{5,2}/{6,2}({7}) {8:D2}:{9:D2}",
      from.Month, from.Day, DayOfWeekJPN[ (int)from.DayOfWeek ], from.Hour, from.Minute,
      to.Month, to.Day, DayOfWeekJPN[ (int)to.DayOfWeek ], to.Hour, to.Minute );
    return sb.ToString();
  }

  //
  static public string getRaceTimeShortPeriod(DateTime from, DateTime to)
  {
    StringBuilder sb = GameStatic.getTempStrBuilder();
    // Shows only the start and end times of day, zero-padded; the dates are dropped.
    sb.AppendFormat("{0:D2}:{1:D2}～{2:D2}:{3:D2}", from.Hour, from.Minute, to.Hour, to.Minute);
    return sb.ToString();
  }

  //
  static public string getDatePeriod(DateTime from, DateTime to)
  {
    StringBuilder sb = GameStatic.getTempStrBuilder();
    // Month and day of both ends, zero-padded to two digits.
    sb.AppendFormat("{0:D2}/{1:D2}～{2:D2}/{3:D2}", from.Month, from.Day, to.Month, to.Day);
    return sb.ToString();
  }

  static public string getSeparatedNumString(uint value)
  {
    // N0 gives the current culture's digit grouping with no decimals, for example 1,234,567 under
    // a Japanese or English culture.
    return value.ToString("N0");
  }

  //
  static public string getTotalRecord(uint win, uint run)
  {
    // Number of runs comes first, then wins, each space-padded to width 2. For example, 5 runs and
    // 2 wins give " 5戦 2勝".
    return string.Format("{0,2}戦{1,2}勝", run, win);
  }

  //
  static public string getBreedingCount(PlayData data)
  {
    return string.Format("{0}頭", data.mBreedingCount);
  }

  //
  static public string getWinString(uint win)
  {
    return string.Format(WinFormat, win);
  }

  //
  static public string getWinG1String(PlayData data)
  {
    // Wraps the player's win flags in a BitArray and hands them to the BitArray overload, which
    // lists G1 race names.
    System.Collections.BitArray bitArray = new System.Collections.BitArray(data.mRaceWinFlag);
    return getWinG1String( bitArray );
  }

  //
  static public byte[] combine(byte[] first, byte[] second)
  {
    // Returns a new array holding all of first followed by all of second; neither input is
    // changed.
    byte[] ret = new byte[first.Length + second.Length];
    Buffer.BlockCopy(first, 0, ret, 0, first.Length);
    Buffer.BlockCopy(second, 0, ret, first.Length, second.Length);
    return ret;
  }

  //
  static public string getWinG1String(ulong[] g1WinFlag)
  {
    // Joins the two 64-bit words into 16 bytes with BitConverter, which follows the platform byte
    // order, giving a 128-bit set. On a little-endian platform, bit 0 of g1WinFlag[0] becomes race
    // index 0 and bit 0 of g1WinFlag[1] becomes index 64.
    System.Collections.BitArray bitArray = new System.Collections.BitArray( combine( System.BitConverter.GetBytes(g1WinFlag[0]),System.BitConverter.GetBytes(g1WinFlag[1]) ) );

    return getWinG1String( bitArray );
  }

  static public string getWinG1String(System.Collections.BitArray bitArray)
  {
    // Each bit position is used as a race program ID. A set bit adds the race's short name on its
    // own line, but only if the program exists and is graded G1.
    DOCMParam rp = GameContext.instance.mRaceParam;
    StringBuilder sb = GameStatic.TempStrBuilder;
    sb.Length = 0;
    uint index = 0;
    foreach (bool bit in bitArray)
    {
      DOCMParam.RaceProgram raceProgram;
      if (bit == true)
      {
        if (rp.TryGetRaceProgram(index, out raceProgram) && raceProgram.mRaceGrade == DOCMParam.GRADE.RACE_GRADE_G1)
        {
          sb.AppendLine(raceProgram.mRaceNameShort);
        }
      }
      // The index moves forward for every bit, set or not, so the position in the array stays tied
      // to the race ID.
      ++index;
    }
    return sb.ToString();
  }

  //
  static public string getItemAddParamString(AddParams.AddParamInfo parms)
  {
    StringBuilder sb = GameStatic.TempStrBuilder;
    sb.Length = 0;
    int markIndex;

    for (int i = 0; i < AddPatternLabel.Length; ++i)
    {
      // A negative value indexes the minus marks by (-value + 1) >> 1, clamped to the last entry.
      // Every entry is ▼, so the result is the same for any negative value.
      if (parms.mAddParam[i] < 0)
      {
        markIndex = ((-parms.mAddParam[i] + 1) >> 1);
        if (markIndex >= AddPatternMinus.Length)
        {
          markIndex = AddPatternMinus.Length - 1;
        }
        sb.Append(AddPatternMinus[markIndex]);
      }
      else
      {
        // A non-negative value is halved rounding up. For example, 3 gives (3 + 1) >> 1 = 2 and
        // prints ○, and 9 gives 5, clamped to 3 for ◎.
        markIndex = ((parms.mAddParam[i] + 1) >> 1);
        if (markIndex >= AddPatternMark.Length)
        {
          markIndex = AddPatternMark.Length - 1;
        }
        sb.Append(AddPatternMark[markIndex]);
      }
    }
    return sb.ToString();
  }

  //
  static public string getItemAddParamStringForRaceReward(AddParams.AddParamInfo parms, bool preLineFeed)
  {
    // Same mark rules as getItemAddParamString, but each mark gets its label and a colon, and the
    // entries are joined with commas. preLineFeed starts the text with a newline so it can follow
    // earlier text.
    StringBuilder sb = GameStatic.TempStrBuilder;
    sb.Length = 0;
    if (preLineFeed) sb.AppendLine();
    int markIndex;
    for (int i = 0; i < AddPatternLabel.Length; ++i)
    {
      sb.Append(AddPatternLabel[i]);
      sb.Append(':');
      if (parms.mAddParam[i] < 0)
      {
        markIndex = ((-parms.mAddParam[i] + 1) >> 1);
        if (markIndex >= AddPatternMinus.Length)
        {
          markIndex = AddPatternMinus.Length - 1;
        }
        sb.Append(AddPatternMinus[markIndex]);
      }
      else
      {
        markIndex = ((parms.mAddParam[i] + 1) >> 1);
        if (markIndex >= AddPatternMark.Length)
        {
          markIndex = AddPatternMark.Length - 1;
        }
        sb.Append(AddPatternMark[markIndex]);
      }
      // No separator after the sixth entry, so the text ends with a mark, not a comma.
      if (i < (AddPatternLabel.Length - 1)) sb.Append(", ");
    }
    return sb.ToString();
  }

	// 確率
	static public string getFacilityTrainChanceString(int level)
	{
		// 施設のトレーニングの成功確率：大当たりブースト考慮版
		return TrainingParam.GetTrainingPerfectChance(level, (int)GameContext.instance.mUserData.mTrainingBoost).ToString("F1")+"%";
	}

  // 
  static public string getOwnerNickName(ushort [] nickName)
  {
    // The first element is resolved as the prefix part and the second as the suffix part; the
    // array needs at least two elements.
    ushort prefix = ObjectUtil.getNickNameType( nickName[0], true );
    ushort safix  = ObjectUtil.getNickNameType( nickName[1], false );
    return getOwnerNickNameFromObjectType(prefix, safix);
  }

  //
  static public string getOwnerNickNameFromObjectType(ushort prefix, ushort safix)
  {
    // Looks up each object type's display name and joins them without a space. A part with no
    // object entry is skipped, so the result can be only one part or empty.
    ObjectParam op = GameContext.instance.mObjectParam;
    ObjectParam.ObjectInfo info0, info1;
    StringBuilder sb = GameStatic.TempStrBuilder;
    sb.Length = 0;
    if (op.TryGetObjectInfo((OBJECT_TYPE)prefix, out info0))
    {
      sb.Append(info0.mName);
    }
    if (op.TryGetObjectInfo((OBJECT_TYPE)safix, out info1))
    {
      sb.Append(info1.mName);
    }
    return sb.ToString();
  }


  //--------------------------------------------------
  // 性別を短い文字列で
  //--------------------------------------------------
  static public string getSexTypeStr2(byte type)
  {
    // Numeric sex code, different from DOCMParam.SEX_TYPE: 1 is male, 2 female and 3 gelding.
    switch (type)
    {
    case 1:
      return "牡馬";
    case 2:
      return "牝馬";
    case 3:
      return "せん馬";
    }
    return "牝馬";  // 不明値はメス扱い
  }

  /// <summary>
  /// Ordered from hardest to easiest, with DIFF_MAX counting the real ranks (11). getDifficulty
  /// uses it as a loop stop and getDifficultyStr3 as a clamp.
  /// </summary>
  public enum RACE_DIFFICULTY
  {
    DIFF_SSS = 0,
    DIFF_SS,
    DIFF_S,
    DIFF_AAA,
    DIFF_AA,
    DIFF_A,
    DIFF_B,
    DIFF_C,
    DIFF_D,
    DIFF_E,
    DIFF_F,
    DIFF_MAX
  }

  //
  static public RACE_DIFFICULTY getDifficulty(uint raceID, DOCMParam.GRADE grade, uint rating)
  {
    RACE_DIFFICULTY diff = RACE_DIFFICULTY.DIFF_F;
    // 0: SSS, 1: SS, 2: S, 3: AAA, 4: AA, 5: A, 6: B, 7: C, 8: D, 9: E, 10: F(MAX)
    int[] Table = {1458, 1357, 1236, 1164, 1091, 975, 860, 716, 573, 501, 275};
    // The race's power comes from its ID, grade and rating. Table holds descending thresholds, and
    // rank i is chosen when power is greater than Table[i + 1], so Table[0] is never compared.
    int power = DOCMParam.GetPowerOfRace((int)raceID, grade, (int)rating);
    // For example, power 1300 fails against 1357 at i = 0 but beats 1236 at i = 1, giving DIFF_SS.
    // Power 500 first beats 275 at i = 9, giving DIFF_E. Power 275 or less reaches i = 10 and gets
    // DIFF_F.
    for (int i = 0; i < 11; ++i)
    {
      if ((i + 1) >= (int)RACE_DIFFICULTY.DIFF_MAX)
      {
        diff = RACE_DIFFICULTY.DIFF_F;
        break;
      }
      if (power > Table[i + 1])
      {
        diff = (RACE_DIFFICULTY)i;
        break;
      }
    }
    return diff;
  }

  //
  static public string getDifficultyStr3(uint raceLevel)
  {
    // Values of 11 or more are clamped to 10, the last label F. The index goes straight into the
    // label table, so 0 gives EX and 1 gives SSS.
    if ((uint)RACE_DIFFICULTY.DIFF_MAX <= raceLevel) raceLevel = (uint)RACE_DIFFICULTY.DIFF_F;
    string[] Table = {"EX", "SSS", "SS", "S", "AA", "A", "B", "C", "D", "E", "F" };
    return Table[raceLevel];
  }

  //
  static public string getRaceHorseLevel(uint raceHorseLevel, string safix)
  {
    // raceHorseLevel is used directly as an index with no range check, so it must be below 17. The
    // output is z followed by the table entry and the given suffix.
    string[] Table = {"a-d", "c-e", "d-f", "e-h", "g-j", "i-k", "j-l", "k-n", "m-o", "n-p", "o-q", "p-r", "q-s", "r-t", "s-t", "s-u", "t-u"};
    StringBuilder sb = GameStatic.getTempStrBuilder();
    sb.AppendFormat("z{0}{1}", Table[raceHorseLevel], safix);
    return sb.ToString();
  }

  //
  static public string getRaceHorseLevelCPU(uint raceHorseLevel, string safix)
  {
    // CPU version of getRaceHorseLevel with its own 20-entry table, so raceHorseLevel must be
    // below 20.
    string[] Table = { " a ", " -b", " -c", " -d", " -e", " -f", " -g", " -h", " -i", " -j", " -k", " -l", " -m", " -n", " -o", " -p", " -q", " -r", " -s", " -t"};
    StringBuilder sb = GameStatic.getTempStrBuilder();
    sb.AppendFormat("z{0}{1}", Table[raceHorseLevel], safix);
    return sb.ToString();
  }

  //
  static public string getRaceResultString(string horseName, DOCMParam.RaceProgram raceProgram, byte rank, RaceCategory category, string raceName)
  {
    string gradeType = string.Empty;
    // The race's short name is the default title. The category switch can replace it with a fixed
    // event title, and a non-empty raceName replaces whatever the switch chose.
    string raceNameShort = raceProgram.mRaceNameShort;
    // 任意
    switch (category)
    {
    // 個別レース名
    case RaceCategory.RACE_CATEGORY_FRIEND_MATCH: // フレンド
      raceNameShort = "フレンドレース";
      break;
    case RaceCategory.RACE_CATEGORY_CARNIVAL_MATCH: // スペシャル
      raceNameShort = "スペシャルレース";
      break;
    case RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH: // ピナクル
      raceNameShort = "頂上決定戦";
      break;
    case RaceCategory.RACE_CATEGORY_HIGH_ROLLER:  // イベン
      raceNameShort = "イベント限定レース";
      break;
    case RaceCategory.RACE_CATEGORY_BEGINNER_ONLY: // 初心者
      raceNameShort = "初心者レース";
      break;
    case RaceCategory.RACE_CATEGORY_GATHERING:  // 収集レース
      raceNameShort = "収集レース";
      break;
    case RaceCategory.RACE_CATEGORY_P2P_LEAGUE:  // クラブ対戦
      raceNameShort = "クラブ対戦";
      break;

    // グレード表示
    default:
      // Only categories outside the list above show a grade. If getGradeTypeStr returns empty,
      // for example for RACE_GRADE_MAIDEN, the layout without a grade is used as for the listed
      // categories.
      gradeType = getGradeTypeStr(raceProgram.mRaceGrade, raceProgram.mJpnFlag);
      break;
    }

    // レース名称をオーバーライドするか
    if (string.IsNullOrEmpty(raceName) == false) raceNameShort = raceName;

    StringBuilder sb = GameStatic.getTempStrBuilder();
    if (string.IsNullOrEmpty(gradeType))
    {
      // Opens the quote after the horse name and lists name, course and ground with single spaces.
      // The distance and the closing quote come next.
      sb.AppendFormat("{0}「{1} {2} {3}",
        horseName,
        raceNameShort, 
        raceProgram.mCourseName,
        getGroundTypeStr(raceProgram.mGroundType, (int)raceProgram.mCourseID) );
    }
    else
    {
      sb.AppendFormat("{0}「{1} {2} {3} {4}",
        horseName,
        gradeType,
        raceNameShort,
        raceProgram.mCourseName,
        getGroundTypeStr(raceProgram.mGroundType, (int)raceProgram.mCourseID));
    }

    // mInOutType is compared as an unsigned value, and only the outer course adds 外 before the
    // distance.
    if (raceProgram.mInOutType == (uint)DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT)
      sb.AppendFormat("{0} {1}」", getInOutTypeStr(DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT), raceProgram.mDistance);
    else
      sb.AppendFormat("{0}」", raceProgram.mDistance);
    // rank counts from 0, so 0 shows 優勝 and 2 shows 3着.
    if (rank == 0)
      sb.Append("優勝");
    else
      sb.AppendFormat("{0}着", rank + 1);
    return sb.ToString();
  }

  //
  static public string getHorseTimeString(_NetTask.HorseData horse)
  {
    // A retired horse shows no training time.
    if (horse.mRetired != 0)
    {
      return string.Empty;
    }
    StringBuilder sb = GameStatic.getTempStrBuilder();
    // The limits are whole multiples of 3600 and 24 × 3600, so mTrainingEffTime is in seconds. A
    // week or more shows a flat label, over one day whole days with a d suffix, and exactly one
    // day 24h.
    if (7 * 24 * 3600 <= horse.mTrainingEffTime)
    {
      sb.Append("1週間");
    }
    else if (24 * 3600 < horse.mTrainingEffTime)
    {
      int day = Mathf.CeilToInt((float)(horse.mTrainingEffTime / (24 * 3600)));
      sb.AppendFormat("{0}d", day);
    }
    else if (horse.mTrainingEffTime == 24 * 3600)
    {
      sb.Append("24h");
    }
    else
    {
      // Under a day, the time is shown in hours with an h suffix. When that comes to 0 it is shown
      // in minutes instead, and when minutes are 0 too the result is an empty string.
      int hour = Mathf.CeilToInt((float)(horse.mTrainingEffTime / 3600));
      if (0 < hour)
      {
        sb.AppendFormat("{0}h", hour);
      }
      else
      {
        int min = Mathf.CeilToInt((float)(horse.mTrainingEffTime / 60));
        if (0 < min)
        {
          sb.AppendFormat("{0}分", min);
        }
      }
    }
    return sb.ToString();
  }

  //
  static public Color getOwnerClassTextColor(int ownerClass)
  {
    // Classes 0 to 6 have fixed RGB colours and a negative class gets grey. From 7 up the class is
    // shifted by 6 into OWNER_GRADE, so class 7 is looked up as grade value 1.
    if (ownerClass < 7)
    {
      switch (ownerClass)
      {
      case 0:
        return new Color32(116, 115, 42, 255);
      case 1:
        return new Color32(105, 105, 105, 255);
      case 2:
        return new Color32(15, 135, 35, 255);
      case 3:
        return new Color32(27, 142, 147, 255);
      case 4:
        return new Color32(13, 87, 152, 255);
      case 5:
        return new Color32(120, 51, 152, 255);
      case 6:
        return new Color32(82, 82, 82, 255);
      }
      return new Color32(123, 123, 123, 255);
    }
    else {
      return getOwnerGradeTextColor((OWNER_GRADE)(ownerClass - 6));
    }
  }

  //
  static public Color getOwnerGradeTextColor(_NetTask.OWNER_GRADE grade)
  {
    // Grades share a colour in bands of five, C, B, A and S with their sub-ranks. Anything
    // unlisted gets the same grey as the C band.
    switch (grade)
    {
    case _NetTask.OWNER_GRADE.Rank_C4:
    case _NetTask.OWNER_GRADE.Rank_C3:
    case _NetTask.OWNER_GRADE.Rank_C2:
    case _NetTask.OWNER_GRADE.Rank_C1:
    case _NetTask.OWNER_GRADE.Rank_C:
      return new Color32(123, 123, 123, 255);
    case _NetTask.OWNER_GRADE.Rank_B4:
    case _NetTask.OWNER_GRADE.Rank_B3:
    case _NetTask.OWNER_GRADE.Rank_B2:
    case _NetTask.OWNER_GRADE.Rank_B1:
    case _NetTask.OWNER_GRADE.Rank_B:
      return new Color32(156, 55, 7, 255);
    case _NetTask.OWNER_GRADE.Rank_A4:
    case _NetTask.OWNER_GRADE.Rank_A3:
    case _NetTask.OWNER_GRADE.Rank_A2:
    case _NetTask.OWNER_GRADE.Rank_A1:
    case _NetTask.OWNER_GRADE.Rank_A:
      return new Color32(79, 78, 66, 255);
    case _NetTask.OWNER_GRADE.Rank_S4:
    case _NetTask.OWNER_GRADE.Rank_S3:
    case _NetTask.OWNER_GRADE.Rank_S2:
    case _NetTask.OWNER_GRADE.Rank_S1:
    case _NetTask.OWNER_GRADE.Rank_S:
      return new Color32(200, 154, 0, 255);
    }
    return new Color32(123, 123, 123, 255);
  }

  //
  static public string getRaceDifficultyStringShort(RACE_DIFFICULTY_TYPE difficulty)
  {
    // Challenge and single types have their own labels, and every other difficulty type is shown
    // as 統一戦.
    switch (difficulty)
    {
    case RACE_DIFFICULTY_TYPE.RACE_DIFFICULTY_NORMAL:
      return "交流戦";
    case RACE_DIFFICULTY_TYPE.RACE_DIFFICULTY_EASY:
      return "シングル戦";
    default:
      break;
    }
    return "統一戦";
  }

  //
  static public string getRarityString(int rarity)
  {
    // Rarity 0 to 5 maps to A to F, and every other value, including negatives, gives G.
    switch (rarity) {
    case 0:
      return "A";
    case 1:
      return "B";
    case 2:
      return "C";
    case 3:
      return "D";
    case 4:
      return "E";
    case 5:
      return "F";
    default:
      return "G";
    }
  }

  /// <summary>
  /// 本当の馬権のメッセージ群
  /// </summary>
  /// <param name="horseData"></param>
  /// <param name="color"></param>
  /// <returns></returns>
  public static string getRealHorseDeedString(HorseData horseData, out Color color)
  {
    // まず既に生産済みか
    int breed_num = horseData.mBreedCount;
    // A horse already used for breeding is refused first, before the breeding allowance is looked
    // up; the red colour marks it as not breedable.
    if (breed_num >= 1)
    {
      color = Color.red;
      return "既に生産済みです（生産不可）";
    }

    // 生産回数を求める
    int nokori, all;
    // Works out the remaining and total breeding counts from the horse's breed points. No
    // remaining count is treated as the deed not being used, and only a positive count gives the
    // green breedable message.
    BreedingParam.GetBreedingMax(out nokori, out all,horseData.mBreedPoint);
    if (nokori <= 0)
    {
      color = Color.red;
      return "親馬権利書を使用していません（生産不可）";
    }
    color = Color.green;
    return "親馬権利書を使用済みです（生産可）";
  }

  //
  public static string replaceBadWord(string msg) {
    // Goes through the words in array order with string.Replace. Every match of a word becomes
    // xxxx, and text already masked can't match a later word, because the mask has no letters from
    // the word list.
    for (int i = 0; i < BadWords.Length; ++i) {
      msg = msg.Replace(BadWords[i], "xxxx");
    }
    return msg;
  }

}
