/*
 * A popup for editing the player's profile comment. set loads the current comment label into the
 * text field and remembers it. OK either shows a done dialog when nothing changed, shows an error
 * when the text is longer than 54, or locks input and starts an update request task. Update polls
 * the task and, on success, copies the text back to the label and syncs the user data. It then
 * shows the done dialog, whose button press closes the popup, or an error for a rejected word, and
 * it unlocks input whatever the result. Cancelling or destroying the popup ends any running task.
 */
using UnityEngine;

using _NetTask;

public class SeqProfile : MonoBehaviour
{
	public UIButton ok_ = null;
	public UIButton cancel_ = null;
	public UIButton close_ = null;
	public CustomTextField textField_ = null;

	//==============================
	//==============================
	//==============================
	private TaskBase task_ = null;

	/// <summary>
	/// The label given to set; it is updated only after the server accepts the change.
	/// </summary>
	private SpriteText commentField_ = null;
	private string prevComment_ = null;

	//==============================
	//==============================
	//==============================
	private void OnClickOK(IUIObject obj)
	{
		// Ignores further presses while a request is in progress.
		if(task_ != null) {
			return ;
		}

		if(textField_.Text == prevComment_) {
			CommonDialog.CommonDialogDB command = GameContext.instance.mCommonDialogDB;
			command.createDialog(
				CommonDialog.ID.DoneComment,
				this.OnClickDialog,
				true,
				-22.0f
			);
			return ;
		}

		string txt = textField_.Text;
		// Length is measured by StringCheck.getLength, not by string.Length; anything above 54 is
		// refused before sending.
		int length = StringCheck.getLength(txt);
		if(length > 54) {
			CommonError.createDialog(CommonError.Error.CommentLength, OnClickCheck);
			return ;
		}

		// Input stays locked until Update sees the task finish.
		UIManager.instance.LockInput();

		UserData user = GameContext.instance.mUserData;

		// Mail and the account ID are copied unchanged from the user data so that only the comment
		// differs.
		UpdateUserConfigReqPacket packet = new UpdateUserConfigReqPacket();
		packet.mMail = user.mMail;
		packet.mTwitterID = user.mTwitterID;
		packet.mUserID = user.mUserID;
		packet.mUserComment = textField_.Text;
		task_ = new TaskBase(packet);
	}

	private void OnClickCancel(IUIObject obj)
	{
		// Destroying the object also triggers OnDestroy, which ends the task a second time only if
		// it is still set; it is cleared here as well.
		Destroy(this.gameObject);
		if(task_ != null) {
			task_.Term();
			task_ = null;
		}
	}

	private void OnClickClose(IUIObject obj)
	{
		Destroy(this.gameObject);
	}

	//==============================
	//==============================
	//==============================
	public void set(SpriteText commentField)
	{
		commentField_ = commentField;
		textField_.Text = commentField_.Text;
		prevComment_ = commentField_.Text;
	}

	//==============================
	//==============================
	//==============================
	void OnDestroy()
	{
		if(task_ != null) {
			task_.Term();
			task_ = null;
		}
	}

	void Start()
	{
		this.close_.SetValueChangedDelegate(this.OnClickClose);
		this.ok_.SetValueChangedDelegate(this.OnClickOK);
		this.cancel_.SetValueChangedDelegate(this.OnClickCancel);

		AudioDB audio = GameContext.instance.mAudioDB;
		ok_.soundOnClick = audio.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		cancel_.soundOnClick = audio.get(AudioDB.Category.System, (int)AudioDB.System.cancel);
		close_.soundOnClick = audio.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
	}

	//==============================
	//==============================
	//==============================
	void Update()
	{
		if(task_ != null) {
			task_.Proc();

			TaskBase.TASK_STAT stat = task_.GetStat();
			if(stat == TaskBase.TASK_STAT.STAT_DONE) {
				// The server result decides between updating the label and showing the
				// rejected-word error; other result codes show nothing.
				UpdateUserConfigRepPacket reply = task_.GetResult() as UpdateUserConfigRepPacket;
				switch(reply.mServerResult.reply_code) {
				case SERVER_RESULT.SERVER_RESULT_OK:
					{
						UpdateUserConfigReqPacket request = task_.GetRequest() as UpdateUserConfigReqPacket;
						commentField_.Text = textField_.Text;

						UserData user = GameContext.instance.mUserData;
						DataSyncHelper helper = new DataSyncHelper(user);
						helper.Update(request, reply);

						CommonDialog.CommonDialogDB command = GameContext.instance.mCommonDialogDB;
						command.createDialog(
							CommonDialog.ID.DoneComment,
							this.OnClickDialog,
							true,
							-22.0f
						);
					}
					break;

				case SERVER_RESULT.SERVER_RESULT_NG_BADWORD:
					CommonError.createDialog(CommonError.Error.InvalidChar, OnClickCheck);
					break;
				}

				// Runs for every result, so input is never left locked after the task ends.
				UIManager.instance.UnlockInput();
				task_.Term();
				task_ = null;
			}
		}
	}

	private void OnClickDialog(GameObject dialog, int buttonNo)
	{
		// A negative buttonNo leaves both dialogs open; any other value closes the done dialog and
		// this popup.
		if(buttonNo < 0) {
			/* 何もしない */
		}
		else {
			Destroy(dialog);
			dialog = null;
			Destroy(this.gameObject);
		}
	}

	private void OnClickCheck(GameObject dialog, int buttonNo)
	{
		// Closes only the error dialog, so the user can keep editing.
		if(buttonNo < 0) {
			/* 何もしない */
		}
		else {
			Destroy(dialog);
		}
	}
}
