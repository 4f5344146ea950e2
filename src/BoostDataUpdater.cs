/*
 * Refreshes the training boost data in the game context's user data once the earliest boost time
 * limit has passed. ResetUpdateTime keeps one static threshold: the earliest limit among boosts
 * whose horse item ID and horse unique ID are both nonzero. A three-state loop in Update then
 * runs: Check compares that threshold with local now, Update drives the network request frame by
 * frame and syncs the reply, and Wait idles about nine seconds before checking again. The most
 * recently awoken instance is held statically, so static callers can add or remove listeners that
 * run after each successful sync.
 */
using System;
using UnityEngine;

/// <summary>
/// 育成ブーストデータを再取得するためのコンポーネント.
/// </summary>
public class BoostDataUpdater : MonoBehaviour
{

    public delegate void OnUpdateDelegate();

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; while it is null, the static add and remove calls do
    /// nothing.
    /// </summary>
    private static BoostDataUpdater instance_ = null;

    private State state_;

    private System.DateTime nowTime_;
    /// <summary>
    /// Static, so every instance shares it. MaxValue means no qualifying boost, so Check never
    /// sends a request.
    /// </summary>
    private static System.DateTime updateTime_ = System.DateTime.MaxValue;
    private float time_;
    /// <summary>
    /// Non-null only from the moment Check creates a request until termTask releases it.
    /// </summary>
    private _NetTask.TaskBase task_;
    private OnUpdateDelegate onUpdateDelegate_;

    private enum State
    {
        Check,
        Update,
        Wait
    }

    /// <summary>
    /// 更新通知を登録.
    /// </summary>
    public static void AddOnUpdateDelegate(OnUpdateDelegate onUpdateDelegate)
    {
        // A listener registered before Awake or after OnDestroy is silently dropped.
        if (null != instance_)
        {
            instance_.onUpdateDelegate_ += onUpdateDelegate;
        }
    }

    /// <summary>
    /// 更新通知を削除.
    /// </summary>
    public static void RemoveOnUpdateDelegate(OnUpdateDelegate onUpdateDelegate)
    {
        if (null != instance_)
        {
            instance_.onUpdateDelegate_ -= onUpdateDelegate;
        }
    }

    /// <summary>
    /// 更新時間の再計算.
    /// </summary>
    public static void ResetUpdateTime()
    {
        var gameContext = GameContext.instance;
        var userData = gameContext.mUserData;
        if (userData == null)
        {
            return;
        }
        var min = System.DateTime.MaxValue;
        // Only boosts with both IDs nonzero count. For example, limits converting to 12:00:05 and
        // 12:03:00 leave min at 12:00:05.
        foreach (var boostData in userData.mTrainingBoostData)
        {
            if ((boostData.mHorseItemID != 0) && (boostData.mHorseUniqueID != 0))
            {
                System.DateTime nextTime = DOCMTimeUtil.fromUTC(boostData.mLimitTime);
                if (nextTime < min)
                {
                    min = nextTime;
                }
            }
        }
        // Adding a second to MaxValue would overflow, so the sentinel is stored unchanged when no
        // boost qualified.
        if (min < System.DateTime.MaxValue)
        {
            // 少し広げておく.
            updateTime_ = min.AddSeconds(1);
        }
        else
        {
            updateTime_ = min;
        }
    }
    public static DateTime getUpdateTime() { return updateTime_; }

    private void Awake()
    {
        // Seeding the delegate with the empty OnUpdate keeps it non-null, so the invocation after
        // a sync has a target even when every outside listener has been removed.
        onUpdateDelegate_ = OnUpdate;
        instance_ = this;
    }
    void Start()
    {
        // Start runs after Awake, so the threshold is computed here. If user data is still null,
        // the previous static value stays.
        ResetUpdateTime();
        state_ = State.Check;
        time_ = 0.0f;
    }

    void Update()
    {
        switch (state_)
        {
            case State.Check:
                {
                    nowTime_ = DOCMTimeUtil.getLocalNow();
                    // The request fires only when the threshold is strictly earlier than now; a
                    // MaxValue threshold never fires it.
                    if (updateTime_ < nowTime_)
                    {
                        var packet = new _NetTask.UpdateTrainingBoostReqPacket();
                        packet.mUserID = GameContext.instance.mUserData.mUserID;
                        task_ = new _NetTask.TaskBase(packet);
                        state_ = State.Update;
                    }
                    else
                    {
                        time_ = 0.0f;
                        state_ = State.Wait;
                    }
                }
                break;
            case State.Update:
                {
                    task_.Proc();
                    // Proc is called once per frame until the task reports done.
                    if (task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
                    {
                        _NetTask.UpdateTrainingBoostRepPacket repPacket = task_.GetResult() as _NetTask.UpdateTrainingBoostRepPacket;
                        if (repPacket.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
                        {
                            _NetTask.UpdateTrainingBoostReqPacket reqPacket = task_.GetRequest() as _NetTask.UpdateTrainingBoostReqPacket;
                            new _NetTask.DataSyncHelper(GameContext.instance.mUserData).Update(reqPacket, repPacket);

                            // Recomputing after the sync moves the threshold to the next limit;
                            // otherwise the request would be sent again on every check.
                            ResetUpdateTime();
                            onUpdateDelegate_();
                        }
                        // The task is released and the loop waits whatever the reply code. After a
                        // failure the threshold is still in the past, so the request is sent again
                        // after the wait.
                        termTask();
                        // 通信エラーは無視しちゃう(^^;
                        time_ = 0.0f;
                        state_ = State.Wait;
                    }
                }
                break;
            case State.Wait:
                {
                    time_ += Time.deltaTime;
                    // Adds up frame time; at 60 fps, roughly 541 frames pass before Check runs
                    // again.
                    if (time_ > 9.0f)
                    {
                        state_ = State.Check;
                    }
                }
                break;
        }
    }

    void OnDestroy()
    {
        termTask();
        instance_ = null;
    }

    /// <summary>
    /// Calls Term before dropping the reference. task_ is cleared, so a second call does nothing.
    /// </summary>
    private void termTask()
    {
        if (task_ != null)
        {
            task_.Term();
            task_ = null;
        }
    }

    private void OnUpdate()
    {
    }

}
