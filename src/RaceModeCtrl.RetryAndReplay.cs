/*
 * Covers the race states from the goal up to the winning run, plus the warm-up before the race.
 * RS_GOAL_WAIT leads to RS_PRE_RETRY, which shows a placing or owner-grade dialog. From there the
 * race either goes to a paid retry offer (RS_OWNERPROMOTE_RETRY) or to RS_PRE_WINRUN.
 * RS_PRE_WINRUN sends the race result to the server, and its Proc polls mTask to route to the
 * winning run, the VS result, the club result wait or the photo replay. The photo replay states
 * replay the finish snapshot by snapshot, and the warm-up states show one horse at a time. All of
 * these states share m_timer, m_common_dialog_obj, m_horses and mTask across the Init, Proc and
 * Term of m_rs_state.
 */
#define RACE_END_GC
#define RACE_INFO_DISP
#define VIEW_GROUND_LINE_LIST
using System;
using System.Collections.Generic;
using UnityEngine;
using _NetTask;

public partial class RaceModeCtrl : Photon.MonoBehaviour {

	public void RS_GOAL_WAIT_Init() {}

	public void RS_GOAL_WAIT_Proc() {
		// An auto race replay skips the retry and winning run entirely and shows its result board
		// here, with the replay button hidden.
		if( mGameCtx.isAutoRace && mGameCtx.mIsReplay ) {
			mGameCtx.isAutoRaceReplay = false;
			m_plugin_import.RaceResult();

			//f519 リザルトの「リプレイ」ボタンを非表示にする
			m_resultReplayBtn.gameObject.SetActive(false);

			m_scene = RaceSceneCamera.SCENE.SCENE_DISPRESULT;
			m_resultProgram.SetActive(true);
			m_rs_state.Set(RACE_STATE.RS_AUTORACE_RESULT);
			return;
		}
		// Outside P2P the race goes on at once. In P2P the decision is made again every frame
		// until the network says the race has ended.
		if( ! m_is_p2p ) {
			// 通常時
			m_rs_state.Set(RACE_STATE.RS_PRE_RETRY);
		}
		if( m_is_p2p ) {
			var cat = (RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory;
			// A P2P league race moves on only once the sync component exists and reports
			// NS_RACEEND. Other P2P categories also move on when there is no sync component at
			// all.
			if( RaceCategory.RACE_CATEGORY_P2P_LEAGUE != cat ) {
				if( m_network_state_sync_comp == null ) {
					m_rs_state.Set(RACE_STATE.RS_PRE_RETRY);
				}
				if( m_network_state_sync_comp != null && m_network_state_sync_comp.getState() == NetworkStateSync.NETWORK_STATE.NS_RACEEND ) {
					m_rs_state.Set(RACE_STATE.RS_PRE_RETRY);
				}
			} else {
				if( m_network_state_sync_comp != null && m_network_state_sync_comp.getState() == NetworkStateSync.NETWORK_STATE.NS_RACEEND ) {
					m_rs_state.Set(RACE_STATE.RS_PRE_RETRY);
				}
			}
		}
	}

	public void RS_GOAL_WAIT_Term() {}

	void RS_PRE_RETRY_Init() {
		// RaceResult is called before the GetRaceHorseResult reads below and in
		// setNextScenePreRetry.
		m_plugin_import.RaceResult();
		mRaceBeforeSetting.StopAllCoroutines();

		// prevOwnerGrade_ is filled from the current grade here, before RS_PRE_WINRUN syncs the
		// server reply into mUserData. It therefore holds the grade from before this race's
		// result.
		prevOwnerGrade_ = new _NetTask.OwnerGradeInfo();
		prevOwnerGrade_.FromArray(mGameCtx.mUserData.mPlayData.mOwnerGrade.ToArray());

		// Tutorials, replays (any nonzero replay data ID) and races whose retry object type is
		// NONE create no dialog and go straight to the winning run.
		if(m_is_tutorial
		|| (mGameCtx.mRaceReplayDataID != 0) 
		|| ((OBJECT_TYPE)mGameCtx.mCurrRaceInfomation.mRetryObject.mObjectType == OBJECT_TYPE.NONE) 
		){
			m_rs_state.Set(RACE_STATE.RS_PRE_WINRUN);
			return;
		}else if (rankMode_ != OwnerRankResult.RankMode.Promote) {
			if(mGameCtx.mIsWorldRankMatch){
				m_rs_state.Set(RACE_STATE.RS_PRE_WINRUN);
				return;
			}else if(GameStatic.isRetryDisp()==false){
				m_rs_state.Set(RACE_STATE.RS_PRE_WINRUN);
				return;
			}
			else if(this.m_plugin_import.GetRaceHorseResult(m_my_id).result <= 0){
				m_rs_state.Set(RACE_STATE.RS_PRE_WINRUN);
				return;
			}else{
				m_common_dialog_obj = GameObject.Instantiate(retryLosePrefab_);
				Transform rootTransform = m_common_dialog_obj.transform.FindChild("TitleBG");
				Transform siTransform = rootTransform.FindChild("si");
				Transform paiTransform = rootTransform.FindChild("pai");
				// result and favorite are zero-based, so result 2 with favorite 0 shows 3着 and
				// 1人気.
				siTransform.GetComponent<SpriteText>().Text = string.Format("{0}着", m_plugin_import.GetRaceHorseResult(m_my_id).result + 1);
				paiTransform.GetComponent<SpriteText>().Text = string.Format("{0}人気", m_plugin_import.GetRaceInitOut().entries[m_my_id].horse.favorite + 1);
			}
		}else if( isPromoteOwnerGrade(m_plugin_import, m_my_id) ) {
			// f322 格UpOwnerGrade
			m_common_dialog_obj = GameObject.Instantiate(ownerRankWinPrefab_);
		} else {
			m_common_dialog_obj = GameObject.Instantiate(ownerRankLosePrefab_);
		}
		// Every path that reaches this line has created m_common_dialog_obj. m_timer is reset so
		// RS_PRE_RETRY_Proc can time it.
		m_common_dialog_obj.transform.localPosition = Vector3.zero;
		m_timer = 0;
	}

	/// <summary>
	/// Picks the next state from the same rank mode and placing as RS_PRE_RETRY_Init. A
	/// non-promotion loss or a failed promotion leads to the retry offer, and a win or a successful
	/// promotion leads to the winning run.
	/// </summary>
	void setNextScenePreRetry() {
		ObjectUtil.destroyGameObject(ref m_common_dialog_obj);

		if (rankMode_ != OwnerRankResult.RankMode.Promote) {
			if(this.m_plugin_import.GetRaceHorseResult(m_my_id).result <= 0){
				m_rs_state.Set(RACE_STATE.RS_PRE_WINRUN);
			}else{
				m_rs_state.Set(RACE_STATE.RS_OWNERPROMOTE_RETRY);
			}
		}else if( isPromoteOwnerGrade(m_plugin_import, m_my_id) ) {
			// f322 格UpOwnerGrade
			m_rs_state.Set(RACE_STATE.RS_PRE_WINRUN);
		} else {
			m_rs_state.Set(RACE_STATE.RS_OWNERPROMOTE_RETRY);
		}
	}

	/// <summary>
	/// The dialog closes on its own after 5 seconds, or on a touch once 1 second has passed. A
	/// touch at 0.8 s is ignored.
	/// </summary>
	void RS_PRE_RETRY_Proc() {
		m_timer += Time.deltaTime;
		if(5.0f < m_timer) {
			setNextScenePreRetry();
		} else if (1.0f < m_timer && isScreenTouch()) {
			setNextScenePreRetry();
		}
	}

	void RS_OWNERPROMOTE_RETRY_Init() {
		CommonDialog.CommonDialogDB cdb = mGameCtx.mCommonDialogDB;
		var raceinfo = mGameCtx.mCurrRaceInfomation;
		// Only AP, EXAP and CP retry objects have a cost this dialog can show and check.
		if ((OBJECT_TYPE)raceinfo.mRetryObject.mObjectType == OBJECT_TYPE.AP || (OBJECT_TYPE)raceinfo.mRetryObject.mObjectType == OBJECT_TYPE.EXAP || (OBJECT_TYPE)raceinfo.mRetryObject.mObjectType == OBJECT_TYPE.CP) {
		} else {
			m_rs_state.Set(RACE_STATE.RS_PRE_WINRUN);
		}

		// Remaining retries are 2 minus mOwnerGradePromoteRetry. At 1 the dialog shows 1; at 2 or
		// more the race goes straight to the winning run.
		int useRetryNum = (2 - mGameCtx.mOwnerGradePromoteRetry);
		if (useRetryNum <= 0) {
			m_rs_state.Set(RACE_STATE.RS_PRE_WINRUN);
			return;
		}

		_NetTask.OwnerGradeInfo grade = mGameCtx.mUserData.mPlayData.mOwnerGrade;
		// The dialog's parameter slots are filled by ID: OwnerName takes mLosePena, RaceShortName
		// the retries left, HorseName the cost and SexType the current balance.
		cdb.setString(CommonDialog.ParamID.OwnerName, (int)grade.mLosePena);
		cdb.setString(CommonDialog.ParamID.RaceShortName, useRetryNum);
		var titleStr = GameStatic.getTempStrBuilder();
		var gamePow = mGameCtx.mUserData.mGamePoint;
		if ((OBJECT_TYPE)raceinfo.mRetryObject.mObjectType == OBJECT_TYPE.AP || (OBJECT_TYPE)raceinfo.mRetryObject.mObjectType == OBJECT_TYPE.EXAP) {
			titleStr.AppendFormat("AT {0}", raceinfo.mRetryObject.mNum);
			cdb.setString(CommonDialog.ParamID.HorseName, titleStr.ToString());
			//
			titleStr.Length = 0;
			// The shared builder is emptied before reuse. For a cost of 10 with 25 of 50 AP and 3
			// ExAP, the texts are "AT 10" and "AT 25/50 ＋3".
			titleStr.AppendFormat("AT {0}/{1} ＋{2}", gamePow.mAP, gamePow.mAPMax, gamePow.mExAP);
			cdb.setString(CommonDialog.ParamID.SexType, titleStr.ToString());
		} else {
			titleStr.AppendFormat("CP {0}", raceinfo.mRetryObject.mNum);
			cdb.setString(CommonDialog.ParamID.HorseName, titleStr.ToString());
			//
			titleStr.Length = 0;
			titleStr.AppendFormat("CP {0}", gamePow.mCP);
			cdb.setString(CommonDialog.ParamID.SexType, titleStr.ToString());
		}

		// Only the non-promotion RaceRetry dialog gets the "checkBox" child that
		// onClickOwnerGradePromoteRetry looks for.
		if (rankMode_ != OwnerRankResult.RankMode.Promote) {
			m_common_dialog_obj = cdb.createDialog(CommonDialog.ID.RaceRetry, onClickOwnerGradePromoteRetry, true, -22.0f);
			// チェックボックス追加
			m_common_dialog_obj.GetComponent<CommonDialog>().addCheckBox("checkBox", 70.0f);
		} else {
			m_common_dialog_obj = cdb.createDialog(CommonDialog.ID.OwnerGradePromoteRetry, onClickOwnerGradePromoteRetry, true, -22.0f);
		}
	}

	/// <summary>
	/// Negative button numbers are ignored. Button 0 declines the retry, and any other button asks
	/// for it.
	/// </summary>
	void onClickOwnerGradePromoteRetry(GameObject dialog, int buttonNo) {
		if (buttonNo < 0) return;

		// The checkbox is read before the dialog is destroyed, because it is a child of that
		// dialog. State 1 turns retry display off for later races.
		Transform t = m_common_dialog_obj.transform.FindChild("checkBox");
		if (null != t && t.GetComponent<UIStateToggleBtn>().StateNum == 1) {
			GameStatic.setRetryDisp(false);
		}

		ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
		if (buttonNo == 0) {
			m_rs_state.Set(RACE_STATE.RS_PRE_WINRUN);
		} else {
			CommonDialog.CommonDialogDB cdb = mGameCtx.mCommonDialogDB;
			var raceinfo = mGameCtx.mCurrRaceInfomation;
			var gamePow = mGameCtx.mUserData.mGamePoint;
			if ((OBJECT_TYPE)raceinfo.mRetryObject.mObjectType == OBJECT_TYPE.AP || (OBJECT_TYPE)raceinfo.mRetryObject.mObjectType == OBJECT_TYPE.EXAP) {
				// AP and ExAP are pooled. With 4 AP and 3 ExAP against a cost of 10, the sum 7 is
				// too low, so the fail dialog opens instead of the retry.
				if (gamePow.mAP + gamePow.mExAP < raceinfo.mRetryObject.mNum) {
					cdb.setString(CommonDialog.ParamID.OwnerName, "AT");
					m_common_dialog_obj = cdb.createDialog(CommonDialog.ID.OwnerGradePromoteRetryFail, onClickOwnerGradePromoteRetryFail, true, -22.0f);
					return;
				}
			} else {
				if (gamePow.mCP < raceinfo.mRetryObject.mNum) {
					cdb.setString(CommonDialog.ParamID.OwnerName, "CP");
					m_common_dialog_obj = cdb.createDialog(CommonDialog.ID.OwnerGradePromoteRetryFail, onClickOwnerGradePromoteRetryFail, true, -22.0f);
					return;
				}
			}

			// With enough balance, RS_RETRY keeps the race information and reloads the race scene.
			m_rs_state.Set(RACE_STATE.RS_RETRY);
		}
	}

	/// <summary>
	/// Any real button on the fail dialog closes it and falls back to the winning run.
	/// </summary>
	void onClickOwnerGradePromoteRetryFail(GameObject dialog, int buttonNo) {
		if (0 <= buttonNo) {
			ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
			m_rs_state.Set(RACE_STATE.RS_PRE_WINRUN);
		}
	}

	void RS_PRE_WINRUN_Init() {
		//リプレイ時は当選馬の処理を行なわない
		if( mGameCtx.mIsReplay ){
			m_rs_state.Set(RACE_STATE.RS_REPLAY_WINNING_RUN);
			return;
		}

		// Without photo replay, every horse other than m_my_index and the player's own is
		// destroyed and its slot set to null. With photo replay, all horses are only hidden, so
		// RS_PHOTO_REPLAY_Init can show them again.
		for (int i = 0; i < m_horses.Length; i++) {
			if (photoReplayEnable == false) {
				//写真判定があるなしに関わらず馬を消す
				if (m_my_index != i && m_horses[i].isMine() == false) {
					GameObject.Destroy(m_horses[i].gameObject);
					m_horses[i] = null;
				}
			} else {
				//写真判定ありの場合のみ、まずは全ての馬を非表示にしておく
				m_horses[i].setActive(false);
			}
		}
		// On a quick start no result packet is sent from here. A friend match goes to the VS
		// result and anything else to the winning run.
		if (mGameCtx.m_is_race_quick_start || (mGameCtx.mIsReplay && !mGameCtx.mIsGhostMatch)) {
			if( mGameCtx.mCurrRaceInfomation.mCategory == (int)RaceCategory.RACE_CATEGORY_FRIEND_MATCH ){
				m_rs_state.Set(RACE_STATE.RS_VS_RESULT);
			}else{
				m_rs_state.Set(RACE_STATE.RS_WINNING_RUN);
			}
		} else {
			// 以下デバッグログ情報
			//
			DebugLog.setUid(mGameCtx.mUserData.mUserID);
			DebugLog.setHid(mGameCtx.mCurrHorseData.mUniqueID);
			var switchCount = (byte)0;
			// isMaster can only be true in P2P, and the master switch count stays 0 without a sync
			// component.
			bool isMaster = (m_is_p2p==false) ? false : PhotonNetwork.isMasterClient;
			if( m_is_p2p && m_network_state_sync_comp != null ){
				switchCount = m_network_state_sync_comp.GetMasterClientSwitchCount();
			}
			DebugLog.setMaster(isMaster);
			var goalHorseIndexList = m_input_mng_comp.GoalHorseIndex;
			// Builds ";Cat:c,Rid:r,MCSC:s;" followed by "unum,horseID,goalNum,isCPU;" for each
			// horse. goalNum is the position where the horse appears in GoalHorseIndex, or -1 if
			// it is absent. For example, a horse listed at index 0 gets goalNum 0.
			var raceResultStr = ";Cat:"+mGameCtx.mCurrRaceInfomation.mCategory+",Rid:"+mGameCtx.m_raceInitData.mUniqueRaceNumber+",MCSC:"+switchCount+";";
			for (int i = 0; i < MAX_PLAYER_NUM; i++) {
				var horseVal = m_plugin_import.GetRaceHorse(i);
				var horseResult = m_plugin_import.GetRaceHorseResult(i);
				var isCPU = "f";
				// A player type without the USER bit is logged as a CPU ("t").
				if((mGameCtx.m_raceInitData.mPlayerType[i] & (int)_NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_USER)==0){
					isCPU = "t";
				}
				var goalNum = -1;
				for (int j = 0; j < MAX_PLAYER_NUM; j++) {
					if(goalHorseIndexList[j] == i){
						goalNum = j;
						break;
					}
				}

				raceResultStr += ("" + horseVal.unum) + "," + "" + horseResult.horseID + "," + "" + goalNum + "," + "" + isCPU + ";";
			}

			DebugLog.Log(raceResultStr, true);
			DebugLog.sendPhotonEventLog();
			// RS_PRE_WINRUN_Proc tells the two replies apart by their packet type.
			if(isClubMatch) {
				// クラブマッチだけ新型リザルトAPIにしている
				this.SendPacket<_NetTask.CvcRaceDataReqPacket>();
			} else {
				this.SendPacket<_NetTask.SendRaceResultReqPacket>();
			}
		}
	}

	void RS_PRE_WINRUN_Proc() {
		// Polls the request every frame until it is done. While the task is still running, the
		// state stays here.
		mTask.Proc();

		var stat = mTask.GetStat();
		if (stat != TaskBase.TASK_STAT.STAT_DONE) {
			// 応答受信を継続する
		} else if (mTask.GetResult().GetType() == typeof(SendRaceResultRepPacket)) {
			var rep = mTask.GetResult() as SendRaceResultRepPacket;
			Debug.Log(" mMatchRewardRemain :::::::::::::::::::::::::::::::::" + rep.mMatchRewardRemain);
			var res_code = rep.mServerResult.reply_code;

			// A failed reply shows the invalid-data dialog and keeps the saved result file,
			// because DeleteRaceResultPacketFile only runs on success.
			if( res_code != SERVER_RESULT.SERVER_RESULT_OK ) {
				DebugLog.Log("SendRaceResultError_reply_code:_"+rep.mServerResult.reply_code, true);
				GotoDialoDisplay(DIALOG_MODE.RACE_DATA_IS_INVALID);
			} else {
				// takeRaceResult sets m_race_result_rep, so resultTaskProc will not handle this
				// reply again later.
				takeRaceResult(rep);
				//桜勲章の所持数が0じゃない
				if (rep.mMatchRewardRemain != 0 && mGameCtx != null) {
					mGameCtx.mMatchRewardRemain = rep.mMatchRewardRemain;
				}

				if( mGameCtx.mCurrRaceInfomation.mCategory == (int)RaceCategory.RACE_CATEGORY_FRIEND_MATCH ){
					m_rs_state.Set(RACE_STATE.RS_VS_RESULT);
				}else if (m_is_p2p) {
					if(photoReplayEnable) {
						m_rs_state.Set(RACE_STATE.RS_PRE_PHOTO_REPLAY);
					} else {
						// クラブマッチ・バディマッチのレースレスポンス後の処理続き
						if (m_network_state_sync_comp != null && m_network_state_sync_comp.GetMasterClientSwitchFlag()) {
							GotoDialoDisplay(DIALOG_MODE.RACE_RESULT_CAUTION);
						} else {
							m_rs_state.Set(RACE_STATE.RS_WINNING_RUN);
						}
					}
				} else {
					m_rs_state.Set(RACE_STATE.RS_WINNING_RUN);
				}
				DeleteRaceResultPacketFile(); // リザルト送信した後にファイル削除する
			}
		} else if (mTask.GetResult().GetType() == typeof(CvcRaceDataRepPacket)) {
			var rep = mTask.GetResult() as _NetTask.CvcRaceDataRepPacket;
			switch (rep.mServerResult.reply_code)
			{
				// On a club match, the synced user data is followed by a wait for the full result
				// in RS_CVC_RACE_RESULT_WAIT. m_race_result_rep is not set on this path.
				case SERVER_RESULT.SERVER_RESULT_OK:
					//共通情報取得成功の場合はリザルト二段階目を利用
					var info = mTask.GetRequest() as CvcRaceDataReqPacket;
					UserData userData = mGameCtx.mUserData;
					/* 情報をUserData以下に反映させるともに各種シリアライズ */
					DataSyncHelper sync = new DataSyncHelper(userData);
					sync.Update(info, rep);
					
					//全リザルト返答待ちへ
					m_rs_state.Set(RACE_STATE.RS_CVC_RACE_RESULT_WAIT);
					break;
				// A too-busy server gets the timeout dialog, and every other code gets the
				// invalid-data dialog.
				case SERVER_RESULT.SERVER_ERROR_SERVER_TOOBUSY:
					GotoDialoDisplay(DIALOG_MODE.RACE_RESULT_REQUEST_TIMEOUT);
					break;
				default:
					GotoDialoDisplay(DIALOG_MODE.RACE_DATA_IS_INVALID);
					break;
			}
		}
	}

	/// <summary>
	/// Reads the horse's live rank from GetRaceHorse, while getMyResult reads the placing from
	/// GetRaceResult.
	/// </summary>
	public int getMyRnk(){
		return m_plugin_import.GetRaceHorse(m_my_id).rnk;
	}

	private int getMyResult() {
		return m_plugin_import.GetRaceResult().horse[m_my_id].result;
	}

	/// <summary>
	/// These are the P2P panel arrows, wired up in RS_WARM_UP_Init. RS_WARM_UP_Proc picks them up
	/// through isPrev and isNext.
	/// </summary>
	void onClickChangeHorse0(IUIObject obj){
		if(mWarmUpPanel)mWarmUpPanel.setPrev();
	}
	void onClickChangeHorse1(IUIObject obj){
		if(mWarmUpPanel)mWarmUpPanel.setNext();
	}
	public void RS_WARM_UP_Init() {
		m_scene = RaceSceneCamera.SCENE.SCENE_WARM_UP;
		// The panel is created once and reused. In P2P, RS_WARM_UP_Term only deactivates it.
		if(null == mWarmUpPanel){
			var wObj = GameObject.Instantiate(WarmUpPanel);
			mWarmUpPanel = wObj.GetComponent<WarmUpPanelScript>();
			mWarmUpPanel.setPluginImport(m_plugin_import);
		}else{
			mWarmUpPanel.gameObject.SetActive(true);
		}


		// mTotalFavorite is forced to at least 1, so the modulo below and in RS_WARM_UP_Proc never
		// divides by zero. For example, an ID of 5 with 3 favorites wraps to 2.
		if(mTotalFavorite == 0)mTotalFavorite = 1;

		for(int i = 0; i < m_horses.Length; i++){
			if(!m_horses[i].gameObject.activeSelf){
				m_horses[i].gameObject.SetActive(true);
			}
			var lod = m_horses[i].GetComponentInChildren<LevelOfDetail>();
			lod.SetCamera();

			HorseTextureChange2 htc = m_horses[i].horse123_.GetComponent<HorseTextureChange2>();
			// swapAniso is called again for each horse in RS_WARM_UP_Term.
			htc.swapAniso();
		}

		mCamChangeCount = 0.0f;
		mChangeCamID = mChangeCamID % mTotalFavorite;
		activeWarmHorse();
		mWarmUpPanel.setNextClear();
		// The starting run count falls between 100 and 3500, so each shown horse starts at a
		// different point of its run.
		mRunCount = (int)(UnityEngine.Random.Range(10.0f, 350.0f) * 10.0f);
		m_timer = 0.0f;
		// CVC用情報非表示
		if (m_is_p2p) {
			setVisibleRaceClubInfo(m_target_obj, false);
			setVisible(m_daily_program_obj, false);
			
			// クラブマッチ等の場合:左右ボタンにコールバックを入れる
			// m_targetの中を参照して書き換える
			setOnClickChangeClub(m_target_obj, true, onClickChangeHorse0, onClickChangeHorse1);
		}
	}

	public void RS_WARM_UP_Proc() {
		bool next = false;
		bool prev = false;
		mCamChangeCount += Time.deltaTime;
		// m_timer is capped at 3000 so it cannot grow without bound while the screen waits.
		m_timer = Mathf.Min(m_timer + Time.deltaTime, 3000.0f);

		if(m_timer > 1.25f) {
			// キャラ乱舞画面流す時間を終えたかのチェック・カウントダウンがでてきたかどうか
			bool isClose = (m_is_p2p) ? false : mWarmUpPanel.isClose();
			if(isClose == true) {
				mRaceBeforeSetting.RaceSEManager.play(RaceSEAudioManager.SE.Race);
			}
			if (isClose == false) {
				// The camera moves to the next horse on its own after 7 seconds. A manual next or
				// prev is honoured only 0.5 seconds after the last change.
				if (7.0f < mCamChangeCount) {
					next = true;
				}

				bool __next = mWarmUpPanel.isNext();
				if (__next == true && 0.5f < mCamChangeCount) {
					AudioDB audio_list = GameContext.instance.mAudioDB;
					AudioSource audio = audio_list.get(AudioDB.Category.System, (int)AudioDB.System.ok);
					audio.Play();
					next = true;
				} else {
					bool __prev = mWarmUpPanel.isPrev();
					if (__prev == true && 0.5f < mCamChangeCount) {
						AudioDB audio_list = GameContext.instance.mAudioDB;
						AudioSource audio = audio_list.get(AudioDB.Category.System, (int)AudioDB.System.ok);
						audio.Play();
						prev = true;
					}
				}

				// Once MaxWaitTimeWarmUp is reached, a next (automatic or manual) also closes the
				// warm-up.
				if( MaxWaitTimeWarmUp <= m_timer) {
					m_timer = MaxWaitTimeWarmUp;
					if(next) {
						isClose = true;
					}
				}
			}

			if (isClose == true && !m_is_p2p) {
				m_rs_state.Set(RACE_STATE.RS_HORSE_INFO);
				return;
			}
		} else if (m_timer <= 1.25f) {
			// For the first 1.25 s, the panel's close request is cleared every frame.
			mWarmUpPanel.resetClose();
		}

		if (next) {
			mCamChangeCount = 0.0f;
			mChangeCamID = (mChangeCamID + 1) % mTotalFavorite;
			activeWarmHorse();
			mRunCount = (int)(UnityEngine.Random.Range(10.0f, 350.0f) * 10.0f);
			mWarmUpPanel.setNextClear();
		} else if (prev) {
			mCamChangeCount = 0.0f;
			// Going back wraps around: with 3 favorites, stepping back from 0 gives 2.
			mChangeCamID = (mChangeCamID - 1);
			if( mChangeCamID < 0 ) {
				mChangeCamID = (mTotalFavorite - 1);
			}
			activeWarmHorse();
			mRunCount = (int)(UnityEngine.Random.Range(10.0f, 350.0f) * 10.0f);
			mWarmUpPanel.setPrevClear();
		}

		// Every horse is posed at the same run count, and the count grows by the looked-at horse's
		// runCountAdd.
		for (int i = 0; i < MAX_PLAYER_NUM; i++) {
			m_horses[i].updateTransWarmUpRun(mRunCount, 0, i);
		}
		if (camLookID != -1) {
			mRunCountAdd = m_horses[camLookID].runCountAdd;
		}
		mRunCount += mRunCountAdd;

		if(m_is_p2p) {
			updateMatchTimer();
		}
	}

	private void activeWarmHorse() {
		int id = 0;
		int count = 0;

		// Finds the mChangeCamID-th favoriteID entry that is not -1. With [-1,4,-1,7] and
		// mChangeCamID 1, id becomes 7. If there are too few entries, id is left at the last
		// element read.
		for (int i = 0; MAX_PLAYER_NUM > i; i++) {
			id = favoriteID[i];
			if (-1 != id) {
				if (count == mChangeCamID) {
					break;
				}
				count++;
			}
		}
		Texture2D icon = null;
		for (int i = 0; i < MAX_PLAYER_NUM; i++) {
			// Only the horse whose entry ID equals id stays visible, and it sets camLookID, the
			// icon and the step size.
			bool isLook = (id == m_horses[i].getEntryID());
			m_horses[i].setActive(isLook);
			m_horses[i].setWarmUp(HorseMove.MOTION_ID.MID_WARM_UP);
			m_horses[i].motionUpdate(HorseMove.MOTION_ID.MID_WARM_UP);
			if (isLook) {
				mRunCountAdd = m_horses[i].runCountAdd;
				camLookID = i;
				m_race_scene_camera_comp.resetWarmTargetHorseNum();
				icon = RaceBeforeSetting.instance.m_icons[i];
			}
		}
		mWarmUpPanel.setPanel(id, icon);
		if (camLookID != -1) {
			DOCMINIT_CS_RESULT.Entry.Horse horse = m_plugin_import.GetRaceInitOut().entries[id].horse;
			bool hasMask = false;
			// A nonzero menkoID plus 4000 is looked up as an object type; for example, 12 becomes
			// 4012. Only when that object exists does the horse use the mask motion and the camera
			// its mask framing.
			if (horse.menkoID != 0) {
				var extractMaskObjectNo = horse.menkoID + 4000;
				ObjectParam.ObjectInfo obj;
				if (mGameCtx.mObjectParam.TryGetObjectInfo((OBJECT_TYPE)extractMaskObjectNo, out obj)) {
					m_horses[camLookID].setWarmUp(HorseMove.MOTION_ID.MID_WARM_UP_LOOK_MASK);
					m_horses[camLookID].motionUpdate(HorseMove.MOTION_ID.MID_WARM_UP_LOOK_MASK);
					hasMask = true;
				}
			}
			m_race_scene_camera_comp.setWarmTargetHorseNum(camLookID, hasMask);
		}
	}

	private void termWarmUp() {
		// Does nothing when the panel is already gone. Otherwise it destroys the panel and unloads
		// assets.
		if(null == mWarmUpPanel)return;
		GameObject.Destroy(mWarmUpPanel.gameObject);
		mWarmUpPanel = null;
		GameContext.unloadAssets();
	}

	public void RS_WARM_UP_Term () {
		for (int i = 0; i < MAX_PLAYER_NUM; i++) {
			// Every horse is shown again in its gate motion, and swapAniso pairs with the call in
			// RS_WARM_UP_Init.
			m_horses[i].setActive(true);
			m_horses[i].setWarmUp(HorseMove.MOTION_ID.MID_GATE_00);
			HorseTextureChange2 htc = m_horses[i].horse123_.GetComponent<HorseTextureChange2>();
			htc.swapAniso();
		}
		if (m_is_p2p) {
			if( null != mWarmUpPanel ){
				mWarmUpPanel.gameObject.SetActive(false);
			}
		} else {
			termWarmUp();
		}
	}

	/// <summary>
	/// ステートPRE_PHOTO_REPLAY初期化
	/// </summary>
	public void RS_PRE_PHOTO_REPLAY_Init() {
		// Only the master client sends the photo-judgement data. The other clients wait to receive
		// it in RS_PRE_PHOTO_REPLAY_Proc.
		if (PhotonNetwork.isMasterClient) {
			//判定データ送信開始
			m_net_photo_replay_sync_comp.SetStartSendReplayData(true);
		}
	}

	/// <summary>
	/// ステートPRE_PHOTO_REPLAY実行
	/// </summary>
	public void RS_PRE_PHOTO_REPLAY_Proc() {
		//初期化を行ったフレームだと値がうまく取得できないためフラグを受け取る
		bool check_flag = false;

		// With more than one player, the master waits for its send to finish and the others for
		// their receive. Playing alone proceeds at once.
		if (PhotonNetwork.room.playerCount > 1) {
			if (PhotonNetwork.isMasterClient) {
				//送信
				check_flag = m_net_photo_replay_sync_comp.GetSendComp();
			} else {
				//受信
				check_flag = m_net_photo_replay_sync_comp.GetReceiveComp();
			}
		} else {
			//練習場
			check_flag = true;
		}

		if (check_flag) {
			// A master switch, or a club match whose reply has mIsNotReplayRegistered set to 1,
			// leads to the caution dialog instead of a replay.
			if( m_network_state_sync_comp != null && m_network_state_sync_comp.GetMasterClientSwitchFlag()
					|| isClubMatch && m_cvc_result_rep.mIsNotReplayRegistered == 1){ // サーバからの応答がなかったマスタークライアント
				GotoDialoDisplay(DIALOG_MODE.RACE_RESULT_CAUTION);
			} else if (m_input_mng_comp.GetPhotoReplayExec()) {
				//写真判定再生ステートへ
				m_rs_state.Set(RACE_STATE.RS_PHOTO_REPLAY);
			} else {
				//通常ステートへ
				m_rs_state.Set(RACE_STATE.RS_WINNING_RUN);
			}
		} else {
			//待機
		}
	}

	/// <summary>
	/// ステートPRE_PHOTO_REPLAY終了
	/// </summary>
	public void RS_PRE_PHOTO_REPLAY_Term() {
		// With no photo judgement, this does the horse pruning that RS_PRE_WINRUN_Init skipped
		// when photoReplayEnable was set.
		if (m_input_mng_comp.GetPhotoReplayExec() == false) {
			//写真判定無し
			for (int i = 0; i < m_horses.Length; i++) {
				if (m_my_index != i && m_horses[i].isMine() == false) {
					GameObject.Destroy(m_horses[i].gameObject);
					m_horses[i] = null;
				} else {
					m_horses[i].setActive(true);
				}
			}

			//プレイヤーの馬名を非表示
			m_horse_name_attr_comp.hideHorseName();
		}
	}

	/// <summary>
	/// ステートPHOTO_REPLAY初期化
	/// <para>* 写真判定を行う場合のみここを通る</para>
	/// </summary>
	public void RS_PHOTO_REPLAY_Init(){

		// The wait counter starts at its maximum, so the first snapshot plays as soon as the
		// loading wait is over.
		photoReplayWaitFrameCount = photoReplayWaitFrameCountMax;
		for (int i = 0; i < m_horses.Length; i++) {
			m_horses[i].setActive(true);
			m_horses[i].PhotoReplayInit();
		}

		//雨消す
		if (m_rain_comp.gameObject.GetActive()) {
			// Rain is paused so that it moves only while snapshot frames are playing.
			m_rain_comp.Pause();
		}

		//判定再生中のエフェクトを表示
		if (replayLoadingEffect_ == null) {
			replayLoadingEffect_ = createReplayLoadingEffect(transform, replayLoadingEffectPrefab_);
		}
		isPhotoReplayNow = true;
	}

	/// <summary>
	/// ステートPHOTO_REPLAY実行
	/// </summary>
	public void RS_PHOTO_REPLAY_Proc(){
		// The loading effect stays for 100 frames of this counter before playback starts. This
		// method never resets the counter.
		if (photoReplayLoadingWaitFrame < 100) {
			photoReplayLoadingWaitFrame++;
			return;
		}

		//判定再生中のエフェクトを止める
		if (replayLoadingEffect_ != null) {
			GameObject.Destroy(replayLoadingEffect_);
			replayLoadingEffect_ = null;
		}

		// After each snapshot the picture holds for photoReplayWaitFrameCountMax frames. Once
		// every snapshot in GetSnapshotHorseList has played, the state moves on to the winning
		// run.
		if (photoReplayWaitFrameCount < photoReplayWaitFrameCountMax) {
			photoReplayWaitFrameCount++;
		} else if (photoReplaySnapShotNum >= m_input_mng_comp.GetSnapshotHorseList().Count) {
			//次のステートへ
			m_rs_state.Set(RACE_STATE.RS_WINNING_RUN);
		} else {
			if (m_rain_comp.gameObject.GetActive()) {
				m_rain_comp.Play();
			}
			//上記以外であれば、に毎フレーム送られてきた馬情報を適応
			bool isPhotoReplay = m_input_mng_comp.AllHorseOneFramePlay(photoReplaySnapShotNum, m_race_scene_camera_comp.GetRoundTypeFlag());

			//馬の名前の更新処理
			m_horse_name_attr_comp.callUpdate();

			// AllHorseOneFramePlay returning true marks the end of one snapshot. The index then
			// advances, the hold restarts from 0 and the rain freezes again.
			if (isPhotoReplay) {
				photoReplaySnapShotNum++;
				photoReplayWaitFrameCount = 0;

				//DispHorseNameの調整
				m_horse_name_attr_comp.dispHorseNames();


				//プレイヤーの馬名は位置が補正されている場合は非表示にしておく
				if (m_horses[m_my_index].isMine()) {
					// The player's horse name is hidden while its position is being corrected.
					if (m_horse_name_attr_comp.GetIwViewPosXCorrect()) {
						//非表示
						m_horse_name_attr_comp.hidePlayerHorseName();
					} else {
						//表示
						m_horse_name_attr_comp.dispPlayerHorseName();
					}
				}

				if (m_rain_comp.gameObject.GetActive()) {
					m_rain_comp.Pause();
				}
			}
		}
	}

	/// <summary>
	/// ステートPHOTO_REPLAY終了
	/// </summary>
	public void RS_PHOTO_REPLAY_Term() {
		// Clears the replay flag, removes every horse except the player's, and lets the rain play
		// again.
		isPhotoReplayNow = false;
		//プレイヤー以外の馬を消す
		for (int i = 0; i < m_horses.Length; i++) {
			if (m_my_index != i && m_horses[i].isMine() == false) {
				GameObject.Destroy(m_horses[i].gameObject);
				m_horses[i] = null;
			}
		}

		//プレイヤーの馬名を非表示
		m_horse_name_attr_comp.hideHorseName();

		//雨再生
		if (m_rain_comp.gameObject.GetActive()) {
			m_rain_comp.Play();
		}
	}

	/// <summary>
	/// 判定再生中のエフェクトを生成する
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="prefab">再生エフェクト.</param>
	public static GameObject createReplayLoadingEffect(Transform parent, GameObject prefab) {
		// The effect is parented to the given transform and placed at local z -16.
		GameObject retObject = UnityEngine.Object.Instantiate(prefab);
		retObject.transform.parent = parent;
		ObjectUtil.setLocalPosZ(retObject, (-16.0f));

		Transform[] replayTransform = null;
		// Only active children named "Text" are collected, in hierarchy order.
		replayTransform = retObject.GetComponentsInChildren<Transform>(false);
		List<GameObject> gameObjects = new List<GameObject>();
		foreach (Transform tf in replayTransform) {
			if (tf.name == "Text") {
				gameObjects.Add(tf.gameObject);
			}
		}
		string[] replayStr = new string[] { "判定中", "【注意事項】", "通信環境の影響により、先ほどのレース内容、", "順位が異なる可能性がございます。" };
		float[] fontSizes = new float[] { 60.0f, 19.0f, 18.0f, 18.0f };
		Vector3[] poslist = new Vector3[]{
			new Vector3(0, -42, -16),
			new Vector3(0, -85, -16),
			new Vector3(0, -105, -16),
			new Vector3(0, -125, -16),
		};

		// The i-th Text child gets the i-th string, size and position. Positions are set in world
		// space and the text color is white.
		for (int i = 0; i < gameObjects.ToArray().Length; i++) {
			gameObjects[i].GetComponent<SpriteText>().text = replayStr[i];
			gameObjects[i].GetComponent<SpriteText>().SetCharacterSize(fontSizes[i]);
			gameObjects[i].GetComponent<SpriteText>().gameObject.transform.position = poslist[i];
			gameObjects[i].GetComponent<SpriteText>().color = Color.white;
		}
		return retObject;
	}
}
