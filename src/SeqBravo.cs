/*
 * Runs the dialog for sending a bravo to another user and, optionally, a comment. The owner calls
 * set before Start; Start wires the buttons, hides the dialog and enters Bravo. With sendID 0 the
 * bravo is sent at once with an empty comment and the dialog appears with the gained gacha points;
 * OK then validates the typed comment and sends it in Connect, ending in Result. With another
 * sendID the dialog is shrunk and only the comment step runs. close reports through the delegate
 * whether a send succeeded.
 */
using UnityEngine;
using System;
using System.Text;

using _NetTask;

using TwitterNoAuth;

using Util;

public class SeqBravo : MonoBehaviour
{
	public	SpriteText		title_;
	public	SpriteText		comment_;
	public	SpriteText		error_;
	public	CustomTextField	textField_;
	public	UIButton		ok_;
	public	UIButton		close_;
	//ブラボー！サイズ小さいバージョン　sprites_[4],[5] は大サイズ限定
	public	SimpleSprite[]	sprites_;	
	private ObjectUtil.OnResultDelegate			onResultDelegate_;

	private TaskBase				task_;
	private Mode<SeqBravo, State>	mode_;
	private Encoding				utf8Enc_;
	
	private string					friendName_;
	private uint					friendID_;
	private string  				bravoComment_;
	private FRIEND_STATUS			friendStatus_;
	/// <summary>
	/// Becomes true on the first OK reply; close passes it to the result delegate.
	/// </summary>
	private bool					sent_;
	/// <summary>
	/// Zero selects the full bravo flow; any other value selects the comment-only small dialog and
	/// the Bravo2 result text.
	/// </summary>
	private uint					sendID_;
	
	/// <summary>
	/// Init is where the flow waits for OK after the first reply or after a rejected word.
	/// </summary>
	private enum State {
		Init = 0,
		Bravo,
		Connect,
		Result,
		Error,
	}
	
	void OnDestroy() {
		ObjectUtil.destroyTask(ref task_);
	}

	/// <summary>
	/// Must be called before Start, since Bravo_Init reads sendID_ and friendID_.
	/// </summary>
	public void set(string friendName, uint friendID, FRIEND_STATUS friendStatus , uint sendID , ObjectUtil.OnResultDelegate onResultDelegate) {
		this.friendName_ = friendName;
		this.friendID_ = friendID;
		this.friendStatus_ = friendStatus;
		this.onResultDelegate_ = onResultDelegate;
		this.sendID_ = sendID;
	}
	
	/// <summary>
	/// hide and show toggle every direct child, so the dialog stays invisible until a reply or the
	/// comment-only setup calls show.
	/// </summary>
	private void hide() {
		for (int i = 0; i < transform.childCount; ++i) {
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	private void show() {
		for (int i = 0; i < transform.childCount; ++i) {
			transform.GetChild(i).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Needs at least six sprites: entries 3 to 5 get height 300, and entries 0 to 2 and the
	/// comment move to fixed y positions for the shorter layout.
	/// </summary>
	private void setSmallDialog() {
		//小ダイアログ設定
		//背景サイズ
		for(int i=3; i<6; i++){
			sprites_[i].SetSize(sprites_[i].width , 300);
		}

		//OKボタン、バツ位置
		Vector3 temp;
		for(int i=0; i<3; i++){
			temp = sprites_[i].transform.localPosition;
			temp.y = 125f;
			sprites_[i].transform.localPosition = temp;
		}


		//文章位置
		temp = comment_.transform.localPosition;
		temp.y = 78f;
		comment_.transform.localPosition = temp;



	}


	private void Start() {
		this.mode_ = new Mode<SeqBravo, State>(this);
		AudioDB		audio = GameContext.instance.mAudioDB;
		AudioSource src = audio.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		
		this.ok_.soundOnClick		= src;
		this.close_.soundOnClick	= audio.get(AudioDB.Category.System, (int)AudioDB.System.window_close_b);

		this.ok_.SetValueChangedDelegate(this.OnClickOK);
		this.close_.SetValueChangedDelegate(this.OnClickClose);
		
		ok_.Text = "コメントする";
		this.hide();
		// Entering Bravo sends the first request or sets up the comment-only dialog.
		this.mode_.Init(State.Bravo);
	}
	
	private void Update() {
		this.mode_.Proc();
	}
	
	/// <summary>
	/// Only reports sent_; it does not destroy this object.
	/// </summary>
	private void close() {
		if (onResultDelegate_ != null) {
			onResultDelegate_(sent_);
		}
	}
		
	/// <summary>
	/// Ignored while a request is in flight.
	/// </summary>
	private void OnClickClose(IUIObject obj) {
		if (task_ == null) {
			close();
		}
	}
	
	/// <summary>
	/// In Result, OK closes; in any other state it validates the typed comment, locks the text
	/// field and sends it through Connect.
	/// </summary>
	private void OnClickOK(IUIObject obj) {
		if (task_ == null) {
			if (mode_.Get() == State.Result) {
				close();
			} else {
				bravoComment_ = textField_.Text;
				if (checkMessage(bravoComment_)) {
					textField_.textField_.controlIsEnabled = false;
					mode_.Set(State.Connect);
				}
			}
		}
	}

	/// <summary>
	/// Empty text, or text whose StringCheck length exceeds 24, is rejected with a dialog closed by
	/// OnClickCheck; a 25-character comment shows the length error and the state does not change.
	/// </summary>
	private bool checkMessage(string comment) {
		CommonDialog.CommonDialogDB dialogDB = GameContext.instance.mCommonDialogDB;
		
		//コメントのチェック
		//空文字チェック
		if (string.IsNullOrEmpty(comment)) {
			//確認用のダイアログ
			dialogDB.createDialog(CommonDialog.ID.WarnFriendMessage, OnClickCheck, true, -22f);
			return false;
		}
		
		//文字数のチェック
		int len = StringCheck.getLength(comment);
		if (len > 24) {
			dialogDB.createDialog(CommonDialog.ID.ErrorFriendMessageLen, OnClickCheck, true, -22f);
			return false;
		}
		
		return true;
	}


	/// <summary>
	/// Stores the comment as Base64 of its UTF-8 bytes, decoded the same way in Bravo_Init;
	/// utf8Enc_ is set only in the sendID 0 branch, the only one that saves.
	/// </summary>
	private void saveMessage(string str) {
		//メッセージを保存
		string encoded = Convert.ToBase64String(this.utf8Enc_.GetBytes(str));
		PlayerPrefs.SetString(GameStatic.getPrefKey(GameStatic.PrefKey.LastComment), encoded);
	}


	private void OnClickCheck(GameObject dialog, int buttonNo) {
		//確認用
		if (buttonNo >= 0) {
			GameObject.Destroy(dialog);
		}
	}

	/// <summary>
	/// Example: 100 GP before and 102 after gives 2 points, below 4, so the hint offers 2 more for
	/// a comment (10 for friends); a gain of 4 or more offers 10 more; 99999 or more after shows
	/// the cap notice instead. A sent comment uses Bravo1 with the same numbers.
	/// </summary>
	private void createResultMsg(uint prevGP, uint nextGP) {
		string	work;
		TextTable	tt = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
		if(sendID_ == 0){
			uint achivePoint = Math.Max(0u, nextGP - prevGP);
			bool full = achivePoint >= 4;
			if (string.IsNullOrEmpty(bravoComment_)) {
				title_.Text	= "「ブラボー！」成功";
				work = string.Format(tt.get("Bravo0"), friendName_ , achivePoint , prevGP , nextGP);
				if (nextGP >= 99999) {
					error_.Text = "※ガチャPが上限に達しているため\nこれ以上ガチャPを増やすことができません。";
				} else if(full) {
					error_.Text = "コメントで更に10アップ";
				} else {
					error_.Text = "コメントで更に2アップ\n(フレンドなら10アップ！)";
				}
			} else {
				title_.Text	= "コメント成功";
				error_.Text = string.Empty;
				work = string.Format(tt.get("Bravo1"), friendName_  , achivePoint , prevGP , nextGP);
			}
		} else {
			title_.Text	= "コメント成功";
			error_.Text = string.Empty;
			work = string.Format(tt.get("Bravo2"), friendName_);
		}
		comment_.Text = work;
	}
	
	/// <summary>
	/// Polls the request each frame and acts once it reports STAT_DONE, then always terminates the
	/// task and enters next, or warn after a rejected word; the limit replies also use next, and
	/// their dialogs close the sequence.
	/// </summary>
	private void ProcTask(State next, State warn) {
		if (this.task_ == null) {
			return;
		}
		this.task_.Proc();
		
		//応答待ち
		TaskBase.TASK_STAT stat = this.task_.GetStat();
		if (stat != TaskBase.TASK_STAT.STAT_DONE) {
			return;
		}
		
		SendBravoRepPacket rep = this.task_.GetResult() as SendBravoRepPacket;
		State	nextState = next;
		switch (rep.mServerResult.reply_code) {
			case SERVER_RESULT.SERVER_RESULT_OK:
				sent_ = true;
				
				// GP is read before and after DataSyncHelper applies the reply to the user data,
				// giving the points gained.
				uint prevGP = GameContext.instance.mUserData.mGamePoint.mGP;

				//セーブデータ更新
				SendBravoReqPacket request = this.task_.GetRequest() as SendBravoReqPacket;
				new DataSyncHelper(GameContext.instance.mUserData).Update(request, rep);
				show();
				// For a bravo the quest flag is set on every success and the field is hidden only
				// once a non-empty comment was sent; in comment-only mode the field is hidden at
				// once.
				if(sendID_ == 0){
				if (!string.IsNullOrEmpty(bravoComment_)) {
					//ブラボー！成功したのでメッセージを保存
					saveMessage(bravoComment_);
					textField_.gameObject.SetActive(false);
					ok_.Text = "OK";
				}
				//チュートリアル用フラグ
				QuestMng.instance.SetQuestClearFlag(QUEST_ID.QUEST_NORMAL_105);
				} else {
					textField_.gameObject.SetActive(false);
					ok_.Text = "OK";
				}
								
				
				AudioSource seSrc = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.hanataba);
				ObjectUtil.PlayOneShot(seSrc);
				
				uint nextGP = GameContext.instance.mUserData.mGamePoint.mGP;
				createResultMsg(prevGP, nextGP);
				
				break;
			case SERVER_RESULT.SERVER_RESULT_NG_BRAVO_NUM_MAX:
				TextTable	tt1 = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
				CommonDialog.createInstance(false, true, false, null, tt1.get("WarnBravo0"), OnClickResult, null, null, true, -22f, true);
				break;
			case SERVER_RESULT.SERVER_RESULT_NG_SEND_ALREADY:
				TextTable	tt2 = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
				CommonDialog.createInstance(false, true, false, null, tt2.get("WarnBravo1"), OnClickError, null, null, true, -22f, true);
				break;
			// Re-enables the field so the player can edit the comment and press OK again.
			case SERVER_RESULT.SERVER_RESULT_NG_BADWORD:
				CommonError.createDialog(CommonError.Error.InvalidChar, this.OnClickCheck);
				textField_.textField_.controlIsEnabled = true;
				nextState = warn;
				break;
			default:
				break;
		}
		
		task_.Term();
		task_ = null;

		mode_.Set(nextState);
	}
	/// <summary>
	/// In comment-only mode no request is sent and the dialog shows at once. Otherwise the field is
	/// prefilled with the last saved comment or the default, and a bravo with an empty comment is
	/// sent while input stays locked until Bravo_Term.
	/// </summary>
	private void Bravo_Init() {
		this.title_.Text = string.Empty;
		this.error_.Text = string.Empty;
		this.comment_.Text = string.Empty;
		if (this.sendID_ != 0) {
			setSmallDialog();
			textField_.Text = string.Empty;
			this.comment_.Text = "一日のコメントの２回目からは、\nガチャPは獲得できません。";
			show();
		} else {
		this.utf8Enc_ = Encoding.UTF8;
		//保存された言葉が取得できない場合はデフォルトの「ブラボー！」
		string lastComment = PlayerPrefs.GetString(GameStatic.getPrefKey(GameStatic.PrefKey.LastComment), string.Empty);
		if (string.IsNullOrEmpty(lastComment)) {
			//デフォルト「ブラボー！」にする
			this.textField_.Text = "ブラボー！";
		} else {
			//前回使ったコメントを設定する
			string decoded = this.utf8Enc_.GetString(Convert.FromBase64String(lastComment));
			this.textField_.Text = decoded;
		}

		SendBravoReqPacket req = new SendBravoReqPacket();
		this.bravoComment_ = string.Empty;
		
		req.mUserSend = GameContext.instance.mUserData.mUserID;
		req.mUserRecv = friendID_;
		req.mComment = string.Empty;
		
		task_ = new TaskBase(req);
		UIManager.instance.LockInput();
		}
	}
	
	private void Bravo_Proc() {
		// Both outcomes land in Init, where OK sends the comment.
		ProcTask(State.Init, State.Init);
	}
	
	private void Bravo_Term() {
		UIManager.instance.UnlockInput();
	}

	/// <summary>
	/// Sends the field text as the comment; OnClickOK has already validated it.
	/// </summary>
	private void Connect_Init() {
		SendBravoReqPacket req = new SendBravoReqPacket();

		bravoComment_ = textField_.Text;
		req.mUserSend = GameContext.instance.mUserData.mUserID;
		req.mUserRecv = friendID_;
		req.mComment = bravoComment_;
		
		task_ = new TaskBase(req);
	}
	
	private void Connect_Proc() {
		// Success goes to Result, where OK closes; a rejected word goes back to Init.
		ProcTask(State.Result, State.Init);
	}
	
	private void Connect_Term() {
		UIManager.instance.UnlockInput();
	}
	
	private void Result_Init() {
	}
	
	private void OnClickError(GameObject dialog, int buttonNo) {
		//OK
		if (buttonNo >= 0) {
			GameObject.Destroy(dialog);
			close();
		}
	}
	
	private void OnClickResult(GameObject dialog, int buttoNo) {
		if (buttoNo >= 0) {
			GameObject.Destroy(dialog);
			close();
		}
	}
}
