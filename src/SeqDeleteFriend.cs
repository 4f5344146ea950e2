/*
 * Asks the player to confirm removing a friend, then sends a delete request. set stores the target
 * and both callbacks and opens the confirmation dialog. Button 1 creates the network task and
 * locks input, and Update polls that task each frame until it is done. On an OK reply the code
 * shows a completion dialog, syncs user data and removes the entry through the caller's delegate.
 * A non-OK reply or a cancel ends through close, which unlocks input and calls the finish
 * delegate.
 */
using UnityEngine;

public class SeqDeleteFriend : MonoBehaviour
{
	public delegate void RemoveEntryDelegate(_NetTask.FriendData friend);

	private ObjectUtil.OnFinishDelegate onFinishDelegate_ = null;
	private RemoveEntryDelegate removeEntryDelegate_ = null;
	/// <summary>
	/// ’èŒ^’è`
	/// </summary>
	_NetTask.TaskBase task_ = null;

	_NetTask.FriendData target_ = null;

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
	public void set(_NetTask.FriendData target,
		ObjectUtil.OnFinishDelegate onFinishDelegate,
		RemoveEntryDelegate removeEntryDelegate)
	{
		target_ = target;
		onFinishDelegate_ = onFinishDelegate;
		removeEntryDelegate_ = removeEntryDelegate;

		var commonDialog = GameContext.instance.mCommonDialogDB;
		commonDialog.setString(CommonDialog.ParamID.OwnerName, target_.mUserName);
		commonDialog.createDialog(
			CommonDialog.ID.ConfirmDeleteFriend,
			OnClickDialog, true, -22f);
	}

	void OnClickDialog(GameObject dialog, int buttonNo)
	{
		// Button 1 confirms and any other non-negative button cancels; negative values are
		// ignored.
		if (buttonNo == 1)
		{
			ObjectUtil.destroyGameObject(ref dialog);
			// æ“¾
			var packet = new _NetTask.DeleteFriendReqPacket();
			packet.mUserID = GameContext.instance.mUserData.mUserID;
			packet.mDeleteID = target_.mUserID;
			task_ = new _NetTask.TaskBase(packet);

			UIManager.instance.LockInput();
		}
		else if (buttonNo >= 0)
		{
			close(false);
			ObjectUtil.destroyGameObject(ref dialog);
		}
	}

	void Update()
	{
		// There is nothing to poll until confirmation creates the task, and the task is cleared on
		// completion so polling stops.
		if (task_ == null ) return;

		task_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		switch (stat)
		{
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				{
					_NetTask.DeleteFriendRepPacket result = task_.GetResult() as _NetTask.DeleteFriendRepPacket;
					if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
					{
						var commonDialog = GameContext.instance.mCommonDialogDB;
						commonDialog.setString(CommonDialog.ParamID.OwnerName, target_.mUserName);
						commonDialog.createDialog(
							CommonDialog.ID.DeleteFriend,
							OnClickDeleteDialog, true, -22f);

						_NetTask.DeleteFriendReqPacket req = task_.GetRequest() as _NetTask.DeleteFriendReqPacket;
						new _NetTask.DataSyncHelper(GameContext.instance.mUserData).Update(req, result);

						removeEntryDelegate_(target_);

						// Input is unlocked so the completion dialog can be clicked. The finish
						// delegate runs only after that dialog is dismissed.
						UIManager.instance.UnlockInput();
						task_.Term();
						task_ = null;
					}
					else
					{
						task_.Term();
						task_ = null;

						close(false);
					}
					break;
				}
		}
	}

	void OnClickDeleteDialog(GameObject dialog, int buttonno)
	{
		if (buttonno >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog);
			close(true);
		}
	}

	void close(bool success)
	{
		UIManager.instance.UnlockInput();
		onFinishDelegate_();
	}


}
