using System;
using System.Text;
using System.Security.Cryptography;

using UnityEngine;

public class Binding
{
	private static readonly byte[] Bytes0 = new byte[] { 0x00, 0x00, 0x00, 0x00 };
	private static readonly byte[] Bytes1 = new byte[] { 0x00, 0x00, 0x00, 0x00 };

	private static string packageName_ = string.Empty;
	private static string versionName_ = string.Empty;

	private const string UT = "byte1";
	private const string UTS = "byte2";

	public static AndroidJavaClass utilClass_;
	private static AndroidJavaObject webView_;

	public const string UserNameKey = "user_name";
	private const string ReceiverPath = "/NativeMsgReceiver";

	public const string UP = "byte0";

	/// <summary>
	/// 簡易暗号化/復号化用のマスク関数
	/// このバインディングでは簡易暗号にしか使わないので
	/// 共通部にこの程度のベタ実装で問題ありませぬ。
	/// より厳密な暗号化/復号化には別途、暗号化ライブラリ
	/// を使用してくださいまし
	/// </summary>
	/// <param name='str'>文字列</param>
	/// <param name='bytes'>バイト列</param>
	private static void mask(byte[] str, byte[] bytes)
	{
		int maskCnt = 0;
		for (int i = 0; i < str.Length; ++i)
		{
			str[i] ^= bytes[maskCnt];
			if ((++maskCnt) >= bytes.Length)
				maskCnt = 0;
		}
	}

	/// <summary>
	/// キー文字列を作成
	/// この部分はマスクしないで用いてるため解析が容易
    /// 本当に強固にするなら暗号化ライブラリを用いてください
	/// </summary>
	/// <param name='key'>文字列キー</param>
	/// <param name='name'>名前</param>
	/// <param name='bytes'>バイト列</param>
	private static string createKey(string key, string name, byte[] bytes)
	{
		// 元の文字列から作成
		byte[] encodedBytes = System.Text.Encoding.UTF8.GetBytes(name);

		// マスクして保全
		mask(encodedBytes, bytes);
		
		// 接頭辞をつけてキー文字列作成
		return key + System.Convert.ToBase64String(encodedBytes);
	}

	/// <summary>
	/// 共通エンコーダー生成
	/// </summary>
	private static RijndaelManaged createProvider()
	{
		RijndaelManaged provider = new RijndaelManaged();
		provider.BlockSize = 128;
		provider.KeySize = 128;
		provider.Mode = CipherMode.CBC;
		provider.Padding = PaddingMode.PKCS7;
		
		// バイト列を作る。マスクをとる
		byte[] keyBytes = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		byte[] ivBytes =  { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		
		// キーと初期化ベクターを設定する
		provider.Key = keyBytes;
		provider.IV = ivBytes;

		return provider;
	}

	/// <summary>
	/// 文字列を暗号化する
	/// </summary>
	/// <param name="str">暗号化する文字列</param>
	/// <param name="bytes">マスクする値を入れたbyte配列</param>
	public static string encrypt(string str, byte[] bytes)
	{
		// 空文字の場合は空文字を返す
		if (string.IsNullOrEmpty(str))
			return string.Empty;

		RijndaelManaged provider = createProvider();
		
		// InputをUTF8でByte[]に直して、暗号化
		byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(str);
		mask(strBytes, bytes);
		
		// 暗号化
		ICryptoTransform encryptor = provider.CreateEncryptor();
		string encryptedValue = System.Convert.ToBase64String(encryptor.TransformFinalBlock(strBytes, 0, strBytes.Length));
		encryptor.Dispose();
		
		return encryptedValue;
	}

	/// <summary>
	/// 暗号化されている文字列を復号化する
	/// </summary>
	/// <param name="str">暗号化されている文字列</param>
	/// <param name="bytes">マスクする値を入れたbyte配列</param>
	public static string decrypt(string str, byte[] bytes)
	{
		// 空文字の場合は空文字を返す
		if (string.IsNullOrEmpty(str))
			return string.Empty;

		RijndaelManaged provider = createProvider();
		
		// 復号化
		byte[] strBytes = System.Convert.FromBase64String(str);
		ICryptoTransform decryptor = provider.CreateDecryptor();
		strBytes = decryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);
		mask(strBytes, bytes);
		
		// 復号化した文字列をBase64でStringに戻す
		string decryptedValue = System.Text.Encoding.UTF8.GetString(strBytes);
		decryptor.Dispose();
		
		return decryptedValue;
	}

	static public void getOSVersion(out int major,out int minor)
	{
		major=0;
		minor=0;

		char[] delimiterChars = { ' ', };	// 'deliminator is ' ' blank or space
		string[] tokens = SystemInfo.operatingSystem.Split(delimiterChars);

		// くぎり文字の空の要素もあったりするので一応ループで回して数字を持ってるのを探す
		foreach(string token in tokens) {
			if(token.Length <= 0)
				continue;

			string[] tmpTokens = token.Split('.');

			if(tmpTokens == null || tmpTokens.Length <= 0)
				continue;

			if(int.TryParse(tmpTokens[0], out major)) {
				if(1 < tmpTokens.Length)
					int.TryParse(tmpTokens[1],out minor);
				break;
			}
		}
	}

	public static void initialize()
	{
#if UNITY_IPHONE
#elif UNITY_ANDROID
		if(string.IsNullOrEmpty(packageName_)) {
			AndroidJNI.ExceptionClear();

			using(AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using(AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity")) {
					using (AndroidJavaObject objPM = activity.Call<AndroidJavaObject>("getPackageManager")) {
						packageName_ = activity.Call<string>("getPackageName");

						if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero) {
							AndroidJNI.ExceptionDescribe();
							AndroidJNI.ExceptionClear();
							packageName_ = string.Empty;
						} else {
							using (AndroidJavaObject objPackage = objPM.Call<AndroidJavaObject>("getPackageInfo", packageName_, 0)) {
								versionName_ = objPackage.Get<string>("versionName");

								if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero) {
									AndroidJNI.ExceptionDescribe();
									AndroidJNI.ExceptionClear();
								}
							}
						}
					}
				}
			}
		}

		if (null == utilClass_) {
			AndroidJNI.ExceptionClear();

			utilClass_ = new AndroidJavaClass("com.dorbetor.docm.DOCMUtil");

			if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero) {
				AndroidJNI.ExceptionDescribe();
				AndroidJNI.ExceptionClear();
				utilClass_ = null;
			}
		}
#endif
	}

	public static void CreateWebView(string url, int x, int y, int w, int h, bool infoWeb)
	{
#if UNITY_IPHONE
#elif UNITY_ANDROID
		if (null == webView_) {
			AndroidJNI.ExceptionClear();

			webView_ = new AndroidJavaObject("com.dorbetor.docm.DOCMWebView");

			if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero) {
				AndroidJNI.ExceptionDescribe();
				AndroidJNI.ExceptionClear();
				return;
			}
		}

		int right = Mathf.Max(0, Screen.width - w - x);
		int bottom = Mathf.Max(0, Screen.height - h - y);

		webView_.Call("open", url, x, y, right, bottom, infoWeb);
#endif
	}

	public static void ReloadWebView(string url)
	{
#if UNITY_IPHONE
#elif UNITY_ANDROID
		//Android適当
#endif
	}

	public static void CloseWebView()
	{
#if UNITY_IPHONE
#elif UNITY_ANDROID
		if (null != webView_) {
			webView_.Call("close");
			webView_.Dispose();
			webView_ = null;
		}
#endif
	}

	// Webviewのキャッシュをクリアする
	public static void DeleteWebViewCookie()
	{
	}

	public static void SetCustomCache()
	{
	}

	/// <summary>
	/// バイブレーションができるかどうか
	/// </summary>
	public static bool isSupportVibration()
	{
		return null != utilClass_ && utilClass_.CallStatic<bool>("isSupportVibration");
	}

	// くるくるを出す
	// frameSizeは0.0f〜1.0fで指定する。
	public static void StartIndicator(float frameSize)
	{
		// ひとまずframeSizeは未実装
		if (null != utilClass_) utilClass_.CallStatic("showIndicator");
	}
	public static void StopIndicator()
	{
		// くるくるを消す
		if (null != utilClass_) utilClass_.CallStatic("stopIndicator");
	}

	// システムダイアログを出してみる
	public static void ShowSystemDialog(string title, string message)
	{
		if (null != utilClass_) utilClass_.CallStatic("showDialog", title, message, "OK", string.Empty);
	}

    // Webviewダイアログを出してみる
    public static void ShowWebViewDialog(string title, string url, string objectName)
    {
        if (null != utilClass_) utilClass_.CallStatic("showDialogWebView", title, url, objectName);
    }

	// システムダイアログを出してみる。そしてappstoreを開く
	public static void ShowSystemDialogAndOpenAppStore(string title, string message)
	{
        // とりあえずOKボタンのみ
		if (null != utilClass_) utilClass_.CallStatic("showDialogAndOpenAppStore", title, message, "OK", string.Empty);
	}


	// ステータスステータスバーを表示
	public static void ShowStatusBar (int status_bar_style) {
		if (null != utilClass_) utilClass_.CallStatic("showStatusBar");
	}

	/// <summary>
	/// ステータスバーを隠す
	/// </summary>
	public static void HiddenStatusBar () {
		if (null != utilClass_) utilClass_.CallStatic("hideStatusBar");
	}

	/// <summary>
	/// ステータスバーが表示されているか
	/// </summary>
	public static bool IsStatusBar () {
		return false;
	}

	public static float GetUIViewScaleX() {
		return 1.0f;
	}

	public static float GetUIViewScaleY() {
		return 1.0f;
	}

	public static bool IsUIPad() {
		return false;
	}
	
	/// <summary>
	/// I-AP用Objectの生成
	/// </summary>
	/// <param name="delegator"></param>
	public static void CreateInAppPurchase(string delegator)
	{
	}

	/// <summary>
	/// プロダクトIDをクリア
	/// </summary>
	public static void ClearProductsIdentifier()
	{
	}

	public static void AddProductsIdentifier(string products_id)
	{
	}

	public static void RequestProductsInfo()
	{
	}

	public static void CancelRequestedProductsInfo()
	{
	}
	
	/// <summary>
	/// プロダクト情報の取得（通貨別金額）
	/// </summary>
	public static string GetProductInfoPrice(string products_id)
	{
		return string.Empty;
	}

	public static string GetProductInfoTitle(string products_id)
	{
		return string.Empty;
	}

	public static string GetProductInfoContent(string products_id)
	{
		return string.Empty;
	}

	/// <summary>
	/// プロダクトの購入処理
	/// </summary>
	/// <param name="products_id"></param>
	public static void BuyProduct(string products_id)
	{
	}

	/// <summary>
	/// プロダクトリクエスト情報が不正
	/// </summary>
	public static bool IsProductsRequestInvalid()
	{
		return true;
	}

	/// <summary>
	/// プロダクトリクエスト完了
	/// </summary>
	public static bool IsProductsRequestCompleted()
	{
		return true;
	}

	/// <summary>
	/// 購入処理の実行が可能か
	/// ペアレンタルコントロールなどで、購入が制限されていてもtrueを返します
	/// </summary>
	/// <returns><c>true</c> if this instance can make payments; otherwise, <c>false</c>.</returns>
	public static bool CanMakePayments()
	{
		return true;
	}

	/// <summary>
	/// ペアレンタルコントロールなどで購入が制限されているか
	/// </summary>
	/// <returns></returns>
	public static bool GetPaymentsPermission()
	{
		return true;
	}

	/// <summary>
	/// 購入処理実行可能
	/// </summary>
	/// <returns></returns>
	public static bool IsPaymentTransactionStateMakePayments()
	{
		return true;
	}

	/// <summary>
	/// 購入処理待機状態
	/// </summary>
	/// <returns></returns>
	public static bool IsPaymentTransactionStatePurchasing()
	{
		return true;
	}

	/// <summary>
	/// 購入処理完了
	/// </summary>
	/// <returns></returns>
	public static bool IsPaymentTransactionStatePurchased()
	{
		return true;
	}

	/// <summary>
	/// 購入処理失敗
	/// </summary>
	/// <returns></returns>
	public static bool IsPaymentTransactionStateFailed()
	{
		return true;
	}

	/// <summary>
	/// 購入処理復帰
	/// </summary>
	/// <returns></returns>
	public static bool IsPaymentTransactionStateRestored()
	{
		return true;
	}
	
	/// <summary>
	/// 購入完了トランザクションの取得
	/// </summary>
	/// <returns></returns>
	public static string GetPurchasedTransaction()
	{
		return null;
	}
	
	/// <summary>
	/// プロダクトIDの取得
	/// </summary>
	/// <param name="transaction_id"></param>
	/// <returns></returns>
	public static string GetProductIdentifier(string transaction_id)
	{
		return null;
	}

	public static string GetTransactionReceipt(string transaction_id)
	{
		return null;
	}

	public static bool FinishTransaction(string transaction_id)
	{
		return true;
	}
	
	/// <summary>
	/// デリゲートのリセット
	/// </summary>
	public static void ResetPaymentQueueDelegate()
	{
	}

	/// <summary>
	/// GameCenter用Objectの生成
	/// </summary>
	public static void CreateGameCenter()
	{
	}

	/// <summary>
	/// ローカルユーザーの認証の開始
	/// </summary>
	public static void AuthenticateLocalUser()
	{
	}

	/// <summary>
	/// スコアの送信
	/// </summary>
	/// <param name="category"></param>
	/// <param name="score"></param>
	public static void ReportScore(string category, long score)
	{
	}
	
	/// <summary>
	/// 実績の解除条件を解除
	/// </summary>
	/// <param name="identifier"></param>
	/// <param name="percentComplete"></param>
	public static void SubmitAchievement(string identifier, double percentComplete)
	{
	}

	/// <summary>
	/// 全ての実績情報をリセット
	/// </summary>
	public static void ResetAchievements()
	{
	}

	/// <summary>
	/// プレイヤーIDからプレイヤー情報の取得を開始
	/// </summary>
	/// <param name="playerID"></param>
	public static void MapPlayerIDtoPlayer(string playerID)
	{
	}

	/// <summary>
	/// プレイヤー情報の取得を完了しているか
	/// </summary>
	public static bool IsDownloadPlayerDatas()
	{
		return true;
	}

	/// <summary>
	/// プレイヤー情報を取得しているか？
	/// </summary>
	public static bool IsDownloadPlayerData(string playerID)
	{
		return true;
	}

	/// <summary>
	/// プレイヤー名の取得
	/// </summary>
	/// <param name="playerID"></param>
	public static string GetPlayerAlias(string playerID)
	{
		return string.Empty;
	}

	/// <summary>
	/// プレイヤーが友達かどうか
	/// </summary>
	/// <param name="playerID"></param>
	/// <returns></returns>
	public static bool IsPlayerFriend(string playerID)
	{
		return true;
	}

	/// <summary>
	/// 友達のプレイヤーID一覧の取得開始
	/// </summary>
	public static void DownloadFriendPlayerIDs()
	{
	}
	
	/// <summary>
	/// 友達のプレイヤーID一覧の取得が完了しているか
	/// </summary>
	public static bool IsDownloadFriendPlayerIDs()
	{
		return true;
	}
	
	/// <summary>
	/// 友達のプレイヤーID一覧の取得数
	/// </summary>
	public static int GetFriendPlayerIDLength()
	{
		return 0;
	}

	/// <summary>
	/// 友達のプレイヤーID一覧
	/// </summary>
	/// <param name="num"></param>
	/// <returns></returns>
	public static string GetFriendPlayerIDs(int num)
	{
		return string.Empty;
	}
	
	/// <summary>
	/// 実績情報の取得が完了しているかどうか
	/// </summary>
	public static bool IsDownloadedAchievements()
	{
		return true;
	}
	
	/// <summary>
	/// 実績情報の取得開始
	/// </summary>
	public static void DownloadAchievements()
	{
	}
	
	/// <summary>
	/// 実績情報の取得
	/// </summary>
	/// <param name="identifier"></param>
	/// <returns></returns>
	public static double GetAchievement(string identifier)
	{
		return 0.0;
	}

	/// <summary>
	/// リーダーボードのスコア情報を取得
	/// </summary>
	/// <param name="category_id"></param>
	/// <param name="time_scope"></param>
	/// <param name="player_scope"></param>
	/// <param name="min"></param>
	/// <param name="max"></param>
	public static void DownloadLeaderboard(string category_id, int time_scope, int player_scope, int min, int max)
	{
	}
	
	/// <summary>
	/// スコア情報を取得
	/// </summary>
	/// <param name="category"></param>
	/// <param name="rank_num"></param>
	/// <returns></returns>
	public static int GetLeaderboardScore(string category, int rank_num)
	{
		return 0;
	}
	
	/// <summary>
	/// プレイヤーのIDを取得
	/// </summary>
	/// <param name="category"></param>
	/// <param name="rank_num"></param>
	/// <returns></returns>
	public static string GetLeaderboardPlayerID(string category, int rank_num)
	{
		return string.Empty;
	}

	/// <summary>
	/// 追加ダウンロードコンテンツ一覧の情報を取得開始
	/// </summary>
	public static void DownloadDescripsions()
	{
	}

	/// <summary>
	/// 追加ダウンロードコンテンツ一覧の情報取得が完了しているか
	/// </summary>
	public static bool IsDownloadDescripsions()
	{
		return true;
	}

	/// <summary>
	/// 追加ダウンロードコンテンツ一覧の情報（タイトル）を取得
	/// </summary>
	/// <param name="identifier"></param>
	/// <returns></returns>
	public static string GetDescripsionsTitle(string identifier)
	{
		return string.Empty;
	}



	public static string GetDescripsionsUnachieved(string identifier)
	{
		return string.Empty;
	}

	public static string GetDescripsionsAchieved(string identifier)
	{
		return string.Empty;
	}

	public static bool GetDescripsionsHidden(string identifier)
	{
		return true;
	}





	/// <summary>
	/// カテゴリー名を取得開始
	/// </summary>
	public static void DownloadCategoryTitles()
	{
	}

	/// <summary>
	/// カテゴリー名の情報（タイトル）を取得
	/// </summary>
	/// <param name="identifier"></param>
	/// <returns></returns>
	public static string GetCategoryTitles(string identifier)
	{
		return string.Empty;
	}

	/// <summary>
	/// GameCenterがリーダーボード情報を表示
	/// </summary>
	/// <param name="category_id"></param>
	/// <returns></returns>
	public static bool ShowLeaderboardView(string category_id)
	{
		return true;
	}

	/// <summary>
	/// GameCenterが実績情報を表示
	/// </summary>
	/// <returns></returns>
	public static bool ShowAchievementView()
	{
		return true;
	}

	/// <summary>
	/// リーダーボードViewを閉じる
	/// </summary>
	public static void CloseLeaderboardView()
	{
	}

	/// <summary>
	/// 実績Viewを閉じる
	/// </summary>
	public static void CloseAchievementView()
	{
	}

	/// <summary>
	/// ローカルユーザーの認証処理が完了しているか
	/// </summary>
	public static bool IsProcessGameCenterAuthComplete()
	{
		return true;
	}

	/// <summary>
	/// ローカルユーザーの認証処理が無効
	/// </summary>
	public static bool IsProcessGameCenterAuthInvalid()
	{
		return true;
	}
	
	/// <summary>
	/// スコアの送信完了
	/// </summary>
	/// <returns></returns>
	public static bool IsScoreReportedComplete()
	{
		return true;
	}

	/// <summary>
	/// スコアの送信が無効
	/// </summary>
	/// <returns></returns>
	public static bool IsScoreReportedInvalid()
	{
		return true;
	}
	
	/// <summary>
	/// スコアの取得完了
	/// </summary>
	/// <returns></returns>
	public static bool IsReloadScoresComplete()
	{
		return true;
	}

	/// <summary>
	/// スコアの取得が無効
	/// </summary>
	/// <returns></returns>
	public static bool IsReloadScoresInvalid()
	{
		return true;
	}
	
	/// <summary>
	/// リーダーボードのタイトルが取得完了
	/// </summary>
	public static bool IsLeaderboardTitlesComplete()
	{
		return true;
	}

	/// <summary>
	/// リーダーボードのタイトル情報の取得が無効
	/// </summary>
	public static bool IsLeaderboardTitlesInvalid()
	{
		return true;
	}
	
	/// <summary>
	/// 実績情報の取得が完了
	/// </summary>
	public static bool IsAchievementRatiosComplete()
	{
		return true;
	}

	/// <summary>
	/// 実績情報の取得が無効
	/// </summary>
	public static bool IsAchievementRatiosInvalid()
	{
		return true;
	}
	
	/// <summary>
	/// 実績の送信完了
	/// </summary>
	/// <returns></returns>
	public static bool IsAchievementSubmittedComplete()
	{
		return true;
	}

	/// <summary>
	/// 実績の送信が無効
	/// </summary>
	/// <returns></returns>
	public static bool IsAchievementSubmittedInvalid()
	{
		return true;
	}
	
	/// <summary>
	/// 実績に関する詳細情報の取得完了
	/// </summary>
	/// <returns></returns>
	public static bool IsAchievementDescriptionSubmittedComplete()
	{
		return true;
	}

	/// <summary>
	/// 実績に関する詳細情報の取得が無効
	/// </summary>
	/// <returns></returns>
	public static bool IsAchievementDescriptionSubmittedInvalid()
	{
		return true;
	}
	
	/// <summary>
	/// 実績のリセット完了
	/// </summary>
	/// <returns></returns>
	public static bool IsAchievementResetResultComplete()
	{
		return true;
	}

	/// <summary>
	/// 実績のリセットが無効
	/// </summary>
	/// <returns></returns>
	public static bool IsAchievementResetResultInvalid()
	{
		return true;
	}
	
	/// <summary>
	/// 友達のリスト送信完了
	/// </summary>
	/// <returns></returns>
	public static bool IsPlayerFriendsDelegateComplete()
	{
		return true;
	}

	/// <summary>
	/// 友達のリスト送信が無効
	/// </summary>
	/// <returns></returns>
	public static bool IsPlayerFriendsDelegateInvalid()
	{
		return true;
	}
	
	/// <summary>
	/// ユーザー情報の取得完了
	/// </summary>
	/// <returns></returns>
	public static bool IsMappedPlayerIDToPlayerComplete()
	{
		return true;
	}

	/// <summary>
	/// ユーザー情報の取得が無効
	/// </summary>
	/// <returns></returns>
	public static bool IsMappedPlayerIDToPlayerInvalid()
	{
		return true;
	}

	/// <summary>
	/// デリゲートのリセット
	/// </summary>
	/// <returns></returns>
	public static void ResetGameCenterDelegate()
	{
	}
	
	/// <summary>
	/// アプリ内で設定されているWI-FI設定の取得
	/// </summary>
	/// <returns></returns>
	public static int GetWifiSetting()
	{
		return 0;
	}

	/// <summary>
	/// ログインサーバーのURL取得
	/// </summary>
	/// <returns></returns>
	public static string GetLoginServerURL()
	{
		return string.Empty;
	}

	// ユーザー名の取得
	public static string GetUserName() {
		return PlayerPrefs.GetString(UserNameKey, string.Empty);
	}

	public static void SetUserName(string name) {
		PlayerPrefs.SetString(UserNameKey, name);
	}

	public static string GetUserPass() {
		string str = PlayerPrefs.GetString(UP, string.Empty);
		return Binding.decrypt(str, Bytes0);
	}

	public static void SetUserPass(string pass) {
		string str = encrypt(pass, Bytes0);
		PlayerPrefs.SetString(UP, str);
	}

	public static string GetAccessToken(string account)
	{
		string enc_key = createKey(UT, account, Bytes1);	// 現行仕様に合わせる
		return PlayerPrefs.GetString(enc_key, string.Empty);
	}
	
	public static void SetAccessToken(string token, string account)
	{
		string enc_key = createKey(UT, account, Bytes1);	// 現行仕様に合わせる

		PlayerPrefs.SetString(
			enc_key,
			token
			);
	}

	public static string GetAccessSecret(string account)
	{
		string enc_key = createKey(UTS, account, Bytes1);	// 現行仕様に合わせる
		string str = PlayerPrefs.GetString(enc_key, string.Empty);
		return Binding.decrypt(str, Bytes1);
	}
	
	public static void SetAccessSecret(string secret, string account)
	{
		string enc_key = createKey(UTS, account, Bytes1);		// 現行仕様に合わせる

		PlayerPrefs.SetString(
			enc_key,
			Binding.encrypt(secret, Bytes1)
			);
	}





	public static string GetBundleIdentifier() {
		return packageName_;
	}

	public static string GetBundleVersion() {
		return versionName_;
	}
	




	public static void OpenMail(string sendTo, string subject, string body) {
#if UNITY_IPHONE
#elif UNITY_ANDROID
        if (null != utilClass_) utilClass_.CallStatic("openMail", sendTo, subject, body);
#endif
	}

	// 文字列をコピペ出来るようにする
	public static void PasteString(string str) {
#if UNITY_IPHONE
#elif UNITY_ANDROID
        if (null != utilClass_) utilClass_.CallStatic("pasteString", str);
#endif
	}

	// Facebookに文言を送る
	public static void SendToFacebook(string body, string url) {
#if UNITY_IPHONE
#elif UNITY_ANDROID
        if (null != utilClass_) utilClass_.CallStatic("sendToFacebook", body, url);
#endif
	}

#pragma warning disable 219
	public static void GC() {
        if (null != utilClass_) {
            utilClass_.CallStatic("gc");
        }
	}

    public static void addLocalNotification(int id, string msg, long utcTime)
    {
    }

    public static void cancelAllLocalNotifications(int idStart, int idEnd)
    {
#if UNITY_IPHONE
#elif UNITY_ANDROID
        if (null != utilClass_) {
            utilClass_.CallStatic("cancelAllLocalNotifications", idStart, idEnd);
        }
#endif
    }
#pragma warning restore 219

    /// <summary>
    /// メッセージレシーバのゲームオブジェクトが存在するかどうか
    /// </summary>
    public static bool existsMsgReceiver()
    {
        return null != GameObject.Find(ReceiverPath);
    }

    /// <summary>
    /// ネイティブのメッセージレシーバーを利用したシステムダイアログ
    /// </summary>
    public static void ShowSystemDialog(
        string title,
        string message,
        string button,
        NativeMsgReceiver.OnClickDelegate onClickDelegate)
    {
        GameObject receiver = new GameObject(NativeMsgReceiver.TARGET_OBJECT_NAME);
        NativeMsgReceiver nmr = receiver.AddComponent<NativeMsgReceiver>();
        nmr.set(onClickDelegate);
        
        if (null != utilClass_) utilClass_.CallStatic("showDialog", title, message, button, string.Empty);
    }

    /// <summary>
    /// ネイティブのメッセージレシーバーを利用したシステムダイアログ
    /// </summary>
    public static void ShowSystemDialog2Button(
        string title,
        string message,
        string btn1,
        string btn2,
        NativeMsgReceiver.OnClickDelegate onClickDelegate)
    {
        GameObject receiver = new GameObject(NativeMsgReceiver.TARGET_OBJECT_NAME);
        NativeMsgReceiver nmr = receiver.AddComponent<NativeMsgReceiver>();
        nmr.set(onClickDelegate);

        if (null != utilClass_) utilClass_.CallStatic("showDialog", title, message, btn1, btn2);
    }
}
