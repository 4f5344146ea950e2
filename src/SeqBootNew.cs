/*
 * Drives the new-account screen as a per-frame state machine with two flows, chosen by the state
 * when Start runs. The normal flow shows the terms in a web view, checks name and passcode
 * locally, sends CreateUserID, then GetUserData carrying client usage logs, stores the returned
 * user data and hands off to parent_.checkAdditionalResources. The guest flow turns the current
 * guest account into a full one through ChangeUserID, optionally with an invite or boot code, and
 * ends by invoking onFinishGuest_. Both flows keep one request in task_, poll it from Update, then
 * release it and unlock input through termConnect or termGetData.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using _NetTask;

/// <summary>
/// 新規作成.
/// </summary>
public class SeqBootNew : MonoBehaviour
{
	/// <summary>
	/// Values before Guest_Init belong to the normal flow and the Guest_ values to the guest flow;
	/// error states return to Proc or Guest_Proc once their dialog is dismissed.
	/// </summary>
	public enum State
	{
		Init,
		Proc,
		Connect,
		GetData,
		Result,
		Error,
		
		Guest_Init,
		Guest_Proc,
		Guest_Connect,
		Guest_Msg,
		Guest_Result,
		Guest_Error
	}
    
	public UIButton close_ = null;
	public UIButton create_ = null;

	public UITextField name_ = null;
	public UITextField password_ = null;
	public UITextField invite_ = null;
	public SpriteText textInviteCode_ = null;

	/// <summary>
	/// Sent as a byte in the CreateUserID request.
	/// </summary>
	public DEBUG_USER_TYPE debugUserType_ = DEBUG_USER_TYPE.DEBUG_USER_TYPE_NORMAL;
	public Scene_Boot parent_ = null;
	
	private State state_ = State.Init;
    /// <summary>
    /// Picks where the close button leads: the title scene when true, the account scene otherwise.
    /// </summary>
    public bool callFromTitle_ = false;
    
	private TaskBase task_ = null;
	private GameObject dialog_ = null;
	
	/// <summary>
	/// Snapshot of the fields taken when a request starts; the normal flow later stores it on
	/// parent_.
	/// </summary>
	private string tmpName_;
	private string tmpPass_;
	/// <summary>
	/// Matched as case-sensitive substrings by checkNGWord, so each differently cased or full-width
	/// form needs its own entry.
	/// </summary>
	private static readonly string[] NGWords = new string[]{
		"dorbetor", "DORBETOR", "ｓｅｇａ", "ＳＥＧＡ"
	};

	/// <summary>
	/// Invoked once the guest conversion succeeds; it may be left null.
	/// </summary>
	public ObjectUtil.OnFinishDelegate onFinishGuest_;

	/// <summary>
	/// Holds the mInvitedMsg text from a successful ChangeUserID reply.
	/// </summary>
	public string inviteMessage_;

	/// <summary>
	/// 遷移を指示します.
	/// </summary>
	/// <param name="state">State.</param>
	public void setState(State state)
	{
			// To get the guest flow, call this with Guest_Init before Start runs, because Start
			// reads the state only once to choose the setup; later calls only change what Update
			// does.
			state_ = state;
	}

	public State getState()
	{
			return state_;
	}
	
	private void Start()
	{
		// Guest_Init picks the guest setup; any other state, including the default Init, starts
		// the normal flow.
		if(state_ == State.Guest_Init) {
			initGuestInit();
		} else {
			initInit();
		}
	}
	
	private void Update()
	{
		// Only the three network states are polled; Proc also closes the banner each frame, and
		// every other state waits on callbacks.
		switch(state_) {
		case State.Proc:
			NoahUnity.Noah.Instance.CloseBanner();
            break;
        case State.Connect:
			updateConnect();
			break;
		case State.GetData:
			updateGetData();
			break;
		case State.Result:
			break;
		case State.Error:
			break;
		case State.Guest_Connect:
			updateGuestConnect();
			break;
		case State.Guest_Result:
			break;
		case State.Guest_Error:
			break;
		}
	}
	
	private void OnDestroy()
	{
        // Releases any request in flight and any open dialog when the screen is destroyed.
        ObjectUtil.destroyTask(ref task_);
        ObjectUtil.destroyGameObject (ref dialog_);
	}
	
	/// <summary>
	/// 禁止ワードを含まないか判定.
	/// </summary>
	/// <returns><c>true</c>, if no NG word is contained, <c>false</c> otherwise.</returns>
	/// <param name="str">String.</param>
	private bool checkNGWord(string str)
	{
		// Returns false at the first entry found inside str; String.Contains is ordinal, so "abc"
		// does not match "ABC".
		foreach(string ng in NGWords) {
			if(str.Contains(ng)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Checks the input.
	/// </summary>
	/// <returns><c>true</c>, if input was checked, <c>false</c> otherwise.</returns>
	private bool checkInput(bool guest)
	{
		// ユーザ名
		string name = name_.Text;
		// Checks run in a fixed order and stop at the first failure, each opening an error dialog:
		// empty name, forbidden word, name over 16 by StringCheck.getLength, empty passcode,
		// passcode length, then passcode characters.
		if(string.IsNullOrEmpty(name)) {
			createErrorDialog(CommonError.Error.EmptyName, guest);
			return false;
		}

		// 禁止文字チェック 含まれてたらエラー
		if(!checkNGWord(name)) {
			createErrorDialog(CommonError.Error.InvalidChar, guest);
			return false;
		}
		
		// 設定された文字数判定 (16 文字以下) 
        int nameLen = StringCheck.getLength (name);
        if (nameLen > 16) {
            createErrorDialog(CommonError.Error.OwnerNameLen, guest);
            return false;
        }
		
		// パスコード
		string pass = password_.Text.ToString();
		if(string.IsNullOrEmpty(pass)) {
			createErrorDialog(CommonError.Error.EmptyPass, guest);
			return false;
		}
		
		// パスコード形式チェック
		int passlen = pass.Length;
        // Counted with pass.Length, so for example a 5-character or a 9-character passcode fails
        // with PassLength, while 6 to 8 characters pass on to the character check.
        if ((passlen < 6) || (passlen > 8)) {
            createErrorDialog(CommonError.Error.PassLength, guest);
            return false;
		}
		
		// 暗証番号は半角のみ
        if (!StringCheck.checkPassString(pass)) {
            createErrorDialog(CommonError.Error.InvalidChar, guest);
            return false;
        }
		
		return true;
	}
	
    private void createErrorDialog(CommonError.Error error,bool guest)
    {
		// If a dialog is already open no new one is made, yet checkInput still reports failure.
		if (null != dialog_) {
			return;
		}
        // The guest flag only picks the close callback; neither callback changes state.
        if (guest) {
            dialog_ = CommonError.createDialog(error, onClickGuestCheck);
        } else {
		    dialog_ = CommonError.createDialog(error, OnClickCheck);
        }
    }

	private void setToError(CommonError.Error error,bool guest)
	{
        // Unlike createErrorDialog, this always creates a dialog and enters an error state, whose
        // callback later returns to Proc or Guest_Proc.
        if (guest) {
            state_ = State.Guest_Error;
            dialog_ = CommonError.createDialog(error, onClickGuestError);
        } else {
            state_ = State.Error;
            dialog_ = CommonError.createDialog(error, OnClickError);
        }
	}
	
	private void initInit()
	{		
		// The terms of use open in a web view each time the normal flow starts.
		Binding.ShowWebViewDialog("利用規約", GameContext.createUseURL(), gameObject.name);
		
		task_ = null;
		dialog_ = null;
		
		name_.Text = string.Empty;
		password_.Text = string.Empty;
		
		// 遷移後データ
		// ユーザ名
		tmpName_ = string.Empty;
		// パスコード
		tmpPass_ = string.Empty;
        // The invite code label is null-checked here and hidden in the normal flow.
        if (textInviteCode_) {
            textInviteCode_.gameObject.SetActive(false);
        }
		
		close_.SetValueChangedDelegate(OnClickClose);
		create_.SetValueChangedDelegate(OnClickCreate);
		
		AudioDB audioDB = GameContext.instance.mAudioDB;
		create_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
		close_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		
		// Proc waits for the create or close button.
		state_ = State.Proc;
	}
	
	private void OnClickCreate(IUIObject obj)
	{
		// A request is started only when every input check passes.
		if(checkInput(false)) {
			initConnect();
		}
	}
	
	private void OnClickClose(IUIObject obj)
	{
        if(callFromTitle_ == true){
            parent_.changeScene (Scene_Boot.BootScene.Title);
        }else{
            parent_.changeScene (Scene_Boot.BootScene.Account);
        }
	}

	private void OnClickCheck(GameObject dialog, int buttonNo)
	{
		// A negative button number leaves the dialog open.
		if(buttonNo >= 0) {
			ObjectUtil.destroyGameObject(ref dialog_);
		}
	}

	/// <summary>
	/// 通信開始.
	/// </summary>
	private void initConnect()
	{
        // Input stays locked until termConnect runs for this request.
        UIManager.instance.LockInput();
		
		// Server address and fixed port are set on TaskBase itself, not on the task created below.
		TaskBase.ServerAddr = parent_.m_ServerAddr;
		TaskBase.ServerPort = (ushort)55001;
		
		// The name and passcode are snapshotted here, so later edits to the fields do not change
		// what is stored on success.
		tmpName_ = name_.Text;
		tmpPass_ = password_.Text;
		parent_.setServerType (parent_.IsTestUser (tmpName_));
        string campaignCode = GameStatic.getAtomBootCode("cid");
        string bootCode = GameStatic.getAtomBootCode("serial");
        // Campaign and boot codes are sent only as a pair: if either is missing, both are sent
        // empty.
        if (String.IsNullOrEmpty(campaignCode) || String.IsNullOrEmpty (bootCode)) {
            campaignCode = string.Empty;
            bootCode = string.Empty;
        }
		CreateUserIDReqPacket packet = new CreateUserIDReqPacket();
		packet.mUserName = tmpName_;
		packet.mPassword = tmpPass_;
		packet.mCampaignCode = campaignCode;
		packet.mBootCode = bootCode;
		packet.mDebugUserType = (byte)debugUserType_;
        packet.mBootLog = Scene_Boot.CreateBootLog();
		task_ = new TaskBase(packet);
		
		state_ = State.Connect;
	}
	
	private void updateConnect()
	{
		// Polled every frame; any status other than STAT_DONE returns and is checked again on the
		// next frame.
		task_.Proc();
		TaskBase.TASK_STAT result = task_.GetStat();
		if(result != TaskBase.TASK_STAT.STAT_DONE) {
			return;
		}
		
		// CreateUserIDRepPacket
		CreateUserIDRepPacket packet = (CreateUserIDRepPacket)task_.GetResult();
		switch(packet.mServerResult.reply_code) {
		case SERVER_RESULT.SERVER_RESULT_OK:
			parent_.mUserID = packet.mUserID;
			// syncHelper
			CreateUserIDReqPacket request = (CreateUserIDReqPacket)task_.GetRequest();
			DataSyncHelper syncHelper = new DataSyncHelper(GameContext.instance.mUserData);
			syncHelper.Update(request, packet);
			// termConnect must come before initGetData: it destroys task_, and initGetData then
			// puts the new task into the same field; it also unlocks input, which initGetData
			// locks again.
			termConnect();
			initGetData();
            // The URL scheme data is cleared only when the server reports the boot code as
            // accepted.
            if (0 != packet.mBootCodeAccepted) {
				GameStatic.clearURLScheme();
			}
            Scene_Boot.retriveFox (packet.mUserID);
			break;

		// Each rejection releases the task and then opens the matching error dialog, whose OK
		// returns to Proc for another try.
		case SERVER_RESULT.SERVER_RESULT_NG_USER_ID_DUPLICATE:	// ユーザー名が使用済み
			termConnect();
            setToError(CommonError.Error.UsedOwnerName,false);
			break;
		case SERVER_RESULT.SERVER_RESULT_NG_WRONG_CODE:	// 無効な招待コード
			termConnect();
			setToError(CommonError.Error.InviteCode,false);
			break;
		case SERVER_RESULT.SERVER_RESULT_NG_INVITE_FAILED_DUPLICATE:	// すでに招待報酬を受け取っている
			termConnect();
			setToError(CommonError.Error.InviteDuplicate,false);
			break;
		case SERVER_RESULT.SERVER_RESULT_NG_BADWORD:	// ユーザー名に利用不可な文字が使われている
			termConnect();
			setToError(CommonError.Error.InvalidChar,false);
			break;
		default:
			termConnect();
			setToError(CommonError.Error.Login,false);
			break;
		}
	}
	
	private void termConnect()
	{
		UIManager.instance.UnlockInput();
        ObjectUtil.destroyTask(ref task_);
	}

	private void initGetData()
	{
        // Input stays locked until termGetData runs.
        UIManager.instance.LockInput();
		GetUserDataReqPacket packet = new GetUserDataReqPacket();
		packet.mUserID = parent_.mUserID;
		packet.mClientLogInfo.mMacAddress = LogObject.GetMacAddress();
		string noahID = NoahUnity.Noah.Instance.GetNoahID();
		// When GetNoahID returns null, mNoahID keeps the packet's own value.
		if(noahID != null) {
			packet.mClientLogInfo.mNoahID = uint.Parse(noahID);
		}
		// Copies usage logs for 15 keys over 24 slots into the packet, indexed by slot and then
		// key, with each value cast to ushort; LogObject.clearLog runs afterwards, before the
		// request is even sent.
		for(int p = 0; p < 15; ++p) {
				LogObject.LogPrefKey key = (LogObject.LogPrefKey)p;
				int day;
				for(day = 0; day < 24; ++day) {
						int count = LogObject.getSeqCount (key, day);
						int time = LogObject.getSeqTimer (key, day);
						packet.mClientLogInfo.mSequenceLogInfo [day].mCount [p] = (ushort)count;
						packet.mClientLogInfo.mSequenceLogInfo [day].mSec [p] = (ushort)time;
				}
		}
		LogObject.clearLog();
		task_ = new TaskBase(packet);
		state_ = State.GetData;
	}
	
	private void updateGetData()
	{
		// Polled every frame until the task status is STAT_DONE.
		task_.Proc();
		TaskBase.TASK_STAT result = task_.GetStat();
		if(result != TaskBase.TASK_STAT.STAT_DONE) {
			return;
		}
		
		GetUserDataRepPacket packet = (GetUserDataRepPacket)task_.GetResult();
        Debug.Log("GetUserDataRepPacket ::::::::::::::::::::::02");
		if(packet.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
			GameContext context = GameContext.instance;
			// On OK the server's user data replaces GameContext's copy, and a nonzero mIsGuestUser
			// marks a guest account.
			context.mUserData = packet.mUserData;
			context.isGuest = (0 != packet.mIsGuestUser);
			parent_.setAdditionalVersion(packet.mAssetDataVer, packet.mAssetDataCRC);
			// syncHelper
			GetUserDataReqPacket request = (GetUserDataReqPacket)task_.GetRequest();
			DataSyncHelper syncHelper = new DataSyncHelper(context.mUserData);
			syncHelper.Update(request, packet);
			// The credentials stored on parent_ are the snapshot from initConnect, not the current
			// field text.
			parent_.m_UserName = tmpName_;
			parent_.m_UserPass = tmpPass_;
			// termGetData runs before initResult, so input is unlocked and the task gone when
			// parent_ takes over.
			termGetData();
			initResult();
		} else {
			termGetData();
			setToError(CommonError.Error.Login,false);
		}
	}
	
	private void termGetData()
	{
		UIManager.instance.UnlockInput();
        ObjectUtil.destroyTask(ref task_);
	}
	
	private void initResult()
	{
		// Result makes Update idle while parent_ checks additional resources.
		state_ = State.Result;
		parent_.checkAdditionalResources();
	}
	
	private void OnClickError(GameObject dialog, int buttonNo)
	{
		// OK
		if(buttonNo >= 0) {
			ObjectUtil.destroyGameObject(ref dialog_);
            // Back to Proc with the create button still wired, so the user can correct the input
            // and retry.
            state_ = State.Proc;
		}
	}
	
	private void OnDialogReturn(string msg)
    {}
	
	private void OnDialogOK(string msg)
    {}
	
	private void initGuestInit()
	{
		// Same resets as initInit, but without the terms view or a close handler; only create_ is
		// wired.
		task_ = null;
		dialog_ = null;
		
		name_.Text = string.Empty;
		password_.Text = string.Empty;
		
		// 遷移後データ
		// ユーザ名
		tmpName_ = string.Empty;
		// パスコード
		tmpPass_ = string.Empty;

		GameContext context = GameContext.instance;
		string campaignCode = GameStatic.getAtomBootCode("cid");
		string bootCode = GameStatic.getAtomBootCode("serial");
		if (String.IsNullOrEmpty(campaignCode) || String.IsNullOrEmpty (bootCode)) {
			campaignCode = string.Empty;
			bootCode = string.Empty;
		}

		// With no stored campaign code, both the invite field's parent and the invite code label
		// are hidden; if already invited, or if the boot campaign code equals the stored one, only
		// the invite field's parent is hidden; otherwise the field is cleared for entry and the
		// label hidden. initGuestConnect repeats these tests.
		if (String.IsNullOrEmpty (context.mUserData.mInviteData.mCampaignCode)) {
			invite_.transform.parent.gameObject.SetActive (false);
			textInviteCode_.gameObject.SetActive(false);
		} else if (context.mUserData.mInviteData.mIsInvited != 0) {
			invite_.transform.parent.gameObject.SetActive (false);
		} else if (campaignCode == context.mUserData.mInviteData.mCampaignCode) {
			invite_.transform.parent.gameObject.SetActive (false);
		} else {
			invite_.Text = string.Empty;
			textInviteCode_.gameObject.SetActive(false);
		}
		
		create_.SetValueChangedDelegate(onClickGuestCreate);
		
		AudioDB audioDB = GameContext.instance.mAudioDB;
		create_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
		
		// Update does nothing in Guest_Proc; the create button drives what comes next.
		state_ = State.Guest_Proc;
	}
	
	private void onClickGuestCreate(IUIObject obj)
	{
		// A request is started only when every input check passes.
		if(checkInput(true)) {
			initGuestConnect();
		}
	}

	private void onClickGuestCheck(GameObject dialog, int buttonNo)
	{
		// A negative button number leaves the dialog open.
		if(buttonNo >= 0) {
			ObjectUtil.destroyGameObject(ref dialog_);
		}
	}
	
	private void onClickGuestError(GameObject dialog, int buttonNo)
	{
		// OK
		if(buttonNo >= 0) {
			ObjectUtil.destroyGameObject(ref dialog_);
			// Back to Guest_Proc so the user can retry the conversion.
			state_ = State.Guest_Proc;
		}
	}

    public static string hashBootCode(string code)
    {
        // UTF-8 encodes code with a fixed suffix appended, hashes it with SHA-1 and writes each of
        // the 20 bytes as two lowercase hex digits, so the result is always 40 characters.
        byte[] src = Encoding.UTF8.GetBytes(code + "com.dorbetor.derbyoc.atom");
        SHA1CryptoServiceProvider hasher = new SHA1CryptoServiceProvider();
        byte[] hash = hasher.ComputeHash(src);
        StringBuilder sb = GameStatic.getTempStrBuilder();
        foreach (byte b in hash) {
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }

	/// <summary>
	/// ゲスト→本アカ変換 通信開始
	/// </summary>
	private void initGuestConnect()
	{
        // Input stays locked until termConnect runs for this request.
        UIManager.instance.LockInput();
		tmpName_ = name_.Text;
		tmpPass_ = password_.Text;

        string campaignCode = GameStatic.getAtomBootCode("cid");
        string bootCode = GameStatic.getAtomBootCode("serial");
        // As in the normal flow, campaign and boot codes count only as a pair.
        if (String.IsNullOrEmpty(campaignCode) || String.IsNullOrEmpty (bootCode)) {
            campaignCode = string.Empty;
            bootCode = string.Empty;
        }
        GameContext context = GameContext.instance;
        string bootCodeHash = string.Empty;
        // Picks the code to send: empty with no stored campaign code or once invited; the raw boot
        // code when its campaign code matches the stored one; otherwise the hash of the typed
        // invite text, or empty if that text is empty.
        if (String.IsNullOrEmpty (context.mUserData.mInviteData.mCampaignCode)) {
            // nop
		} else if (context.mUserData.mInviteData.mIsInvited != 0) {
			// nop
        } else if (campaignCode == context.mUserData.mInviteData.mCampaignCode) {
            bootCodeHash = bootCode;
        } else {
            string inviteText = invite_.Text.ToString();
            if (!string.IsNullOrEmpty (inviteText)) {
                bootCodeHash = hashBootCode (inviteText);
            }
        }
		ChangeUserIDReqPacket packet = new ChangeUserIDReqPacket();
		packet.mUserID = GameContext.instance.mUserData.mUserID;
		packet.mUserName = tmpName_;
		packet.mPassword = tmpPass_;
		// The campaign code sent is the stored one, whatever the boot campaign code is.
		packet.mCampaignCode = context.mUserData.mInviteData.mCampaignCode;
		packet.mBootCode = bootCodeHash;
		string noahID = NoahUnity.Noah.Instance.GetNoahID(); 
		packet.mNoahID = 0;
		uint noahNum = 0;
		// The Noah ID is sent as 0 when it is missing or not a valid unsigned number.
		if (!string.IsNullOrEmpty(noahID) && uint.TryParse(noahID, out noahNum))
		{
			packet.mNoahID = noahNum; 
		}
		packet.mMacAddress = LogObject.GetMacAddress(); 
		packet.mDeviceUniqueID = SystemInfo.deviceUniqueIdentifier;
		task_ = new TaskBase(packet);
		
		state_ = State.Guest_Connect;
	}

	/// <summary>
	/// ゲスト→本アカ変換 通信プロセス
	/// </summary>
	private void updateGuestConnect()
	{
		task_.Proc();
	    TaskBase.TASK_STAT result = task_.GetStat();
		if(result != TaskBase.TASK_STAT.STAT_DONE) {
			return;
		}

		ChangeUserIDRepPacket packet = task_.GetResult() as ChangeUserIDRepPacket;
		switch(packet.mServerResult.reply_code) {
		case SERVER_RESULT.SERVER_RESULT_OK:
			{
				// The new name and passcode are taken from the request just sent and passed to
				// Binding, and the reply's invite message is kept in inviteMessage_.
				ChangeUserIDReqPacket request = task_.GetRequest() as ChangeUserIDReqPacket;
				GameContext context = GameContext.instance;
				DataSyncHelper syncHelper = new DataSyncHelper(context.mUserData);
				syncHelper.Update(request, packet);
				inviteMessage_ = packet.mInvitedMsg;
				Binding.SetUserName(request.mUserName);
				Binding.SetUserPass(request.mPassword);

				// The status menu's name label is looked up by its full hierarchy path and updated
				// only if that object exists.
				var uiListView = GameObject.Find("/CommonMenu/ScreenPlacementTop/MainMenuStatusPrefab/Name");
				if(null != uiListView)
				{
					uiListView.GetComponent<SpriteText>().Text = request.mUserName;
				}
			}

			// Releases the task and unlocks input before the finish callback runs.
			termConnect();
			
			// 成功時は本アカ化の完了メッセージ
			initGuestResult();
			break;
		// Each rejection leads to Guest_Error with a matching dialog, whose OK returns to
		// Guest_Proc.
		case SERVER_RESULT.SERVER_RESULT_NG_USER_ID_DUPLICATE:	// ユーザー名が使用済み
			termConnect();
			setToError(CommonError.Error.UsedOwnerName, true);
			break;
		case SERVER_RESULT.SERVER_RESULT_NG_WRONG_CODE:	// 無効な招待コード
			termConnect();
			setToError(CommonError.Error.InviteCode, true);
			break;
		case SERVER_RESULT.SERVER_RESULT_NG_INVITE_FAILED_DUPLICATE:	// すでに招待報酬を受け取っている
			termConnect();
			setToError(CommonError.Error.InviteDuplicate, true);
			break;
		case SERVER_RESULT.SERVER_RESULT_NG_BADWORD:	// ユーザー名に利用不可な文字が使われている
			termConnect();
			setToError(CommonError.Error.InvalidChar, true);
			break;
		default:
			termConnect();
			setToError(CommonError.Error.Login, true);
			break;
		}
	}
	
	private void initGuestResult()
	{
		// Guest_Result makes Update idle; finishing is left to the optional onFinishGuest_
		// callback.
		state_ = State.Guest_Result;
		// ここで結果画面を経由するとデータが古くなる(?)ので既存の技法で画面廻すことにした
		if(onFinishGuest_ != null) {
			onFinishGuest_();
		}
	}
}
