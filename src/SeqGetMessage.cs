/*
 * Fetches the player's message headers once. Start builds the request task and Update polls it
 * each frame until it is done. An OK reply is synced into the user data, and the finish delegate
 * is then called with this game object whatever the reply was. If the object is destroyed while
 * the task is still running, both the task and the loading indicator are stopped.
 */
using UnityEngine;

public class SeqGetMessage : MonoBehaviour
{
	public delegate void OnFinishDelegate(GameObject seq);

	private OnFinishDelegate onFinishDelegate_ = null;

	/// <summary>
	/// ’èŒ^’è`
	/// </summary>
	_NetTask.TaskBase task_ = null;

	// ƒZƒbƒgƒAƒbƒv
	public void set(OnFinishDelegate onFinishDelegate)
	{
		onFinishDelegate_ = onFinishDelegate;
	}

	// Use this for initialization
	void Start()
	{
		var packet = new _NetTask.GetMessageHeadersReqPacket();
		packet.mUserID = GameContext.instance.mUserData.mUserID;
		task_ = new _NetTask.TaskBase(packet);
	}

	// ”jŠüŠÖ”
	void OnDestroy()
	{
		if (task_ != null)
		{
			task_.Term();
			task_ = null;
			GameContext.instance.stopIndicator();
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (task_ == null ) return;

		task_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		switch (stat)
		{
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				{
					_NetTask.GetMessageHeadersRepPacket result = task_.GetResult() as _NetTask.GetMessageHeadersRepPacket;
					if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
					{
						_NetTask.GetMessageHeadersReqPacket req = task_.GetRequest() as _NetTask.GetMessageHeadersReqPacket;
						new _NetTask.DataSyncHelper(GameContext.instance.mUserData).Update(req, result);
					}
					// This runs on both outcomes, and the caller receives only this game object,
					// not a success flag.
					onFinishDelegate_(gameObject);
					task_.Term();
					task_ = null;
					break;
				}
		}
	}
}
