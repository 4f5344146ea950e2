/*
 * The rest of RaceModeCtrl that the other parts use: its state enums, the lag meter of a
 * network race, the camera button, the dialog state, the list layout and the result checks.
 * RACE_STATE runs m_rs_state and follows the race in order: the intro screens, the start, the
 * race, the goal, the result and the end. Update feeds the race input while the state is before
 * RS_FINAL_RESULTLIST, so it stands before RS_PRE_WINRUN: that state takes the other horses out of
 * the list the input walks, and the winning run moves the own horse itself.
 * WINNING_ACT runs m_winning_act, the steps after the winning run (record, earnings, owner rank,
 * rewards, Twitter, friend request).
 */
using System.Collections;
using System.Text;
using UnityEngine;

public partial class RaceModeCtrl : Photon.MonoBehaviour
{
	private const int MAX_PLAYER_NUM = RaceParam.RACE_HORSE_NUM;	// 出走頭数

	public Vector3 ProgramListEntryBasePos;	// 出走馬一覧の先頭行の位置
	public Vector3 ResultListEntryBasePos;	// 結果一覧の先頭行の位置

	// VerifyResult用：着順とタイム
	private struct VerifyData
	{
		public int rank;
		public uint time;
	}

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
		RS_FINAL_RESULTLIST,	// 最終結果一覧
		RS_PRE_WINRUN,
		RS_VS_RESULT,			// 対戦結果
		RS_CVC_RACE_RESULT_WAIT,
		RS_DIALOG_DISPLAY,		// ダイアログ表示
		RS_PRE_PHOTO_REPLAY,
		RS_PHOTO_REPLAY,		// フォトリプレイ
		RS_WINNING_RUN,			// ウイニングラン
		RS_REPLAY_WINNING_RUN,
		RS_RACE_RESULT,			// レース結果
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

	// ダイアログを出す
	private void GotoDialoDisplay(DIALOG_MODE mode)
	{
		mDialogMode = mode;
		m_rs_state.Set(RACE_STATE.RS_DIALOG_DISPLAY);
	}

	//--------------------------------------------------
	// ラグメーター（P2P）：受信の遅れが設定値を超えると表示フレーム数だけ点滅表示する
	private void LagIngegatorInit()
	{
		NetRaceConfig cfg = GameContext.instance.mNetRaceConfig;
		m_LagThreshold = cfg.mLagThreshold;
		m_LagDisplayFrame = cfg.mLagDisplayFrame;
		m_LagBlinkFrame = cfg.mLagBlinkFrame;
		m_LagDisplayFrameCnt = 0;
		mLagFrame = 0;
		Transform meter = m_gui_obj.transform.Find("LagIngegator");
		m_LagIngegator = (meter != null) ? meter.gameObject : null;
		if (m_LagIngegator != null) {
			m_LagIngegator.SetActive(false);
		}
	}

	private void LagIngegatorUpdate()
	{
		if (m_input_mng_comp.GetLagCheckTime() > m_LagThreshold) {
			mLagFrame = Mathf.Min(mLagFrame + 1, MaxLagFrame);
			m_LagDisplayFrameCnt = m_LagDisplayFrame;
		} else {
			mLagFrame = Mathf.Max(mLagFrame - 1, 0);
			m_LagDisplayFrameCnt = Mathf.Max(m_LagDisplayFrameCnt - 1, 0);
		}
		if (m_LagIngegator == null) {
			return;
		}
		bool show = 0 < m_LagDisplayFrameCnt;
		if (show && 0f < m_LagBlinkFrame) {
			show = ((int)(mLagFrame / m_LagBlinkFrame) % 2) == 0;
		}
		m_LagIngegator.SetActive(show);
	}

	private void LagIngegatorUninit()
	{
		ObjectUtil.destroyGameObject(ref m_LagIngegator);
		m_LagDisplayFrameCnt = 0;
	}

	//--------------------------------------------------
	// カメラボタン：通常カメラと自分の馬カメラを切り替える
	private void SetCamButton()
	{
		m_cam_btn.SetValueChangedDelegate(OnClickCamButton);
	}

	private void OnClickCamButton(IUIObject obj)
	{
		m_race_scene_camera_comp.changeCamera();
	}

	//--------------------------------------------------
	// オートレース：結果の返信が届いてから、その行の賞金とクラブポイントを表示し直す
	private IEnumerator WaitResultResponseForDisplay(RaceProgramListEntry entry, int rank)
	{
		while (m_race_result_rep == null) {
			yield return null;
		}
		int id = getRnk2Id_DOCMCALC_CS_RESULT(rank);
		DOCMCALC_CS_RESULT.Horse result = m_plugin_import.GetRaceHorseResult(id);
		entry.setResult(rank, id, result.result, m_plugin_import.GetRaceInitOut().entries[id], m_race_result_rep.mRewardMoney[rank],
			result, mGameCtx.m_raceInitData.mRaceUserData[id], prevOwnerGrade_, getMyResult(), mGameCtx.getOwnClubIDForNetRace(),
			(prevOwnerGrade_.mJockeyPoint == prevOwnerGrade_.mCeilPoint), m_race_result_rep.mRewardClubPoint[result.result]);
	}

	// 自分の馬の入力（ムチ・追う・抑える）をログに出す
	private void OutputUserInput()
	{
		byte[] input = m_plugin_import.GetRaceHorseResult(m_my_id).userInput;
		StringBuilder sb = new StringBuilder("userInput:");
		for (int i = 0; i < input.Length; ++i) {
			sb.Append(input[i].ToString("x2"));
		}
		Debug.Log(sb.ToString());
	}

	// レース結果の報酬フラグ（REWARD_INFO_FLAG）
	private uint createRewardInfo()
	{
		DOCMCALC_CS_RESULT.Horse my = m_plugin_import.GetRaceHorseResult(m_my_id);
		uint rewardFlags = (uint)_NetTask.REWARD_INFO_FLAG.REWARD_INFO_EVERY;
		if (my.result == 0) {
			rewardFlags |= (uint)_NetTask.REWARD_INFO_FLAG.REWARD_INFO_WIN;
		} else if (my.result == 1) {
			rewardFlags |= (uint)_NetTask.REWARD_INFO_FLAG.REWARD_INFO_GOOD;
		} else if (my.result <= 4) {
			rewardFlags |= (uint)_NetTask.REWARD_INFO_FLAG.REWARD_INFO_NOTBAD;
		}
		if (mGameCtx.m_raceInitData.mTargetTime >= my.time) {
			rewardFlags |= (uint)_NetTask.REWARD_INFO_FLAG.REWARD_INFO_CLEAR_TIME;
		}
		if (mGameCtx.m_raceInitData.mTargetRank >= my.result) {
			rewardFlags |= (uint)_NetTask.REWARD_INFO_FLAG.REWARD_INFO_CLEAR_RANK;
		}
		if (isRaceWinRival()) {
			rewardFlags |= (uint)_NetTask.REWARD_INFO_FLAG.REWARD_INFO_WIN_RIVAL;
		}
		if ((_NetTask.RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory == _NetTask.RaceCategory.RACE_CATEGORY_HIGH_ROLLER) {
			rewardFlags |= (uint)_NetTask.REWARD_INFO_FLAG.REWARD_INFO_HIGH_ROLLER;
		}
		return rewardFlags;
	}

	// タイムボーナス：勝ったとき、mProb（％）の確率で付く
	private bool isBonus(_NetTask.TimeBonusInfo info)
	{
		return m_plugin_import.GetRaceHorseResult(m_my_id).result == 0 && UnityEngine.Random.Range(0, 100) < info.mProb;
	}
}
