/*
 * Runs a tabbed friend screen with five panels: the friend list, friend-request messages, the last
 * race's results, user search and received bravo entries. Each panel is filled the first time its
 * tab opens, by a coroutine that adds one scroll entry per frame. scrolls_ is indexed by the Panel
 * value, and two bitmasks record which panels have started and which have finished loading.
 * Network actions such as delete, reply, friend request and search run as child sequence objects
 * held in seq_, so only one runs at a time, and their callbacks patch the lists in place.
 * friendDictionary_ mirrors the current friends by user ID. Static helpers keep a visiting-data
 * cache with a ten-minute expiry and throttle friend-data fetches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scene_InfoFriend : MonoBehaviour
{
	public const string Name = "InfoFriend";

	public UIButton buttonClose_;

	public UIPanelTab[] panelTabs_;

	public UIScrollList[] scrolls_;

	public UIPanelManager panelManager_;

	public SpriteText raceName_;

	public UIButton buttonSearch_;

	public UIButton buttonSearchRecommend_;

	public CustomTextField textFieldSearch_;

	public SpriteText numFriends_;

	public SpriteText numFriendsMax_;

	public GameObject lastRaceResultEntryPrefab_;

	public GameObject messageEntryPrefab_;

	public GameObject requestEntryPrefab_;

	public GameObject friendEntryPrefab_;

	public GameObject warnMessagePrefab_;

	public GameObject friendInfoDialogPrefab_;

	public GameObject hasFriendRequestFlag_;

	public GameObject hasBravoFlag_;

	public GameObject bgmPrefab_;

	private AudioFadeEffect bgm_;

	private Dictionary<uint, _NetTask.FriendData> friendDictionary_;

	/// <summary>
	/// Shared by every instance and created only in resetVisitingDataDictionary, so that must have
	/// run before findVisitingData or addVisitingData touch it.
	/// </summary>
	private static Dictionary<uint, Scene_InfoFriend.FriendVisitingData> visitingDataDictionary_;

	/// <summary>
	/// Bit n is set when Panel n has begun loading; for example Race (2) sets 1 &lt;&lt; 2 = 4.
	/// loadFinishFlags_ uses the same layout but is set only once a panel's coroutine has added all
	/// its entries.
	/// </summary>
	private uint target_;

	private GameObject warnMessage_;

	/// <summary>
	/// Holds the running network sequence (delete, reply, friend request or search); while it is
	/// non-null, close, dialogs and new actions are ignored.
	/// </summary>
	private GameObject seq_;

	private int loadFlags_;

	private int loadFinishFlags_;

	/// <summary>
	/// Records which entry a friend request came from, so OnFinishRequestBeFriend can refresh the
	/// matching rows; only the overload that was called sets its field.
	/// </summary>
	private _NetTask.LastRaceResultOne targetRaceResult_;

	private _NetTask.FriendData targetFriendData_;

	private _NetTask.VisitingData targetVisitingData_;

	/// <summary>
	/// Start sets this to false, so the first load of the Message panel fetches fresh messages
	/// before building the list.
	/// </summary>
	private bool requestBeFriendUpdated_ = true;

	/// <summary>
	/// Stays false until a search completes, which keeps the Search warning hidden before the first
	/// search.
	/// </summary>
	private bool onceSearched_;

	/// <summary>
	/// Tab shown when the screen opens, cast to Panel; a value above zero also selects that tab one
	/// frame after start.
	/// </summary>
	private int startIndex_;

	public static readonly Vector3 FriendInfoDialogPos = new Vector3(0f, 0f, -7f);

	private static readonly Vector3 WarnPos = new Vector3(0f, -50f, -0.2f);

	/// <summary>
	/// Reads, edits and writes back a copy, because localPosition returns a Vector3 struct whose z
	/// cannot be set in place.
	/// </summary>
	public static void SetObjectZ(GameObject obj, float z)
	{
		Vector3 localPosition = obj.transform.localPosition;
		localPosition.z = z;
		obj.transform.localPosition = localPosition;
	}

	/// <summary>
	/// True when v0 has more EXP than v1; it is used to order friends and search results by EXP
	/// with the higher value first.
	/// </summary>
	private bool FriendDataCmpFunc(_NetTask.FriendData v0, _NetTask.FriendData v1)
	{
		return v1.mEXP < v0.mEXP;
	}

	/// <summary>
	/// True when v0 has the later date; used to put the newest received bravo entries first.
	/// </summary>
	private bool BravoDataCmpFunc(_NetTask.BravoData v0, _NetTask.BravoData v1)
	{
		return v1.mDate < v0.mDate;
	}

	/// <summary>
	/// True when h0 has the later timestamp; used to put the newest messages first.
	/// </summary>
	private bool MessageHeaderCmpFunc(_NetTask.MessageHeader h0, _NetTask.MessageHeader h1)
	{
		return h1.mDateTime < h0.mDateTime;
	}

	/// <summary>
	/// True when r0 has the lower rank number; used to order race results by rank.
	/// </summary>
	private bool RaceResultCmpFunc(_NetTask.LastRaceResultOne r0, _NetTask.LastRaceResultOne r1)
	{
		return r0.mRank < r1.mRank;
	}

	/// <summary>
	/// Creates the cache on first call; after that it drops every entry whose stored time is more
	/// than 600 seconds (ten minutes) behind UtcNow. Expired keys are gathered first and removed
	/// afterwards, because a Dictionary cannot be changed while it is being enumerated.
	/// </summary>
	public static void resetVisitingDataDictionary()
	{
		if (Scene_InfoFriend.visitingDataDictionary_ == null)
		{
			Scene_InfoFriend.visitingDataDictionary_ = new Dictionary<uint, Scene_InfoFriend.FriendVisitingData>();
		}
		else
		{
			uint[] expiredUserIDs = new uint[Scene_InfoFriend.visitingDataDictionary_.Count];
			int expiredCount = 0;
			DateTime d = DateTime.UtcNow;
			foreach (KeyValuePair<uint, Scene_InfoFriend.FriendVisitingData> current in Scene_InfoFriend.visitingDataDictionary_)
			{
				long time_ = current.Value.time_;
				// time_ is read as a DateTime binary value, so writers must store
				// DateTime.ToBinary output.
				DateTime date = DateTime.FromBinary(time_);
				TimeSpan timeSpan = d - date;
				if (timeSpan.TotalSeconds > 600.0)
				{
					expiredUserIDs[expiredCount] = current.Key;
					expiredCount++;
				}
			}
			for (int i = 0; i < expiredCount; i++)
			{
				Scene_InfoFriend.visitingDataDictionary_.Remove(expiredUserIDs[i]);
			}
		}
	}

	private bool checkLoadFlag(Scene_InfoFriend.Panel panel)
	{
		return (this.loadFlags_ & 1 << (int)panel) != 0;
	}

	private void setLoadFlag(Scene_InfoFriend.Panel panel)
	{
		this.loadFlags_ |= 1 << (int)panel;
	}

	private bool checkLoadFinishFlag(Scene_InfoFriend.Panel panel)
	{
		return (this.loadFinishFlags_ & 1 << (int)panel) != 0;
	}

	private void setLoadFinishFlag(Scene_InfoFriend.Panel panel)
	{
		this.loadFinishFlags_ |= 1 << (int)panel;
	}

	/// <summary>
	/// Hides the 3D menu view and the common menu for as long as the screen is open, shows the
	/// friend count against the maximum, and starts the screen's own BGM as a child object.
	/// </summary>
	private void Start()
	{
		LogObject.addEnterLog(LogObject.LogPrefKey.LogFriend);
		MainMenuCamera.Visible3D(false);
		MainMenuCamera.LockCamera(true);
		Scene_CommonMenu.SetVisible(false);
		GameContext instance = GameContext.instance;
		this.updateNumFriends();
		int maxFriends = instance.getMaxFriends();
		this.numFriendsMax_.Text = "/" + maxFriends.ToString();
		GameObject bgmObject = UnityEngine.Object.Instantiate(this.bgmPrefab_) as GameObject;
		bgmObject.transform.parent = base.transform;
		this.bgm_ = bgmObject.GetComponent<AudioFadeEffect>();
		this.bgm_.play();
		this.requestBeFriendUpdated_ = false;
		this.postStart();
	}

	private void updateNumFriends()
	{
		int numFriends = GameContext.instance.getNumFriends();
		this.numFriends_.Text = numFriends.ToString();
	}

	/// <summary>
	/// Shows the request badge when any stored message is a friend request, and the bravo badge
	/// when the bravo message count is non-zero. It then wires the buttons and their sounds and
	/// builds friendDictionary_ before the first load starts.
	/// </summary>
	private void postStart()
	{
		_NetTask.UserData mUserData = GameContext.instance.mUserData;
		int requestCount = 0;
		foreach (_NetTask.MessageHeader current in mUserData.mMessageHeaders)
		{
			if (current.mMessageType == _NetTask.MESSAGE_TYPE.REQUEST_BE_MY_FRIEND)
			{
				requestCount++;
			}
		}
		this.hasFriendRequestFlag_.SetActive(requestCount > 0);
		this.hasBravoFlag_.SetActive(mUserData.mBravoInfo.mMsgNum != 0u);
		this.buttonClose_.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickClose));
		this.buttonSearch_.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickSearch));
		this.buttonSearchRecommend_.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickSearchRecommend));
		AudioDB mAudioDB = GameContext.instance.mAudioDB;
		this.buttonClose_.soundOnClick = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		AudioSource audioSource = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		UIPanelTab[] array = this.panelTabs_;
		for (int i = 0; i < array.Length; i++)
		{
			UIPanelTab panelTab = array[i];
			panelTab.soundToPlay = audioSource;
			panelTab.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickPanelTab));
		}
		this.buttonSearch_.soundOnClick = audioSource;
		this.friendDictionary_ = new Dictionary<uint, _NetTask.FriendData>();
		_NetTask.FriendData[] mFriendData = mUserData.mFriendData;
		for (int i = 0; i < mFriendData.Length; i++)
		{
			_NetTask.FriendData friendData = mFriendData[i];
			// User ID 0 marks an empty slot, and for a repeated ID only the first record is kept.
			if (friendData.mUserID != 0u)
			{
				if (!this.friendDictionary_.ContainsKey(friendData.mUserID))
				{
					this.friendDictionary_.Add(friendData.mUserID, friendData);
				}
			}
		}
		this.startLoad((Scene_InfoFriend.Panel)this.startIndex_);
		if (this.startIndex_ > 0)
		{
			base.StartCoroutine(this.setInitialState());
		}
	}

	/// <summary>
	/// Stops list-building coroutines so none touch this object once it is destroyed, and refreshes
	/// friend quests if the quest manager exists.
	/// </summary>
	private void OnDestroy()
	{
		base.StopAllCoroutines();
		if (QuestMng.exist())
		{
			QuestMng.instance.updateFriendQuest();
		}
		GameContext.unloadAssets();
	}

	/// <summary>
	/// Waits one frame before selecting the starting tab, so the tab change happens after start-up
	/// has finished.
	/// </summary>
	private IEnumerator setInitialState()
	{
		yield return 0;
		this.panelTabs_[this.startIndex_].Value = true;
		yield break;
	}

	/// <summary>
	/// A panel's contents are built only once per screen. Opening a tab again just refreshes its
	/// warning. On a first load the warning is hidden (Panel.None) until the load coroutine ends
	/// and calls resetWarnMessage.
	/// </summary>
	private void startLoad(Scene_InfoFriend.Panel panel)
	{
		if (this.checkLoadFlag(panel))
		{
			this.createWarnMessage(panel);
		}
		else
		{
			this.setLoadFlag(panel);
			this.createWarnMessage(Scene_InfoFriend.Panel.None);
			switch (panel)
			{
			case Scene_InfoFriend.Panel.List:
				base.StartCoroutine(this.loadFriends());
				break;
			case Scene_InfoFriend.Panel.Message:
				// True means the message headers in GameContext are already current, so the list
				// is built from them directly. Otherwise SeqGetMessage fetches them and
				// OnFinishGetMessage builds the list. That object is not held in seq_, so other
				// actions are not blocked while it runs.
				if (this.requestBeFriendUpdated_)
				{
					_NetTask.UserData mUserData = GameContext.instance.mUserData;
					base.StartCoroutine(this.setMessages(mUserData.mMessageHeadersLen, mUserData.mMessageHeaders));
				}
				else
				{
					this.requestBeFriendUpdated_ = true;
					GameObject seqObject = new GameObject("SeqGetMessage");
					seqObject.transform.parent = base.transform;
					SeqGetMessage seqGetMessage = seqObject.AddComponent<SeqGetMessage>();
					seqGetMessage.set(new SeqGetMessage.OnFinishDelegate(this.OnFinishGetMessage));
				}
				break;
			case Scene_InfoFriend.Panel.Race:
				// A race ID of 0 means there is no last race, so only the empty-race warning is
				// shown.
				if (GameContext.instance.mUserData.mLastRaceResult.mRaceID != 0u)
				{
					base.StartCoroutine(this.updateRaceResult());
				}
				else
				{
					this.createWarnMessage(Scene_InfoFriend.Panel.Race);
				}
				break;
			case Scene_InfoFriend.Panel.Search:
				// Search has nothing to preload; its list fills only when a search finishes.
				this.createWarnMessage(panel);
				break;
			case Scene_InfoFriend.Panel.Sign:
				{
					_NetTask.UserData mUserData2 = GameContext.instance.mUserData;
					// Opening the Sign panel counts the received bravo messages as seen: the count
					// is cleared and the badge is hidden before the entries load.
					if (mUserData2.mBravoInfo.mMsgNum > 0u)
					{
						mUserData2.mBravoInfo.mMsgNum = 0u;
						this.hasBravoFlag_.SetActive(false);
					}
					base.StartCoroutine(this.loadSigns());
					break;
				}
			}
		}
	}

	/// <summary>
	/// Builds the title line from the race program, when one is found for the race ID, and then
	/// overrides parts of it by category. For category 16 the grade is left out. Some categories
	/// replace the name with a fixed label and clear the grade, 13 only tints the title, and 17 to
	/// 19 use the program's short name. A name still empty after this falls back to the name stored
	/// with the result.
	/// </summary>
	private IEnumerator updateRaceResult()
	{
		yield return 0;
		_NetTask.UserData userData = GameContext.instance.mUserData;
		string gradeName = string.Empty;
		string raceName = string.Empty;
		string groundName = string.Empty;
		string inOutName = string.Empty;
		string distName = string.Empty;
		string courseName = string.Empty;
		DOCMParam.RaceProgram raceProgram = null;
		if (GameContext.instance.mRaceParam.TryGetRaceProgram(userData.mLastRaceResult.mRaceID, out raceProgram))
		{
			if (userData.mLastRaceResult.mCategory != 16)
			{
				gradeName = DOCMStringUtil.getGradeTypeStr(raceProgram.mRaceGrade, raceProgram.mJpnFlag);
			}
			groundName = DOCMStringUtil.getGroundTypeStr(raceProgram.mGroundType, (int)raceProgram.mCourseID);
			inOutName = DOCMStringUtil.getInOutTypeStr((DOCMParam.INOUT_TYPE)raceProgram.mInOutType);
			distName = raceProgram.mDistance + "m";
			courseName = raceProgram.mCourseName;
		}
		switch (userData.mLastRaceResult.mCategory)
		{
		case 8:
			gradeName = string.Empty;
			raceName = "フレンドレース";
			break;
		case 9:
			gradeName = string.Empty;
			raceName = "スペシャルレース";
			break;
		case 10:
			gradeName = string.Empty;
			raceName = "頂上決定戦";
			break;
		case 12:
			gradeName = string.Empty;
			raceName = "イベント限定レース";
			break;
		case 33:
			gradeName = string.Empty;
			raceName = "初心者レース";
			break;
		case 34:
			gradeName = string.Empty;
			raceName = "収集レース";
			break;
		case 13:
			this.raceName_.Color = new Color(245f / 255f, 151f / 255f, 151f / 255f);
			break;
		case 17:
		case 18:
		case 19:
			if (raceProgram != null)
			{
				raceName = raceProgram.mRaceNameShort;
			}
			break;
		}
		if (string.IsNullOrEmpty(raceName))
		{
			if (!string.IsNullOrEmpty(userData.mLastRaceResult.mRaceName))
			{
				raceName = userData.mLastRaceResult.mRaceName;
			}
		}
		string text = string.Format("{0} {1} 結果 {2}{3} {4} {5}", new object[]
		{
			gradeName,
			raceName,
			groundName,
			distName,
			inOutName,
			courseName
		});
		DOCMStringUtil.raceNameAutoScale(text, this.raceName_.gameObject, 27);
		this.raceName_.Text = text;
		// Sorts the stored result array in place, so the user data itself ends up in rank order.
		Sort.introsort<_NetTask.LastRaceResultOne>(userData.mLastRaceResult.mResult, userData.mLastRaceResult.mResult.Length, new Sort.CmpFunc<_NetTask.LastRaceResultOne>(this.RaceResultCmpFunc));
		UIScrollList scroll = this.scrolls_[2];
		CustomSlider slider = scroll.GetComponent<CustomSlider>();
		uint myUserID = userData.mUserID;
		_NetTask.LastRaceResultOne[] mResult = userData.mLastRaceResult.mResult;
		for (int i = 0; i < mResult.Length; i++)
		{
			_NetTask.LastRaceResultOne raceResult = mResult[i];
			GameObject obj = UnityEngine.Object.Instantiate(this.lastRaceResultEntryPrefab_) as GameObject;
			// Row type: the player's own ID gives Mine, ID 0 gives CPU, an ID in friendDictionary_
			// gives Friend, and any other ID gives Rival.
			InfoLastRaceResultEntry.Type type = InfoLastRaceResultEntry.Type.CPU;
			if (raceResult.mUserID == myUserID)
			{
				type = InfoLastRaceResultEntry.Type.Mine;
			}
			else if (raceResult.mUserID != 0u)
			{
				if (this.friendDictionary_.ContainsKey(raceResult.mUserID))
				{
					type = InfoLastRaceResultEntry.Type.Friend;
				}
				else
				{
					type = InfoLastRaceResultEntry.Type.Rival;
				}
			}
			obj.GetComponent<InfoLastRaceResultEntry>().set(raceResult, this, userData.mLastRaceResult.mTime, type);
			scroll.AddItem(obj);
			slider.setSliderSize();
			// Adds one row per frame and resizes the slider after each one, so the list grows
			// across frames rather than all in one frame.
			yield return 0;
		}
		this.resetWarnMessage(Scene_InfoFriend.Panel.Race);
		yield break;
	}

	/// <summary>
	/// Runs after a friend request succeeds. Race rows with this user ID are reclassified against
	/// the current friendDictionary_, and the first matching search row is marked as requested.
	/// </summary>
	private void updateRequested(uint userID)
	{
		UIScrollList scroll = this.scrolls_[2];
		_NetTask.UserData mUserData = GameContext.instance.mUserData;
		uint mUserID = mUserData.mUserID;
		for (int i = 0; i < scroll.Count; i++)
		{
			InfoLastRaceResultEntry component = scroll.GetItem(i).gameObject.GetComponent<InfoLastRaceResultEntry>();
			if (component.Data.mUserID == userID)
			{
				InfoLastRaceResultEntry.Type type = InfoLastRaceResultEntry.Type.CPU;
				if (userID == mUserID)
				{
					type = InfoLastRaceResultEntry.Type.Mine;
				}
				else if (userID != 0u)
				{
					if (this.friendDictionary_.ContainsKey(userID))
					{
						type = InfoLastRaceResultEntry.Type.Friend;
					}
					else
					{
						type = InfoLastRaceResultEntry.Type.Rival;
					}
				}
				component.updateType(type);
			}
		}
		scroll = this.scrolls_[3];
		for (int i = 0; i < scroll.Count; i++)
		{
			FriendListEntry entry = scroll.GetItem(i).gameObject.GetComponent<FriendListEntry>();
			if (entry.FriendData.mUserID == userID)
			{
				entry.setRequested();
				break;
			}
		}
	}

	/// <summary>
	/// Only the panel currently on screen may change the shared warning object, so a load finishing
	/// in the background does not overwrite another tab's warning.
	/// </summary>
	private void resetWarnMessage(Scene_InfoFriend.Panel panel)
	{
		if (null != this.panelManager_.CurrentPanel && this.panelManager_.CurrentPanel.index == (int)panel)
		{
			this.createWarnMessage(panel);
		}
	}

	/// <summary>
	/// Stops the BGM with stopOverScene before the screen object is destroyed; OnDestroy then
	/// handles coroutines, quests and asset unloading.
	/// </summary>
	public void destroy()
	{
		if (null != this.bgm_)
		{
			this.bgm_.stopOverScene();
			this.bgm_ = null;
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Closing is refused while a sequence runs. Otherwise it undoes what Start hid: the 3D view,
	/// the camera lock and the common menu.
	/// </summary>
	private void OnClickClose(IUIObject obj)
	{
		if (null == this.seq_)
		{
			this.destroy();
			MainMenuCamera.Visible3D(true);
			MainMenuCamera.LockCamera(false);
			Scene_CommonMenu.SetVisible(true);
		}
	}

	private void OnClickPanelTab(IUIObject obj)
	{
		UIPanelTab panelTab = obj as UIPanelTab;
		if (null == panelTab)
		{
			return;
		}
		// The tab's panel index is cast straight to Panel, so tab order must match the enum order.
		Scene_InfoFriend.Panel panel = (Scene_InfoFriend.Panel)panelTab.panel.index;
		if (panel == Scene_InfoFriend.Panel.Race)
		{
			QuestMng.instance.SetQuestClearFlag(_NetTask.QUEST_ID.QUEST_NONE);
		}
		this.startLoad(panel);
	}

	/// <summary>
	/// Returns null without opening a dialog while a sequence is running, so callers must check the
	/// result before using it.
	/// </summary>
	private FriendInfoDialog showFriendInfoDialog(uint friendID, FriendInfoDialog.FromType fromType, _NetTask.APOLLO_FRIEND_REQ_TYPE type)
	{
		if (this.seq_ == null)
		{
			GameObject dialogObject = UnityEngine.Object.Instantiate(this.friendInfoDialogPrefab_) as GameObject;
			dialogObject.transform.parent = base.transform;
			dialogObject.transform.localPosition = Scene_InfoFriend.FriendInfoDialogPos;
			FriendInfoDialog component = dialogObject.GetComponent<FriendInfoDialog>();
			component.set(friendID, type, fromType, this);
			return component;
		}
		return null;
	}

	public void OnClickVisit(_NetTask.LastRaceResultOne result)
	{
		this.showFriendInfoDialog(result.mUserID, FriendInfoDialog.FromType.None, _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_FROM_LAST_RACE);
	}

	public void OnClickVisit(FriendListEntry listEntry, _NetTask.APOLLO_FRIEND_REQ_TYPE type)
	{
		FriendInfoDialog friendInfoDialog = this.showFriendInfoDialog(listEntry.FriendData.mUserID, FriendInfoDialog.FromType.None, type);
		if (null != friendInfoDialog)
		{
			friendInfoDialog.set(listEntry);
		}
	}

	public void OnClickVisit(_NetTask.MessageHeader data, _NetTask.APOLLO_FRIEND_REQ_TYPE type)
	{
		// Only friend-request messages open the dialog as FromRequest; every other message type
		// opens it as None.
		FriendInfoDialog.FromType fromType = (data.mMessageType != _NetTask.MESSAGE_TYPE.REQUEST_BE_MY_FRIEND) ? FriendInfoDialog.FromType.None : FriendInfoDialog.FromType.FromRequest;
		this.showFriendInfoDialog(data.mFrom, fromType, type);
	}

	public void OnClickVisit(_NetTask.BravoData data, _NetTask.APOLLO_FRIEND_REQ_TYPE type)
	{
		this.showFriendInfoDialog(data.mSendID, FriendInfoDialog.FromType.None, type);
	}

	/// <summary>
	/// Needs the friend list fully loaded, because SeqDeleteFriend calls back into
	/// removeFriendEntry to take the row off that list.
	/// </summary>
	public void OnClickDelete(_NetTask.FriendData data)
	{
		if (null == this.seq_ && this.checkLoadFinishFlag(Scene_InfoFriend.Panel.List))
		{
			this.seq_ = new GameObject("SeqDelete");
			this.seq_.transform.parent = base.transform;
			SeqDeleteFriend seqDeleteFriend = this.seq_.AddComponent<SeqDeleteFriend>();
			seqDeleteFriend.set(data, new ObjectUtil.OnFinishDelegate(this.OnFinishSeq), new SeqDeleteFriend.RemoveEntryDelegate(this.removeFriendEntry));
		}
	}

	/// <summary>
	/// Removes the first list row with the deleted user's ID and drops the ID from
	/// friendDictionary_ and the count. The count still updates even if no row matched.
	/// </summary>
	private void removeFriendEntry(_NetTask.FriendData friend)
	{
		UIScrollList scroll = this.scrolls_[0];
		CustomSlider component = scroll.GetComponent<CustomSlider>();
		for (int i = 0; i < scroll.Count; i++)
		{
			FriendListEntry entry = scroll.GetItem(i).gameObject.GetComponent<FriendListEntry>();
			if (entry.FriendData.mUserID == friend.mUserID)
			{
				scroll.RemoveItem(i, true, true);
				component.setSliderSize();
				this.resetWarnMessage(Scene_InfoFriend.Panel.List);
				break;
			}
		}
		if (this.friendDictionary_.ContainsKey(friend.mUserID))
		{
			this.friendDictionary_.Remove(friend.mUserID);
		}
		this.updateNumFriends();
	}

	/// <summary>
	/// Completion callback for the delete and reply sequences; it destroys seq_ so new actions are
	/// accepted again.
	/// </summary>
	private void OnFinishSeq()
	{
		ObjectUtil.destroyGameObject(ref this.seq_);
	}

	/// <summary>
	/// Refuses once friendDictionary_ holds getMaxFriends() or more entries; for example, with a
	/// maximum of 30 and 30 friends it shows the full-friends dialog and returns false.
	/// </summary>
	private bool checkNumFriends()
	{
		GameContext instance = GameContext.instance;
		int maxFriends = instance.getMaxFriends();
		if (this.friendDictionary_.Count >= maxFriends)
		{
			CommonDialog.CommonDialogDB mCommonDialogDB = instance.mCommonDialogDB;
			mCommonDialogDB.createDialog(CommonDialog.ID.ConfirmFullFriendMine, new CommonDialog.OnClickButton(this.OnMaxFriends), true, -22f);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only an accepting reply is checked against the friend cap. The sequence needs both Message
	/// and List loaded, because its result removes a message row and may add a friend row.
	/// </summary>
	public void OnClickReplyMessage(_NetTask.MessageHeader message, _NetTask.MESSAGE_TYPE type)
	{
		if (type == _NetTask.MESSAGE_TYPE.REPLY_BE_MY_FRIEND_OK && !this.checkNumFriends())
		{
			return;
		}
		if (null == this.seq_ && this.checkLoadFinishFlag(Scene_InfoFriend.Panel.Message) && this.checkLoadFinishFlag(Scene_InfoFriend.Panel.List))
		{
			this.seq_ = new GameObject("SeqReply");
			this.seq_.transform.parent = base.transform;
			SeqReply seqReply = this.seq_.AddComponent<SeqReply>();
			seqReply.set(message, type, new ObjectUtil.OnFinishDelegate(this.OnFinishSeq), new SeqReply.OnResultDelegate(this.OnResultReplyMessage));
		}
	}

	/// <summary>
	/// Closes the dialog for any button index of 0 or more.
	/// </summary>
	private void OnMaxFriends(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			UnityEngine.Object.Destroy(dialog);
		}
	}

	/// <summary>
	/// Finds a friend in the user data that is not yet in friendDictionary_; if there are several,
	/// the last one found is used. It is inserted before the first row whose EXP is not higher, so
	/// a list with EXP 500, 300, 100 gets a new 300 at index 1. If no row qualifies, it is
	/// appended.
	/// </summary>
	private void updateFriendEntry()
	{
		_NetTask.FriendData friendData = null;
		_NetTask.FriendData[] mFriendData = GameContext.instance.mUserData.mFriendData;
		for (int i = 0; i < mFriendData.Length; i++)
		{
			_NetTask.FriendData friend = mFriendData[i];
			if (friend.mUserID != 0u)
			{
				if (!this.friendDictionary_.ContainsKey(friend.mUserID))
				{
					friendData = friend;
				}
			}
		}
		if (friendData != null)
		{
			this.friendDictionary_.Add(friendData.mUserID, friendData);
			UIScrollList scroll = this.scrolls_[0];
			CustomSlider component = scroll.GetComponent<CustomSlider>();
			GameObject entryObject = null;
			for (int i = 0; i < scroll.Count; i++)
			{
				FriendListEntry entry = scroll.GetItem(i).gameObject.GetComponent<FriendListEntry>();
				if (entry.FriendData.mEXP <= friendData.mEXP)
				{
					entryObject = (UnityEngine.Object.Instantiate(this.friendEntryPrefab_) as GameObject);
					FriendListEntry newEntry = entryObject.GetComponent<FriendListEntry>();
					newEntry.setFriendData(friendData, _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_NONE, this);
					Texture2D texture = IconCaches.instance.find(friendData.mUserID);
					newEntry.setIconTexture(texture);
					scroll.InsertItem(entryObject.GetComponent<UIListItemContainer>(), i);
					component.setSliderSize();
					break;
				}
			}
			if (null == entryObject)
			{
				entryObject = (UnityEngine.Object.Instantiate(this.friendEntryPrefab_) as GameObject);
				FriendListEntry newEntry = entryObject.GetComponent<FriendListEntry>();
				newEntry.setFriendData(friendData, _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_NONE, this);
				Texture2D texture2 = IconCaches.instance.find(friendData.mUserID);
				newEntry.setIconTexture(texture2);
				scroll.AddItem(entryObject);
				component.setSliderSize();
			}
			this.updateNumFriends();
		}
	}

	/// <summary>
	/// Removes the answered message's row by message ID and recomputes the request badge from what
	/// remains. An accepted request also adds the new friend row and refreshes the List warning.
	/// </summary>
	private void OnResultReplyMessage(_NetTask.MessageHeader target, _NetTask.MESSAGE_TYPE type)
	{
		UIScrollList scroll = this.scrolls_[1];
		CustomSlider component = scroll.GetComponent<CustomSlider>();
		for (int i = 0; i < scroll.Count; i++)
		{
			MailListEntry entry = scroll.GetItem(i).gameObject.GetComponent<MailListEntry>();
			if (entry.Message.mMessageID == target.mMessageID)
			{
				scroll.RemoveItem(i, true, true);
				component.setSliderSize();
				this.resetWarnMessage(Scene_InfoFriend.Panel.Message);
				break;
			}
		}
		this.resetFriendRequestFlag();
		if (type == _NetTask.MESSAGE_TYPE.REPLY_BE_MY_FRIEND_OK)
		{
			this.updateFriendEntry();
			this.resetWarnMessage(Scene_InfoFriend.Panel.List);
		}
	}

	/// <summary>
	/// Passes the current friend count along with the target's details. The returned object is not
	/// stored here; each caller stores it in seq_.
	/// </summary>
	private GameObject createBeFriendRequest(uint id, string name, string twitterID, uint exp, _NetTask.APOLLO_FRIEND_REQ_TYPE type, uint bravoSendPoint, ulong lastPlay, FriendRequestBeFriend.OnFinish onFinishDelegate)
	{
		GameObject seqObject = new GameObject("SeqRequest");
		seqObject.transform.parent = base.transform;
		FriendRequestBeFriend friendRequestBeFriend = seqObject.AddComponent<FriendRequestBeFriend>();
		friendRequestBeFriend.set(id, name, twitterID, exp, this.friendDictionary_.Count, type, bravoSendPoint, lastPlay, onFinishDelegate);
		return seqObject;
	}

	public void OnRequestBeFriend(_NetTask.LastRaceResultOne raceResult)
	{
		if (null == this.seq_ && this.checkLoadFinishFlag(Scene_InfoFriend.Panel.List))
		{
			this.seq_ = this.createBeFriendRequest(raceResult.mUserID, raceResult.mUserName, raceResult.mTwitterID, 0u, _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_FROM_LAST_RACE, 0u, 0uL, new FriendRequestBeFriend.OnFinish(this.OnFinishRequestBeFriend));
			this.targetRaceResult_ = raceResult;
		}
	}

	public void OnRequestBeFriend(_NetTask.FriendData friend, _NetTask.APOLLO_FRIEND_REQ_TYPE type)
	{
		if (null == this.seq_ && this.checkLoadFinishFlag(Scene_InfoFriend.Panel.List))
		{
			this.seq_ = this.createBeFriendRequest(friend.mUserID, friend.mUserName, friend.mTwitterID, friend.mEXP, type, friend.mBravoSendPoint, friend.mLastPlay, new FriendRequestBeFriend.OnFinish(this.OnFinishRequestBeFriend));
			this.targetFriendData_ = friend;
		}
	}

	/// <summary>
	/// Unlike the other overloads, this one takes its completion delegate from the caller instead
	/// of using OnFinishRequestBeFriend.
	/// </summary>
	public void OnRequestBeFriend(_NetTask.VisitingData visitingData, ulong lastPlay, _NetTask.APOLLO_FRIEND_REQ_TYPE type, FriendRequestBeFriend.OnFinish onFinishDelegate)
	{
		if (null == this.seq_ && this.checkLoadFinishFlag(Scene_InfoFriend.Panel.List))
		{
			this.seq_ = this.createBeFriendRequest(visitingData.mFriendID, visitingData.mFriendName, visitingData.mTwitterID, visitingData.mEXP, type, visitingData.mSendBravoData.mSendID, lastPlay, onFinishDelegate);
			this.targetVisitingData_ = visitingData;
		}
	}

	/// <summary>
	/// Always releases seq_. On success it adds any new friend row and then refreshes the rows of
	/// whichever target was recorded, clearing each recorded target afterwards.
	/// </summary>
	public void OnFinishRequestBeFriend(GameObject seq, bool success)
	{
		ObjectUtil.destroyGameObject(ref this.seq_);
		if (success)
		{
			this.updateFriendEntry();
			if (this.targetRaceResult_ != null)
			{
				this.updateRequested(this.targetRaceResult_.mUserID);
				this.targetRaceResult_ = null;
			}
			if (this.targetFriendData_ != null)
			{
				this.updateRequested(this.targetFriendData_.mUserID);
				this.targetFriendData_ = null;
			}
			if (this.targetVisitingData_ != null)
			{
				this.updateRequested(this.targetVisitingData_.mFriendID);
				this.targetVisitingData_ = null;
			}
			this.resetWarnMessage(Scene_InfoFriend.Panel.List);
		}
	}

	/// <summary>
	/// Runs once SeqGetMessage has refreshed the user data; the headers are read from GameContext
	/// again so the fetched ones are used.
	/// </summary>
	private void OnFinishGetMessage(GameObject seq)
	{
		_NetTask.UserData mUserData = GameContext.instance.mUserData;
		UnityEngine.Object.Destroy(seq);
		base.StartCoroutine(this.setMessages(mUserData.mMessageHeadersLen, mUserData.mMessageHeaders));
	}

	/// <summary>
	/// Sorts the first headerCount headers newest first, then adds one row per frame, only for
	/// friend-request messages. Afterwards every request header in the whole array gets mFlags set
	/// to 1, and the request badge is recomputed from the row count.
	/// </summary>
	private IEnumerator setMessages(uint headerCount, _NetTask.MessageHeader[] headers)
	{
		Sort.introsort<_NetTask.MessageHeader>(headers, (int)headerCount, new Sort.CmpFunc<_NetTask.MessageHeader>(this.MessageHeaderCmpFunc));
		yield return 0;
		UIScrollList scroll = this.scrolls_[1];
		CustomSlider slider = scroll.GetComponent<CustomSlider>();
		GameObject obj = null;
		for (int i = 0; (long)i < (long)((ulong)headerCount); i++)
		{
			if (headers[i].mMessageType == _NetTask.MESSAGE_TYPE.REQUEST_BE_MY_FRIEND)
			{
				obj = (UnityEngine.Object.Instantiate(this.requestEntryPrefab_) as GameObject);
				obj.GetComponent<MailListEntry>().set(headers[i], this);
				scroll.AddItem(obj);
				slider.setSliderSize();
				yield return 0;
			}
		}
		foreach (_NetTask.MessageHeader current in headers)
		{
			if (current.mMessageType == _NetTask.MESSAGE_TYPE.REQUEST_BE_MY_FRIEND)
			{
				current.mFlags = 1u;
			}
		}
		this.resetFriendRequestFlag();
		this.setLoadFinishFlag(Scene_InfoFriend.Panel.Message);
		this.resetWarnMessage(Scene_InfoFriend.Panel.Message);
		yield break;
	}

	private void resetFriendRequestFlag()
	{
		this.hasFriendRequestFlag_.SetActive(this.scrolls_[1].Count > 0);
	}

	/// <summary>
	/// Counts received entries with a non-zero sender ID, then copies them into an array of exactly
	/// that size. That array is sorted newest first and shown one row per frame. Yields between the
	/// steps spread the work over several frames.
	/// </summary>
	private IEnumerator loadSigns()
	{
		_NetTask.UserData userData = GameContext.instance.mUserData;
		int count = 0;
		_NetTask.BravoData[] mRecvBravoData;
		for (int i = 0; i < (mRecvBravoData = userData.mRecvBravoData).Length; i++)
		{
			_NetTask.BravoData bravoData = mRecvBravoData[i];
			if (bravoData.mSendID != 0u)
			{
				count++;
			}
		}
		_NetTask.BravoData[] data = new _NetTask.BravoData[count];
		yield return 0;
		count = 0;
		for (int i = 0; i < (mRecvBravoData = userData.mRecvBravoData).Length; i++)
		{
			_NetTask.BravoData bravoData2 = mRecvBravoData[i];
			if (bravoData2.mSendID != 0u)
			{
				data[count] = bravoData2;
				count++;
			}
		}
		Sort.introsort<_NetTask.BravoData>(data, data.Length, new Sort.CmpFunc<_NetTask.BravoData>(this.BravoDataCmpFunc));
		yield return 0;
		UIScrollList scroll = this.scrolls_[4];
		CustomSlider slider = scroll.GetComponent<CustomSlider>();
		_NetTask.BravoData[] array = data;
		for (int i = 0; i < array.Length; i++)
		{
			_NetTask.BravoData bravo = array[i];
			GameObject obj = UnityEngine.Object.Instantiate(this.messageEntryPrefab_) as GameObject;
			obj.GetComponent<MailListEntry>().set(bravo, this);
			scroll.AddItem(obj);
			slider.setSliderSize();
			yield return 0;
		}
		this.setLoadFinishFlag(Scene_InfoFriend.Panel.Sign);
		this.resetWarnMessage(Scene_InfoFriend.Panel.Sign);
		yield break;
	}

	/// <summary>
	/// The array is sized from friendDictionary_.Count and filled with the user data's non-zero
	/// IDs, then sorted by EXP, highest first. Each row takes its icon from IconCaches by user ID
	/// and is added one per frame.
	/// </summary>
	private IEnumerator loadFriends()
	{
		_NetTask.UserData userData = GameContext.instance.mUserData;
		_NetTask.FriendData[] mFriendData;
		_NetTask.FriendData[] data = new _NetTask.FriendData[this.friendDictionary_.Count];
		yield return 0;
		int count = 0;
		for (int i = 0; i < (mFriendData = userData.mFriendData).Length; i++)
		{
			_NetTask.FriendData friend = mFriendData[i];
			if (friend.mUserID != 0u)
			{
				data[count] = friend;
				count++;
			}
		}
		Sort.introsort<_NetTask.FriendData>(data, data.Length, new Sort.CmpFunc<_NetTask.FriendData>(this.FriendDataCmpFunc));
		yield return 0;
		IconCaches iconCaches = IconCaches.instance;
		Texture2D icon = null;
		UIScrollList scroll = this.scrolls_[0];
		CustomSlider slider = scroll.GetComponent<CustomSlider>();
		count = 0;
		_NetTask.FriendData[] array = data;
		for (int i = 0; i < array.Length; i++)
		{
			_NetTask.FriendData friend = array[i];
			GameObject obj = UnityEngine.Object.Instantiate(this.friendEntryPrefab_) as GameObject;
			FriendListEntry entry = obj.GetComponent<FriendListEntry>();
			entry.setFriendData(friend, _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_NONE, this);
			icon = iconCaches.find(friend.mUserID);
			entry.setIconTexture(icon);
			scroll.AddItem(obj);
			slider.setSliderSize();
			count++;
			yield return 0;
		}
		this.setLoadFinishFlag(Scene_InfoFriend.Panel.List);
		this.resetWarnMessage(Scene_InfoFriend.Panel.List);
		yield break;
	}

	/// <summary>
	/// An empty search field shows an error dialog and starts no sequence.
	/// </summary>
	private void OnClickSearch(IUIObject obj)
	{
		if (null == this.seq_)
		{
			string text = this.textFieldSearch_.Text;
			if (!string.IsNullOrEmpty(text))
			{
				this.seq_ = new GameObject("SeqSearch");
				this.seq_.transform.parent = base.transform;
				SeqSearchFriend seqSearchFriend = this.seq_.AddComponent<SeqSearchFriend>();
				seqSearchFriend.set(text, _NetTask.SEARCH_USER_TYPE.SEARCH_USER_TYPE_NAME, new SeqSearchFriend.OnFinish(this.OnFinishSearchFriend));
			}
			else
			{
				CommonError.createDialog(CommonError.Error.EmptyName, new CommonDialog.OnClickButton(this.OnClickError));
			}
		}
	}

	private void OnClickSearchRecommend(IUIObject obj)
	{
		if (null == this.seq_)
		{
			// Recommendation search sends an empty query with the recommend type and shares the
			// name search's callback.
			this.seq_ = new GameObject("SeqSearch");
			this.seq_.transform.parent = base.transform;
			SeqSearchFriend seqSearchFriend = this.seq_.AddComponent<SeqSearchFriend>();
			seqSearchFriend.set(string.Empty, _NetTask.SEARCH_USER_TYPE.SEARCH_USER_TYPE_RECOMMEND, new SeqSearchFriend.OnFinish(this.OnFinishSearchFriend));
		}
	}

	/// <summary>
	/// Replaces the whole search list. A null result only clears it. Rows are skipped for ID 0, for
	/// the player's own ID and for users already in friendDictionary_. Setting onceSearched_ lets
	/// an empty result show the search warning.
	/// </summary>
	private void OnFinishSearchFriend(_NetTask.FriendData[] friends, _NetTask.APOLLO_FRIEND_REQ_TYPE type)
	{
		UIScrollList scroll = this.scrolls_[3];
		CustomSlider component = scroll.GetComponent<CustomSlider>();
		if (friends != null)
		{
			scroll.ClearList(true);
			Sort.introsort<_NetTask.FriendData>(friends, friends.Length, new Sort.CmpFunc<_NetTask.FriendData>(this.FriendDataCmpFunc));
			uint mUserID = GameContext.instance.mUserData.mUserID;
			for (int i = 0; i < friends.Length; i++)
			{
				_NetTask.FriendData friendData = friends[i];
				if (friendData.mUserID != 0u)
				{
					if (friendData.mUserID != mUserID)
					{
						if (!this.friendDictionary_.ContainsKey(friendData.mUserID))
						{
							GameObject entryObject = UnityEngine.Object.Instantiate(this.friendEntryPrefab_) as GameObject;
							FriendListEntry entry = entryObject.GetComponent<FriendListEntry>();
							entry.setFriendDataOnSearch(friendData, type, this);
							scroll.AddItem(entryObject);
						}
					}
				}
			}
		}
		else
		{
			scroll.ClearList(true);
		}
		component.setSliderSize();
		this.onceSearched_ = true;
		this.resetWarnMessage(Scene_InfoFriend.Panel.Search);
		ObjectUtil.destroyGameObject(ref this.seq_);
	}

	private void OnClickError(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			UnityEngine.Object.Destroy(dialog);
		}
	}

	/// <summary>
	/// panel selects the scroll to search, so it must be a panel whose rows are FriendListEntry.
	/// fromID is written into the first matching row's mBravoSendPoint before that row's display is
	/// refreshed.
	/// </summary>
	public void setBravoStatus(uint id, uint fromID, Scene_InfoFriend.Panel panel)
	{
		UIScrollList scroll = this.scrolls_[(int)panel];
		for (int i = 0; i < scroll.Count; i++)
		{
			FriendListEntry component = scroll.GetItem(i).gameObject.GetComponent<FriendListEntry>();
			if (component.FriendData.mUserID == id)
			{
				component.FriendData.mBravoSendPoint = fromID;
				component.setBravoStatus();
				break;
			}
		}
	}

	public bool findVisitingData(uint id, out Scene_InfoFriend.FriendVisitingData data)
	{
		return Scene_InfoFriend.visitingDataDictionary_.TryGetValue(id, out data);
	}

	/// <summary>
	/// Inserts the data, or overwrites it when the ID is already cached.
	/// </summary>
	public void addVisitingData(uint id, Scene_InfoFriend.FriendVisitingData data)
	{
		if (Scene_InfoFriend.visitingDataDictionary_.ContainsKey(id))
		{
			Scene_InfoFriend.visitingDataDictionary_[id] = data;
		}
		else
		{
			Scene_InfoFriend.visitingDataDictionary_.Add(id, data);
		}
	}

	public bool findFriendData(uint id, out _NetTask.FriendData data)
	{
		return this.friendDictionary_.TryGetValue(id, out data);
	}

	/// <summary>
	/// Creates the single shared warning object once and reuses it for every panel.
	/// </summary>
	private void createWarnObj()
	{
		if (null == this.warnMessage_)
		{
			this.warnMessage_ = (UnityEngine.Object.Instantiate(this.warnMessagePrefab_) as GameObject);
			this.warnMessage_.transform.parent = base.transform;
			this.warnMessage_.transform.localPosition = Scene_InfoFriend.WarnPos;
		}
	}

	/// <summary>
	/// For each panel the warning is shown, with that panel's text, only when the panel's scroll is
	/// empty. Search also stays hidden until a search has run. Panel.None and any other value hide
	/// it.
	/// </summary>
	private void createWarnMessage(Scene_InfoFriend.Panel panel)
	{
		this.createWarnObj();
		switch (panel)
		{
		case Scene_InfoFriend.Panel.List:
			if (this.scrolls_[(int)panel].Count > 0)
			{
				this.warnMessage_.SetActive(false);
			}
			else
			{
				this.warnMessage_.SetActive(true);
				this.warnMessage_.GetComponent<CommonWarning>().set(CommonWarning.KeyID.FriendList, null, CommonWarning.ButtonType.None, 0, false);
			}
			break;
		case Scene_InfoFriend.Panel.Message:
			if (this.scrolls_[(int)panel].Count > 0)
			{
				this.warnMessage_.SetActive(false);
			}
			else
			{
				this.warnMessage_.SetActive(true);
				this.warnMessage_.GetComponent<CommonWarning>().set(CommonWarning.KeyID.WarnMail, null, CommonWarning.ButtonType.None, 0, false);
			}
			break;
		case Scene_InfoFriend.Panel.Race:
			if (this.scrolls_[(int)panel].Count > 0)
			{
				this.warnMessage_.SetActive(false);
			}
			else
			{
				this.warnMessage_.SetActive(true);
				this.warnMessage_.GetComponent<CommonWarning>().set(CommonWarning.KeyID.WarnRace, null, CommonWarning.ButtonType.None, 0, false);
			}
			break;
		case Scene_InfoFriend.Panel.Search:
			if (this.scrolls_[(int)panel].Count > 0 || !this.onceSearched_)
			{
				this.warnMessage_.SetActive(false);
			}
			else
			{
				this.warnMessage_.SetActive(true);
				this.warnMessage_.GetComponent<CommonWarning>().set(CommonWarning.KeyID.WarnSearch, null, CommonWarning.ButtonType.None, 0, false);
			}
			break;
		case Scene_InfoFriend.Panel.Sign:
			if (this.scrolls_[(int)panel].Count > 0)
			{
				this.warnMessage_.SetActive(false);
			}
			else
			{
				this.warnMessage_.SetActive(true);
				this.warnMessage_.GetComponent<CommonWarning>().set(CommonWarning.KeyID.FriendSign, null, CommonWarning.ButtonType.None, 0, false);
			}
			break;
		default:
			this.warnMessage_.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Returns a fetch task only when more than 11 minutes have passed since the last recorded
	/// fetch, or when the clock reads earlier than that time. For example, after 5 minutes it
	/// returns null and after 12 it returns a task. A task resets the recorded time to now, and
	/// callers must handle the null result.
	/// </summary>
	public static _NetTask.TaskBase createFriendUpdateTask()
	{
		DateTime localNow = DOCMTimeUtil.getLocalNow();
		TimeSpan timeSpan = localNow - GameContext.instance.mFriendUpdateTime;
		_NetTask.TaskBase result = null;
		double totalMinutes = timeSpan.TotalMinutes;
		if (totalMinutes < 0.0 || 11.0 < totalMinutes)
		{
			GameContext.instance.mFriendUpdateTime = localNow;
			_NetTask.FetchFriendDataReqPacket fetchFriendDataReqPacket = new _NetTask.FetchFriendDataReqPacket();
			_NetTask.UserData mUserData = GameContext.instance.mUserData;
			fetchFriendDataReqPacket.mUserID = mUserData.mUserID;
			result = new _NetTask.TaskBase(fetchFriendDataReqPacket);
		}
		return result;
	}

	/// <summary>
	/// Values are used both as tab panel indices and as scrolls_ indices (List 0 to Sign 4); None
	/// is used only to hide the warning.
	/// </summary>
	public enum Panel
	{
		List,
		Message,
		Race,
		Search,
		Sign,
		None
	}

	/// <summary>
	/// time_ holds a DateTime binary value that resetVisitingDataDictionary uses to expire the
	/// entry after ten minutes.
	/// </summary>
	public struct FriendVisitingData
	{
		public long time_;

		public _NetTask.VisitingData visitingData_;
	}
}
