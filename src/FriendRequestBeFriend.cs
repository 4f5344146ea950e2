/*
 * Sends a friend request to one player through a mode state machine that Update advances every
 * frame; the methods prefixed with a MODE name hold each state's work. set chooses WARN when the
 * friend list is full and CONFIRM otherwise. Confirming moves to CONNECT, which locks input, sends
 * a REQUEST_BE_MY_FRIEND message and branches on the server reply to a result, full-list,
 * already-friend or error state. Every path ends in onFinish, which hands this object and a
 * success flag to the caller.
 */
using _NetTask;
using UnityEngine;

public class FriendRequestBeFriend : MonoBehaviour
{
	private enum MODE
	{
		INIT,
		WARN,
		CONFIRM,
		CONNECT,
		RESULT,
		MAXFRIEND,
		ALREADY,
		ERROR
	}

	public delegate void OnFinish(GameObject seq, bool success);

	/// <summary>
	/// Text shown by ALREADY_Init.
	/// </summary>
	public static readonly string MsgAlreadyFriend = "すでにフレンドになっています。";

	/// <summary>
	/// Subject line of the request message.
	/// </summary>
	public static readonly string MsgBeFriend = "フレンド承認お願いします";

	private OnFinish onFinishDelegate_;

	private TaskBase task_;

	private Util.Mode<FriendRequestBeFriend, MODE> mode_;

	private uint targetID_;

	private uint exp_;

	private string name_ = string.Empty;

	private string twitterID_ = string.Empty;

	private APOLLO_FRIEND_REQ_TYPE type_;

	private uint bravoSendPoint_;

	private ulong lastPlay_;

	private void Update()
	{
		mode_.Proc();
	}

	private void OnDestroy()
	{
		if (task_ != null)
		{
			task_.Term();
			task_ = null;
		}
	}

	/// <summary>
	/// Everything except the mode choice is kept for createRequestPacket and updateFriend. For
	/// example, numFriends 50 with a maximum of 50 opens the full-list warning instead of the
	/// confirmation.
	/// </summary>
	public void set(uint friendID, string friendName, string twitterID, uint exp, int numFriends, APOLLO_FRIEND_REQ_TYPE type, uint bravoSendPoint, ulong lastPlay, OnFinish onFinishDelegate)
	{
		targetID_ = friendID;
		name_ = friendName;
		twitterID_ = twitterID;
		exp_ = exp;
		type_ = type;
		bravoSendPoint_ = bravoSendPoint;
		lastPlay_ = lastPlay;
		onFinishDelegate_ = onFinishDelegate;
		mode_ = new Util.Mode<FriendRequestBeFriend, MODE>(this);
		int maxFriends = GameContext.instance.getMaxFriends();
		if (numFriends >= maxFriends)
		{
			mode_.Set(MODE.WARN);
		}
		else
		{
			mode_.Set(MODE.CONFIRM);
		}
	}

	/// <summary>
	/// Message and request IDs are left at 0. The current user is both sender and reply-to address,
	/// and the time is the current UTC time in seconds.
	/// </summary>
	private SendMessageReqPacket createRequestPacket()
	{
		UserData mUserData = GameContext.instance.mUserData;
		SendMessageReqPacket sendMessageReqPacket = new SendMessageReqPacket();
		sendMessageReqPacket.mFriendReqType = type_;
		MessageBody mMessageBody = sendMessageReqPacket.mMessageBody;
		MessageHeader mHeader = mMessageBody.mHeader;
		mHeader.mSubject = MsgBeFriend;
		mHeader.mMessageID = 0uL;
		mHeader.mReplyTo = mUserData.mUserID;
		mHeader.mTo = targetID_;
		mHeader.mFrom = mUserData.mUserID;
		mHeader.mFromUserName = mUserData.mUserName;
		mHeader.mTwitterID = mUserData.mTwitterID;
		mHeader.mDateTime = DOCMTimeUtil.UTCToSecNow();
		mHeader.mFlags = 0u;
		mHeader.mMessageType = MESSAGE_TYPE.REQUEST_BE_MY_FRIEND;
		mHeader.mRequestID = 0uL;
		return sendMessageReqPacket;
	}

	private void WARN_Init()
	{
		CommonDialog.CommonDialogDB mCommonDialogDB = GameContext.instance.mCommonDialogDB;
		mCommonDialogDB.createDialog(CommonDialog.ID.ConfirmFullFriendMine, OnMaxFriends);
	}

	/// <summary>
	/// Shared closing handler for the full-list, server full-list and already-friend dialogs; each
	/// of these ends with success false.
	/// </summary>
	private void OnMaxFriends(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			UnityEngine.Object.Destroy(dialog);
			onFinish(success: false);
		}
	}

	private void CONFIRM_Init()
	{
		CommonDialog.CommonDialogDB mCommonDialogDB = GameContext.instance.mCommonDialogDB;
		mCommonDialogDB.setString(CommonDialog.ParamID.OwnerName, name_);
		mCommonDialogDB.createDialog(CommonDialog.ID.BeFriend, OnConfirmDialogClick);
	}

	private void onFinish(bool success)
	{
		if (onFinishDelegate_ != null)
		{
			onFinishDelegate_(base.gameObject, success);
		}
	}

	private void CONNECT_Init()
	{
		UIManager.instance.LockInput();
		SendMessageReqPacket request = createRequestPacket();
		task_ = new TaskBase(request);
	}

	/// <summary>
	/// Records the target in the local friend data using the details passed to set, then asks
	/// IconCacheUpdater for the target's icon.
	/// </summary>
	private void updateFriend(FRIEND_STATUS status)
	{
		FriendData friendData = new FriendData();
		friendData.mUserID = targetID_;
		friendData.mUserName = name_;
		friendData.mFriendStatus = status;
		friendData.mTwitterID = twitterID_;
		friendData.mEXP = exp_;
		friendData.mBravoSendPoint = bravoSendPoint_;
		friendData.mLastPlay = lastPlay_;
		DataSyncHelper dataSyncHelper = new DataSyncHelper(GameContext.instance.mUserData);
		dataSyncHelper.UpdateFriendData(friendData);
		IconCacheUpdater.getIcon(targetID_, name_);
	}

	/// <summary>
	/// Polls the task each frame until it is done. An OK reply records the player as a pending
	/// request, and an already-friend reply records them as confirmed. Every branch terminates the
	/// task before changing mode.
	/// </summary>
	private void CONNECT_Proc()
	{
		task_.Proc();
		TaskBase.TASK_STAT tASK_STAT = task_.GetStat();
		if (tASK_STAT != TaskBase.TASK_STAT.STAT_DONE)
		{
			return;
		}
		SendMessageRepPacket sendMessageRepPacket = task_.GetResult() as SendMessageRepPacket;
		switch (sendMessageRepPacket.mServerResult.reply_code)
		{
		case SERVER_RESULT.SERVER_RESULT_OK:
			updateFriend(FRIEND_STATUS.FRIEND_STATUS_REQUEST);
			task_.Term();
			task_ = null;
			mode_.Set(MODE.RESULT);
			break;
		case SERVER_RESULT.SERVER_RESULT_NG_FRIEND_NUM_MAX:
			task_.Term();
			task_ = null;
			mode_.Set(MODE.MAXFRIEND);
			break;
		case SERVER_RESULT.SERVER_RESULT_NG_FRIEND_ALREADY:
			updateFriend(FRIEND_STATUS.FRIEND_STATUS_CONFIRMED);
			task_.Term();
			task_ = null;
			mode_.Set(MODE.ALREADY);
			break;
		default:
			task_.Term();
			task_ = null;
			mode_.Set(MODE.ERROR);
			break;
		}
	}

	/// <summary>
	/// Undoes the LockInput from CONNECT_Init, whichever result mode follows.
	/// </summary>
	private void CONNECT_Term()
	{
		UIManager.instance.UnlockInput();
	}

	private void RESULT_Init()
	{
		CommonDialog.CommonDialogDB mCommonDialogDB = GameContext.instance.mCommonDialogDB;
		mCommonDialogDB.setString(CommonDialog.ParamID.OwnerName, name_);
		mCommonDialogDB.createDialog(CommonDialog.ID.DoneBeFriend, OnDialogClick);
	}

	private void RESULT_Proc()
	{
	}

	private void RESULT_Term()
	{
	}

	private void MAXFRIEND_Init()
	{
		CommonDialog.CommonDialogDB mCommonDialogDB = GameContext.instance.mCommonDialogDB;
		mCommonDialogDB.createDialog(CommonDialog.ID.ConfirmFullFriendOther, OnMaxFriends);
	}

	private void ALREADY_Init()
	{
		CommonDialog.createInstance(false, true, false, null, MsgAlreadyFriend, OnMaxFriends, null, null, true, CommonDialog.DefaultZOffset, true);
	}

	/// <summary>
	/// Server errors show no dialog and report failure at once.
	/// </summary>
	private void ERROR_Init()
	{
		onFinish(success: false);
	}

	/// <summary>
	/// Button 1 sends the request. Any other non-negative button cancels with failure.
	/// </summary>
	private void OnConfirmDialogClick(GameObject dialog, int buttonNo)
	{
		if (buttonNo == 1)
		{
			UnityEngine.Object.Destroy(dialog);
			mode_.Set(MODE.CONNECT);
		}
		else if (buttonNo >= 0)
		{
			UnityEngine.Object.Destroy(dialog);
			onFinish(success: false);
		}
	}

	/// <summary>
	/// Closing the done dialog is the only path that reports success.
	/// </summary>
	private void OnDialogClick(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			UnityEngine.Object.Destroy(dialog);
			onFinish(success: true);
		}
	}
}
