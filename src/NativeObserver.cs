/*
 * Connects the game to native store and leaderboard calls through Binding, from one MonoBehaviour
 * that persists across scenes. A purchase starts with BuyProduct, which locks input. Native
 * replies arrive as strings in OnDelegateHandler. A purchased result leads IAPTransactionInit to
 * wrap the store receipt in a verify request held in mTask. Each Update pumps that task in
 * IAPTransactionProc, which closes store transactions, records successful ones for reward dialogs,
 * syncs user data and may queue a receipt resend. IAPRetryProc polls once a second for a receipt
 * that was not ready, reward dialogs open one after another through OnClickFinish, and
 * unrecoverable errors reboot the game.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using _NetTask;

public class NativeObserver : MonoBehaviour {

	public delegate void IAPDelegate(IAPResult result);

	public enum IAPResult {
		ProductsRequestCompleted,
		ProductsRequestInvalid,
		PaymentTransactionPurchasing,
		PaymentTransactionPurchased,
		PaymentTransactionFailed,
		PaymentTransactionRestored,
	};

	/// <summary>
	/// Set by RequestProductsInfo and called for every native message; each request replaces the
	/// previous handler rather than adding to it.
	/// </summary>
	private IAPDelegate iapDelegate;

	/// <summary>
	/// Finds an existing NativeObserver in the scene or creates a GameObject named "Observer"
	/// carrying one; the same name is passed to Binding.CreateInAppPurchase.
	/// </summary>
	public static NativeObserver instance {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(NativeObserver)) as NativeObserver;
				if (s_Instance == null) {
					var go = new GameObject();
					go.name = "Observer";
					s_Instance = go.AddComponent (typeof(NativeObserver)) as NativeObserver;
				}
			}
			return s_Instance;
		}
	}

	private static NativeObserver s_Instance = null;
	/// <summary>
	/// Number of one-second receipt polls left; zero means IAPRetryProc does nothing.
	/// </summary>
	private int retryCount;
	private float retryWait = 1.0f;

	//***********************************************************
	/// <summary>
	/// 購入データ再送用データ
	/// </summary>
	private TaskBase mTask = null;
	/// <summary>
	/// Sized to the server's transaction list, but only the first mBuyCompleteCount slots are
	/// filled, one per SUCCESS entry, so indexes stay packed.
	/// </summary>
	private IAPTransactionResult[]	mTransactionResults;
	private int[]				    mTotalItemCounts;
	/// <summary>
	/// Index of the reward dialog now on screen; OnClickFinish advances it until it reaches
	/// mBuyCompleteCount.
	/// </summary>
	private int						mOnClickFinishBuyCompleteWindowCount = 0;
	private int						mBuyCompleteCount		= 0;
	/// <summary>
	/// Receipt to verify again after a VERIFY_ERROR reply; empty means no resend is pending.
	/// </summary>
	private string					mReSendReceipt			= string.Empty;

	//***********************************************************
	//
	// 開始時、終了時、破棄時
	//
	//***********************************************************
	private void Start () {
		// Keeps the observer alive across scene loads so a verify task in flight and the native
		// callbacks are not lost.
		DontDestroyOnLoad(this);
		Binding.CreateGameCenter (); // GameCenter(LocalUser)生成
		Binding.AuthenticateLocalUser (); // GameCenter(LocalUser)認証
	}
	
	private void OnDestroy () {
		// Clearing the static lets the instance getter create a new observer later; terminating
		// mTask stops any verify request in progress.
		s_Instance = null;
		if( mTask != null )	{
			mTask.Term();
			mTask = null;
		}
	}
	
	private void exec_request () {
	}

	private void Update () {
		// Each frame pumps the verify task before retry polling, so a task created by a retry is
		// first processed on the next frame.
		exec_request();
		IAPTransactionProc();
		IAPRetryProc();
	}

	//***********************************************************
	//
	//	IAP関連
	//
	//***********************************************************
	//	IAPインスタンスの初期化
	public void StartInAppPurchase() {
		Binding.CreateInAppPurchase ("Observer");
	}
	
	//  プロダクト情報の取得要求
	public void RequestProductsInfo(List<string> productList, IAPDelegate del) {
		iapDelegate = del;
		
		//  プロダクト情報の取得要求
		Binding.ResetPaymentQueueDelegate();
		// Removes earlier identifiers so only this list is requested; the answer arrives later
		// through OnDelegateHandler.
		Binding.ClearProductsIdentifier();

		foreach(string id in productList ){
			Binding.AddProductsIdentifier(id);
		}

		Binding.RequestProductsInfo();
	}
	
	//  プロダクト情報の取得要求完了時のコールバック
	private void OnRequestProductsInfo(IAPResult result) {
		// On a purchase it builds the verify request at once; if no receipt is available yet, it
		// arms 300 polls one second apart, so IAPRetryProc gives up after about five minutes.
		switch(result) {
			case IAPResult.ProductsRequestCompleted:
				//プロダクト情報の取得要求が完了
				break;
			case IAPResult.PaymentTransactionPurchased:
				//購入したので
				if( !IAPTransactionInit() ) {
					retryCount = 300;
					retryWait = 1.0f;
				}
				break;
			case IAPResult.PaymentTransactionFailed:
				//購入に失敗した
				break;
		}		
	}
	
	//  購入ボタンを押したときの処理
	public void BuyProduct(string productId)
	{
		// Input stays locked until a native message other than Purchasing, or the end of the
		// verify task, calls OnStopBusy.
		OnBusy ();
		Binding.BuyProduct(productId);
	}
	
	//	デリゲート
	private void OnDelegateHandler(string message) {
		// Message strings match the IAPResult names and unknown strings are ignored; every case
		// except Purchasing releases the busy state.
		switch(message) {
			case "ProductsRequestCompleted":
				if( iapDelegate != null )
				{
					iapDelegate( IAPResult.ProductsRequestCompleted );
				}
				OnStopBusy();
				break;
			case "ProductsRequestInvalid":
				if( iapDelegate != null )
				{
					iapDelegate( IAPResult.ProductsRequestInvalid );
				}
				OnStopBusy();
				break;
			case "PaymentTransactionPurchasing":
				if( iapDelegate != null )
				{
					iapDelegate( IAPResult.PaymentTransactionPurchasing );
				}
				break;
			case "PaymentTransactionPurchased":
				if( iapDelegate != null )
				{
					iapDelegate( IAPResult.PaymentTransactionPurchased );
				}
				OnStopBusy();
				break;
			case "PaymentTransactionFailed":
				if( iapDelegate != null )
				{
					iapDelegate( IAPResult.PaymentTransactionFailed );
				}
				Binding.ResetPaymentQueueDelegate ();

				Binding.ShowSystemDialog ("", "購入に失敗しました");
				OnStopBusy();
				Binding.ResetPaymentQueueDelegate ();

				break;
			case "PaymentTransactionRestored":
				if( iapDelegate != null )
				{
					iapDelegate( IAPResult.PaymentTransactionRestored );
				}
				OnStopBusy();
				break;
		}
	}

	//***********************************************************
	private void OnBusy() {
		var context = GameContext.instance;

		//ここでServerTimeの再取得を止める
		context.m_force_block_reload_server_time = true;
		// Server time reloads stay blocked while the indicator shows; OnStopBusy undoes these
		// steps in reverse order.
		context.startIndicator();
		UIManager.instance.LockInput();
	}
	
	//***********************************************************
	private void OnStopBusy() {
		var context = GameContext.instance;
		
		UIManager.instance.UnlockInput();
		context.stopIndicator();
		context.m_force_block_reload_server_time = false;
	}

	//ここからGC
	//ランキング表示
	public void ShowLeaderboard() {
	    Binding.ShowLeaderboardView ("DOCM.Leaderboard.OwnerEXP");
	}
	
	//　競馬のベストタイム
	public void LeaderboardSendRaceRecord(uint raceID, int time) {
		// The race ID is zero-padded to two digits: 7 gives "RaceTime07", while 123 stays
		// "RaceTime123".
		string key = string.Format ("DOCM.Leaderboard.RaceTime{0:00}", raceID);
		Binding.ReportScore (key, time);
	}
	
	//オーナー経験値
	public void LeaderboardSendOwnerEXP(long exp) {
		Binding.ReportScore ("DOCM.Leaderboard.OwnerEXP", exp);
	}

	//収益
	public void LeaderboardSendMoneyEarnings(long money) {
		Binding.ReportScore ("DOCM.Leaderboard.MoneyEarnings", money);
	}

	//ここからIAP
	//購入処理
	public void IAPBuyProduct(string productID) {
		BuyProduct (productID);
	}

	/// <summary>
	/// トランザクション＆レシート初期化
	/// ストアにリクエスト投げてトランザクションＩＤとレシートをサーバーに渡す
	/// </summary>
	public bool IAPTransactionInit() {
		// Returns false when there is no purchased transaction, no receipt or no product ID;
		// returns true only after creating a new verify task.
		string transaction = Binding.GetPurchasedTransaction ();
		if (transaction != null) {
			string prodID = Binding.GetProductIdentifier (transaction);
			string recieptUrl = Binding.GetTransactionReceipt (transaction);

			if (recieptUrl != null) {
				if (prodID == null) {
					return false;
				}

				//レシートチェック開始
				InitRecieveReciptParam ();
				VerifyIapRecieptReqPacket req = new VerifyIapRecieptReqPacket ();
				req.mUserID = GameContext.instance.mUserData.mUserID;
				req.mReceipt = recieptUrl;
				mTask = new TaskBase (req);

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// レシートチェック初期化
	/// </summary>
	private void InitRecieveReciptParam() {
		mTransactionResults			= null;
		mTotalItemCounts			= null;
		mOnClickFinishBuyCompleteWindowCount = 0;
		mBuyCompleteCount			= 0;
		mReSendReceipt				= string.Empty;
	}
	
	/// <summary>
	/// レシートチェック再送
	/// </summary>
	private void ReSendVerifyIapRecieptRepPacket() {
		//一端退避
		string reSendReceipt = mReSendReceipt;

		// The request takes mReSendReceipt before InitRecieveReciptParam clears it; running the
		// reset first would send an empty receipt.
		VerifyIapRecieptReqPacket req = new VerifyIapRecieptReqPacket ();
		req.mUserID = GameContext.instance.mUserData.mUserID;
		req.mReceipt = mReSendReceipt;
		mTask = new TaskBase (req);

		InitRecieveReciptParam ();
	}


	//トランザクションチェック
	public bool IAPTransactionProc() {
		// Returns true only while idle; a running or just-finished task gives false.
		if ( mTask == null ) {
			return true;
		}
		
		mTask.Proc();

		switch( mTask.GetStat() ){
		case TaskBase.TASK_STAT.STAT_DONE: {
			VerifyIapRecieptRepPacket res = (VerifyIapRecieptRepPacket)mTask.GetResult();
			// The five codes listed go through per-transaction handling; SERVER_RESULT_NG_IAP_IGNORED and
			// SERVER_RESULT_NG_IGNORED skip it, so nothing is closed, synced or rewarded.
			switch( res.mServerResult.reply_code ) {
			case SERVER_RESULT.SERVER_RESULT_OK:
			case SERVER_RESULT.SERVER_RESULT_NG_IAP_VERIFY_INVALID:
			case SERVER_RESULT.SERVER_RESULT_HAS_MORE_TRANSACTION:
			case SERVER_RESULT.SERVER_RESULT_NG_IAP_DUPLICATE:
			case SERVER_RESULT.SERVER_RESULT_NG_IAP_VERIFY_FAILED:
				//各トランザクションを検査
				mTransactionResults = new IAPTransactionResult[res.mTransactionResult.Length];
				mTotalItemCounts	= new int[res.mTransactionResult.Length];
				foreach( IAPTransactionResult p in res.mTransactionResult ) {
					switch( p.mResult ){
					case IAPTRANSACTION_RESULT.IAPTRANSACTION_RESULT_OK:
					case IAPTRANSACTION_RESULT.IAPTRANSACTION_RESULT_DUPLICATE:
					case IAPTRANSACTION_RESULT.IAPTRANSACTION_RESULT_VERIFY_INVALID:	//同じレシートから所有権の異なる２回めからのリクエスト。とりあえず問答無用でトランザクションを閉じる
						//トランザクションを終了させる（これしないとトランザクションが溜ってSKPaymentTransactionObserverServerErrorが起こり、クラッシュすることがある)
						//トランザクションIDでクローズできるのはサーバー側から応答がちゃんと返ってきたとき。通信不通などで正規のレスポンスがかえってきてなかったら、iosの更新からキャッシュから手持ちのトランザクションから持ってきたものでクローズする

						string close_transaction;
						// A genuine server reply supplies the transaction ID to close; otherwise
						// the store's own pending transaction is closed.
						if( PacketBase.IsGenuinServer() ) {
							close_transaction = p.mTransactionID;
						}else {
							close_transaction = Binding.GetPurchasedTransaction();
						}
						Binding.FinishTransaction(close_transaction);

						if( p.mResult == IAPTRANSACTION_RESULT.IAPTRANSACTION_RESULT_OK ) {
							string prodid = Binding.GetProductIdentifier(close_transaction);
							//ここでプロダクトの価格をとっておく
							string price_str = Binding.GetProductInfoPrice(prodid);
							// Takes the first run of digits in the product ID, e.g. "coin_480"
							// gives "480"; with no digits it is empty and price stays 0.
							string sku = System.Text.RegularExpressions.Regex.Match(prodid, "\\d+").Value;
                            string uniqid = GameContext.instance.mUserData.mUserID.ToString();

                            FoxPlugin.addParameter("_sku", prodid);
                            FoxPlugin.addParameter("_price", sku);
							FoxPlugin.sendLtv(2054, uniqid);

							string item_category = "CP";
							// Product IDs ending in "ex", in any case, are reported as CP_EX.
							if (prodid.ToLower().EndsWith("ex"))
							{
								item_category = "CP_EX";
							}
							double price = 0;
							double.TryParse(sku, out price);
							int qty = 1;
							string currency = "JPY";
							FoxPlugin.sendEventPurchase("DOCM_Purchase", "iPhone", uniqid, null, prodid, item_category, price, qty, currency);
							UnityEngine.Debug.Log(string.Format("FoxPlugin sendEvent({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8})", "DOCM_Purchase", "iPhone", uniqid, null, prodid, item_category, price, qty, currency));

							int item_count = 0;
							int horse_count = 0;
							// Counts entries whose type is not NONE plus horses with a non-zero
							// unique ID; OpenBuyCompleteWindow uses this total to choose the
							// dialog.
							for (int n=0; n<p.mObjectData.Length; ++n) {
								if (p.mObjectData[n].mObjectType != (ushort)OBJECT_TYPE.NONE) {
									item_count++;
								}
							}
							for (int i=0; i<p.mItemHorse.Length; ++i) {
								if (p.mItemHorse[i].mUniqueID != 0) {
									horse_count++;
								}
							}
							mTotalItemCounts[mBuyCompleteCount] = item_count + horse_count;

							mTransactionResults[mBuyCompleteCount] = p;
							mBuyCompleteCount++;
						}
						break;
					case IAPTRANSACTION_RESULT.IAPTRANSACTION_RESULT_VERIFY_FAILED: {
						break;
					}
					}
				}

				//コインの残高情報を書き換え
				VerifyIapRecieptReqPacket req = (VerifyIapRecieptReqPacket)mTask.GetRequest();
				DataSyncHelper helper = new DataSyncHelper( GameContext.instance.mUserData );
				// User data syncs even when no transaction succeeded, as long as the reply code
				// reached this branch.
				helper.Update( req, res );

				if( res.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_NG_IAP_VERIFY_FAILED ) {
					mReSendReceipt = req.mReceipt;
				}

				if( mBuyCompleteCount > 0 ) {
					mOnClickFinishBuyCompleteWindowCount = 0;
					OpenBuyCompleteWindow( mOnClickFinishBuyCompleteWindowCount );
				}

				Binding.ResetPaymentQueueDelegate();
				break;
			case SERVER_RESULT.SERVER_RESULT_NG_IAP_IGNORED: 
			case SERVER_RESULT.SERVER_RESULT_NG_IGNORED: {
				//不正検出or不正なリクエスト
				break;
			}
			}

			//レシート再送したいとき再送する
			mTask.Term();
			mTask = null;
			OnStopBusy();
			// Refreshes shop purchase limits for each successful transaction's menu.
			for( int i = 0; i < mBuyCompleteCount; ++i ) {
				Scene_Shop.UpdateNumLimitsGlobal(mTransactionResults[i].mShoppingMenuID);
			}
				
			// Resends at once only when no reward dialog is open; otherwise OnClickFinish resends
			// after the last dialog closes.
			if( mReSendReceipt != string.Empty &&
			   mBuyCompleteCount <= 0 ) {
				ReSendVerifyIapRecieptRepPacket();
			}

		}break;
		case TaskBase.TASK_STAT.STAT_ERROR: {
			// A failed request drops the task and leaves recovery to OnIAPError, which reboots the
			// game.
			VerifyIapRecieptRepPacket res = (VerifyIapRecieptRepPacket)mTask.GetResult();
			mTask.Term();
			mTask = null;
			//エラーおきたら手動で送信を再開
			OnIAPError();
			break;
		}
		}
		return false;
	}
	
	/// <summary>
	/// 購入完了ダイアログ表示
	/// </summary>
	/// <param name="count">Count.</param>
	private void OpenBuyCompleteWindow( int count ) {
		// A total above one opens the multi-item window, e.g. one item plus one horse gives 2;
		// otherwise a single dialog shows mObjectData[0].
		if( 1 < mTotalItemCounts[count] ) {
			GameObject prefab = AssetBundleManager.ResourcesLoad( "ShopGetMultiPrefab" ) as GameObject;
			if( prefab ) {
				GameObject window = UnityEngine.Object.Instantiate( prefab );
				
				window.GetComponent<ShopGetMulti>().set( mTransactionResults[count].mObjectData
				                                        , mTransactionResults[count].mItemHorse
				                                        , mTotalItemCounts[count]
				                                        , OnClickFinish );
				ObjectUtil.setLocalPosZ( window, -15f );
			}
		}else {
			ItemGetDialog.createInstance( mTransactionResults[count].mObjectData[0], OnClickFinish, true, true, -22f, ItemGetDialog.BackType.Normal );
		}
	}
	
	/// <summary>
	/// お祝いダイアログ閉じる処理
	/// </summary>
	/// <param name="dialog">Dialog.</param>
	/// <param name="resultCode">Result code.</param>
	private void OnClickFinish(UnityEngine.GameObject dialog, int resultCode) {
		// A negative result code leaves the dialog open and the chain where it was.
		if( resultCode >= 0 ) {
			Destroy( dialog );
			mOnClickFinishBuyCompleteWindowCount++;
			if( mOnClickFinishBuyCompleteWindowCount < mBuyCompleteCount ) {
				OpenBuyCompleteWindow( mOnClickFinishBuyCompleteWindowCount );
			}
			else if( mReSendReceipt != string.Empty ) {
				ReSendVerifyIapRecieptRepPacket();
			}
		}
	}

	/// <summary>
	/// IAPIアンド待ち
	/// </summary>
	private void IAPRetryProc() {
		// Starting from 300 and 1.0: after about one second of frames it tries again; a failure
		// makes 299 and resets the wait, a success sets the count to 0, and the 300th failure
		// calls OnIAPError.
		if( retryCount != 0 ) {
			retryWait -= UnityEngine.Time.deltaTime;
			if( retryWait < 0 ) {
				if( !IAPTransactionInit() ) {
					retryCount--;
					retryWait = 1.0f;
					if( retryCount == 0 ) {
						OnIAPError();
					}
				} else {
					retryCount = 0;
				}
			}
		}
	}
	
	//***********************************************************
	/// <summary>
	/// /課金エラー
	/// </summary>
	private void OnIAPError() {
		string title = "課金処理エラー";
		string message = "エラーが起きたのでタイトルに戻ります。";
		// Shows the error, releases the input lock and reboots the game, which drops every
		// purchase still in progress.
		Binding.ShowSystemDialog( title, message );
		OnStopBusy();
		GameContext.instance.Reboot();
	}
}
