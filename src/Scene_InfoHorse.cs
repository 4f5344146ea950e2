/*
 * Shows a scrollable list of active horses, built from either the player's own data or a visited
 * friend's data, depending on whether a VisitingData message is waiting when Start runs. Start
 * reads the start and close callbacks and the visiting data from GameContext messages, then
 * rebuildList starts one of two coroutines. Each coroutine counts stalls, sets the "horses/stalls"
 * label and instantiates one list entry per horse, one frame at a time. Only the player's own list
 * is reordered through the active OrderLog and written back to it on close. A single info popup
 * held in horseInfo_ is opened, switched or toggled off by showInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scene_InfoHorse : InfoListBase
{
	/// <summary>
	/// Local position of the empty-list warning; Scene_InfoRetire also places its warning here.
	/// </summary>
	public static readonly Vector3 WarnPos = new Vector3(0f, 0f, -0.8f);

	public static readonly Vector3 InfoPos = new Vector3(0f, 110f, -17f);

	public GameObject listEntryPrefab_;

	public SpriteText horseNumText_;

	public SpriteText labelNumText_;

	public GameObject horseInfoPrefab_;

	public GameObject warnMessagePrefab_;

	private GameObject horseInfo_;

	private GameObject warnMessage_;

	/// <summary>
	/// Set only when a CloseCallback message exists; called in OnClickClose before the scene object
	/// is destroyed.
	/// </summary>
	private ObjectUtil.OnFinishDelegate onCloseDelegate_;

	/// <summary>
	/// Number of BUILD_EXTRA_FAC facilities, recounted by whichever load coroutine runs; used as
	/// the denominator of the horse count label.
	/// </summary>
	private int stallMax_;

	/// <summary>
	/// Non-null means friend mode. It chooses the load coroutine, whether the order is saved on
	/// close, and which teardown path OnClickClose takes.
	/// </summary>
	private _NetTask.VisitingData visitingData_;

	public Scene_InfoHorse()
	{
	}

	public override void Start()
	{
		base.Start();
		// The same obj is passed to both receive calls, so the close callback lookup overwrites
		// the start callback value.
		object obj = null;
		if (GameContext.instance.receiveMessage(GameContext.MessageID.StartCallback, ref obj))
		{
			ObjectUtil.OnFinishDelegate onFinishDelegate = obj as ObjectUtil.OnFinishDelegate;
			if (onFinishDelegate != null)
			{
				// The start callback fires at once, before any list entry exists.
				onFinishDelegate();
			}
		}
		if (GameContext.instance.receiveMessage(GameContext.MessageID.CloseCallback, ref obj))
		{
			this.onCloseDelegate_ = (obj as ObjectUtil.OnFinishDelegate);
		}
		object visitingObj = null;
		this.visitingData_ = null;
		if (GameContext.instance.receiveMessage(GameContext.MessageID.VisitingData, ref visitingObj))
		{
			this.visitingData_ = (visitingObj as _NetTask.VisitingData);
			// The friend-visit enter log is recorded only when visiting data was received.
			LogObject.addEnterLog(LogObject.LogPrefKey.LogHorsesFriend);
		}
		this.horseInfo_ = null;
		this.closeButton_.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickClose));
		this.labelNumText_.Text = "現役馬";
		// Must come after visitingData_ is assigned, because rebuildList picks the coroutine from
		// it.
		this.rebuildList();
	}

	private void rebuildList()
	{
		if (this.visitingData_ == null)
		{
			base.StartCoroutine(this.updateLoad());
		}
		else
		{
			base.StartCoroutine(this.updateFriend());
		}
	}

	private IEnumerator updateLoad()
	{
		_NetTask.UserData userData = GameContext.instance.mUserData;
		Listing.ActiveHorse activeHorse = new Listing.ActiveHorse(userData.mHorseData);
		this.stallMax_ = 0;
		_NetTask.FacilityData[] facilities = GameContext.instance.mUserData.mFacilities;
		// Counts extra-facility slots and skips null entries. For example, three such facilities
		// and two horses later give the label "2/3".
		for (int j = 0; j < facilities.Length; j++)
		{
			_NetTask.FacilityData facilityData = facilities[j];
			if (facilityData != null && facilityData.mType == (ushort)_NetTask.OBJECT_TYPE.BUILD_EXTRA_FAC)
			{
				this.stallMax_++;
			}
		}
		yield return 0;
		int horseCount = activeHorse.Count;
		this.setHorseNumText(horseCount);
		this.createWarnMessage(horseCount);
		// The array is sized from Count and filled by getNext until it returns null, so getNext
		// must yield no more than Count horses.
		_NetTask.HorseData[] horses = new _NetTask.HorseData[horseCount];
		uint horseIndex = 0u;
		_NetTask.HorseData horseData = activeHorse.getNext();
		while (horseData != null)
		{
			horses[horseIndex++] = horseData;
			horseData = activeHorse.getNext();
		}
		OrderLog activeOrderLog = GameContext.instance.mActiveOrderLog;
		// The horses are displayed in the order returned by the saved OrderLog, not in ActiveHorse
		// order.
		_NetTask.HorseData[] ret = activeOrderLog.order<_NetTask.HorseData>(horses, horseCount);
		yield return 0;
		GameObject refItem = null;
		CustomScroll cs = this.scroll_.gameObject.GetComponent<CustomScroll>();
		CustomSlider slider = this.scroll_.GetComponent<CustomSlider>();
		Texture2D tex2DBase = null;
		Texture2D tex2DMark = null;
		// Adds one entry per frame and resizes the slider after each add, so the scrollbar follows
		// the growing list.
		foreach (_NetTask.HorseData horse in ret)
		{
			refItem = UnityEngine.Object.Instantiate<GameObject>(this.listEntryPrefab_);
			tex2DBase = IconTextureLoader.loadHorseBase(horse.mFurColor);
			tex2DMark = IconTextureLoader.loadHorseMark(horse.mFaceMarking);
			HorseListEntry entry = refItem.GetComponent<HorseListEntry>();
			entry.Parent = cs;
			entry.set(horse, tex2DBase, tex2DMark, this);
			entry.changeMode(false);
			this.scroll_.AddItem(refItem);
			slider.setSliderSize();
			yield return 0;
		}
		yield break;
	}

	/// <summary>
	/// Same as updateLoad, but it reads visitingData_, shows no empty-list warning and keeps
	/// ActiveHorse order without consulting any OrderLog.
	/// </summary>
	private IEnumerator updateFriend()
	{
		Listing.ActiveHorse activeHorse = new Listing.ActiveHorse(this.visitingData_.mHorseData);
		this.stallMax_ = 0;
		_NetTask.FacilityData[] mFacilities = this.visitingData_.mFacilities;
		for (int j = 0; j < mFacilities.Length; j++)
		{
			_NetTask.FacilityData facilityData = mFacilities[j];
			if (facilityData != null && facilityData.mType == (ushort)_NetTask.OBJECT_TYPE.BUILD_EXTRA_FAC)
			{
				this.stallMax_++;
			}
		}
		int horseCount = activeHorse.Count;
		this.setHorseNumText(horseCount);
		yield return 0;
		GameObject refItem = null;
		CustomScroll cs = this.scroll_.gameObject.GetComponent<CustomScroll>();
		CustomSlider slider = this.scroll_.GetComponent<CustomSlider>();
		Texture2D tex2DBase = null;
		Texture2D tex2DMark = null;
		_NetTask.HorseData horse = activeHorse.getNext();
		while (horse != null)
		{
			refItem = UnityEngine.Object.Instantiate<GameObject>(this.listEntryPrefab_);
			tex2DBase = IconTextureLoader.loadHorseBase(horse.mFurColor);
			tex2DMark = IconTextureLoader.loadHorseMark(horse.mFaceMarking);
			HorseListEntry entry = refItem.GetComponent<HorseListEntry>();
			entry.Parent = cs;
			entry.set(horse, tex2DBase, tex2DMark, this);
			entry.changeMode(false);
			this.scroll_.AddItem(refItem);
			slider.setSliderSize();
			horse = activeHorse.getNext();
			yield return 0;
		}
		yield break;
	}

	private void setHorseNumText(int num)
	{
		// For example, 4 horses and 6 stalls display as "4/6".
		this.horseNumText_.Text = string.Format("{0}/{1}", num, this.stallMax_);
	}

	/// <summary>
	/// Only the own list saves its order. Friend mode skips OnClose and instead destroys the dialog
	/// and terminates any task itself.
	/// </summary>
	public void OnClickClose(IUIObject obj)
	{
		if (this.visitingData_ == null)
		{
			OrderLog activeOrderLog = GameContext.instance.mActiveOrderLog;
			if (activeOrderLog != null)
			{
				this.saveOrder(activeOrderLog);
			}
		}
		if (this.onCloseDelegate_ != null)
		{
			this.onCloseDelegate_();
		}
		ObjectUtil.destroyGameObject(ref this.horseInfo_);
		if (this.visitingData_ == null)
		{
			this.OnClose();
		}
		else
		{
			ObjectUtil.destroyGameObject(ref this.dialog_);
			if (this.task_ != null)
			{
				this.task_.Term();
				this.task_ = null;
			}
		}
		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// Reuses the log's array when num_ is at least the scroll count, otherwise allocates a new
	/// one. For example, num_ 5 with 3 items rewrites the first 3 IDs and sets num_ to 3. Each item
	/// is left active afterwards.
	/// </summary>
	public void saveOrder(OrderLog orderLog)
	{
		uint entryCount = orderLog.num_;
		ulong[] horseIDs = orderLog.entries_;
		if (entryCount < this.scroll_.Count)
		{
			entryCount = (uint)this.scroll_.Count;
			horseIDs = new ulong[entryCount];
		}
		for (int i = 0; i < this.scroll_.Count; i++)
		{
			GameObject item = this.scroll_.GetItem(i).gameObject;
			item.SetActive(true);
			horseIDs[i] = item.GetComponent<HorseListEntry>().Data.mUniqueID;
		}
		orderLog.num_ = (uint)this.scroll_.Count;
		orderLog.entries_ = horseIDs;
	}

	/// <summary>
	/// With no popup open it creates one. Clicking the same horse (a reference comparison) closes
	/// it, and any other horse reuses the open popup. In friend mode the popup's switch is hidden.
	/// </summary>
	public void showInfo(_NetTask.HorseData horse)
	{
		bool isVisiting = null != this.visitingData_;
		if (this.horseInfo_ == null)
		{
			this.horseInfo_ = UnityEngine.Object.Instantiate<GameObject>(this.horseInfoPrefab_);
			this.horseInfo_.transform.localPosition = Scene_InfoHorse.InfoPos;
			this.horseInfo_.transform.parent = base.transform;
			HorseInfoPopup popup = this.horseInfo_.GetComponent<HorseInfoPopup>();
			popup.set(horse, isVisiting, true, false);
			popup.closeDelegate_ = new HorseInfoPopup.OnCloseDelegate(this.closeInfo);
			if (this.visitingData_ != null)
			{
				popup.switch_.gameObject.SetActive(false);
			}
		}
		else if (horse == this.horseInfo_.GetComponent<HorseInfoPopup>().Data)
		{
			ObjectUtil.destroyGameObject(ref this.horseInfo_);
		}
		else
		{
			HorseInfoPopup popup = this.horseInfo_.GetComponent<HorseInfoPopup>();
			popup.set(horse, isVisiting, true, false);
			popup.closeDelegate_ = new HorseInfoPopup.OnCloseDelegate(this.closeInfo);
			if (this.visitingData_ != null)
			{
				popup.switch_.gameObject.SetActive(false);
			}
		}
	}

	public void closeInfo()
	{
		ObjectUtil.destroyGameObject(ref this.horseInfo_);
	}

	/// <summary>
	/// Linear scan by unique ID that stops at the first match. Items without a HorseListEntry are
	/// skipped.
	/// </summary>
	public void resetHorseGrowLock(ulong id)
	{
		HorseListEntry entry;
		for (int i = 0; i < this.scroll_.Count; i++)
		{
			entry = this.scroll_.GetItem(i).gameObject.GetComponent<HorseListEntry>();
			if (null != entry && entry.Data.mUniqueID == id)
			{
				entry.resetGrowLock();
				break;
			}
		}
	}

	/// <summary>
	/// A non-zero count only hides an existing warning. Zero creates the warning once and
	/// reactivates it afterwards, with a button that leads to the farm.
	/// </summary>
	private void createWarnMessage(int count)
	{
		if (count > 0)
		{
			if (this.warnMessage_ != null)
			{
				this.warnMessage_.SetActive(false);
			}
			return;
		}
		CommonWarning.KeyID kEYID_HORSES_NONE = CommonWarning.KeyID.ActiveList;
		if (null == this.warnMessage_)
		{
			this.warnMessage_ = UnityEngine.Object.Instantiate<GameObject>(this.warnMessagePrefab_);
			this.warnMessage_.transform.parent = base.transform;
			this.warnMessage_.transform.localPosition = Scene_InfoHorse.WarnPos;
		}
		else
		{
			this.warnMessage_.SetActive(true);
		}
		this.warnMessage_.GetComponent<CommonWarning>().set(kEYID_HORSES_NONE, new CommonWarning.OnClickButton(this.onClickWarnButton), CommonWarning.ButtonType.Farm, 0, false);
	}

	/// <summary>
	/// Closes through the normal close path first, then changes to the Farm scene.
	/// </summary>
	private void onClickWarnButton(bool shop)
	{
		this.OnClickClose(null);
		GameContext.instance.ChangeScene(GameContext.Scene.Farm);
	}
}
