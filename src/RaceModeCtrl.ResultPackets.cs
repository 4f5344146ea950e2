/*
 * Builds, checks and sends the race-result packets, runs the friend-request and winning-run states
 * after a race, and computes owner-grade scoring. setRaceResult asks the plugin for final results
 * and checks them with VerifyResult. On a mismatch it sends a log, shuts the plugin down and
 * reports failure, and CreatePacket then returns null. SendPacket writes certain packets to a file
 * before wrapping them in mTask, which the state Proc methods and the CvC coroutine poll. States
 * come as Init/Proc/Term triples under the RACE_STATE or WINNING_ACT machines and share mTask,
 * mResultTask, m_timer and m_cnt.
 */
using System;
using UnityEngine;

public partial class RaceModeCtrl : Photon.MonoBehaviour
{
	/// <summary>
	/// A friend request from a race, addressed to the owner of the horse at horseId in the result
	/// list. The current user is both sender and reply-to, the IDs and flags are zero, and the
	/// timestamp is the current UTC time in seconds.
	/// </summary>
	private _NetTask.SendMessageReqPacket createRequestPacket(int horseId)
	{
		_NetTask.UserData userData = GameContext.instance.mUserData;
		_NetTask.SendMessageReqPacket sendMessageReqPacket = new _NetTask.SendMessageReqPacket();
		sendMessageReqPacket.mFriendReqType = _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_FROM_RACE;
		_NetTask.MessageHeader header = sendMessageReqPacket.mMessageBody.mHeader;
		header.mSubject = FriendRequestBeFriend.MsgBeFriend;
		header.mMessageID = 0uL;
		header.mReplyTo = userData.mUserID;
		header.mTo = this.m_plugin_import.GetRaceHorseResult(horseId).ownerID;
		header.mFrom = userData.mUserID;
		header.mFromUserName = userData.mUserName;
		header.mTwitterID = userData.mTwitterID;
		header.mDateTime = DOCMTimeUtil.UTCToSecNow();
		header.mFlags = 0u;
		header.mMessageType = _NetTask.MESSAGE_TYPE.REQUEST_BE_MY_FRIEND;
		header.mRequestID = 0uL;
		return sendMessageReqPacket;
	}

	/// <summary>
	/// With no eligible horse, or on a quick start, goes straight to the result state. Otherwise it
	/// creates the request task that WA_FRIEND_REQ_Proc polls.
	/// </summary>
	public void WA_FRIEND_REQ_Init()
	{
		int friendReqHorseId = this.getFriendReqHorseId();
		if (friendReqHorseId < 0 || MAX_PLAYER_NUM <= friendReqHorseId)
		{
			this.m_rs_state.Set(RaceModeCtrl.RACE_STATE.RS_RACE_RESULT);
			return;
		}
		if (this.mGameCtx.m_is_race_quick_start)
		{
			this.m_rs_state.Set(RaceModeCtrl.RACE_STATE.RS_RACE_RESULT);
		}
		else
		{
			this.mResultTask = new _NetTask.TaskBase(this.createRequestPacket(friendReqHorseId));
		}
	}

	/// <summary>
	/// Saves the owner locally with the given status, an empty Twitter ID and zero EXP, through
	/// DataSyncHelper.
	/// </summary>
	private void updateFriend(uint userID, string name, _NetTask.FRIEND_STATUS status)
	{
		_NetTask.FriendData friendData = new _NetTask.FriendData();
		friendData.mUserID = userID;
		friendData.mUserName = name;
		friendData.mFriendStatus = status;
		friendData.mTwitterID = string.Empty;
		friendData.mEXP = 0u;
		new _NetTask.DataSyncHelper(GameContext.instance.mUserData).UpdateFriendData(friendData);
	}

	/// <summary>
	/// Returns until the task is done. OK records the owner as requested and moves to
	/// WA_FRIEND_END. Friend limit reached shows a dialog whose callback moves to the result.
	/// Already-friend records the owner and shows a message dialog. Any other code goes to
	/// WA_FRIEND_END. The task is ended and cleared after any reply, so later calls return at once.
	/// </summary>
	public void WA_FRIEND_REQ_Proc()
	{
		if (this.mResultTask == null)
		{
			return;
		}
		this.mResultTask.Proc();
		if (this.mResultTask.GetStat() != _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			return;
		}
		_NetTask.SendMessageRepPacket sendMessageRepPacket = this.mResultTask.GetResult() as _NetTask.SendMessageRepPacket;
		if (sendMessageRepPacket.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
		{
			// The candidate is recomputed from the results here; it is not carried over from Init.
			int friendReqHorseId = this.getFriendReqHorseId();
			if (friendReqHorseId < 0 || MAX_PLAYER_NUM <= friendReqHorseId)
			{
				this.m_rs_state.Set(RaceModeCtrl.RACE_STATE.RS_RACE_RESULT);
			}
			this.updateFriend(this.m_plugin_import.GetRaceHorseResult(friendReqHorseId).ownerID, this.mGameCtx.m_raceInitData.mRaceUserData[friendReqHorseId].mUserName, _NetTask.FRIEND_STATUS.FRIEND_STATUS_REQUEST);
			this.m_winning_act.Set(RaceModeCtrl.WINNING_ACT.WA_FRIEND_END);
		}
		else if (sendMessageRepPacket.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_FRIEND_NUM_MAX)
		{
			GameContext.instance.mCommonDialogDB.createDialog(CommonDialog.ID.ConfirmFullFriendOther, this.OnMaxFriends, true, -22f);
		}
		else if (sendMessageRepPacket.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_FRIEND_ALREADY)
		{
			int friendReqHorseId = this.getFriendReqHorseId();
			if (friendReqHorseId < 0 || MAX_PLAYER_NUM <= friendReqHorseId)
			{
				this.m_rs_state.Set(RaceModeCtrl.RACE_STATE.RS_RACE_RESULT);
			}
			this.updateFriend(this.m_plugin_import.GetRaceHorseResult(friendReqHorseId).ownerID, this.mGameCtx.m_raceInitData.mRaceUserData[friendReqHorseId].mUserName, _NetTask.FRIEND_STATUS.FRIEND_STATUS_REQUEST);
			CommonDialog.createInstance(false, true, false, null, "すでにフレンドになっているか、\nフレンド申請中です。", this.OnMaxFriends, null, null, true, -22f, true);
		}
		else
		{
			this.m_winning_act.Set(RaceModeCtrl.WINNING_ACT.WA_FRIEND_END);
		}
		this.mResultTask.Term();
		this.mResultTask = null;
	}

	/// <summary>
	/// Any non-negative button closes the dialog and moves to the result state; negative values are
	/// ignored.
	/// </summary>
	private void OnMaxFriends(UnityEngine.GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			UnityEngine.Object.Destroy(dialog);
			this.m_rs_state.Set(RaceModeCtrl.RACE_STATE.RS_RACE_RESULT);
		}
	}

	/// <summary>
	/// Releases a task that is still pending when the state is left before a reply arrives.
	/// </summary>
	public void WA_FRIEND_REQ_Term()
	{
		if (this.mResultTask != null)
		{
			this.mResultTask.Term();
			this.mResultTask = null;
		}
	}

	/// <summary>
	/// Same transition as OnMaxFriends, but it destroys the stored dialog through ref, which also
	/// clears m_common_dialog_obj.
	/// </summary>
	public void friendCreateEnde_OnClick(UnityEngine.GameObject dialog, int button_no)
	{
		if (button_no >= 0)
		{
			this.m_rs_state.Set(RaceModeCtrl.RACE_STATE.RS_RACE_RESULT);
			ObjectUtil.destroyGameObject(ref this.m_common_dialog_obj);
		}
	}

	/// <summary>
	/// The completion dialog's button handler performs the state change, so Proc and Term have
	/// nothing to do.
	/// </summary>
	public void WA_FRIEND_END_Init()
	{
		this.m_common_dialog_obj = GameContext.instance.mCommonDialogDB.createDialog(CommonDialog.ID.RaceFriendCreateEnd, new CommonDialog.OnClickButton(this.friendCreateEnde_OnClick), true, -15f);
	}

	public void WA_FRIEND_END_Proc()
	{
	}

	public void WA_FRIEND_END_Term()
	{
	}

	/// <summary>
	/// Scans result entries 0 through my own rank value; a rank of 2 checks entries 0, 1 and 2. It
	/// returns the first entry whose owner ID is at least 10000, is not me and is not in my friend
	/// list. It returns -1 when my rank is out of range or nothing matches.
	/// </summary>
	private int getFriendReqHorseId()
	{
		int result = -1;
		int myRank = this.m_plugin_import.GetRaceHorseResult(this.m_my_id).result;
		if (myRank >= MAX_PLAYER_NUM || myRank < 0)
		{
			return result;
		}
		_NetTask.FriendData[] friends = GameContext.instance.mUserData.mFriendData;
		for (int i = 0; i <= myRank; i++)
		{
			uint ownerID = this.m_plugin_import.GetRaceHorseResult(i).ownerID;
			if (ownerID >= 10000u)
			{
				if (ownerID != GameContext.instance.mUserData.mUserID)
				{
					bool isFriend = false;
					for (int j = 0; j < friends.Length; j++)
					{
						_NetTask.FriendData friendData = friends[j];
						if (ownerID == friendData.mUserID)
						{
							isFriend = true;
							break;
						}
					}
					if (!isFriend)
					{
						result = i;
						break;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Each entry sets one bit per favourite, rank and gate value. 65535 has exactly the low 16
	/// bits set, so every value from 0 to 15 must appear. After sorting by rank, no time may be
	/// below that of the rank-0 horse: winner 95000 against another at 94000 fails. Then every
	/// entry's init parameters must match the values echoed in the calculation result. &amp;= lets
	/// all checks run even after one fails.
	/// </summary>
	private bool VerifyResult()
	{
		bool isValid = true;
		int favoriteBits = 0;
		int rankBits = 0;
		int gateBits = 0;
		RaceModeCtrl.VerifyData[] byRank = new RaceModeCtrl.VerifyData[MAX_PLAYER_NUM];
		for (int i = 0; i < MAX_PLAYER_NUM; i++)
		{
			DOCMCALC_CS_RESULT.Horse raceHorseResult = this.m_plugin_import.GetRaceHorseResult(i);
			favoriteBits |= 1 << raceHorseResult.favorite;
			rankBits |= 1 << raceHorseResult.result;
			gateBits |= 1 << raceHorseResult.gateNum;
			byRank[i].rank = raceHorseResult.result;
			byRank[i].time = raceHorseResult.time;
		}
		isValid &= (favoriteBits == 65535);
		isValid &= (rankBits == 65535);
		isValid &= (gateBits == 65535);
		System.Array.Sort<RaceModeCtrl.VerifyData>(byRank, (RaceModeCtrl.VerifyData data1, RaceModeCtrl.VerifyData data2) => data1.rank - data2.rank);
		uint winnerTime = byRank[0].time;
		for (int j = 1; j < byRank.Length; j++)
		{
			if (winnerTime > byRank[j].time)
			{
				isValid = false;
				break;
			}
		}
		DOCMINIT_CS_RESULT raceInitOut = this.m_plugin_import.GetRaceInitOut();
		DOCMCALC_CS_RESULT raceResult = this.m_plugin_import.GetRaceResult();
		for (int k = 0; k < MAX_PLAYER_NUM; k++)
		{
			isValid &= (raceInitOut.entries[k].horse.uniqueID == raceResult.horse[k].horseID);
			isValid &= (raceInitOut.entries[k].horse.start == raceResult.horse[k].horseParam[0]);
			isValid &= (raceInitOut.entries[k].horse.corner == raceResult.horse[k].horseParam[1]);
			isValid &= (raceInitOut.entries[k].horse.box == raceResult.horse[k].horseParam[2]);
			isValid &= (raceInitOut.entries[k].horse.compe == raceResult.horse[k].horseParam[3]);
			isValid &= (raceInitOut.entries[k].horse.tenac == raceResult.horse[k].horseParam[4]);
			isValid &= (raceInitOut.entries[k].horse.agility == raceResult.horse[k].horseParam[5]);
			isValid &= (raceInitOut.entries[k].horse.userType == raceResult.horse[k].userType);
			isValid &= (raceInitOut.entries[k].horse.favorite == raceResult.horse[k].favorite);
			isValid &= (raceInitOut.entries[k].horse.unum == raceResult.horse[k].gateNum);
		}
		return isValid;
	}

	private void createRaceResult()
	{
	}

	/// <summary>
	/// The CvC result request carries only the user ID and the unique race number.
	/// </summary>
	private bool setCVCRaceResultReqPacket(_NetTask.CvcRaceResultReqPacket packet)
	{
		packet.mUserID = this.mGameCtx.mUserData.mUserID;
		packet.mUniqueRaceNumber = this.mGameCtx.m_raceInitData.mUniqueRaceNumber;
		return true;
	}

	private bool setRaceResultForCVCRaceDataReqPacket(_NetTask.CvcRaceDataReqPacket packet)
	{
		return this.setRaceResult(packet.mRaceResult, packet.mLastResult, packet.mHelperItem, packet.mUserWhipData, ref packet.mIsMasterClient, ref packet.mClubID, ref packet.mMasterClientSwitchCount);
	}

	/// <summary>
	/// Sets the special gift ID only when there is a target. In P2P, removing each still-connected
	/// player's UserID leaves only those who dropped out; their count and IDs go into the packet.
	/// Every other player must carry a numeric UserID custom property.
	/// </summary>
	private bool setRaceResultForSendRaceResultReqPacket(_NetTask.SendRaceResultReqPacket packet)
	{
		if (this.mGameCtx.mSpecialGiftTarget != null)
		{
			packet.mSpecialGiftID = this.mGameCtx.mSpecialGiftTarget.mSpecialGiftID;
		}
		if (!this.setRaceResult(packet.mRaceResult, packet.mLastResult, packet.mHelperItem, packet.mUserWhipData, ref packet.mIsMasterClient, ref packet.mClubID, ref packet.mMasterClientSwitchCount))
		{
			return false;
		}
		if (this.m_is_p2p)
		{
			foreach (PhotonPlayer player in PhotonNetwork.otherPlayers)
			{
				uint userID = uint.Parse(player.customProperties["UserID"].ToString());
				this.mDisconnectUserIDList.Remove(userID);
			}
			packet.mDisconnectUserCount = this.mDisconnectUserIDList.Count;
			this.mDisconnectUserIDList.CopyTo(packet.mDisconnectUserIDs, 0);
		}
		return true;
	}

	/// <summary>
	/// RaceResult is called first, so every read that follows sees the final calculation. If
	/// verification fails, a five-value log with the device model cut to 50 characters is sent. It
	/// is polled on the calling thread with 15 ms sleeps until the task ends. The plugin is then
	/// shut down and false is returned, so no result is filled in.
	/// </summary>
	private bool setRaceResult(_NetTask.RaceResult raceResult, _NetTask.LastRaceResultEntry lastRaceResultEntry, _NetTask.ObjectData[] helperItem, _NetTask.UserWhipData[] userWhipData, ref uint isMasterClient, ref uint clubID, ref byte masterClientSwitchCount)
	{
		this.m_plugin_import.RaceResult();
		DOCMINIT_CS_RESULT raceInitOut = this.m_plugin_import.GetRaceInitOut();
		uint programID = raceInitOut.programID;
		DOCMCALC_CS_RESULT.Horse raceHorseResult = this.m_plugin_import.GetRaceHorseResult(this.m_my_id);
		ulong horseID = raceHorseResult.horseID;
		uint result = raceHorseResult.result;
		uint time = raceHorseResult.time;
		uint condition = raceInitOut.condition;
		uint favorite = raceHorseResult.favorite;
		if (!this.VerifyResult())
		{
			_NetTask.LogReqPacket logReqPacket = new _NetTask.LogReqPacket();
			logReqPacket.mLog.mMacAddress = LogObject.GetMacAddress();
			logReqPacket.mLog.mUserID = this.mGameCtx.mUserData.mUserID;
			logReqPacket.mLog.mLogID = _NetTask.PLAYLOG_ID.APOLLO_ERROR_COUNT;
			logReqPacket.mLog.mOperation = _NetTask.LOG_OPERATION.LOG_OPERATION_SET;
			logReqPacket.mLog.mValueNum = 5u;
			logReqPacket.mLog.mValue[0] = (long)this.mGameCtx.m_raceInitData.mUniqueRaceNumber;
			logReqPacket.mLog.mValue[1] = (long)horseID;
			logReqPacket.mLog.mValue[2] = (long)((ulong)programID);
			logReqPacket.mLog.mValue[3] = (long)((ulong)result);
			logReqPacket.mLog.mValue[4] = (long)((ulong)time);
			logReqPacket.mLog.mNoahID = 0u;
			logReqPacket.mLog.mApolloSendFlag = 2u;
			logReqPacket.mLog.mDeviceName = SystemInfo.deviceModel.Substring(0, Mathf.Min(SystemInfo.deviceModel.Length, 50));
			_NetTask.TaskBase taskBase = new _NetTask.TaskBase(logReqPacket);
			while (!taskBase.End())
			{
				taskBase.Proc();
				System.Threading.Thread.Sleep(15);
			}
			this.m_plugin_import.Shutdown();
			return false;
		}
		this.OutputUserInput();
		DOCMParam.DISTANCE_TYPE distanceRangeType = RaceUtil.getDistanceRangeType((int)this.mGameCtx.mCurrRaceProgram.mDistance, this.mGameCtx.mCurrRaceProgram.mGroundType);
		raceResult.mUniqueRaceNumber = this.mGameCtx.m_raceInitData.mUniqueRaceNumber;
		raceResult.mUserID = this.mGameCtx.mUserData.mUserID;
		raceResult.mHorseID = horseID;
		raceResult.mRaceID = programID;
		raceResult.mSpRaceID = this.mGameCtx.mCurrRaceInfomation.mSpRaceID;
		raceResult.mRank = result;
		raceResult.mGoalTime = time;
		raceResult.mGrCondition = condition;
		raceResult.mFavorite = favorite;
		// mCommentID is a bit set: 1 for an ineffective whip, 2 for whipping over the limit, 4 for
		// whip left unused at the stamina still remaining. The bits from getReasonWell for the
		// distance range and leg type are ORed in as well.
		raceResult.mCommentID = 0u;
		if (ResultAdvice.isNotEffectiveWhip(raceHorseResult.whipEffectiveNum, distanceRangeType))
		{
			raceResult.mCommentID |= 1u;
		}
		if (ResultAdvice.isLimitoverWhip(raceHorseResult.whipWarningTotalFrm))
		{
			raceResult.mCommentID |= 2u;
		}
		if (ResultAdvice.isRemainWhip(raceHorseResult.stmNow))
		{
			raceResult.mCommentID |= 4u;
		}
		raceResult.mCommentID |= (uint)ResultAdvice.getReasonWell(distanceRangeType, (DOCMParam.LEG_TYPE)this.m_plugin_import.GetRaceInitOut().entries[this.m_my_id].horse.legType);
		raceResult.mRewardInfoFlag = this.createRewardInfo();
		raceResult.mRaceCategory = (byte)GameContext.instance.mCurrRaceInfomation.mCategory;
		raceResult.mOperationType = (byte)GameContext.instance.m_race_control;
		raceResult.mRaceDifficulty = (_NetTask.RACE_DIFFICULTY_TYPE)this.mGameCtx.mCurrRaceInfomation.mHardMode;
		raceResult.mRivalHorseLevel = (byte)this.getRivalHorseLevel();
		// time1st starts at 999999 and takes the time of the horse ranked 0; if no entry has rank
		// 0 the starting value stays.
		uint time1st = 999999u;
		for (int i = 0; i < MAX_PLAYER_NUM; i++)
		{
			DOCMCALC_CS_RESULT.Horse horseResult = this.m_plugin_import.GetRaceHorseResult(i);
			lastRaceResultEntry.mResult[i].mVsHorseID = horseResult.horseID;
			lastRaceResultEntry.mResult[i].mVsUserID = horseResult.ownerID;
			lastRaceResultEntry.mResult[i].mRank = horseResult.result;
			lastRaceResultEntry.mResult[i].mFavorite = horseResult.favorite;
			lastRaceResultEntry.mResult[i].mDiff = horseResult.diff_enum;
			if (horseResult.result == 0u)
			{
				time1st = horseResult.time;
			}
		}
		byte isRecord = 0;
		DOCMCALC_CS_RESULT.Horse myHorseResult = this.m_plugin_import.GetRaceHorseResult(this.m_my_id);
		// A stored record of 0 means there is no record yet, so any time then counts as a new
		// record.
		if (myHorseResult.time < GameContext.instance.m_raceInitData.mMyRecord || GameContext.instance.m_raceInitData.mMyRecord == 0u)
		{
			isRecord = 1;
		}
		lastRaceResultEntry.mRaceID = raceInitOut.programID;
		lastRaceResultEntry.mTime1st = time1st;
		lastRaceResultEntry.mIsRecord = isRecord;
		lastRaceResultEntry.mCategory = (byte)GameContext.instance.mCurrRaceInfomation.mCategory;
		lastRaceResultEntry.mDifficulty = (_NetTask.RACE_DIFFICULTY_TYPE)this.mGameCtx.mCurrRaceInfomation.mHardMode;
		raceResult.mReliance = myHorseResult.reliance;
		if (RaceBeforeSetting.instance.m_rocket_start)
		{
			// A rocket start reports one helper item of object type 2422.
			helperItem[0].mObjectType = 2422;
			helperItem[0].mNum = 1u;
		}
		// Solo races always report master; P2P reports Photon's master flag and, when the sync
		// component exists, how many times the master changed.
		if (!this.m_is_p2p)
		{
			isMasterClient = 1u;
		}
		else
		{
			isMasterClient = ((!PhotonNetwork.isMasterClient) ? 0u : 1u);
			if (this.m_network_state_sync_comp != null)
			{
				masterClientSwitchCount = this.m_network_state_sync_comp.GetMasterClientSwitchCount();
			}
		}
		// Whip input is copied into a new byte array for race-user entries only; all other slots
		// of userWhipData stay as they were.
		for (int j = 0; j < MAX_PLAYER_NUM; j++)
		{
			DOCMParam.USER_TYPE userType = (DOCMParam.USER_TYPE)((byte)this.m_plugin_import.GetRaceInitOut().entries[j].horse.userType);
			if (userType == DOCMParam.USER_TYPE.USER_TYPE_RACE_USER)
			{
				DOCMCALC_CS_RESULT.Horse whipHorseResult = this.m_plugin_import.GetRaceHorseResult(j);
				userWhipData[j].mHorseID = whipHorseResult.horseID;
				userWhipData[j].mUserID = whipHorseResult.ownerID;
				byte[] userInput = new byte[whipHorseResult.userInput.Length];
				for (int k = 0; k < whipHorseResult.userInput.Length; k++)
				{
					userInput[k] = whipHorseResult.userInput[k];
				}
				userWhipData[j].mUserInput = userInput;
				userWhipData[j].mUserType = this.mGameCtx.m_raceInitData.mPlayerType[j];
			}
		}
		clubID = this.mGameCtx.mUserData.mClubInfo.mClubID;
		raceResult.mVsBonusWinCount = 0u;
		if (this.mGameCtx.mIsWinningStreakBonus)
		{
			// A win means my rank is 0 or the target user's horse finished behind me. An existing
			// count is reported as min(count − 1, 6) together with flag 8192, so 3 gives 2 and 10
			// gives 6. If the race started within 10 minutes of now the count goes up and a new
			// win time (now in seconds plus mBonusCount) is stored; otherwise the streak resets. A
			// loss resets it as well.
			int horseId = this.m_plugin_import.getUserId2HorseId(this.mGameCtx.m_raceInitData.mTargetUserID);
			if (myHorseResult.result <= 0u || this.m_plugin_import.GetRaceHorseResult(horseId).result > myHorseResult.result)
			{
				int vsWinCount = GameStatic.getWinCount(GameStatic.PrefKey.VSWinCount);
				if (0 < vsWinCount)
				{
					raceResult.mVsBonusWinCount = (uint)Mathf.Min(vsWinCount - 1, 6);
					raceResult.mRewardInfoFlag |= 8192u;
				}
				if ((DOCMTimeUtil.UTCNow() - this.mRaceBeforeSetting.m_race_start_time).TotalMinutes <= 10.0)
				{
					vsWinCount++;
					GameStatic.setWinCount(vsWinCount, GameStatic.PrefKey.VSWinCount);
					ulong vsWinTime = DOCMTimeUtil.UTCToSecNow() + (ulong)this.mGameCtx.mUserData.mVsBonusInfo.mBonusCount;
					GameStatic.setWinTime(vsWinTime, GameStatic.PrefKey.VSWinTime);
				}
				else
				{
					GameStatic.resetWin(GameStatic.PrefKey.VSWinTime, GameStatic.PrefKey.VSWinCount);
				}
			}
			else
			{
				GameStatic.resetWin(GameStatic.PrefKey.VSWinTime, GameStatic.PrefKey.VSWinCount);
			}
			GameStatic.savePrefs();
		}
		if (this.mGameCtx.mIsTimeBonus)
		{
			// The stored count is clamped at 0. A positive count sets flag 16384 and
			// m_have_timebonus. The count is increased only when at least 10 minutes remain before
			// the event's play end and isBonus accepts the info; otherwise it is reset.
			int winCount = Mathf.Max(0, GameStatic.getWinCount(GameStatic.PrefKey.WinCount));
			_NetTask.TimeBonusInfo timeBonusInfo = this.mGameCtx.mUserData.mTimeBonusInfo;
			if (0 < winCount)
			{
				raceResult.mRewardInfoFlag |= 16384u;
				this.m_have_timebonus = true;
			}
			DateTime dest = DOCMTimeUtil.fromUTC(this.mGameCtx.mUserData.mEventSchedule.mPlayEnd);
			DateTime localNow = DOCMTimeUtil.getLocalNow();
			TimeSpan timeSpan = dest - localNow;
			if (10.0 <= timeSpan.TotalMinutes && this.isBonus(timeBonusInfo))
			{
				winCount++;
				GameStatic.setWinCount(winCount, GameStatic.PrefKey.WinCount);
				ulong winTime = DOCMTimeUtil.UTCToSecNow() + (ulong)timeBonusInfo.mTimeCount;
				GameStatic.setWinTime(winTime, GameStatic.PrefKey.WinTime);
				this.m_is_gettimebonus = true;
			}
			else
			{
				GameStatic.resetWin(GameStatic.PrefKey.WinTime, GameStatic.PrefKey.WinCount);
			}
			GameStatic.savePrefs();
		}
		uint winNumUpper;
		uint loseNumUpper;
		uint winNumSame;
		uint loseNumSame;
		uint winNumLower;
		uint loseNumLower;
		RaceModeCtrl.getWinCountWithHorseLevel(out winNumUpper, out loseNumUpper, out winNumSame, out loseNumSame, out winNumLower, out loseNumLower, this.m_plugin_import, this.m_my_id, this.prevOwnerGrade_.mOwnerGrade);
		raceResult.mHorseLevelWinNum = 0;
		raceResult.mHorseLevelLoseNum = 0;
		return true;
	}

	private void setLastRaceResultEntry()
	{
	}

	/// <summary>
	/// For the CvC result and send-result packet types, the packet is first written to a file and
	/// the stored race registration for the user is cleared. The new task then replaces mTask.
	/// </summary>
	private T SendPacket<T>() where T : _NetTask.PacketBase, new()
	{
		T t = this.CreatePacket<T>();
		if (typeof(T) == typeof(_NetTask.CvcRaceResultReqPacket) || typeof(T) == typeof(_NetTask.SendRaceResultReqPacket))
		{
			this.WriteRaceResultPacketFile(t);
			GameStatic.ClearRaceReg(this.mGameCtx.mUserData.mUserID);
		}
		this.mTask = new _NetTask.TaskBase(t);
		return t;
	}

	/// <summary>
	/// The packet type selects the setter. Any type not listed leaves isSet false and yields null.
	/// </summary>
	private T CreatePacket<T>() where T : _NetTask.PacketBase, new()
	{
		T t = Activator.CreateInstance<T>();
		bool isSet = false;
		if (typeof(T) == typeof(_NetTask.SendRaceResultReqPacket))
		{
			isSet = this.setRaceResultForSendRaceResultReqPacket((_NetTask.SendRaceResultReqPacket)((object)t));
		}
		else if (typeof(T) == typeof(_NetTask.CvcRaceDataReqPacket))
		{
			isSet = this.setRaceResultForCVCRaceDataReqPacket((_NetTask.CvcRaceDataReqPacket)((object)t));
		}
		else if (typeof(T) == typeof(_NetTask.CvcRaceResultReqPacket))
		{
			isSet = this.setCVCRaceResultReqPacket((_NetTask.CvcRaceResultReqPacket)((object)t));
		}
		if (!isSet)
		{
			return (T)((object)null);
		}
		return t;
	}

	/// <summary>
	/// Only other entries whose owner ID is above 10000 count. Beating an owner of equal or higher
	/// grade adds 10 per grade step; losing to one of equal or lower grade subtracts 10 per step.
	/// With my grade at 2, beating grade 5 adds 30, losing to grade 1 subtracts 10, and an equal
	/// grade gives 0 either way.
	/// </summary>
	public static void getJockeyPointAdd(out int jp_add, PluginImport pluginImport, int myId, _NetTask.OwnerGradeInfo info)
	{
		uint myRank = pluginImport.GetRaceHorseResult(myId).result;
		uint myGrade = (uint)GameContext.instance.m_raceInitData.mRaceUserData[myId].mOwnerGrade;
		jp_add = 0;
		for (int i = 0; i < MAX_PLAYER_NUM; i++)
		{
			if (i != myId)
			{
				DOCMINIT_CS_RESULT.Entry entry = pluginImport.GetRaceInitOut().entries[i];
				if (entry.owner.ownerID > 10000u)
				{
					int rank = pluginImport.GetRaceHorseResult(i).result;
					int grade = (int)GameContext.instance.m_raceInitData.mRaceUserData[i].mOwnerGrade;
					if ((long)((ulong)myRank) < (long)rank && (long)((ulong)myGrade) <= (long)grade)
					{
						jp_add += (int)((long)grade - (long)((ulong)myGrade)) * 10;
					}
					if (rank < (long)((ulong)myRank) && grade <= (long)((ulong)myGrade))
					{
						jp_add -= (int)((long)((ulong)myGrade) - (long)grade) * 10;
					}
				}
			}
		}
	}

	/// <summary>
	/// Sorts each counted opponent, those with owner ID above 10000, by rank result and by grade
	/// relative to ownerGrade into upper, same or lower buckets. Opponent grades come from
	/// mRaceUserData. Any rank not strictly behind mine is counted as a loss.
	/// </summary>
	public static void getWinCountWithHorseLevel(out uint win_num_upper, out uint lose_num_upper, out uint win_num_same, out uint lose_num_same, out uint win_num_lower, out uint lose_num_lower, PluginImport pluginImport, int myId, _NetTask.OWNER_GRADE ownerGrade)
	{
		uint myRank = pluginImport.GetRaceHorseResult(myId).result;
		uint myGrade = (uint)ownerGrade;
		uint num2 = 0u;
		lose_num_upper = (num2 = 0u);
		win_num_upper = num2;
		num2 = 0u;
		lose_num_same = (num2 = num2);
		win_num_same = num2;
		num2 = 0u;
		lose_num_lower = (num2 = num2);
		win_num_lower = num2;
		for (int i = 0; i < MAX_PLAYER_NUM; i++)
		{
			if (i != myId)
			{
				DOCMINIT_CS_RESULT.Entry entry = pluginImport.GetRaceInitOut().entries[i];
				if (entry.owner.ownerID > 10000u)
				{
					uint rank = pluginImport.GetRaceHorseResult(i).result;
					uint grade = (uint)GameContext.instance.m_raceInitData.mRaceUserData[i].mOwnerGrade;
					if (myRank < rank)
					{
						if (myGrade < grade)
						{
							win_num_upper += 1u;
						}
						else if (myGrade == grade)
						{
							win_num_same += 1u;
						}
						else
						{
							win_num_lower += 1u;
						}
					}
					else if (myGrade < grade)
					{
						lose_num_upper += 1u;
					}
					else if (myGrade == grade)
					{
						lose_num_same += 1u;
					}
					else
					{
						lose_num_lower += 1u;
					}
				}
			}
		}
	}

	/// <summary>
	/// True as soon as an entry with bit 4 in its player type finished behind my horse.
	/// </summary>
	public bool isPromoteOwnerGrade(PluginImport pluginImport, int myId)
	{
		for (int i = 0; i < MAX_PLAYER_NUM; i++)
		{
			if ((this.mGameCtx.m_raceInitData.mPlayerType[i] & 4) == 4 && this.m_plugin_import.GetRaceHorseResult(this.m_my_id).result < this.m_plugin_import.GetRaceHorseResult(i).result)
			{
				return true;
			}
		}
		return false;
	}

	private static uint getHorseLevel2(DOCMINIT_CS_RESULT.Entry.Horse horse)
	{
		return (uint)DOCMParam.getHorseLevel(DOCMParam.GetHorsePower(horse), (int)horse.impSum, horse.padding[1]);
	}

	/// <summary>
	/// m_rank_prefab is indexed by the zero-based rank. The object is placed at a fixed position
	/// and turned 180° about Y; rotateRankObj later overrides the angle.
	/// </summary>
	private void createRank3D(uint rank)
	{
		UnityEngine.Quaternion rotation = UnityEngine.Quaternion.Euler(0f, -180f, 0f);
		this.m_rank_obj = UnityEngine.Object.Instantiate(this.m_rank_prefab[rank], new UnityEngine.Vector3(-290f, 200f, 100f), rotation);
	}

	/// <summary>
	/// Club matches send the CvC result request if no task exists and take the rank from the
	/// plugin. Otherwise the send-result packet is built once; replays and ghost matches build it
	/// without starting a task, so mTask stays null. When a task exists, its request supplies the
	/// rank. Auto races return before the camera, horse, rank object and sound are set up.
	/// </summary>
	private void setWinningRun()
	{
		uint rank = 0u;
		if (this.isClubMatch)
		{
			if (this.mTask == null)
			{
				this.SendPacket<_NetTask.CvcRaceResultReqPacket>();
			}
			rank = this.m_plugin_import.GetRaceHorseResult(this.m_my_id).result;
		}
		else
		{
			_NetTask.SendRaceResultReqPacket sendRaceResultReqPacket;
			if (this.mTask == null)
			{
				sendRaceResultReqPacket = this.CreatePacket<_NetTask.SendRaceResultReqPacket>();
				if (!this.mGameCtx.mIsReplay)
				{
					if (!this.mGameCtx.mIsGhostMatch)
					{
						this.WriteRaceResultPacketFile(sendRaceResultReqPacket);
						this.mTask = new _NetTask.TaskBase(sendRaceResultReqPacket);
					}
				}
			}
			else
			{
				sendRaceResultReqPacket = (this.mTask.GetRequest() as _NetTask.SendRaceResultReqPacket);
			}
			rank = sendRaceResultReqPacket.mRaceResult.mRank;
			Debug.Log("***packet.mAutoRaceFlag=" + sendRaceResultReqPacket.mAutoRaceFlag);
		}
		if (this.mGameCtx.isAutoRace)
		{
			return;
		}
		this.m_timer = 0f;
		this.m_cnt = 0;
		this.m_scene = RaceSceneCamera.SCENE.SCENE_WINNINGRUN;
		this.m_horses[this.m_my_index].initTransWinRun(rank);
		this.m_horses[this.m_my_index].horse123_.GetComponent<HorseTextureChange2>().swapAniso();
		this.createRank3D(rank);
		this.winingRunSeStart(rank);
	}

	private void rotateRankObj()
	{
		// Over the first 5 seconds the angle moves from −220° to −180°, so at 2.5 s it is −200°,
		// and it holds after that.
		float y = Mathf.Lerp(0f, 40f, Mathf.Clamp01(this.m_timer / 5f));
		UnityEngine.Quaternion rotation = UnityEngine.Quaternion.Euler(0f, -220f + y, 0f);
		if (this.m_rank_obj)
		{
			this.m_rank_obj.transform.rotation = rotation;
		}
	}

	/// <summary>
	/// Passing a non-Start, non-promote type makes the title compute both sides from the finishing
	/// ranks.
	/// </summary>
	private void RS_VS_RESULT_Init()
	{
		this.setWinningRun();
		this.createDataMatchTitle(DataMatchTitle.Type.PerfectWin);
	}

	private void RS_VS_RESULT_Proc()
	{
		// A non-zero replay data ID skips straight to the winning run.
		if (this.mGameCtx.mRaceReplayDataID != 0uL)
		{
			this.m_rs_state.Set(RaceModeCtrl.RACE_STATE.RS_WINNING_RUN);
			return;
		}
		this.mTask.Proc();
		this.m_timer += Time.deltaTime;
		// Touch is accepted only after 4 s, and the state advances on its own after 15 s. The 16 s
		// scene switch is reached only if the state has not already changed. m_cnt moves forward 2
		// per call to drive the winning-run animation.
		bool isTouched = 4f < this.m_timer && this.isScreenTouch();
		if (16f < this.m_timer)
		{
			this.m_scene = RaceSceneCamera.SCENE.SCENE_DISP_TITLE;
		}
		if (15f < this.m_timer || isTouched)
		{
			this.m_rs_state.Set(RaceModeCtrl.RACE_STATE.RS_WINNING_RUN);
		}
		uint result = this.m_plugin_import.GetRaceHorseResult(this.m_my_id).result;
		int victory = 0;
		if (RaceUtil.isWinnerAction((int)result))
		{
			victory = 1;
		}
		this.m_horses[this.m_my_index].updateTransWinRun(this.m_cnt, victory);
		this.m_cnt += 2;
		this.rotateRankObj();
	}

	/// <summary>
	/// Removes the data-match title created in Init.
	/// </summary>
	private void RS_VS_RESULT_Term()
	{
		ObjectUtil.destroyGameObject(ref this.m_target_obj);
	}

	private void RS_CVC_RACE_RESULT_WAIT_Init()
	{
	}

	/// <summary>
	/// The first send starts after 1 s and any resend after 0.5 s, only while no send is in flight.
	/// An OK reply leads to photo replay if enabled, to a caution dialog if the master changed or
	/// the replay was not registered, and to the winning run otherwise. DENIED does nothing, so the
	/// timer sends again. A timeout deletes the saved result file and shows the outdated-result
	/// dialog.
	/// </summary>
	private void RS_CVC_RACE_RESULT_WAIT_Proc()
	{
		if (!this.m_isSendCvcRaceResult)
		{
			this.m_CvcResultWaitTimeCount += Time.deltaTime;
			if (!this.m_isFirstCvcResultWaited)
			{
				if (this.m_CvcResultWaitTimeCount >= 1f)
				{
					this.m_isFirstCvcResultWaited = true;
					this.m_CvcResultWaitTimeCount = 0f;
					base.StartCoroutine(this.SendCvcRaceResult());
				}
			}
			else if (this.m_CvcResultWaitTimeCount >= 0.5f)
			{
				this.m_CvcResultWaitTimeCount = 0f;
				base.StartCoroutine(this.SendCvcRaceResult());
			}
		}
		switch (this.m_isSendCvcRaceResultReply)
		{
		case _NetTask.SERVER_RESULT.SERVER_RESULT_OK:
			if (this.photoReplayEnable)
			{
				this.m_rs_state.Set(RaceModeCtrl.RACE_STATE.RS_PRE_PHOTO_REPLAY);
			}
			else if ((this.m_network_state_sync_comp != null && this.m_network_state_sync_comp.GetMasterClientSwitchFlag()) || this.m_cvc_result_rep.mIsNotReplayRegistered == 1)
			{
				this.GotoDialoDisplay(RaceModeCtrl.DIALOG_MODE.RACE_RESULT_CAUTION);
			}
			else
			{
				this.m_rs_state.Set(RaceModeCtrl.RACE_STATE.RS_WINNING_RUN);
			}
			break;
		case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_CVC_RESULT_DENIED:
			break;
		case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_CVC_RACEDATA_TIMEOUT:
			RaceModeCtrl.DeleteRaceResultPacketFile();
			this.GotoDialoDisplay(RaceModeCtrl.DIALOG_MODE.RACE_RESULT_IS_OLD);
			break;
		}
	}

	private void RS_CVC_RACE_RESULT_WAIT_Term()
	{
	}

	/// <summary>
	/// Polls mTask once per frame until it is done. It stores the reply code and keeps the reply
	/// packet only on OK. Clearing m_isSendCvcRaceResult both ends the loop and lets the wait state
	/// send again.
	/// </summary>
	private System.Collections.IEnumerator SendCvcRaceResult()
	{
		this.SendPacket<_NetTask.CvcRaceResultReqPacket>();
		this.m_isSendCvcRaceResult = true;
		while (this.m_isSendCvcRaceResult)
		{
			this.mTask.Proc();
			switch (this.mTask.GetStat())
			{
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
			{
				_NetTask.CvcRaceResultRepPacket cvcRaceResultRepPacket = this.mTask.GetResult() as _NetTask.CvcRaceResultRepPacket;
				if (cvcRaceResultRepPacket.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
				{
					this.m_cvc_result_rep = cvcRaceResultRepPacket;
				}
				this.m_isSendCvcRaceResultReply = cvcRaceResultRepPacket.mServerResult.reply_code;
				this.m_isSendCvcRaceResult = false;
				break;
			}
			}
			yield return 0;
		}
	}

	/// <summary>
	/// Starts the winning-run sub-state machine at WA_RECORD. Category 13 skips setWinningRun.
	/// </summary>
	public void RS_WINNING_RUN_Init()
	{
		this.m_winning_act = new Util.Mode<RaceModeCtrl, RaceModeCtrl.WINNING_ACT>(this);
		this.m_winning_act.Init(RaceModeCtrl.WINNING_ACT.WA_RECORD);
		this.m_timer = 0f;
		if (this.mGameCtx.mCurrRaceInfomation.mCategory == 13)
		{
			return;
		}
		this.setWinningRun();
	}
}
