/*
 * Lists the retired horses held in the parent farm scene's breedHorses_, with a sort toggle (rank
 * or retire time, ascending or descending, or manual order) and a manage toggle that puts the
 * entries into retire mode. updateLoad builds one RetireListEntry per horse into entries_, sorts
 * them and then mirrors entries_ into the scroll list. The manual order lives in GameContext's
 * retire OrderLog: it is saved when leaving manual sort and on close, and restored through order()
 * with binarySearch by unique ID. Selling runs a SeqRetire sequence ticked by Update, whose remove
 * callback drops the entry and refreshes the parent counts and the warning. One popup slot
 * alternates between the retire and active info prefabs.
 */
using System;
using System.Collections;
using UnityEngine;

public class Scene_InfoRetire : InfoListBase
{
	public static readonly Vector3 WarnPos = new Vector3(0f, 0f, -0.8f);

	public static readonly Vector3 InfoPos = new Vector3(0f, 110f, -17f);

	public UIStateToggleBtn manageButton_;

	public UIStateToggleBtn sortButton_;

	public GameObject listEntryPrefab_;

	public SpriteText textFarmName_;

	public SpriteText textNumHorses_;

	public GameObject retireHorseInfoPrefab_;

	public GameObject activeHorseInfoPrefab_;

	public GameObject warnMessagePrefab_;

	public Scene_Farm parent_;

	/// <summary>
	/// Sized to breedHorses_ at load; only the first numHorses_ slots are valid.
	/// </summary>
	private RetireListEntry[] entries_;

	private GameObject retireHorseInfo_;

	private GameObject warnMessage_;

	private int numHorses_;

	/// <summary>
	/// Non-null while a sell sequence runs. It blocks closing and new sells, and is cleared by
	/// OnRemoveFinish.
	/// </summary>
	private SeqRetire seqRetire_;

	/// <summary>
	/// Retire while the manage toggle is on; sort() keeps Retire mode rather than overwriting it.
	/// </summary>
	private RetireListEntry.Mode entryMode_;

	/// <summary>
	/// Tracks the sort applied last, so sort() can save the manual order before switching away from
	/// it.
	/// </summary>
	private GameStatic.SortRetireHorseType prevType_ = GameStatic.SortRetireHorseType.Num;

	/// <summary>
	/// Scroll index of the horse being sold, used when the sequence reports its remove target.
	/// </summary>
	private int selectIndex;

	public Scene_InfoRetire()
	{
	}

	public override void Start()
	{
		base.Start();
		this.closeButton_.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickClose));
		this.manageButton_.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickManage));
		this.sortButton_.SetValueChangedDelegate(new EZValueChangedDelegate(this.onClickSort));
		// Restores the saved sort choice, clamped to the valid range.
		this.sortButton_.SetToggleState(GameStatic.clampSortRetireHorseType(GameStatic.getPrefInt(GameStatic.PrefKey.SortRetireHorse, 0)));
		AudioDB mAudioDB = GameContext.instance.mAudioDB;
		UnityEngine.AudioSource audioSource = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		this.manageButton_.soundToPlay = audioSource;
		this.sortButton_.soundToPlay = audioSource;
		this.entryMode_ = RetireListEntry.Mode.Move;
		base.StartCoroutine(this.updateLoad());
	}

	/// <summary>
	/// Advances the sell sequence once per frame while one exists.
	/// </summary>
	private void Update()
	{
		if (this.seqRetire_ != null)
		{
			this.seqRetire_.proc();
		}
	}

	/// <summary>
	/// Returns true when entry0's level is lower. On equal levels it returns true when entry0's
	/// unique ID is higher. For example, levels 3 and 5 give true, and level 4 with IDs 9 and 2
	/// gives true.
	/// </summary>
	private static bool HorseCmpRankAscend(RetireListEntry entry0, RetireListEntry entry1)
	{
		_NetTask.HorseData horse0 = entry0.Data;
		_NetTask.HorseData horse1 = entry1.Data;
		if (horse0.mHorseLevel == horse1.mHorseLevel)
		{
			return horse1.mUniqueID < horse0.mUniqueID;
		}
		return horse1.mHorseLevel > horse0.mHorseLevel;
	}

	/// <summary>
	/// Returns true when entry0's level is higher; ties are broken by unique ID as in the ascending
	/// version.
	/// </summary>
	private static bool HorseCmpRankDescend(RetireListEntry entry0, RetireListEntry entry1)
	{
		_NetTask.HorseData horse0 = entry0.Data;
		_NetTask.HorseData horse1 = entry1.Data;
		if (horse0.mHorseLevel == horse1.mHorseLevel)
		{
			return horse1.mUniqueID < horse0.mUniqueID;
		}
		return horse1.mHorseLevel < horse0.mHorseLevel;
	}

	/// <summary>
	/// Same scheme as the rank comparators, but on retire time: true when entry0 retired earlier,
	/// with ties going to the higher unique ID.
	/// </summary>
	private static bool HorseCmpRetireAscend(RetireListEntry entry0, RetireListEntry entry1)
	{
		_NetTask.HorseData horse0 = entry0.Data;
		_NetTask.HorseData horse1 = entry1.Data;
		if (horse0.mRetireDateTime == horse1.mRetireDateTime)
		{
			return horse1.mUniqueID < horse0.mUniqueID;
		}
		return horse1.mRetireDateTime > horse0.mRetireDateTime;
	}

	private static bool HorseCmpRetireDescend(RetireListEntry entry0, RetireListEntry entry1)
	{
		_NetTask.HorseData horse0 = entry0.Data;
		_NetTask.HorseData horse1 = entry1.Data;
		if (horse0.mRetireDateTime == horse1.mRetireDateTime)
		{
			return horse1.mUniqueID < horse0.mUniqueID;
		}
		return horse1.mRetireDateTime < horse0.mRetireDateTime;
	}

	/// <summary>
	/// Strict ascending by unique ID, the ordering binarySearch expects.
	/// </summary>
	private static bool HorseCmpUniqueID(RetireListEntry entry0, RetireListEntry entry1)
	{
		_NetTask.HorseData horse0 = entry0.Data;
		_NetTask.HorseData horse1 = entry1.Data;
		return horse0.mUniqueID < horse1.mUniqueID;
	}

	/// <summary>
	/// Finds the first index whose ID exceeds value, then checks the slot before it. The first
	/// count elements must be ascending by ID. For example, with IDs [2,5,9] and value 5, j ends at
	/// 2 and index 1 is returned; with value 1, j ends at 0 and -1 is returned.
	/// </summary>
	public static int binarySearch(int count, RetireListEntry[] elements, ulong value)
	{
		int i = 0;
		int j = 0;
		int k = count;
		while (j < k)
		{
			// Shift binds looser than +, so this is (j + k) / 2.
			i = (j + k >> 1);
			if (elements[i].Data.mUniqueID <= value)
			{
				j = i + 1;
			}
			else
			{
				k = i;
			}
		}
		if (j <= 0)
		{
			return -1;
		}
		j--;
		return (elements[j].Data.mUniqueID != value) ? -1 : j;
	}

	/// <summary>
	/// entries_ is replaced by the array the OrderLog returns, using the ID comparator and search
	/// above.
	/// </summary>
	public void order(OrderLog orderLog)
	{
		this.entries_ = orderLog.order<RetireListEntry>(this.entries_, this.numHorses_, new Sort.CmpFunc<RetireListEntry>(Scene_InfoRetire.HorseCmpUniqueID), new OrderLog.SearchFunc<RetireListEntry>(Scene_InfoRetire.binarySearch));
	}

	/// <summary>
	/// If the previous sort was Manual, the user's arrangement is saved first so switching away
	/// keeps it. The default branch (Manual or any other value) restores from the log and uses Move
	/// mode; the other branches introsort and use Sort mode. Retire mode always survives.
	/// </summary>
	private void sort()
	{
		if (this.prevType_ == GameStatic.SortRetireHorseType.Manual)
		{
			this.saveOrder();
		}
		GameStatic.SortRetireHorseType sortRetireHorseType = (GameStatic.SortRetireHorseType)GameStatic.clampSortRetireHorseType(this.sortButton_.StateNum);
		this.prevType_ = sortRetireHorseType;
		Sort.CmpFunc<RetireListEntry> cmpFunc;
		switch (sortRetireHorseType)
		{
		case GameStatic.SortRetireHorseType.RankAscend:
			cmpFunc = new Sort.CmpFunc<RetireListEntry>(Scene_InfoRetire.HorseCmpRankAscend);
			break;
		case GameStatic.SortRetireHorseType.RankDescend:
			cmpFunc = new Sort.CmpFunc<RetireListEntry>(Scene_InfoRetire.HorseCmpRankDescend);
			break;
		case GameStatic.SortRetireHorseType.RetireAscend:
			cmpFunc = new Sort.CmpFunc<RetireListEntry>(Scene_InfoRetire.HorseCmpRetireAscend);
			break;
		case GameStatic.SortRetireHorseType.RetireDescend:
			cmpFunc = new Sort.CmpFunc<RetireListEntry>(Scene_InfoRetire.HorseCmpRetireDescend);
			break;
		default:
		{
			OrderLog mRetireOrderLog = GameContext.instance.mRetireOrderLog;
			this.order(mRetireOrderLog);
			if (this.entryMode_ != RetireListEntry.Mode.Retire)
			{
				this.setEntryMode(RetireListEntry.Mode.Move);
			}
			return;
		}
		}
		// Sorts only the first numHorses_ entries.
		Sort.introsort<RetireListEntry>(this.entries_, this.numHorses_, cmpFunc);
		if (this.entryMode_ != RetireListEntry.Mode.Retire)
		{
			this.setEntryMode(RetireListEntry.Mode.Sort);
		}
	}

	private void setEntryMode(RetireListEntry.Mode mode)
	{
		this.entryMode_ = mode;
		for (int i = 0; i < this.numHorses_; i++)
		{
			this.entries_[i].changeMode(mode);
		}
	}

	/// <summary>
	/// Clears the scroll and re-adds the entries in entries_ order, so scroll indices follow
	/// entries_ after each call.
	/// </summary>
	private void createList()
	{
		this.scroll_.ClearList(false);
		for (int i = 0; i < this.numHorses_; i++)
		{
			this.scroll_.AddItem(this.entries_[i].gameObject);
		}
		this.scroll_.GetComponent<CustomSlider>().setSliderSize();
	}

	/// <summary>
	/// The entry mode is Retire if manage is on, otherwise it follows the sort toggle. Sorting
	/// happens before the first yield, and the list appears one frame later.
	/// </summary>
	private IEnumerator updateLoad()
	{
		this.parent_.setNumHorsesText(this.textFarmName_, this.textNumHorses_);
		CustomScroll cs = this.scroll_.gameObject.GetComponent<CustomScroll>();
		this.entries_ = new RetireListEntry[this.parent_.breedHorses_.Size];
		Texture2D tex2DBase = null;
		Texture2D tex2DMark = null;
		bool manage = (this.manageButton_.StateNum != 0);
		RetireListEntry.Mode mode = (!manage) ? this.getEntryMode() : RetireListEntry.Mode.Retire;
		this.numHorses_ = 0;
		for (int i = 0; i < this.parent_.breedHorses_.Size; i++)
		{
			_NetTask.HorseData data = this.parent_.breedHorses_[i];
			GameObject refItem = UnityEngine.Object.Instantiate<GameObject>(this.listEntryPrefab_);
			tex2DBase = IconTextureLoader.loadHorseBase(data.mFurColor);
			tex2DMark = IconTextureLoader.loadHorseMark(data.mFaceMarking);
			this.entries_[this.numHorses_] = refItem.GetComponent<RetireListEntry>();
			this.entries_[this.numHorses_].Parent = cs;
			this.entries_[this.numHorses_].setHorseData(data, tex2DBase, tex2DMark);
			this.entries_[this.numHorses_].sceneParent_ = this;
			this.entries_[this.numHorses_].changeMode(mode);
			this.numHorses_++;
		}
		this.sort();
		yield return 0;
		this.createList();
		this.createWarnMessage(this.numHorses_);
		yield break;
	}

	/// <summary>
	/// Does nothing while a sell sequence runs. The sort choice is persisted before the object is
	/// destroyed and assets are unloaded.
	/// </summary>
	public void OnClickClose(IUIObject obj)
	{
		if (this.seqRetire_ == null)
		{
			GameStatic.SortRetireHorseType sortRetireHorseType = (GameStatic.SortRetireHorseType)GameStatic.clampSortRetireHorseType(this.sortButton_.StateNum);
			if (sortRetireHorseType == GameStatic.SortRetireHorseType.Manual)
			{
				this.saveOrder();
			}
			this.parent_.endRetireList();
			ObjectUtil.destroyGameObject(ref this.retireHorseInfo_);
			this.OnClose();
			GameStatic.setPrefInt(GameStatic.PrefKey.SortRetireHorse, GameStatic.clampSortRetireHorseType(this.sortButton_.StateNum));
			UnityEngine.Object.Destroy(this.gameObject);
			GameContext.unloadAssets();
		}
	}

	/// <summary>
	/// Uses the same array reuse rule as Scene_InfoHorse, but restores each item's active state and
	/// then persists the log for the current farm ID.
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
			bool activeSelf = item.activeSelf;
			item.SetActive(true);
			horseIDs[i] = item.GetComponent<RetireListEntry>().Data.mUniqueID;
			item.SetActive(activeSelf);
		}
		orderLog.num_ = (uint)this.scroll_.Count;
		orderLog.entries_ = horseIDs;
		orderLog.saveRetire(this.parent_.currentFarmId_);
	}

	private void saveOrder()
	{
		OrderLog mRetireOrderLog = GameContext.instance.mRetireOrderLog;
		if (mRetireOrderLog != null)
		{
			this.saveOrder(mRetireOrderLog);
		}
	}

	/// <summary>
	/// Move for manual order, Sort for every other sort type.
	/// </summary>
	private RetireListEntry.Mode getEntryMode()
	{
		GameStatic.SortRetireHorseType sortRetireHorseType = (GameStatic.SortRetireHorseType)GameStatic.clampSortRetireHorseType(this.sortButton_.StateNum);
		if (sortRetireHorseType != GameStatic.SortRetireHorseType.Manual)
		{
			return RetireListEntry.Mode.Sort;
		}
		return RetireListEntry.Mode.Move;
	}

	public void OnClickManage(IUIObject uiObj)
	{
		if (this.manageButton_.StateNum != 0)
		{
			this.setEntryMode(RetireListEntry.Mode.Retire);
		}
		else
		{
			RetireListEntry.Mode entryMode = this.getEntryMode();
			this.setEntryMode(entryMode);
		}
	}

	/// <summary>
	/// Ignores clicks that arrive before updateLoad has allocated entries_.
	/// </summary>
	private void onClickSort(IUIObject obj)
	{
		if (this.entries_ == null)
		{
			return;
		}
		this.sort();
		this.createList();
	}

	/// <summary>
	/// Destroying the slot first makes createRetireInfoPopup instantiate the retire prefab instead
	/// of reusing the active one.
	/// </summary>
	private void onChangeRetire(_NetTask.HorseData horseData)
	{
		ObjectUtil.destroyGameObject(ref this.retireHorseInfo_);
		this.createRetireInfoPopup(horseData);
	}

	private void onChangeActive(_NetTask.HorseData horseData)
	{
		ObjectUtil.destroyGameObject(ref this.retireHorseInfo_);
		this.createActiveInfoPopup(horseData);
	}

	/// <summary>
	/// Reuses whatever object already occupies the slot; the callers destroy it beforehand so a
	/// retire prefab is created.
	/// </summary>
	private void createRetireInfoPopup(_NetTask.HorseData horse)
	{
		if (null == this.retireHorseInfo_)
		{
			this.retireHorseInfo_ = UnityEngine.Object.Instantiate<GameObject>(this.retireHorseInfoPrefab_);
			this.retireHorseInfo_.transform.parent = base.transform;
		}
		RetireInfoPopup popup = this.retireHorseInfo_.GetComponent<RetireInfoPopup>();
		popup.set(horse, null, null, new ObjectUtil.OnFinishDelegate(this.closeInfo), false);
		popup.onChangeDelegate_ = new RetireInfoBase.OnChange(this.onChangeActive);
	}

	private void createActiveInfoPopup(_NetTask.HorseData horse)
	{
		if (null == this.retireHorseInfo_)
		{
			this.retireHorseInfo_ = UnityEngine.Object.Instantiate<GameObject>(this.activeHorseInfoPrefab_);
			this.retireHorseInfo_.transform.parent = base.transform;
		}
		HorseInfoPopup popup = this.retireHorseInfo_.GetComponent<HorseInfoPopup>();
		// Hides the lock button on the active-horse popup shown from this list.
		popup.buttonLock_.gameObject.SetActive(false);
		popup.set(horse, false, false, false);
		popup.closeDelegate_ = new HorseInfoPopup.OnCloseDelegate(this.closeInfo);
		popup.onChangeDelegate_ = new HorseInfoPopup.OnChange(this.onChangeRetire);
	}

	public void showInfo(_NetTask.HorseData data)
	{
		ObjectUtil.destroyGameObject(ref this.retireHorseInfo_);
		this.createRetireInfoPopup(data);
	}

	public void closeInfo()
	{
		ObjectUtil.destroyGameObject(ref this.retireHorseInfo_);
	}

	/// <summary>
	/// Linear search by reference; returns -1 if the horse is absent.
	/// </summary>
	public int getHorseIndex(_NetTask.HorseData data)
	{
		for (int i = 0; i < this.numHorses_; i++)
		{
			if (this.entries_[i].Data == data)
			{
				return i;
			}
		}
		return -1;
	}

	public RetireListEntry getHorseEntry(_NetTask.HorseData data)
	{
		for (int i = 0; i < this.numHorses_; i++)
		{
			if (this.entries_[i].Data == data)
			{
				return this.entries_[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Starts only when no sequence is running, data is non-null and no dialog is open.
	/// </summary>
	public void sellHorse(_NetTask.HorseData data, int _selectIndex)
	{
		if (this.seqRetire_ == null && data != null && this.dialog_ == null)
		{
			this.seqRetire_ = new SeqRetire(SeqRetire.ProcMode.Remove, data, new ObjectUtil.OnResultDelegate(this.OnRemoveFinish), null, null);
			this.selectIndex = _selectIndex;
			this.seqRetire_.onRemoveTarget_ = new SeqRetire.OnRemoveTarget(this.OnRemoveTarget);
		}
	}

	private void OnRemoveFinish(bool success)
	{
		this.seqRetire_ = null;
	}

	/// <summary>
	/// Shifts the entries left over index, leaving the last valid slot duplicated until the caller
	/// decrements numHorses_. For example, [a,b,c,d] with index 1 becomes [a,c,d,d], and numHorses_
	/// then drops to 3.
	/// </summary>
	private void removeEntry(int index)
	{
		for (int i = index; i < this.numHorses_ - 1; i++)
		{
			this.entries_[i] = this.entries_[i + 1];
		}
	}

	/// <summary>
	/// entries_ is located by reference, while the scroll item is removed at the stored
	/// selectIndex. The parent is then updated and the warning rechecked with the new count.
	/// </summary>
	private void OnRemoveTarget(_NetTask.HorseData target)
	{
		int horseIndex = this.getHorseIndex(target);
		if (horseIndex >= 0)
		{
			this.removeEntry(horseIndex);
			this.scroll_.RemoveItem(this.selectIndex, true, true);
			this.scroll_.GetComponent<CustomSlider>().setSliderSize();
			if (this.numHorses_ > 0)
			{
				this.numHorses_--;
			}
			this.parent_.removeHorse(target);
			this.parent_.setNumHorsesText(this.textFarmName_, this.textNumHorses_);
			this.createWarnMessage(this.numHorses_);
		}
	}

	/// <summary>
	/// Zero horses shows the retire-list warning with no button and disables the manage toggle,
	/// drawing it black with transparent text. Any positive count re-enables it.
	/// </summary>
	private void createWarnMessage(int count)
	{
		if (count > 0)
		{
			if (this.warnMessage_ != null)
			{
				this.warnMessage_.SetActive(false);
			}
			this.manageButton_.controlIsEnabled = true;
		}
		else
		{
			CommonWarning.KeyID kEYID_HORSES_NONE = CommonWarning.KeyID.RetireList;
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
			this.warnMessage_.GetComponent<CommonWarning>().set(kEYID_HORSES_NONE, null, CommonWarning.ButtonType.None, 0, false);
			this.manageButton_.controlIsEnabled = false;
			this.manageButton_.SetColor(Color.black);
			this.manageButton_.spriteText.SetColor(Color.clear);
		}
	}
}
