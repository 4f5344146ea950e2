/*
 * Drives an inventory screen whose left menu scroll selects one of several category panels:
 * consumables, active and retired horses, facilities, items, harness pieces, titles and pieces.
 * Start sorts the user's inventory into one list per panel and counts harness use per type across
 * horses. Snapping the menu scroll is detected by polling in FixedUpdate, and then snapped() swaps
 * panels and starts a coroutine that fills the panel over several frames. Item use, single and
 * bulk selling, horse info popups and the lottery list all hang off that state. Their callbacks
 * refresh the counts and lists, or close the scene and load another.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scene_Item : CategoryIconHolder, MenuUserItemInterface, SellItemInterface
{
	/// <summary>
	/// Seconds each loading coroutine waits before building rows.
	/// </summary>
	public const float DelayTime = 0.2f;
	private const int MaxHorseRarity = 9;
	public const string NameRow = "row";
	public GameObject itemPrefab_;
	public GameObject itemHorsePrefab_;
	public UIScrollList menuScroll_;
	public UIScrollList[] panelScrolls_;
	public GameObject[] menuItems_;
	public SESlider menuSlider_;
	public SpriteText categoryTitle_;
	public SpriteText categorySubtitle_;
	public UIButton closeButton_;
	public GameObject filterTabGroup_;
	public UIStateToggleBtn[] filterTabs_;
	public UIButton horseSelectMax_;
	public UIButton horseClearSelect_;
	public Texture2D snappedTexture_;
	public SpriteText[] numSraText_;
	public SpriteText[] totalMedal_;
	public SellBulkDialog sellBulkDialog_;
	public UIButton buttonBulkSell_;
	public GameObject mapFieldBuyPrefab_;
	public GameObject mapUnitBuildPrefab_;
	/// <summary>
	/// Index of the menu item currently highlighted, or -1 before any highlight.
	/// </summary>
	private int lastSnapped_;
	/// <summary>
	/// Texture the highlighted menu item had before snappedTexture_ replaced it, so it can be put
	/// back.
	/// </summary>
	private Texture lastSnappedTexture_;
	private float prevScrollPosition_;
	/// <summary>
	/// Switched between checkScrollDummy and checkScroll; FixedUpdate calls whichever is set.
	/// </summary>
	protected CategoryIconHolder.CheckScrollDelegate checkScrollDelegate_;

	/// <summary>
	/// One list per panel, indexed like panelScrolls_, built by createCategoryList.
	/// </summary>
	private List<_NetTask.ObjectData>[] menuLists_;
	private GameObject horseInfo_;
	private _NetTask.HorseData target_;
	private GameObject itemUse_;
	/// <summary>
	/// Passed as the message value when the gatcha dialog opens the Gatcha scene.
	/// </summary>
	private int toShop_;
	/// <summary>
	/// Count of owned facilities in the SELL_LAND category, filled by checkTrainFacilities.
	/// </summary>
	private int numDeedLand_;
	private GameObject dialog_;
	private GameObject warnMessage_;
	private GameObject bgm_;
	private int numActiveHorses_;
	private int numRetiredHorses_;
	private ushort prevMenko_;
	private GameObject seqSell_;
	/// <summary>
	/// Index of the panel scroll currently active, set only by bringIn.
	/// </summary>
	private int currentPanel_;
	/// <summary>
	/// Selected filter tab; 0 shows all horses, any other tab shows rarity HorseRarity.MAX minus
	/// the tab index.
	/// </summary>
	private int selectedFilterTab_;
	/// <summary>
	/// Horse tiles of the loaded horse panel, sorted; null while nothing is loaded or while
	/// updateLoadHorse is still running.
	/// </summary>
	private DepotItem[] horseGameObjects_;

	/// <summary>
	/// Title per panel, indexed by the menu index.
	/// </summary>
	private static string[] CategoryTitleTable = { "エサ", "ガチャ馬", "ガチャ親馬", "建物", "アイテム", "メンコ", "バンデージ", "シャドーロール", "称号プレート", "欠片" };

	/// <summary>
	/// Subtitle per panel, indexed like CategoryTitleTable.
	/// </summary>
	private static string[] CategorySubtitleTable = { "所有しているエサを確認しよう！", "所有しているガチャ馬を確認しよう！", "所有しているガチャ親馬を確認しよう！", "建物を建てよう！", "所有しているアイテムを確認しよう！", "手に入れたメンコを確認しよう！", "手に入れたバンデージを確認しよう！", "手に入れたシャドーロールを確認しよう！", "手に入れた称号を確認しよう！", "手に入れた欠片を確認しよう！" };

	/// <summary>
	/// Local position of the warning message under this scene's transform.
	/// </summary>
	public static readonly Vector3 WarnPos = new Vector3(147.0f, -46.0f, -0.8f);

	/// <summary>
	/// Panel index of active horses.
	/// </summary>
	private const int ActivePanel = 1;

	/// <summary>
	/// Panel index of retired horses.
	/// </summary>
	private const int RetirePanel = 2;

	/// <summary>
	/// Lower values are rarer. A filter tab maps to a value as MAX minus the tab index, so tab 1
	/// selects C (8) and tab 4 selects SR (5).
	/// </summary>
	private enum HorseRarity
	{
		MAX = 9,
		C = 8,  // C rarity
		UC = 7, // UC rarity
		R = 6,  // R rarity
		SR = 5, // SR rarity
		LE = 4, // LE rarity
		LEPlus = 3,  // LE+ rarity
		SLE = 2,  // SLE rarity
		SLEPlus = 1, // SLE+ rarity
		NONE = 0,
	}

	/// <summary>
	/// Harness type id mapped to the number of horses that use it. HarnessCreateFlag is OR'ed in
	/// when the inventory also holds that type.
	/// </summary>
	private Dictionary<ushort, uint> harnessTypeToUseNum_ = new Dictionary<ushort, uint>();
	/// <summary>
	/// Top bit of a use count; marks types already present in the inventory, so no zero-count
	/// placeholder is added for them.
	/// </summary>
	private const uint HarnessCreateFlag = 0x80000000;

	public Scene_Item()
	{
	}

	/// <summary>
	/// Pairs horse data with the owning inventory entry's unique id so both survive sorting.
	/// </summary>
	public struct TmpHorseData
	{
		public _NetTask.HorseData horse_;
		public ulong uniqueID_;
	}

	/// <summary>
	/// Deactivates every panel scroll, then activates only the one at index and records it as
	/// current.
	/// </summary>
	private void bringIn(int index)
	{
		foreach (var item in this.panelScrolls_)
		{
			if (item.gameObject.activeInHierarchy)
			{
				item.gameObject.SetActive(false);
			}
		}
		
		currentPanel_ = index;
		if (!this.panelScrolls_[currentPanel_].gameObject.activeInHierarchy)
		{
			this.panelScrolls_[currentPanel_].gameObject.SetActive(true);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.prevMenko_ = 4000;
	}

	/// <summary>
	/// Sets up the screen: hides the 3D view and common menu, fills the menu scroll, counts horses
	/// and medals, builds category lists and wires buttons. The order matters because init() and
	/// createWarnMessage read menuLists_ and the horse counts.
	/// </summary>
	private void Start()
	{
		MainMenuCamera.Visible3D(false);
		MainMenuCamera.LockCamera(true);

		//Scene_CommonMenuの状態がいろんなものの前提になっているので
		//ここでVisibleを強制的に切らせないと、次のシーンに戻った後の動作がおかしくなってしまう。
		Scene_CommonMenu.SetVisible(false);

		foreach (GameObject item in this.menuItems_)
		{
			item.GetComponentInChildren<UIButton>().SetValueChangedDelegate(OnClickMenu);
		}
		this.lastSnapped_ = -1;
		this.lastSnappedTexture_ = null;
		foreach (GameObject obj in this.menuItems_)
		{
			this.menuScroll_.AddItem(obj);
		}

		this.menuSlider_.setTick(menuItems_.Length);

		// Horse counts must exist before init(), because createWarnMessage reads them, and before
		// updateLoadHorse, which sizes its buffer from them.
		this.calcNumHorses();
		this.calcNumMedals();

		this.checkTrainFacilities();

		this.createCategoryList();

		this.filterTabGroup_.SetActive(false);
		this.initFilterPanelTabs();

		// Highlights panel 0 and shows its title and warning before any snap has happened.
		this.init();

		this.menuScroll_.AddItemSnappedDelegate(MyMenuScrollSnappedDelegate);
		
		this.buttonBulkSell_.SetValueChangedDelegate(OnClickBulkSell);
		this.closeButton_.SetValueChangedDelegate(OnClickClose);

		AudioDB audioDb = GameContext.instance.mAudioDB;
		AudioSource push = audioDb.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		this.buttonBulkSell_.soundOnClick = push;
		this.closeButton_.soundOnClick = audioDb.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);

		bgm_ = GameObject.Instantiate(bgmPrefab_) as GameObject;
		bgm_.transform.parent = this.transform;
		bgm_.GetComponent<AudioFadeEffect>().play();

		// A received Param0 chooses the starting panel, clamped to the panel range. Only panel 0
		// is loaded here; for other indices loading is left to the snap path after ScrollToItem.
		int param0 = 0;
		if (GameContext.instance.receiveMessageAsInt(GameContext.MessageID.Param0, ref param0))
		{
			param0 = Mathf.Clamp(param0, 0, this.panelScrolls_.Length - 1);
			this.menuScroll_.ScrollToItem(param0, 0.1f);
			if (0 == param0)
			{
				this.StartCoroutine(this.updateLoad(0));
			}
		}
		else
		{

			this.StartCoroutine(this.updateLoad(0));
		}
	}

	/// <summary>
	/// Maps an object category to its panel index. Categories not listed fall back to 4, the item
	/// panel. No category maps to panel 2; retired horses come only from updateLoadHorse.
	/// </summary>
	int getPanelIndex(ObjectParam.OBJECT_CATEGORY category)
	{
		switch (category)
		{
			// Food
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD:
				return 0;
			
			// Gatcha horse
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE:
				return 1;

			// Buildings and fences
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_AP_EFF:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_FLOWER:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_TREE:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_OTHER:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_SELL_LAND:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_GROW_CENTER:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_OTHER_FACILITY:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_PARKING:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RANKING_CENTER:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BUS:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DATACENTER:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_COMMUNICATION:
				return 3;

			// Items
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_BREEDING_ITEM:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RACE_TICKET:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_GATCHA_TICKET:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ICON_TICKET:
				return 4;

			// Harnesses
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_MASK:
				return 5;

			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BANDAGE:
				return 6;

			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_SHADOW:
				return 7;

			// Titles
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_UPPER:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_LOWER:
				return 8;

			// Pieces
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_PIECES:
				return 9;
		}

		return 4;
	}

	/// <summary>
	/// Builds menuLists_ from the inventory, sorted per panel, and records harness use. Each
	/// harness type worn by a horse but absent from the inventory gets a zero-count entry, so it
	/// still appears in its panel.
	/// </summary>
	private void createCategoryList()
	{
		GameContext instance = GameContext.instance;
		_NetTask.ObjectData[] mInventories = instance.mUserData.mInventories;
		this.menuLists_ = new List<_NetTask.ObjectData>[this.panelScrolls_.Length];
		
		_NetTask.ObjectData[] array2 = mInventories;
		for (int i = 0; i < this.panelScrolls_.Length; i++)
		{
			this.menuLists_[i] = new List<_NetTask.ObjectData>();
		}

		harnessTypeToUseNum_.Clear();
		{
			ObjectUtil.GetHarnessTypeId funcGetHarnessTypeId;
			// Three passes, one per harness kind (mask, bandage, shadow), each counting how many
			// valid horses use each type id.
			for(int harnessIndex = 0; harnessIndex < 3; harnessIndex++)
			{
				switch(harnessIndex)
				{
				case 0:
					funcGetHarnessTypeId = ObjectUtil.getMaskId;
					break;
				case 1:
					funcGetHarnessTypeId = ObjectUtil.getBandageId;
					break;
				case 2:
					funcGetHarnessTypeId = ObjectUtil.getShadowId;
					break;
				default:
					// こっちは絶対あり得なけだけど一応ね
					return;
				}

				foreach (var horseData in instance.mUserData.mHorseData)
				{
					// Horses that are null or have unique id 0 are empty slots and are not
					// counted.
					if(null == horseData || 0x0 == horseData.mUniqueID)
					{
						continue;
					}
					var tid = (ushort)funcGetHarnessTypeId(horseData);
					// Type id 0 means the horse has nothing in that slot.
					if(0x0 == tid)
					{
						continue;
					}

					uint count;
					if(harnessTypeToUseNum_.TryGetValue(tid,out count))
					{
						harnessTypeToUseNum_[tid] = count + 1;
					}
					else
					{
						harnessTypeToUseNum_.Add(tid,1);
					}
				}
			}
		}

		// Entries with type 0 or count 0 are skipped, as are several specific type ids and types
		// with no object info.
		foreach (_NetTask.ObjectData objectData in array2)
		{
			if (objectData.mObjectType == 0 || objectData.mNum == 0u)
			{
				continue;
			}

			if (objectData.mObjectType == 10)
			{
				continue;
			}
			
			if (objectData.mObjectType == 12)
			{
				continue;
			}

			if (objectData.mObjectType == 13)
			{
				continue;
			}

			ObjectParam.ObjectInfo oi;
			if (!instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objectData.mObjectType, out oi))
			{
				continue;
			}

			// ft_tileは画面非表示としているから、処理をスキップさせる
			if (oi.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_UNLOCK)
			{
				continue;
			}

			if (objectData.mObjectType == 15)
			{
				continue;
			}

			if (objectData.mObjectType == 16)
			{
				continue;
			}

			if (objectData.mObjectType == 17)
			{
				continue;
			}

			int panelIndex = this.getPanelIndex(oi.mObjectCategory);

			// For a harness entry also used by a horse, the flag records that a real entry exists.
			// Example: a mask worn by 2 horses and held in inventory ends as 0x80000002.
			if ((oi.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_MASK) ||
				(oi.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BANDAGE) ||
				(oi.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_SHADOW))
			{
				if (harnessTypeToUseNum_.ContainsKey(objectData.mObjectType))
				{
					// ハーネスアイテムに対してメンコバンシャドロ集計していたそのmObjectType
					// に対応した馬が存在します
					harnessTypeToUseNum_[objectData.mObjectType] |= HarnessCreateFlag;
				}
			}

			this.menuLists_[panelIndex].Add(objectData);
		}
		
		// Any harness type still without the flag has no inventory entry, so a placeholder with
		// mNum 0 is added to its panel.
		foreach (var keyPair in harnessTypeToUseNum_)
		{
			if (0 == (keyPair.Value & HarnessCreateFlag))
			{
				// inject dummy empty
				ObjectParam.ObjectInfo objInfo;
				if (!instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)keyPair.Key, out objInfo))
				{
					continue;
				}

				int panelIndex = this.getPanelIndex(objInfo.mObjectCategory);

				_NetTask.ObjectData objData = new _NetTask.ObjectData();
				objData.mObjectType = keyPair.Key;
				objData.mNum = 0;
				this.menuLists_[panelIndex].Add(objData);
			}
		}

		foreach (var data in this.menuLists_)
		{
			// Each panel list is sorted with ObjectUtil.CompObjectDataInt.
			data.Sort((x, y) => ObjectUtil.CompObjectDataInt(x, y));
		}
	}

	/// <summary>
	/// Removes entries whose type or count is 0 from one panel list, in place. The index advances
	/// only when an entry is kept, so consecutive removals are not skipped.
	/// </summary>
	private void refineMenuList(int index)
	{
		for (int i = 0; i < this.menuLists_[index].Count; )
		{
			if (this.menuLists_[index][i].mObjectType != 0 && this.menuLists_[index][i].mNum != 0u)
			{
				i++;
				continue;
			}
			this.menuLists_[index].RemoveAt(i);
		}
	}

	/// <summary>
	/// Counts active and retired horses over inventory entries with a nonzero unique id and known
	/// horse data. It then writes "total / max" through the NumSRA format into every numSraText_
	/// label.
	/// </summary>
	void calcNumHorses()
	{
		this.numActiveHorses_ = 0;
		this.numRetiredHorses_ = 0;

		_NetTask.UserData userData = GameContext.instance.mUserData;
		ItemHorseDataParam itemHorseDataParam = GameContext.instance.mItemHorseDataParam;

		foreach (_NetTask.ItemHorseData itemHorse in userData.mItemHorse)
		{
			if (itemHorse.mUniqueID == 0u)
			{
				continue;
			}
			_NetTask.HorseData horseData;
			if (itemHorseDataParam.TryGetItemHorseData(itemHorse.mItemHorseID, out horseData))
			{
				if (horseData.mRetired == 1)
				{
					this.numRetiredHorses_++;
				}
				else
				{
					this.numActiveHorses_++;
				}
			}
		}

		int maxHorses = GameContext.instance.getMaxItemHorses();

		TextTable tableCommonText = GameStatic.instance.getTable(GameStatic.TableID.CommonText);

		string format = tableCommonText.get("NumSRA");
		string text = string.Format(format, numRetiredHorses_ + numActiveHorses_, maxHorses);

		foreach (SpriteText spriteText in this.numSraText_)
		{
			spriteText.Text = text;
		}
	}

	/// <summary>
	/// Formats the medal count with color tags and writes it to every totalMedal_ label.
	/// </summary>
	void calcNumMedals()
	{
		GameContext instance = GameContext.instance;

		uint numMedals = instance.getNumMedals();

		StringBuilder s = GameStatic.getTempStrBuilder();
		s.AppendFormat("[#fbd829]{0}[#d7d8d8]枚", numMedals);
		string text = s.ToString();

		foreach (SpriteText spriteText in this.totalMedal_)
		{
			spriteText.Text = text;
		}
	}

	/// <summary>
	/// Fills a panel scroll from menuLists_[category] in rows of three tiles, yielding one frame
	/// per full row. Example: 7 entries give cols = 2 full rows, then itemCount = 1 makes a last
	/// row holding only go0.
	/// </summary>
	IEnumerator updateLoad(int category)
	{
		yield return new WaitForSeconds(DelayTime);

		List<_NetTask.ObjectData> menuList = this.menuLists_[category];
		GameObject row = null;
		UIScrollList scroll = this.panelScrolls_[category];
		CustomSlider slider = scroll.GetComponent<CustomSlider>();

		// update
		List<_NetTask.ObjectData>.Enumerator enumerator = menuList.GetEnumerator();
		// Moves to the first entry; each tile then reads Current and advances once.
		enumerator.MoveNext();
		int cols = menuList.Count / 3;
		GameObject go0;
		GameObject go1;
		GameObject go2;
		for (int i = 0; i < cols; i++)
		{
			go0 = GameObject.Instantiate(this.itemPrefab_) as GameObject;
			go0.GetComponent<DepotItem>().set(enumerator.Current, this);
			enumerator.MoveNext();

			go1 = GameObject.Instantiate(this.itemPrefab_) as GameObject;
			go1.GetComponent<DepotItem>().set(enumerator.Current, this);
			enumerator.MoveNext();

			go2 = GameObject.Instantiate(this.itemPrefab_) as GameObject;
			go2.GetComponent<DepotItem>().set(enumerator.Current, this);
			enumerator.MoveNext();

			row = new GameObject(NameRow);
			// set layer 8
			row.layer = GameStatic.GUILayer;
			row.AddComponent<UIListItemContainer>();
			row.AddComponent<DepotItemColumn>().set(go0, go1, go2);
			scroll.AddItem(row);
			slider.setSliderSize();
			yield return 0;
		}

		go0 = null;
		go1 = null;
		go2 = null;
		// Tiles left after the full rows go into one last row, with absent slots left null.
		int itemCount = menuList.Count - cols * 3;
		if (itemCount > 0)
		{
			go0 = GameObject.Instantiate(this.itemPrefab_) as GameObject;
			go0.GetComponent<DepotItem>().set(enumerator.Current, this);
			enumerator.MoveNext();
			go0.SetActive(false);
			if (itemCount >= 2)
			{
				go1 = GameObject.Instantiate(this.itemPrefab_) as GameObject;
				go1.GetComponent<DepotItem>().set(enumerator.Current, this);
				enumerator.MoveNext();
				go1.SetActive(false);
			}
			row = new GameObject(NameRow);
			// set layer 8
			row.layer = GameStatic.GUILayer;
			row.AddComponent<UIListItemContainer>();
			row.AddComponent<DepotItemColumn>().set(go0, go1, go2);
			scroll.AddItem(row);
			slider.setSliderSize();
		}
		
		menuList = null;
	}

	// nickname
	IEnumerator updateNickName(int index)
	{
		yield return new WaitForSeconds(DelayTime);

		List<_NetTask.ObjectData> menuList = this.menuLists_[index];
		GameObject row = null;
		DepotItemColumn itemColumn = null;
		UIScrollList scroll = this.panelScrolls_[index];
		CustomSlider slider = scroll.GetComponent<CustomSlider>();
		BitArray flags = new BitArray(GameContext.instance.mUserData.mPlayData.mNickNameFlag);
		ObjectParam objParam = GameContext.instance.mObjectParam;

		int count = 0;

		for (int i = 0; i < flags.Length; i++)
		{
			if (!flags.Get(i))
			{
				continue;
			}

			if (null == row)
			{
				row = new GameObject(NameRow);
				// set layer 8
				row.layer = GameStatic.GUILayer;
				row.AddComponent<UIListItemContainer>();
				itemColumn = row.AddComponent<DepotItemColumn>();
			}

			_NetTask.OBJECT_TYPE objType = (_NetTask.OBJECT_TYPE)(i + 15000);
			ObjectParam.ObjectInfo info;
			// A set bit with no object info adds no tile and does not advance count, though an
			// empty row may already have been created for it.
			if (!objParam.TryGetObjectInfo(objType, out info))
			{
				continue;
			}
			GameObject item = GameObject.Instantiate(itemPrefab_) as GameObject;
			item.GetComponent<DepotItem>().setNickName(objType, info, this);
			itemColumn.add(item);

			if (++count >= 3)
			{
				count = 0;
				row.GetComponent<UIListItemContainer>().ScanChildren();
				scroll.AddItem(row);
				slider.setSliderSize();
				row = null;
				yield return 0;
			}
		}
		yield return 0;

		// Adds a last row holding one or two tiles when the flag count is not a multiple of three.
		if (null != row)
		{
			row.GetComponent<UIListItemContainer>().ScanChildren();
			scroll.AddItem(row);
			slider.setSliderSize();
			yield return 0;
		}
	}

	/// <summary>
	/// Gives each filter tab its index as Data, wires click handlers and sounds, then selects tab
	/// 0.
	/// </summary>
	private void initFilterPanelTabs()
	{
		AudioSource push = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		for (int i = 0; i < this.filterTabs_.Length; i++)
		{
			this.filterTabs_[i].Data = i;
			this.filterTabs_[i].Start();
			this.filterTabs_[i].SetValueChangedDelegate(onClickFilterPanelTab);
			this.filterTabs_[i].soundToPlay = push;
		}

		this.horseSelectMax_.SetValueChangedDelegate(onClickHorseSelectMax);
		this.horseSelectMax_.soundOnClick = push;
		this.horseClearSelect_.SetValueChangedDelegate(onClickHorseClearSelect);
		this.horseClearSelect_.soundOnClick = push;

		setFilterTab(0); // all horses
	}

	/// <summary>
	/// Sets the chosen tab to state 0 and every other tab to state 1.
	/// </summary>
	private void setFilterTab(int select)
	{
		this.selectedFilterTab_ = select;
		for (int i = 0; i < this.filterTabs_.Length; i++)
		{
			this.filterTabs_[i].SetState(i != select ? 1 : 0);
		}
	}

	/// <summary>
	/// Rebuilds the current horse panel for a newly chosen filter. Tiles are moved back under this
	/// scene before the list is cleared, so ClearList does not take them with the rows. Any
	/// bulk-sell selection is dropped first.
	/// </summary>
	private void onClickFilterPanelTab(IUIObject obj)
	{
		UIStateToggleBtn btn = obj as UIStateToggleBtn;
		int clicked = (int)btn.Data;

		if (clicked == this.selectedFilterTab_)
		{
			return;
		}
		
		setFilterTab(clicked);

		// Before updateLoadHorse finishes there are no tiles, so only the tab state changes.
		if (null == horseGameObjects_)
		{
			return;
		}

		// reset parent
		foreach (var horse in horseGameObjects_)
		{
			horse.transform.parent = this.transform;
		}

		// judgement by clicked button
		this.onClickHorseClearSelect(null);
		if (RetirePanel == currentPanel_)
		{
			this.panelScrolls_[RetirePanel].ClearList(true);
			filterHorses(horseGameObjects_, this.panelScrolls_[RetirePanel]);
		}
		else if (ActivePanel == currentPanel_)
		{
			this.panelScrolls_[ActivePanel].ClearList(true);
			filterHorses(horseGameObjects_, this.panelScrolls_[ActivePanel]);
		}
	}

	/// <summary>
	/// Lays horse tiles into rows of three in scroll. Tab 0 takes every tile in sorted order. Other
	/// tabs take only tiles whose rarity equals HorseRarity.MAX minus the tab, and tiles that do
	/// not match are hidden under this scene.
	/// </summary>
	private void filterHorses(DepotItem[] horseGameObjects, UIScrollList scroll)
	{
		CustomSlider slider = scroll.GetComponent<CustomSlider>();
		int numHorses = horseGameObjects.Length;

		GameObject row;

		// all horses
		if (this.selectedFilterTab_ == 0)
		{
			// column
			int cols = numHorses / 3;
			for (uint i = 0; i < cols; i++)
			{
				uint col = i * 3;
				row = createRow(horseGameObjects[col + 0].gameObject, horseGameObjects[col + 1].gameObject, horseGameObjects[col + 2].gameObject);
				row.transform.localPosition = new Vector3(0.0f, -50.0f, 0.0f);
				scroll.AddItem(row);
			}

			// rest
			GameObject go0 = null;
			GameObject go1 = null;
			int colsX3 = cols * 3;
			int itemCount = numHorses - colsX3;
			if (itemCount > 0)
			{
				go0 = horseGameObjects[colsX3 + 0].gameObject;
				if (itemCount >= 2)
				{
					go1 = horseGameObjects[colsX3 + 1].gameObject;
				}
				row = createRow(go0, go1, null);
				row.transform.localPosition = new Vector3(0.0f, -50.0f, 0.0f);
				scroll.AddItem(row);
			}
		}
		else
		{
			// Example: tab 2 gives target 7, so only UC horses are shown.
			int target = ((int)HorseRarity.MAX) - this.selectedFilterTab_;

			// 3個並びにして格納する箱を作る
			GameObject[] columns = new GameObject[ 3 ];
			int columsIndex = 0;

			for (int i = 0; i < numHorses; i++)
			{
				var horse = horseGameObjects[i];
				if (target != horse.HorseData.mItemRarity)
				{
					horseGameObjects[i].transform.parent = this.transform;
					horseGameObjects[i].gameObject.SetActive(false);
				}
				else
				{
					// 該当
					columns[columsIndex] = horseGameObjects[i].gameObject;
					if (3 <= ++columsIndex)
					{
						row = createRow(columns[0], columns[1], columns[2]);
						scroll.AddItem(row);

						// リセット
						columns[0] = columns[1] = columns[2] = null;
						columsIndex = 0;
					}

				}
			}

			if (0 < columsIndex)
			{
				// 御残り様
				row = createRow(columns[0], columns[1], columns[2]);
				row.transform.localPosition = new Vector3(0.0f, -50.0f, 0.0f);
				scroll.AddItem(row);
			}
		}

		slider.setSliderSize();

		GameContext.GC();
	}

	/// <summary>
	/// Ordering predicate for introsort. Lower rarity values come first, so with rarity 2 and 5 the
	/// horse with 2 goes first; equal rarities are ordered by ascending mItemHorseID.
	/// </summary>
	public static bool CompHorseRarityReverse(TmpHorseData v0, TmpHorseData v1)
	{
		if (v0.horse_.mItemRarity == v1.horse_.mItemRarity)
		{
			return v0.horse_.mItemHorseID < v1.horse_.mItemHorseID;
		}

		// degreed sorting desc
		return v0.horse_.mItemRarity < v1.horse_.mItemRarity;
	}

	/// <summary>
	/// Creates one horse tile under this scene, hidden until createRow activates it.
	/// </summary>
	private DepotItem createHorseObject(TmpHorseData d)
	{
		GameObject itemObj = GameObject.Instantiate(itemHorsePrefab_) as GameObject;
		itemObj.transform.parent = this.transform;
		DepotItem horse = itemObj.GetComponent<DepotItem>();
		horse.set(d.horse_, d.uniqueID_, this);
		itemObj.SetActive(false);
		return horse;
	}

	/// <summary>
	/// Activates the given tiles and wraps them in a new row on the GUI layer. go0 must be
	/// non-null; go1 and go2 may be null.
	/// </summary>
	public static GameObject createRow(GameObject go0, GameObject go1, GameObject go2)
	{
		go0.SetActive(true);
		// NOTE: go1およびgo2にはnullを指定することがある
		if (go1)
		{
			go1.SetActive(true);
		}
		if (go2)
		{
			go2.SetActive(true);
		}
		GameObject row = new GameObject(NameRow);
		// set layer 8
		row.layer = GameStatic.GUILayer;
		row.AddComponent<UIListItemContainer>();
		row.AddComponent<DepotItemColumn>().set(go0, go1, go2);
		return row;
	}

	/// <summary>
	/// Destroys every loaded horse tile and clears the array, so filter and selection handlers do
	/// nothing until the next load.
	/// </summary>
	private void clearHorseGameObjects()
	{
		if (null == this.horseGameObjects_)
		{
			return;
		}
		foreach (DepotItem horse in horseGameObjects_)
		{
			GameObject.Destroy(horse.gameObject);
		}
		this.horseGameObjects_ = null;
	}

	/// <summary>
	/// Loads one horse panel: collects horses whose mRetired equals retireFlag, sorts them, creates
	/// tiles and applies the current filter. numHorses comes from calcNumHorses, which applies the
	/// same checks, so the tmp buffer is large enough while the user data is unchanged.
	/// </summary>
	IEnumerator updateLoadHorse(int panel, int numHorses, byte retireFlag)
	{
		yield return new WaitForSeconds(DelayTime);
		
		_NetTask.UserData userData = GameContext.instance.mUserData;
		ItemHorseDataParam itemHorseDataParam = GameContext.instance.mItemHorseDataParam;

		// sorting
		var tmp = new TmpHorseData[numHorses];
		int index = 0;
		{
			foreach (_NetTask.ItemHorseData itemHorse in userData.mItemHorse)
			{
				if (itemHorse.mUniqueID == 0u)
				{
					continue;
				}

				_NetTask.HorseData horseData;
				if (!itemHorseDataParam.TryGetItemHorseData(itemHorse.mItemHorseID, out horseData))
				{
					continue;
				}

				if (horseData.mRetired != retireFlag)
				{
					continue;
				}

				tmp[index].horse_ = horseData;
				tmp[index].uniqueID_ = itemHorse.mUniqueID;
				index++;
			}
			Sort.introsort(tmp, index, CompHorseRarityReverse);
		}
		yield return 0;

		DepotItem[] horseGameObjects = new DepotItem[index];
		int count = 0;
		for (int i = 0; i < index; i++)
		{
			horseGameObjects[i] = this.createHorseObject(tmp[i]);
			// Yields a frame after every 11 tiles to spread instantiation out.
			if (10 < ++count)
			{
				count = 0;
				yield return 0;
			}
		}

		// do default filter
		this.filterHorses(horseGameObjects, this.panelScrolls_[panel]);
		
		// Assigned only after the panel is laid out, so handlers that test horseGameObjects_ for
		// null ignore a partial load.
		this.horseGameObjects_ = horseGameObjects;
	}

	/// <summary>
	/// Puts the screen into its first state: shows panel 0, disables scroll polling, highlights
	/// menu item 0 and shows its texts and warning.
	/// </summary>
	private void init()
	{
		int index = 0;
		this.bringIn(index);
		this.checkScrollDelegate_ = checkScrollDummy;
		IUIListObject item = this.menuScroll_.GetItem(index);
		this.lastSnapped_ = index;
		this.lastSnappedTexture_ = item.gameObject.GetComponent<Renderer>().material.mainTexture;
		item.gameObject.GetComponent<Renderer>().material.mainTexture = this.snappedTexture_;
		SpriteText spriteText = item.gameObject.GetComponent<UIListItemContainer>().spriteText;
		spriteText.Color = Color.white;
		this.categoryTitle_.Text = CategoryTitleTable[index];
		this.categorySubtitle_.Text = CategorySubtitleTable[index];
		this.menuScroll_.ScrollToItem(index, 0.0f);
		this.createWarnMessage(index);
	}

	private void FixedUpdate()
	{
		this.checkScrollDelegate_();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		ObjectUtil.destroyGameObject(ref this.itemUse_);
		ObjectUtil.destroyGameObject(ref this.dialog_);
		ObjectUtil.destroyGameObject(ref this.horseInfo_);
		this.StopAllCoroutines();
	}

	/// <summary>
	/// A snap event only arms polling; the actual panel switch waits until scrolling has settled.
	/// </summary>
	private void MyMenuScrollSnappedDelegate(IUIListObject item)
	{
		this.prevScrollPosition_ = this.menuScroll_.ScrollPosition;
		this.checkScrollDelegate_ = checkScroll;
	}

	private void checkScrollDummy()
	{
	}

	/// <summary>
	/// Runs each fixed step while armed. Once the menu moves less than 0.0005 between steps it
	/// counts as settled, and snapped() runs once and disarms polling.
	/// </summary>
	private void checkScroll()
	{
		float scrollDelta = Mathf.Abs(this.menuScroll_.ScrollPosition - this.prevScrollPosition_);
		this.prevScrollPosition_ = this.menuScroll_.ScrollPosition;
		if (scrollDelta < 0.0005f)
		{
			this.snapped();
		}
	}

	/// <summary>
	/// Moves the highlight from the previous menu item to the snapped one and updates titles and
	/// the warning. When the index changed, it stops running loads, clears both horse panels and
	/// the bulk-sell dialog, and starts the loader for the new panel.
	/// </summary>
	private void snapped()
	{
		IUIListObject snappedItem = this.menuScroll_.SnappedItem;
		if (snappedItem == null)
		{
			return;
		}
		if (this.lastSnapped_ >= 0 && this.lastSnappedTexture_ != null)
		{
			GameObject lastItemObject = this.menuScroll_.GetItem(this.lastSnapped_).gameObject;
			lastItemObject.GetComponent<Renderer>().material.mainTexture = this.lastSnappedTexture_;
			SpriteText spriteText = lastItemObject.GetComponent<UIListItemContainer>().spriteText;
			spriteText.Color = Color.black;
		}
		int lastSnapped = this.lastSnapped_;
		this.lastSnapped_ = snappedItem.Index;
		this.lastSnappedTexture_ = snappedItem.gameObject.GetComponent<Renderer>().material.mainTexture;
		snappedItem.gameObject.GetComponent<Renderer>().material.mainTexture = this.snappedTexture_;
		SpriteText snappedText = snappedItem.gameObject.GetComponent<UIListItemContainer>().spriteText;
		snappedText.Color = Color.white;
		if (lastSnapped != snappedItem.Index)
		{
			this.bringIn(snappedItem.Index);
		}
		this.categoryTitle_.Text = CategoryTitleTable[this.lastSnapped_];
		this.categorySubtitle_.Text = CategorySubtitleTable[this.lastSnapped_];
		this.checkScrollDelegate_ = this.checkScrollDummy;
		// 警告メッセージ
		createWarnMessage(this.lastSnapped_);

		if (0 <= lastSnapped_ && lastSnapped_ < this.panelScrolls_.Length && lastSnapped != snappedItem.Index)
		{
			this.StopAllCoroutines(); // don't do load

			this.sellBulkDialog_.reset(false);

			// clear chaced list
			this.panelScrolls_[ActivePanel].ClearList(true);
			this.panelScrolls_[RetirePanel].ClearList(true);
			this.clearHorseGameObjects();

			if (ActivePanel == lastSnapped_)
			{
				this.filterTabGroup_.SetActive(true);
				// Tabs 1 and 2, the C and UC filters, are hidden on the active panel, and the
				// filter falls back to 0 if one of them was selected.
				this.filterTabs_[1].gameObject.SetActive(false);
				this.filterTabs_[2].gameObject.SetActive(false);
				if (1 == this.selectedFilterTab_ || 2 == this.selectedFilterTab_)
				{
					this.setFilterTab(0);
				}
				this.sellBulkDialog_.enableMileage(false);
				this.StartCoroutine(this.updateLoadHorse(ActivePanel, numActiveHorses_, 0));
			}
			else if (RetirePanel == lastSnapped_)
			{
				this.filterTabGroup_.SetActive(true);
				this.filterTabs_[1].gameObject.SetActive(true);
				this.filterTabs_[2].gameObject.SetActive(true);
				this.sellBulkDialog_.enableMileage(true);
				this.StartCoroutine(this.updateLoadHorse(RetirePanel, numRetiredHorses_, 1));
			}
			else if( 8 == lastSnapped_)
			{
				this.filterTabGroup_.SetActive(false);
				// clear chaced list
				this.panelScrolls_[lastSnapped_].ClearList(true);

				this.StartCoroutine(this.updateNickName(lastSnapped_));
			}
			else
			{
				this.filterTabGroup_.SetActive(false);
				// clear chaced list
				this.panelScrolls_[lastSnapped_].ClearList(true);

				this.StartCoroutine(this.updateLoad(lastSnapped_));
			}
			GameContext.GC();
		}
	}

	/// <summary>
	/// Undoes what Start changed: fades the BGM out over the scene change, destroys this scene and
	/// restores the main-menu camera and common menu.
	/// </summary>
	private void close()
	{
		if (null != bgm_)
		{
			bgm_.GetComponent<AudioFadeEffect>().stopOverScene();
			bgm_ = null;
		}

		UnityEngine.Object.Destroy(base.gameObject);
		MainMenuCamera.Visible3D(true);
		MainMenuCamera.LockCamera(false);

		Scene_CommonMenu.SetVisible(true);
	}

	private void OnClickClose(IUIObject obj)
	{
		this.close();
	}

	/// <summary>
	/// Button 1 opens the Gatcha scene with toShop_ as its message; any other non-negative button
	/// just closes the dialog, and negative values are ignored.
	/// </summary>
	private void OnClickToGatcha(GameObject dialog, int buttonNo)
	{
		if (buttonNo == 1)
		{
			GameContext instance = GameContext.instance;
			instance.sendMessage(GameContext.MessageID.Gatcha, toShop_);
			UnityEngine.Object.Destroy(this.dialog_);
			this.close();
			GameContext.loadSceneAdditive(GameContext.Scene.Gatcha);
		}
		else if (buttonNo >= 0)
		{
			UnityEngine.Object.Destroy(this.dialog_);
		}
	}

	private void OnClickCheck(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			UnityEngine.Object.Destroy(this.dialog_);
		}
	}

	public void OnClickMenu(IUIObject obj)
	{
		this.menuScroll_.ScrollToItem(obj.transform.parent.GetComponent<UIListItemContainer>(), 0.3f);
	}

	/// <summary>
	/// Called by ItemUse when it ends. It finds the row in the item's panel whose column accepts
	/// the use, and removes that row once its column holds no items. itemUse_ is destroyed in every
	/// case, which allows the next use.
	/// </summary>
	public void endUseItem(_NetTask.ObjectData data)
	{
		ObjectParam.ObjectInfo oi;
		if (data != null && GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)data.mObjectType, out oi))
		{
			int panelIndex = this.getPanelIndex(oi.mObjectCategory);
			UIScrollList uiscrollList = this.panelScrolls_[panelIndex];
			for (int i = 0; i < uiscrollList.Count; i++)
			{
				IUIListObject item = uiscrollList.GetItem(i);
				DepotItemColumn depotItemColumn = item.gameObject.GetComponentInChildren<DepotItemColumn>();
				if (depotItemColumn.useItem(data))
				{
					// item数0ならスクロールリストから削除して、updateItemsされないようにしておく
					if (0 >= depotItemColumn.NumItems)
					{
						uiscrollList.RemoveItem(i, true, true);
					}

					break;
				}
			}
		}
		ObjectUtil.destroyGameObject(ref this.itemUse_);
	}

	public void closeHorseInfo()
	{
		ObjectUtil.destroyGameObject(ref this.horseInfo_);
		this.target_ = null;
	}

	/// <summary>
	/// Counts owned facilities in the SELL_LAND category into numDeedLand_; useItem checks this
	/// count for one item type.
	/// </summary>
	private void checkTrainFacilities()
	{
		ObjectParam objectParam = GameContext.instance.mObjectParam;
		this.numDeedLand_ = 0;

		_NetTask.FacilityData[] facs = GameContext.instance.mUserData.mFacilities;
		foreach (_NetTask.FacilityData fac in facs)
		{
			if (fac == null)
			{
				continue;
			}
			if (fac.mFacID == 0u)
			{
				continue;
			}

			ObjectParam.ObjectInfo objectInfo;
			if (!objectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)fac.mType, out objectInfo))
			{
				continue;
			}
			
			if (objectInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_SELL_LAND)
			{
				this.numDeedLand_++;
				continue;
			}
		}
	}

	/// <summary>
	/// Shows or hides the empty-panel warning. Horse panels are judged by horse counts and other
	/// panels by list size. Panels past 7 never show it. The warning object is created once and
	/// reused, and it carries a Shop or Gatcha button depending on the panel.
	/// </summary>
	private void createWarnMessage(int index)
	{
		bool has = false;

		if (1 == index)
		{
			if (0 < this.numActiveHorses_)
			{
				has = true;
			}
		}
		else if (2 == index)
		{
			if (0 < this.numRetiredHorses_)
			{
				has = true;
			}
		}
		else
		{
			if (0 < this.menuLists_[index].Count)
			{
				has = true;
			}
		}

		if (has)
		{
			if (this.warnMessage_ != null)
			{
				this.warnMessage_.SetActive(false);
			}
		}
		else
		{
			CommonWarning.KeyID keyId = CommonWarning.KeyID.DepoFacility;

			bool hasShop = false;
			bool hasGatcha = false;
			int gatchaParam = 0;
			switch (index)
			{
				case 0: // フード
					hasGatcha = true;
					gatchaParam = 1; // 1ならフード
					keyId = CommonWarning.KeyID.DepoFood;
					break;
				case 1: // 現役
					hasGatcha = true;
					gatchaParam = 0; // 0なら馬
					keyId = CommonWarning.KeyID.DepoActive;
					break;
				case 2: // 功労馬
					hasGatcha = true;
					gatchaParam = 0; // 0なら馬
					keyId = CommonWarning.KeyID.DepoRetire;
					break;
				case 3: // 建物フェンス
					hasShop = true;
					gatchaParam = 1; // 1ならフード・建物
					keyId = CommonWarning.KeyID.DepoFacility;
					break;
				case 4: // アイテム
					hasShop = true;
					gatchaParam = 2; // 2ならアイテム
					keyId = CommonWarning.KeyID.DepoItem;
					break;
				case 5: // メンコ
					keyId = CommonWarning.KeyID.DepoMenko;
					break;
				case 6: // バンデージ
					keyId = CommonWarning.KeyID.DepoBandage;
					break;
				case 7: // シャドーロール
					keyId = CommonWarning.KeyID.DepoShadow;
					break;
				default:
					if (this.warnMessage_ != null)
					{
						this.warnMessage_.SetActive(false);
					}
					return;
			}

			if (null == this.warnMessage_)
			{
				this.warnMessage_ = GameObject.Instantiate(this.warnMessagePrefab_) as GameObject;
				this.warnMessage_.transform.parent = this.transform;
				this.warnMessage_.transform.localPosition = Scene_Item.WarnPos;
			}
			else
			{
				this.warnMessage_.SetActive(true);
			}

			CommonWarning.ButtonType buttonType = CommonWarning.ButtonType.None;
			if (hasShop)
			{
				buttonType = CommonWarning.ButtonType.Shop;
			}
			else if (hasGatcha)
			{
				buttonType = CommonWarning.ButtonType.Gatcha;
			}

			this.warnMessage_.GetComponent<CommonWarning>().set(keyId, OnClickWarnButton, buttonType, gatchaParam, hasShop);
		}
	}

	/// <summary>
	/// Closes this scene before loading the target scene, so the camera and common menu are
	/// restored first.
	/// </summary>
	private void OnClickWarnButton(bool shop)
	{
		GameContext instance = GameContext.instance;
		this.close();
		if (shop)
		{
			GameContext.loadSceneAdditive(GameContext.Scene.Shop);
		}
		else
		{
			GameContext.loadSceneAdditive(GameContext.Scene.Gatcha);
		}
	}

	/// <summary>
	/// Starts one bulk sale when none is running and something is selected. Slots past NumItems are
	/// nulled because onFinishSellHorses stops at the first null.
	/// </summary>
	private void OnClickBulkSell(IUIObject obj)
	{
		if (null == this.seqSell_
			&& 0 < this.sellBulkDialog_.NumItems)
		{
			// 0以外詰めて返す
			int numItems = sellBulkDialog_.NumItems;
			var items = sellBulkDialog_.SellItems;
			for (int i = numItems; i < items.Length; ++i)
			{
				items[i] = null;
			}

			this.seqSell_ = GameObject.Instantiate(this.seqSellPrefab_) as GameObject;
			this.seqSell_.transform.parent = this.transform;
			this.seqSell_.GetComponent<SeqSell>().set(items, this);
		}
	}

	private void OnClickDialog(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref this.dialog_);
		}
	}

	/// <summary>
	/// Starts a single-item sale; while a sale sequence exists, further clicks are ignored.
	/// </summary>
	void SellItemInterface.onClickSellButton(DepotItem item)
	{
		// ハーネスは0個でも一覧に並ぶので、0個なら売却しない
		if (item.Caregory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_MASK
			|| item.Caregory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BANDAGE
			|| item.Caregory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_SHADOW)
		{
			if (0 >= item.Data.mNum)
			{
				return;
			}
		}
		if (null == this.seqSell_)
		{
			this.seqSell_ = GameObject.Instantiate(this.seqSellPrefab_) as GameObject;
			this.seqSell_.transform.parent = this.transform;
			this.seqSell_.GetComponent<SeqSell>().set(item, this);
		}
	}

	/// <summary>
	/// prevIsCheck 1 removes the horse from the bulk selection and resets the dialog when it
	/// empties. Otherwise the horse is added unless 30 are already selected, in which case a
	/// warning dialog is shown once.
	/// </summary>
	void SellItemInterface.onClickHorseSellButton(DepotItem item, int prevIsCheck)
	{
		if (1 == prevIsCheck)
		{
			item.toggleSellCheck();
			sellBulkDialog_.subHorse(item);
			if (0 == sellBulkDialog_.NumItems)
			{
				sellBulkDialog_.reset(false);
			}
		}
		else
		{
			if (30 <= sellBulkDialog_.NumItems)
			{
				if (null == dialog_)
				{
					var CDB = GameContext.instance.mCommonDialogDB;
					CDB.setString(CommonDialog.ParamID.ItemNum, (30).ToString());
					this.dialog_ = CDB.createDialog(CommonDialog.ID.WarnMaxBulkSelling, this.OnClickDialog, true, -22.0f);
				}
				return;
			}
			// The first selection resets the dialog with true before the horse is added.
			if (0 == sellBulkDialog_.NumItems)
			{
				sellBulkDialog_.reset(true);
			}
			item.toggleSellCheck();
			sellBulkDialog_.addHorse(item);
		}
	}


	/// <summary>
	/// Called when a single sale ends. Item sales prune zero-count entries from their panel list;
	/// horse sales refresh the horse and medal counts.
	/// </summary>
	void SellItemInterface.onFinishSell(DepotItem item)
	{
		ObjectUtil.destroyGameObject(ref this.seqSell_);
		if (null != item)
		{
			if (item.Data != null)
			{
				item.resetButton();
				int panelIndex = getPanelIndex(item.Caregory);
				this.refineMenuList(panelIndex); // 一本化
			}
			else if (item.HorseData != null)
			{
				item.resetButtonHorse();
				this.calcNumHorses();
				this.calcNumMedals();
			}
		}
	}

	/// <summary>
	/// Called when a bulk sale ends. It clears the selection, resets tiles up to the first null
	/// slot and refreshes the counts. Result code 1 sends Param0 4, closes this scene and opens the
	/// Shop.
	/// </summary>
	void SellItemInterface.onFinishSellHorses(DepotItem[] items, int resultCode)
	{
		ObjectUtil.destroyGameObject(ref this.seqSell_);
		this.sellBulkDialog_.reset(false);
		if (items != null)
		{
			foreach (DepotItem item in items)
			{
				if (item == null)
				{
					break;
				}
				item.resetButtonHorse();
			}
			this.calcNumHorses();
			this.calcNumMedals();
		}
		if (resultCode == 1)
		{
			GameContext instance = GameContext.instance;
			instance.sendMessage(GameContext.MessageID.Param0, 4);
			this.close();
			GameContext.loadSceneAdditive(GameContext.Scene.Shop);
		}
	}

	/// <summary>
	/// Clears every check, then checks sellable horses in sorted order, limited to the filter's
	/// rarity when one is set, until the dialog reports it is full. The dialog animates out when
	/// nothing is selected and in when the selection was empty before.
	/// </summary>
	private void onClickHorseSelectMax(IUIObject obj)
	{
		if (null == horseGameObjects_)
		{
			return;
		}

		int saveNum = this.sellBulkDialog_.NumItems;

		foreach (var vhr in horseGameObjects_)
		{
			vhr.setSellCheck(false);
			sellBulkDialog_.subHorse(vhr);
		}

		if (0 == this.selectedFilterTab_)
		{
			foreach (var vhr in horseGameObjects_)
			{
				if (false == vhr.canSell())
				{
					continue;
				}

				vhr.setSellCheck(true);
				sellBulkDialog_.addHorse(vhr);

				if (this.sellBulkDialog_.isMax())
				{
					break;
				}
			}
		}
		else
		{
			int target = (int)HorseRarity.MAX - this.selectedFilterTab_;

			foreach (var vhr in horseGameObjects_)
			{
				if (vhr.HorseData.mItemRarity != target)
				{
					continue;
				}
				if (false == vhr.canSell())
				{
					continue;
				}

				vhr.setSellCheck(true);
				sellBulkDialog_.addHorse(vhr);

				if (this.sellBulkDialog_.isMax())
				{
					break;
				}
			}
		}

		if (0 >= sellBulkDialog_.NumItems)
		{
			sellBulkDialog_.startAnim(false);
		}
		else if (0 >= saveNum)
		{
			sellBulkDialog_.startAnim(true);
		}
	}

	/// <summary>
	/// Unchecks every loaded horse and resets the bulk-sell dialog.
	/// </summary>
	private void onClickHorseClearSelect(IUIObject obj)
	{
		if (null == horseGameObjects_)
		{
			return;
		}

		foreach (var vhr in horseGameObjects_)
		{
			vhr.setSellCheck(false);
			sellBulkDialog_.subHorse(vhr);
		}

		sellBulkDialog_.reset(false);
	}

	#region Lottery

	public GameObject warnMessagePrefab_;

	public GameObject bgmPrefab_;
	public GameObject seqSellPrefab_;

	// Lottery Part----------------------------------------

	public UIButton buttonLottery_;
	public UIButton lotteryCloseBtn_;

	public GameObject bgLottery_;

	public UIScrollList lotteryScroll;

	public GameObject lotteryPrefab;

	/// <summary>
	/// Hides the lottery background and removes any rows built by getLotteryNumber.
	/// </summary>
	private void OnClickCloseLotteryButton(IUIObject obj)
	{
		bgLottery_.SetActive(false);

		if (lotteryScroll.Count > 0)
		{
			lotteryScroll.ClearList(true);
		}
	}

	private void OnClickLotteryButton(IUIObject obj)
	{
		StartCoroutine(getLotteryNumber());
	}

	/// <summary>
	/// Sends a request for the user's lottery ids and polls the task once per frame. When it is
	/// done, it copies mLoterieIDLen ids, adds one row per id to lotteryScroll and shows the
	/// lottery background.
	/// </summary>
	IEnumerator getLotteryNumber()
	{
		_NetTask.TaskBase.TASK_STAT stat;

		var task = new _NetTask.TaskBase(
			new _NetTask.GetLoterieIDReqPacket
			{
				mUserID = GameContext.instance.mUserData.mUserID
			}
		);

		while (task != null)
		{
			task.Proc();
			stat = task.GetStat();
			if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
			{
				var reqPacket =
					task.GetResult() as _NetTask.GetLoterieIDRepPacket;
				Debug.Log("GetLoterieIDRepPacket mServerResult: " + reqPacket.mServerResult.reply_code);
				var reqSource = new _NetTask.LoterieID[reqPacket.mLoterieIDLen];
				reqPacket.mLoterieID.CopyTo(reqSource, 0);

				for (var i = 0; i < reqSource.Length; i++)
				{
					var item = reqSource[i];
					Debug.Log("no=" + item.mLoterieID);
					var obj = GameObject.Instantiate(lotteryPrefab) as GameObject;
					obj.GetComponent<LotteryPrefab>().setText(item.mLoterieID.ToString());
					lotteryScroll.AddItem(obj);
				}
				bgLottery_.SetActive(true);

				task.Term();
				task = null;
			}
			yield return null;
		}

		yield return null;
	}

	// Lottery Part.End----------------------------------------
	#endregion // Lottery

	void MenuUserItemInterface.useItem(_NetTask.ObjectData obj)
	{
		// Ignored while an ItemUse object exists. A zero count resets toShop_ and returns.
		// Specific type ids open the gatcha dialog or the land-purchase flow. Facility categories
		// start building and close the scene, harness categories do nothing, and other items start
		// an ItemUse.
		if (null == this.itemUse_)
		{
			// 数がないなら何もしない
			if (0 >= obj.mNum)
			{
				this.toShop_ = 0;
				return;
			}

			// Gacha
			if (obj.mObjectType == 6)
			{
				this.toShop_ = 0;
				var CDB = GameContext.instance.mCommonDialogDB;
				this.dialog_ = CDB.createDialog(
					CommonDialog.ID.ToSRAGatcha,
					this.OnClickToGatcha,
					true,
					-22.0f
				);
			}
			// 売地が残っている?
			else if (obj.mObjectType == 2421)
			{
				// The land-purchase prefab opens only when a SELL_LAND facility exists; otherwise
				// a message dialog is shown.
				if (0 < this.numDeedLand_)
				{
					GameObject.Instantiate(this.mapFieldBuyPrefab_);
					this.close();
				}
				else
				{
					this.dialog_ = CommonDialog.createInstance(
						false, true, false, null,
						"売地がありません。",
						this.OnClickCheck,
						null, null, true, -22.0f, true
					);
				}
			}
			else
			{
				ObjectParam.ObjectInfo oi;
				if (!GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)obj.mObjectType, out oi))
				{
					return;
				}

				// facility creation?
				switch (oi.mObjectCategory)
				{
					case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY:    // トレーニング施設
					case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_GROW_CENTER:        // 食事施設
					case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_OTHER_FACILITY:       // 睡眠施設
					case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_PARKING:     // 放牧施設
					case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RANKING_CENTER:      // リザルト施設
					case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BUS:      // 騎乗施設
					case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DATACENTER:   // ガチャ施設
					case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_COMMUNICATION:     // レクリエーション施設
						GameObject buildObject = GameObject.Instantiate(mapUnitBuildPrefab_) as GameObject;
						MapUnitBuildScript component = buildObject.GetComponent<MapUnitBuildScript>();
						component.createFacility((_NetTask.OBJECT_TYPE)obj.mObjectType);
						this.close();
						break;

					// メンコ・バンデージ・シャドロはシーン飛ばないように
					case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_MASK:
					case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BANDAGE:
					case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_SHADOW:
						break;

					default: // item use
						this.itemUse_ = new GameObject("ItemUse");
						ItemUse itemUse = itemUse_.AddComponent<ItemUse>();
						itemUse.parent_ = this;
						itemUse.data_ = obj;
						itemUse.onEndDelegate_ = endUseItem;
						itemUse.start();
						break;
				}
			}
		}
	}

	/// <summary>
	/// Toggles the horse popup. The same horse closes it. A horse with a different retired state
	/// closes it and reopens the matching popup through a recursive call. Any other horse reuses
	/// the open popup.
	/// </summary>
	void MenuUserItemInterface.showInfo(_NetTask.HorseData horse)
	{
		if (this.horseInfo_ == null)
		{
			GameObject exist = ((horse.mRetired == 1) ? sraParentPopupPrefab_ : sraActivePopupPrefab_);
			this.horseInfo_ = GameObject.Instantiate(exist) as GameObject;
			if (horse.mRetired == 1)
			{
				this.horseInfo_.GetComponent<MainMenuSRARetirePopup>().set(horse, closeHorseInfo);
			}
			else
			{
				this.horseInfo_.GetComponent<MainMenuSRAActivePopup>().set(horse, closeHorseInfo);
			}
			this.target_ = horse;
		}
		else
		{
			_NetTask.HorseData data;
			if (target_.mRetired == 1)
			{
				data = this.horseInfo_.GetComponent<MainMenuSRARetirePopup>().Data;
			}
			else
			{
				data = this.horseInfo_.GetComponent<MainMenuSRAActivePopup>().Data;
			}
			if (horse == data)
			{
				closeHorseInfo();
			}
			else
			{
				if ((horse.mRetired == 1) != (target_.mRetired == 1))
				{
					closeHorseInfo();
					((MenuUserItemInterface)this).showInfo(horse);
					return;
				}
				if (horse.mRetired == 1)
				{
					this.horseInfo_.GetComponent<MainMenuSRARetirePopup>().set(horse, closeHorseInfo);
				}
				else
				{
					this.horseInfo_.GetComponent<MainMenuSRAActivePopup>().set(horse, closeHorseInfo);
				}
				this.target_ = horse;
			}
		}
	}

	void MenuUserItemInterface.showInfo(_NetTask.ObjectData obj)
	{
		// Forwards to the class's own showInfo overload for object data.
		this.showInfo(obj);
	}

	Texture2D MenuUserItemInterface.getCategoryIcon(ObjectParam.OBJECT_CATEGORY category)
	{
		return getCategoryIcon(category);
	}

	/// <summary>
	/// Returns how many horses use the harness type, with the marker bit removed, or 0 when no
	/// horse uses it. Example: 0x80000002 yields 2.
	/// </summary>
	uint MenuUserItemInterface.getHarnessUseNum(ushort objectType)
	{
		uint useNum;
		if(harnessTypeToUseNum_.TryGetValue(objectType,out useNum))
		{
			// 判定用のビットが入ってるかどうかで生産可能アイテムかどうかを判定してたから削る
			useNum &= ~HarnessCreateFlag;
			return useNum;
		}
		return 0;
	}
}
