/*
 * Starts a race replay from a numeric ID string. The ID is parsed, and a
 * FetchReplayVsDataReqPacket task is built for the current user. A coroutine then polls the task
 * every frame with input locked. An OK reply fills GameContext's race init data and program and
 * changes to RaceMain. A not-available reply shows a notice dialog, and other replies end quietly.
 * Awake must run first because mGameCtx supplies the user ID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class reply : MonoBehaviour {
	//各ダイアログなどの呼び出しに必要な関数など
	private _NetTask.TaskBase						task_;
	private GameContext								mGameCtx;

	public void Awake() {
		mGameCtx = GameContext.instance;
	}

	public void VSDATAReplay(string Replay_int){
		// VSDATAで押下されたボタンの数字を埋め込む
		OnClickVSDATAReplay(Replay_int);
	}
	
	private void OnClickVSDATAReplay(string msg) {
		// 浸透していれば、プレイヤーが見ていた着度板を表示する
		ulong raceDataID = 0;
		// Text that is not an unsigned 64-bit number, and the value 0, both go to
		// createErrorDialog, which only logs.
		if ( ulong.TryParse( msg, out raceDataID ) ) {
			if ( raceDataID == 0 ) {
				createErrorDialog();
				return;
			}
			GameContext gameCtx = GameContext.instance;
			task_ = createFetchReplayDataReqPacket(
				mGameCtx.mUserData.mUserID, raceDataID );
			// The coroutine polls task_, the field set just above.
			StartCoroutine(fetchRaceReplay_vs(raceDataID));
		}else{
			// int型にパース出来ないとき
			createErrorDialog();
		}
	}

	/// <summary>
	/// リプレイデータリクエストを作成します.
	/// </summary>
	/// <returns>The race replay data req packet.</returns>
	/// <param name="userID">User I.</param>
	/// <param name="raceDataID">Race data I.</param>
	public static _NetTask.TaskBase createFetchReplayDataReqPacket(uint userID, ulong raceDataID)
	{
		// リクエストリストを作成
		_NetTask.TaskBase task = new _NetTask.TaskBase(
			new _NetTask.FetchReplayVsDataReqPacket()
			{
				mUserID = userID,
				mReplayRaceID = raceDataID
			});
		return task;
	}

	/// <summary>
	/// エラーダイアログ作成
	/// </summary>
	private void createErrorDialog()
	{
		Debug.Log("error");
	}
	/// <summary>
	/// リプレイデータ取得通信
	/// </summary>
	private IEnumerator fetchRaceReplay_vs(ulong raceDataID)
	{	//処理ロック
		// Input stays locked until the task finishes. Each exit path unlocks it.
		UIManager.instance.LockInput();
		
		//通信チェック
		while(true)
		{	
			// Proc advances the task one step per frame, and the yield at the loop's end waits for
			// the next frame.
			task_.Proc();

			if(task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
			{
				{
					_NetTask.FetchReplayVsDataRepPacket result =
						(_NetTask.FetchReplayVsDataRepPacket)
							task_.GetResult();
					bool isSkipped = false;
					
					// NOT_FOUND and unknown codes set isSkipped, so the replay never starts. Only
					// OK reaches onResultFetchReplayData.
					switch( result.mServerResult.reply_code )
					{
					case _NetTask.SERVER_RESULT.SERVER_RESULT_OK:
						break;
					case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_RACEDATA_NOT_FOUND:
					{
						isSkipped = true;
						GameContext gameCtx = GameContext.instance;
					}
						break;
					case _NetTask.SERVER_RESULT.SERVER_RESULT_DATAMATCH_NOT_AVAILABLE:
					{
						string dTitle = "お知らせ";
						string dMessage = "只今リプレイ機能を停止しております。\nご迷惑をお掛けしております";
						// ダイアログ
						CommonDialog.createInstance
						( false, true, false, dTitle, dMessage, OnClickReplay, null, null, true, -29, true );
						// This path must destroy the task and unlock input itself, because yield
						// break skips the cleanup after the loop.
						result = null;
						
						ObjectUtil.destroyTask(ref task_);
						UIManager.instance.UnlockInput ();
						yield break;
					}
					default:
						result = null;
						isSkipped = true;
						break;
						
					}
					// The task is destroyed before the result is used. The result reference was
					// already taken above.
					ObjectUtil.destroyTask(ref task_);
					if(!isSkipped)
					{
						//リプレイ
						onResultFetchReplayData( result, raceDataID );
					}
				}
				break;
			}
	
			yield return null;
		}

		//処理ロック解除
		UIManager.instance.UnlockInput();
	}
	/// <summary>
	/// リプレイデータ取得結果.
	/// </summary>
	private void onResultFetchReplayData( _NetTask.FetchReplayVsDataRepPacket result, ulong raceDataID ){
		GameContext gameCtx = GameContext.instance;
		// Two packets are built: m_netRaceInitData also carries the replay ID, and m_raceInitData
		// carries user data. Both get the same mRaceInitData.
		gameCtx.mCurrRaceInfomation = result.mRaceProgram;
		gameCtx.m_netRaceInitData = new _NetTask.FetchNetRaceInitDataRepPacket();
		gameCtx.setVsDataRaceReplay( true );
		gameCtx.isVsDataRaceReplayAll = true;
		// 上映
		GameStatic.instance.vsDataParam.replay_scene=GameContext.Scene.Ouen;

		//リプレイ番号を取得
		gameCtx.m_netRaceInitData.mRaceDataID	= raceDataID;
		gameCtx.m_netRaceInitData.mRaceInitData	= result.mRaceInitData;
		gameCtx.mRaceReplayDataID = raceDataID;
		
		gameCtx.m_raceInitData                  = new _NetTask.FetchRaceInitDataRepPacket();
		gameCtx.m_raceInitData.mRaceInitData 	= result.mRaceInitData;
		gameCtx.m_raceInitData.mRaceUserData 	= result.mRaceUserData;
		gameCtx.mCurrRaceInfomation             = result.mRaceProgram;
		
		DOCMParam.RaceProgram raceProgram;
		// The race program is looked up by the reply's mRaceID. Its out value is assigned whether
		// or not the lookup succeeds.
		gameCtx.mRaceParam.TryGetRaceProgram((uint)result.mRaceProgram.mRaceID, out raceProgram);
		gameCtx.mCurrRaceProgram = raceProgram;
		// The scene changes last, after every context field it reads has been set.
		gameCtx.ChangeScene( GameContext.Scene.RaceMain );
	}
	// 現在ちょいと停止しておりますの返事.
	private void OnClickReplay( GameObject dialog, int buttonNo )
	{
		// The button number is ignored, and any button closes the notice.
		Destroy( dialog.gameObject);
	}
}
