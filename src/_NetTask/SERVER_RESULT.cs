/*
 * Maps each result code a server call can return to a named value the client can compare against.
 * Negative members (-100 to -82) report failures of the server, its database, versioning, account
 * or platform checks. 0 means no result has been set and 1 is success. Members from 2 upward
 * report that a requested game action was refused under a specific rule. Every member has an
 * explicit number, so a received integer cast to this type lands on the matching name. An integer
 * with no matching member still casts without error and then matches no name.
 */
namespace _NetTask {
	/* UNITY側参照用。基本的にはSERVER_RESULTを参照してください。*/
	public enum SERVER_RESULT
	{
		/// <summary>
		/// The negative block runs without gaps from -100 up to -82, nineteen members, so a test
		/// such as value &lt; 0 separates all of them from every action-level result.
		/// </summary>
		SERVER_ERROR_UNKNOWN		= -100,		// 不明なエラー
		SERVER_ERROR_APP_VERSION_INVALID = -99, // クライアントのアプリバージョンが届いたデータが不正
		SERVER_ERROR_ACCESS_TOKEN_INVALID = -98, // アクセストークンが不正

		SERVER_ERROR_DB_UNKNOWN 	= -97,	// データベース不明なエラー
		SERVER_ERROR_DB_DATA_ACCESSERR = -96, // データベースへのアクセス事態に失敗
		SERVER_ERROR_DB_DATA_NOT_FOUND = -95, // 指定されたデータがデータベースに存在しない
		SERVER_ERROR_DB_DATA_NOT_ENOUGH = -94, // データが不足(消費数 > 所有数)

		SERVER_ERROR_DB_DATA_INVALID = -93, // データベースに格納されているデータが不正

		SERVER_ERROR_DB_DATA_DUPLICATE = -92, // データベースベースにデータが既に存在する
		SERVER_ERROR_CALC_FAILED 	= -91,	// なんらかの計算に失敗
		SERVER_ERROR_VERSION_INVALID = -90, // サーバーから配信しているデータの不整合

		SERVER_ERROR_ACCOUNT_BANNED = -89, // BANされたアカウント

		SERVER_ERROR_SERVER_TOOBUSY = -88, // サーバーが混み合っている
		SERVER_ERROR_SERVER_MAINTENANCE = -87, //サーバーがメンテナンス中

		SERVER_ERROR_TIME_OUT   = -86,	// タイムアウト
		SERVER_ERROR_DEVICE_NOT_SUPPORTED = -85, // 非対応の機種
		SERVER_IAP_VERIFY_ERROR = -84,	// iOSのIAPPのVerifyエラー
		SERVER_ERROR_INVALID_PLATFORM = -83, // このプラットホームでは無効な処理（データ）
		SERVER_ERROR_FATAL = -82,	// 致命的なエラー

		/// <summary>
		/// Zero is the default value of any SERVER_RESULT field or variable, so a result that was
		/// never assigned reads as SERVER_RESULT_NON rather than as success.
		/// </summary>
		SERVER_RESULT_NON		= 0,		// 不明

		/// <summary>
		/// A test against this member alone groups 67 and 69 below with the refusals, even though
		/// their own comments describe them as not being errors.
		/// </summary>
		SERVER_RESULT_OK		= 1,		// OK
		
		SERVER_RESULT_NG_USER_ID_NOT_FOUND	= 2,	// user_idが見つからない
		SERVER_RESULT_NG_USER_ID_DUPLICATE	= 3,	// user_idが既に存在
		SERVER_RESULT_NG_BADWORD			= 4,	// 不適切な文字列が含まれている

		// ファシリティー
		SERVER_RESULT_NG_NOT_IN_CONSTRUCTION			= 5,	// 未建築の施設に対しての操作
		SERVER_RESULT_NG_ALREADY_BUILD_COMPLETE		= 6,	// 既に建設済みの施設に対しての操作
		SERVER_RESULT_NG_CONSTRUCTION_NOT_YET			= 7,	// 建設が未完了
		SERVER_RESULT_NG_TRAINING_NOT_YET				= 8,	// 調教が未完了
		SERVER_RESULT_NG_RECOVER_NOT_YET				= 9,	// 休養が未完了

		SERVER_RESULT_NG_ALREADY_QUEST_COMPLETED		= 10,	// クエストがすでに完了している

		// ヘルプ
		SERVER_RESULT_NG_OUT_OF_HELPING_COUNT			= 11,	// ヘルプ回数が足りない

		SERVER_RESULT_NG_HELP_NOT_ENOUGH				= 12,	// 募集に対する応募が足りない

		/// <summary>
		/// Members 13 to 18 each name a separate counter that fell short, so the code alone tells
		/// which holding was insufficient without any extra data.
		/// </summary>
		SERVER_RESULT_NG_INVENTORY_NOT_ENOUGH			= 13,	// アイテム所持数が足りない	
		SERVER_RESULT_NG_RESOURCE_NOT_ENOUGH			= 14,	// リソース所持数が足りない
		SERVER_RESULT_NG_DP_NOT_ENOUGH				= 15,	// DP所持数が足りない
		SERVER_RESULT_NG_CP_NOT_ENOUGH				= 16,	// CP所持数が足りない
		SERVER_RESULT_NG_AP_NOT_ENOUGH				= 17,	// AP所持数が足りない

		SERVER_RESULT_NG_STABLE_NUM_NOT_ENOUGH			= 18,	// 廐舎枠所持数が足りない

		SERVER_RESULT_NG_FACILITY_CANT_MOVE			= 19,	// 施設の移動ができない

		/// <summary>
		/// 20 and 21 separate a per-user stock limit from a shop-wide one, while 93 further down
		/// covers a product that is not on sale at all, zero stock included.
		/// </summary>
		SERVER_RESULT_NG_USER_SOLD_OUT		= 20,	// ユーザー在庫数なし
		SERVER_RESULT_NG_TOTAL_SOLD_OUT		= 21,	// ショップ全体での在庫数なし

		// イベント関連
		SERVER_RESULT_NG_NEED_TRAINING			= 22,	// 新馬トレーニングの条件を満たしていない
		SERVER_RESULT_NG_NEED_RACE				= 23,	// レースの条件を満たしていない

		SERVER_RESULT_NG_QUEST_NOT_YET			= 24,	// クエストがまだ発生していない

		SERVER_RESULT_NG_ACHIEVEMENT_ALREADY	= 25,	// 称号をすでに取得している

		SERVER_RESULT_NG_LEVELUP_MAX			= 26,	// これ以上レベルアップできない （最大レベルによる）

		SERVER_RESULT_NG_COULD_NOT_REMOVE		= 27,	// 廐舎枠移動先に空き枠が足りないので装備解除に失敗した。

		SERVER_RESULT_NG_ALREADY_RECEIVED		= 28,	// プレミアム会員入会ボーナスをすでに受け取っている

		SERVER_RESULT_NG_WRONG_CODE				= 29,	// 成長促進剤で使用するコードが間違っている

		SERVER_RESULT_NG_USER_NOT_FOUND			= 30,	// user コードが間違っている

		SERVER_RESULT_NG_FRIEND_ALREADY			= 31,	// すでにフレンドになっている

		SERVER_RESULT_NG_FRIEND_NUM_MAX			= 32,	// フレンド数が最大

		SERVER_RESULT_NG_IAP_DUPLICATE			= 33,	// iTinues IAPの購入処理が重複している

		SERVER_RESULT_NG_ITUNES_CONNECT_ERROR	= 34,	// iTunes Connectに通信できない

		SERVER_RESULT_NG_IAP_VERIFY_INVALID		= 35,	// IAP Verifyの結果が不正

		SERVER_RESULT_NG_IAP_VERIFY_FAILED		= 36,	// 失敗した

		SERVER_RESULT_NG_IAP_IGNORED			= 37,	// 無視された

		SERVER_RESULT_NG_INVENTORY_FULL			= 38,	// インベントリがいっぱい

		SERVER_RESULT_NG_EX_AP_FULL				= 39,	// AP／素材がすでに満タン

		SERVER_RESULT_NG_BRAVO_NUM_MAX			= 40,	// ブラボーを何かに使うとき、その対象がすでにブラボー済み

		SERVER_RESULT_NG_SEND_ALREADY			= 41,	// 送信済み

		SERVER_RESULT_NG_RACE_OUT_OF_TIME		= 42,	// 出走時間がすぎている

		SERVER_RESULT_NG_RACE_NUMBER_DUPLICATE_	= 43,	// 出走枠の番号がかぶっている

		/// <summary>
		/// This positive unknown, 44, is distinct from SERVER_ERROR_UNKNOWN at -100: a sign check
		/// puts 44 with the action refusals and -100 with the server errors.
		/// </summary>
		SERVER_RESULT_NG_UNKNOWN				= 44,	// 不明なエラー

		SERVER_RESULT_NG_IGNORED				= 45,	// 未承認状態

		SERVER_RESULT_NG_INVITE_FAILED_DUPLICATE	= 46,	// 招待できない。すでに処理ずみ。

		SERVER_RESULT_NG_RACEDATA_NOT_FOUND		= 47,	// レースデータが見つからない。（他人の持ち馬で、レースにはすでに決着が待っていて、
														//	お互いにウィナーズサークルシーンを観戦完了している場合もこのエラー）

		SERVER_RESULT_NG_GROW_HORSE_NOT_YET		= 48,	// 成長中は選択できない

		SERVER_RESULT_NG_BRAVO_NOT_FRIEND		= 49,	// ブラボーが非フレンド状態

		SERVER_RESULT_NG_SAME_PLATFORM			= 50,	// 同じプラットフォーム(iOSかAndroidか)では処理不可 

		SERVER_RESULT_NG_MATCHING_NOT_READY		= 51,	// マッチング機能が未完成 

		SERVER_RESULT_NG_CLUB_FULL				= 52,	// 入る予定のクラブが満室

		SERVER_RESULT_NG_NOT_RECRUIT			= 53,	// 勧誘中じゃないクラブ

		SERVER_RESULT_NG_CLUB_FAIL				= 54,	// 収益率不足でクラブ消滅

		/// <summary>
		/// From here on, names do not reliably carry NG_, so the prefix does not mark refusals; the
		/// sign and the value do.
		/// </summary>
		SERVER_RESULT_KEY_FALSE					= 55,	// アクセスキーが不一致 

		SERVER_RESULT_OUT_FALSE					= 56,	// 日付切り替え外 

		SERVER_RESULT_NG_CLUB_MOVE_PROHIBITED	= 57,	// 人気になっていて、クラブ移動不可

		SERVER_RESULT_NG_SPRACECOUNT_ZERO		= 58,	// 特別レースに参加できない

		SERVER_RESULT_NG_TOO_MANY_ITEMS			= 59,	// アイテムの送信数が多すぎる

		SERVER_RESULT_NG_HORSE_DATA_IS_OLD		= 60,	// 馬データが古い

		SERVER_RESULT_NG_MISSION_CHANGED		= 61,	// ミッションのリセット処理で、ミッションを更新したためこのエラー

		SERVER_RESULT_NG_MISSION_NOT_CLEARED	= 62,	// ミッション報酬を受け取る時に、報酬取得条件を達成していないので、報酬を与えていない（おそらくクライアントのバグ）

		SERVER_RESULT_NG_REPLAY_DATA_WHILE_CREATING = 63,// 対戦相手のリプレイデータ生成中です

		SERVER_RESULT_NG_NOT_EVENT_OPEN			= 64,	// イベント数期間外

		SERVER_RESULT_NG_BIRTH_NOT_REGISTERED = 65,		// 生年月日未登録

		SERVER_RESULT_NG_PURCHASE_AGE_LIMIT	= 66,		// 購入回数／金額上限を超えた

		SERVER_RESULT_BIRTH_REGISTERED = 67,			// 生年月日をすでに登録している (エラーではない）

		SERVER_RESULT_NG_CVC_RACEDATA_TIMEOUT = 68,		// 対戦相手のレース結果が真紅のページ顔view無しで作られた。レースをやり直す必要がある。

		SERVER_RESULT_HAS_MORE_TRANSACTION = 69,		// 処理すべきトランザクションが残っている。最新のトランザクションの確認を促す。処理の中断等は一切おこなっていない。

		SERVER_RESULT_NG_CVC_CALCULATING_RESULT = 70,	// 結果計算中

		SERVER_RESULT_NG_CVC_RESULT_DENIED = 71,		// 始まったが、盤面や作戦の不正が認められ、レース結果は拒否された

		SERVER_RESULT_DATAMATCH_NOT_AVAILABLE = 72,		// 複式投票ができない

		SERVER_RESULT_DECK_NOT_FOUND = 73,				// 応募に使用するデッキが見つからない

		/// <summary>
		/// Members 74 to 89 concern entries, decks and programs, and their values are consecutive.
		/// For example, 76 is returned before the entry window opens and 77 after it closes, so a
		/// window check yields one of two codes depending on which side of the window the request
		/// falls.
		/// </summary>
		SERVER_RESULT_PROGRAM_NOT_FOUND	= 74,			// プログラムが見つからない
		SERVER_RESULT_BLOCKTYPE_NOT_MATCH = 75,			// BlockTypeが一致しない
		SERVER_RESULT_ENTRYTIME_NOT_REACHED = 76,		// 応募可能時間期間外
		SERVER_RESULT_ENTRYTIME_PASSED = 77,			// 応募可能時間を過ぎている
		SERVER_RESULT_OVER_ENTRYNUM = 78,				// 応募の数が上限を超えている
		SERVER_RESULT_ANOTHER_HORSE_ALREADY_ENTERED = 79,// 血統的、紐付き的に似通っている別の馬がすでにエントリーされている
		SERVER_RESULT_DECK_ALREADY_REGISTERED = 80,		// デッキがすでにエントリーされている
		SERVER_RESULT_LOCKED_HORSE_NOT_PERMITTED = 81,	// ロックされている馬は出走エントリーに使えない
		SERVER_RESULT_GROUP_NOT_MATCH = 82,				// グループが同じでない
		SERVER_RESULT_PROCEEDED_SEMIFINAL = 83,			// すでに準決勝に進めている
		SERVER_RESULT_LOCKED_REPLAY = 84,				// リプレイをロックしようとしたが、作成に失敗した
		SERVER_RESULT_NO_RANK_FOR_APPLY = 85,			// ポイントが足りないせいでランクが初期化された
		SERVER_RESULT_TOO_LOW_HORSEPOW = 86,			// 馬力超過
		SERVER_RESULT_OVER_ITEMUSELIMIT = 87,			// アイテム使用上限数（特別レース用）オーバー
		SERVER_RESULT_DECK_ALREADY_RESETED = 88,		// すでにリセット済み
		SERVER_RESULT_CANNOT_RESET_DECK = 89,			// リセット不可
		SERVER_RESULT_OVER_RESETCOUNTLIMIT = 90,
		SERVER_RESULT_BREEDCOUNT_LIMIT = 91,
		SERVER_RESULT_BOTH_EVO_HORSE = 92,
		SERVER_RESULT_NOT_SELLING = 93,					// 販売ＯＦＦ中（在庫０も含む）

		SERVER_RESULT_DUE_TO_PURCHASE_INTERVAL = 94,	// 購入後一定時間経過するまで購入できない旨のエラー

		SERVER_RESULT_PASSPORT_DUPLICATE = 95,			//パスポートが存在するエラー

		SERVER_RESULT_REPURCHASE_DISABLED = 96,			//期間中1度しか購入できない商品を2回以上購入しようとしている

		SERVER_RESULT_YELL_OUT_OF_TIME = 97,			//エールを送れる期間外

		SERVER_RESULT_ALREADY_YELLED_SAME_PROGRAM_SAME_TYPE = 98,	//同じプログラムに同じタイプのエールをすでに送っている

		/// <summary>
		/// 99 is the per-day medal cap and 100 the overall cap, so the client can tell which limit
		/// was reached from the code alone.
		/// </summary>
		SERVER_RESULT_OVER_MEDAL_LIMIT = 99,			//マルチハントで一日に獲得できるメダル数を超えている

		SERVER_RESULT_OVER_TOTAL_MEDAL_LIMIT = 100,		//マルチハントで獲得できるメダル数の総合を超えてしまう

		SERVER_RESULT_INVALID_PARENT			= 101,	//血統登録で指定したparentIdが正しいものではない

		SERVER_RESULT_PARENT_DONOT_HAVE_BONUS	= 102,	//血統登録受け取り時にbonus_flgが1ではない

		/// <summary>
		/// 103 is one past the last real code, 102, and every value from 0 to 102 has a member. So
		/// for a value v read from the server, 0 &lt;= v &lt; REPGM_MAX holds for exactly the
		/// non-negative members. An array of length REPGM_MAX indexed by result therefore has one
		/// slot per non-negative code. This member is a bound, not a result.
		/// </summary>
		REPGM_MAX = 103
	}
}
