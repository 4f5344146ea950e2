/*
 * Shows a profile dialog for another player and fills it from visiting data that is either reused
 * from a caller-supplied cache or fetched over the network. One of the public set overloads must
 * run first: it records where the dialog came from and which callbacks to use, and Start then
 * reads those fields to decide which buttons get handlers. A fetch runs as a SeqVisitData pumped
 * by a coroutine, and its result callback stores a timestamped copy through the add delegate
 * before the private set fills the view. Buttons branch to bravo sending, friend requests, club
 * details, additive horse or race list scenes, or a farm visit.
 */
using System;
using System.Collections;
using UnityEngine;

public class FriendInfoDialog : PlayDataBase
{
	public enum FromType
	{
		None,
		FromRequest,
		FromClub
	}

	/// <summary>
	/// Lets the owner look up cached visiting data by user ID; returning true hands back an entry
	/// whose time_ the set overloads check for age.
	/// </summary>
	public delegate bool FindVisitingData(uint id, out Scene_InfoFriend.FriendVisitingData data);

	public delegate void AddVisitingData(uint id, Scene_InfoFriend.FriendVisitingData data);

	public delegate void OnLoadIcon(uint id, Texture2D icon);

	/// <summary>
	/// Cache lifetime in seconds; the set overloads compare against the same 600 written inline.
	/// </summary>
	public const float UpdateSec = 600f;

	public GameObject seqBravoPrefab_;

	public GameObject clubDetailInfoPrefab_;

	public GameObject content_;

	public UIButton visit_;

	public UIButton horseList_;

	public UIButton raceList_;

	public UIButton sendBravo_;

	public UIButton clubInfo_;

	public UIButton close_;

	public UIButton request_;

	public GameObject weeklyBar_;

	private global::_NetTask.VisitingData visitingData_;

	private SeqVisitData seqVisitData_;

	private FriendListEntry listEntry_;

	private GameObject seq_;

	private FromType fromType_;

	private global::_NetTask.APOLLO_FRIEND_REQ_TYPE type_;

	private Scene_InfoFriend parent_;

	private FindVisitingData findVisitingDataDelegate_;

	private AddVisitingData addVisitingDataDelegate_;

	private ObjectUtil.OnFinishDelegate onClickCloseDelegate_;

	private OnLoadIcon onLoadIcon_;

	/// <summary>
	/// Fills every view element from freshly obtained data and ends by calling OnEnable to refresh
	/// the weekly bar and club button. It clears seqVisitData_, which unblocks OnClickClose. The
	/// icon is taken from IconCaches by friend ID, then from the club member cache when opened from
	/// a club. It is downloaded by getIcon only when it is missing from both and the dialog is not
	/// a club view of the player's own club.
	/// </summary>
	private void set(global::_NetTask.VisitingData visitingData)
	{
		seqVisitData_ = null;
		visitingData_ = visitingData;
		set(visitingData_.mFriendName, visitingData_.mUserComment, visitingData_.mFriendID, visitingData_.mPlayData, visitingData_.mFriendNum, visitingData_.mEXP);
		setFriendMax((int)visitingData_.mFriendNumMax);
		if ((bool)ownerRank_)
		{
			ownerRank_.transform.parent = content_.transform;
		}
		if (visitingData == null)
		{
			setClubInfo(default(global::_NetTask.CLUB_ROLL), null);
		}
		else
		{
			setClubInfo(visitingData_.mClubRoll, visitingData_.mClubInfo);
		}
		IconCaches instance = IconCaches.instance;
		Texture2D icon = instance.find(visitingData_.mFriendID);
		if (null == icon && fromType_ == FromType.FromClub)
		{
			icon = instance.findClubMemberIcon(visitingData_.mFriendID);
		}
		if (null != icon)
		{
			ObjectUtil.setTextureToSprite(icon_, icon);
			if (null != listEntry_)
			{
				listEntry_.setIconTexture(icon);
			}
		}
		else if (fromType_ != FromType.FromClub || visitingData_.mClubInfo.mClubID != GameContext.instance.mUserData.mClubInfo.mClubID)
		{
			StartCoroutine(getIcon());
		}
		OnEnable();
	}

	/// <summary>
	/// Enables the request button only when a parent exists, the ID is not in its friend list and
	/// the dialog did not come from a request. Without a parent, isFriend stays true, so the button
	/// is always disabled. A disabled button is pushed back to z 1 and loses its handler, and an
	/// enabled one comes forward to z -0.4.
	/// </summary>
	private void resetRequestButton(uint friendID)
	{
		Vector3 localPosition = request_.transform.localPosition;
		bool isFriend = true;
		if (null != parent_)
		{
			global::_NetTask.FriendData self_data;
			isFriend = parent_.findFriendData(friendID, out self_data);
		}
		if (isFriend || fromType_ == FromType.FromRequest)
		{
			request_.controlIsEnabled = false;
			request_.RemoveValueChangedDelegate(OnClickRequest);
			localPosition.z = 1f;
		}
		else
		{
			request_.controlIsEnabled = true;
			request_.SetValueChangedDelegate(OnClickRequest);
			localPosition.z = -0.4f;
		}
		request_.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Opens the dialog from the friend scene. A cache hit younger than 600 seconds is shown at
	/// once: an entry stored 300 seconds ago is reused, while one from 700 seconds ago causes a new
	/// fetch. Otherwise a SeqVisitData request is started and the dialog stays empty until
	/// OnResultSeqVisitData runs.
	/// </summary>
	public void set(uint friendID, global::_NetTask.APOLLO_FRIEND_REQ_TYPE type, FromType fromType, Scene_InfoFriend parent)
	{
		parent_ = parent;
		visitingData_ = null;
		seq_ = null;
		fromType_ = fromType;
		type_ = type;
		resetRequestButton(friendID);
		setTouchText(false);
		if (null != parent_)
		{
			// The parent's lookup and store methods replace any delegates kept from an earlier
			// call.
			findVisitingDataDelegate_ = parent_.findVisitingData;
			addVisitingDataDelegate_ = parent_.addVisitingData;
		}
		Scene_InfoFriend.FriendVisitingData data;
		if (findVisitingDataDelegate_ != null && findVisitingDataDelegate_(friendID, out data))
		{
			DateTime d = DateTime.FromBinary(data.time_);
			if ((DateTime.UtcNow - d).TotalSeconds <= 600.0)
			{
				set(data.visitingData_);
				return;
			}
		}
		if (seqVisitData_ == null)
		{
			seqVisitData_ = new SeqVisitData();
		}
		seqVisitData_.set(GameContext.instance.mUserData.mUserID, friendID, OnResultSeqVisitData);
		StartCoroutine(getVisitingData(seqVisitData_));
	}

	/// <summary>
	/// Club variant with no parent: it always sets fromType_ to FromClub, takes its cache
	/// delegates, close callback and icon callback from the caller, and otherwise follows the same
	/// cache-or-fetch path.
	/// </summary>
	public void set(uint userID, FindVisitingData findVisitingData, AddVisitingData addVisitingData, ObjectUtil.OnFinishDelegate onClickCloseDelegate, OnLoadIcon onLoadIcon)
	{
		parent_ = null;
		visitingData_ = null;
		seq_ = null;
		fromType_ = FromType.FromClub;
		type_ = default(global::_NetTask.APOLLO_FRIEND_REQ_TYPE);
		resetRequestButton(userID);
		setTouchText(false);
		findVisitingDataDelegate_ = findVisitingData;
		addVisitingDataDelegate_ = addVisitingData;
		onClickCloseDelegate_ = onClickCloseDelegate;
		onLoadIcon_ = onLoadIcon;
		Scene_InfoFriend.FriendVisitingData data;
		if (findVisitingDataDelegate_ != null && findVisitingDataDelegate_(userID, out data))
		{
			DateTime d = DateTime.FromBinary(data.time_);
			if ((DateTime.UtcNow - d).TotalSeconds <= 600.0)
			{
				set(data.visitingData_);
				return;
			}
		}
		if (seqVisitData_ == null)
		{
			seqVisitData_ = new SeqVisitData();
		}
		seqVisitData_.set(GameContext.instance.mUserData.mUserID, userID, OnResultSeqVisitData);
		StartCoroutine(getVisitingData(seqVisitData_));
	}

	public void set(FriendListEntry entry)
	{
		listEntry_ = entry;
	}

	/// <summary>
	/// On success, stamps the data with the current UTC time in DateTime binary form, the form the
	/// set overloads read back, and offers it to the add delegate. On failure without a parent, the
	/// dialog destroys itself and tells the ranking view the open failed. With a parent, it stays
	/// open and empty.
	/// </summary>
	private void OnResultSeqVisitData(bool success)
	{
		if (success)
		{
			Scene_InfoFriend.FriendVisitingData data;
			data.time_ = DateTime.UtcNow.ToBinary();
			data.visitingData_ = seqVisitData_.get();
			if (addVisitingDataDelegate_ != null)
			{
				addVisitingDataDelegate_(data.visitingData_.mFriendID, data);
			}
			set(seqVisitData_.get());
		}
		else if (null == parent_)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			OnCloseForRankingView(false);
		}
		// Clearing the sequence lets OnClickClose work again.
		seqVisitData_ = null;
	}

	/// <summary>
	/// Runs after set, because it reads fromType_ and parent_. Buttons that do not apply are pushed
	/// back to z 10 and get no handler: visit and club info in club views, visit and bravo without
	/// a parent, and bravo for request views.
	/// </summary>
	private void Start()
	{
		// Hidden while this dialog lives; OnDestroy makes it visible again.
		ClubBBSView.setVisible(false);
		horseList_.SetValueChangedDelegate(OnClickHorseList);
		raceList_.SetValueChangedDelegate(OnClickRaceList);
		close_.SetValueChangedDelegate(OnClickClose);
		clubInfo_.SetValueChangedDelegate(OnClickClub);
		if (fromType_ == FromType.FromClub)
		{
			ObjectUtil.setLocalPosZ(visit_.gameObject, 10f);
			ObjectUtil.setLocalPosZ(clubInfo_.gameObject, 10f);
			sendBravo_.SetValueChangedDelegate(OnClickBravo);
		}
		else if (null == parent_)
		{
			ObjectUtil.setLocalPosZ(visit_.gameObject, 10f);
			ObjectUtil.setLocalPosZ(sendBravo_.gameObject, 10f);
		}
		else
		{
			visit_.SetValueChangedDelegate(OnClickVisit);
			if (fromType_ == FromType.FromRequest)
			{
				ObjectUtil.setLocalPosZ(sendBravo_.gameObject, 10f);
			}
			else
			{
				sendBravo_.SetValueChangedDelegate(OnClickBravo);
			}
		}
		AudioDB mAudioDB = GameContext.instance.mAudioDB;
		AudioSource audioSource = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		visit_.soundOnClick = audioSource;
		horseList_.soundOnClick = audioSource;
		raceList_.soundOnClick = audioSource;
		sendBravo_.soundOnClick = audioSource;
		clubInfo_.soundOnClick = audioSource;
		close_.soundOnClick = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		truncateLevelIcon();
	}

	/// <summary>
	/// Detaching the delegate before forceTerm keeps an in-flight fetch from calling back into this
	/// destroyed dialog.
	/// </summary>
	private void OnDestroy()
	{
		if (seqVisitData_ != null)
		{
			seqVisitData_.setDelegate(null);
			seqVisitData_.forceTerm();
			seqVisitData_ = null;
			StopAllCoroutines();
		}
		ClubBBSView.setVisible(true);
	}

	/// <summary>
	/// Also runs when the dialog is reactivated after a horse or race list closes. With no data
	/// yet, the weekly bar and club button are both hidden.
	/// </summary>
	private void OnEnable()
	{
		if (visitingData_ == null)
		{
			weeklyBar_.SetActive(false);
			clubInfo_.gameObject.SetActive(false);
			return;
		}
		global::_NetTask.PlayData mPlayData = visitingData_.mPlayData;
		int ownerClass = DOCMParam.getOwnerClass(mPlayData);
		if (ownerClass >= 7)
		{
			weeklyBar_.SetActive(true);
		}
		else
		{
			weeklyBar_.SetActive(false);
		}
		if (DOCMParam.isClubMember(visitingData_.mClubRoll))
		{
			clubInfo_.gameObject.SetActive(true);
		}
		else
		{
			clubInfo_.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Advances the sequence once per frame until update reports it finished.
	/// </summary>
	private IEnumerator getVisitingData(SeqVisitData seq)
	{
		while (seq.update())
		{
			yield return 0;
		}
	}

	private void OnClickVisit(IUIObject obj)
	{
		if (visitingData_ != null)
		{
			CommonDialog.CommonDialogDB mCommonDialogDB = GameContext.instance.mCommonDialogDB;
			mCommonDialogDB.setString(CommonDialog.ParamID.OwnerName, visitingData_.mFriendName);
			mCommonDialogDB.createDialog(CommonDialog.ID.VisitFiendFarm, OnClickVisitDialog);
		}
	}

	/// <summary>
	/// The target scene receives the data and both callbacks through GameContext messages before it
	/// loads. Its start callback hides this dialog and its close callback shows it again.
	/// </summary>
	private void OnClickHorseList(IUIObject obj)
	{
		if (visitingData_ != null)
		{
			GameContext instance = GameContext.instance;
			instance.sendMessage(GameContext.MessageID.VisitingData, visitingData_);
			instance.sendMessage(GameContext.MessageID.StartCallback, new ObjectUtil.OnFinishDelegate(OnStartHorseList));
			instance.sendMessage(GameContext.MessageID.CloseCallback, new ObjectUtil.OnFinishDelegate(OnFinishHorseList));
			GameContext.loadSceneAdditive(GameContext.Scene.InfoHorse);
		}
	}

	private void OnStartHorseList()
	{
		base.gameObject.SetActive(false);
	}

	private void OnFinishHorseList()
	{
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Reuses the horse list hide and show callbacks for the race list scene.
	/// </summary>
	private void OnClickRaceList(IUIObject obj)
	{
		if (visitingData_ != null)
		{
			GameContext instance = GameContext.instance;
			instance.sendMessage(GameContext.MessageID.VisitingData, visitingData_);
			instance.sendMessage(GameContext.MessageID.StartCallback, new ObjectUtil.OnFinishDelegate(OnStartHorseList));
			instance.sendMessage(GameContext.MessageID.CloseCallback, new ObjectUtil.OnFinishDelegate(OnFinishHorseList));
			GameContext.loadSceneAdditive(GameContext.Scene.RaceList);
		}
	}

	/// <summary>
	/// Acts only when the player belongs to a club, meaning a nonzero club ID. The detail view is
	/// parented here at z -4, and content_ stays hidden until onFinishClubInfo runs.
	/// </summary>
	private void OnClickClub(IUIObject obj)
	{
		if (visitingData_ != null && visitingData_.mClubInfo.mClubID != 0)
		{
			GameContext instance = GameContext.instance;
			GameObject clubInfoObject = UnityEngine.Object.Instantiate(clubDetailInfoPrefab_);
			clubInfoObject.transform.parent = base.transform;
			ObjectUtil.setLocalPosZ(clubInfoObject, -4f);
			clubInfoObject.GetComponent<ClubMain>().set(null, visitingData_.mClubInfo, onFinishClubInfo);
			content_.SetActive(false);
		}
	}

	private void onFinishClubInfo(Texture2D clubIcon)
	{
		content_.SetActive(true);
	}

	/// <summary>
	/// Club views search the current user's own friend list. Other views ask the parent. If no
	/// entry is found, the enum's default value is returned.
	/// </summary>
	private global::_NetTask.FRIEND_STATUS getFriendStatus(global::_NetTask.VisitingData visitingData)
	{
		global::_NetTask.FRIEND_STATUS result = default(global::_NetTask.FRIEND_STATUS);
		if (fromType_ == FromType.FromClub)
		{
			global::_NetTask.UserData mUserData = GameContext.instance.mUserData;
			foreach (global::_NetTask.FriendData current in mUserData.mFriendData)
			{
				if (current.mUserID == visitingData.mFriendID)
				{
					result = current.mFriendStatus;
					break;
				}
			}
		}
		else
		{
			global::_NetTask.FriendData self_data;
			if ((bool)parent_ && parent_.findFriendData(visitingData.mFriendID, out self_data))
			{
				result = self_data.mFriendStatus;
			}
		}
		return result;
	}

	/// <summary>
	/// A non-null seq_ means a bravo sequence is already open, so repeated taps do nothing. A
	/// nonzero mSendID counts as a bravo already sent. For a player who is not a confirmed friend,
	/// that shows a warning instead, and a list entry whose mBravoSendPoint is still at most zero
	/// gets the sender ID copied in.
	/// </summary>
	private void OnClickBravo(IUIObject obj)
	{
		if (visitingData_ == null || null != seq_)
		{
			return;
		}
		global::_NetTask.FRIEND_STATUS friendStatus = getFriendStatus(visitingData_);
		bool hasSentBravo = visitingData_.mSendBravoData.mSendID != 0;
		if (friendStatus != global::_NetTask.FRIEND_STATUS.FRIEND_STATUS_CONFIRMED && hasSentBravo)
		{
			TextTable table = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
			CommonDialog.createInstance(false, true, false, null, table.get("WarnBravo0"), OnClickAlreadyBravo, null, null, true, -22f, true);
			if ((bool)listEntry_ && listEntry_.FriendData.mBravoSendPoint <= 0)
			{
				listEntry_.FriendData.mBravoSendPoint = visitingData_.mSendBravoData.mSendID;
				listEntry_.updateBravoStatus();
			}
			return;
		}
		seq_ = UnityEngine.Object.Instantiate(seqBravoPrefab_);
		seq_.transform.parent = base.transform;
		// The sequence is raised to y 60 when a bravo was already sent, otherwise it sits at y 0.
		float y = (!hasSentBravo) ? 0f : 60f;
		seq_.transform.localPosition = new Vector3(0f, y, -5f);
		seq_.GetComponent<SeqBravo>().set(visitingData_.mFriendName, visitingData_.mFriendID, friendStatus, visitingData_.mSendBravoData.mSendID, OnFinishBravo);
	}

	private void OnClickAlreadyBravo(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			UnityEngine.Object.Destroy(dialog);
			OnFinishBravo(success: false);
		}
	}

	/// <summary>
	/// On success, the current user's ID becomes the sender, and both the parent's search and list
	/// panels are updated. seq_ is destroyed in either case, so another bravo can start.
	/// </summary>
	private void OnFinishBravo(bool success)
	{
		if (success)
		{
			if (visitingData_ != null)
			{
				uint mUserID = GameContext.instance.mUserData.mUserID;
				visitingData_.mSendBravoData.mSendID = mUserID;
				if ((bool)parent_)
				{
					parent_.setBravoStatus(visitingData_.mFriendID, mUserID, Scene_InfoFriend.Panel.Search);
					parent_.setBravoStatus(visitingData_.mFriendID, mUserID, Scene_InfoFriend.Panel.List);
				}
			}
			if (null != listEntry_)
			{
				listEntry_.updateBravoStatus();
			}
		}
		ObjectUtil.destroyGameObject(ref seq_);
	}

	/// <summary>
	/// Looks up the ranking scene root by name and does nothing if that scene is not loaded.
	/// </summary>
	private void OnCloseForRankingView(bool success)
	{
		GameObject rankingRoot = GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.Ranking]);
		if (null != rankingRoot)
		{
			rankingRoot.GetComponent<RankingView>().OnCloseFriendInfo(success);
		}
	}

	/// <summary>
	/// Ignored while a fetch is pending. Unity defers Destroy until the end of the frame, so the
	/// callbacks below still run.
	/// </summary>
	private void OnClickClose(IUIObject obj)
	{
		if (seqVisitData_ != null)
		{
			return;
		}
		UnityEngine.Object.Destroy(base.gameObject);
		if (null == parent_)
		{
			OnCloseForRankingView(success: true);
		}
		if (onClickCloseDelegate_ != null)
		{
			onClickCloseDelegate_();
		}
	}

	private void OnClickRequest(IUIObject obj)
	{
		if (visitingData_ != null && null != parent_)
		{
			// Without a list entry, the last play time sent is 0.
			ulong lastPlay_ = (!(listEntry_ == null)) ? listEntry_.FriendData.mLastPlay : 0uL;
			parent_.OnRequestBeFriend(visitingData_, lastPlay_, type_, OnFinishRequestBeFriend);
		}
	}

	/// <summary>
	/// Rechecks the request button so it becomes disabled once the parent lists the player as a
	/// friend.
	/// </summary>
	private void OnFinishRequestBeFriend(GameObject seq, bool success)
	{
		parent_.OnFinishRequestBeFriend(seq, success);
		resetRequestButton(visitingData_.mFriendID);
	}

	/// <summary>
	/// Button 1 confirms the visit: the parent scene is torn down, the data and origin are handed
	/// over, and the Friend scene is loaded. Any other non-negative button only closes the dialog.
	/// </summary>
	private void OnClickVisitDialog(GameObject dialog, int buttonNo)
	{
		if (buttonNo == 1)
		{
			parent_.destroy();
			ObjectUtil.destroyGameObject(ref dialog);
			GameContext instance = GameContext.instance;
			instance.sendMessage(GameContext.MessageID.VisitingData, visitingData_);
			instance.sendMessage(GameContext.MessageID.Param0, fromType_);
			instance.ChangeScene(GameContext.Scene.Friend);
		}
		else if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog);
		}
	}

	/// <summary>
	/// Downloads the icon by friend name and polls once per frame until the request is done. It
	/// gives up silently if no request can be built or an exception occurs. Any 2xx or 3xx status
	/// is decoded, but the icon is cached, with its Last-Modified header, only for confirmed or
	/// requested friends. onLoadIcon_ is told about every decoded icon.
	/// </summary>
	private IEnumerator getIcon()
	{
		global::_NetTask.FRIEND_STATUS friendStatus = getFriendStatus(visitingData_);
		HTTP.Request request = IconCacheUpdater.createGetRequest(visitingData_.mFriendName);
		if (request == null)
		{
			yield break;
		}
		request.Send();
		do
		{
			yield return null;
		}
		while (!request.isDone);
		if (request.exception != null)
		{
			yield break;
		}
		int status = request.response.status;
		if (200 <= status && status < 400)
		{
			byte[] bytes = request.response.Bytes;
			Texture2D iconTexture = ObjectUtil.createIconTexture(bytes);
			if ((bool)iconTexture)
			{
				ObjectUtil.setTextureToSprite(icon_, iconTexture);
				if (friendStatus == global::_NetTask.FRIEND_STATUS.FRIEND_STATUS_CONFIRMED || friendStatus == global::_NetTask.FRIEND_STATUS.FRIEND_STATUS_REQUEST)
				{
					IconCaches instance = IconCaches.instance;
					instance.add(visitingData_.mFriendID, iconTexture, bytes);
					string header = request.response.GetHeader("Last-Modified");
					if (!string.IsNullOrEmpty(header))
					{
						instance.saveLastModified(visitingData_.mFriendID, header);
					}
					if (null != listEntry_)
					{
						listEntry_.setIconTexture(iconTexture);
					}
				}
				if (onLoadIcon_ != null)
				{
					onLoadIcon_(visitingData_.mFriendID, iconTexture);
				}
			}
		}
	}
}
