/*
 * Wraps the datamatch yell requests and the replay fetch as coroutines driven by TaskBase. Each
 * coroutine builds a request packet carrying the user ID from mGameCtx, so initialize must run
 * first. It then calls Proc once per frame until the task reports STAT_DONE or STAT_ERROR. Results
 * go into GameStatic.instance.vsDataParam or GameContext, and the caller learns of success through
 * a bool callback. All requests share the single task_ field, so starting one replaces the task
 * another coroutine may still be polling.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using _NetTask;

public class Ouenpaket : MonoBehaviour
{

    /// <summary>
    /// Holds the request in flight; every coroutine here and VSDATAReplay overwrite it.
    /// </summary>
    private TaskBase task_;
    private GameContext mGameCtx;

    private void Start()
    {
    }

    private void Update()
    {
    }
    public void initialize()
    {
        this.mGameCtx = GameContext.instance;
    }

    /// <summary>
    /// Waits one frame, then polls until done or error, and on success copies the yell length and
    /// list into mDMatchYellSetting. The callback runs once, after the loop and one more frame, and
    /// gets true only if the final state is STAT_DONE.
    /// </summary>
    internal IEnumerator GetDatamatchYell(System.Action<bool> GetDatamatchYellCoroutine)
    {

        yield return 0;
        GetDatamatchYellReqPacket packet = new GetDatamatchYellReqPacket();
        packet.mUserID = this.mGameCtx.mUserData.mUserID;
        this.task_ = new TaskBase(packet);
        bool loop = true;

        do
        {
            this.task_.Proc();
            TaskBase.TASK_STAT stat = this.task_.GetStat();
            switch (stat)
            {
                case TaskBase.TASK_STAT.STAT_DONE:
                    loop = false;
                    GetDatamatchYellRepPacket result = this.task_.GetResult() as GetDatamatchYellRepPacket;
                    // mYellLen is narrowed to ushort. The array allocated on the next line is
                    // replaced at once by the reference to result.mYell.
                    GameStatic.instance.vsDataParam.mDMatchYellSetting.mYellLen = (ushort)result.mYellLen;

                    GameStatic.instance.vsDataParam.mDMatchYellSetting.mYell = new DMatchYell[result.mYellLen];
                    GameStatic.instance.vsDataParam.mDMatchYellSetting.mYell = result.mYell;

                    break;

                case TaskBase.TASK_STAT.STAT_ERROR:
                    loop = false;
                    break;
            }
            yield return null;
        }
        while (loop);

        yield return 0;
        GetDatamatchYellCoroutine(this.task_.GetStat() == TaskBase.TASK_STAT.STAT_DONE);

    }

    // 応援依頼.
    internal IEnumerator YellDatamatchHorse(System.Action<bool> YellDatamatchHorseCoroutine, int mDMatchProgramID = 0, int mYellType = 0, int mYellIdentifier = 0, int mMedalNum = 0)
    {
        // Convert.ToUInt32, ToByte and ToUInt16 throw OverflowException on negative or too-large
        // arguments, such as a mYellType of 256 or a program ID of -1, so callers must pass values
        // in range.
        YellDatamatchHorseReqPacket packet = new YellDatamatchHorseReqPacket();
        packet.mUserID = mGameCtx.mUserData.mUserID;
        packet.mDMatchProgramID = Convert.ToUInt32(mDMatchProgramID);
        packet.mYellType = Convert.ToByte(mYellType);
        packet.mYellIdentifier = Convert.ToUInt16(mYellIdentifier);
        packet.mMedalNum = Convert.ToUInt32(mMedalNum);

        task_ = new TaskBase(packet);

        bool loop = true;
        do
        {
            task_.Proc();
            TaskBase.TASK_STAT stat = task_.GetStat();
            switch (stat)
            {
                case TaskBase.TASK_STAT.STAT_DONE:
                    {
                        loop = false;
                        YellDatamatchHorseRepPacket result = task_.GetResult() as YellDatamatchHorseRepPacket;
                        _NetTask.DMatchUserYell punch = new DMatchUserYell();
                        _NetTask.GamePoint point = new GamePoint();
                        // A finished task still reports false unless the server reply is
                        // SERVER_RESULT_OK; only then is the user's data synced.
                        if (result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
                        {
                            // The yelled object ID is turned into an OBJECT_TYPE to look up the
                            // point value that DataSyncHelper applies along with the request and
                            // reply.
                            int pointname = GameStatic.instance.vsDataParam.pointvalue_int((OBJECT_TYPE)Enum.ToObject(typeof(OBJECT_TYPE), result.mUserYell.mYellObjectID));

                            DataSyncHelper dsh = new DataSyncHelper(GameContext.instance.mUserData);
                            dsh.Update(packet, result, pointname);
                            // Unlike in GetDatamatchYell, the callback here fires inside the loop,
                            // before the coroutine's trailing frames.
                            YellDatamatchHorseCoroutine(true);
                            yield return 0;
                        }
                        else
                        {
                            YellDatamatchHorseCoroutine(false);
                        }
                        break;
                    }
                    case TaskBase.TASK_STAT.STAT_ERROR:
                    loop = false;
                    YellDatamatchHorseCoroutine(false);
                    break;
                    }
            yield return null;
        }
        while (loop);
        yield return 0;
    }

    // 交換結果　回収.
    internal IEnumerator FetchYelledRaceResult(System.Action<bool> FetchYelledRaceResultCoroutine, ulong mRaceUnique)
    {
        // mRaceUnique is sent as the replay race ID. On completion the reward medal count is
        // stored as an int and the user data is synced.
        FetchYelledRaceResultReqPacket packet = new FetchYelledRaceResultReqPacket();
        packet.mUserID = mGameCtx.mUserData.mUserID;
        packet.mReplayRaceID = mRaceUnique;

        task_ = new TaskBase(packet);

        bool loop = true;
        do
        {
            task_.Proc();
            TaskBase.TASK_STAT stat = task_.GetStat();
            switch (stat)
            {
                case TaskBase.TASK_STAT.STAT_DONE:
                    {
                        FetchYelledRaceResultRepPacket result = task_.GetResult() as FetchYelledRaceResultRepPacket;
                        GameStatic.instance.vsDataParam.MRewardMedalNum = (int)result.mRewardMedalNum;

                        DataSyncHelper dsh = new DataSyncHelper(GameContext.instance.mUserData);
                        dsh.Update(packet, result);

                        loop = false;
                        // Reports true whenever the task finishes, without looking at
                        // mServerResult.
                        FetchYelledRaceResultCoroutine(true);
                        break;
                    }

                case TaskBase.TASK_STAT.STAT_ERROR:
                    loop = false;
                    FetchYelledRaceResultCoroutine(false);
                    break;

            }
            yield return null;
        }
        while (loop);

        yield return 0;
    }

    // 自分の応援データ取得.
    internal IEnumerator GetYellHistory(System.Action<bool> GetYellHistoryCoroutine)
    {
        GetYellHistoryReqPacket packet = new GetYellHistoryReqPacket();
        packet.mUserID = mGameCtx.mUserData.mUserID;
        // The number of entries requested comes from mOuenTimelimit; Convert.ToUInt32 throws if it
        // is negative.
        packet.mNum = Convert.ToUInt32(GameStatic.instance.vsDataParam.mDatamatchSetting.mOuenTimelimit);
        task_ = new TaskBase(packet);

        bool loop = true;
        do
        {
            task_.Proc();
            TaskBase.TASK_STAT stat = task_.GetStat();
            switch (stat)
            {
                case TaskBase.TASK_STAT.STAT_DONE:

                    // The reply is stored through as, so a reply of another type leaves null here;
                    // OuenbaseDancingTable and Ouenticket read this field.
                    GameStatic.instance.vsDataParam.result_GetYellHistoryRepPacket = task_.GetResult() as GetYellHistoryRepPacket;

                    // Both outcomes wait one frame before invoking the callback.
                    yield return 0;
                    GetYellHistoryCoroutine(true);
                    loop = false;
                    break;

                case TaskBase.TASK_STAT.STAT_ERROR:
                    loop = false;
                    yield return 0;
                    GetYellHistoryCoroutine(false);
                    break;

            }
            yield return null;
        }
        while (loop);
        yield return 0;
    }











    /// <summary>
    /// Takes the race ID as text: "12345" starts a fetch for race 12345, while "0", "-1" or
    /// non-numeric text go to createErrorDialog.
    /// </summary>
    public void VSDATAReplay(string Replay_int)
    {
        OnClickVSDATAReplay(Replay_int);
    }

    void OnClickVSDATAReplay(string msg)
    {
        ulong raceDataID = 0;
        if (ulong.TryParse(msg, out raceDataID))
        {
            if (raceDataID == 0)
                createErrorDialog();
            else
            {
                GameContext gameCtx = GameContext.instance;

                task_ = createFetchReplayDataReqPacket(mGameCtx.mUserData.mUserID, raceDataID);
                StartCoroutine(fetchRaceReplay_vs(raceDataID));
            }
        }
        else
        {
            createErrorDialog();
        }
    }

    /// <summary>
    /// Only builds the task; nothing is sent until fetchRaceReplay_vs calls Proc.
    /// </summary>
    public static TaskBase createFetchReplayDataReqPacket(uint userID, ulong raceDataID)
    {
        FetchReplayVsDataReqPacket p = new FetchReplayVsDataReqPacket();

        p.mUserID = userID;
        p.mReplayRaceID = raceDataID;

        return new _NetTask.TaskBase(p);
    }



    private void createErrorDialog()
    {
    }

    /// <summary>
    /// Keeps player input locked while polling. The loop leaves only when the task reaches
    /// STAT_DONE, and input is unlocked on both exit paths.
    /// </summary>
    IEnumerator fetchRaceReplay_vs(ulong raceDataID)
    {
        UIManager ui = UIManager.instance;
        ui.LockInput();

        while (true)
        {
            task_.Proc();
            if (this.task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
            {
                FetchReplayVsDataRepPacket packet = (FetchReplayVsDataRepPacket)this.task_.GetResult();

                bool recvData = false;

                switch (packet.mServerResult.reply_code)
                {
                    // Only an OK reply keeps packet set and recvData false, so it alone reaches
                    // onResultFetchReplayData; NOT_FOUND sets recvData, and any other code nulls
                    // the packet.
                    case _NetTask.SERVER_RESULT.SERVER_RESULT_OK:
                        break;
                    case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_RACEDATA_NOT_FOUND:
                        {
                            recvData = true;

                            GameContext gameCtx = GameContext.instance;
                            break;
                        }
                    // A disabled replay shows a notice dialog and returns early, so the task has
                    // to be destroyed and input unlocked here as well.
                    case _NetTask.SERVER_RESULT.SERVER_RESULT_DATAMATCH_NOT_AVAILABLE:
                        {
                            string title = "お知らせ";
                            string content = "只今リプレイ機能を停止しております。\nご迷惑をお掛けしております";

                            CommonDialog.createInstance(false, true, false, title, content, OnClickReplay, null, null, true, -29, true);
                            packet = null;

                            ObjectUtil.destroyTask(ref task_);

                            ui.UnlockInput();
                            yield break;
                        }
                    default:
                        packet = null;
                        break;
                }

                ObjectUtil.destroyTask(ref task_);

                if (recvData == false && packet != null)
                {
                    this.onResultFetchReplayData(packet, raceDataID);
                }
                break;
            }
            yield return null;
        }

        ui.UnlockInput();
    }

    /// <summary>
    /// Copies the replay's program, init data and user data into GameContext and marks the context
    /// as a full datamatch replay. It then resolves the local RaceProgram by race ID and switches
    /// to RaceMain last, after all the state the scene reads is in place.
    /// </summary>
    private void onResultFetchReplayData(FetchReplayVsDataRepPacket result, ulong raceDataID)
    {
        GameContext gameCtx = GameContext.instance;
        gameCtx.mCurrRaceInfomation = (result).mRaceProgram;

        gameCtx.m_netRaceInitData = new FetchNetRaceInitDataRepPacket();

        gameCtx.setVsDataRaceReplay(true);
        gameCtx.isVsDataRaceReplayAll = true;

        gameCtx.m_netRaceInitData.mRaceDataID = raceDataID;

        gameCtx.m_netRaceInitData.mRaceInitData = result.mRaceInitData;

        gameCtx.mRaceReplayDataID = raceDataID;

        gameCtx.m_raceInitData = new FetchRaceInitDataRepPacket();
        gameCtx.m_raceInitData.mRaceInitData = result.mRaceInitData;
        gameCtx.m_raceInitData.mRaceUserData = result.mRaceUserData;
        gameCtx.mCurrRaceInfomation = result.mRaceProgram;

        DOCMParam.RaceProgram programData;
        gameCtx.mRaceParam.TryGetRaceProgram(result.mRaceProgram.mRaceID, out programData);
        gameCtx.mCurrRaceProgram = programData;
        gameCtx.ChangeScene(GameContext.Scene.RaceMain);
    }

    /// <summary>
    /// Button callback for the notice dialog; any button closes it.
    /// </summary>
    private void OnClickReplay(GameObject dialog, int buttonNo)
    {
        Destroy(dialog.gameObject);
    }
}
