/*
 * The state enums of RaceModeCtrl. RACE_STATE runs m_rs_state and follows the race in order:
 * the intro screens, the start, the race, the goal, the result and the end. Update feeds the
 * race input while the state is before RS_FINAL_RESULTLIST, so the states of the race and of the
 * winning run come before it. WINNING_ACT runs m_winning_act, the steps after the winning run
 * (record, earnings, owner rank, rewards, Twitter, friend request).
 */
public partial class RaceModeCtrl : Photon.MonoBehaviour
{
	public enum RACE_STATE
	{
		RS_NONE,
		RS_INIT,
		RS_TUTORIAL_WAIT_1,		// チュートリアル開始待ち
		RS_CLUBMATH_TILE,		// クラブマッチタイトル
		RS_OWNER_PROMOTE,		// 昇格・降格レースタイトル
		RS_RACE_TARGET,			// レース目標
		RS_HORSE_INFO,			// 出走馬情報
		RS_WARM_UP,				// 返し馬
		RS_STARTER,				// スターター
		RS_RACE_INFO,			// レース情報
		RS_RACE_INFO_WAIT,
		RS_GATEIN,				// ゲートイン
		RS_START,				// スタート
		RS_RACE_MAIN,			// レース本編
		RS_AUTORACE,			// オートレース
		RS_TUTORIAL_WAIT_2,		// チュートリアル終了待ち
		RS_GOAL,				// ゴール
		RS_GOAL_WAIT,
		RS_PRE_RETRY,
		RS_OWNERPROMOTE_RETRY,
		RS_RETRY,				// リトライ
		RS_PRE_WINRUN,
		RS_VS_RESULT,			// 対戦結果
		RS_CVC_RACE_RESULT_WAIT,
		RS_DIALOG_DISPLAY,		// ダイアログ表示
		RS_PRE_PHOTO_REPLAY,
		RS_PHOTO_REPLAY,		// フォトリプレイ
		RS_WINNING_RUN,			// ウイニングラン
		RS_REPLAY_WINNING_RUN,
		RS_RACE_RESULT,			// レース結果
		RS_FINAL_RESULTLIST,	// 最終結果一覧
		RS_CLUBLEAGUE_RESULT,	// クラブリーグ結果
		RS_AUTORACE_RESULT,		// オートレース結果
		RS_TERM,				// 終了
	}

	public enum WINNING_ACT
	{
		WA_RECORD,					// タイム記録
		WA_RECORD_REPLAY,
		WA_EARNING_CALC1,			// 賞金計算
		WA_EARNING_CALC2,
		WA_EARNING_WAIT,
		WA_EARNING_WAIT2,
		WA_OWNER_RANKUP,			// オーナーランクアップ
		WA_UNLOCK_RACEMODE_NORMAL,
		WA_UNLOCK_RACEMODE_HARD,
		WA_REWARD_GETBONUS,			// ボーナス
		WA_REWARD_ITEM,				// 報酬アイテム
		WA_TWITTER,
		WA_FRIEND_INFO,
		WA_FRIEND_REQ,				// フレンド申請
		WA_FRIEND_END,
	}

	private enum DIALOG_MODE
	{
		NONE,
		RACE_RESULT_CAUTION,			// レース結果に関する注意
		RACE_DATA_IS_INVALID,			// レース用データが無効
		RACE_RESULT_REQUEST_TIMEOUT,	// レース結果リクエストがタイムアウト
		RACE_RESULT_IS_OLD,				// レース結果が古い
	}

	private enum COURSE_MAP_TEX
	{
		NONE,
		ALL_OFF,
		TEX1_ON,
		TEX2_ON,
	}

	// m_rewardlist_obj の並び
	private enum _WIN_REWARD_SEL
	{
		RECORD,
		EARNING,
	}
}
