/*
 * Shows a tutorial web page, then asks whether to stop showing it again, and records the answer in
 * PlayerPrefs and on the server. startTutorialWIS stores the id and its prefs key in static fields
 * and opens the page. Closing the page calls OnclickClose, which opens a dialog whose buttons go
 * to OnClickok. checkTutorialID checks the local key first and only asks the server when that key
 * is missing. Both network calls poll their task in a loop inside the call until it reports done
 * or error.
 */
using UnityEngine;
using System.Collections.Generic;


public class TutorialManager : MonoBehaviour
{

    //チュートリアルタイプの宣言
    public enum TutorialID
    {
        NONE = 0,
        VSDATA_RASESELECT = 1,

        TEST_FLAG1 = 2,

        TEST_FLAG2 = 3,
    }

    /// <summary>
    /// Value written to PlayerPrefs on confirmation, and the server flag that counts as already
    /// seen.
    /// </summary>
    const int COMMIT = 1;    //ＯＫを押した際にコミット1番ボタンで実装。

    /// <summary>
    /// Indexed by the numeric TutorialID value. VSDATA_RASESELECT (1) maps to "TUTO_TEST1", and
    /// only ids 0 to 2 have an entry.
    /// </summary>
    public static List<string> PrefsKey = new List<string>()
    {
        "TUTO_RACESELECT",
        "TUTO_TEST1",
        "TUTO_TEST2"
    };


    private Util.Mode<TutorialManager, TutorialID> mode_;

    TutorialManager instance_;

    /// <summary>
    /// Returns the instance that first called it and caches it in a per-instance field.
    /// </summary>
    public TutorialManager instance()
    {
        if (instance_ == null) instance_ = this;
        return instance_;
    }


    /// <summary>
    /// These static fields carry state between the static calls. checkPrefsVal also overwrites id
    /// and key.
    /// </summary>
    private static Texture2D umako;
    private static TutorialID id;
    private static State state;
    private static string key;


    private enum State
    {
        INIT = 0,
        PROC,
        END,
    }
    //WISで呼ばれる
    public static void startTutorialWIS(TutorialID setId)
    {
        Debug.Log("TUTO_START");
        state = State.INIT;
        id = setId;
        key = PrefsKey[(int)id];

        // Passing closeDelegate makes OnclickClose run when the page is closed.
        WebView.openWebView(createTutorialIndex(setId), false, false, closeDelegate, null);
    }

    private static string createTutorialIndex(TutorialID id)
    {
        // Only VSDATA_RASESELECT yields a URL. Every other id gives an empty string.
        string rval = string.Empty;
        switch (id)
        {
            case TutorialID.VSDATA_RASESELECT:
                rval = createVsDataRaceSelectTutorial();
                break;
        }
        return rval;
    }

    /*
     チュートリアルのＤＯＭを閉じるとき
    */
    static WebView.OnCloseDelegate closeDelegate = OnclickClose;

    static WebView.OnCloseDelegate pn;

    public static void OnclickClose()
    {
        // These assignments come just before the switch, so the INIT branch runs and the dialog is
        // created.
        id = TutorialID.VSDATA_RASESELECT;
        state = State.INIT;

        Debug.Log("TUTO_OnclickClose =>TutorialManager.id=" + id);
        switch (id)
        {
            case TutorialID.VSDATA_RASESELECT:
                Debug.Log("TUTO_state=" + state.ToString());
                if (state == State.INIT)
                {
                    Debug.Log("TUTO_CREATE_DIALOG");
                    //------------------------チュートリアル開始イメージのダイアログ-----------------------
                    CommonDialog.OnClickButton pm = OnClickok;
                    TutorialID TutId = TutorialID.VSDATA_RASESELECT;
                    Texture2D texture = getTexture2D(TutId);
                    string title = "遊び方説明";
                    string message = "遊び方説明を\n再表示しないように\nしますか？";
                    // OnClickok receives the button press, and the image comes from getTexture2D.
                    CommonDialog.createInstance(true, true, false, title, message, pm, texture, null, true, -28f, true);

                }
                else if (state == State.PROC)
                {
                    while (state == State.PROC)
                    {
                        state = State.END;
                    }
                }

                break;
        }

    }

    /*
      ダイアログで表示される ＯＫかキャンセルが押された場合
    */
    static CommonDialog.OnClickButton pm;

    static void OnClickok(GameObject dialog, int buttonNo)
    {
        Debug.Log("TUTO_OnClickok.buttonNo=" + buttonNo);
        state = State.PROC;
        switch (buttonNo)
        {
            // Button 0 closes the dialog without saving anything.
            case 0:
                Destroy(dialog.gameObject);
                break;

            default:
                // The flag is written only when absent, so an existing value is left unchanged.
                if (!PlayerPrefs.HasKey(key.ToString()))
                {
                    PlayerPrefs.SetInt(key.ToString(), COMMIT);
                }

                // API通信できまるので、タスク作る
                _NetTask.TutorialCommitReqPacket request = new _NetTask.TutorialCommitReqPacket();

                request.mUserID = GameContext.instance.mUserData.mUserID;
                // The enum is sent as a byte, so VSDATA_RASESELECT goes out as 1.
                request.mTutorialCommitId = (byte)id;

                Debug.Log("request.mTutorialCommitId =" + id);
                _NetTask.TaskBase task = new _NetTask.TaskBase(request);
                // Polls synchronously, returning only after a done or error status. Any other
                // status loops again.
                while (task != null)
                {
                    task.Proc();

                    _NetTask.TaskBase.TASK_STAT stat = task.GetStat();

                    switch (stat)
                    {
                        case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
                            {
                                _NetTask.TutorialCommitRepPacket result = task.GetResult() as _NetTask.TutorialCommitRepPacket;
                                Debug.Log("TutorialCommitRepPacket mServerResult: " + result.mServerResult.reply_code);

                                task.Term();
                                task = null;

                                Destroy(dialog.gameObject);

                            }
                            break;
                        case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
                            task.Term();
                            task = null;
                            Destroy(dialog.gameObject);
                            break;
                    }


                }
                break;
        }

    }

    /*
     タスクを実施してサーバーのDBからチュートリアルが見れるかどうか確認
    */
    public static bool checkTutorialID(TutorialID Id)
    {
        // checkPrefsVal also sets the static id that the server request below sends.
        bool rval = checkPrefsVal(Id);

        if (rval == false)
        {
            _NetTask.TaskBase task = new _NetTask.TaskBase(new _NetTask.TutorialInfoReqPacket
            {
                mUserID = GameContext.instance.mUserData.mUserID,
                mTutorialId = (byte)id
            }
            );

            while (task != null)
            {
                task.Proc();

                _NetTask.TaskBase.TASK_STAT stat = task.GetStat();

                switch (stat)
                {
                    case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
                        {
                            _NetTask.TutorialInfoRepPacket result = task.GetResult() as _NetTask.TutorialInfoRepPacket;
                            // A server flag equal to COMMIT returns true but is not copied into
                            // PlayerPrefs.
                            if (result.mTutorialFlag == COMMIT)
                            {
                                rval = true;
                            }

                            task.Term();
                            task = null;
                        }
                        break;
                    // On a network error rval stays false.
                    case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
                        task.Term();
                        task = null;
                        break;
                }


            }
        }


        return rval;
    }


    /*
	*preference情報をフラグから取るためのメソッド
	*/
    public static bool checkPrefsVal(TutorialID Id)
    {
        id = Id;
        key = PrefsKey[(int)id];

        // Only the key's presence is checked, not its stored value.
        bool rval = PlayerPrefs.HasKey(key.ToString());
        Debug.Log("rval=" + rval);
        return rval;

    }

    /*
    * チュートリアルのBannerTextに表示されるテクスチャーを選ぶ時使った
    */
    public static Texture2D getTexture2D(TutorialID Id)
    {


        switch (Id)
        {
            case TutorialID.VSDATA_RASESELECT:
                // Any other id returns whatever texture was last loaded, or null before the first
                // load.
                umako = Resources.Load("umao_010") as Texture2D;
                break;
        }

        return umako;

    }

    // Use this for initialization
    void Awake()
    {

    }

    void Start()
    {

    }

    void MODE_INIT_Init()
    {
        Debug.Log("****init*****");

    }

    void MODE_INIT_Proc()
    {
        Debug.Log("****proc*****");
        for (int i = 0; i < 10; i++)
        {
            Debug.Log("proc_Test:count=" + i);
        }

        // After the logging loop, mode_ is given the VSDATA_RASESELECT id.
        mode_.Set(TutorialID.VSDATA_RASESELECT);
    }

    void MODE_INIT_Term()
    {
        Debug.Log("****Term****");
    }


    void VSDATA_RASESELECT_Init()
    {
        Debug.Log("****VSDATA_RASESELECT_Init****");
    }

    void VSDATA_RASESELECT_Proc()
    {
        Debug.Log("****VSDATA_RASESELECT_Proc****");
    }

    void VSDATA_RASESELECT_Term()
    {
        Debug.Log("****VSDATA_RASESELECT_term****");
    }




    // Update is called once per frame
    void Update()
    {

    }

    public static string createVsDataRaceSelectTutorial()
    {
        GameContext gameContext = GameContext.instance;
        // The result is the web server URL followed by the fixed page path.
        System.Text.StringBuilder path = GameStatic.getTempStrBuilder();

        path.Append(gameContext.mWebServerURL);
        Debug.Log("URL" + gameContext.mWebServerURL);

        //一定の文字列を宣言しパス追加していく。
        string idx = "/vsDataProgram/VsDataRaceselectTurtorial.php";
        Debug.Log(idx.ToString());

        path.Append(idx);
        return path.ToString();
    }



}
