/*
 * Holds the game's constants, lookup tables and settings stored on the device, all reached through
 * one instance that is created lazily. Reading `instance` for the first time calls createInstance.
 * That loads the packed boolean flags and the text tables, applies mute, works out a virtual
 * screen size that keeps the 960x640 aspect, and builds the info page URL. Settings live in
 * PlayerPrefs under short strings from PlayerPrefKeys, indexed by PrefKey. Many per-user values
 * append the user name from GameContext to the key, so GameContext.instance.mUserData must already
 * be set before those calls. Training helpers add up the possible stat gains per facility to tell
 * whether a horse can still improve.
 */
using System;
using System.Collections;
using System.Text;

using UnityEngine;

using _NetTask;

public class GameStatic
{

	// GUI用レイヤー
	public const int GUILayer = 8;

	// フローティングテキスト表示オブジェクトタグ
	public const string TagGUI = "GUI";
	public const string TagHistory = "History";
	public const string EmptyLine3 = "---";
	public const string EmptyLine4 = "----";
	public const string EmptyLine6 = "------";

	public const string ClubMatchRaceName = "クラブ対戦";
	// 初心者レースの券に期間の代わりに出す文字列
	public const string B_RACE_NAME_ALT = "初心者レース";

	// 牧場名キー接頭辞
	public const string FarmNameKeyPrefix = "FNAME";
	public const string IdentifierLower = "com.dorbetor.derbyoc";

	/// <summary>
	/// Together these two PlayerPrefs ints hold all 64 boolean option bits, with bit index equal to
	/// the PrefKey value. PrefKey has 61 entries, so at most three more keys fit before
	/// BitArray.Get throws for an index at or above 64.
	/// </summary>
	private const string BitFlagsKey0 = "Flags";
	private const string BitFlagsKey1 = "Flags1";

	// デフォルト解像度
	public const int DefaultWidth = 960;
	public const int DefaultHeight = 640;
	/// <summary>
	/// Equals 1.5; createInstance compares the real screen aspect against it to decide which side
	/// to letterbox.
	/// </summary>
	public const float DefaultAspect = DefaultWidth / (float)DefaultHeight;

	/// <summary>
	/// One below int.MaxValue; setWinCount and setLoseCount clamp stored counts to this value.
	/// </summary>
	public const int MaxWinCount = 2147483646;
	/// <summary>
	/// The number of ints that the achievement-flag loops below save and load; 17 ints give 544 bits.
	/// </summary>
	private const int AchieveShowFlagSize = 17;			// 完了済実績表示フラグサイズ

	// -----------------------------------------------------------------------------
	// 以下は WIS_コマンド群移植 （ WIS_Definish.cs ） 

	/// <summary>
/// Twitter WEB Intent
/// </summary>
public const string TwitterWebIntentTemplate = "https://twitter.com/intent/tweet?text={0}";

	/// <summary>
/// LINE WEB Intent
/// </summary>
public const string LINEWebIntentTemplate = "http://line.me/R/msg/text/?{0}";

	// Facebook
	public const string FacebookIntentTemplate = "fb://publish/profile/me?text={0}";

	// -----------------------------------------------------------------------------
	// 以下は safeSetIcon.cs 移植 

	public const int ClippedSize = 64;

	// -----------------------------------------------------------------------------
	// 以下は HttpHead.cs 移植 

	public const string LastModified = "Last-Modified";
	public const string IfModifiedSince = "If-Modified-Since";

	// -----------------------------------------------------------------------------

static readonly char[] Prefix = {

		'A',
		'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L'
	};

	public const int ClubNumMaxMembers = 8;
	/// <summary>
	/// ClubLeagueName has seven entries because index 0 is the "----" placeholder, leaving leagues
	/// 1 to 6.
	/// </summary>
	public const int MaxClubLeague = 6;

	// クラブ対戦の最大レース回数
	public const int MaxMatchRaceCount = 20;

	public const string KeyNetRaceDays = "netRaceDays";
	public const string KeyNetRaceCode = "netRaceCode";

	/// <summary>
	/// Colour channels are in the 0 to 1 range, and the three-argument Color constructor sets alpha
	/// to 1.
	/// </summary>
	public static readonly Color TrainResultColorNormal    = new Color( 1.0f, 1.0f, 1.0f );
	public static readonly Color TrainResultColorSuccess   = new Color( 0.50196081f, 1.0f, 0.0f );
	public static readonly Color TrainResultColorExcellent = new Color( 1.0f, 0.8235294f, 0.0f );
	public static readonly Color TrainResultColorPerfect   = new Color( 1.0f, 0.2509804f, 0.0f );

	public static readonly Color TextColorMale = new Color( 0.5686275f, 0.6862745f, 1.0f );
	public static readonly Color TextColorFemale  = new Color( 1.0f, 0.39215687f, 0.470588237f );
	public static readonly Color TextColorGlass     = new Color( 0.047058824f, 0.99215686f, 0f );
	public static readonly Color TextColorDirt   = new Color( 1.0f, 0.84313726f, 0f );
	public static readonly Color TextColorLegTypeFrontRunner = new Color( 0.047058824f, 0.99215686f, 0f );
	public static readonly Color TextColorLegTypeStartDash   = new Color( 0.0f, 0.98039216f, 1.0f );
	public static readonly Color TextColorLegTypeLastSpurt   = new Color( 0.99607843f, 0.99215686f, 0.0f );
	public static readonly Color TextColorLegTypeStretchRunner   = new Color( 0.99215686f, 0.0f, 0.0f );
	public static readonly Color TextColorLegTypeAlmighty   = new Color( 1.0f, 1.0f, 1.0f );

	public static readonly Color TextColorYoung = new Color( 0.4509804f, 1.0f, 0.0f );
	public static readonly Color TextColorMiddle = new Color( 0.0f, 0.8352941f, 0.96862745f );
	public static readonly Color TextColorElder = new Color( 0.9882353f, 0.78431374f, 0.011764706f );
	public static readonly Color TextColorTypeSpeed = new Color( 0.047058824f, 0.99215686f, 0f );
	public static readonly Color TextColorTypeBalance = new Color( 0.92156863f, 0.94509804f, 0.23921569f );
	public static readonly Color TextColorTypeStamina = new Color( 0.9529412f, 0.5686275f, 0.21960784f );

	/// <summary>
	/// Indexed by owner rank 0 to 26, parallel to RankName and RankNameSmall, which also have 27
	/// entries. Several ranks share one key. For example, indices 7 to 10 (Ｃ５ to Ｃ２) all map to
	/// "rank008a" and index 11 (Ｃ１) maps to "rank008b".
	/// </summary>
	public static readonly string[] RankPrefixKey = {
		"rank001",
		"rank002",
		"rank003",
		"rank004",
		"rank005",
		"rank006",
		"rank007",     // Ｃグループ
		"rank008a",
		"rank008a",
		"rank008a",
		"rank008a",
		"rank008b",
		"rank009",     // Ｂグループ
		"rank009",
		"rank009",
		"rank009",
		"rank010",
		"rank011",     // Ａグループ
		"rank011",
		"rank011",
		"rank011",
		"rank012",
		"rank013",     // Ｓグループ
		"rank013",
		"rank013",
		"rank013",
		"rank014"    // Ｓ１
	};

	/// <summary>
	/// The index is the rank value, so the last index 26 (Ｓ１) equals MaxOwnerRank.
	/// </summary>
	public static readonly string[] RankName = {
		"Ｆ",
		"Ｆ＋",
		"Ｅ",
		"Ｅ＋",
		"Ｄ",
		"Ｄ＋",
		"Ｃ",
		"Ｃ５",
		"Ｃ４",
		"Ｃ３",
		"Ｃ２",
		"Ｃ１",
		"Ｂ５",
		"Ｂ４",
		"Ｂ３",
		"Ｂ２",
		"Ｂ１",
		"Ａ５",
		"Ａ４",
		"Ａ３",
		"Ａ２",
		"Ａ１",
		"Ｓ５",
		"Ｓ４",
		"Ｓ３",
		"Ｓ２",
		"Ｓ１"
	};

	/// <summary>
	/// One character per rank, in the same order as RankName, giving a compact single-character
	/// form of each rank.
	/// </summary>
	public static readonly string[] RankNameSmall = {
		"0",
		"1",
		"2",
		"3",
		"4",
		"5",
		"6",     // Ｃグループ
		"a",
		"b",
		"c",
		"d",
		"e",
		"f",     // Ｂグループ
		"g",
		"h",
		"i",
		"j",
		"k",     // Ａグループ
		"l",
		"m",
		"n",
		"o",
		"p",     // Ｓグループ
		"q",
		"r",
		"s",
		"t"
	};

	/// <summary>
	/// Has 14 entries, the same count as MaxOwnerClass.
	/// </summary>
	public static readonly string[] RankExpKey = {
		"erank001",
		"erank002",
		"erank003",
		"erank004",
		"erank005",
		"erank006",
		"erank007",
		"erank008a",
		"erank008b",
		"erank009",
		"erank010",
		"erank011",
		"erank012",
		"erank013",
	};

	/// <summary>
	/// As in the other club tables, index 0 is the "----" text shown for an unset value.
	/// </summary>
	public static readonly string[] ClubPolcyName = {
		"----",
		"まったり",
		"そこそこ",
		"がっつり",
		"気まま",
	};

	public static readonly string[] ClubRecruitName = {
		"----",
		"だれでもOK",
		"承認が必要",
		"募集しない",
	};

	public static readonly string[] ClubLeagueName = {
		"----",
		"ビギナー",
		"アマチュア",
		"プロ３",
		"プロ２",
		"プロ１",
		"マスター",
	};

	// ステータス画面に表示する文字列を作成する StringBuilder Work
	public static StringBuilder	TempStrBuilder = new StringBuilder( 64 );

	// CreateRegulationGUI で作成する「出走条件」表示用 StringBuilder
	static StringBuilder RaceRegulationStringBuilder = null;

	static readonly byte[] maskByte = { 0x00, 0x00, 0x00, 0x00 };

	/// <summary>
	/// Created in createInstance right after load, so it is null on an instance built directly with
	/// the constructor.
	/// </summary>
	public StatusStringSetter statusStringSetter_;

	VsDataParam vsDataParam_;

	PassportStatic passportStatic_;

	/// <summary>
	/// Num is a count sentinel, not a real choice; clampSortHorseType keeps stored values below it.
	/// </summary>
	public enum SortHorseType {
		RetireDescend,   // 引退日（古い順）
		RankDescend,     // ランク（高い方）
		Num,
	}

	public enum SortRetireHorseType {
		RankAscend,    // ランク（低い方）
		RankDescend,   // ランク（高い方）
		RetireAscend,  // 引退日（若い順）
		RetireDescend, // 引退日（古い順）
		Manual,        // 登録順（手動）
		Num,
	}

	public enum SortBreedType {
		RetireDescend,
		RankDescend,
		Num,
	}

	public enum SortFoodType {
		IDAscend,		// ID（若い順）
		RarityDescend,	// レア度（高い方）
		RarityAscend,	// レア度（低い方）
		Num,
	};

	/// <summary>
	/// The order must match resnames, because load fills tables_[i] from resnames[i] for i up to
	/// Num.
	/// </summary>
	public enum TableID {
		Text,
		HorseStatus,
		CommonText,
		TutorialText,
		QuestText,
		RaceReview,
		readTutorial,
		raceCtrlTutorial,
		raceBefore,
		EventText,
		raceSelect,
		Num,
	}

	/// <summary>
	/// Each value has two uses: an index into PlayerPrefKeys for stored values, and a bit index
	/// into flags_ for the boolean options.
	/// </summary>
	public enum PrefKey {
		LastComment,
		PushNotify,		// プッシュ通知利用
		AutoTweet,	// 実績発生時のツイート利用
		LastCompactNo,	// 所得日を含め最後にコンパクト写真を取得した日時
		FirstStalk,	// 初回所有牝場の厩舎数
		QuestMenu,	// クエストＱＭの位置
		Vibration,	// バイブ
		URLScheme,	// URLSchemeからの起動経由で渡された文字列
		RevivalNotification,	// レース登録完了の復活通知利用
		OpenWebTime,	// WebView　OpenTime
		OpenRankingWebTime,	// WebView　OpenRankingTime
		RaceAP,		// 試走　AP
		RacePause,		// 試走　ポーズ状態
		DispRankTop,	// ダイアログの表示フラグ
		Sound,		// サウンド　メニュー
		SortBreedMale,		// ソート状態	 所有牡
		SortBreedFemale,		// ソート状態	 所有牝
		SortFoodType,		// ソート状態	競走馬飼育
		SortStalkHorse,	// ソート状態	 牧場競走馬
		VSWinCount,	// ドリームワールド　対戦レース　勝数　fp
		VSWinTime,	// ドリームワールド　対戦レース　時間　?p
		WinCount,	// 勝数
		WinTime,	// 最終更新時間
		LoseCount,	// 敗北数
		AssistAnim,
		RemoteNotification,	// プッシュ通知　登録状態
		RegistrationId,	// プッシュ通知　登録ＩＤ
		Version,		// インストール時バージョン
		RaderMoveY,	// 三角パネル上下動の設定
		SortRetireHorse,	// ソート状態	引退馬展示検索
		RaceMode,								// モード選択画面切り替えフラグ
		DispTutorial09,
		LastSelectedHorse,						// 最後に選択された馬の競走馬ID
		WarningRaceSelect,                      // 出せないレースを出そうとした時の警告の表示
		FriendRecommend,                        // フレンドの申請の受け入れ
		RetryDisp,
		HighScore0,                        		// 最高スコア保存
		LastLoginDate,							// 最後にログインした日時
		HelpNeedOpen,     						// 最後の起動から30日時点でヘルプを開く必要がある
		HelpOpenedLevel,  						// ヘルプを開いた時の牧場レベル 0:開いていない
		LastSelectedFarm,						// 最後に選択された牧場
		RaceCamera,		//相手カメラ
		RaceEffect, 	//相手エフェクト
		ClubLeagueUpdate,						// クラブリーグ情報アップデート
		ClubHelpShown,							// クラブの説明を見たか
		ClubTutorial,							// クラブのチュートリアルを見たか
		ClubMatchNortification,							// 対戦が設営されたことを通知するダイヤログ
		WorldRankUpdate,                        // ワールドランキング情報アップデート
		DebugServerAddr,                        // サーバURL変更 エンドポイント
		DebugWebServerURL,                      // サーバURL変更 MaintenanceURL
		DebugIconServerURL,                     // サーバURL変更 GetWebImageURL
		DebugMoveAccountURL,                    // サーバURL変更 ユーザー情報管理画面URL
		DebugWisURL,                            // WIS URL
		DebugAdditionalResourcesURL,            // サーバURL変更 ダウンロードURL
		atmove,
		atmovecid,
		atmoveserial,
		atmovetime,
		cpe01,									//CP使用

		evo_help01,							//ヘルプ表示制御(進化関連)
		evo_help02,							//ヘルプ表示制御(進化関連
		Num,
	};

	/// <summary>
	/// Matched to PrefKey by position only, so inserting or reordering here without doing the same
	/// in PrefKey reads the wrong keys. Renaming a string orphans the values already saved under
	/// the old name.
	/// </summary>
	static readonly string[] PlayerPrefKeys = {
"LastComment" ,
"PushNotify",				// プッシュ通知利用
"AutoTweet",			// 実績発生時のツイート利用
"LastCompact" ,			// 所得日を含め最後にコンパクト写真を取得した日時
"FirstStalk",			// 初回所有牝場の厩舎数
"QuestMenu",			// クエストＱＭの位置
"Vibration",			// バイブ
"URLScheme",			// URLSchemeからの起動経由で渡された文字列
"Revival",			// レース登録完了の復活通知利用
"OW",				// WebView　OpenTime
"RW",				// WebView　OpenRankingTime
"RaceAP",				// 試走　AP
"RacePause",			// 試走　ポーズ状態
"DRT" ,				// ダイアログの表示フラグ
"SND" ,				// サウンド　メニュー
"SBM" ,				// ソート状態	 所有牡
"SBF" ,				// ソート状態	 所有牝
"SFT" ,				// ソート状態	競走馬飼育
"SSH" ,				// ソート状態	 牧場競走馬
"VSC" ,				// ドリームワールド　対戦レース　勝数　fp
"VST" ,				// ドリームワールド　対戦レース　時間　?p
"WSC" ,				// 勝数
"WST" ,				// 最終更新時間
"LSC" ,				// 敗北数
"AAN" ,
"RMT" ,				// プッシュ通知　登録状態
"RegId",				// プッシュ通知　登録ＩＤ
"Ver",				// インストール時バージョン
"RaderMoveY",			// 三角パネル上下動の設定
"SRH" ,				// ソート状態	引退馬展示検索
"RMode",				// モード選択画面切り替えフラグ
"DSPT09",
"LSH",					// 最後に選択された馬の競走馬ID
"WRS" ,					// 出せないレースを出そうとした時の警告の表示
"FR",					// フレンドの申請の受け入れ
"RD",
"HScore0",				// 最高スコア保存
"LLD",					// 最後にログインした日時
"HNeed",				// 最後の起動から30日時点でヘルプを開く必要がある
"HOpened",				// ヘルプを開いた時の牧場レベル 0:開いていない
"LSF",					// 最後に選択された牧場
"RaceC",			//相手カメラ
"RaceE",		//相手エフェクト
"CLeag"			//クラブリーグ情報アップデート
,"CHS"				// クラブの説明を見たか
,"CT"				// クラブのチュートリアルを見たか
,"CMN"				// クラブ対戦の通知ダイアログ
,"WRU",				// ワールドランキング更新フラグ
"DebugServerAddr",
"DebugWebServerURL",
"DebugIconServerURL",
"DebugMoveAccountURL",
"DebugWisURL",
"DebugAdditionalResourcesURL",
"AT",				// atmove
"ATC",				// atmove cid
"ATS",				// atmove serial
"ATT",				// atmove time
"CPE01",			// CP使用

"EVO_HELP01"		// ヘルプ表示制御(進化関連)

	,"EVO_HELP02"		// ヘルプ表示制御(進化関連)

	};

	// 静的インスタンス格納

	static GameStatic s_Instance = null;
	/// <summary>
	/// These only hold the defaults until createInstance replaces them with a size fitted to the
	/// real screen.
	/// </summary>
	public static int VirtualScreenWidth = DefaultWidth;
	public static int VirtualScreenHeight = DefaultHeight;

	public static float IndicatorSize = 50.0f;

	/// <summary>
	/// The listener volume captured in load, so that unmuting can restore it instead of jumping to
	/// full volume.
	/// </summary>
	static float masterVolume_ = 1.0f;

	/// <summary>
	/// These mode ints are set elsewhere and are only read by the getter methods below, each of
	/// which gives its own meaning to 0, 1, 2 and 3.
	/// </summary>
	public static int chatFlag = 0;
	public static int vsDataFlag = 0;
	public static int epAutoraceOnly = 0;
	public static int modeAutoConvertFlag = 0;
	public static int modeSpecialGift = 0;

	TextTable[] tables_;

	/// <summary>
	/// Holds the 64 option bits that loadFlags reads from and saveFlags writes to the two
	/// BitFlagsKey entries.
	/// </summary>
	BitArray flags_;

	public const int MaxSellStables = 28;
	public const int MaxStablesExtra = 45;
	public const int DefaultMaxFriends = 30;
	/// <summary>
	/// Equals the length of RankExpKey.
	/// </summary>
	public const int MaxOwnerClass = 14; 
	/// <summary>
	/// The highest valid index into RankName, RankNameSmall and RankPrefixKey.
	/// </summary>
	public const int MaxOwnerRank = 26; 
	public const int OwnerClassLimit = 6; 
	public const int FirstLandDeed = 77;
	public const int MaxHorseNameLen = 9;
	public const int MinHorseNameLen = 2;
	public const int MaxOwnerNameLen = 16;
	public const int MinPassLen = 6;
	public const int MaxPassLen = 8;
	public const int MaxFriendMsgLen = 24;	// 漢字で８文字まで有効
	public const uint AutoTweetOwnerLevel = 15;
	public const uint MaxExAP = 999;
	public const uint WarnOwnerLevel = 15;
	public const int DefaultMaxItemHorses = 150;
	public const int DefaultRetireStallMax = 99;
	public const int RetireStallMax = 199;

	static readonly string[] resnames = {
		"field_common",
		"horse_status",
		"common_text",
		"tutorial_text",
		"quest_text",
		"racereview_text",
		"read_tutorial_text",
		"race_ctrl_tutorial_text",
		"race_before_text",
		"event_text",
		"race_select_text"
	};

	public const int MaxCommentLength = 54;

	public const byte MaxBreedingCount = 16;
	public const byte MaxReliance = 32;

	public const int MaxTrainHorses = 30;		// fp , only moved horses.
	public const int MaxPresentBox = 30;		// fp
	public const int MaxOneTimeSell = 30;		// fp

	public const int HorseGrowLimitCount = 29;	//fp

public const int MaxExtraFarms = 10;
	public const int MaxHorsesInExtra = 50;
	public const int MaxFarmNameLen = 10;

	// スピード本能入力による3TV向上に必要な回数
	public const uint SpeedTrainNeed = 1;

	// 平均種付け時の毛色偏りの補正
	// 種付け時の特殊毛色が発生する確率は、
	// 「BreedingSpecialFurDefault口 + BreedingSpecialFurBias口」となる
	public const int BreedingSpecialFurDefault = 5;
	public const int BreedingSpecialFurBias = 15;

	public const double FetchShopUpdateMinutes = 15;
	public const double FetchFriendUpdateMinutes = 11;	// コンテキスト側にあわせる

	public const int MaxAbilityValue = 127;
	public const uint MaxGatchaPoint = 99999;	// fp
	public const int HorseTotalPowerUpEffectRaceCount = 28;	// fp
	public const float HorseTotalPowerUpThreshold = 6.0f;	// fp

	public const int MaxOwnerGradePromoteRetry = 2; // fp

	public const int WarningGrowRaceCount = 29;

	public const uint UmakoIDMin = 1001;
	public const uint UmakoIDMax = 1010;

	public const uint ReplayNeedAP = 1u; // fp
	public const uint ReplayNeedTickets = 1u; // fp

	public const int HorseGrowEnableMinLevel = 8; // fp

	public const int MaxWhipCount = 120; // fp

	public const int MaxRaceCount = 40; // fp
	public const int MaxVSWinBonusCount = 6; // fp

	public const uint ChangePlatformCPATRate = 20;

	public const int GatchaEffectMinRarity = 4;	//fp
	public const double TimeBonusLastTimeMinutes = 10;
	public const double VSWinBonusRaceSpanMinutes = 10;

	public const float UpdateTime = 0.5f;

	public const ulong ShopDispLimitTime = 4102412400;

	public const _NetTask.OBJECT_TYPE VeryShortSRAHorse_OBJ_TYPE_ID = (_NetTask.OBJECT_TYPE)6438;


	/// <summary>
	/// 86400 seconds, and seven times that (604800) for the week constant.
	/// </summary>
	public const uint TimeSec1Days = 24 * 60 * 60;
	public const uint TimeSec7Days = 7 * TimeSec1Days;

	public const uint DefaultAPMax = 20;

	public const int MiniGameNeedDP = 1000;

	public const uint ClubDummyID = 2100;

	// DOC用コードから引用

	#region OAuth
	public const string CONSUMER_KEY		= "YOUR_CONSUMER_KEY";
	public const string CONSUMER_SECRET		= "YOUR_CONSUMER_SECRET";
	#endregion

	#region ゲーム内
	/// <summary>
	/// The ",2" alignment right-pads both numbers to width 2. For example, 5 races and 3 wins
	/// format as " 5戦 3勝".
	/// </summary>
	public const string CareerFormatString = "{0,2}戦{1,2}勝";
	#endregion

	#region つぶやき、招待、告知
	public const string InviteMailSubject = "DERBY OWNERS CLUBを遊ぼう！";
	public const string InviteBody = "競馬アプリの決定版！DERBY OWNERS CLUBを一緒に遊ぼう！アプリをインストールしてから、次のURLにアクセスしてアプリを起動すれば豪華レアアイテムが必ずもらえる！";
	#endregion

	#region Web
	public const string TimeBonusItemText = "\n\n更に「イベント限定レース」に出走すれば\nAT×{0}(無料分)がプレゼントされます！";
	#endregion

	/// <summary>
	/// Set in createInstance from the platform-reported density, clamped to [0.01, 100], with 1
	/// used when no utility class is available.
	/// </summary>
	public float pixelDensity_ = 1f;

	// -------------
	// WIS_COMMAND 移植

	public string WISTopURL = "https://192.168.11.2/WIS/";

	// -------------

	public GameStatic()
	{
	}

	public static void debugLog(string str) {
	}

	/// <summary>
	/// Reading this property for the first time builds and loads the whole instance, including
	/// PlayerPrefs flags and every text table.
	/// </summary>
	public static GameStatic instance
	{
		get
		{
			if (s_Instance == null)
				createInstance();

			return s_Instance;
		}
	}

	/// <summary>
	/// チャット機能を利用するかを判定する
	/// 「ゲーム機能 > トップ > 牧場」でフラグを更新する
	/// </summary>
	/// <returns>
	/// true .. チャットフラグＯＮ
	/// false .. チャットＯＦＦ か データ不整合( 未初期化 )
	/// </returns>
	public static bool getChatFlag() {
		// Only 1 counts as on. 0 means the flag was never set and is logged, and any other value
		// is treated as off.
		bool result = false;
		if ( chatFlag == 1 ) {
			result = true;
		} else if ( chatFlag == 0 ) {
			Debug.Log( "*** error! cahtFlag = 0 no init ***" );
			result = false;
		} else {
			result = false;
		}
		return result;
	}


	/// <summary>
	/// AutoVS機能を利用するかを判定する
	/// 「ゲーム機能 > トップ > 牧場」でフラグを更新する
	/// </summary>
	/// <returns>
	/// true .. vsDataFlagフラグＯＮ
	/// false .. vsDataFlagＯＦＦ か データ不整合( 未初期化 )
	/// </returns>
	public static bool getvsDataFlag() {
		bool result = false;

		// Until the training tutorial is finished, this returns false whatever vsDataFlag holds.
		bool rnkUpFlag = QuestMng.instance.isTrainingTutorailEnd();

		if ( rnkUpFlag == false ) {
			result = false;
		} else
		if ( vsDataFlag == 1 || vsDataFlag == 3 ) {
			result = true;
		} else if ( vsDataFlag == 2 ) {
			Debug.Log( "*** error! vsData = 0 no init ***" );
			result = false;
		} else {
			Debug.Log( "*** error! vsData = 0 no init ***" );
			result = false;
		}
		return result;

	}

	/// <summary>
	/// 連闘機能を利用しないかを判定する
	/// 「ゲーム機能 > トップ > 牧場」でフラグを更新する
	/// </summary>
	/// <returns>
	/// true .. あり
	/// false .. なしでデータ不整合
	/// </returns>
	public static bool getModeAutoConvert() {
		bool result = false;
		if ( modeAutoConvertFlag == 1 ) {
			result = true;
		} else if ( modeAutoConvertFlag == 0 ) {
			Debug.Log( "*** error! modeAutoConvert = 0 no init ***" );
			result = false;
		} else {
			result = false;
		}
		return result;
	}

	/// <summary>
	/// 特別ギフトを条件付きで出現させる
	/// </summary>
	/// <returns>
	/// true .. ｇet時に含める
	/// false .. 
	/// </returns>
	public static bool getmodeSpecialGift() {
		// Inverted compared with the other mode flags: the default 0 means the gift is included,
		// and any other value excludes it.
		bool result = false;
		if ( modeSpecialGift == 0 ) {
			result = true;
		}
		return result;
	}
	/// <summary>
	/// 競走馬ランキング天皇機能を利用するかを判定する
	/// 「ゲーム機能 > トップ > 牧場」でフラグを更新する
	/// </summary>
	/// <returns>
	/// true .. vsDataFlagフラグＯＮ
	/// false .. vsDataFlagＯＦＦ か データ不整合( 未初期化 )
	/// </returns>
	public static bool getOwnersFlag() {
		// Starts as true, so every vsDataFlag value except 3 enables it once the training tutorial
		// is done.
		bool result = true;

		bool rnkUpFlag = QuestMng.instance.isTrainingTutorailEnd();

		if ( rnkUpFlag == false ) {
			result = false;
		} else
		if ( vsDataFlag == 3 ) {
			result = false;
		}
			return result;
	}

	public static float getScaleXToNative()
	{
		// Divides the value from Binding.GetUIViewScaleX by Unity's pixel width, so multiplying a
		// Unity pixel coordinate by the result converts it to that unit.
		return Binding.GetUIViewScaleX() / UnityEngine.Screen.width;
	}

	public static float getScaleYToNative()
	{
		return Binding.GetUIViewScaleY() / UnityEngine.Screen.height;
	}

	public static float getScaleXFromDefault()
	{
		// The real screen width relative to 960. For example, a 1920-pixel-wide screen gives 2.0.
		return UnityEngine.Screen.width * (1.0f / DefaultWidth);
	}

	public static float getScaleYFromDefault()
	{
		return UnityEngine.Screen.height / (float) DefaultHeight;
	}

	public static float getVirtualScaleXFromDefault()
	{
		// Uses the letterboxed virtual size. For example, a 1280x960 screen gets a virtual width
		// of 1280 and height of 853, giving about 1.333 on both axes.
		return VirtualScreenWidth * (1.0f / DefaultWidth);
	}

	public static float getVirtualScaleYFromDefault()
	{
		return VirtualScreenHeight / (float) DefaultHeight;
	} 

	public static void createInstance()
	{
		if (s_Instance == null)
		{
			// s_Instance is assigned before load runs, because load reaches getPrefBool through
			// `instance`. Without this order, that call would see null and recurse into
			// createInstance.
			s_Instance = new GameStatic();
			s_Instance.load();

			s_Instance.statusStringSetter_ = new StatusStringSetter();
			s_Instance.vsDataParam_ = new VsDataParam();
			s_Instance.passportStatic_ = new PassportStatic();

			float aspect = UnityEngine.Screen.width / (float) UnityEngine.Screen.height;

			// A screen narrower than 3:2 keeps its full width and a reduced height; a wider one
			// keeps its full height. For example, 2340x1080 gives a virtual 1620x1080, and
			// 1280x960 gives 1280x853.
			if (aspect < DefaultAspect)
			{
				VirtualScreenHeight = (int)(UnityEngine.Screen.width / DefaultAspect);
				VirtualScreenWidth = UnityEngine.Screen.width;
			}
			else
			{
				VirtualScreenHeight = UnityEngine.Screen.height;
				VirtualScreenWidth = (int)(UnityEngine.Screen.height * DefaultAspect);				
			}

			// If the platform utility class is absent, the density is 1. The clamp keeps a zero or
			// extreme reported value inside [0.01, 100].
			s_Instance.pixelDensity_ = Binding.utilClass_ != null ? Binding.utilClass_.CallStatic<float>("getDensity") : 1f;
			s_Instance.pixelDensity_ = Mathf.Clamp(s_Instance.pixelDensity_, 0.01f, 100f);

			// -------------
			// WIS_DEFINISH 移植

			string baseURL = "https://info.example/info/home/";
			// These three bundle identifiers use a different base URL for the info page.
			if(Binding.GetBundleIdentifier() == "com.island-dev.doc" || Binding.GetBundleIdentifier() == "com.dorbetor.DOCMCheck" || Binding.GetBundleIdentifier() == "com.dorbetor.DOCMQA")
			{
				baseURL = "https://info.example/carrot_infotest2/home/";
			}

			// EscapeUriString percent-encodes characters such as spaces in the version string
			// while keeping "=". For example, version 1.2.3 gives "appVer=1.2.3".
			var appVer = Uri.EscapeUriString("appVer=" + Binding.GetBundleVersion());
			s_Instance.WISTopURL = baseURL + "?" + appVer;		// WIS Top

			// WISのURLが設定画面で設定されている場合、優先する
			if(Binding.GetBundleIdentifier() != "com.dorbetor.DerbyOC") {
				string usrURL = GameStatic.getPrefString(GameStatic.PrefKey.DebugWisURL);
				if(usrURL != string.Empty)
				{
					string params1 = Uri.EscapeUriString("appVer=" + Binding.GetBundleVersion());
					s_Instance.WISTopURL = usrURL + "?" + params1;	// WIS Top
				}
			}

			// -------------
		}
	}

	/// <summary>
	/// After this, the next read of `instance` builds a new object and reloads flags and tables
	/// from PlayerPrefs.
	/// </summary>
	public static void destroyInstance()
	{
		s_Instance = null;
	}

	/// <summary>
	/// Lets callers test for the instance without the side effect of `instance`, which would create
	/// and load it.
	/// </summary>
	public static bool Exists()
	{
		return !(s_Instance == null);
	}

	void loadFlags()
	{
		// Missing keys read as 0, so on a fresh install every bit is false, and every inverted
		// option below reads as on.
		int temp0 = PlayerPrefs.GetInt(BitFlagsKey0, 0);
		int temp1 = PlayerPrefs.GetInt(BitFlagsKey1, 0);

		int[] ints = { temp0, temp1 };

		// BitArray(int[]) puts bit 0 of ints[0] at index 0 and ints[1] at indices 32 to 63.
		// saveFlags reverses this with CopyTo.
		flags_ = new BitArray(ints);
	}

	public void load()
	{
		loadFlags();

		// One TextTable per TableID, each loaded from the resource name at the same index in
		// resnames.
		tables_ = new TextTable[(int)TableID.Num];

		for (int i = 0; i < (int)TableID.Num; ++i)
		{
			tables_[i] = new TextTable();
			tables_[i].load( resnames[i], 0 );
		}

		// The volume is captured before setMute runs, so masterVolume_ stores the real level and
		// not 0 when sound is off.
		masterVolume_ = AudioListener.volume;
		setMute( ! isSoundOn() );
	}

	public static void setMute( bool mute )
	{
		// Unmuting restores masterVolume_, which stays 1.0 if load has not run.
		AudioListener.volume = mute ? 0.0f : masterVolume_;
	}

	public TextTable getTable(TableID id)
	{
		// Throws if tables_ has not been filled by load; creating the instance through `instance`
		// guarantees that it has.
		return tables_[(int)id];
	}

	public static string getPrefKey(PrefKey id)
	{
		return PlayerPrefKeys[(int)id];
	}

	public static void setPrefInt(PrefKey id, int value)
	{
		// These global setters use the bare key without a user-name suffix, so the value is shared
		// by every account on the device.
		PlayerPrefs.SetInt( PlayerPrefKeys[(int)id], value );
	}

	public static void setPrefUInt64(PrefKey id, ulong value)
	{
		// PlayerPrefs stores only 32-bit ints, so 64-bit values are kept as decimal strings and
		// parsed back by getPrefUInt64.
		PlayerPrefs.SetString( PlayerPrefKeys[(int)id], value.ToString());
	}

	public static void setPrefString(PrefKey id, string value)
	{
		PlayerPrefs.SetString( PlayerPrefKeys[(int)id], value );
	}

	public static int getPrefInt(PrefKey id, int defValue)
	{
		return PlayerPrefs.GetInt( PlayerPrefKeys[(int)id], defValue );
	}

	public static ulong getPrefUInt64(PrefKey id, ulong defValue)
	{
		// A missing key gives an empty string, and that or any unparsable text returns defValue.
		// For example, "abc" or "-1" both return defValue.
		string ret = PlayerPrefs.GetString( PlayerPrefKeys[(int)id], string.Empty );
		ulong result = 0;

		if(ulong.TryParse(ret, out result)) {
			return result;
		}
		return defValue;
	}

	public static string getPrefString(PrefKey id)
	{
		return PlayerPrefs.GetString( PlayerPrefKeys[(int)id], string.Empty );
	}

	public static void setOpenWebTime(string value)
	{
		// The key is the short name plus the user name, so each account on the device keeps its
		// own open time.
		string key = PlayerPrefKeys[(int)PrefKey.OpenWebTime] + GameContext.instance.mUserData.mUserName;
		PlayerPrefs.SetString( key, value );
	}

	public static string getOpenWebTime()
	{
		string key = PlayerPrefKeys[(int)PrefKey.OpenWebTime] + GameContext.instance.mUserData.mUserName;
		return PlayerPrefs.GetString( key, string.Empty );
	}
	public static void setOpenRankingWebTime(string value)
	{
		string key = PlayerPrefKeys[(int)PrefKey.OpenRankingWebTime] + GameContext.instance.mUserData.mUserName;
		PlayerPrefs.SetString( key, value );
	}
	public static string getOpenRankingWebTime()
	{
		string key = PlayerPrefKeys[(int)PrefKey.OpenRankingWebTime] + GameContext.instance.mUserData.mUserName;
		return PlayerPrefs.GetString( key, string.Empty );
	}

	public static bool isWorldInfoUpdated(GameContext gameContext)
	{
		// Reports an update whenever the stored round differs from the current one. On first use
		// the stored default 0 differs from any round other than 0.
		string wrUKey = PlayerPrefKeys[(int)PrefKey.WorldRankUpdate] + gameContext.mUserData.mUserName;
		int wrU = PlayerPrefs.GetInt( wrUKey, 0 );

		return wrU != (int)gameContext.mUserData.mPlayData.mCurrentRound;
	}

	public static void setWorldInfoUpdate(GameContext gameContext)
	{
		string wrUKey = PlayerPrefKeys[(int)PrefKey.WorldRankUpdate] + gameContext.mUserData.mUserName;
		int  wrU = PlayerPrefs.GetInt( wrUKey , 0);
		// Records the current round, so isWorldInfoUpdated returns false until mCurrentRound
		// changes.
		PlayerPrefs.SetInt( wrUKey, (int)gameContext.mUserData.mPlayData.mCurrentRound );
	}

	public static void setWinCount(int count, PrefKey prefKey)
	{
		// The clamp keeps the count at or below MaxWinCount before storing it.
		count = Mathf.Min(count, MaxWinCount);
		string key = PlayerPrefKeys[(int)prefKey] + GameContext.instance.mUserData.mUserName;
		PlayerPrefs.SetInt( key, count );
	}

	public static int getWinCount(PrefKey prefKey)
	{
		string key = PlayerPrefKeys[(int)prefKey] + GameContext.instance.mUserData.mUserName;
		return PlayerPrefs.GetInt( key, 0 );
	}

	public static void setWinTime(ulong now, PrefKey prefKey)
	{
		string key = PlayerPrefKeys[(int)prefKey] + GameContext.instance.mUserData.mUserName;
		PlayerPrefs.SetString(key, now.ToString());
	}

	public static ulong getWinTime(PrefKey prefKey)
	{
		string key = PlayerPrefKeys[(int)prefKey] + GameContext.instance.mUserData.mUserName;
		string value = PlayerPrefs.GetString( key, string.Empty );
		
		ulong now;

		// A missing or unparsable time returns 0, the same value resetWin stores.
		if(ulong.TryParse(value, out now)) {
			return now;
		}
		return 0;
	}

	public static void resetWin(PrefKey prefKeyTime, PrefKey prefKeyCount)
	{
		string userName = GameContext.instance.mUserData.mUserName;
		string key = PlayerPrefKeys[(int)prefKeyTime] + userName;
		// Stored as the string "0", so getWinTime parses it back to 0 rather than falling through
		// to its default.
		PlayerPrefs.SetString( key, 0.ToString() );

		key = PlayerPrefKeys[(int)prefKeyCount] + userName;
		PlayerPrefs.SetInt( key, 0 );
	}


	public static void setLoseCount(int count, PrefKey prefKey)
	{
		count = Mathf.Min(count, MaxWinCount);
		string key = PlayerPrefKeys[(int)prefKey] + GameContext.instance.mUserData.mUserName;
		PlayerPrefs.SetInt( key, count );
	}

	public static int getLoseCount(PrefKey prefKey)
	{
		string key = PlayerPrefKeys[(int)prefKey] + GameContext.instance.mUserData.mUserName;
		return PlayerPrefs.GetInt( key, 0 );
	}

	public static ulong getLastSelectedHorse()
	{
		string key = PlayerPrefKeys[(int)PrefKey.LastSelectedHorse] + GameContext.instance.mUserData.mUserName;
		string value = PlayerPrefs.GetString( key, string.Empty );

		// A missing value and an unparsable value both give 0, so callers get 0 whenever no horse
		// was saved.
		if (string.IsNullOrEmpty(value))
		{
			return 0;
		}

		ulong horseId;

		// 失敗
		if(!ulong.TryParse(value, out horseId)) {
			return 0;
		}

		return horseId;
	}

	public static void setLastSelectedHorse(ulong lastSelectedHorse)
	{
		string key = PlayerPrefKeys[(int)PrefKey.LastSelectedHorse] + GameContext.instance.mUserData.mUserName;
		PlayerPrefs.SetString( key, lastSelectedHorse.ToString() );
	}

	public static int getLastSelectedFarm()
	{
		// Returns 0, the production farm, when nothing has been saved for this user.
		string key = PlayerPrefKeys[(int)PrefKey.LastSelectedFarm] + GameContext.instance.mUserData.mUserName;
		return PlayerPrefs.GetInt( key, 0);
	}

	public static void setLastSelectedFarm(int lastSelectedFarm)
	{
		string key = PlayerPrefKeys[(int)PrefKey.LastSelectedFarm] + GameContext.instance.mUserData.mUserName;
		PlayerPrefs.SetInt( key, lastSelectedFarm );
	}

	public static void setHighScore(PrefKey id, int value)
	{
		// The key is the PrefKey string plus the user name, so each account keeps its own score
		// per slot.
		string key = PlayerPrefKeys[(int)id] + GameContext.instance.mUserData.mUserName;
		PlayerPrefs.SetInt( key, value );
	}

	public static int getHighScore(PrefKey id, int defValue)
	{
		string key = PlayerPrefKeys[(int)id] + GameContext.instance.mUserData.mUserName;
		return PlayerPrefs.GetInt( key, defValue );
	}

	public static void setLastLoginDateForHelpWeb()
	{
		GameContext context = GameContext.instance;

		// OAuthで受け取ったユーザ名が設定されていない場合は保存しない
		if (context.mUserData == null || context.mUserData.mUserID == 0)
		{
			return;
		}

		// On the first call nothing is stored yet, so getLastLoginDate returns the current time,
		// the gap is 0 days and the help flag stays unset.
		DateTime lastDate = getLastLoginDate();
		DateTime now = DateTime.UtcNow;

		TimeSpan ts = now - lastDate;

		// ヘルプを確認しないと一週間分しか補填表示してもらえないので、30日以上経過していたら開く必要があるというフラグをつける。
		// ヘルプを開いた時点でFalseにする前提
		if (30 <= ts.Days)
		{
			// For example, a stored login 31 days ago gives ts.Days = 31 and sets the flag. The
			// flag is only ever set here, never cleared.
			setPrefBool(PrefKey.HelpNeedOpen, true);
		}

		// ToBinary keeps the UTC kind inside the long, so FromBinary in getLastLoginDate rebuilds
		// the same instant.
		string key = PlayerPrefKeys[(int)PrefKey.LastLoginDate] + context.mUserData.mUserName;
		PlayerPrefs.SetString(key, now.ToBinary().ToString());
	}

	public static DateTime getLastLoginDate()
	{
		GameContext context = GameContext.instance;
		// OAuthで受け取ったユーザ名が設定されていない場合は最終取得日はUTCの現在にして返す
		if (context.mUserData == null || context.mUserData.mUserID == 0)
		{
			// Returning the current time makes the elapsed time 0 for callers that subtract it.
			return DateTime.UtcNow;
		}

		string key = PlayerPrefKeys[(int)PrefKey.LastLoginDate] + context.mUserData.mUserName;
		string val = PlayerPrefs.GetString(key, string.Empty);
		long lastTimeBin;

		// A missing or unparsable value falls through to the current UTC time.
		if (long.TryParse(val, out lastTimeBin))
		{
			return DateTime.FromBinary(lastTimeBin);
		}

		return DateTime.UtcNow;
	}

	public static int getNeedOpenLevel()
	{
		string key = PlayerPrefKeys[(int)PrefKey.HelpOpenedLevel] + GameContext.instance.mUserData.mUserName;
		return PlayerPrefs.GetInt(key, 0);
	}

	public static void setNeedOpenLevel(int level)
	{
		string key = PlayerPrefKeys[(int)PrefKey.HelpOpenedLevel] + GameContext.instance.mUserData.mUserName;
		PlayerPrefs.SetInt(key, level);
	}

	public static bool getPrefBool(PrefKey id)
	{
		// Returns the raw bit. Most options below read it inverted, so a set bit means disabled.
		return instance.flags_.Get((int)id);
	}

	public static void setPrefBool(PrefKey id, bool value)
	{
		// Both flag ints are rewritten on every change, but PlayerPrefs writes to disk only on
		// Save or a normal quit; savePrefs triggers Save.
		instance.flags_.Set( (int)id, value );
		saveFlags();
	}

	public static void savePrefs()
	{
		PlayerPrefs.Save ();
	}

	private static void saveFlags()
	{
		// CopyTo fills 64 bits into two ints, the reverse of loadFlags.
		int[] array = new int [ 2 ];

		instance.flags_.CopyTo( array, 0 );

		PlayerPrefs.SetInt( BitFlagsKey0, array[0] );
		PlayerPrefs.SetInt( BitFlagsKey1, array[1] );
	}

	public static void deleteUserOptions()
	{
		// Sets "RaceControl" to 1 and deletes two global keys. Per-user keys, which carry the
		// user-name suffix, are left in place.
		PlayerPrefs.SetInt("RaceControl", 1);
		PlayerPrefs.DeleteKey( PlayerPrefKeys[(int)PrefKey.LastComment] );
		PlayerPrefs.DeleteKey( PlayerPrefKeys[(int)PrefKey.LastCompactNo] );
		// Zeroing both ints and then reloading keeps flags_ in memory in line with what is stored.
		PlayerPrefs.SetInt( BitFlagsKey0, 0 );
		PlayerPrefs.SetInt( BitFlagsKey1, 0 );
		instance.loadFlags();

		// With the bits just cleared, this stores false for RevivalNotification, which reads back
		// as enabled.
		setRevivalNotification(true);

		PlayerPrefs.Save ();
	}

	public static void deleteAllPrefs()
	{
		deleteUserOptions();
	}

	public static void deleteKey(PrefKey id)
	{
		PlayerPrefs.DeleteKey( PlayerPrefKeys[(int)id] );
	}

	public static bool isRevivalNotification()
	{
		// Inverted storage: a cleared bit means enabled, so a fresh install with all bits 0
		// reports this option as on.
		return ! getPrefBool( PrefKey.RevivalNotification );
	}

	public static void setRevivalNotification(bool enable)
	{
		setPrefBool( PrefKey.RevivalNotification, ! enable );
	}

	public static bool isSoundOn()
	{
		// setSoundOn only stores the bit. The audio volume changes only through setMute, which
		// load calls once at startup.
		return ! getPrefBool( PrefKey.Sound );
	}

	/// <summary>
	/// ATMOVE機能を利用するかを判定する
	/// 「ゲーム機能 > トップ > 牧場」でフラグを更新する
	/// </summary>
	/// <returns>
	/// true .. ｆlagＯＮ
	/// false .. flagＯＦＦ か データ不整合( 未初期化 )
	/// </returns>
	public static bool isatmoveOn()
	{
		// setatmoveOn and setATVideoCheck both write this same bit, with the same inversion.
		return ! getPrefBool( PrefKey.atmove );
	}
	public static void setatmoveOn( bool enable )
	{
		setPrefBool( PrefKey.atmove, ! enable );
	}

	public static void setSoundOn(bool enable)
	{
		// For example, setSoundOn(false) stores true in the Sound bit, and isSoundOn then returns
		// false.
		setPrefBool( PrefKey.Sound, ! enable);
	}

	public static bool isAssistAnimOn()
	{
		return ! getPrefBool( PrefKey.AssistAnim );
	}

	public static void setAssistAnimOn(bool enable)
	{
		setPrefBool( PrefKey.AssistAnim, ! enable);
	}

	public static bool isRaderMoveY()
	{
		return ! getPrefBool( PrefKey.RaderMoveY );
	}

	public static void setRaderMoveY(bool move)
	{
		setPrefBool( PrefKey.RaderMoveY, ! move);
	}

	public static bool isWarningRaceSelect()
	{
		return ! getPrefBool( PrefKey.WarningRaceSelect );
	}

	public static void setWarningRaceSelect(bool warning)
	{
		setPrefBool( PrefKey.WarningRaceSelect, ! warning);
	}

	public static bool isFriendRecommend()
	{
		return ! getPrefBool( PrefKey.FriendRecommend );
	}

	public static void setFriendRecommend(bool friend)
	{
		setPrefBool( PrefKey.FriendRecommend, ! friend);
	}

	// @atmove
	public static void setATVideoCheck( bool is_atmove )
	{
		setPrefBool( PrefKey.atmove, ! is_atmove);
	}

	public static bool isRetryDisp()
	{
		return ! getPrefBool( PrefKey.RetryDisp );
	}

	public static void setRetryDisp(bool retry)
	{
		setPrefBool( PrefKey.RetryDisp, ! retry);
	}

	public static bool isRaceCamera()
	{
		return ! getPrefBool( PrefKey.RaceCamera );
	}

	public static void setRaceCamera(bool retry)
	{
		setPrefBool( PrefKey.RaceCamera, ! retry);
	}

	public static bool isRaceEffect()
	{
		return ! getPrefBool( PrefKey.RaceEffect );
	}

	public static void setRaceEffect(bool retry)
	{
		setPrefBool( PrefKey.RaceEffect, ! retry);
	}

	public static bool isClubMatchNortification()
	{
		return ! getPrefBool( PrefKey.ClubMatchNortification );
	}

	public static void setClubMatchNortification(bool nor)
	{
		setPrefBool( PrefKey.ClubMatchNortification, ! nor);
	}

	/// <summary>
	/// Index 0 of Prefix is also 'A', so id 1 gives "追加牧場A", id 2 gives "追加牧場B", and so on up to id
	/// 12, "追加牧場L". Any larger id is outside the array.
	/// </summary>
	public static string getDefaultFarmName( int id )
	{
		if ( id == 0 )
		{
			return "生産牧場";
		}
		return "追加牧場" + Prefix[id];
	}

	public static string getPrefFarmName( int id )
	{
		// Farm 0 always has the fixed name and is never stored or renamed.
		if ( id == 0 )
		{
			return getDefaultFarmName( 0 );
		}
		// For example, id 3 and user "abc" give the key "FNAME3abc". When that key is absent, the
		// default name for the id is returned.
		string key = FarmNameKeyPrefix + id + GameContext.instance.mUserData.mUserName;
		return PlayerPrefs.GetString( key, getDefaultFarmName( id ) );
	}

	public static void setPrefFarmName( int id, string name )
	{
		if ( id == 0 )
		{
			return;
		}
		// A null name is saved as an empty string. The key then exists, so getPrefFarmName returns
		// "" instead of the default name.
		if ( name == null )
		{
			name = string.Empty;
		}
		string key = FarmNameKeyPrefix + id + GameContext.instance.mUserData.mUserName;
		PlayerPrefs.SetString( key, name );
	}

	///
	/// 完了済実績達成表示のフラグを読み込む
	///
	public static BitArray getShowAchieveFlags( string userName )
	{
		// Uses the shared TempStrBuilder, which clears any text a caller was still building in it.
		var sb = getTempStrBuilder();
		int[] temps = new int[AchieveShowFlagSize];
		for ( int i = 0; i < AchieveShowFlagSize; ++i )
		{
			sb.Append( userName );
			// The keys are the user name, then "SA", then 0 to 16. For example, user "abc" gets
			// "abcSA0" to "abcSA16".
			sb.AppendFormat("SA{0}", i );

			var key = sb.ToString();
			temps[i] = PlayerPrefs.GetInt( key , 0);
			sb.Length = 0;
		}

		// 17 ints give a 544-bit array, with missing keys giving zero bits.
		return new BitArray( temps );
	}

	///
	/// 完了済実績達成表示のフラグを保存する
	///
	public static void setShowAchieveFlags( string userName, BitArray bitArray )
	{
		var sb = getTempStrBuilder();
		int[] array = new int[AchieveShowFlagSize];

		// CopyTo needs the array to hold every bit. A BitArray longer than 544 bits throws, and a
		// shorter one leaves the trailing ints at 0.
		bitArray.CopyTo( array, 0 );

		for ( int i = 0; i < AchieveShowFlagSize; ++i )
		{
			sb.Append( userName );
			sb.AppendFormat("SA{0}", i );

			var key = sb.ToString();
			PlayerPrefs.SetInt( key, array[i] );
			sb.Length = 0;
		}
	}

	public static string getOwnerRankUpState(uint prev, uint next)
	{
		// Compares the raw rank values: equal gives "←", a higher next value gives "↑" and a lower
		// one gives "↓".
		if (prev == next)
		{
			return "←";
		}
		else if (prev < next)
		{
			return "↑";
		}
		else
		{
			return "↓";
		}
	}

	public static System.Text.StringBuilder
	getTempStrBuilder() {
		// There is only one shared buffer, cleared on every call, so a second call empties the
		// text of an earlier caller still using it.
		TempStrBuilder.Length = 0;
		return TempStrBuilder;
	}

	/// <summary>
	/// 出走条件表示用 StringBuilder を返します
	/// </summary>
	public static StringBuilder getRaceRequlationStringBuilder()
	{
		// Created on first use with capacity 128 and cleared on each call, so callers must not
		// keep text in it across calls.
		if( RaceRegulationStringBuilder == null ) {
			RaceRegulationStringBuilder = new StringBuilder(128);
		}

		RaceRegulationStringBuilder.Length = 0;
		return RaceRegulationStringBuilder;
	}

	/// <summary>
	/// 出走条件表示用 StringBuilder をクリアします
	/// </summary>
	public static void clearRaceRegulationStringBuilder()
	{
		// Dropping the builder frees it; the next get call allocates a new one.
		RaceRegulationStringBuilder = null;
	}

	/// <summary>
	/// 今期にG1以上のレースに出走予定の場合はソートで扱いを変えたいため情報を返す
	/// </summary>
	public static int getTermRankingState(uint termEarning, uint termRanking)
	{
		// termRanking is unsigned, so "<= 0" means exactly 0. The result is 1 when unranked with
		// no earnings, 2 when unranked with earnings, and 0 when ranked.
		if (termRanking <= 0)
		{
			if (termEarning <= 0)
			{
				return 1;
			}
			else
			{
				return 2;
			}
		}
		return 0;
	}

	public static string
	getAtomBootCode(string keyName)
	{
		// Reads the launch string saved under URLScheme, which getPrefString returns as empty when
		// nothing is stored.
		string bootScheme = GameStatic.getPrefString(GameStatic.PrefKey.URLScheme);

		if (string.IsNullOrEmpty(bootScheme))
		{
			// broken query test
			return string.Empty;
		}

		try
		{
			Uri uri = new Uri(bootScheme);

			// The scheme is lower-cased before matching, so a differently-cased scheme still
			// matches one of the listed cases.
			switch (uri.Scheme.ToLower())
			{
			case "com.dorbetor.derbyoc.atom":
			case "com.dorbetor-net.sample.atominvite.atom":
			case "doc.playbit":
				break;

			default:
				return string.Empty;
			}

			// Query begins with "?", which Substring(1) removes. A URI without a query has an
			// empty Query, so Substring(1) throws and the catch below handles it.
			string[] queryPairs = uri.Query.Substring(1).Split('&');

			for (int i = 0; i < queryPairs.Length; ++i)
			{
				string[] keyValue = queryPairs[i].Split('=');

				if ( keyValue[ 0 ] == keyName )
				{
					return keyValue[ 1 ];
				}
			}

			return string.Empty;
		}
		catch
		{
			// Any parse failure deletes the saved launch string and saves at once, so the same bad
			// string is not parsed again on later calls.
			clearURLScheme();
			return string.Empty;
		}
	}

	public static string
	getAtomBootCodeTest()
	{
		Debug.Log( "test" );

		string rv = "OK";

		bool x = true;

		if (x)
		{
			rv = "OK";
		}
		else
		{
			rv = "NG";
		}

		return rv;
	}

	public static string
	getNetRaceCode(string keyName)
	{
		// Uses the same query parsing as getAtomBootCode, but accepts only the single scheme
		// listed below.
		string bootScheme = GameStatic.getPrefString(GameStatic.PrefKey.URLScheme);

		if (string.IsNullOrEmpty(bootScheme))
		{
			// broken query test
			return string.Empty;
		}

		try
		{
			Uri uri = new Uri(bootScheme);

			switch (uri.Scheme.ToLower())
			{
			case "com.dorbetor.derbyoc.netrace":
				break;

			default:
				return string.Empty;
			}

			string[] queryPairs = uri.Query.Substring(1).Split('&');

			for (int i = 0; i < queryPairs.Length; ++i)
			{
				string[] keyValue = queryPairs[i].Split('=');

				if ( keyValue[ 0 ] == keyName )
				{
					return keyValue[ 1 ];
				}
			}

			return string.Empty;
		}
		catch
		{
			clearURLScheme();
			return string.Empty;
		}
	}

	public static void
	clearURLScheme()
	{
		// Saved at once so the deleted launch string does not come back if the app exits before
		// the next save.
		GameStatic.deleteKey(GameStatic.PrefKey.URLScheme);
		GameStatic.savePrefs();
	}

	/// <summary>
	/// プレゼント受け取り報酬を受け取ったか保存する
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public static void SaveReviewReward(bool flag)
	{
		// Unlike the name-suffixed keys, this one is keyed by the numeric user ID and saved at
		// once.
		string strUserID = GameContext.instance.mUserData.mUserID.ToString();

		if (flag) {
			PlayerPrefs.SetInt("DoneReviewReward"+strUserID, (int)ReviewRequestState.RewardFinished);
		} else {
			PlayerPrefs.SetInt("DoneReviewReward"+strUserID, (int)ReviewRequestState.EnableSend);
		}
		PlayerPrefs.Save();
	}

	public static int GetReviewRewardFlag()
	{
		string strUserID = GameContext.instance.mUserData.mUserID.ToString();

		// Returns 0 when nothing has been saved for this user ID.
		return PlayerPrefs.GetInt("DoneReviewReward"+strUserID, 0);
	}

	/// <summary>
	/// One pending race registration as stored by SetRaceRegistoryData; each object gets its own
	/// ObjectData, so useObj is never null.
	/// </summary>
	public class RaceRegistoryData
	{
		public uint userID;
		public ulong raceID;
		public uint useAP;
		public uint useExAP;

		public RaceRegistoryData()
		{
		}
		public ObjectData useObj = new ObjectData();
	}

	public static void
	SetRaceRegistoryData(uint userID, ulong raceID, uint useAP, uint useExAP, ObjectData useObj)
	{
		// Six comma-separated fields. For example, user 7, race 1234, AP 2, ExAP 0, object type 5
		// and count 1 give "7,1234,2,0,5,1".
		string value = userID.ToString() + "," +
		               raceID.ToString() + "," +
		               useAP.ToString() + "," +
		               useExAP.ToString() + "," +
		               useObj.mObjectType.ToString() + "," +
		               useObj.mNum.ToString();

		// The encrypted text is stored per user ID, and the pause flag is reset so the new
		// registration is active at once.
		PlayerPrefs.SetString(PlayerPrefKeys[(int)PrefKey.RaceAP] + userID.ToString(), Binding.encrypt(value, maskByte));
		PlayerPrefs.SetInt(   PlayerPrefKeys[(int)PrefKey.RacePause] + userID.ToString(), 0);
		PlayerPrefs.Save();
	}

	public static RaceRegistoryData
	GetRaceRegistoryData(uint userID)
	{
		string value = PlayerPrefs.GetString(PlayerPrefKeys[(int)PrefKey.RaceAP] + userID.ToString(), string.Empty);
		int pause    = PlayerPrefs.GetInt(   PlayerPrefKeys[(int)PrefKey.RacePause] + userID.ToString(), 0);

		// Only an entry that exists and is not paused is returned. A paused registration reads as
		// null until SetRaceRegPause clears the pause.
		if (value != string.Empty && pause == 0)
		{
			string decryptedValue = Binding.decrypt(value, maskByte);
			RaceRegistoryData data = new RaceRegistoryData();

			string[] stringValue = decryptedValue.Split(',');

			// An entry with any other field count, or with a stored user ID that differs from the
			// one requested, gives null.
			if (stringValue.Length == 6)
			{
				data.userID               = uint.Parse(stringValue[0]);
				data.raceID               = ulong.Parse(stringValue[1]);
				data.useAP                = uint.Parse(stringValue[2]);
				data.useExAP              = uint.Parse(stringValue[3]);
				data.useObj.mObjectType   = ushort.Parse(stringValue[4]);
				data.useObj.mNum          = uint.Parse(stringValue[5]);

				if (data.userID == userID)
				{
					return data;
				}
			}
		}

		return null;
	}

	public static void
	SetRaceRegPause(uint userID, bool pause)
	{
		string value = PlayerPrefs.GetString(PlayerPrefKeys[(int)PrefKey.RaceAP] + userID.ToString(), string.Empty);

		// Pausing has no effect unless a registration string exists for this user.
		if (value != string.Empty)
		{
			PlayerPrefs.SetInt(PlayerPrefKeys[(int)PrefKey.RacePause] + userID.ToString(), pause ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static void
	ClearRaceReg(uint userID)
	{
		// Stores an empty string rather than deleting the key; GetRaceRegistoryData treats an
		// empty string as no registration.
		PlayerPrefs.SetString(PlayerPrefKeys[(int)PrefKey.RaceAP]    + userID.ToString(), string.Empty);
		PlayerPrefs.SetInt(   PlayerPrefKeys[(int)PrefKey.RacePause] + userID.ToString(), 0);
		PlayerPrefs.Save();
	}

	public static int clampSortBreedType(int type) {
		// For example, a stored value of 5 is clamped to 1 here, because SortBreedType.Num is 2.
		return Mathf.Clamp(type, 0, (int)SortBreedType.Num-1 );
	}

	public static int getHorseParamTotal(HorseData horse)
	{
		// fp
		return horse.mStart + horse.mCorner + horse.mBox + horse.mCompe + horse.mTenac + horse.mAgility;
	}

	public static int clampSortHorseType(int type)
	{
		return Mathf.Clamp(type, 0, (int)SortHorseType.Num-1 );
	}

	public static int clampSortRetireHorseType(int type)
	{
		return Mathf.Clamp(type, 0, (int)SortRetireHorseType.Num-1);
	}

	/// <summary>
	/// 施設での育成が可能かを探る
	/// </summary>
	/// <returns>増加値</returns>
	/// <param name="horse">対象の競走馬</param>
	/// <param name="total">競走馬のステータス値の合計</param>
	/// <param name="info">施設名に紐づいている性格による増加値</param>
	/// <param name="paramType">0:,1:,2:,3:,4:,5:</param>
	public static int trainAddParam(HorseData horse, int total, AddParams.AddParamInfo info, int paramType)
	{

		int impValue = 0;
		int nowValue = 0;

		// paramType 0 to 4 picks a stat, and any other value falls to agility. It also indexes
		// info.mAddParam, so it must stay within that array.
		switch (paramType)
		{
		case 0: impValue = horse.mStartImp;   nowValue = horse.mStart;   break;
		case 1: impValue = horse.mCornerImp;  nowValue = horse.mCorner;  break;
		case 2: impValue = horse.mBoxImp;     nowValue = horse.mBox;     break;
		case 3: impValue = horse.mCompeImp;   nowValue = horse.mCompe;   break;
		case 4: impValue = horse.mTenacImp;   nowValue = horse.mTenac;   break;
		default: impValue = horse.mAgilityImp; nowValue = horse.mAgility; break;
		}

		// The native plugin's value is returned unchanged. It takes the stat total, the
		// improvement value, the facility's bonus for this stat, the current value and the horse's
		// limit level.
		return PluginImport.CheckTrainingUpValue(total, impValue, info.mAddParam[paramType], nowValue, horse.mLimitLv);
	}

	/// <summary>
	/// ある競走馬に対し、施設での育成が可能かを探る
	/// </summary>
	/// <returns>施設で変動する値の結果</returns>
	/// <param name="horse">対象の競走馬。</param>
	/// <param name="facility">施設名(クラブ施設は含まない)。</param>
	/// <param name="addParams">施設名と変更された値が入ったバッファ</param>
	/// <param name="paramType">対象のステータスの区分。</param>
	public static int
	trainAddParam(HorseData horse, OBJECT_TYPE facility, AddParams addParams, int paramType) {

		AddParams.AddParamInfo addParamInfo;
		// A facility with no entry in addParams contributes nothing.
		if (!addParams.TryGetAddParamInfo(facility, out addParamInfo)) {
			return 0;
		}

		int total = GameStatic.getHorseParamTotal(horse);
		return GameStatic.trainAddParam(horse, total, addParamInfo, paramType);
	}

	// 施設名
	private static readonly OBJECT_TYPE[] facilities = {
		OBJECT_TYPE.TRAINING_ROOM,
		OBJECT_TYPE.HOT_WALKER,
		OBJECT_TYPE.GRASS_COURSE,
		OBJECT_TYPE.DIRT_COURSE,
		OBJECT_TYPE.HILL_COURSE,
		OBJECT_TYPE.OIKIRI_COURSE,
		OBJECT_TYPE.UPHILL_COURSE,
		OBJECT_TYPE.UNDER_COURSE,
		OBJECT_TYPE.TURN_COURSE,
	};

	/// <summary>
	/// ステータス合計を変化させる種類に対しての変更値を内部で計算する
	/// </summary>
	private static int
	trainAddFacilityTotal(HorseData horse, OBJECT_TYPE facility, AddParams addParams) {
		AddParams.AddParamInfo addParamInfo;
		if (!addParams.TryGetAddParamInfo(facility, out addParamInfo)) {
			return 0;
		}

		// The total is computed once and passed to all six calls, so every stat is checked against
		// the same starting sum.
		int total = GameStatic.getHorseParamTotal(horse);
		int valueTotal = 0;

		for (int i = 0; i < 6; ++i) {
			valueTotal += GameStatic.trainAddParam(horse, total, addParamInfo, i);
		}

		return valueTotal;
	}

	/// <summary>
	/// パラメータが上がる施設を渡し、上がるかをboolで返す
	/// </summary>
	/// <returns><c>true</c> 調教・休憩が出来ない場合 </returns>
	/// <param name="horse">馬データ</param>
	public static bool isTrainAddLimit(HorseData horse) {
		// Stops at the first facility whose summed gain is positive. It returns true only when
		// every listed facility yields 0 or less, which includes the case where none of them have
		// entries.
		AddParams addParams = GameContext.instance.mAddParams;

		foreach (OBJECT_TYPE facility in facilities)
		{
			int valueTotal = GameStatic.trainAddFacilityTotal(horse, facility, addParams);
			if (0 < valueTotal) {
				return false;
			}
		}
		return true;
	}

	public VsDataParam vsDataParam
	{
		get
		{
			return vsDataParam_;
		}
		set
		{
			vsDataParam_ = value;
		}
	}

	public PassportStatic passportStatic
	{
		get
		{
			return passportStatic_;
		}
		set
		{
			passportStatic_ = value;
		}
	}

	public static string GetIAPPrefix()
	{
		string iap;

		// Picks the in-app purchase product ID prefix by bundle identifier; any bundle not listed
		// uses the last prefix.
		if(Binding.GetBundleIdentifier() == "com.island-dev.doc")
		{
			iap = "com.brinofen.doc.";
		}
		else if(Binding.GetBundleIdentifier() == "com.dorbetor.DOCMCheck") // fp
		{
			iap = "com.dorbetor.DOCMCheck.";
		}
		else
		{
			iap = "com.dorbetor.DOCM.";
		}

		return iap;
	}

	///
	/// 要冗長判定
	///
	public static bool hasExtraItem(ShoppingMenu menu)
	{
		// True only when this menu's buy type is 1 and the user's menu list contains an entry with
		// the same menu ID but a different buy type.
		return Array.Exists(GameContext.instance.mUserData.mShoppingMenu, delegate(ShoppingMenu inMenu)
		                    {
		                        return  menu.mBuy.mObjectType == 1
		                        &&      menu.mShoppingMenuID  == inMenu.mShoppingMenuID
		                        &&    ! (menu.mBuy.mObjectType == inMenu.mBuy.mObjectType);
		                    }
		                    );
	}

	///
	/// 要冗長取得
	///
	public static ShoppingMenu getExtraItem(ShoppingMenu menu)
	{
		// Same condition as hasExtraItem, but returns the first match, or the element type's
		// default value when none matches.
		return Array.Find(GameContext.instance.mUserData.mShoppingMenu, delegate(ShoppingMenu inMenu)
		                  {
		                      return  menu.mBuy.mObjectType == 1
		                      &&      menu.mShoppingMenuID  == inMenu.mShoppingMenuID
		                      &&    ! (menu.mBuy.mObjectType == inMenu.mBuy.mObjectType);
		                  }
		                  );
	}


}
