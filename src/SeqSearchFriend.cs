/*
 * Searches for users by name and search type and hands the found friend data to the caller. Awake
 * locks input and creates the mode machine that Update advances. set stores the name and callback,
 * switches to CONNECT and then stores the type. CONNECT_Init builds the search request task, and
 * CONNECT_Proc polls it, passing the reply's friend array on OK or null otherwise. close also maps
 * the search type to a friend request source type for the callback.
 */
using UnityEngine;

public class SeqSearchFriend : MonoBehaviour
{
	public delegate void OnFinish(_NetTask.FriendData[] friend, _NetTask.APOLLO_FRIEND_REQ_TYPE type);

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
	Util.Mode<SeqSearchFriend, MODE> mode_ = null;
	private OnFinish onFinishDelegate_ = null;
	/// <summary>
	/// ’èŒ^’è`
	/// </summary>
	_NetTask.TaskBase task_ = null;

	bool lock_ = false;
	string name_;
	_NetTask.SEARCH_USER_TYPE type_;

	// Use this for initialization
	void Awake()
	{
		UIManager.instance.LockInput();
		mode_ = new Util.Mode<SeqSearchFriend, MODE>(this);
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
		// Destroying the object stops any pending search and releases the input lock taken in
		// Awake.
		ObjectUtil.destroyTask(ref task_);
		unlock();

		if (task_ != null)
		{
			task_.Term();
			task_ = null;
		}
	}

	// ƒZƒbƒgƒAƒbƒv
	public void set(string name, _NetTask.SEARCH_USER_TYPE type, OnFinish onFinishDelegate)
	{
		name_ = name;
		onFinishDelegate_ = onFinishDelegate;

		mode_.Set(MODE.CONNECT);

		type_ = type;
	}

	void close(_NetTask.FriendData[] friend)
	{
		if (onFinishDelegate_ != null) {
			// SEARCH_USER_TYPE_RECOMMEND maps to AFRT_FROM_SEARCH_RECOMMEND, and every other
			// search type maps to AFRT_FROM_SEARCH_DEFAULT.
			_NetTask.APOLLO_FRIEND_REQ_TYPE type = type_ == _NetTask.SEARCH_USER_TYPE.SEARCH_USER_TYPE_RECOMMEND ? _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_FROM_SEARCH_RECOMMEND : _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_FROM_SEARCH_DEFAULT;
			onFinishDelegate_(friend, type);
		}
	}

	//--------------------------------------------------------
	// ’Êß‚µ‚½Œ‹‰Ê
	//--------------------------------------------------------
	// CONNECT Žž‚ÌÄ‘ÎÛ‚ÌŒ‹‰Ê
	void CONNECT_Init()
	{
		var packet = new _NetTask.SearchUserReqPacket();
		packet.mUserID = GameContext.instance.mUserData.mUserID;
		packet.mUserName = name_;
		packet.mSearchUserType = _NetTask.SEARCH_USER_TYPE.SEARCH_USER_TYPE_RECOMMEND;
		packet.mSearchUserType = type_;

		task_ = new _NetTask.TaskBase(packet);
	}

	void CONNECT_Proc()
	{
		task_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		switch (stat)
		{
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				{
					_NetTask.SearchUserRepPacket result = task_.GetResult() as _NetTask.SearchUserRepPacket;
					if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
					{
						// This class unlocks input only in OnDestroy, so the lock from Awake lasts
						// until this object is destroyed.
						close(result.mFriendData);
					}
					else
					{
						close(null);
					}
					break;
				}
		}
	}

	/// <summary>
	/// Shows a connection error dialog; dismissing it reports null, the same as a failed search.
	/// </summary>
	void ERROR_Init()
	{
		CommonError.createDialog(CommonError.Error.Connect, OnErrorClick);
	}

	void OnErrorClick(GameObject dialog, int buttoNo)
	{
		if (buttoNo >= 0) {
			Destroy(dialog);
			close(null);
		}
	}
};
