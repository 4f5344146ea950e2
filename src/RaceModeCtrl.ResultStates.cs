/*
 * The states of RaceModeCtrl after the goal that the other parts move to: the winning run's steps
 * (m_winning_act), the result board, the final result list, a retry and the end of the race.
 * The winning run's steps end in RS_RACE_RESULT; RS_RACE_RESULT waits for the server's reply to the
 * result (m_race_result_rep: sent before the winning run, or by setWinningRun after a quick start)
 * and fills the result board from it and the race engine, RS_FINAL_RESULTLIST shows it until the
 * screen is touched, and RS_TERM leaves the race for the main menu. A replay's winning run has no
 * record, earnings or rewards and ends the race at a touch; a club match's replay first shows the two
 * clubs' points (ClubMatchResult, from the replay's reply) and ends at its OK. An auto race was run to its end before
 * the race scene (Scene_RaceBefore), so RS_AUTORACE goes on after the goal; its reward items lead to
 * RS_CLUBLEAGUE_RESULT, which goes on to the result list, and an auto race's replay shows its
 * result board (RS_AUTORACE_RESULT) until the screen is touched.
 */
using UnityEngine;

public partial class RaceModeCtrl : Photon.MonoBehaviour
{
	// ウイニングラン：記録表示はタッチで賞金へ、以降は各WINNING_ACTが進める
	public void RS_WINNING_RUN_Proc()
	{
		resultTaskProc();
		m_timer += Time.deltaTime;
		if (m_winning_act.Get() == WINNING_ACT.WA_RECORD && 1f < m_timer && isScreenTouch()) {
			m_winning_act.Set(WINNING_ACT.WA_EARNING_CALC1);
		}
		m_winning_act.Proc();
		winningRunUpdate();
	}

	public void RS_WINNING_RUN_Term()
	{
		m_winning_act.Term();
		ObjectUtil.destroyGameObject(ref m_rank_obj);
	}

	// リプレイ：記録・賞金なしのウイニングラン、タッチで終了
	public void RS_REPLAY_WINNING_RUN_Init()
	{
		m_winning_act = new Util.Mode<RaceModeCtrl, WINNING_ACT>(this);
		m_winning_act.Init(WINNING_ACT.WA_RECORD_REPLAY);
		setWinningRun();
	}

	public void RS_REPLAY_WINNING_RUN_Proc()
	{
		m_timer += Time.deltaTime;
		winningRunUpdate();
		if (m_target_obj == null && 1f < m_timer && isScreenTouch()) {
			if (mRaceBeforeSetting.cvcMatcingResult_ == null) {
				m_rs_state.Set(RACE_STATE.RS_TERM);
				return;
			}
			// クラブマッチのリプレイ：両クラブの獲得ポイント（OKで終了）
			m_target_obj = Instantiate(replayResultPrefab_);
			m_target_obj.GetComponent<ClubMatchResult>().set(m_plugin_import, () => m_rs_state.Set(RACE_STATE.RS_TERM),
				mGameCtx.mRaceReplayRewardClubPoint, mGameCtx.mRaceReplayWinRewardClubPoint, mGameCtx.mRaceReplayWinClubID);
		}
	}

	public void RS_REPLAY_WINNING_RUN_Term()
	{
		m_winning_act.Term();
		ObjectUtil.destroyGameObject(ref m_rank_obj);
		ObjectUtil.destroyGameObject(ref m_target_obj);
	}

	// 自分の馬の勝ち走り（setWinningRunで始めたときだけ）
	private void winningRunUpdate()
	{
		if (m_scene != RaceSceneCamera.SCENE.SCENE_WINNINGRUN) {
			return;
		}
		int victory = RaceUtil.isWinnerAction((int)m_plugin_import.GetRaceHorseResult(m_my_id).result) ? 1 : 0;
		m_horses[m_my_index].updateTransWinRun(m_cnt, victory);
		m_cnt += 2;
		rotateRankObj();
	}

	// 結果送信（setWinningRunが送ったとき）の返信を受ける
	private void resultTaskProc()
	{
		if (mTask == null || m_race_result_rep != null) {
			return;
		}
		mTask.Proc();
		if (mTask.GetStat() != _NetTask.TaskBase.TASK_STAT.STAT_DONE) {
			return;
		}
		_NetTask.SendRaceResultRepPacket rep = mTask.GetResult() as _NetTask.SendRaceResultRepPacket;
		if (rep == null) {
			return;
		}
		if (rep.mServerResult.reply_code != _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
			GotoDialoDisplay(DIALOG_MODE.RACE_DATA_IS_INVALID);
			return;
		}
		takeRaceResult(rep);
		DeleteRaceResultPacketFile();
	}

	// 結果の返信を受け取る（初めてのG1勝ちならツイートの文）、ユーザーデータに反映する
	private void takeRaceResult(_NetTask.SendRaceResultRepPacket rep)
	{
		m_race_result_rep = rep;
		m_twitterMsg = CreateTweetMessage.checkHorse1stWin(mGameCtx.mUserData.mUserName, mGameCtx.mCurrRaceInfomation.mRaceName, mGameCtx.mCurrHorseData, mGameCtx.mCurrHorseData.mG1WinFlag, rep.mHorseData.mG1WinFlag);
		new _NetTask.DataSyncHelper(mGameCtx.mUserData).Update(mTask.GetRequest() as _NetTask.SendRaceResultReqPacket, rep);
	}

	// レース結果：結果の返信を待って結果一覧を作る（チュートリアルでは一覧なし、オートレースは各行が待つ）
	public void RS_RACE_RESULT_Proc()
	{
		resultTaskProc();
		if (m_result_program_obj == null) {
			m_rs_state.Set(RACE_STATE.RS_FINAL_RESULTLIST);
			return;
		}
		if (m_race_result_rep == null && !mGameCtx.isAutoRace) {
			return;
		}
		m_result_program_obj.SetActive(true);
		resultListGUIInit();
		m_rs_state.Set(RACE_STATE.RS_FINAL_RESULTLIST);
	}

	// オートレース：出走前に最後まで走らせてあるのでゴール後から（実況も蹄音も始めていない）
	public void RS_AUTORACE_Init()
	{
		m_rs_state.Set(RACE_STATE.RS_GOAL_WAIT);
	}

	// オートレースの報酬のあと：結果一覧へ
	public void RS_CLUBLEAGUE_RESULT_Init()
	{
		m_rs_state.Set(RACE_STATE.RS_RACE_RESULT);
	}

	// オートレースのリプレイの結果：画面タッチで終了
	public void RS_AUTORACE_RESULT_Init()
	{
		m_timer = 0.0f;
	}

	public void RS_AUTORACE_RESULT_Proc()
	{
		RS_FINAL_RESULTLIST_Proc();
	}

	// 最終結果一覧：画面タッチで終了
	public void RS_FINAL_RESULTLIST_Init()
	{
		m_timer = 0.0f;
	}

	public void RS_FINAL_RESULTLIST_Proc()
	{
		m_timer = Mathf.Min(m_timer + Time.deltaTime, MaxWaitTime);
		if (m_timer < 0.5f) { return; }
		if (isScreenTouch()) {
			m_rs_state.Set(RACE_STATE.RS_TERM);
		}
	}

	// リトライ：レース情報を残したまま出走画面からやり直す
	public void RS_RETRY_Init()
	{
		mGameCtx.m_is_in_race_retry = true;
		mGameCtx.ChangeScene(GameContext.Scene.RaceMain);
	}

	// 終了：メインメニューへ
	public void RS_TERM_Init()
	{
		mGameCtx.resetRaceRetry();
		mGameCtx.ChangeScene(GameContext.Scene.Main);
	}
}
