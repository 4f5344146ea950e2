/*
 * Drives a boot-time screen that asks the server to reissue a password from an owner name and a
 * mail address. The methods named after states serve as handlers for mode_, whose Proc runs in
 * Update; Init is the idle state in which the buttons act. Pressing reissue validates the input,
 * and Connect then polls a request task each frame. Its reply leads to Result, which confirms and
 * returns to the account scene, or to Error, which shows a dialog and returns to Init. dialog_
 * holds the open dialog and also guards against opening a second one.
 */
using UnityEngine;

public class SeqBootReissue : MonoBehaviour
{	
// <変数>
	public UIButton close_;									// 閉じるボタン用のUIButton
	public UIButton reissue_;								// 再発行ボタン用のUIButton
	public UITextField mail_;								// メールを入力するInputFiledのUIText
	public UITextField name_;								// オーナー名を入力するInputFiledのUIText
	
	public Scene_Boot parent_;								// 親となってるScene_Bootのインスタンス
	
	private Util.Mode<SeqBootReissue, State> mode_;			// シーケンスのモード管理用
	private _NetTask.TaskBase task_;						// サーバー接続用のタスク
	
    private string message_;
	
	private GameObject dialog_;
// </変数>
	
	
// <ステート>
	// モード
	private enum State
	{
		Init,												// 初期化
		Connect,											// サーバー接続
		Result,												// サーバー接続終了待ち
		Error,												// エラー
	}
// </ステート>


// <メインメソッド>
	// Use this for initialization
	void Start ()
	{
		mode_ = new Util.Mode<SeqBootReissue,State>(this);
		task_ = null;
		dialog_ = null;
		
		// Only the mail field is cleared; name_ keeps its text.
		mail_.Text = string.Empty;
		
		close_.SetValueChangedDelegate(OnClickClose);
		reissue_.SetValueChangedDelegate(OnClickReissue);
		
		AudioDB ad = GameContext.instance.mAudioDB;
		reissue_.soundOnClick = ad.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		close_.soundOnClick = ad.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
	}
	
	// Update is called once per frame
	void Update ()
	{
		mode_.Proc();	
	}
	
	// 消去通知
	void OnDestroy()
	{
		// タスク破棄
		if (task_ != null)
		{
			task_.Term();
			task_ = null;
		}
		
		ObjectUtil.destroyGameObject(ref dialog_);
	}
// </メインメソッド>
	
	
// <操作(ボタン)>
	// 閉じるボタン押下判定
	private void OnClickClose(IUIObject obj)
	{
		// Close acts only while idle, so it is ignored during a request or while a result or error
		// is showing.
		if (mode_.Get() == (int)State.Init)
		{
			parent_.changeScene(Scene_Boot.BootScene.Account);
		}
	}
	
	// 再発行ボタン押下判定
	private void OnClickReissue(IUIObject obj)
	{
		// A non-null task_ means a request is in flight, so repeated presses do not start another.
		if (task_ == null)
		{
			if (checkInput())
	        {
	            mode_.Set(State.Connect);
			}
	    }
	}
// </操作(ボタン)>
	
	
// <汎用メソッド>
	private bool checkInput()
	{
		// An open dialog blocks validation, so checks cannot stack dialogs.
		if (null != dialog_)
            return false;

		// Mail is checked before name, so only the first missing field is reported.
		if (string.IsNullOrEmpty (mail_.Text))
        {
            dialog_ = CommonDialog.createInstance(false, true, false, null, "メールアドレスが入力されていません。", OnClickCheck, null, null, true, -22f, true);
            return false;
        }

        if (string.IsNullOrEmpty (name_.Text))
        {
            dialog_ = CommonError.createDialog(CommonError.Error.EmptyName, OnClickCheck);
            return false;
        }

		return true;
	}

    private void OnClickCheck(GameObject dialog, int buttonNo)
    {
        // Negative button numbers leave the dialog open.
        if (buttonNo >= 0)
            ObjectUtil.destroyGameObject(ref dialog_);
    }
// </汎用メソッド>
	
	
// <シーケンス:接続中(Connect)>
	void Connect_Init()
	{
        // The server type depends on the entered name, so it is set before the task is built.
        parent_.setServerType(parent_.IsTestUser(name_.Text));
		// 入力ロック
		UIManager.instance.LockInput();
		
		_NetTask.ResetPasswordReqPacket param = new _NetTask.ResetPasswordReqPacket();
		param.mUserName = name_.Text;
		// Old and new passwords are left empty; the request carries only the name, the mail
		// address and the renew flag.
		param.mOldPassword = string.Empty;
		param.mNewPassword = string.Empty;
		param.mRenewPass = 1;
		param.mSendMailAddr = mail_.Text;
		
		task_ = new _NetTask.TaskBase(param);
	}
	
	void Connect_Proc()
	{
		// Polled each frame; any status other than STAT_DONE just keeps polling.
		task_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
			
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			// 応答データを取得
			_NetTask.ResetPasswordRepPacket recv = (_NetTask.ResetPasswordRepPacket)task_.GetResult();
	        // 再発行成功
			switch (recv.mServerResult.reply_code)
			{
			case _NetTask.SERVER_RESULT.SERVER_RESULT_OK :
                // A successful reissue clears the stored password and saves preferences before the
                // result is shown.
                parent_.m_UserPass = string.Empty;
                parent_.savePref();
				mode_.Set(State.Result);
				break;
			case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_BADWORD :
				setToError(CommonError.Error.InvalidChar);
				break;
			case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_USER_NOT_FOUND :
                // Uses a specific message dialog instead of a CommonError entry; closing it runs
                // OnClickError like the other failures.
                dialog_ = CommonDialog.createInstance(false, true, false, null, "登録されたオーナー名とメールアドレスが\n一致しませんでした。", OnClickError, null, null, true, -22f, true);
                mode_.Set(State.Error);
                break;
			default :
				setToError(CommonError.Error.Connect);
				break;
			}
		}
	}

	void Connect_Term()
	{
		// 入力アンロック
		UIManager.instance.UnlockInput();
		// Releasing the task here lets OnClickReissue accept presses again once Connect is left,
		// whichever state follows.
		task_.Term();
		task_ = null;
	}
// </シーケンス:接続中(Connect)>
	
	
// <シーケンス:結果表示(Result)>
	void Result_Init()
	{
		CommonDialog.CommonDialogDB CD = GameContext.instance.mCommonDialogDB;
		// The confirmation's button handler returns to Init and to the account scene.
		dialog_ = CD.createDialog(CommonDialog.ID.SendTempPass, OnClickResult, true, -22f);
        
    }

    private void OnClickResult (GameObject dialog, int buttonNo)
    {
        if (buttonNo >= 0) {
            ObjectUtil.destroyGameObject(ref dialog_);
            mode_.Set(State.Init);
            parent_.changeScene(Scene_Boot.BootScene.Account);
        }
    }
// </シーケンス:結果表示(Result)>
	
	
// <シーケンス:エラー(Error)>
	void Error_Init()
	{
		
    }
	
	/// <summary>
	/// エラーダイアログを生成して、エラーモードにする
	/// </summary>
	/// <param name="error">エラーの種類</param>
	private void setToError(CommonError.Error error)
	{
		// If a dialog is already open, the error is dropped and the mode stays unchanged.
		if (null != dialog_)
            return;
		dialog_ = CommonError.createDialog(error, OnClickError);
		
		mode_.Set(State.Error);
	}

    private void OnClickError(GameObject dialog, int buttonNo)
    {
        if (buttonNo >= 0)
        {
            ObjectUtil.destroyGameObject(ref dialog_);
            // Back to Init so that close and reissue work again.
            mode_.Set(State.Init);
        }
    }
// </シーケンス:エラー(Error)>
}
