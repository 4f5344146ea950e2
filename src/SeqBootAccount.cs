/*
 * Runs the account screen of the boot sequence. It fills the name and password fields from the
 * boot scene, wires each button, and on login sends a user-ID request to the server. Update polls
 * that network task every frame through a small state machine. An OK reply copies the ID and name
 * into the shared game context, stores the credentials on the parent and through Binding, and
 * moves to the result view. The result view moves the refund panel into the login panel's place
 * and shows user ID, name and paid points (total CP minus free CP, so 120 and 20 give 100). The
 * refund-window button is gated by the clock and by the context's Status and text values.
 */
using UnityEngine;

public class SeqBootAccount : MonoBehaviour
{
	// ========================================================================

	public GameObject Login_obj = null;
	/// <summary>
	/// Takes the login panel's position in initResult and remains after the login panel is
	/// destroyed.
	/// </summary>
	public GameObject Refund_obj = null;
	public SpriteText User_id_text = null;
	public SpriteText User_name_text = null;
	public SpriteText Free_cp_text = null;
	public SpriteText Toll_cp_text = null;
	public UIButton UserIDcopyButton_ = null;
	public UIButton InfoButton_ = null;
	public UIButton WindowButton_ = null;
	public GameObject WindowObj_ = null;
	/// <summary>
	/// Hidden by a repeated initResult once the current time passes its fixed threshold.
	/// </summary>
	public GameObject WindowObj_before = null;
	public SpriteText text1 = null;
	public SpriteText text2 = null;
	public SpriteText text3 = null;
	public SpriteText text4 = null;
	public SpriteText WindowObj_text = null;

	// ------------------------------------------------------------------------

	public UIButton login_ = null;
	public UIButton changePass_ = null;
	public UIButton reissuePass_ = null;
	public UIButton newAccount_ = null;
	public UIButton close_ = null;
	public UITextField textUserName_ = null;
	public UITextField textUserPass_ = null;
	public Scene_Boot parent_ = null;

	// ========================================================================

	private enum State
	{
		/// <summary>
		/// None means idle, so Update drives no task. Error waits for the error dialog's button,
		/// which returns the state to None.
		/// </summary>
		None = 0,
		Connect,
		GetData,
		Result,
		Error,
	}

	// ------------------------------------------------------------------------
	static private readonly Color InvalidTextColor = new Color32(
		0x80,
		0x80,
		0x80,
		0xff);

	// ------------------------------------------------------------------------

	private State			state_			= State.None;
	/// <summary>
	/// Network task polled by Update while in Connect or GetData, and released by termConnect,
	/// termGetData or OnDestroy.
	/// </summary>
	private _NetTask.TaskBase	task_			= null;
	private GameObject dialog_ = null;
	/// <summary>
	/// Credentials captured when login starts; they are written back to the parent and Binding only
	/// after the server answers OK.
	/// </summary>
	private string tmpName_ = null;
	private string tmpPass_ = null;
	/// <summary>
	/// Kept apart from dialog_: once initResult has set it, later results skip rebuilding the
	/// refund view and only re-check the window button.
	/// </summary>
	private GameObject Dialog = null;
	
	// ========================================================================

	private void Start()
	{
		state_			= State.None;
		task_			= null;
		dialog_			= null;
		
		textUserName_.Text = parent_.m_UserName;
		textUserPass_.Text = parent_.m_UserPass;
		tmpName_ = parent_.m_UserName;
		tmpPass_ = parent_.m_UserPass;

		login_.SetValueChangedDelegate(OnClickLogin);
		UserIDcopyButton_.SetValueChangedDelegate(OnClickUserIDcopy);
		changePass_.SetValueChangedDelegate(OnClickChange);
		InfoButton_.SetValueChangedDelegate(OnClickInfo);
		WindowButton_.SetValueChangedDelegate(OnClickWindow);
		reissuePass_.SetValueChangedDelegate(OnClickReissue);
		newAccount_.SetValueChangedDelegate(OnClickNewAccount);
		close_.SetValueChangedDelegate(OnClickClose);

		// Without a cached account, the change-password button is disabled and drawn grey.
		if (!parent_.existCache())
		{
			changePass_.controlIsEnabled = false;
			changePass_.spriteText.SetColor(InvalidTextColor);
			changePass_.SetColor(Color.black);
		}

		var audioDB = GameContext.instance.mAudioDB;
		var systemAudio = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		login_.soundOnClick = systemAudio;
		UserIDcopyButton_.soundOnClick = systemAudio;
		changePass_.soundOnClick = systemAudio;
		reissuePass_.soundOnClick = systemAudio;
		newAccount_.soundOnClick = systemAudio;
		InfoButton_.soundOnClick = systemAudio;
		WindowButton_.soundOnClick = systemAudio;

		close_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);

		// A non-empty Text5 replaces text4, and a Status of "1" also disables the login button.
		if (GameContext.instance.Status != string.Empty)
		{
			if(GameContext.instance.Text5 != string.Empty)
			{
				text4.Text = GameContext.instance.Text5;
			}

			if (GameContext.instance.Status == "1")
			{
				text4.Text = GameContext.instance.Text5;
				login_.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
		}
	}

	private void Update()
	{
		string userName = Binding.GetUserName();
		string textUserName = textUserName_.Text;
		// While the typed text is a prefix of the stored name, maxLength is one more than its
		// length, so one extra character fits per frame. For example, stored "abcd" and typed "ab"
		// give 3, while an empty field gives 1. Otherwise the limit is 8.
		if (userName.StartsWith(textUserName))
		{
			textUserName_.maxLength = textUserName.Length + 1;
		}
		else
		{
			textUserName_.maxLength = 8;
		}

		switch (state_)
		{
		case State.Connect:		updateConnect();	break;
		case State.GetData:		updateGetData();	break;
		case State.Result:		/* none */			break;
		}

		// -------------------------

		NoahUnity.Noah.Instance.CloseBanner();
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
	// ==================================================
	// チェック
	private void createCheckDialog(CommonError.Error error)
	{
		// No new check dialog appears while any dialog is tracked in dialog_.
		if (null != dialog_)
		{
			return;
		}
		dialog_ = CommonError.createDialog(error, OnClickCheck);
	}
	
	private void OnClickCheck(GameObject dialog, int buttonNo)
	{
		// Negative button numbers are ignored; any button 0 or above dismisses the dialog.
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
		}
	}

	private void setToError(CommonError.Error error)
	{
		state_ = State.Error;
		// Unlike createCheckDialog, this assigns dialog_ without checking for an existing dialog.
		dialog_ = CommonError.createDialog(error, OnClickError);
	}

	private void OnClickError(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			// Returning to None lets the user try logging in again.
			state_ = State.None;
		}
	}

	// ==================================================

	private void OnClickInfo(IUIObject obj)
	{
		WebView.openWebView(GameStatic.instance.WISTopURL);
	}

	private void OnClickWindow(IUIObject obj)
	{
		string url = "https://help.example/doc_refund";
		// FinalUrl from the game context is used only when it parses as an absolute URI; otherwise
		// the built-in default address opens.
		if (System.Uri.IsWellFormedUriString(GameContext.instance.FinalUrl, System.UriKind.Absolute))
		{
			url = GameContext.instance.FinalUrl;
		}
		Application.OpenURL(url);
	}

	// UserIDコピー
	private void OnClickUserIDcopy(IUIObject obj)
	{
		System.Text.StringBuilder stringBuilder = GameStatic.getTempStrBuilder();
		// Passes the decimal text of the user ID to Binding.PasteString.
		stringBuilder.AppendFormat("{0}", System.Convert.ToString(GameContext.instance.mUserData.mUserID));
		Binding.PasteString(stringBuilder.ToString());
	}

	private void OnClickLogin(IUIObject obj)
	{
		CommonError.Error error = CommonError.checkNamePass(textUserName_.Text, textUserPass_.Text);
		// An empty Status or "4" shows a fixed notice dialog instead of logging in. Any other
		// status starts the connection only when checkNamePass returned None, and otherwise shows
		// that error.
		if (GameContext.instance.Status == string.Empty || GameContext.instance.Status == "4")
		{
			// ----------

			string Title = "払戻しにつきまして";
			string Content = "\n\n多くのお客様にご支持をいただきましたことに、\nダービーオーナーズクラブ運営チーム一同、\n深く御礼申し上げます。\n\n払戻し受付期間は\n2019年1月22日10時から2019年3月29日14時\nとなります。\n";
			CommonDialog.createInstance(Title, Content, OnClickReplay, -22.0f, 0f, 0f, true, 480, 600);
		}
		else
		{
			if (error == CommonError.Error.None)
			{
				initConnect();
			}
			else
			{
				createCheckDialog(error);
			}
		}
	}
	
	/// <summary>
	/// Destroys whichever dialog passes itself to this callback.
	/// </summary>
	public void OnClickReplay(GameObject dialog, int buttonNo)
	{
		Destroy(dialog);
	}

	private void OnClickChange(IUIObject obj)
	{
		parent_.changeScene(Scene_Boot.BootScene.ChangePass);
	}

	private void OnClickReissue(IUIObject obj)
	{
		parent_.changeScene(Scene_Boot.BootScene.ReissuePass);
	}

	private void OnClickNewAccount(IUIObject obj)
	{
		// Ignored while a check or error dialog is open.
		if (null != dialog_)
		{
			return;
		}
		parent_.setModeGuestPlay();
	}

	private void OnClickClose(IUIObject obj)
	{
		// Destroys the result dialog, if one exists, before returning to the title scene.
		Destroy(Dialog);
		parent_.changeScene(Scene_Boot.BootScene.Title);
	}

	// ==================================================
	// 接続系
	private void initConnect()
	{
		// Input stays locked until termConnect runs on the server's reply.
		UIManager.instance.LockInput();
		_NetTask.TaskBase.ServerAddr	= parent_.m_ServerAddr;
		// Address and port are static on TaskBase, so they must be set before the task is built.
		_NetTask.TaskBase.ServerPort	= 55001;

		// Snapshots the fields so the values saved on success are exactly the ones sent.
		tmpName_				= textUserName_.Text;
		tmpPass_				= textUserPass_.Text;
		
		Debug.Log("teset");
		// The server type is chosen from whether the entered name is a test user.
		parent_.setServerType(parent_.IsTestUser(tmpName_));

		// UserIDを取得
		_NetTask.GetUserIDReqPacket reqPacket = new _NetTask.GetUserIDReqPacket();
		reqPacket.mUserName	= tmpName_;
		reqPacket.mPassword	= tmpPass_;
		reqPacket.mBootLog	= Scene_Boot.CreateBootLog();

		task_ = new _NetTask.TaskBase(reqPacket);
		// Connect makes Update call updateConnect every frame.
		state_ = State.Connect;
	}
		
	private void updateConnect()
	{
		// Advances the task one step per frame; nothing else happens until it reports STAT_DONE.
		task_.Proc();

		_NetTask.TaskBase.TASK_STAT taskStat = task_.GetStat();
		if (_NetTask.TaskBase.TASK_STAT.STAT_DONE != taskStat)
		{
			return;
		}

		_NetTask.GetUserIDRepPacket repPacket = (_NetTask.GetUserIDRepPacket)task_.GetResult();
		switch (repPacket.mServerResult.reply_code)
		{
		case _NetTask.SERVER_RESULT.SERVER_RESULT_OK:// 成功
			// On OK, the returned ID goes to the parent and, with the sent user name, into the
			// game context's user data.
			parent_.mUserID = repPacket.mUserID;

			_NetTask.GetUserIDReqPacket getUserIDReqPacket = (_NetTask.GetUserIDReqPacket)task_.GetRequest();

			_NetTask.DataSyncHelper syncHelper1 = new _NetTask.DataSyncHelper(GameContext.instance.mUserData);
			syncHelper1.Update(getUserIDReqPacket, repPacket);

			termConnect();

			// ------------------

			GameContext gameContext = GameContext.instance;
			gameContext.mUserData.mUserName = getUserIDReqPacket.mUserName;
			gameContext.mUserData.mUserID = repPacket.mUserID;

			_NetTask.DataSyncHelper syncHelper2 = new _NetTask.DataSyncHelper(GameContext.instance.mUserData);
			syncHelper2.Update(getUserIDReqPacket, repPacket);

			termConnect();

			// ---------

			parent_.m_UserName = tmpName_;
			parent_.m_UserPass = tmpPass_;
			Binding.SetUserName(tmpName_);
			Binding.SetUserPass(tmpPass_);

			// -------------------------

			initResult();
			break;

		// A rejected name or password shows the Login error dialog.
		case _NetTask.SERVER_RESULT.SERVER_RESULT_KEY_FALSE:	// パスわーど
			termConnect();
			setToError(CommonError.Error.Login);
			break;

		// A version error and any unlisted reply code also show the Login error.
		case _NetTask.SERVER_RESULT.SERVER_ERROR_APP_VERSION_INVALID:	// バージョンエラー
		default:
			Debug.Log("VERsion");
			termConnect();
			setToError(CommonError.Error.Login);
			break;
		}
	}
	/// <summary>
	/// Each reply branch calls this before showing the next UI, so input is unlocked again.
	/// </summary>
	private void termConnect()
	{
		UIManager.instance.UnlockInput();
		ObjectUtil.destroyTask(ref task_);
	}

	// ==================================================
	// 初回接続系
	private void initGetData()
	{
		UIManager.instance.LockInput();
		// Requests user data for the ID stored on the parent; updateGetData polls the task.
		_NetTask.GetUserDataReqPacket sendPacket = Scene_Boot.createGetUserDataReqPacket(parent_.mUserID, 0u);
		task_ = new _NetTask.TaskBase(sendPacket);
		state_ = State.GetData;
	}

	private void updateGetData()
	{
		task_.Proc();
		_NetTask.TaskBase.TASK_STAT taskStat = task_.GetStat();
		if (_NetTask.TaskBase.TASK_STAT.STAT_DONE != taskStat)
		{
			return;
		}

		Debug.Log("GetUserDataRepPacket :::::::::::::::::::::04");

		_NetTask.GetUserDataRepPacket repPacket = (_NetTask.GetUserDataRepPacket)task_.GetResult();

		// Only an OK reply leads on to the result view.
		if (repPacket.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
		{
			GameContext gameContext = GameContext.instance;
			_NetTask.GetUserDataReqPacket getUserPacket = (_NetTask.GetUserDataReqPacket)task_.GetRequest();
		
			_NetTask.DataSyncHelper userDataHelper = new _NetTask.DataSyncHelper(gameContext.mUserData);
			userDataHelper.Update(getUserPacket, repPacket);
			termGetData();

			// -------------------------

			initResult();
		}
	}

	private void termGetData()
	{
		UIManager.instance.UnlockInput();
		ObjectUtil.destroyTask(ref task_);
	}

	// ==================================================
	// 認証結果表示系


	private void initResult()
	{
		// On a repeated result, only the window button is re-checked: once the current time
		// exceeds the fixed threshold, the button becomes active, its label changes and
		// WindowObj_before is hidden.
		if (Dialog != null)
		{
			state_ = State.Result;

			ulong now = DOCMTimeUtil.FromDateTime(DOCMTimeUtil.UTCNow());
			Debug.Log("現在時刻" + now);

			Debug.Log(DOCMTimeUtil.GetServerTimeSpan());
			if (1548082800ul < now)
			{
				WindowObj_text.Text = "払戻し窓口";
				WindowButton_.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
				WindowObj_before.SetActive(false);
			}
			return;
		}

		// ----------
		Dialog = CommonDialog.createInstance(string.Empty, string.Empty, OnClickReplay, -3.13f, 0f, 0f, false, 550, 750);
		
		// 追加ダイアログを表示する
		state_ = State.Result;

		// Runs after the result dialog is created and the state is set to Result.
		parent_.checkAdditionalResources();
		
		//ローディング画面消えないための処理----------------------------------１
		var postion = Login_obj.transform.position;
		// The refund panel takes the login panel's position before the login panel is destroyed
		// below.
		Refund_obj.transform.position = postion;
		//ローディング画面消えないための処理----------------------------------２

		Destroy(Login_obj);

		//User_id_text
		User_id_text.Text = System.Convert.ToString(GameContext.instance.mUserData.mUserID);

		//User_name_text
		User_name_text.Text = System.Convert.ToString(GameContext.instance.mUserData.mUserName);

		//Free_cp_text
		Free_cp_text.Text = string.Empty;

		//Toll_cp_text
		Toll_cp_text.Text = System.Convert.ToString(GameContext.instance.mUserData.mGamePoint.mCP - GameContext.instance.mUserData.mGamePoint.mCPFree);

		ulong current = DOCMTimeUtil.FromDateTime(DOCMTimeUtil.UTCNow()); 
		Debug.Log("現在時刻" + current);

		Debug.Log(DOCMTimeUtil.GetServerTimeSpan());
		// A non-empty Time gates all the context overrides. Each non-empty text replaces its
		// label, and Status "1" or "2" disables the window button.
		if (GameContext.instance.Time != string.Empty)
		{
			if (GameContext.instance.Text1 != string.Empty)
			{
				text1.Text = GameContext.instance.Text1;
			}

			if (GameContext.instance.Text2 != string.Empty)
			{
				text2.Text = GameContext.instance.Text2;
			}

			if (GameContext.instance.Text3 != string.Empty)
			{
				text3.Text = GameContext.instance.Text3;
			}

			if (GameContext.instance.Text4 != string.Empty)
			{
				WindowObj_text.Text = GameContext.instance.Text4;
			}

			if (GameContext.instance.Status != string.Empty)
			{
				if (GameContext.instance.Status == "2" | GameContext.instance.Status == "1")
				{
					WindowButton_.SetControlState(UIButton.CONTROL_STATE.DISABLED);
				}
			}
		}
	}
	
}
