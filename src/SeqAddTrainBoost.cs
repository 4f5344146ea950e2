/*
 * Sends the unique IDs of every horse marked Use in a scroll list to the server in one or more
 * training boost requests, each batch limited by the size of the request packet's horse ID array.
 * Awake locks UI input and builds the mode machine that Update advances each frame. set gathers
 * the IDs, builds the first packet and enters CONNECT. CONNECT_Proc polls the task; on an OK reply
 * it syncs user data and then either sends the next batch or moves to RESULT, which unlocks input
 * and reports success. A non-OK reply moves to ERROR, and the error dialog's button reports
 * failure.
 */
using UnityEngine;

public class SeqAddTrainBoost : MonoBehaviour
{
	public delegate void OnFinish(bool success);

	//--------------------------------------------------------
	// ’è”’è`
	//--------------------------------------------------------
	private enum MODE
	{
		INIT = 0,
		CONNECT,
		RESULT,
		ERROR,
	}

	/// <summary>
	/// modeƒ}ƒl[ƒWƒƒ‚ÌŠÇ—
	/// </summary>	
	Util.Mode<SeqAddTrainBoost, MODE> mode_ = null;
	private OnFinish onFinishDelegate_ = null;
	/// <summary>
	/// ’èŒ^’è`
	/// </summary>
	_NetTask.TaskBase task_ = null;
	bool lock_ = false;


	/// <summary>
	/// horseIDs_ holds the collected IDs in slots 0 to numHorses_-1. numCurrent_ is the index of
	/// the next ID to send and only ever grows, so no ID is sent in two batches.
	/// </summary>
	ulong[] horseIDs_ = null;
	uint numHorses_ = 0;
	uint numCurrent_ = 0;

	// Use this for initialization
	void Awake()
	{
		UIManager.instance.LockInput();
		mode_ = new Util.Mode<SeqAddTrainBoost, MODE>(this);
		lock_ = true;
	}

	// ”r‘¼ƒƒbƒN‰ğœ
	void unlock()
	{
		if (lock_)
		{
			UIManager.instance.UnlockInput();
			lock_ = false;
		}
	}

	// Update is called once per frame
	void Update()
	{
		mode_.Proc();
	}

	// ”jŠüŠÖ”
	void OnDestroy()
	{
		ObjectUtil.destroyTask(ref task_);
		unlock();

		if (task_ != null)
		{
			task_.Term();
			task_ = null;
		}
	}

	// ƒZƒbƒgƒAƒbƒv
	public void set(UIScrollList scroll, OnFinish onFinishDelegate)
	{
		onFinishDelegate_ = onFinishDelegate;

		// The array is sized to the full list count, so slots past numHorses_ stay unused when
		// some items are not marked Use.
		horseIDs_ = new ulong[scroll.Count];
		numHorses_ = 0;

		InfoTrainItemHorse horse = null;
		for (int i = 0; i < scroll.Count; ++i)
		{
			horse = scroll.GetItem(i).gameObject.GetComponent<InfoTrainItemHorse>();
			if (horse != null && horse.Use)
			{
				horseIDs_[numHorses_] = horse.entry_.itemHorse_.mUniqueID;
				++numHorses_;
			}
		}
		// With no horse selected, no request is sent and the callback gets false at once. The
		// input lock from Awake is released only in OnDestroy.
		if (numHorses_ <= 0)
		{
			close(false);
			return;
		}

		createPacket();

		mode_.Set(MODE.CONNECT);
	}

	void createPacket()
	{
		var userData = GameContext.instance.mUserData;

		var req = new _NetTask.TrainingBoostReqPacket();
		req.mUserID = userData.mUserID;
		{
			int index = 0;
			// IDs are copied until the packet array is full or all IDs are taken. For example,
			// with 7 horses and a 5-slot array, the first packet carries IDs 0–4 and the second
			// carries IDs 5–6, leaving numCurrent_ at 7.
			while (numCurrent_ < numHorses_)
			{
				req.mHorseID[index] = horseIDs_[numCurrent_];
				++numCurrent_;
				if (++index >= req.mHorseID.Length) break;
			}
		}

		task_ = new _NetTask.TaskBase(req);
	}

	void close(bool success)
	{
		if (onFinishDelegate_ != null) {
			onFinishDelegate_(success);
		}
	}

	//--------------------------------------------------------
	// ’Êß‚µ‚½Œ‹‰Ê
	//--------------------------------------------------------
	// CONNECT Žž‚ÌÄ‘ÎÛ‚ÌŒ‹‰Ê
	void CONNECT_Init()
	{

	}

	void CONNECT_Proc()
	{
		task_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		switch (stat)
		{
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				{
					_NetTask.TrainingBoostRepPacket rep = task_.GetResult() as _NetTask.TrainingBoostRepPacket;
					if (rep.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
					{
						_NetTask.TrainingBoostReqPacket req = task_.GetRequest() as _NetTask.TrainingBoostReqPacket;
						new _NetTask.DataSyncHelper(GameContext.instance.mUserData).Update(req, rep);

						// ‚Ü‚¾‚ ‚éH
						{
							task_.Term();
							task_ = null;

							// When IDs remain, a fresh packet is built and CONNECT is set again,
							// so the next batch is polled the same way.
							if (numCurrent_ < numHorses_)
							{
								createPacket();
								mode_.Set(MODE.CONNECT);
							}
							else
								mode_.Set(MODE.RESULT);
						}
					}
					else
					{
						// ERROR_Init releases the input lock, and the dialog created next reports
						// failure once it is dismissed.
						mode_.Set(MODE.ERROR);
						createError();
					}
					break;
				}
		}
	}

	void CONNECT_Term()
	{
		ObjectUtil.destroyTask(ref task_);
	}

	//--------------------------------------------------------
	// ’Êß‚µ‚½Œ‹‰Ê
	//--------------------------------------------------------
	void RESULT_Init()
	{
		unlock();
		close(true);
	}

	void ERROR_Init()
	{
		unlock();
	}

	/// <summary>
	/// Any non-negative button destroys the dialog and reports success.
	/// </summary>
	public void OnResultClick(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			Destroy(dialog);
			close(true);
		}
	}

	// ƒGƒ‰[ƒ_ƒCƒAƒƒO’Ê’m
	void createError()
	{
		CommonError.createDialog(CommonError.Error.Connect, OnErrorDialog);
	}

	void OnErrorDialog(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			Destroy(dialog);
			close(false);
		}
	}
};
