/*
 * Shows a sliding panel with a countdown to the next AT refill. Each frame, Update compares the
 * stored refill time with the user data, rebuilds the comment, shows a countdown in minutes and
 * seconds, and sends a RecoverAP request when the remaining time is negative or longer than one
 * refill interval. That request is polled through taskHandler_ until it finishes. Taps drive a
 * four-state slide (Hide, In, Show, Out) along curve_, and forceHide_ blocks taps until unlockHide
 * is called.
 */
using UnityEngine;

/// <summary>
/// AT回復時間
/// </summary>
public class MainMenuATProgress : MonoBehaviour
{
	private const float ShowTime = (60f);	// 表示時間
	private const float AnimTime = (0.4f);	// 出現、消滅にかかる時間
	private const float ShowYPos = (-85f);	// 出現時のY座標
	private const float HideYPos = (-38f);	// 消滅時のY座標
	private const float XPos     = ( 0f);	// X座標
	private const string	ATMaxString = "AT（アクションチケット）数は最大です";

	/// <summary>
	/// Rectangle in local space, converted to world space once in Start; the text and buttons are
	/// clipped to it while animObject_ moves between HideYPos and ShowYPos.
	/// </summary>
	private static readonly Rect3D ClipRect = new Rect3D(
		new Vector3(-236.0f, -62.0f), new Vector3(236.0f, -62.0f),
		new Vector3(-236.0f, -108.0f));

	public UIButton			animObject_;		// アニメ専用ボタンオブジェクト
	public SpriteText		comment_;			// AT回復コメント
	public SpriteText		progress_;			// AT回復時間
	public UIButton			toShop_;			// ↑をタッチしたらショップへ
	public GameObject		bannerScroll_;		// バナー
	public GameObject		noahButton_;		// ノアボタン
	/// <summary>
	/// A non-null task_ means a request is in flight and stops a second one; WaitRecoverAP clears
	/// it when the request finishes.
	/// </summary>
	private _NetTask.TaskBase	task_			= null;	// 通信タスク
	/// <summary>
	/// The countdown text is rebuilt only when the whole-second value changes.
	/// </summary>
	private int						prevRest_		= 0;	// 一個前の秒残数
	private State					state_;					// 状態
	private float					count_;					// 経過時間
	private float					showTime_;				// 表示時間
	private AnimationCurve	curve_;					// 出現消滅アニメ用
	/// <summary>
	/// Starts at 0, so the first nonzero refill time counts as a change; a value of 0 is treated as
	/// unknown, and the max-AT text is shown.
	/// </summary>
	private ulong					prevRecoverTime_	= 0;	// 一個前の回復時間
	private Rect3D				worldClipping_;			// ワールドでのクリッピングRect
	private bool					forceHide_		= false;// 強制非表示

	public Rect3D getWorldClipping() {
		return worldClipping_;
	}

	// AP:0時に表示させる
	public void showWhenAPZero()
	{
		if (State.Hide == state_) {
			// Only a hidden panel is opened; OnClick still ignores the call during force-hide or a
			// tutorial.
			this.OnClick(null);
		}
	}

	// update無効化
	public void disableUpdate() {
		// This only stops a new resync request from starting; the countdown and the animation keep
		// running.
		enableUpdate_ = false;
	}
	// update有効化
	public void enableUpdate() {
		enableUpdate_ = true;
	}
	// 表示を強制解除する
	public void forceHide() {
		forceHide_ = true;
		if ((state_ == State.Hide) || (state_ == State.Out)) {
			// 表示がない、表示が消えつつある
			return;
		}
		switch (state_) {
		case State.In:	// だんだん表示されてくる最中
			// 消す
			state_		= State.Out;
			break;
		case State.Show:	// 表示し終えてる
			// 即消し
			count_		= AnimTime;
			showTime_	= 0.0f;
			state_		= State.Out;
			break;
		}
		return;
	}
	public void unlockHide() {
		forceHide_ = false;
	}
	public bool enableToShop_;
	// ショップへのボタン有効化
	public void enableToShop(bool enable)
	{
		// The button needs both the caller's request and enableToShop_; progress_ moves left from
		// 188 to 124 to make room for it.
		if (enable && enableToShop_) {
			toShop_.gameObject.SetActive(enable);
			toShop_.SetValueChangedDelegate(this.OnClickToShop);
			toShop_.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_open_a);
			progress_.transform.localPosition = new Vector3(124f, 0f, -0.2f);
		} else {
			toShop_.gameObject.SetActive(false);
			toShop_.RemoveValueChangedDelegate(this.OnClickToShop);
			toShop_.soundOnClick = null;
			progress_.transform.localPosition = new Vector3(188f, 0f, -0.2f);
		}
	}

	void Awake()
	{
		prevRest_				= 0;
		state_					= State.Hide;
		count_					= 0f;
		// Time 0 maps to HideYPos and AnimTime maps to ShowYPos; the Out state runs count_
		// backwards along the same curve.
		curve_					= AnimationCurve.EaseInOut(0f, HideYPos, AnimTime, ShowYPos);
		progress_.Text			= string.Empty;
		comment_.Text			= ATMaxString;
		prevRecoverTime_		= 0;
        forceHide_              = false;
		enableToShop_			= true;
	}

	void Start()
	{
		if (null == Scene_CommonMenu.findInstance()) {
			ObjectUtil.destroyGameObject(ref bannerScroll_);
		}
		worldClipping_ = Rect3D.MultFast(ClipRect, transform.localToWorldMatrix);
		progress_.ClippingRect			= worldClipping_;
		comment_.ClippingRect			= worldClipping_;
		animObject_.ClippingRect		= worldClipping_;
		toShop_.ClippingRect			= worldClipping_;

		this.GetComponent<UIButton>().SetValueChangedDelegate(this.OnClick);
	}

	void OnDestroy()
	{
		ObjectUtil.destroyTask(ref task_);
	}

	private bool enableUpdate_ = true;
	void Update()
	{
		// メニュー内部で参照しているため、変数化しています
		_NetTask.UserData	userData		= GameContext.instance.mUserData;
		// This does nothing until a request starts; after that it polls WaitRecoverAP every frame,
		// before the countdown is worked out.
		taskHandler_();
		// 何かしら若干違ったら
		if (prevRecoverTime_ != userData.mGamePoint.mAPRecoverTime) {
			prevRecoverTime_		= userData.mGamePoint.mAPRecoverTime;
			setCommentText(userData);
			progress_.Text			= string.Empty;

			// 自然回復バーAP＋消費ＡＰ＝０の場合は、ショップへ遷移するボタンが有効
			ulong	nowAP	= userData.mGamePoint.mAP + userData.mGamePoint.mExAP;
			this.enableToShop(nowAP == 0);
		}

		// MENU更新スキップ中以外にAPRP時間待ち実行
		if (prevRecoverTime_ > 0 && userData.mGamePoint.mAP < userData.mGamePoint.mAPMax) {
			ulong nowTime		= DOCMTimeUtil.UTCToSecNow();
			// Subtracting in ulong on the correct side avoids unsigned underflow; for example, a
			// refill at 1000 with the clock at 1010 gives -10.
			int rest			= (prevRecoverTime_ >= nowTime) ?
				(int)(prevRecoverTime_ - nowTime) :
				-(int)(nowTime - prevRecoverTime_);
			bool connecting		= false;

			// ★時間軸が変更された
			if ((rest < 0) || (rest > userData.mGamePoint.mAPRecoverCount)) {
				// 通信させる
				if (null == task_ && enableUpdate_) {
					_NetTask.RecoverAPReqPacket	req = new _NetTask.RecoverAPReqPacket();
					req.mUserID	= userData.mUserID;
					task_ = new _NetTask.TaskBase(req);
					taskHandler_ += this.WaitRecoverAP;
					progress_.Text			= string.Empty;
					comment_.Text			= "通信中…";

					// 自然回復バーAP＋消費ＡＰ＝０の場合は、ショップへ遷移するボタンが無効
					this.enableToShop(false);
					connecting	= true;
				}// 端末側の時間なんて信じない
			}
			// While a request started earlier is still in flight, connecting stays false, so the
			// clamped countdown keeps being drawn.
			if (!connecting) {
				// 残り時間がマイナスなら0秒にしておく
				if (rest < 0) {
					rest			= 0;
				}
				if (prevRest_ != rest) {
					prevRest_		= rest;
					// Hours are dropped; for example, a rest of 3725 gives (3725 % 3600) / 60 = 2
					// and 3725 % 60 = 5, so the text reads 02:05.
					int restMinute		= (rest % (60 * 60)) / 60;
					int restSecond		=  rest % 60;
					var setter = GameStatic.instance.statusStringSetter_;
					progress_.Text		= setter.toCapitalTimeFormat("あと{0:D2}：{1:D2}", restMinute, restSecond);
				}
			}
		} else {
			// APRP時間不明中か、現在APが最大
			if (ATMaxString != comment_.Text) {
				comment_.Text			= ATMaxString;
				progress_.Text			= string.Empty;
			}
		}

		switch(state_) {
		case State.Hide:
			break;
		case State.In:
			count_ += Time.deltaTime;
			if (count_ < AnimTime) {
				Vector3	pos		= animObject_.transform.localPosition;
				pos.y			= curve_.Evaluate(count_);
				animObject_.transform.localPosition = pos;
			} else {
				count_			= AnimTime;
				state_			= State.Show;
				showTime_		= 0f;
				animObject_.transform.localPosition = new Vector3 (0f, ShowYPos, 0f);
			}
			// Meshes and clipping are refreshed on every animating frame so the clipping keeps up
			// with the moving panel.
			progress_.UpdateMesh();
			comment_.UpdateMesh();
			animObject_.ClippingRect	= worldClipping_;
			toShop_.ClippingRect		= worldClipping_;
			break;
		case State.Show:
			showTime_ += Time.deltaTime;
			// After ShowTime seconds the panel retracts by itself.
			if (showTime_ >= ShowTime) {
				showTime_		= 0f;
				count_			= AnimTime;
				state_			= State.Out;
			}
			break;
		case State.Out:
			count_ -= Time.deltaTime;
			if (count_ > 0f) {
				Vector3	pos		= animObject_.transform.localPosition;
				pos.y			= curve_.Evaluate(count_);
				animObject_.transform.localPosition = pos;
			} else {
				count_			= 0f;
				state_			= State.Hide;
				animObject_.transform.localPosition = new Vector3 (0f, HideYPos, 0f);
			}
			progress_.UpdateMesh();
			comment_.UpdateMesh();
			animObject_.ClippingRect	= worldClipping_;
			toShop_.ClippingRect		= worldClipping_;
			break;
		}
	}

	void setCommentText(_NetTask.UserData userData){
		comment_.Text		= (userData.mGamePoint.mAP >= userData.mGamePoint.mAPMax) ?
			ATMaxString : "回復まで";
		return;
	}

	void WaitRecoverAP()
	{
		// Only FINISH is handled; any other state leaves the handler in place, so polling goes on
		// the next frame.
		task_.Proc();
		_NetTask.TaskBase.TASK_STAT	state = task_.GetStat();
		switch (state) {
		case _NetTask.TaskBase.TASK_STAT.STAT_DONE:	// 成功完了
		{
			_NetTask.RecoverAPRepPacket	rep = task_.GetResult() as _NetTask.RecoverAPRepPacket;
			_NetTask.RecoverAPReqPacket req = task_.GetRequest() as _NetTask.RecoverAPReqPacket;
			_NetTask.UserData			userData = GameContext.instance.mUserData;
			_NetTask.DataSyncHelper dataSync = new _NetTask.DataSyncHelper(userData);
			// This writes the reply into the user data, which changes mAPRecoverTime; the next
			// Update sees the change and rebuilds the texts.
			dataSync.Update(req, rep);
			task_.Term();
			task_ = null;
			taskHandler_ -= this.WaitRecoverAP;

			// 自然回復バーAP＋消費ＡＰ＝０の場合は、、ショップへ遷移するボタンが有効
			ulong	nowAP	= userData.mGamePoint.mAP + userData.mGamePoint.mExAP;
			this.enableToShop(nowAP == 0);

			setCommentText(userData);

			// 日付変更
			GameContext	context	= GameContext.instance;
			// The server time is reloaded only when the context flags that it needs it.
			if (context.m_require_reload_server_time) {
				context.startUpdateServerTime();
			}
		}
			break;
		}
		return;
	}

	private void OnClick(IUIObject obj)
	{
		if (forceHide_) {
			return;
		}
		if (QuestMng.instance.isInvokeTutorial()) {
			return;
		}
		switch (state_) {
		case State.Hide:
			count_ = 0f;
			state_ = State.In;
			break;
		// Reversing between In and Out keeps count_, so the slide turns back from its current
		// height.
		case State.In:
			state_ = State.Out;
			break;
		case State.Show:
			count_		= AnimTime;
			showTime_	= 0.0f;
			state_		= State.Out;
			break;
		case State.Out:
			state_ = State.In;
			break;
		}
	}

	private void OnClickToShop(IUIObject obj)
	{
		if (QuestMng.instance.isInvokeTutorial()) {
			return;
		}
		// The message is sent before the shop scene is loaded additively on top.
		GameContext.instance.sendMessage(GameContext.MessageID.Param0, 2);
		GameContext.loadSceneAdditive(GameContext.Scene.Shop);
	}

	public enum State
	{
		Hide = 0,
		In,
		Show,
		Out
	}

	private delegate void TaskHandler();
	/// <summary>
	/// Starting with an empty lambda means the handler can always be called, even after
	/// WaitRecoverAP has been removed.
	/// </summary>
	private TaskHandler taskHandler_ = (() => {});
}
