/*
 * Runs the account-takeover screen as a per-frame state machine. The continue button checks the
 * typed name and passcode, sends a GetUserID request, and on success shows a confirmation dialog
 * comparing CP and AT before and after the move. Confirming sends a GetUserData request; its
 * success replaces the user data held by GameContext, records the credentials on parent_ and shows
 * a success dialog whose button hands control back to parent_. Each request lives in task_, is
 * polled from Update until it ends, then is destroyed and input unlocked. The three
 * dialog-creating methods return early while dialog_ is already set.
 */
using UnityEngine;
using _NetTask;

/// <summary>
/// アカウント引き継ぎ
/// </summary>
public class SeqBootMoveAccount : MonoBehaviour
{
		/// <summary>
		/// ステート.
		/// </summary>
		private enum State
		{
				/// <summary>
				/// Only GetUserID and GetUserData make Update do work; Init, Confirm, Success and
				/// Error wait on button callbacks.
				/// </summary>
				Init,
				GetUserID,
				Confirm,
				GetUserData,
				Success,
				Error,
		}

		/// <summary>
		/// 確認ダイアログ.
		/// </summary>
		public GameObject confirmDialogPrefab_ = null;
		
		/// <summary>
		/// 成功ダイアログ.
		/// </summary>
		public GameObject successDialogPrefab_ = null;
		
		/// <summary>
		/// エラーダイアログ.
		/// </summary>
		public GameObject errorDialogPrefab_ = null;
		
		/// <summary>
		/// 親オブジェクト.
		/// </summary>
		public Scene_Boot parent_ = null;
		
		/// <summary>
		/// 続けるボタン.
		/// </summary>
		public UIButton continue_ = null;
		
		/// <summary>
		/// 戻るボタン.
		/// </summary>
		public UIButton return_ = null;
		
		/// <summary>
		/// バツボタン.
		/// </summary>
		public UIButton close_ = null;
		
		/// <summary>
		/// ユーザ名　テキスト.
		/// </summary>
		public UITextField textUserName_ = null;
		
		/// <summary>
		/// 暗証番号　テキスト.
		/// </summary>
		public UITextField textUserPass_ = null;
		
		/// <summary>
		/// 現在の状態.
		/// </summary>
		private State state_ = State.Init;
		
		/// <summary>
		/// ダイアログ.
		/// </summary>
		private GameObject dialog_ = null;
		
		/// <summary>
		/// タスク.
		/// </summary>
		private TaskBase task_ = null;
		
		/// <summary>
		/// ユーザーIDの取得結果.
		/// </summary>
		private GetUserIDRepPacket getUserIdResult_;
		
		/// <summary>
		/// 初期化.
		/// </summary>
		private void Start()
		{
				AudioDB audioDB = GameContext.instance.mAudioDB;
				// Continue, return and close share one click handler, and each gets a system sound
				// by index: 3 for continue, 0 for return and 9 for close.
				foreach (UIButton uiBtn in new UIButton[] {continue_, return_, close_}) {
						uiBtn.soundOnClick = audioDB.get (AudioDB.Category.System, 
						                                  (uiBtn == continue_) ? 3 :
						                                  (uiBtn == return_) ? 0 :
						                                  9);
						uiBtn.SetValueChangedDelegate(onClick);
				}
				state_ = State.Init;
		}
		
		/// <summary>
		/// 更新処理.
		/// </summary>
		private void Update()
		{
				// Each frame advances only the state that has a request in flight.
				switch(state_) {
				case State.GetUserID:
						procGetUserId();
						break;
				case State.Confirm:
						break;
				case State.GetUserData:
						procGetUserData();
						break;
				default:
						break;
				}
				// CloseBanner is called on every frame in every state, not only on entry.
				NoahUnity.Noah.Instance.CloseBanner();				
		}
		
		/// <summary>
		/// 破壊.
		/// </summary>
		private void OnDestroy()
		{
				// Releases a request still in flight if the screen is destroyed mid-exchange.
				ObjectUtil.destroyTask(ref task_);
		}
		
		/// <summary>
		/// クリック処理.
		/// </summary>
		private void onClick(IUIObject obj)
		{
				// The buttons are compared by reference as IUIObject, the type the callback
				// receives; a sender that is none of the three is ignored.
				IUIObject continueObj = continue_;
				IUIObject returnObj = return_;
				IUIObject closeObj = close_;
				if (obj == continueObj) {
						check();
				} else if (obj == returnObj) {
						// Return and close both lead back to the title scene.
						parent_.changeScene (Scene_Boot.BootScene.Title);
				} else if (obj == closeObj) {
						parent_.changeScene (Scene_Boot.BootScene.Title);
				}
		}
		
		/// <summary>
		/// チェック.
		/// </summary>
		private void check()
		{
				// Only when CommonError accepts the name and passcode pair is a request sent;
				// otherwise an error dialog opens and nothing goes to the server.
				CommonError.Error error = CommonError.checkNamePass (textUserName_.Text, textUserPass_.Text);
				if (error == CommonError.Error.None) {
						createGetUserId ();
				} else {
						setToError (error);
				}
		}
		
		/// <summary>
		/// エラー状態に移行する.
		/// </summary>
		private void setToError(CommonError.Error error)
		{
				// onClickError returns to Init once a button is pressed, and parenting the dialog
				// under this screen means Unity destroys it along with the screen.
				state_ = State.Error;
				dialog_ = CommonError.createDialog (error, onClickError);
				dialog_.transform.parent = gameObject.transform;
		}
		
		/// <summary>
		/// エラーダイアログボタンのクリック処理.
		/// </summary>
		private void onClickError(GameObject dialog, int buttonNo)
		{
				// A negative button number is ignored and the dialog stays open.
				if (buttonNo >= 0)
				{
						ObjectUtil.destroyGameObject(ref dialog_);
						state_ = State.Init;
				}
		}
		
		/// <summary>
		/// 通信起動.
		/// </summary>
		private void createGetUserId()
		{
				// For this request, input is unlocked again only in procGetUserId.
				UIManager.instance.LockInput ();
				string uname = textUserName_.Text.ToString ();
				string upass = textUserPass_.Text.ToString ();
				// The server type follows whether parent_ treats the typed name as a test user,
				// and it is set before the task is created.
				parent_.setServerType (parent_.IsTestUser (uname));
				GetUserIDReqPacket packet = new GetUserIDReqPacket ();
				packet.mUserName = uname;
				packet.mPassword = upass;
				packet.mBootLog = Scene_Boot.CreateBootLog();
				packet.mChangePlatform = 1;       
				task_ = new TaskBase(packet);
				// From the next frame Update polls procGetUserId.
				state_ = State.GetUserID;
		}

		/// <summary>
		/// ユーザID取得.
		/// </summary>
		public void procGetUserId()
		{
				// Called every frame while in GetUserID; it returns early until the task reports
				// it has ended.
				task_.Proc ();
				if (task_.End () == false) {
						return;
				}
				// Cleared first so that a failed exchange leaves no stale result for getGamePoint
				// to read.
				getUserIdResult_ = null;
				TaskBase.TASK_STAT result = task_.GetStat ();
				// Any end status other than STAT_DONE moves straight to Error.
				if (result != TaskBase.TASK_STAT.STAT_DONE) {
						state_ = State.Error;
				} else {
						// The reply is stored before any dialog is built, because
						// createConfirmDialog reads the point totals from it.
						getUserIdResult_ = task_.GetResult () as GetUserIDRepPacket;
						switch(getUserIdResult_.mServerResult.reply_code) {
						case SERVER_RESULT.SERVER_RESULT_OK:
								// The user ID kept on parent_ is the one createGetUserData sends
								// next.
								parent_.mUserID = getUserIdResult_.mUserID;
								// Request and reply are read here, before destroyTask below
								// releases the task.
								GetUserIDReqPacket request = (task_.GetRequest () as GetUserIDReqPacket);
								DataSyncHelper syncHelper = new DataSyncHelper (GameContext.instance.mUserData);
								syncHelper.Update (request, getUserIdResult_);
								createConfirmDialog ();
								break;
						// A same-platform reply opens the dedicated error prefab instead of
						// CommonError's dialog.
						case SERVER_RESULT.SERVER_RESULT_NG_SAME_PLATFORM:
								createErrorDialog ();
								break;
						default:
								setToError (CommonError.Error.Login);
								break;
						}
				}
				// Reached for every ended request, whichever branch ran, so the task is released
				// and input unlocked once per exchange.
				ObjectUtil.destroyTask(ref task_);			
				UIManager.instance.UnlockInput ();
		}
		
		/// <summary>
		/// 確認ダイアログ.
		/// </summary>
		private void createConfirmDialog()
		{
				// Returns without changing state if a dialog is already open.
				if (null != dialog_) {
						return;
				}
				dialog_ = (GameObject)Instantiate (confirmDialogPrefab_);
				dialog_.transform.parent = transform;
				// The prefab must contain children named BtContinue, BtReturn and Close, since
				// each lookup is used directly.
				UIButton contBtn = dialog_.transform.FindChild("BtContinue").GetComponent<UIButton>();
				UIButton retBtn = dialog_.transform.FindChild("BtReturn").GetComponent<UIButton>();
				UIButton closeBtn = dialog_.transform.FindChild("Close").GetComponent<UIButton>();
				
				AudioDB audioDB = GameContext.instance.mAudioDB;
				contBtn.soundOnClick = audioDB.get (AudioDB.Category.System, (int)AudioDB.System.ok);
				retBtn.soundOnClick = audioDB.get (AudioDB.Category.System, (int)AudioDB.System.cancel);
				closeBtn.soundOnClick = audioDB.get (AudioDB.Category.System, (int)AudioDB.System.window_close_a);				
				contBtn.SetValueChangedDelegate (onClickConfirmContinue);
				retBtn.SetValueChangedDelegate (onClickConfirmReturn);
				closeBtn.SetValueChangedDelegate (onClickConfirmClose);
				
				// Both the prev and after groups need CP_num and AT_num children.
				Transform prevPos = dialog_.transform.FindChild("prev");
				SpriteText prevCPText = prevPos.FindChild("CP_num").GetComponent<SpriteText>();
				SpriteText prevATText = prevPos.FindChild("AT_num").GetComponent<SpriteText>();
				Transform afterPos = dialog_.transform.FindChild("after");
				SpriteText afterCPText = afterPos.FindChild("CP_num").GetComponent<SpriteText>();
				SpriteText afterATText = afterPos.FindChild("AT_num").GetComponent<SpriteText>();
				
				uint prevCP, prevAT, afterCP, afterAT;
				// Before and after totals come from the stored GetUserID reply.
				getGamePoint(out prevCP, out prevAT, out afterCP, out afterAT);
				
				prevCPText.Text = prevCP.ToString();
				prevATText.Text = prevAT.ToString();
				afterCPText.Text = afterCP.ToString();
				afterATText.Text = afterAT.ToString();
				
				// Confirm makes Update idle until one of the dialog buttons is pressed.
				state_ = State.Confirm;
		}
		
		/// <summary>
		/// 続けるボタン.
		/// </summary>
		private void onClickConfirmContinue(IUIObject obj)
		{
				// Continue closes the confirmation and at once starts the GetUserData request.
				ObjectUtil.destroyGameObject(ref dialog_);
				createGetUserData();
		}
		
		/// <summary>
		/// 戻るボタンのクリック処理.
		/// </summary>
		private void onClickConfirmReturn(IUIObject obj)
		{
				// Only closes the dialog; no request is sent.
				ObjectUtil.destroyGameObject(ref dialog_);
		}
		
		/// <summary>
		/// ×ボタンのクリック処理.
		/// </summary>
		private void onClickConfirmClose(IUIObject obj)
		{
				// Only closes the dialog; no request is sent.
				ObjectUtil.destroyGameObject(ref dialog_);
		}
		
		/// <summary>
		/// ユーザーデータ取得のための通信起動.
		/// </summary>
		private void createGetUserData()
		{
				// Input stays locked until procGetUserData finishes.
				UIManager.instance.LockInput ();
				// Uses the user ID that procGetUserId stored on parent_.
				GetUserDataReqPacket packet = Scene_Boot.createGetUserDataReqPacket (parent_.mUserID, 1);
				task_ = new TaskBase(packet);
				state_ = State.GetUserData;
		}
		
		/// <summary>
		/// ユーザーデータ取得.
		/// </summary>
		private void procGetUserData()
		{
				// Polled every frame while in GetUserData; returns early until the task has ended.
				task_.Proc ();
				if (task_.End () == false) {
						return;
				}			
			
				TaskBase.TASK_STAT result = task_.GetStat ();
				if (result != TaskBase.TASK_STAT.STAT_DONE) {
						state_ = State.Error;
				} else {
						Debug.Log("GetUserDataRepPacket ::::::::::::::::03");
				
						GetUserDataRepPacket packet = task_.GetResult () as GetUserDataRepPacket;
						if (packet.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
								GameContext context = GameContext.instance;
								// On OK the server's user data replaces GameContext's copy, and a
								// nonzero mIsGuestUser marks the account as a guest.
								context.mUserData = packet.mUserData;
								context.isGuest = (0 != packet.mIsGuestUser);
								// The asset version and CRC go to parent_ here;
								// checkAdditionalResources, started from the success dialog, runs
								// after this.
								parent_.setAdditionalVersion (packet.mAssetDataVer, packet.mAssetDataCRC);
								GetUserDataReqPacket request = (task_.GetRequest () as GetUserDataReqPacket);
								// The sync helper is built over the newly assigned user data, so
								// the update applies to the fresh copy.
								DataSyncHelper syncHelper = new DataSyncHelper (context.mUserData);
								syncHelper.Update (request, packet);
								// The credentials are read from the text fields at this moment and
								// kept on parent_.
								parent_.m_UserName = textUserName_.Text;
								parent_.m_UserPass = textUserPass_.Text;
								createSuccessDialog ();
						} else if (packet.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_NG_SAME_PLATFORM) {
								createErrorDialog ();
						} else {
								setToError (CommonError.Error.Login);
						}
				}
			
				// Runs for every ended request, so the task is released and input unlocked
				// whatever the outcome.
				ObjectUtil.destroyTask (ref task_);
				UIManager.instance.UnlockInput ();
		}
		
		/// <summary>
		/// 成功ダイアログ.
		/// </summary>
		private void createSuccessDialog()
		{
				if (null != dialog_) {
						return;
				}
				dialog_ = (GameObject)Instantiate (successDialogPrefab_);
				dialog_.transform.parent = transform;
				// The success prefab must contain a child named Button.
				UIButton btn = dialog_.transform.FindChild("Button").GetComponent<UIButton>();

				AudioDB audioDB = GameContext.instance.mAudioDB;
				btn.soundOnClick = audioDB.get (AudioDB.Category.System, (int)AudioDB.System.ok);
				btn.SetValueChangedDelegate(onClickLoginButton);
				// Success makes Update idle until the login button is pressed.
				state_ = State.Success;
		}
		
		/// <summary>
		/// ログインボタンのクリック処理.
		/// </summary>
		private void onClickLoginButton(IUIObject obj)
		{
				// Hands off to parent_ after procGetUserData has set the asset version it
				// received.
				parent_.checkAdditionalResources ();
		}
		
		/// <summary>
		/// エラーダイアログ.
		/// </summary>
		private void createErrorDialog()
		{
				if (null != dialog_) {
						return;
				}
				dialog_ = (GameObject)Instantiate (errorDialogPrefab_);
				dialog_.transform.parent = transform;
				Vector3 pos = Vector3.zero;
				pos.z = -10.0f;
				// The dialog sits at this screen's origin, moved to z -10 relative to it.
				dialog_.transform.localPosition = pos;
				UIButton btn = dialog_.transform.FindChild("Button").GetComponent<UIButton>();
				UIButton closeBtn = dialog_.transform.FindChild("Close").GetComponent<UIButton>();

				AudioDB audioDB = GameContext.instance.mAudioDB;
				btn.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
				closeBtn.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
				// OK and close share onClickErrorButton, which returns to Init.
				btn.SetValueChangedDelegate(onClickErrorButton);
				closeBtn.SetValueChangedDelegate(onClickErrorButton);
				state_ = State.Error;
		}
		
		/// <summary>
		/// エラーダイアログボタンのクリック処理.
		/// </summary>
		private void onClickErrorButton(IUIObject obj)
		{
				// Back to Init with the dialog closed, so the user can edit the fields and try
				// again.
				state_ = State.Init;
				ObjectUtil.destroyGameObject(ref dialog_);
		}

		/// <summary>
		/// ゲームポイント取得.
		/// </summary>
		/// <param name="prevCP">Old CP.</param>
		/// <param name="prevAT">Old AT.</param>
		/// <param name="afterCP">New CP.</param>
		/// <param name="afterAT">New AT.</param>
		private void getGamePoint(out uint prevCP, out uint prevAT, out uint afterCP, out uint afterAT)
		{
				// All four outputs start at zero, so without a GetUserID result the dialog shows 0
				// everywhere.
				prevCP = 0;
				prevAT = 0;
				afterCP = 0;
				afterAT = 0;
				
				// With a result, AT after equals AT before plus CP before divided by 20 in integer
				// division, and CP after is always 0; for example CP 45 and AT 3 give 3 + 2 = 5
				// AT, and the remaining 5 CP are dropped.
				if (null == getUserIdResult_) {
						return;
				}
				
				// 旧AT
				prevAT = getUserIdResult_.mGamePoint.mExAP;
				// 旧CP
				prevCP = getUserIdResult_.mGamePoint.mCP;
				
				// 移行後AT = 旧AT + ((旧CP / 20) * 1)
				afterAT = prevAT + (prevCP / 20); 				// CP 20 EX 1
				// 移行後CP = 0
				afterCP = 0;
		}
}
