/*
 * Runs the post-race sequence for RaceModeCtrl: the caution and error dialogs, the record panel,
 * the earnings count-up, the owner rank-up, the unlock dialogs, the bonus and item rewards, the
 * tweet prompt and the friend suggestion. Control moves forward through two state objects.
 * m_rs_state holds the race state and m_winning_act holds the step within the winning sequence,
 * and most dialog and sequence callbacks end by calling Set on one of them. Traced through the Set
 * calls, the winning steps run EARNING_CALC1, EARNING_CALC2, EARNING_WAIT (or WAIT2),
 * OWNER_RANKUP, an UNLOCK_RACEMODE step, REWARD_GETBONUS, REWARD_ITEM (once per item), TWITTER and
 * then FRIEND_INFO. Counters and flags such as m_niCounter, m_reward_item_cnt, m_finish_xp_effect
 * and m_scene are shared between these steps.
 */
using UnityEngine;

using System.Text;

using _NetTask;

public partial class RaceModeCtrl : Photon.MonoBehaviour
{
	/// <summary>
	/// Chooses a dialog from mDialogMode. Each dialog's callback then decides the next race state.
	/// For P2P world rank races, the caution dialog uses the variant that also mentions replays.
	/// Invalid data ends through onClickTerm, and a timeout or an old result ends through
	/// onClickDisconnect. The default case creates no dialog, so nothing here moves the state on.
	/// </summary>
	public void RS_DIALOG_DISPLAY_Init()
	{
		//--------------------------
		// dialog create
		CommonDialog.CommonDialogDB gameTable = GameContext.instance.mCommonDialogDB;
		RaceCategory category = (RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory;
		switch(mDialogMode)
		{
		//--------------------------
		// レース結果に関する注意
		case DIALOG_MODE.RACE_RESULT_CAUTION:
			if(category == RaceCategory.RACE_CATEGORY_P2P_WORLD_RANK)
			{
				gameTable.createDialog(
					CommonDialog.ID.RaceResultAndReplayCaution,
					onClickRaceResultCaution
				);
			}
			else
			{
				gameTable.createDialog(
					CommonDialog.ID.RaceResultCaution,
					onClickRaceResultCaution
				);
			}
			break;
		//--------------------------
		// レース用データが無効
		case DIALOG_MODE.RACE_DATA_IS_INVALID:
			gameTable.createDialog(
				CommonDialog.ID.RaceDataIsInvalid,
				onClickTerm
			);
			break;
		//--------------------------
		// レース結果リクエストがタイムアウト
		case DIALOG_MODE.RACE_RESULT_REQUEST_TIMEOUT:
			gameTable.createDialog(
				CommonDialog.ID.RaceResultRequestTimeOut,
				onClickDisconnect
			);
			break;
		//--------------------------
		// レース結果が古い
		case DIALOG_MODE.RACE_RESULT_IS_OLD:
			gameTable.createDialog(
				CommonDialog.ID.RaceResultIsOld,
				onClickDisconnect
			);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// A negative buttonNo is ignored. Any button at zero or above destroys the dialog, clears the
	/// race registration for the current user ID and ends in RS_TERM. Unlike onClickDisconnect, it
	/// sets toMain and keeps the Photon connection open.
	/// </summary>
	private void onClickTerm(GameObject dialog,int buttonNo)
	{
		if(buttonNo >= 0)
		{
			toMain = true;
			
			//--------------------------
			// 破棄
			Destroy(dialog);
			
			//--------------------------
			// レース登録データ解消
			GameStatic.ClearRaceReg(mGameCtx.mUserData.mUserID);

			m_rs_state.Set(RACE_STATE.RS_TERM);
		}
	}

	private void onClickDisconnect(GameObject dialog,int buttonNo)
	{
		if(buttonNo >= 0)
		{
			//--------------------------
			// 破棄
			Destroy(dialog);

			//--------------------------
			// レース登録データ解消
			GameStatic.ClearRaceReg(mGameCtx.mUserData.mUserID);

			//--------------------------
			// 切断
			PhotonNetwork.Disconnect();
			// Photon normally queues outgoing commands. Sending now pushes the disconnect out at
			// once instead of waiting for the next service pass.
			PhotonNetwork.SendOutgoingCommands();

			m_rs_state.Set(RACE_STATE.RS_TERM);
		}
	}

	/// <summary>
	/// The photo replay is entered only when photoReplayEnable is set and the input manager also
	/// reports a photo replay request. In every other case the flow goes to the winning run.
	/// </summary>
	private void onClickRaceResultCaution(GameObject dialog,int buttonNo)
	{
		if(buttonNo >= 0)
		{
			//--------------------------
			// 破棄
			Destroy(dialog);

			//--------------------------
			// フォトリプレイ要求
			if(photoReplayEnable && m_input_mng_comp.GetPhotoReplayExec())
			{
				m_rs_state.Set(RACE_STATE.RS_PHOTO_REPLAY);
			}
			else
			{
				m_rs_state.Set(RACE_STATE.RS_WINNING_RUN);
			}
		}
	}
	
	#region CALC
	/// <summary>
	/// index goes straight into m_horses without a range check, so an out-of-range index throws.
	/// </summary>
	public Vector3 getPos(int index)
	{
		return(m_horses[index].getPos());
	}
	public Quaternion getQuaternion(int index) { return(m_horses[index].getQuaternion());	}
	#endregion CALC
	
	#region LOBBY
	/// <summary>
	/// Builds favoriteID, which maps a favorite value to an entry index, with -1 for entries that
	/// are not counted. mTotalFavorite counts the entries that are. For example, entry 3 with
	/// favorite 1 that is counted gives favoriteID[1] = 3. Two entries with the same favorite value
	/// overwrite one another, so the later entry wins. Each favorite value must fit within
	/// favoriteID. isWarmUpMode is only ever set to true here, never cleared.
	/// </summary>
	private void sortFavorite()
	{
		//人気順
		mTotalFavorite = 0;
		if(m_is_p2p)
		{
			for(int i = 0;i < MAX_PLAYER_NUM;++i)
			{
				DOCMINIT_CS_RESULT.Entry entry = m_plugin_import.GetRaceInitOut().entries[i];
				
				int		favorite	= entry.horse.favorite;
				bool	warmUp	= false;
				
				// The byte cast keeps only the low byte of userType before it is compared with
				// USER_TYPE_RACE_USER.
				DOCMParam.USER_TYPE u_type = (DOCMParam.USER_TYPE)(byte)(entry.horse.userType);
				if(u_type == DOCMParam.USER_TYPE.USER_TYPE_RACE_USER)
				{
					warmUp = true;
					isWarmUpMode = true;
				}
				
				if(warmUp)
				{
					favoriteID[favorite] = i;
					mTotalFavorite += 1;
				}
				else
				{
					favoriteID[favorite] = -1;
				}
			}
		}
		else
		{
			for(int entry_num = 0;entry_num < MAX_PLAYER_NUM;++entry_num)
			{
				int		favorite	= m_plugin_import.GetRaceInitOut().entries[entry_num].horse.favorite;
				bool	ai			= false;
				
				// Outside P2P, an entry counts when its user ID is above 10000 or its player type
				// has the rival flag. The rival flag also sets isWarmUpMode.
				if(mGameCtx.m_raceInitData.mRaceUserData[entry_num].mUserID > 10000)
				{
					ai = true;
				}
				
				RACEPLAYER_TYPE pType = (RACEPLAYER_TYPE)(mGameCtx.m_raceInitData.mPlayerType[entry_num]);
				if((pType & RACEPLAYER_TYPE.PLAYER_TYPE_RIVAL) == RACEPLAYER_TYPE.PLAYER_TYPE_RIVAL)
				{
					ai = true;
					isWarmUpMode = true;//買い目表示しない
				}
				//--------------------------
				// VS用リプレイなら
				if(mGameCtx.mRaceReplayDataID != 0)
				{
					isWarmUpMode = true;//買い目表示しない
				}
				if(ai)
				{
					favoriteID[favorite] = entry_num;
					mTotalFavorite += 1;
				}
				else
				{
					favoriteID[favorite] = -1;
				}
			}
		}
	}
	#endregion LOBBY

	#region WINNING RUN
	/// <summary>
	/// result is a zero-based place (elsewhere it is shown as result + 1), so a smaller value means
	/// further ahead. The method returns true as soon as the player beat any rival entry. For
	/// example, my result 0 against a rival's 2 gives true. A tie, or no rival entries at all,
	/// gives false.
	/// </summary>
	private bool isRaceWinRival()
	{
		for(int entry_num = 0;entry_num < MAX_PLAYER_NUM;++entry_num)
		{
			RACEPLAYER_TYPE	pType		= (RACEPLAYER_TYPE)(mGameCtx.m_raceInitData.mPlayerType[entry_num]);
			
			if((pType & RACEPLAYER_TYPE.PLAYER_TYPE_RIVAL) == RACEPLAYER_TYPE.PLAYER_TYPE_RIVAL)
			{
				if(m_plugin_import.GetRaceHorseResult(m_my_id).result < m_plugin_import.GetRaceHorseResult(entry_num).result)
				{
					return(true);
				}
			}
		}
		return(false);
	}

	/// <summary>
	/// Returns level 0 when there is no current match info, instead of failing on the missing horse
	/// data.
	/// </summary>
	private int getRivalHorseLevel()
	{
		if(mGameCtx.mCurrMatchInfo == null)
		{
			return(0);
		}
		return(DOCMParam.getHorseLevel(mGameCtx.mCurrMatchInfo.mHorseData));
	}
	
	/// <summary>
	/// Promotion races compare place with mTargetRank, inclusive. With target 2, results 0, 1 and 2
	/// clear. Friend and carnival matches clear when the target user's horse finished level with or
	/// behind the player. All other categories compare time with mTargetTime, where an equal time
	/// clears, but P2P world rank races never clear.
	/// </summary>
	private bool isRaceTargetClear()
	{
		bool isClear = false;

		RaceCategory category = (RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory;
		switch(category)
		{
		case RaceCategory.RACE_CATEGORY_HORSE_PROMOTE:
		{
			if(mGameCtx.m_raceInitData.mTargetRank >= m_plugin_import.GetRaceHorseResult(m_my_id).result)
			{
				isClear = true;
			}
		}
		break;
		
		case RaceCategory.RACE_CATEGORY_FRIEND_MATCH:
		case RaceCategory.RACE_CATEGORY_CARNIVAL_MATCH:
		{
			int target_entry_num = m_plugin_import.getUserId2HorseId(mGameCtx.m_raceInitData.mTargetUserID);
			if(m_plugin_import.GetRaceHorseResult(target_entry_num).result >= m_plugin_import.GetRaceHorseResult(m_my_id).result)
			{
				isClear = true;
			}
		}
		break;
		
		default:
		{
			if(category != RaceCategory.RACE_CATEGORY_P2P_WORLD_RANK)
			{
				if(mGameCtx.m_raceInitData.mTargetTime >= m_plugin_import.GetRaceHorseResult(m_my_id).time)
				{
					isClear = true;
				}
			}
		}
		break;
		}
		return(isClear);
	}
	#endregion WINNING RUN
	
	#region RECORD
	/// <summary>
	/// Fills the record panel with the player's time, personal record and difference, then chooses
	/// one record stamp. _Err means no stamp is shown. An mMyRecord of 0 is treated as having no
	/// personal record.
	/// </summary>
	public void WA_RECORD_Init()
	{
		m_rewardlist_obj[(int)_WIN_REWARD_SEL.RECORD].SetActive(true);

		SpriteText record_time_comp = m_rewardlist_obj[(int)_WIN_REWARD_SEL.RECORD].transform.Find("text_time").GetComponent<SpriteText>();
		m_rewardlist0_comment_comp = m_rewardlist_obj[(int)_WIN_REWARD_SEL.RECORD].transform.Find("text_comment").GetComponent<SpriteText>();
		m_rewardlist0_comment_comp.Text = string.Empty;
		SpriteText record_diff_comp = m_rewardlist_obj[(int)_WIN_REWARD_SEL.RECORD].transform.Find("text_diff").GetComponent<SpriteText>();
		SpriteText my_record_comp = m_rewardlist_obj[(int)_WIN_REWARD_SEL.RECORD].transform.Find("text_myrecord").GetComponent<SpriteText>();
		SpriteText update_record_comp = m_rewardlist0_comment_comp.transform.Find("text_updaterecord").GetComponent<SpriteText>();
		SpriteText my_horse_comp = m_rewardlist_obj[(int)_WIN_REWARD_SEL.RECORD].transform.Find("rankHorse").GetComponent<SpriteText>();
		SpriteText owner_horse_comp = m_rewardlist_obj[(int)_WIN_REWARD_SEL.RECORD].transform.Find("ownerHorse").GetComponent<SpriteText>();

		owner_horse_comp.Text = mGameCtx.mCurrHorseData.mName;

		DOCMCALC_CS_RESULT.Horse horse_data = m_plugin_import.GetRaceHorseResult(m_my_id);

		//--------------------------
		// カットイン種類
		RewardStampScript._RecordState record_mode = RewardStampScript._RecordState._Err;

		uint jap_time = mGameCtx.m_raceInitData.mNationalRecord.mTime;
		uint friend_time = mGameCtx.m_raceInitData.mFriendRecord.mTime;

		record_diff_comp.Text = string.Empty;
		
		bool friend_exist_flag = false;
		int exist_count = 0;
		// A friend slot counts when its user ID is 10000 or more. At least one such slot allows
		// the friend-record stamp.
		for(int i=0,friend_num=mGameCtx.mUserData.mFriendData.Length;i<friend_num;i++)
		{
			if(mGameCtx.mUserData.mFriendData[i].mUserID >= 10000)
			{
				exist_count++;
			}
		}
		
		if(exist_count > 0)
		{
			friend_exist_flag = true;
		}

		// With no personal record, placeholders are shown. The Japan record stamp is chosen when
		// no national time is stored (0) or the run matches or beats it, except during a replay.
		if(mGameCtx.m_raceInitData.mMyRecord == 0)
		{
			my_record_comp.Text = "-'--\"--";
			record_diff_comp.Text = string.Empty;
			my_horse_comp.Text = "--------";
			if(jap_time == 0 || horse_data.time <= jap_time)
			{
				//--------------------------
				// リプレイ中はカットインなし
				if(mGameCtx.mRaceReplayDataID == 0)
				{
					record_mode = RewardStampScript._RecordState._JapanRecord;
				}
			}
			else
			{
				// The friend-record stamp is chosen when a counted friend exists and either no
				// friend time is stored or the run matches the friend time while the friend record
				// belongs to someone else.
				bool update_record = false;

				if(friend_exist_flag)
				{
					if(friend_time == 0)
					{
						update_record = true;
					}

					if((horse_data.time <= friend_time) && (mGameCtx.mUserData.mUserID != mGameCtx.m_raceInitData.mFriendRecord.mUserID))
					{
						update_record = true;
					}
				}

				if(update_record)
				{
					record_mode = RewardStampScript._RecordState._FriendRecord;
				}
			}
		}
		else
		{
			my_horse_comp.Text = mGameCtx.m_raceInitData.mMyRecordHorseName;

			// With a personal record, the checks run in order: national time, then friend record,
			// then personal record. Only the first of these that passes is used.
			if(horse_data.time <= jap_time)
			{
				my_record_comp.Text = RaceUtil.getTimeString((int)mGameCtx.m_raceInitData.mMyRecord);

				// The uint subtraction is cast to int. When the run is slower, the wrapped value
				// comes back negative in the default unchecked context. For example, record 7000
				// and time 6950 give 50, which is displayed as getTimeString(-50).
				int time_diff = (int)(mGameCtx.m_raceInitData.mMyRecord - horse_data.time);
				if(time_diff >= 0)
				{
					record_diff_comp.Text = RaceUtil.getTimeString(-time_diff);
					record_mode = RewardStampScript._RecordState._JapanRecord;
				}
				else
				{
					update_record_comp.Text = string.Empty;
				}
			}
			else if(friend_exist_flag)
			{
				bool update_record = false;
				if((horse_data.time <= friend_time) && (mGameCtx.mUserData.mUserID != mGameCtx.m_raceInitData.mFriendRecord.mUserID))
				{
					update_record = true;
				}
				
				if(update_record)
				{
					my_record_comp.Text = RaceUtil.getTimeString((int)mGameCtx.m_raceInitData.mMyRecord);

					int time_diff = (int)(mGameCtx.m_raceInitData.mMyRecord - horse_data.time);
					if(time_diff >= 0)
					{
						record_diff_comp.Text = RaceUtil.getTimeString(-time_diff);
						record_mode = RewardStampScript._RecordState._FriendRecord;
					}
					else
					{
						update_record_comp.Text = string.Empty;
					}
				}
				else if(horse_data.time <= mGameCtx.m_raceInitData.mMyRecord)
				{
					my_record_comp.Text = RaceUtil.getTimeString((int)mGameCtx.m_raceInitData.mMyRecord);

					int time_diff = (int)(mGameCtx.m_raceInitData.mMyRecord - horse_data.time);
					if(time_diff >= 0)
					{
						record_diff_comp.Text = RaceUtil.getTimeString(-time_diff);
						record_mode = RewardStampScript._RecordState._MyRecord;
					}
					else
					{
						update_record_comp.Text = string.Empty;
					}
				}
				else
				{
					update_record_comp.Text = string.Empty;
					record_diff_comp.Text = string.Empty;
					my_record_comp.Text = RaceUtil.getTimeString((int)mGameCtx.m_raceInitData.mMyRecord);
				}
			}
			else if(horse_data.time <= mGameCtx.m_raceInitData.mMyRecord)
			{
				my_record_comp.Text = RaceUtil.getTimeString((int)mGameCtx.m_raceInitData.mMyRecord);
				
				int time_diff = (int)(mGameCtx.m_raceInitData.mMyRecord - horse_data.time);
				if(time_diff >= 0)
				{
					record_diff_comp.Text = RaceUtil.getTimeString(-time_diff);
					record_mode = RewardStampScript._RecordState._MyRecord;
				}
				else
				{
					update_record_comp.Text = string.Empty;
				}
			}
			else
			{
				update_record_comp.Text = string.Empty;
				record_diff_comp.Text = string.Empty;
				my_record_comp.Text = RaceUtil.getTimeString((int)mGameCtx.m_raceInitData.mMyRecord);
			}
		}

		// The stamp object is switched on and given a state only when some record mode was chosen.
		if(record_mode != RewardStampScript._RecordState._Err)
		{
			m_recordStampObj.SetActive(true);
			RewardStampScript stampScript = m_recordStampObj.GetComponent<RewardStampScript>();
			stampScript.setState(record_mode);
		}

		RaceCategory category = (RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory;
		switch(category)
		{
		case RaceCategory.RACE_CATEGORY_HORSE_PROMOTE:
			if(isRaceTargetClear())
			{
				// The grade passed to getGradeTypeStr is mRaceGrade - 1, cast to DOCMParam.GRADE.
				m_rewardlist0_comment_comp.Text = new StringBuilder()
														.Append(
															DOCMStringUtil.getGradeTypeStr(
																(DOCMParam.GRADE)(mGameCtx.mCurrRaceProgram.mRaceGrade - 1),
																mGameCtx.mCurrRaceProgram.mJpnFlag
															)
														)
														.Append("にグレード昇格!!")
														.ToString();
			}
			else
			{
				// When the promotion target is missed, a target-time message can still appear if
				// the run was at or under mTargetTime.
				if(category != RaceCategory.RACE_CATEGORY_P2P_WORLD_RANK)
				{
					if(mGameCtx.m_raceInitData.mTargetTime >= horse_data.time)
					{
						m_rewardlist0_comment_comp.Text = "目標タイムクリア! ボーナス確定!!";
					}
				}
			}
			break;
		
		case RaceCategory.RACE_CATEGORY_FRIEND_MATCH:
		case RaceCategory.RACE_CATEGORY_HIGH_ROLLER:
		case RaceCategory.RACE_CATEGORY_CARNIVAL_MATCH:
		case RaceCategory.RACE_CATEGORY_P2P_LEAGUE:
			//NOP
			break;
		
		// Categories not listed reuse isRaceTargetClear. Because that method returns false for P2P
		// world rank, those races get no message here.
		default:
			if(isRaceTargetClear())
			{
				m_rewardlist0_comment_comp.Text = "目標タイムクリア! ボーナス確定!!";
			}
			break;
		}
		
		record_time_comp.Text = RaceUtil.getTimeString((int)(horse_data.time));
	}
	
	/// <summary>
	/// Toggles the comment's active state each time m_cnt % 40 equals 20, for example at 20, 60 and
	/// 100. The comment therefore spends about 40 counts shown and 40 counts hidden.
	/// </summary>
	public void WA_RECORD_Proc()
	{
		if((m_cnt % 40) == 20)
		{
			if(m_rewardlist0_comment_comp.gameObject.activeInHierarchy)
			{
				m_rewardlist0_comment_comp.gameObject.SetActive(false);
			}
			else
			{
				m_rewardlist0_comment_comp.gameObject.SetActive(true);
			}
		}
	}
	
	public void WA_RECORD_Term()
	{
		cheersAisacCtrl(false,true);

		ObjectUtil.destroyGameObject(ref m_rewardlist_obj[(int)_WIN_REWARD_SEL.RECORD]);
		ObjectUtil.destroyGameObject(ref m_recordStampObj);
		ObjectUtil.destroyGameObject(ref m_recordKingObj);
	}
	
	/// <summary>
	/// In a replay, the record panel, its stamp and m_recordKingObj are destroyed at the start of
	/// this step instead of at its end.
	/// </summary>
	private void WA_RECORD_REPLAY_Init()
	{
		ObjectUtil.destroyGameObject(ref m_rewardlist_obj[(int)_WIN_REWARD_SEL.RECORD]);
		ObjectUtil.destroyGameObject(ref m_recordStampObj);
		ObjectUtil.destroyGameObject(ref m_recordKingObj);
	}
	
	private void WA_RECORD_REPLAY_Term()
	{
		cheersAisacCtrl(false,true);
	}
	#endregion RECORD
	
	#region EARNING_CALC1
	/// <summary>
	/// The flag makes only the first call count. It destroys both the XP and GP sequence objects
	/// and later lets the earnings wait steps move on to OWNER_RANKUP.
	/// </summary>
	public void onFinishXPEffect(GameObject obj)
	{
		if(!m_finish_xp_effect)
		{
			m_finish_xp_effect = true;
			ObjectUtil.destroyGameObject(ref m_seq_xp_up_obj);
			ObjectUtil.destroyGameObject(ref m_seq_gp_up_obj);
		}
	}
	
	/// <summary>
	/// Shows the prize, blanks both earnings totals in white and resets m_niCounter for the
	/// count-up. It then spawns the XP and GP sequences 400 units to the right and to the left of
	/// their prefab positions. Each sequence animates from the stored previous value to the current
	/// one. Only the XP sequence reports completion; the GP sequence gets a null callback.
	/// </summary>
	public void WA_EARNING_CALC1_Init()
	{
		m_rewardlist_obj[(int)_WIN_REWARD_SEL.EARNING].SetActive(true);
		m_rewardlist1_prize_comp = m_rewardlist_obj[(int)_WIN_REWARD_SEL.EARNING].transform.Find("Get_prize/text_getprize").GetComponent<SpriteText>();
		m_rewardlist1_horse_earn_comp = m_rewardlist_obj[(int)_WIN_REWARD_SEL.EARNING].transform.Find("horse_total/text_horse").GetComponent<SpriteText>();
		m_rewardlist1_owner_earn_comp = m_rewardlist_obj[(int)_WIN_REWARD_SEL.EARNING].transform.Find("owner_total/text_horse").GetComponent<SpriteText>();
		m_rewardlist1_prize_comp.Text = DOCMStringUtil.getEarningStr(m_race_result_rep.mRaceReward.mMoney,true,DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE);
		m_rewardlist1_horse_earn_comp.Text = string.Empty;
		m_rewardlist1_horse_earn_comp.Color = Color.white;
		m_rewardlist1_owner_earn_comp.Text = string.Empty;
		m_rewardlist1_owner_earn_comp.Color = Color.white;
		m_niCounter = 0;

		//--------------------------
		// SE鳴らす
		mRaceBeforeSetting.RaceSEManager.play(RaceSEAudioManager.SE.Reward);

		m_seq_xp_up_obj = Instantiate(m_seq_xp_up_prefab);
		Vector3 seq_xp_up_pos = m_seq_xp_up_obj.transform.position;
		seq_xp_up_pos.x += 400;
		m_seq_xp_up_obj.transform.position = seq_xp_up_pos;
		m_seq_xp_up_obj.GetComponent<SeqXPUp>().start
		(
			m_prev_xp,
			mGameCtx.mUserData.mGamePoint.mEXP,
			onFinishXPEffect, null, null
		);

		m_seq_gp_up_obj = Instantiate(m_seq_gp_up_prefab);
		Vector3 seq_gp_up_pos = m_seq_gp_up_obj.transform.position;
		seq_gp_up_pos.x -= 400;
		m_seq_gp_up_obj.transform.position = seq_gp_up_pos;
		m_seq_gp_up_obj.GetComponent<SeqDPUp>().start
		(
			m_prev_gp,
			mGameCtx.mUserData.mGamePoint.mGP,
			null
		);
	}
	
	public void WA_EARNING_CALC1_Proc()
	{
		uint horse_earn = mGameCtx.mCurrHorseData.mEarnings;
		int max_num = 30;
		// Shows earnings × counter / 30. For example, 3000 earnings at counter 10 shows 1000.
		// Because the counter is displayed before it is incremented, the last shown frame is
		// 29/30. The full amount is written in WA_EARNING_CALC1_Term.
		horse_earn = (uint)((float)horse_earn * (m_niCounter / (float)max_num));
		m_rewardlist1_horse_earn_comp.Text = DOCMStringUtil.getEarningStr(horse_earn,true,DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE);
		// The step moves on after 30 passes or at once on a screen touch.
		if(((m_niCounter += 1) >= max_num) || isScreenTouch())
		{
			m_winning_act.Set(WINNING_ACT.WA_EARNING_CALC2);
		}
	}
	
	public void WA_EARNING_CALC1_Term()
	{
		// When the count-up ends, the total takes the prize text's colour and the exact full
		// amount.
		m_rewardlist1_horse_earn_comp.Color = m_rewardlist1_prize_comp.Color;
		uint horse_earn = mGameCtx.mCurrHorseData.mEarnings;
		m_rewardlist1_horse_earn_comp.Text = DOCMStringUtil.getEarningStr(horse_earn,true,DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE);
	}
	#endregion EARNING_CALC1
	
	#region EARNING_CALC2
	public void WA_EARNING_CALC2_Init()
	{
		// m_niCounter is shared with EARNING_CALC1, so it is reset here before the owner count-up.
		m_niCounter = 0;

		//--------------------------
		// SE鳴らす
		mRaceBeforeSetting.RaceSEManager.play(RaceSEAudioManager.SE.Reward);
	}

	public void WA_EARNING_CALC2_Proc()
	{
		uint owner_earn = mGameCtx.mUserData.mPlayData.mRaceEarnings;
		int max_num = 30;
		// Uses the same 30-step count-up as EARNING_CALC1, applied to the owner's race earnings.
		// The final value is likewise set in WA_EARNING_CALC2_Term.
		owner_earn = (uint)((float)owner_earn * (m_niCounter / (float)max_num));
		m_rewardlist1_owner_earn_comp.Text = DOCMStringUtil.getEarningStr(owner_earn,false,DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE);
		if(((m_niCounter += 1) >= max_num) || isScreenTouch())
		{
			m_winning_act.Set(WINNING_ACT.WA_EARNING_WAIT);
		}
	}
	
	public void WA_EARNING_CALC2_Term()
	{
		m_rewardlist1_owner_earn_comp.Color = m_rewardlist1_prize_comp.Color;
		uint owner_earn = mGameCtx.mUserData.mPlayData.mRaceEarnings;
		m_rewardlist1_owner_earn_comp.Text = DOCMStringUtil.getEarningStr(owner_earn,false,DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE);
	}
	#endregion EARNING_CALC2
	#region EARNING_WAIT
	public void WA_EARNING_WAIT_Init()
	{
		//NOP
	}

	public void WA_EARNING_WAIT_Proc()
	{
		// Leaving requires both that 8 seconds of m_timer have passed or the screen was touched,
		// and that onFinishXPEffect has run. Until both hold, this step keeps running.
		if((m_timer > 8.0f) || isScreenTouch())
		{
			if(m_finish_xp_effect)
			{
				m_winning_act.Set(WINNING_ACT.WA_OWNER_RANKUP);
			}
		}
		// If the XP sequence reports a state of Error or higher before it has finished, control
		// moves to EARNING_WAIT2. That step does not look at the sequence again.
		if(!m_finish_xp_effect)
		{
			if(m_seq_xp_up_obj.GetComponent<SeqXPUp>().getState() >= SeqXPUp.State.Error)
			{
				m_winning_act.Set(WINNING_ACT.WA_EARNING_WAIT2);
			}
		}
	}
	
	public void WA_EARNING_WAIT_Term()
	{
		ObjectUtil.destroyGameObject(ref m_rewardlist_obj[(int)_WIN_REWARD_SEL.EARNING]);
		ObjectUtil.destroyGameObject(ref m_rank_obj);
	}
	#endregion EARNING_WAIT
	#region EARNING_WAIT2
	/// <summary>
	/// WAIT2 switches the camera scene to the title display.
	/// </summary>
	public void WA_EARNING_WAIT2_Init()
	{
		m_scene = RaceSceneCamera.SCENE.SCENE_DISP_TITLE;
	}
	
	/// <summary>
	/// Uses the same exit rule as EARNING_WAIT but without the XP sequence check. It still waits
	/// for m_finish_xp_effect.
	/// </summary>
	public void WA_EARNING_WAIT2_Proc()
	{
		if((m_timer > 8.0f) || isScreenTouch())
		{
			if(m_finish_xp_effect)
			{
				m_winning_act.Set(WINNING_ACT.WA_OWNER_RANKUP);
			}
		}
	}

	public void WA_EARNING_WAIT2_Term()
	{
	}
	#endregion EARNING_WAIT2
	
	#region Result_OnClick
	/// <summary>
	/// Shared callback for the time-bonus dialog and each item dialog. What it does depends on the
	/// current winning step. In any other step, the dialog is destroyed but the step does not
	/// change.
	/// </summary>
	public void Result_OnClick(GameObject dialog,int buttonNo)
	{
		//--------------------------
		// 破棄
		if(buttonNo >= 0)
		{
			Destroy(dialog);
			switch(m_winning_act.Get())
			{
			case WINNING_ACT.WA_REWARD_GETBONUS:
				m_winning_act.Set(WINNING_ACT.WA_REWARD_ITEM);
				break;
			// Moves past the item just shown. If items remain, WA_REWARD_ITEM is set again, and
			// its Init searches forward from the new index.
			case WINNING_ACT.WA_REWARD_ITEM:
				//--------------------------
				// 次のアイテムへ行く
				m_reward_item_cnt += 1;
				//--------------------------
				// すべてのアイテムを見おわったら
				if(m_reward_item_cnt >= m_race_result_rep.mRaceReward.mItemID.Length)
				{
					//--------------------------
					// ツイッターモードになる
					m_winning_act.Set(WINNING_ACT.WA_TWITTER);
				}
				else
				{
					m_winning_act.Term();
					m_winning_act.Set(WINNING_ACT.WA_REWARD_ITEM);
				}
				break;
			}
		}
	}
	#endregion Result_OnClick
	
	#region WA_OWNER_RANKUP
	/// <summary>
	/// Looks for the first reward whose mObjectType is 1017. If there is one, control goes to the
	/// NORMAL unlock dialogs; otherwise, including for a null array, it goes to the HARD check.
	/// </summary>
	public void onFinishOwnerRankUp(ObjectData[] achievementRewards)
	{
		ObjectUtil.destroyGameObject(ref m_seq_owner_rnk_up_obj);
		
		ObjectData achievementData = null;
		if(achievementRewards != null)
		{
			foreach(ObjectData data in achievementRewards)
			{
				if(data.mObjectType == 1017)
				{
					achievementData = data;
					break;
				}
			}
		}
		
		if(achievementData == null)
		{
			m_winning_act.Set(WINNING_ACT.WA_UNLOCK_RACEMODE_HARD);
		}
		else
		{
			m_winning_act.Set(WINNING_ACT.WA_UNLOCK_RACEMODE_NORMAL);
		}
	}

	/// <summary>
	/// A quick start skips the rank-up animation and calls onFinishOwnerRankUp(null), which leads
	/// to the HARD unlock check.
	/// </summary>
	public void WA_OWNER_RANKUP_Init()
	{
		if(m_scene != RaceSceneCamera.SCENE.SCENE_DISP_TITLE)
		{
			m_scene = RaceSceneCamera.SCENE.SCENE_DISP_TITLE;
		}
		if(!mGameCtx.m_is_race_quick_start)
		{
			//--------------------------
			// 持ち主ランクUPチェック
			uint new_owner_rank	= mGameCtx.mUserData.mPlayData.mOwnerClass[0];
			// The grade reward flag is set only when the rank changed and the new rank is 6 or
			// higher. For example, 5 to 6 sets it, while staying at 7 does not.
			if((m_prev_owner_rank != new_owner_rank) && (6 <= new_owner_rank))
			{
				mGameCtx.mIsGetOwnerGradeReward = true;
			}
			
			m_seq_owner_rnk_up_obj = Instantiate(m_seq_owner_rnk_up_prefab);
			m_seq_owner_rnk_up_obj.GetComponent<SeqOwnerRankUp>().start(m_prev_owner_rank,new_owner_rank,onFinishOwnerRankUp);
		}
		else
		{
			onFinishOwnerRankUp(null);
		}
	}
	#endregion
	
	#region WA_UNLOCK_RACEMODE
	/// <summary>
	/// Shows two dialogs in turn, Normal0 then Normal1. The second one's callback moves to
	/// REWARD_GETBONUS.
	/// </summary>
	private void WA_UNLOCK_RACEMODE_NORMAL_Init()
	{
		createRaceModeUnlockDialog(CommonDialog.ID.UnlockRaceModeNormal0,onClickRaceModeNormal0);
	}
	
	private void onClickRaceModeNormal0(GameObject dialog,int buttonNo)
	{
		if(0 <= buttonNo)
		{
			Destroy(dialog);
			createRaceModeUnlockDialog(CommonDialog.ID.UnlockRaceModeNormal1,onClickRaceModeEnd);
		}
	}
	
	/// <summary>
	/// Looks for item ID 1018 with a positive count. If there is none, the dialogs are skipped and
	/// control goes to REWARD_GETBONUS. Otherwise the chain is Hard0, then Hard1, then
	/// onClickRaceModeEnd. item serves only as the found marker.
	/// </summary>
	private void WA_UNLOCK_RACEMODE_HARD_Init()
	{
		uint item = 0;
		for(int i = 0;i < m_race_result_rep.mRaceReward.mItemID.Length;++i)
		{
			if(m_race_result_rep.mRaceReward.mItemID[i] != 1018)
			{
				continue;
			}
			if(m_race_result_rep.mRaceReward.mItemNum[i] > 0)
			{
				item = m_race_result_rep.mRaceReward.mItemID[i];
				break;
			}
		}
		
		if(item == 0)
		{
			m_winning_act.Set(WINNING_ACT.WA_REWARD_GETBONUS);
			return;
		}
		
		createRaceModeUnlockDialog(CommonDialog.ID.UnlockRaceModeHard0,onClickRaceModeHard0);
	}
	
	/// <summary>
	/// Every unlock dialog is created with the same trailing arguments, true and -22f, which the
	/// time-bonus dialog also uses.
	/// </summary>
	private void createRaceModeUnlockDialog(CommonDialog.ID id,CommonDialog.OnClickButton onClick)
	{
		CommonDialog.CommonDialogDB gameTable = GameContext.instance.mCommonDialogDB;
		gameTable.createDialog(id,onClick,true,-22f);
	}
	
	private void onClickRaceModeHard0(GameObject dialog,int buttonNo)
	{
		if(0 <= buttonNo)
		{
			Destroy(dialog);
			createRaceModeUnlockDialog(CommonDialog.ID.UnlockRaceModeHard1,onClickRaceModeEnd);
		}
	}

	private void onClickRaceModeEnd(GameObject dialog,int buttonNo)
	{
		if(0 <= buttonNo)
		{
			Destroy(dialog);
			m_winning_act.Set(WINNING_ACT.WA_REWARD_GETBONUS);
		}
	}
	#endregion WA_UNLOCK_RACEMODE

	#region WA_REWARD_GETBONUS
	/// <summary>
	/// The bonus dialog is shown only when mIsTimeBonus and m_is_gettimebonus are both set. In
	/// every other case control goes straight to the item rewards.
	/// </summary>
	public void WA_REWARD_GETBONUS_Init()
	{
		if(mGameCtx.mIsTimeBonus)
		{
			if(m_is_gettimebonus)
			{
				TimeBonusInfo tb = mGameCtx.mUserData.mTimeBonusInfo;
				CommonDialog.CommonDialogDB gameTable = GameContext.instance.mCommonDialogDB;
				// The dialog's OwnerName, HorseName and SexType parameter slots carry the bonus
				// values. OwnerName gets mTimeCount / 60 by integer division, so 150 gives "2".
				// HorseName gets "intRate.decRate", so 1 and 5 give "1.5".
				gameTable.setString(CommonDialog.ParamID.OwnerName,(tb.mTimeCount / 60).ToString());
				int intRate;
				int decRate;
				TimeBonus.getMagRate(out intRate,out decRate,tb.mMagRate);
				gameTable.setString(CommonDialog.ParamID.HorseName,string.Format("{0}.{1}",intRate,decRate));
				
				// The event text is added only when mBonusObj exists and its mNum is positive.
				// Otherwise SexType is set to an empty string, so the slot gets a value on both
				// paths.
				bool addEvnetBonus = mGameCtx.mUserData.mTimeBonusInfo.mBonusObj != null && mGameCtx.mUserData.mTimeBonusInfo.mBonusObj.mNum > 0;
				if(addEvnetBonus)
				{
					StringBuilder sb = GameStatic.getTempStrBuilder();
					sb.AppendFormat(
						"\n\n更に「イベント限定レース」に出走すれば\nAT×{0}(無料分)がプレゼントされます！",
						mGameCtx.mUserData.mTimeBonusInfo.mBonusObj.mNum
					);

					gameTable.setString(CommonDialog.ParamID.SexType,sb.ToString());
				}
				else
				{
					gameTable.setString(CommonDialog.ParamID.SexType,string.Empty);
				}

				//--------------------------
				// タイムボーナスダイアログ生成
				gameTable.createDialog(
					CommonDialog.ID.GetBonus,
					Result_OnClick,
					true,
					-22f
				);
			}
			else
			{
				//--------------------------
				// 獲得アイテム生成
				m_winning_act.Set(WINNING_ACT.WA_REWARD_ITEM);
			}
		}
		else
		{
			//--------------------------
			// 獲得アイテム生成
			m_winning_act.Set(WINNING_ACT.WA_REWARD_ITEM);
		}
	}
	#endregion WA_REWARD_GETBONUS
	
	#region WA_REWARD_ITEM
	/// <summary>
	/// Searches onward from the current m_reward_item_cnt. It skips IDs 1017 and 1018 and stops at
	/// the first entry with a nonzero ID and a positive count. For example, IDs [1018, 0, 5] with
	/// counts [1, 0, 2], starting at 0, stop at index 2. m_reward_item_cnt is never reset here.
	/// </summary>
	public void WA_REWARD_ITEM_Init()
	{
		for(;m_reward_item_cnt < m_race_result_rep.mRaceReward.mItemID.Length;++m_reward_item_cnt)
		{
			if((m_race_result_rep.mRaceReward.mItemID[m_reward_item_cnt] == 1017) || (m_race_result_rep.mRaceReward.mItemID[m_reward_item_cnt] == 1018))
			{
				continue;
			}
			
			if(m_race_result_rep.mRaceReward.mItemNum[m_reward_item_cnt] > 0 && m_race_result_rep.mRaceReward.mItemID[m_reward_item_cnt] != 0)
			{
				break;
			}
		}
		
		//--------------------------
		// アイテムがなければ処理をスキップして通過させる
		if(m_reward_item_cnt >= m_race_result_rep.mRaceReward.mItemID.Length)
		{
			// Once no items remain, an auto race clears isAutoRace and goes to the club league
			// result. Any other race goes on to the tweet step.
			if(!mGameCtx.isAutoRace)
			{
				m_winning_act.Set(WINNING_ACT.WA_TWITTER);
			}
			else
			{
				mGameCtx.isAutoRace = false;
				m_rs_state.Set(RACE_STATE.RS_CLUBLEAGUE_RESULT);
			}
			return;
		}
		
		if(m_scene != RaceSceneCamera.SCENE.SCENE_DISP_TITLE)
		{
			m_scene = RaceSceneCamera.SCENE.SCENE_DISP_TITLE;
		}
		
		//--------------------------
		// VS用のアイテム形式補正
		int vsType = 0;
		if(mGameCtx.mCurrRaceInfomation.mCategory == (int)RaceCategory.RACE_CATEGORY_FRIEND_MATCH)
		{
			DOCMCALC_CS_RESULT.Horse horse_data = m_plugin_import.GetRaceHorseResult(m_my_id);
			if(horse_data.result <= 0)
			{
				//--------------------------
				// VS戦:敗退
				vsType = 1;
			}
			else
			{
				//--------------------------
				// 今回、負けか引き分けか。
				int target_entry_num = m_plugin_import.getUserId2HorseId(mGameCtx.m_raceInitData.mTargetUserID);
				if(m_plugin_import.GetRaceHorseResult(target_entry_num).result < horse_data.result)
				{
					//--------------------------
					// 勝負負け
					vsType = 2;
				}
				else
				{
					//--------------------------
					// 勝利
					vsType = 4;
				}
			}
			
			int winCount = GameStatic.getWinCount(GameStatic.PrefKey.VSWinCount);
			if(winCount > 0)
			{
				vsType |= 8;
			}
		}
		
		// アイテム獲得ダイアログ生成
		ItemGetDialog.createInstance(
			new ObjectData()
			{	
				mObjectType	= (ushort)m_race_result_rep.mRaceReward.mItemID[m_reward_item_cnt],
				mNum		= m_race_result_rep.mRaceReward.mItemNum[m_reward_item_cnt]
			},
			Result_OnClick,
			true,
			(RewardReason)(m_race_result_rep.mRaceReward.mReason[m_reward_item_cnt]),
			vsType,
			DialogZ
		);
	}
	#endregion WA_REWARD_ITEM
	
	#region WA_TWITTER
	/// <summary>
	/// An empty or null message skips straight to FRIEND_INFO. Otherwise the tweet sequence is
	/// spawned, and its callback continues the flow.
	/// </summary>
	public void WA_TWITTER_Init()
	{
		if(string.IsNullOrEmpty(m_twitterMsg))
		{
			m_winning_act.Set(WINNING_ACT.WA_FRIEND_INFO);
		}
		else
		{
			Instantiate(m_twitterDialogPrefab).GetComponent<SeqTwitter>().set(m_twitterMsg,OnTwitterResult);
		}
	}
	
	/// <summary>
	/// success is ignored, so control moves to FRIEND_INFO whether or not the tweet was sent.
	/// </summary>
	private void OnTwitterResult(bool success)
	{
		m_winning_act.Set(WINNING_ACT.WA_FRIEND_INFO);
	}
	#endregion WA_TWITTER
	
	#region WA_FRIEND_INFO
	/// <summary>
	/// Only the OK button leads to the friend request. Every other value goes to the race result.
	/// The checkbox is read from m_common_dialog_obj before that object is destroyed. StateNum 1
	/// turns future friend suggestions off. The dialog argument itself is not used.
	/// </summary>
	public void friendCreatePromote_OnClick(GameObject dialog,int button_no)
	{
		if(button_no == (int)CommonDialog.Return.OK)
		{
			m_winning_act.Set(WINNING_ACT.WA_FRIEND_REQ);
		}
		else
		{
			m_rs_state.Set(RACE_STATE.RS_RACE_RESULT);
		}

		Transform checkBox = m_common_dialog_obj.transform.FindChild("checkBox");
		if(null != checkBox)
		{
			if(checkBox.GetComponent<UIStateToggleBtn>().StateNum == 1)
			{
				GameStatic.setFriendRecommend(false);
			}
		}

		ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
	}

	/// <summary>
	/// Goes straight to the race result when suggestions are off or the friend list is full. The
	/// list counts as full when the number of slots with a nonzero user ID is at least
	/// getMaxFriends().
	/// </summary>
	public void WA_FRIEND_INFO_Init()
	{
		if(!GameStatic.isFriendRecommend())
		{
			m_rs_state.Set(RACE_STATE.RS_RACE_RESULT);
			return;
		}

		int friendCount = 0;
		foreach(var f in mGameCtx.mUserData.mFriendData)
		{
			if(f.mUserID == 0)
			{
				continue;
			}
			friendCount += 1;
		}
		
		int frie_max = mGameCtx.getMaxFriends();
		if(friendCount >= frie_max)
		{
			m_rs_state.Set(RACE_STATE.RS_RACE_RESULT);
			return;
		}
		
		// A negative value means there is no one to suggest. Otherwise the value is used as the
		// entry index into both the race user data and the plugin's entries.
		int ret = getFriendReqHorseId();
		if(ret < 0)
		{
			m_rs_state.Set(RACE_STATE.RS_RACE_RESULT);
		}
		else
		{
			CommonDialog.CommonDialogDB gameTable = GameContext.instance.mCommonDialogDB;

			string userName	= mGameCtx.m_raceInitData.mRaceUserData[ret].mUserName;
			// result is zero-based, so it is shown plus one: result 0 appears as "1".
			string rankNo	= (m_plugin_import.GetRaceHorseResult(ret).result + 1).ToString();
			string horseName= m_plugin_import.GetRaceInitOut().entries[ret].horse.name_s;

			gameTable.setParam(userName,rankNo,horseName);

			m_common_dialog_obj = gameTable.createDialog(
				CommonDialog.ID.RaceFriendCreatePromote,
				friendCreatePromote_OnClick,
				true,
				-15f
			);

			// The checkbox is added under the name "checkBox", which is the same name
			// friendCreatePromote_OnClick later looks up.
			m_common_dialog_obj.GetComponent<CommonDialog>().addCheckBox("checkBox",70);
		}
	}
	#endregion WA_FRIEND_INFO
}
