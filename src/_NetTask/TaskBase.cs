/*
 * Runs one request/response exchange as a frame-driven state machine. The owner builds a task with
 * a request packet, calls Proc repeatedly until End is true or an error dialog has been shown,
 * then reads GetResult and calls Term. Proc moves from STANDBY through CONNECT and WORKING to
 * DONE. It starts the busy indicator on the GameContext object at the start and stops it on
 * completion. Any error the client reports switches to ERROR. There the task redirects to fixed
 * hosts and reconnects, asks the player to retry through a native dialog polled via
 * AskRetryReceiver, or shows a final message and requests a reboot. ServerAddr, ServerPort and
 * AccessToken are static and shared by every task.
 */
using UnityEngine;
namespace _NetTask {
	/// <summary>
	/// Callback target for the retry dialog: Proc polls mRetry each frame, and OnClick sets it to
	/// RETRY whatever text it receives.
	/// </summary>
	public class AskRetryReceiver
	{
		public enum NET_RETRY
		{
			NET_RETRY_ASK_WAIT,
			NET_RETRY_RETRY,
			NET_RETRY_GIVEUP,
		};
		/// <summary>
		/// Starts at NET_RETRY_ASK_WAIT (value 0) and is put back there by DoRetry.
		/// </summary>
		public NET_RETRY mRetry;
		public AskRetryReceiver()
		{
		}
		public void OnClick(string msg)
		{
			mRetry = NET_RETRY.NET_RETRY_RETRY;	// 位置指定不要なのでリトライのみ
		}
	};

	public class TaskBase
	{
		/// <summary>
		/// The server port. been set env
		/// </summary>
		public static int ServerPort = 0;
		/// <summary>
		/// The server addr. been set env
		/// </summary>
		public static string ServerAddr { get; set; }

		/// <summary>
		/// The access token.
		/// </summary>
		public static int AccessToken;

		/// <summary>
		/// onError makes OnError run at most once per attempt, and askRetry makes the retry dialog
		/// show once so later frames only poll the answer; DoRetry clears both.
		/// </summary>
		private bool onError = false;
		private bool askRetry = false;
		private PacketBase mReqPacket;
		AskRetryReceiver  askRetryReceiver = new AskRetryReceiver();

		public enum TASK_STAT
		{
			STAT_STANDBY,
			STAT_CONNECT,
			STAT_WORKING,
			STAT_RETRY,
			STAT_WAIT,
			STAT_DONE,
			STAT_ERROR,
		}

		/// <summary>
		/// The m_stat.
		/// </summary>
		protected TASK_STAT mStat;
		/// <summary>
		/// Built from the static ServerAddr and ServerPort when the task is constructed, so these
		/// must be set before any task is created; a later change reaches this task only through
		/// DoRetry.
		/// </summary>
		protected DummyClient mPlug = new DummyClient(ServerAddr, ServerPort);

		private PacketBase mResult;

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskBase"/> class.
		/// </summary>
		/// <param name="packet">Packet.</param>
		public TaskBase(PacketBase packet)
		{
			mReqPacket = packet;
		}

		/// <summary>
		/// Gets the req packet of the packet instance.
		/// </summary>
		/// <returns>The request.</returns>
		public virtual PacketBase GetRequest()
		{
			return mReqPacket;
		}

		/// <summary>
		/// Gets the stat.
		/// </summary>
		/// <returns>The stat.</returns>
		public TASK_STAT GetStat()
		{
			return mStat;
		}

		/// <summary>
		/// End this instance.
		/// </summary>
		public bool End()
		{
			return mStat == TASK_STAT.STAT_DONE;
		}

		/// <summary>
		/// Gets the NETWORK_ERROR.
		/// </summary>
		/// <returns>The error.</returns>
		public ClientPlug.NETWORK_ERROR GetError()
		{
			if (mPlug != null) {
				return mPlug.mError;
			}

			return ClientPlug.NETWORK_ERROR.UNHANDLED_ERROR;
		}

		public virtual PacketBase GetResult()
		{
			return mResult;
		}
		void lockInput(GameObject ctx) {
			if (ctx != null) {
				ctx.SendMessage("startIndicator");
			}
		}

		void unlockInput(GameObject ctx)
		{
			if (ctx != null) {
				ctx.SendMessage("stopIndicator");
			}
		}
		void stopIndicator(GameObject ctx)
		{
			if (ctx != null) {
				ctx.SendMessage("stopIndicator");
			}
		}
		void setWebServerURL(GameObject ctx, string url)
		{
			if (ctx != null) {
				ctx.SendMessage("setWebServerURL", url);
			}
		}
		void setIconServerURL(GameObject ctx, string url)
		{
			if (ctx != null) {
				ctx.SendMessage("setIconServerURL", url);
			}
		}

		/// <summary>
		/// Proc this instance.
		/// </summary>
		public virtual void Proc()
		{
			// mPlug is null after OnError, so every later call returns here without changing
			// state.
			if (mPlug == null) {
				return;
			}
			mPlug.Proc();
			// Checked before the switch, so an error reported in any state overrides mStat, and it
			// stays ERROR while the same client keeps reporting it.
			if (mPlug.IsError()) {
				mStat = TASK_STAT.STAT_ERROR;
			}
			switch (mStat) {
			case TASK_STAT.STAT_STANDBY:
				{
					mPlug.Init();
					GameObject ctx = GameObject.Find("/GameContext");
					lockInput (ctx);
					mStat = TASK_STAT.STAT_CONNECT;
				}
				break;
			case TASK_STAT.STAT_CONNECT:
				if (mPlug.Connected()) {
					// The token is stamped just before sending, so the value current at connect
					// time is used rather than the one at construction.
					mReqPacket.mAccessToken = AccessToken;
					mPlug.SendPacket(mReqPacket);
					mStat = TASK_STAT.STAT_WORKING;
				}
				break;
			case TASK_STAT.STAT_WORKING:
				// Input is unlocked here only on success; GetResult returns null until this point.
				if (mPlug.GetResponse()) {
					mResult = mPlug.GetResult();
					mStat = TASK_STAT.STAT_DONE;
					GameObject ctx = GameObject.Find("/GameContext");
					unlockInput(ctx);
				}
				break;
			case TASK_STAT.STAT_WAIT:
			case TASK_STAT.STAT_DONE:
				break;
			case TASK_STAT.STAT_ERROR:
				// Switches to fixed alternate hosts. The static ServerAddr changes for every later
				// task, and the web and icon URLs are pushed to GameContext. DoRetry then
				// reconnects with the new address and the unchanged port.
				if (GetError () == ClientPlug.NETWORK_ERROR.APPLE_REVIEW_ERROR) {
					GameObject ctx = GameObject.Find("/GameContext");
					unlockInput(ctx);
					string serverAddr = "applereview.example";
					string webServerAddr = "https://applereview.example";
					string iconServerURL = webServerAddr;
					PacketBase.SetDummyServer(false);
					ServerAddr = serverAddr;
					setWebServerURL (GameObject.Find ("/GameContext"), webServerAddr);
					setIconServerURL (GameObject.Find ("/GameContext"), iconServerURL);
					DoRetry ();
				} else if (IsRetryPacket ((PACKET_ID)mReqPacket.mPacketID) || IsRetryError (GetError ())) {
					// On the first frame in error, stop the indicator and show the dialog; after
					// that each frame checks the receiver's answer, so DoRetry runs on the frame
					// after the player taps.
					if (!askRetry) {
						askRetry = true;
						GameObject ctx = GameObject.Find ("/GameContext");
						stopIndicator (ctx);
						Binding.ShowSystemDialog (
							"ネットワークエラー",
							"通信に失敗しました。電波状況の良い場所で再度お試しください。",
							"リトライ", new NativeMsgReceiver.OnClickDelegate (askRetryReceiver.OnClick));
					} else {
						switch (askRetryReceiver.mRetry) {
						case AskRetryReceiver.NET_RETRY.NET_RETRY_ASK_WAIT:
							break;
						case AskRetryReceiver.NET_RETRY.NET_RETRY_RETRY:
							DoRetry ();
							break;
						case AskRetryReceiver.NET_RETRY.NET_RETRY_GIVEUP:
							// GIVEUP ends in the same message and reboot as a non-retryable error,
							// then marks the task done.
							if (!onError) {
								OnError ();
								onError = true;
								mStat = TASK_STAT.STAT_DONE;
							}
							break;
						}
					}
				} else if (!onError) {
					OnError ();
					onError = true;
				}
				break;
			}
		}

		/// <summary>
		/// Term this instance.
		/// </summary>
		public virtual void Term()
		{
			if (mPlug != null) {
				mPlug.Term();
			}
		}
		private void DoRetry()
		{
			// Replaces the client instead of reusing it, so its error state is discarded, and the
			// next Proc starts a fresh connect and send with the same request packet.
			mPlug.Term();
			mPlug = new DummyClient(ServerAddr, ServerPort);
			mStat = TASK_STAT.STAT_STANDBY;
			askRetryReceiver.mRetry = AskRetryReceiver.NET_RETRY.NET_RETRY_ASK_WAIT;
			onError = false;
			askRetry = false;
		}
		private bool IsRetryPacket(PACKET_ID packetID)
		{
			// Only the race-init data request is retryable by packet, and only for errors other
			// than these four, which fall through to OnError.
			if (packetID == PACKET_ID.PACKET_ID_FETCH_RACE_INIT_DATA_REQ) {
				switch (GetError()) {
				case ClientPlug.NETWORK_ERROR.VERSION_INVALID:
				case ClientPlug.NETWORK_ERROR.TOKEN_INVALID:
				case ClientPlug.NETWORK_ERROR.ACCOUNT_BANNED:
				case ClientPlug.NETWORK_ERROR.SERVER_MAINTENANCE:
					return false;
				default:
					return true;
				}
			}
			return false;
		}
		private bool IsRetryError(ClientPlug.NETWORK_ERROR error) {
			switch (error) {
			case ClientPlug.NETWORK_ERROR.CONNECT_ERROR:
			case ClientPlug.NETWORK_ERROR.CONN_TIMEOUT:
				return true;
			default:
				return false;
			}
		}
		private void OnError()
		{
			// Picks a message per error and shows it as a native dialog, with a store link for
			// VERSION_INVALID. It then terminates and drops the client and sends Reboot to
			// GameContext.
			GameObject ctx = GameObject.Find("/GameContext");
			unlockInput(ctx);
			string _title = "Network Connection Required";
			string[] _msg = new string[2];
			bool showStore = false;
			switch (GetError())
			{
			case ClientPlug.NETWORK_ERROR.SERVER_FATAL:
			case ClientPlug.NETWORK_ERROR.SERVER_TIMEOUT:
				_msg [0] = "CAUTION";
				_msg [1] = "サーバエラーが発生しました。ログインが無効になりました。トップ画面に戻ります";
				break;
			case ClientPlug.NETWORK_ERROR.CONNECT_ERROR:
				_msg [0] = "Network Connection Required";
				_msg [1] = "Derby Owners Club を遊ぶにはインターネットへの接続が必要です。3G回線とWi-Fiをサポートしています。";
				break;
			case ClientPlug.NETWORK_ERROR.VERSION_INVALID:
				_msg [0] = "CAUTION";
				_msg [1] = "バージョンエラーです。アップデートを行ってください。";
				showStore = true;
				break;
			case ClientPlug.NETWORK_ERROR.SERVER_TOOBUSY:
				_msg [0] = "CAUTION";
				_msg [1] = "サーバが混雑しています。しばらくたってからもう一度ログインしてください。";
				// Notifies GameContext of the busy server before the dialog; TOKEN_INVALID and
				// ACCOUNT_BANNED below send RemoveRetryPacket instead.
				if (ctx != null) {
					ctx.SendMessage("setServerBusy"); 
				}
				break;
			case ClientPlug.NETWORK_ERROR.TOKEN_INVALID:
				_msg [0] = "CAUTION";
				_msg [1] = "ログインが無効になりました。トップ画面に戻ります";
				if (ctx != null) {
					ctx.SendMessage("RemoveRetryPacket");
				}
				break;
			case ClientPlug.NETWORK_ERROR.ACCOUNT_BANNED:
				_msg [0] = "CAUTION";
				_msg [1] = "アカウントは無効です。";
				if (ctx != null) {
					ctx.SendMessage("RemoveRetryPacket");
				}
				break;
			case ClientPlug.NETWORK_ERROR.SERVER_MAINTENANCE:
				_msg [0] = "CAUTION";
				_msg [1] = "ただいまサーバメンテナンス中です。"; 
				break;
			case ClientPlug.NETWORK_ERROR.CONN_TIMEOUT:
				_msg [0] = "CAUTION";
				_msg [1] = "タイムアウトにより切断しました。トップ画面に戻ります";
				break;
			case ClientPlug.NETWORK_ERROR.DEVICE_NOT_SUPPORTED:
				_msg [0] = "CAUTION";
				_msg [1] = "この端末ではプレイできません。"; 
				break;
			case ClientPlug.NETWORK_ERROR.INVALID_PLATFORM:
				_msg [0] = "CAUTION";
				_msg [1] = "Android端末で作成されたアカウントでログインをやり直してください。";
				break;
			default:
				_msg [0] = "CAUTION";
				_msg [1] = "エラーが発生しました。ログインが無効になりました。トップ画面に戻ります";
				break;
			}
			if (showStore) {
				Binding.ShowSystemDialogAndOpenAppStore(_msg[0], _msg[1]);
			} else {
				Binding.ShowSystemDialog(_msg[0], _msg[1]);
			}
			mPlug.Term();
			// From here GetError returns UNHANDLED_ERROR and Proc returns immediately.
			mPlug = null;
			if (ctx != null) {
				ctx.SendMessage ("Reboot"); 
			}
		}
	};

}
