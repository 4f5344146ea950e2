/*
 * Runs the password-change screen of the boot sequence. It clears the three fields on start,
 * validates them when Change is pressed, and sends a reset-password request with the parent's
 * stored user name and the old and new passwords. Update polls the task while in Connect. An OK
 * reply saves the new password on the parent, persists it with savePref and shows a confirmation
 * whose button returns to the account screen. A wrong old password, banned characters and any
 * other code each show an error dialog that returns the state to None. Close and Cancel go back to
 * the account screen without sending anything.
 */
using UnityEngine;

public class SeqBootChange : MonoBehaviour
{
	// ========================================================================

	public UIButton			close_			= null;
	public UIButton			cancel_			= null;
	public UIButton			change_			= null;
	public UITextField		oldPass_		= null;
	public UITextField		newPass0_		= null;
	public UITextField		newPass1_		= null;
	public Scene_Boot			parent_			= null;

	// ========================================================================

	private enum State
	{
		None = 0,
		Connect,
		Result,
		Error,
	}

	// ========================================================================


	private State			state_			= State.None;
	private _NetTask.TaskBase	task_			= null;
	private string			message_		= null;
	/// <summary>
	/// Holds the single tracked dialog: check, error or confirmation. A new check or error dialog
	/// is not opened while it is set.
	/// </summary>
	private GameObject dialog_ = null;
	

	// ========================================================================

	private void Start()
	{
		state_			= State.None;
		task_			= null;
		dialog_			= null;

		// Every entry to this screen starts with empty fields.
		oldPass_.Text	= string.Empty;
		newPass0_.Text	= string.Empty;
		newPass1_.Text	= string.Empty;

		close_.SetValueChangedDelegate(OnClickClose);
		// Cancel and close share the handler that returns to the account screen.
		cancel_.SetValueChangedDelegate(OnClickClose);
		change_.SetValueChangedDelegate(OnClickChange);

		AudioDB audioDB = GameContext.instance.mAudioDB;
		change_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		cancel_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.cancel);

		close_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
	}

	private void Update()
	{
		switch (state_)
		{
		case State.Connect:		updateConnect();	break;
		case State.Result:		/* none */			break;
		}
	}

	
	private void OnDestroy()
	{
		if (null != task_)
		{
			task_.Term();
			task_ = null;
		}
		ObjectUtil.destroyGameObject(ref dialog_);
	}
	private void OnClickClose(IUIObject obj)
	{
		parent_.changeScene(Scene_Boot.BootScene.Account);
	}
	
	private void OnClickChange(IUIObject obj)
	{
		if (checkInput())
		{
			initConnect();
		}
	}

	private bool checkInput()
	{
		// Checks run in order and stop at the first failure, so only one dialog appears: old
		// password empty, new password empty, new length outside 6–8, confirmation empty, then
		// mismatch.
		string oldPass = oldPass_.Text;
		if (string.IsNullOrEmpty(oldPass))
		{
			createCheckDialog(CommonError.Error.InputEmpty);
			return false;
		}

		string newPass0 = newPass0_.Text;
		if (string.IsNullOrEmpty(newPass0))
		{
			createCheckDialog(CommonError.Error.EmptyPass);
			return false;
		}
		int length = newPass0.Length;
		// Bounds are inclusive: 6 to 8 characters pass, so a 5-character password gives
		// PassLength.
		if (length < 6 || 8 < length)
		{
			createCheckDialog(CommonError.Error.PassLength);
			return false;
		}

		string newPass1 = newPass1_.Text;
		if (string.IsNullOrEmpty(newPass1))
		{
			createCheckDialog(CommonError.Error.InputEmpty);
			return false;
		}
		// Plain string comparison, so the case of each character must match.
		if (newPass0 != newPass1)
		{
			createCheckDialog(CommonError.Error.PassMismatch);
			return false;
		}

		return true;
	}

	private void createCheckDialog(CommonError.Error error)
	{
		if (null != dialog_)
		{
			return;
		}
		dialog_ = CommonError.createDialog(error, OnClickCheck);
	}

	private void OnClickCheck(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
		}
	}

	// ==================================================
	// 接続系
	private void initConnect()
	{
		UIManager.instance.LockInput();
		_NetTask.TaskBase.ServerAddr	= parent_.m_ServerAddr;
		_NetTask.TaskBase.ServerPort	= 55001;

		_NetTask.ResetPasswordReqPacket reqPacket = new _NetTask.ResetPasswordReqPacket();
		// The user name comes from the parent's stored value, not from a field on this screen.
		reqPacket.mUserName		= parent_.m_UserName;
		reqPacket.mOldPassword	= oldPass_.Text;
		reqPacket.mNewPassword	= newPass0_.Text;
		reqPacket.mRenewPass	= 0;
		reqPacket.mSendMailAddr	= string.Empty;

		task_ = new _NetTask.TaskBase(reqPacket);
		state_ = State.Connect;
	}
		
	private void updateConnect()
	{
		task_.Proc();

		_NetTask.TaskBase.TASK_STAT taskStat = task_.GetStat();
		// Returns each frame until the task reports STAT_DONE.
		if (_NetTask.TaskBase.TASK_STAT.STAT_DONE != taskStat)
		{
			return;
		}

		_NetTask.ResetPasswordRepPacket repPacket = (_NetTask.ResetPasswordRepPacket)task_.GetResult();

		switch (repPacket.mServerResult.reply_code)
		{
		// 成功
		case _NetTask.SERVER_RESULT.SERVER_RESULT_OK:
			// Saved from newPass0_, which checkInput has already matched against newPass1_; input
			// stays locked during the request.
			parent_.m_UserPass = newPass0_.Text;
			parent_.savePref();
			termConnect();
			initResult();
			break;

		// This reply means the old password was rejected.
		case _NetTask.SERVER_RESULT.SERVER_RESULT_KEY_FALSE:		// 旧パスワード
			termConnect();
			setToError(CommonError.Error.OldPass);
			break;

		case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_BADWORD:					// 使用禁銘文字
			termConnect();
			setToError(CommonError.Error.InvalidChar);
			break;

		// Any unlisted reply code shows the generic connection error.
		default:
			termConnect();
			setToError(CommonError.Error.Connect);
			break;
		}
	}
	private void termConnect()
	{
		UIManager.instance.UnlockInput();
		// Terminates the task directly and clears the reference, so Update's switch no longer
		// touches it.
		task_.Term();
		task_ = null;
	}
	
	// ==================================================
	// 認証結果表示系
	private void initResult()
	{
		state_ = State.Result;
		
		CommonDialog.CommonDialogDB commonDialogDB	= GameContext.instance.mCommonDialogDB;
		// The confirmation is stored in dialog_, so check and error dialogs stay suppressed until
		// it is dismissed.
		dialog_ = commonDialogDB.createDialog(CommonDialog.ID.ConfirmChangePass, OnClickResult, true, -22.0f);
	}

	private void OnClickResult(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			// The dialog is destroyed before the scene changes back to the account screen.
			parent_.changeScene(Scene_Boot.BootScene.Account);
		}
	}

	private void setToError(CommonError.Error error)
	{
		state_ = State.Error;
		// The state becomes Error even when an existing dialog prevents a new one from opening.
		if (null != dialog_)
		{
			return;
		}
		dialog_ = CommonError.createDialog(error, OnClickError);
	}

	private void OnClickError(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			// Back to None lets the user edit the fields and try again.
			state_ = State.None;
		}
	}
	
}
