/*
 * Handles accepting or refusing a friend request that arrived as a message. set picks a
 * confirmation dialog from the message type; on button 1 it locks input and sends the reply.
 * Update polls that task: an OK reply shows the accept or refuse result, syncs user data and
 * reports through the result delegate. The already-friend and friend-limit codes show their own
 * dialogs instead. Each result dialog ends through close, which unlocks input and calls the finish
 * delegate, and any other reply code closes at once.
 */
using UnityEngine;

public class SeqReply : MonoBehaviour
{
	public delegate void OnResultDelegate(_NetTask.MessageHeader target, _NetTask.MESSAGE_TYPE type);

	private ObjectUtil.OnFinishDelegate onFinishDelegate_ = null;
	private OnResultDelegate onResultDelegate_ = null;

	_NetTask.MessageHeader target_ = null;
	_NetTask.MESSAGE_TYPE type_ ;
	/// <summary>
	/// ’èŒ^’è`
	/// </summary>
	_NetTask.TaskBase task_ = null;

	// ”jŠüŠÖ”
	void OnDestroy()
	{
		if (task_ != null)
		{
			task_.Term();
			task_ = null;
		}
	}

	// ƒZƒbƒgƒAƒbƒv
	public void set(_NetTask.MessageHeader target,
		_NetTask.MESSAGE_TYPE type,
		ObjectUtil.OnFinishDelegate onFinishDelegate,
		OnResultDelegate onResultDelegate)
	{
		target_ = target;
		type_ = type;
		onFinishDelegate_ = onFinishDelegate;
		onResultDelegate_ = onResultDelegate;

		var commonDialog = GameContext.instance.mCommonDialogDB;

		// Only the two reply types get a confirmation; any other type finishes without contacting
		// the server.
		switch(type_)
		{
			case _NetTask.MESSAGE_TYPE.REPLY_BE_MY_FRIEND_OK:
				commonDialog.setString(CommonDialog.ParamID.OwnerName, target_.mFromUserName);
				commonDialog.createDialog(
					CommonDialog.ID.ConfirmAcceptBeFriend,
					OnClickDialog, true, -22f);
				break;
			case _NetTask.MESSAGE_TYPE.REPLY_BE_MY_FRIEND_NG:
				commonDialog.setString(CommonDialog.ParamID.OwnerName, target_.mFromUserName);
				commonDialog.createDialog(
					CommonDialog.ID.ConfirmRefuseBeFriend,
					OnClickDialog, true, -22f);
				break;
			default:
				close();
				break;
		}
	}

	void OnClickDialog(GameObject dialog, int buttonNo)
	{
		if (buttonNo == 1)
		{
			ObjectUtil.destroyGameObject(ref dialog);
			// æ“¾
			UIManager.instance.LockInput();
			var packet = new _NetTask.ReplyToRequestReqPacket();
			packet.mMessageID = target_.mMessageID;
			// The reply sent to the server is the message type's numeric enum value cast to uint.
			packet.mReply = (uint)type_;
			task_ = new _NetTask.TaskBase(packet);
		}
		else if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog);
			close();
		}
	}

	void Update()
	{
		if (task_ == null ) return;

		task_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		switch (stat)
		{
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				{
					_NetTask.ReplyToRequestRepPacket result = task_.GetResult() as _NetTask.ReplyToRequestRepPacket;
					if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
					{
						var commonDialog = GameContext.instance.mCommonDialogDB;
						// The accept result also requests the sender's icon through
						// IconCacheUpdater. The refuse result instead puts the sender's name into
						// the dialog.
						if (type_ == _NetTask.MESSAGE_TYPE.REPLY_BE_MY_FRIEND_OK)
						{
							commonDialog.createDialog(
								CommonDialog.ID.AcceptBeFriend,
								OnClickResultDialog, true, -22f);
							IconCacheUpdater.getIcon(target_.mFrom, target_.mFromUserName);
						}
						else
						{
							commonDialog.setString(CommonDialog.ParamID.OwnerName, target_.mFromUserName);
							commonDialog.createDialog(
								CommonDialog.ID.RefuseBeFriend,
								OnClickResultDialog, true, -22f);
						}

						_NetTask.ReplyToRequestReqPacket req = task_.GetRequest() as _NetTask.ReplyToRequestReqPacket;
						new _NetTask.DataSyncHelper(GameContext.instance.mUserData).Update(req, result);

						// The result delegate and the data sync run only on an OK reply; the two
						// error codes below skip both.
						onResultDelegate_(target_, type_);

						UIManager.instance.UnlockInput();
						task_.Term();
						task_ = null;
					}
					else if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_FRIEND_ALREADY)
					{
						CommonDialog.createInstance(false, true, false, null, FriendRequestBeFriend.MsgAlreadyFriend,
							OnClickResultDialog, null, null, true, -22f, true);

						UIManager.instance.UnlockInput();
						task_.Term();
						task_ = null;
					}
					else if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_FRIEND_NUM_MAX)
					{
						var commonDialog = GameContext.instance.mCommonDialogDB;
						commonDialog.createDialog(
							CommonDialog.ID.ConfirmFullFriendOther,
							OnClickResultDialog, true, -22f);

						UIManager.instance.UnlockInput();
						task_.Term();
						task_ = null;
					}
					else
					{
						task_.Term();
						task_ = null;

						close();

					}
					break;
				}
		}
	}

	void OnClickResultDialog(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			Destroy(dialog);
			close();
		}
	}

	void close()
	{
		UIManager.instance.UnlockInput();
		onFinishDelegate_();
	}
}
