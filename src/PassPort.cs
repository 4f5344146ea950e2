/*
 * Shows the passport panel: a scroll list of passport entries, the player's paid and free CP, and
 * a countdown while a sakusaku period is open. Start shows it only to players who have experience
 * points and have finished the tutorial, builds the first list from passport data already in the
 * user data, and asks the server for CP. Opening the panel clears the list and asks the server
 * again for both. OnPassPortDataFinishedCoroutine copies the infos, current schedules, owned
 * passports and items into GameStatic's passport lists, sorts each passport into a class by
 * whether it is owned and on sale now, and hands that class to createBanner. The latest end time
 * of an owned, unexpired sakusaku passport is kept in GameStatic, where Update reads it each
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/*
 * パスポートページ
 */
public class PassPort : MonoBehaviour
{
    // CPパケット
    private Passportpaket passportpaket;
    private const int UPDATEING = 1;
    private const int NONE = 0;
    private uint mcpTall_;
    private uint mcpfree_;
    private GameContext mGameCtx;

    public UIScrollList scroll;
    public SpriteText textCpTall_;
    public SpriteText textCpTallFree_;
    public SpriteText textSakusaku_;
    public GameObject scrollPrefab;
    public GameObject MainEXPrefab;
    public UIButton buttonPassport_;
    public UIButton buttonPassportClose_;
    public GameObject passportbuttonGameObject;
    public GameObject passport_;
    private bool is_passport;
    private bool passport_is_update;
    private int count1;
    private int datatype4;
    private static DateTime nextReloadTime_ = DOCMTimeUtil.UTCNow();
    DateTime now = DOCMTimeUtil.getLocalNow();
    ulong now_uni = DOCMTimeUtil.FromDateTime(DOCMTimeUtil.getLocalNow());
    private static int status = NONE;

    Dictionary<uint, _NetTask.PassportSchedule> ScheduleList_OYA = new Dictionary<uint, _NetTask.PassportSchedule>();
    Dictionary<uint, _NetTask.UserPassportInfo> UserPassportInfoList_OYA = new Dictionary<uint, _NetTask.UserPassportInfo>();
    Dictionary<uint, _NetTask.PassportItem> PassportItemList_OYA = new Dictionary<uint, _NetTask.PassportItem>();
    Dictionary<uint, _NetTask.PassportInfo> PassportInfoList_OYA = new Dictionary<uint, _NetTask.PassportInfo>();

    /*
     * 初期化
     */
    void Start()
    {
        mGameCtx = GameContext.instance;
        // With zero experience points the button is hidden and Start returns before the open and
        // close buttons get their delegates.
        if (GameContext.instance.mUserData.mGamePoint.mEXP == 0)
        {
            SetPassportbuttonGameObjectOnOff(false);
            return;
        }
        if (!QuestMng.instance.isTutorailEnd())
        {
            SetPassportbuttonGameObjectOnOff(false);
            return;
        }
        // 全部に表示はダメ.無料者のみだよ
        PassportSet();
        // 開く(パスポート
        buttonPassport_.SetValueChangedDelegate(OnClickPassportButton);
        // 閉じる(パスポート
        buttonPassportClose_.SetValueChangedDelegate(OnClickPassportCloseButton);
    }

    void Update()
    {
        now = DOCMTimeUtil.getLocalNow();
        now_uni = DOCMTimeUtil.FromDateTime(now);
        // SakusakuOpningTime is an end time on the same scale as now_uni; while it is in the
        // future the text counts down to it, and once it has passed the text is emptied.
        if (GameStatic.instance.passportStatic.SakusakuOpningTime > now_uni)
        {
            DateTime dt2 = DOCMTimeUtil.FromUnixTime(GameStatic.instance.passportStatic.SakusakuOpningTime);
            TimeSpan ts = dt2 - now;
            textSakusaku_.Text = "サクサク\n開放中\n" + DOCMStringUtil.getRaceTimestring_data_passport(ts, "残り");
        }
        else
        {
            textSakusaku_.Text = string.Empty;
        }
    }

    public void initialize()
    {
        scroll.ClearList(false);
        var slider = scroll.GetComponent<CustomSlider>();
        slider.setSliderSize();
    }

    /*
    * セット
    */
    private void PassportSet()
    {
        // A new packet object is made here; SetCPPossess and the fetch coroutines below all go
        // through it, so it must exist before they run.
        passportpaket = new Passportpaket();
        passportpaket.initialize();
        // Passportのコールを
        SetMainEXPrefabOnOff(false);
        SetPassportbuttonGameObjectOnOff(false);
        SetCPPossess();

        // Called directly with true, so the first list comes from the passport data already held
        // in the user data, with no server fetch.
        OnPassPortDataFinishedCoroutine(true);

    }

    public void createBanner(string url, UIScrollList scroll, Transform parent, GameObject prefab, int datatype, uint mPassportID)
    {
        // Class 4 makes no entry; it is only counted, so the caller can hide the button when every
        // passport fell into that class.
        if (datatype == 4)
        {
            datatype4++;
            return;
        }
        count1++;

        GameObject g = Instantiate(prefab);
        GameObject texloader = new GameObject("texload");
        if (!string.IsNullOrEmpty(url))
        {
            //読みに行きます
            texloader.transform.parent = g.transform;
            WebTexture wt = null;
            wt = texloader.AddComponent<WebTexture>();
            // Resetting the sprite forces the web texture to find the new one.
            wt.sprite_ = null;
            wt.sprite_ = g.GetComponent<SimpleSprite>();
            // The url argument is only checked for being non-empty; the image path is built from
            // the server URL and the passport id, so id 3 gives passport_base_3.png.
            wt.path_ = GameContext.instance.mpassportServerURL + "/passport_base_" + mPassportID + ".png";

            wt.reload();
        }
        // The entry gets its class and passport id, then is added to the end of the list, so
        // entries appear in the order of the passport infos.
        g.GetComponent<Passportlist>().setPassport(datatype, mPassportID);
        scroll.AddItem(g);
    }

    public bool isCheck()
    {
        status = NONE;
        return status == NONE ? true : false;
    }


    public bool checkPoint(int passport_id, int cp_toll)
    {
        int price = PassportPriceCheck(passport_id);
        if (price - cp_toll >= 0) return true;

        return false;
    }

    public int PassportPriceCheck(int passport_id)
    {
        return 500;
    }


    /*
   * CPの数チェック
   */
    public void SetCPPossess()
    {
        // The coroutine is started first and its callback runs later; until then the labels show
        // the fetching text set here.
        StartCoroutine(passportpaket.GamePoint(OnGamePointFinishedCoroutine));
        textCpTall_.Text = "有料CP : 取得中";
        textCpTallFree_.Text = "無料CP : 取得中";
    }

    /// <summary>
    /// ゲームポイントコルーチン終了処理
    /// </summary>
    public void OnGamePointFinishedCoroutine(uint mcpTall_, uint mcpfree_)
    {
        // Kept so that OnPassportCPCHECKTALL and OnPassportCPCHECKFREE return the last fetched
        // paid and free counts.
        this.mcpTall_ = mcpTall_;
        this.mcpfree_ = mcpfree_;
        textCpTall_.Text = "有料CP : " + mcpTall_.ToString();
        textCpTallFree_.Text = "無料CP : " + mcpfree_.ToString();
    }

    /*
* 購入時にサーバーに格納されているパスポート情報を取得する
*/
    public void Purchase()
    {
        uint id = (uint)1;
        StartCoroutine(passportpaket.Purchase(PurchaseFinishedCoroutine, id));
    }

    /// <summary>
    /// 購入コルーチン終了処理
    /// </summary>
    public void PurchaseFinishedCoroutine(_NetTask.SERVER_RESULT sever_result)
    {
    }

    /*
    * パスGET
    */
    public void UserPassport()
    {
        // The fetched data goes into the user data, and the callback rebuilds the lists from it; a
        // false result leaves everything as it was.
        StartCoroutine(passportpaket.PassPortGet(OnPassPortDataFinishedCoroutine));
    }


    /// <summary>
    /// パスポート情報取得時
    /// </summary>
    public void OnPassPortDataFinishedCoroutine(bool Action_bool)
    {
        if (Action_bool != true)
        {
            return;
        }
        // Indexed by passport id, so every id must be at most the number of passport infos; a
        // nonzero slot later means that passport is on sale now.
        uint[] PassportInfoCheck = new uint[mGameCtx.mUserData.mPassportInfo.Length + 1];
        for (int i = 0; i < mGameCtx.mUserData.mPassportInfo.Length; i++)
        {
            GameStatic.instance.passportStatic.PassportInfoList[mGameCtx.mUserData.mPassportInfo[i].mPassportID] = mGameCtx.mUserData.mPassportInfo[i];
        }
        for (int i = 0; i < mGameCtx.mUserData.mPassportInfo.Length; i++)
        {
            // Schedules are read by the same index as the infos, so at most as many schedules as
            // there are infos are checked.
            if (mGameCtx.mUserData.mPassportSchedule.Length <= i) continue;
            // A schedule counts only when now is strictly between its start and end; one that
            // starts or ends exactly now is skipped.
            if (mGameCtx.mUserData.mPassportSchedule[i].mDateTwrd <= System.Convert.ToUInt64(DOCMTimeUtil.FromDateTime(DOCMTimeUtil.getLocalNow())) ||
              System.Convert.ToUInt64(DOCMTimeUtil.FromDateTime(DOCMTimeUtil.getLocalNow())) <= mGameCtx.mUserData.mPassportSchedule[i].mDateFrom) continue;

            PassportInfoCheck[mGameCtx.mUserData.mPassportSchedule[i].mPassportID] = mGameCtx.mUserData.mPassportSchedule[i].mPassportID;

            GameStatic.instance.passportStatic.ScheduleList[mGameCtx.mUserData.mPassportSchedule[i].mPassportID] = mGameCtx.mUserData.mPassportSchedule[i];
        }
        // Marks each passport the player owns, by id; this array is also sized from the infos, so
        // owned ids must be at most the info count.
        uint[] UserPassportInfoListCheck = new uint[mGameCtx.mUserData.mPassportInfo.Length + 1];
        for (int i = 0; i < mGameCtx.mUserData.mUserPassportInfo.Length; i++)
        {
            UserPassportInfoListCheck[mGameCtx.mUserData.mUserPassportInfo[i].mPassportID] = mGameCtx.mUserData.mUserPassportInfo[i].mPassportID;
            GameStatic.instance.passportStatic.UserPassportInfoList[mGameCtx.mUserData.mUserPassportInfo[i].mPassportID] = mGameCtx.mUserData.mUserPassportInfo[i];

        }
        for (int j = 0; j < mGameCtx.mUserData.mPassportInfo.Length; j++)
        {
            // Each passport gets a new list of the items whose passport id matches, which replaces
            // any earlier list for that id.
            List<_NetTask.PassportItem> PassportItemList = new List<_NetTask.PassportItem>();
            for (int i = 0; i < mGameCtx.mUserData.mPassportItem.Length; i++)
            {
                if (mGameCtx.mUserData.mPassportItem[i].mPassportID.Equals(mGameCtx.mUserData.mPassportInfo[j].mPassportID))
                {
                    PassportItemList.Add(mGameCtx.mUserData.mPassportItem[i]);
                }
            }
            GameStatic.instance.passportStatic.PassportItemList[mGameCtx.mUserData.mPassportInfo[j].mPassportID] = PassportItemList;

            if (mGameCtx.mUserData.mPassportInfo[j].mOmakeID.Equals(GameStatic.instance.passportStatic.SAKUSAKUOPEN) || mGameCtx.mUserData.mPassportInfo[j].mOmakeID.Equals(1))//仕様かどうかわからないけど、サクサク期間はomakeidがサクサクIDか、1のイベントEXになる
            {
                //永久開放パスポート（ＥＸ）でサクサクを開放したのかが記録されたリストを参照するとゼロ
                if (GameStatic.instance.passportStatic.UserPassportInfoList.ContainsKey(mGameCtx.mUserData.mPassportInfo[j].mPassportID))
                {

                    now = DOCMTimeUtil.getLocalNow();
                    now_uni = DOCMTimeUtil.FromDateTime(now);
                    if (GameStatic.instance.passportStatic.UserPassportInfoList[mGameCtx.mUserData.mPassportInfo[j].mPassportID].mDateTwrd > now_uni)
                    {//時間切れ以外なら必要

                        // Keeps the later end time: with two owned sakusaku passports ending at
                        // 100 and 200, the value is 200 in either order.
                        GameStatic.instance.passportStatic.SakusakuOpningTime = (GameStatic.instance.passportStatic.SakusakuOpningTime < GameStatic.instance.passportStatic.UserPassportInfoList[mGameCtx.mUserData.mPassportInfo[j].mPassportID].mDateTwrd) ? GameStatic.instance.passportStatic.UserPassportInfoList[mGameCtx.mUserData.mPassportInfo[j].mPassportID].mDateTwrd : GameStatic.instance.passportStatic.SakusakuOpningTime;
                    }
                }
            }

            // Classes: 1 on sale and not owned, 2 owned and on sale, 3 owned and not on sale, 4
            // neither. Slot j + 1 is read, so the j-th info is taken to have id j + 1. For
            // example, if ids 1 to 3 exist, only id 2 is on sale and only id 3 is owned, they get
            // classes 4, 1 and 3.
            int mid = 0;

            if (UserPassportInfoListCheck[j + 1] == 0 && PassportInfoCheck[j + 1] != 0)
            {
                mid = 1;

                // Any passport that is on sale and not owned turns the EX display on; PassportSet
                // turned it off before the first build.
                SetMainEXPrefabOnOff(true);
            }
            else if (UserPassportInfoListCheck[j + 1] != 0 && PassportInfoCheck[j + 1] != 0)
            {
                mid = 2;
            }
            else if (UserPassportInfoListCheck[j + 1] != 0 && PassportInfoCheck[j + 1] == 0)
            {
                mid = 3;
            }
            else if (UserPassportInfoListCheck[j + 1] == 0 && PassportInfoCheck[j + 1] == 0)
            {
                mid = 4;
            }
            else
            {
                //返してはいけないけど
                mid = 4;
            }
            createBanner("banner_gacha_league.png", scroll, transform, scrollPrefab, mid, mGameCtx.mUserData.mPassportInfo[j].mPassportID);


        }
        // The button is shown whenever any info exists, and the next check may hide it again, so
        // these two checks must stay in this order.
        if (mGameCtx.mUserData.mPassportInfo.Length != 0)
        {
            SetPassportbuttonGameObjectOnOff(true);
        }

        if (datatype4 == mGameCtx.mUserData.mPassportInfo.Length)
        {
            //全部購入してたらパスポート消す
            SetPassportbuttonGameObjectOnOff(false);
        }
    }

    private void OnClickPassportButton(IUIObject obj)
    {
        //扉
        if (passport_is_update)
        {
            return;
        }
        // Clears the list, fetches CP and passport data again, and shows the panel right away; the
        // entries appear when the fetch returns.
        OnPassportReset();
        passport_.SetActive(true);
        return;
    }

    private void OnClickPassportCloseButton(IUIObject obj)
    {
        //扉
        bool b = true;
        if (b)
        {
            passport_.SetActive(false);
            return;
        }
    }

    public void OnClickTest()
    {

    }

    //横にCP入れて
    public uint OnPassportCPCHECKTALL()
    {
        return mcpTall_;
    }

    //横にCP入れて
    public uint OnPassportCPCHECKFREE()
    {
        return mcpfree_;
    }

    public void OnPassportReset()
    {
        OnPassportClear();
        SetCPPossess();
        UserPassport();
    }

    private void OnPassportClear()
    {
        // ClearList is only called when the list has entries.
        if (scroll.Count > 0)
        {
            scroll.ClearList(true);
        }
    }

    /// <summary>
    /// PassportEXオンオフ
    /// </summary>
    private void SetMainEXPrefabOnOff(bool onoff_)
    {
        MainEXPrefab.SetActive(onoff_);
    }
    /// <summary>
    /// パスポートオンオフ
    /// </summary>
    private void SetPassportbuttonGameObjectOnOff(bool onoff_)
    {
        passportbuttonGameObject.SetActive(onoff_);
    }
}
