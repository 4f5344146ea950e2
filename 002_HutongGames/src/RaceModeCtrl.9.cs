/*
 * The states of RaceModeCtrl after the goal that the other parts move to: the winning run's steps
 * (m_winning_act), the result board, the final result list, a retry and the end of the race.
 * The winning run's steps end in RS_RACE_RESULT; RS_RACE_RESULT fills the result board from the
 * race engine and the server's reply (m_race_result_rep), RS_FINAL_RESULTLIST shows it until the
 * screen is touched, and RS_TERM leaves the race for the main menu. A replay has no winning run.
 */
using UnityEngine;

public partial class RaceModeCtrl : Photon.MonoBehaviour
{
	public void RS_WINNING_RUN_Proc()
	{
		m_winning_act.Proc();
	}

	public void RS_WINNING_RUN_Term()
	{
		m_winning_act.Term();
	}

	// リプレイ：当選馬の処理はせず終了
	public void RS_REPLAY_WINNING_RUN_Init()
	{
		m_rs_state.Set(RACE_STATE.RS_TERM);
	}

	// レース結果：結果一覧を作る（チュートリアルでは一覧なし）
	public void RS_RACE_RESULT_Init()
	{
		if (m_result_program_obj != null) {
			m_result_program_obj.SetActive(true);
			resultListGUIInit();
		}
		m_rs_state.Set(RACE_STATE.RS_FINAL_RESULTLIST);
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
