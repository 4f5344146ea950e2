/*
 * Lets the player equip or remove masks, bandages and shadow rolls on the current horse. A menu
 * scroll holds one item per category; once it has snapped and FixedUpdate sees it stop moving,
 * snapped() highlights that item, shows the matching panel and restarts updateLoad. updateLoad
 * builds, and caches per category, Entry counts from equipped horses and the inventory, then fills
 * the panel three items per row over several frames. Item widgets call useHarness, whose connect
 * coroutine sends the category's set request, syncs user data, then patches the cached counts and
 * the visible items. lock_ allows one request at a time and blocks closing meanwhile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scene_Harness : CategoryIconHolder {
	public GameObject itemPrefab_;

	public SpriteText categoryTitle_;
	public SpriteText categorySubtitle_;
	public UIScrollList menuScroll_;
	/// <summary>
	/// One panel per category, indexed 0 mask, 1 bandage, 2 shadow roll, the same order as
	/// menuItems_ and the title tables.
	/// </summary>
	public UIScrollList[] panelScrolls_;
	public GameObject[] menuItems_;
	public SESlider menuSlider_;

	public UIButton closeButton_;
	public Texture2D snappedTexture_;

	/// <summary>
	/// Index of the highlighted menu item and its original texture, kept so the texture can be
	/// restored when another item snaps.
	/// </summary>
	private int lastSnapped_;
	private Texture lastSnappedTexture_;
	private float prevScrollPosition_;

	private static string[] CategoryTitleTable = new string[] {"メンコ", "バンデージ", "シャドーロール"};
	private static string[] CategorySubtitleTable = new string[]{"手に入れたメンコを装着しよう！", "手に入れたバンデージを装着しよう！", "手に入れたシャドーロールを装着しよう！"};

	public GameObject bgmPrefab_;
	public GameObject warnMessagePrefab_;

	/// <summary>
	/// Points to checkScrollDummy while idle and to checkScroll between a snap event and the moment
	/// the scroll settles.
	/// </summary>
	private CategoryIconHolder.CheckScrollDelegate checkScrollDelegate_;

	private GameObject dialog_;
	private GameObject bgm_;

	private _NetTask.HorseData currentHorse_;

	/// <summary>
	/// One harness type: total_ counts equipped plus inventory pieces, equiped_ counts how many
	/// horses wear it.
	/// </summary>
	public struct Entry {
		public uint total_;
		public ushort type_;
		public ushort equiped_;
	};

	/// <summary>
	/// Per-category entry cache; a null slot means that category has not been built yet, and only
	/// the first numEntries_[category] elements are valid.
	/// </summary>
	private Entry[][] entries_;
	private int[] numEntries_;

	private int currentPanel_;

	/// <summary>
	/// Reusable ObjectData so showInfo(ushort) can pass a bare type to the ObjectData overload
	/// without allocating.
	/// </summary>
	private _NetTask.ObjectData dummy_;

	private GameObject warnMessage_;

	/// <summary>
	/// Set while an equip request is in flight; useHarness and OnClickClose do nothing while it is
	/// true.
	/// </summary>
	private bool lock_;

	private Coroutine loadCoroutine_;

	/// <summary>
	/// Three-way comparator by type_, the form the binary search in updateLoad needs.
	/// </summary>
	private int CompTypeIDInt(Entry v0, Entry v1) {
		if (v0.type_ < v1.type_)
		{
			return -1;
		}
		else if (v0.type_ > v1.type_)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Less-than form of the same ordering, the form the introsort needs.
	/// </summary>
	private bool CompTypeID(Entry v0, Entry v1) {
		return v0.type_ < v1.type_;
	}

	/// <summary>
	/// Hides every panel, then shows only the one at index, so exactly one panel is visible.
	/// </summary>
	private void bringIn(int index) {
		foreach (UIScrollList scroll in panelScrolls_)
		{
			if (scroll.gameObject.activeInHierarchy)
			{
				scroll.gameObject.SetActive(false);
			}
		}

		currentPanel_ = index;
		if (!panelScrolls_[currentPanel_].gameObject.activeInHierarchy)
		{
			panelScrolls_[currentPanel_].gameObject.SetActive(true);
		}
	}

	protected override void Awake() {
		base.Awake();

		// Sized by the number of menu categories; all slots start null and are filled lazily by
		// updateLoad.
		entries_ = new Entry[menuItems_.Length][];
		numEntries_ = new int[menuItems_.Length];
	}

	// Use this for initialization
	void Start () {
		MainMenuCamera.Visible3D(false);
		MainMenuCamera.LockCamera(true);
		Scene_CommonMenu.SetVisible(false);
		currentHorse_ = GameContext.instance.CurrentHorse;

		// Each category button scrolls the menu to itself; the snap that follows does the actual
		// switch.
		for (int i = 0; i < menuItems_.Length; i++) {
			menuItems_[i].GetComponentInChildren<UIButton>().SetValueChangedDelegate(OnClickMenu);
		}

		dummy_ = new _NetTask.ObjectData();

		// Reset before init(), which snaps to item 0 and records its texture.
		lastSnapped_ = -1;
		lastSnappedTexture_ = null;
		for (int i = 0; i < menuItems_.Length; i++)
		{
			menuScroll_.AddItem(menuItems_[i]);
		}
		menuSlider_.setTick(menuItems_.Length);

		init();

		menuScroll_.AddItemSnappedDelegate(MyMenuScrollSnappedDelegate);
		
		closeButton_.SetValueChangedDelegate(OnClickClose);
		{
			// 汎用帰るボタンのSEで
			AudioDB db = GameContext.instance.mAudioDB;
			closeButton_.soundOnClick = db.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		}

		bgm_ = (GameObject)Instantiate(bgmPrefab_);
		bgm_.transform.parent = transform;
		bgm_.GetComponent<AudioFadeEffect>().play();
		// Category 0 is loaded at start to match the item init() highlights; later loads go
		// through snapped().
		loadCoroutine_ = StartCoroutine(updateLoad(0));
	}

	/// <summary>
	/// Builds one row object holding items[start] to items[start+count-1] as HarnessItem widgets
	/// and appends it to the scroll.
	/// </summary>
	private void createColumn(UIScrollList scroll, CustomSlider slider, Entry[] items, int start, int count) {
		GameObject column = new GameObject("row");
		column.layer = GameStatic.GUILayer;
		column.AddComponent<UIListItemContainer>();

		DepotItemColumn list = column.AddComponent<DepotItemColumn>();

		for (int i = start; i < start + count; i++)
		{
			GameObject itemObj = (GameObject)Instantiate(itemPrefab_);
			HarnessItem item = itemObj.GetComponent<HarnessItem>();
			item.setMask(items[i], currentHorse_, this);
			list.add(itemObj);
		}
		list.scanChildren();

		scroll.AddItem(column);

		slider.setSliderSize();
	}

	/// <summary>
	/// Builds the category's entries on first use, then repopulates its panel a row at a time,
	/// yielding between entries so a long list does not stall a frame.
	/// </summary>
	private IEnumerator updateLoad(int category) {
		if (warnMessage_ != null)
		{
			warnMessage_.SetActive(false);
		}

		GameContext context = GameContext.instance;
		Entry[] entries = entries_[category];
		if (entries == null)
		{
			ObjectParam objectParam = context.mObjectParam;
			_NetTask.ObjectData[] depot = context.mUserData.mInventories;
			_NetTask.HorseData[] horses = context.mUserData.mHorseData;
			ObjectParam.OBJECT_CATEGORY filterCategory;
			ObjectUtil.GetHarnessTypeId getTypeId;
			switch (category)
			{
				case 0:
					// メンコ
					filterCategory = ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_MASK;
					getTypeId = ObjectUtil.getMaskId;
					break;
				case 1:
					// バンデージ
					filterCategory = ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BANDAGE;
					getTypeId = ObjectUtil.getBandageId;
					break;
				case 2:
					// シャドーロール
					filterCategory = ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_SHADOW;
					getTypeId = ObjectUtil.getShadowId;
					break;
				default:
					// An unknown category stops here with its cache slot still null and the panel
					// untouched.
					yield break;
			}
			// Each horse adds at most one entry and each inventory record at most one, so this
			// size cannot be exceeded.
			entries_[category] = new Entry[depot.Length + horses.Length];
			entries = entries_[category];


			int entryCount = 0;
			ObjectParam.ObjectInfo info;

			// 装着している馬の
			foreach (_NetTask.HorseData horse in horses)
			{
				// Horses with nothing of this kind equipped (ID 0) add no entry.
				if (horse == null || getTypeId(horse) == 0)
				{
					continue;
				}

				bool cont = false;
				// Linear search over the entries so far merges horses that wear the same type;
				// e.g. masks 5, 5, 3 give type 5 with total 2 and equipped 2, and type 3 with
				// total 1 and equipped 1.
				for (int i = 0; i < entryCount; i++)
				{
					if (entries[i].type_ == getTypeId(horse))
					{
						entries[i].equiped_++;
						entries[i].total_++;
						cont = true;
						break;
					}
				}
				if (cont)
				{
					continue;
				}

				entries[entryCount].type_ = (ushort)getTypeId(horse);
				entries[entryCount].total_ = 1;
				entries[entryCount].equiped_ = 1;
				entryCount++;
			}
			// Sorting the equipped prefix lets the inventory pass binary-search it.
			Sort.introsort<Entry>(entries, entryCount, CompTypeID);

			// 未装着のアイテムの
			int j = numEntries_[category] = entryCount;
			Entry key = new Entry();
			foreach (_NetTask.ObjectData data in depot)
			{
				if (data.mObjectType == 0 || data.mNum == 0)
				{
					continue;
				}

				if (!objectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)data.mObjectType, out info))
				{
					continue;
				}

				if (filterCategory != info.mObjectCategory)
				{
					continue;
				}

				key.type_ = data.mObjectType;

				// The search covers only the sorted equipped prefix; continuing the example,
				// inventory 5 x2 raises type 5 to total 4, while 7 x1 is not found and is appended
				// at j with total 1 and equipped 0.
				int k = Search.binarySearchIndex<Entry>(entryCount, entries, key, CompTypeIDInt);
				if (0 <= k)
				{
					entries[k].total_ += data.mNum;
				}
				else
				{
					entries[j].type_ = data.mObjectType;
					entries[j].total_ = data.mNum;
					entries[j].equiped_ = 0;
					j++;
				}
			}
			numEntries_[category] = j;
		}
		UIScrollList scroll = panelScrolls_[category];
		CustomSlider slider = scroll.GetComponent<CustomSlider>();

		// The panel is cleared even when the cache is reused, because it is always rebuilt from
		// the entries.
		scroll.ClearList(true);

		yield return new WaitForSeconds(0.2f);

		int count = 0;
		// A row is emitted each time three entries accumulate, starting at i-2; with 7 entries
		// rows cover 0-2 and 3-5, and the leftover one is emitted after the loop starting at index
		// 6.
		for (int i = 0; i < numEntries_[category]; i++) {
			count++;
			if (count >= 3)
			{
				createColumn(scroll, slider, entries, i - count + 1, count);
				count = 0;
			}
			yield return 0;
		}
		if (count > 0)
		{
			createColumn(scroll, slider, entries, numEntries_[category] - count, count);
		}

		// Uses the highlighted category, not the one just loaded, to decide on the empty-panel
		// warning.
		createWarnMessage(lastSnapped_);
	}

	private void init() {
		int snapOn = 0;
		bringIn(0);

		// Checking stays off until the menu scroll reports a snap.
		checkScrollDelegate_ = checkScrollDummy;

		IUIListObject snappedItem = menuScroll_.GetItem(snapOn);
		lastSnapped_ = snapOn;
		// The original texture is saved before swapping in snappedTexture_ so snapped() can
		// restore it later.
		lastSnappedTexture_ = snappedItem.gameObject.GetComponent<Renderer>().material.mainTexture;
		snappedItem.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;
		SpriteText text = snappedItem.gameObject.GetComponent<UIListItemContainer>().spriteText;
		text.Color = Color.white;
		menuScroll_.ScrollToItem(0, 0.1f);
	}
	
	void FixedUpdate () {
		// Runs at the fixed step, so checkScroll measures movement per fixed step.
		checkScrollDelegate_();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		ObjectUtil.destroyGameObject(ref dialog_);
		StopAllCoroutines();
	}

	private void MyMenuScrollSnappedDelegate(IUIListObject item) {
		prevScrollPosition_ = menuScroll_.ScrollPosition;
		// A snap event alone is not trusted; movement is checked each fixed step until it stops.
		checkScrollDelegate_ = checkScroll;
	}

	private void checkScrollDummy() {

	}

	private void checkScroll() {
		float positionDist = Mathf.Abs(menuScroll_.ScrollPosition - prevScrollPosition_);
		prevScrollPosition_ = menuScroll_.ScrollPosition;
		// Movement below 0.0005 between two steps counts as settled.
		if (positionDist < 0.0005f)
		{
			snapped();
		}
	}

	private void snapped() {
		IUIListObject snappedItem = menuScroll_.SnappedItem;
		if (snappedItem == null)
		{
			return;
		}

		// Restores the previous item's own texture and black text before highlighting the new one.
		if (lastSnapped_ >= 0 && lastSnappedTexture_ != null)
		{
			GameObject go = menuScroll_.GetItem(lastSnapped_).gameObject;
			go.GetComponent<Renderer>().material.mainTexture = lastSnappedTexture_;
			SpriteText text = go.GetComponent<UIListItemContainer>().spriteText;
			text.Color = Color.black;
		}
			
		int prevSnapped = lastSnapped_;
		lastSnapped_ = snappedItem.Index;
		lastSnappedTexture_ = snappedItem.gameObject.GetComponent<Renderer>().material.mainTexture;
		snappedItem.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;
		SpriteText newText = snappedItem.gameObject.GetComponent<UIListItemContainer>().spriteText;
		newText.Color = Color.white;
		if (prevSnapped != snappedItem.Index)
		{
			// 動く時は変更する
			bringIn(snappedItem.Index);
		}

		// The title tables have three entries, so the snapped index must be 0, 1 or 2.
		categoryTitle_.Text = CategoryTitleTable[lastSnapped_];
		categorySubtitle_.Text = CategorySubtitleTable[lastSnapped_];

		// Checking stops until the next snap event.
		checkScrollDelegate_ = checkScrollDummy;

		createWarnMessage(lastSnapped_);

		if (prevSnapped != snappedItem.Index)
		{
			// 動く時は変更する
			bringIn(snappedItem.Index);
			// The running load is stopped so it cannot keep adding rows to the previous category's
			// panel.
			if (loadCoroutine_ != null)
			{
				StopCoroutine(loadCoroutine_);
			}
			loadCoroutine_ = StartCoroutine(updateLoad(lastSnapped_));
		}
	}

	private void close()
	{
		if (null != bgm_)
		{
			// The BGM is faded out independently of this scene and dropped here, since this object
			// is destroyed on the next line.
			bgm_.GetComponent<AudioFadeEffect>().stopOverScene();
			bgm_ = null;
		}
		Destroy(gameObject);

		MainMenuCamera.Visible3D(true);
		MainMenuCamera.LockCamera(false);
		Scene_CommonMenu.SetVisible(true);
	}
	
	/// <summary>
	/// Closing is refused while an equip request is in flight.
	/// </summary>
	private void OnClickClose(IUIObject obj) {
		if (!lock_)
		{
			close();
		}
	}

	public void OnClickMenu(IUIObject obj) {
		// The button sits inside a list item container, so the scroll targets the button's parent.
		GameObject parent = obj.transform.parent.gameObject;
		menuScroll_.ScrollToItem(parent.GetComponent<UIListItemContainer>(), 0.3f);
	}

	public void showInfo(ushort type) {
		dummy_.mObjectType = type;
		showInfo(dummy_);
	}

	/// <summary>
	/// A second call while a request is running is ignored.
	/// </summary>
	public void useHarness(Entry entry) {
		if (!lock_)
		{
			lock_ = true;
			StartCoroutine(connect(entry));
		}
	}

	/// <summary>
	/// Let connect pick the per-category request builder and reply handler once, then run the same
	/// polling loop for all three kinds.
	/// </summary>
	private delegate _NetTask.TaskBase CreateTask(uint userId, ulong horseId, ushort id);
	private delegate bool UpdateTask(_NetTask.TaskBase task, _NetTask.UserData userData);

	private static _NetTask.TaskBase createHorseMaskReq(uint userId, ulong horseId, ushort id) {
		_NetTask.SetHorseMaskReqPacket request = new _NetTask.SetHorseMaskReqPacket();
		request.mUserID = userId;
		request.mHorseID = horseId;
		request.mMenkoObjID = id;

		return new _NetTask.TaskBase(request);
	}

	private static _NetTask.TaskBase createBandageReq(uint userId, ulong horseId, ushort id) {
		_NetTask.SetHorseBandageReqPacket request = new _NetTask.SetHorseBandageReqPacket();
		request.mUserID = userId;
		request.mHorseID = horseId;
		request.mBandageObjID = id;
		
		return new _NetTask.TaskBase(request);
	}
	
	private static _NetTask.TaskBase createShadowReq(uint userId, ulong horseId, ushort id) {
		_NetTask.SetHorseShadowRollReqPacket request = new _NetTask.SetHorseShadowRollReqPacket();
		request.mUserID = userId;
		request.mHorseID = horseId;
		request.mShadowRollObjID = id;
		
		return new _NetTask.TaskBase(request);
	}

	/// <summary>
	/// Syncs user data only when the server replies OK and returns whether it did; the bandage and
	/// shadow roll versions below follow the same pattern.
	/// </summary>
	private static bool updateHorseMaskRep(_NetTask.TaskBase task, _NetTask.UserData userData) {
		_NetTask.SetHorseMaskRepPacket response =
			task.GetResult() as _NetTask.SetHorseMaskRepPacket;
		_NetTask.SERVER_RESULT result = response.mServerResult.reply_code;
		if( result == _NetTask.SERVER_RESULT.SERVER_RESULT_OK )
		{
			_NetTask.SetHorseMaskReqPacket request =
				task.GetRequest() as _NetTask.SetHorseMaskReqPacket;

			_NetTask.DataSyncHelper dsu = new _NetTask.DataSyncHelper( userData );
			dsu.Update( request, response );
			
			return true;
			
		}
		return false;
	}

	private static bool updateBandageRep(_NetTask.TaskBase task, _NetTask.UserData userData) {
		_NetTask.SetHorseBandageRepPacket response =
			task.GetResult() as _NetTask.SetHorseBandageRepPacket;
		_NetTask.SERVER_RESULT result = response.mServerResult.reply_code;
		if( result == _NetTask.SERVER_RESULT.SERVER_RESULT_OK )
		{
			_NetTask.SetHorseBandageReqPacket request =
				task.GetRequest() as _NetTask.SetHorseBandageReqPacket;

			_NetTask.DataSyncHelper dsu = new _NetTask.DataSyncHelper( userData );
			dsu.Update( request, response );
			
			return true;
			
		}
		return false;
	}
	
	private static bool updateShadowRep(_NetTask.TaskBase task, _NetTask.UserData userData) {
		_NetTask.SetHorseShadowRollRepPacket response =
			task.GetResult() as _NetTask.SetHorseShadowRollRepPacket;
		_NetTask.SERVER_RESULT result = response.mServerResult.reply_code;
		if( result == _NetTask.SERVER_RESULT.SERVER_RESULT_OK )
		{
			_NetTask.SetHorseShadowRollReqPacket request =
				task.GetRequest() as _NetTask.SetHorseShadowRollReqPacket;

			_NetTask.DataSyncHelper dsu = new _NetTask.DataSyncHelper( userData );
			dsu.Update( request, response );
			
			return true;
			
		}
		return false;
	}

	private IEnumerator connect(Entry entry) {
		GameContext context = GameContext.instance;
		ObjectParam.ObjectInfo info;
		if (!GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)entry.type_, out info))
		{
			yield break;
		}

		int category;
		ObjectUtil.GetHarnessTypeId getTypeId;
		CreateTask createTask;
		UpdateTask updateTask;
		switch (info.mObjectCategory)
		{
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_MASK:
				category = 0;
				getTypeId = ObjectUtil.getMaskId;
				createTask = createHorseMaskReq;
				updateTask = updateHorseMaskRep;
				break;
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BANDAGE:
				category = 1;
				getTypeId = ObjectUtil.getBandageId;
				createTask = createBandageReq;
				updateTask = updateBandageRep;
				break;
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_SHADOW:
				category = 2;
				getTypeId = ObjectUtil.getShadowId;
				createTask = createShadowReq;
				updateTask = updateShadowRep;
				break;
			default:
				yield break;
		}


		// Choosing the type the horse already wears sends 0, removing it; any other type replaces
		// the current one.
		ushort newId = entry.type_ == getTypeId(currentHorse_) ? (ushort)0 : entry.type_;
		ushort prevId = (ushort)getTypeId(currentHorse_);
		_NetTask.TaskBase task = createTask(context.mUserData.mUserID, currentHorse_.mUniqueID, newId);
		bool loop = true;
		while (loop)
		{
			task.Proc();
			_NetTask.TaskBase.TASK_STAT result = task.GetStat();
			if (_NetTask.TaskBase.TASK_STAT.STAT_DONE == result)
			{
				// Holds the handler's success flag, so lock_ stays true through the local updates
				// below and becomes false on failure.
				lock_ = updateTask(task, context.mUserData);
				loop = false;
			}
			yield return 0;
		}

		if (!lock_)
		{
			// 装着に失敗
			yield break;
		}

		Entry[] cached = entries_[category];
		if (cached != null)
		{
			// The old type loses one equipped horse and the new one gains one; ID 0 matches no
			// entry because updateLoad skips 0, so removal or a first equip changes only one side.
			for (int i = 0; i < numEntries_[category]; i++)
			{
				if (cached[i].type_ == prevId)
				{
					cached[i].equiped_--;
				}
				else if (cached[i].type_ == newId)
				{
					cached[i].equiped_++;
				}
			}
		}

		UIScrollList scroll = panelScrolls_[category];
		for (int i = 0; i < scroll.Count; i++)
		{
			IUIListObject obj = scroll.GetItem(i);
			bool active = obj.gameObject.activeInHierarchy;
			// Inactive rows are switched on for the duration of the update so their components can
			// be reached, then switched off again.
			if (!active)
			{
				obj.gameObject.SetActive(true);

			}

			DepotItemColumn row = obj.gameObject.GetComponent<DepotItemColumn>();
			for (int j = 0; j < row.NumItems; j++)
			{
				HarnessItem item = row.get(j).GetComponent<HarnessItem>();
				if (item.entry_.type_ == prevId)
				{
					// 外した
					item.entry_.equiped_--;
					item.update(currentHorse_);
				}
				else if (item.entry_.type_ == newId)
				{
					// 付けた
					item.entry_.equiped_++;
					item.update(currentHorse_);
				}
			}

			if (!active)
			{
				obj.gameObject.SetActive(false);
			}
		}

		// Released only after the cache and the visible items agree with the new equipment.
		lock_ = false;
	}

	private void createWarnMessage(int index) {
		// The warning appears only when the category's panel has no rows.
		bool hasContents = panelScrolls_[index].Count > 0;
		if (hasContents)
		{
			if (warnMessage_ != null)
			{
				warnMessage_.SetActive(false);
			}
		}
		else
		{
			CommonWarning.KeyID keyID = CommonWarning.KeyID.DepoFacility;
			switch (index)
			{
				case 0:
					keyID = CommonWarning.KeyID.DepoMenko;
					break;
				case 1:
					keyID = CommonWarning.KeyID.DepoBandage;
					break;
				case 2:
					keyID = CommonWarning.KeyID.DepoShadow;
					break;
				default:
					if (warnMessage_ != null)
					{
						warnMessage_.SetActive(false);
					}
					return;
			}

			// Created lazily once under this object at Scene_Item's warning position, then only
			// reactivated.
			if (null == warnMessage_)
			{
				warnMessage_ = (GameObject)Instantiate(warnMessagePrefab_);
				warnMessage_.transform.parent = transform;
				warnMessage_.transform.localPosition = Scene_Item.WarnPos;
			}
			else
			{
				warnMessage_.SetActive(true);
			}
			CommonWarning warning = warnMessage_.GetComponent<CommonWarning>();
			warning.set(keyID, null, CommonWarning.ButtonType.None, 0, true);
		}
	}
}
