/*
 * Fetches a friend's visiting data for a given user and friend ID in a plain object whose update
 * the owner polls. set replaces any running request with a new task and clears the previous
 * result. update advances the task; once it is done, update stores the visiting data on an OK
 * reply, frees the task and reports success or failure through the result delegate. get returns
 * the stored data, which stays null until a fetch succeeds.
 */
using UnityEngine;

public class SeqVisitData
{
	_NetTask.TaskBase task_;
	_NetTask.VisitingData visitingData_;

	ObjectUtil.OnResultDelegate onResult_;

    /// ---------------------------------------
    /// public
    /// ---------------------------------------
    public SeqVisitData()
	{
		task_ = null;
		visitingData_ = null;
        onResult_ = null;
    }
    public _NetTask.VisitingData get()
    {
        return visitingData_;
    }

    public void set(uint userID, uint friendID, ObjectUtil.OnResultDelegate onResult)
    {
        _NetTask.FetchVisitingDataReqPacket req = new _NetTask.FetchVisitingDataReqPacket();
        req.mUserID = userID;
        req.mFriendID = friendID;
        // 既存通信を中止（連発に対するケア）
        if (task_ != null)
        {
            task_.Term();
        }
        task_ = new _NetTask.TaskBase(req);

		// The old result is cleared so get returns null until this new request succeeds.
		visitingData_ = null;

		onResult_ = onResult;
	}

	// ”jŠüŠÖ”
	void OnDestroy()
	{
		if (task_ != null)
		{
			task_.Term();
			task_ = null;
		}
	}

    public void setDelegate(ObjectUtil.OnResultDelegate onResult)
    {
        onResult_ = onResult;
    }

	/// <summary>
	/// Stops a running fetch without calling the result delegate.
	/// </summary>
	public void forceTerm()
	{
		ObjectUtil.destroyTask(ref task_);
	}


    /// <summary>
    /// ’Ê’m‚ðƒLƒƒƒbƒ`
    /// </summary>
    public bool update()
    {
        // Returns false when idle and true whenever a task exists, including the frame in which it
        // finishes.
        if (task_ == null)
        {
            return false;
        }
        task_.Proc();
        _NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
        switch (stat)
        {
            case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
                {
					bool success = false;

                    // ˆË—v‚³‚ê‚½’Êß
                    _NetTask.FetchVisitingDataRepPacket result = task_.GetResult() as _NetTask.FetchVisitingDataRepPacket;
                    if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
                    {
						success = true;
						this.visitingData_ = result.mVisitingData;
                    }

					// The task is released before the result delegate is called.
					ObjectUtil.destroyTask(ref task_);

					term(success);
                    break;
                }
        }

        return true;
    }

	void term(bool success)
	{
		if (onResult_ != null) {
			onResult_(success);
		}
	}

}
