/*
 * Bridges the game to the Noah SDK through one persistent component: the static instance property
 * finds or creates it, Awake keeps it across scene loads and picks debug mode from the bundle
 * identifier, and Start and every resume from pause begin a connection. The SDK reports back by
 * calling the On* methods with a JSON string, which each one decodes into a Hashtable and
 * classifies by its numeric result code. A successful connection sends one commit for action_id,
 * and a failed one is retried up to three times. Commit and offer-wall results open the reward
 * view whenever rewards are waiting, and connection and commit outcomes are kept in public fields
 * for other code to read.
 */
using UnityEngine;
using System.Collections;
using NoahUnity;

/// <summary>Noah SDK連携ハンドラー</summary>
public class NoahHandler : MonoBehaviour, NoahHandlerInterface {

    //インスタンスの初筆
    static private NoahHandler s_Instance;
    /// <summary>
    /// Retries made after a failed connect. Connect resets it to 0 and OnConnect stops at 3, so one
    /// Connect call sends at most four connect requests.
    /// </summary>
    int mConnectCount = 0;
    /// <summary>
    /// False until a connect succeeds. While it is false, a successful connect also sends the
    /// commit, so the commit goes out once per fresh connection; resuming from pause clears it
    /// again.
    /// </summary>
    bool is_action_id_connect;
    /// <summary>
    /// Credentials passed to every connect request; static, so they are shared by whichever
    /// instance is live.
    /// </summary>
    static public string consumer_key = "YOUR_CONSUMER_KEY";
    static public string secret_key = "YOUR_SECRET_KEY";
    /// <summary>
    /// Default action id, used by the parameterless Commit and by connect retries.
    /// </summary>
    static public string action_id = "YOUR_ACTION_ID";
    /// <summary>
    /// OnCommit compares the reported action id with this value to decide whether to delete the
    /// cpe01 preference.
    /// </summary>
    static public string action_id_01 = "YOUR_ACTION_ID_01";
    static public string action_id_02 = "YOUR_ACTION_ID_02";

    /// <summary>
    /// Latest commit outcome. Each Commit resets it to None, and OnCommit sets it when the SDK
    /// answers.
    /// </summary>
    public Noah.ResultState mCommitResult = Noah.ResultState.None;
    /// <summary>
    /// Latest connect outcome. It stays None through retries and becomes Failed only after the
    /// third retry also fails.
    /// </summary>
    public Noah.ResultState mConnectResult = Noah.ResultState.None;
    //-------------------------------------------------
    /// <summary>セットアップ</summary>
    public void Awake () {



        //Destroyされない
        DontDestroyOnLoad( gameObject );

        //リリース用のBundleIdentifier以外はdebug=true
        if (Binding.GetBundleIdentifier().ToLower() != "com.dorbetor.derbyoc") {
            // Any bundle identifier other than the release one, compared in lower case, runs the
            // SDK in debug mode.
            Noah.Instance.SetDebugMode(true);
        } else {
            Noah.Instance.SetDebugMode(false);
        }
    }

    //-------------------------------------------------
    /// <summary>開始</summary>
    public void Start () {
        // Start runs after Awake, so the debug mode is already set when the first connect is sent.
        Connect();
    }


    //-------------------------------------------------
    /// <summary>Pause</summary>
    /// <param name="flag">true=一時中断 false=復帰</param>
    public void OnApplicationPause( bool flag ) {
        if ( flag ) {

            //バナー(ボトムのバナー)はPauseを使用時にCloseしないと落ちる可能性があるため、先にCloseする
            Noah.Instance.CloseBanner();

            // The SDK is suspended only after the banner is closed, keeping the order the comment
            // above requires.
            Noah.Instance.Suspend();

         }
         else {
            // Resume runs first, and then a fresh connection cycle starts with its retry count
            // reset.
            Noah.Instance.Resume();

            // Clearing the flag before connecting makes the next successful connect send the
            // commit again.
            is_action_id_connect = false;
            Connect();
        }
    }

    //------------------------------------------------
    /// <summary>終端処理</summary>
    public void OnDestroy () {
        // Suspend, then Close, then clear the static reference, so a later read of instance
        // searches the scene or builds a new handler instead of returning a destroyed one.
        Noah.Instance.Suspend();

        Noah.Instance.Close();

        s_Instance = null;
    }

    //-------------------------------------------------
    /// <summary>15minutes</summary>
    public void On15minutes () {
        //何かする事はなさそう
    }

    //-------------------------------------------------
    /// <summary>Commit 送信</summary>
    /// <param name="action_id">action_id</param>
    public void Commit ( string action_id ) {
        //Commit
        Noah.Instance.Commit( action_id ); // Commitの実行（サーバーへの送信）

        // Reset after sending; OnCommit fills it in when the result arrives.
        mCommitResult = Noah.ResultState.None;
    }

    /// <summary>
    /// Same as Commit(string) but uses the action_id field. OnConnect calls it after the first
    /// successful connect.
    /// </summary>
    public void Commit()
    {
        Noah.Instance.Commit(action_id);

        mCommitResult = Noah.ResultState.None;
    }

    //-------------------------------------------------
    /// <summary>OnCommit</summary>
    /// <param name="arg">args</param>
    public void OnCommit ( string arg ) {
        // A null decode result ends the callback early. Most callbacks below follow the same
        // decode, null check, read "result", and switch pattern.
        Hashtable hash = (Hashtable)NewJSON.JsonDecode(arg);

        if (hash == null) {
            return;
        }

        // "result" holds a numeric state code that ConvertResultState maps onto Noah.ResultState.
        // A missing key or non-numeric text throws here, before any state is changed.
        string result = hash["result"].ToString();
        string action_id = hash["action_id"].ToString();

        switch ( Noah.ConvertResultState( int.Parse( result ) ) ) {
            case Noah.ResultState.None: //未処理状態。未定義エラー等で使用
                break;

            case Noah.ResultState.Succeed: //成功
                mCommitResult = Noah.ResultState.Succeed;

                // Succeed, Failed and Connect all delete the cpe01 preference and save when the
                // result is for action_id_01, so that key is cleared whatever the outcome; None
                // leaves it in place.
                if (action_id == action_id_01)
                {
                    GameStatic.deleteKey(GameStatic.PrefKey.cpe01);
                    GameStatic.savePrefs();
                }

                break;

            case Noah.ResultState.Failed: //失敗
                mCommitResult = Noah.ResultState.Failed;

                if (action_id == action_id_01)
                {
                    GameStatic.deleteKey(GameStatic.PrefKey.cpe01);
                    GameStatic.savePrefs();
                }

                break;

            case Noah.ResultState.Connect: //未接続
                mCommitResult = Noah.ResultState.Connect;

                if (action_id == action_id_01)
                {
                    GameStatic.deleteKey(GameStatic.PrefKey.cpe01);
                    GameStatic.savePrefs();
                }

                break;
        }

        //報酬数取得
        int rewardNum = Noah.Instance.GetRewardNum();

        // This check runs after every decoded commit result, None included. For example, a reward
        // count of 3 opens the reward view with arguments 0 and 50, and 0 opens nothing.
        if (rewardNum != 0)
        {
            Noah.Instance.GetRewardView(0, 50);    //オファーウォール開く
        }
    }

    //-------------------------------------------------
    /// <summary>OnWidget</summary>
    /// <param name="arg">args</param>
    public void OnWidget ( string arg ) {
        // The decoded hash is forwarded even if it is null, and only when a widget callback is
        // registered.
        Hashtable hash = (Hashtable)NewJSON.JsonDecode(arg);

        if (Noah.Instance.widgetCallback != null) { Noah.Instance.widgetCallback( hash ); }
    }


    //-------------------------------------------------
    /// <summary>Connectionトラッキング</summary>
    public void Connect () {

        if (is_action_id_connect == false) {
            // The first connect carries only the two keys; retries in OnConnect add action_id as a
            // third argument.
            Noah.Instance.Connect(consumer_key, secret_key); // Connectの実行（サーバーへの送信）
        } else {
            Noah.Instance.Connect(consumer_key, secret_key); // Connectの実行（サーバーへの送信）
        }


        // Reset after sending, so each Connect call starts a new budget of three retries.
        mConnectCount = 0;
        mConnectResult = Noah.ResultState.None;
    }

    //-------------------------------------------------
    /// <summary>OnConnect</summary>
    /// <param name="arg">args</param>
    public void OnConnect ( string arg ) {
        Hashtable hash = (Hashtable)NewJSON.JsonDecode(arg);

        if (hash == null) {
            return;
        }

        string result = hash["result"].ToString();

        switch ( Noah.ConvertResultState( int.Parse( result ) ) ) {
            case Noah.ResultState.None: //未処理状態。未定義エラー等で使用
                break;

            case Noah.ResultState.Failed: //失敗

                //3回リトライしていなければ
                if (mConnectCount < 3) {
                    // Trace: the first failure raises the count to 1 and resends. When the resend
                    // made at count 3 also fails, mConnectResult becomes Failed and no more
                    // requests are sent.
                    mConnectCount++;
                    Noah.Instance.Connect(consumer_key, secret_key, action_id);     //再度connectを送信して試す
                } else {
                    mConnectResult = Noah.ResultState.Failed;
                }

                break;

            case Noah.ResultState.Succeed: //成功
                mConnectResult = Noah.ResultState.Succeed;

                if (is_action_id_connect == false)
                {
                    // Only the first success since the flag was last cleared commits. Later
                    // successes in the same session only update mConnectResult.
                    Commit();
                }
                else
                {
                }
     
                is_action_id_connect = true; //Android7/21対応で、action_id付きのConnectが送信完了したか判別

                break;
        }
    }

    //-------------------------------------------------
    /// <summary>OnDelete</summary>
    /// <param name="arg">args</param>
    public void OnDelete ( string arg ) {
        // The delete result is decoded and classified, but no branch acts on any state.
        Hashtable hash = (Hashtable)NewJSON.JsonDecode(arg);

        if (hash == null) {
            return;
        }

        string result = hash["result"].ToString();

        switch ( Noah.ConvertResultState( int.Parse( result ) ) ) {
            case Noah.ResultState.None: //未処理状態。未定義エラー等で使用
                break;

            case Noah.ResultState.Succeed: //成功
                break;

            case Noah.ResultState.Failed: //失敗
                break;
        }
    }

    //-------------------------------------------------
    /// <summary>OnGetPoint</summary>
    /// <param name="arg">args</param>
    public void OnGetPoint ( string arg ) {
        // Both "result" and "point" must be present for the switch to be reached, and every branch
        // is empty.
        Hashtable hash = (Hashtable)NewJSON.JsonDecode(arg);

        if (hash == null) {
            return;
        }

        string result = hash["result"].ToString();
        string point = hash["point"].ToString();

        switch ( Noah.ConvertResultState( int.Parse( result ) ) ) {
            case Noah.ResultState.None: //未処理状態。未定義エラー等で使用
                break;

            case Noah.ResultState.Succeed: //成功
                break;

            case Noah.ResultState.Failed: //失敗
                break;
        }
    }

    //-------------------------------------------------
    /// <summary>OnGetGUID</summary>
    /// <param name="arg">args</param>
    public void OnGUID ( string arg ) {
        // As with the other report-only callbacks, the GUID result changes no state.
        Hashtable hash = (Hashtable)NewJSON.JsonDecode(arg);

        if (hash == null) {
            return;
        }

        string result = hash["result"].ToString();

        switch ( Noah.ConvertResultState( int.Parse( result ) ) ) {
            case Noah.ResultState.None: //未処理状態。未定義エラー等で使用
                break;

            case Noah.ResultState.Succeed: //成功
                break;

            case Noah.ResultState.Failed: //失敗
                break;
        }
    }

    //-------------------------------------------------
    /// <summary>OnWidgetOpenUnity</summary>
    /// <param name="arg">args</param>
    public void OnWidgetOpenUnity ( string arg ) {
        Hashtable hash = (Hashtable)NewJSON.JsonDecode(arg);

        // Here the hash is read without a null check.
        string result = hash["result"].ToString();

        Noah.ResultState resultState = Noah.ConvertResultState( int.Parse( result ) );

        // Only Succeed opens the widget view; every other state leaves the screen as it is.
        if (resultState == Noah.ResultState.Succeed) {         //成功

            Noah.Instance.WidgetView();                         //ウィジェット表示

        } 
    }

    //-------------------------------------------------
    /// <summary>OnPurchased</summary>
    /// <param name="arg">args</param>
    public void OnPurchased ( string arg ) {
        // Both "result" and "goods_count" are read before the switch, whose branches are all
        // empty.
        Hashtable hash = (Hashtable)NewJSON.JsonDecode(arg);

        if (hash == null) {
            return;
        }

        string result = hash["result"].ToString();
        string goods_count = hash["goods_count"].ToString();

        switch ( Noah.ConvertResultState( int.Parse( result ) ) ) {
            case Noah.ResultState.None: //未処理状態。未定義エラー等で使用
                break;

            case Noah.ResultState.Succeed: //成功
                break;

            case Noah.ResultState.Failed: //失敗
                break;
        }
    }

    //----------------------------------------------
    // OnBannerClickOfferUnity
    public void OnBannerClickOfferUnity(string arg)
    {
    }
    //----------------------------------------------
    // OnUsedPointImplements
    public void OnUsedPoint(string arg)
    {
        // Besides None, Succeed and Failed, this switch also names InvalidAdsID and Conduction,
        // but every branch is empty.
        Hashtable hash = (Hashtable)NewJSON.JsonDecode(arg);

        if (hash == null)
            return;

        string result = hash["result"].ToString ();
        string point = hash["point"].ToString ();
        
        switch (Noah.ConvertResultState(int.Parse(result)))
        {
        case Noah.ResultState.None: //未処理状態。未定義エラー等で使用
            break;
            
        case Noah.ResultState.Succeed: //成功
            break;
            
        case Noah.ResultState.Failed: //失敗
            break;

        case Noah.ResultState.InvalidAdsID: //広告IDの取得ができず、仕様上NG
            break;

        case Noah.ResultState.Conduction: //通信中
            break;
        }
    }

    //-------------------------------------------------
    /// <summary>OnBannerView</summary>
    /// <param name="arg">args</param>
    public void OnBannerView ( string arg ) {
        // The banner states, including click and the two kinds of closing, are classified but
        // change no state here.
        Hashtable hash = (Hashtable)NewJSON.JsonDecode(arg);

        if (hash == null) {
            return;
        }

        string result = hash["result"].ToString();

        switch ( Noah.ConvertResultState( int.Parse( result ) ) ) {
            case Noah.ResultState.None: //未処理状態。未定義エラー等で使用
                break;

            case Noah.ResultState.Succeed: //成功
                break;

            case Noah.ResultState.Failed: //失敗
                break;

            case Noah.ResultState.Click: //クリックされた
                break;

            case Noah.ResultState.DidDisapper: //閉じられた
                break;

            case Noah.ResultState.BannerClosed: //バナーを手動で閉じた
                break;
        }
    }

    //-------------------------------------------------
    /// <summary>OnReview</summary>
    /// <param name="arg">args</param>
    public void OnReview ( string arg ) {
        Hashtable hash = (Hashtable)NewJSON.JsonDecode(arg);

        if (hash == null) {
            return;
        }

        string result = hash["result"].ToString();

        // The review reward is saved true only for Click. None, Failed and DidDisapper save false,
        // and Succeed leaves the stored value unchanged.
        switch ( Noah.ConvertResultState( int.Parse( result ) ) ) {
            case Noah.ResultState.None: //未処理状態。未定義エラー等で使用
                GameStatic.SaveReviewReward(false);
                break;

            case Noah.ResultState.Succeed: //成功
                break;

            case Noah.ResultState.Failed: //失敗
                GameStatic.SaveReviewReward(false);
                break;

            case Noah.ResultState.Click: //レビューした
                GameStatic.SaveReviewReward(true);
                break;

            case Noah.ResultState.DidDisapper: //レビューしなかった
                GameStatic.SaveReviewReward(false);
                break;
        }
    }

    //-------------------------------------------------
    /// <summary>OnRewardView</summary>
    /// <param name="arg">args</param>
    public void OnRewardView ( string arg ) {

        Hashtable hash = (Hashtable)NewJSON.JsonDecode(arg);

        if (hash == null) {
            return;
        }

        string result = hash["result"].ToString();

        // Reward-view results are classified but not acted on.
        switch ( Noah.ConvertResultState( int.Parse( result ) ) ) {
            case Noah.ResultState.None: //未処理状態。未定義エラー等で使用
                break;

            case Noah.ResultState.Succeed: //成功
                break;

            case Noah.ResultState.Failed: //失敗
                break;
        }
    }

    //-------------------------------------------------
    //OnOfferWallView
    public void OnOffer( string arg )
    {
        Hashtable hash = (Hashtable)NewJSON.JsonDecode(arg);

        if (hash == null)
            return;

        string result = hash["result"].ToString ();
        
        switch (Noah.ConvertResultState(int.Parse(result)))
        {
        case Noah.ResultState.Succeed: //成功
            break;

        // When the offer wall closes, the reward view reopens while rewards remain. This is the
        // same check OnCommit makes after a commit, so rewards are offered after either event.
        case Noah.ResultState.DidDisapper: //DidDisapper

            //報酬数取得
            int rewardNum = Noah.Instance.GetRewardNum();
            
            // For example, 2 pending rewards open the view with arguments 0 and 50, and 0 leaves
            // it closed.
            if (rewardNum != 0) {
                Noah.Instance.GetRewardView(0, 50);    //オファーウォール開く
            }
            break;
        }
    }

    //-------------------------------------------------
    //OnShop
    public void OnShop( string arg )
    {
        Hashtable hash = (Hashtable)NewJSON.JsonDecode(arg);

        if (hash == null)
            return;

        string result = hash["result"].ToString();

        // Shop results are classified, and neither Succeed nor DidDisapper acts.
        switch (Noah.ConvertResultState(int.Parse(result)))
        {
        case Noah.ResultState.Succeed: //成功
            break;

        case Noah.ResultState.DidDisapper: //DidDisapper
            break;
        }
    }

	//----------------------------------------------
	public bool GetOfferFlag(){
		// Passes the SDK's offer flag straight through to the caller.
		return  Noah.Instance.GetOfferFlag();
	}

    //-------------------------------------------------
    // 20170214 追加
    //書籍オファーウォール用
    public void NoahBannerWallViewControllerDidFnish( string arg )
    {
    }

    //-------------------------------------------------
    // 20170214 追加
    //ショップオファーウォール用
    public void NoahOfferViewControllerDidDisappear( string arg )
    {
    }

    /// <summary>
    /// Lazy singleton: it returns the cached handler, otherwise the first NoahHandler in the loaded
    /// scenes, otherwise a new GameObject named Noah with the component added, whose Awake then
    /// does the setup.
    /// </summary>
    public static NoahHandler instance {
        get {
            if ( s_Instance == null ) {
                s_Instance = FindObjectOfType( typeof( NoahHandler ) ) as NoahHandler;
                if ( s_Instance == null ) {
                    var obj = new GameObject();
                    obj.name = "Noah";
                    s_Instance = obj.AddComponent( typeof( NoahHandler ) ) as NoahHandler;
                }
            }
            // Once OnDestroy clears the cache, the next access finds or builds a fresh handler.
            return s_Instance;
        }
    }
}
