/*
 * Fills a popup that lists what a gatcha or a shop set can yield. set and setForShopSet choose the
 * horse or item layout, fill in the titles and start a coroutine. The coroutine instantiates one
 * entry per matching menu, groups entries into columns of at most five, adds each column to
 * scroll_ and resizes the slider, waiting one frame after each full column. The regular list reads
 * the user's object and horse menus and the bonus list reads the user's bonus menus, each filtered
 * by the gatcha's category. Closing calls the caller's delegate, and the chance button opens the
 * web page for the stored category and bonus flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LotteryList : HorseListBase
{
	// リスト上から抽選を勝手に抽選テーブルを表示するとき表示される
	// 「おまけはこれ！」
	private const string AddedTitle = "おまけはコレ！！";

	// リスト上から抽選を勝手に抽選テーブルを表示するとき表示される
	// 「以下の中から１種類が出現します。」
	private const string AddedSubtitle = "以下の中から１種類が出現します。";

	// ShopSetで、何%で出現するかがいらない時に表示する
	private const string ShopSetSubtitle = "以下のアイテムが出現します。";

	public delegate	void	OnCloseDelegate();
	public UIButton		chanceVal_ = null;
	private	uint		category_ = 0;
	private	bool		isBonus_ = false;
	public UIButton		closeButton_ = null;
	public SpriteText	sraTitle_ = null;
	public SpriteText	sraSubtitle_ = null;
	public SpriteText	itemTitle_ = null;
	public SpriteText	itemSubtitle_ = null;
	public UIScrollList scroll_ = null;
	public SpriteText	probability_ = null;

	public OnCloseDelegate	closeDelegate_ = null;
	public GameObject		foodBase_ = null;
	public GameObject		horseBase_ = null;
	public GameObject		columnPrefab_ = null;
	public GameObject		shopGatchaItemPrefab_ = null;
	public GameObject		shopGatchaSRAPrefab_ = null;

	/// <summary>
	/// Per-rarity accumulator for seven rarities. average turns each sum into an integer mean, e.g.
	/// percent_ 30 over count_ 4 gives 7, and gives 0 where the count is 0.
	/// </summary>
	private class GetPercent
	{
		public const int MaxRarity = 7;

		public int[] percent_ = new int[MaxRarity];
		public int[] count_ = new int[MaxRarity];

		public void average()
		{
			for (int i = 0; i < MaxRarity; ++i)
			{
				percent_[i] = (count_[i] <= 0) ? 0 : percent_[i] / count_[i];
			}
		}
	}
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		closeButton_.SetValueChangedDelegate(OnClose);
		chanceVal_.SetValueChangedDelegate(OnChanceVal);

		AudioDB audioDB = GameContext.instance.mAudioDB;
		closeButton_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.cancel);
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Does nothing when no close delegate was supplied.
	/// </summary>
	public void	OnClose(IUIObject obj)
	{
		if (closeDelegate_ != null)
		{
			closeDelegate_();
		}
	}

	/// <summary>
	/// Uses the category_ and isBonus_ values stored by the last set call.
	/// </summary>
	public void OnChanceVal(IUIObject obj)
	{
		GameContext.openGatchaWeb(category_,isBonus_);
	}

	/// <summary>
	/// The SRA type shows the horse layout and hides foodBase_; every other type shows the item
	/// layout and hides horseBase_. added selects the bonus table instead of the regular prize
	/// list, for both the titles and the coroutine that fills the scroll list. categoryIconHolder
	/// must be non-null.
	/// </summary>
	public void	set(_NetTask.GatchaInfo info, OnCloseDelegate closeDelegate, CategoryIconHolder categoryIconHolder, bool added)
	{
		probability_.Text = string.Empty;
		probability_.gameObject.SetActive(false);
		categoryIconObject_ = categoryIconHolder.gameObject;
		SpriteText	title, subTitle;
		var type = DOCMParam.getGatchaType(info);
		if (type == DOCMParam.GatchaType.SRA)
		{
			foodBase_.SetActive(false);
			title = sraTitle_;
			subTitle = sraSubtitle_;
		}
		else
		{
			horseBase_.SetActive(false);
			title = itemTitle_;
			subTitle = itemSubtitle_;
		}
		if (added)
		{
			// Counts bonus kinds from the mGetPer values of the matching bonus menus, each 100
			// counting as one kind. Three menus at 100 give 3 kinds and the fixed-set subtitle.
			// Menus at 50, 50 and 100 sum to 200, giving 2 kinds and the pick-from subtitle.
			// Integer division drops any remainder, and with no matching menus the count is 0.
			bool noRandom = true;
			int totalPer = 0;
			if (GameContext.instance.mUserData.mGatchaOmakeMenu != null)
			foreach (var menu in GameContext.instance.mUserData.mGatchaOmakeMenu)
			{
				if (menu == null || menu.mCategory != info.mCategory)
				{
					continue;
				}
				if (menu.mGetPer != 100)
				{
					noRandom = false;
				}
				totalPer += menu.mGetPer;
			}
			int kinds = totalPer / 100;

			string subtitleString = (noRandom ? "以下の{$n}種類が出現します。" : "以下の中から{$n}種類が出現します。").Replace("{$n}", kinds.ToString());

			title.Text = AddedTitle;
			subTitle.Text = subtitleString;
		}
		else
		{
			title.Text = MsgParser.getString(info.mComment, "NAME");
			subTitle.Text = MsgParser.getString(info.mComment, "TEXT").Replace("{$n}", "\n");
		}
		DOCMStringUtil.raceNameAutoScale(title.Text, title.gameObject, 10);
		closeDelegate_ = closeDelegate;
		if (added)
		{
			StartCoroutine(updateAdded(info));
		}
		else
		{
			StartCoroutine(updateLoad(info));
		}
		// Stored for OnChanceVal; isBonus_ simply mirrors added.
		category_ = info.mCategory;

		isBonus_ = (added) ? true : false;




		// The chance button appears only on regular lists of gatchas priced in carrot pieces or
		// money; bonus tables never show it.
		bool chance = false;
		if( info.mPay.mObjectType == (uint)_NetTask.OBJECT_TYPE.CARROT_PIECE
			|| info.mPay.mObjectType == (uint)_NetTask.OBJECT_TYPE.MONEY )
		{
			if ( !added )
			{
				chance = true;
			}
		}
		chanceVal_.gameObject.SetActive( chance );
	}

	/// <summary>
	/// Item-horse objects use the SRA prefab, filled with horse data looked up from the item ID.
	/// Every other object uses the item prefab, filled from the menu.
	/// </summary>
	private GameObject createItem(_NetTask.GatchaObjMenu menu)
	{
		if (ObjectUtil.isItemHorse(menu.mObjectData.mObjectType))
		{
			var shopGatcha = Instantiate(shopGatchaSRAPrefab_) as GameObject;
			var horseData = ObjectUtil.getHorseDataFromItemID(menu.mObjectData.mObjectType);
			shopGatcha.GetComponent<ShopGatchaItem>().set(horseData, this);
			return shopGatcha;
		}
		else
		{
			var shopGatcha = Instantiate(shopGatchaItemPrefab_) as GameObject;
			shopGatcha.GetComponent<ShopGatchaItem>().set(menu, this);
			return shopGatcha;
		}

	}
	/// <summary>
	/// Builds the regular prize list: object menus first, then horse menus of the same category. A
	/// partial column of objects is flushed before the horses start, so no column mixes the two.
	/// Horse menus without ItemHorseDataParam data are skipped. Each entry is parented to this
	/// object before its column is created.
	/// </summary>
	IEnumerator updateLoad(_NetTask.GatchaInfo info)
	{
		_NetTask.UserData	userData = GameContext.instance.mUserData;

		var slider = scroll_.GetComponent<CustomSlider>();
		var items = new GameObject[6];
		int count = 0;
		for (int i = 0; i < userData.mGatchaObjMenuLen; ++i)
		{
			_NetTask.GatchaObjMenu menu = userData.mGatchaObjMenu[i];
			if (menu.mCategory != info.mCategory)
			{
				continue;
			}
			items[count] = createItem(menu);
			items[count].transform.parent = transform;
			count++;

			// A column holds five entries. items has room for six, but count resets after five,
			// and each full column waits one frame so a long list is built over several frames.
			if (count >= 5)
			{
				var column = Instantiate(columnPrefab_) as GameObject;
				column.GetComponent<ShopGatchaColumn>().setGatchaItem(items, count);
				count = 0;

				scroll_.AddItem(column);
				slider.setSliderSize();
				yield return 0;
			}
		}

		if (count > 0)
		{
			var column = Instantiate(columnPrefab_) as GameObject;
			column.GetComponent<ShopGatchaColumn>().setGatchaItem(items, count);

			scroll_.AddItem(column);
			slider.setSliderSize();
			count = 0;
		}

		ItemHorseDataParam param = GameContext.instance.mItemHorseDataParam;
		for (int i = 0; i < userData.mGatchaHorseMenuLen; ++i)
		{
			_NetTask.GatchaHorseMenu menu = userData.mGatchaHorseMenu[i];
			if (menu.mCategory != info.mCategory)
			{
				continue;
			}
			_NetTask.HorseData horseData;
			if (!param.TryGetItemHorseData(menu.mItemHorseID, out horseData))
			{
				continue;
			}
			items[count] = Instantiate(shopGatchaSRAPrefab_) as GameObject;
			items[count].GetComponent<ShopGatchaItem>().set(horseData, this);
			items[count].transform.parent = transform;
			count++;
			if (count >= 5)
			{
				var column = Instantiate(columnPrefab_) as GameObject;
				column.GetComponent<ShopGatchaColumn>().setGatchaItem(items, count);
				count = 0;

				scroll_.AddItem(column);
				slider.setSliderSize();
				yield return 0;
			}

		}
		if (count > 0)
		{
			var column = Instantiate(columnPrefab_) as GameObject;
			column.GetComponent<ShopGatchaColumn>().setGatchaItem(items, count);

			scroll_.AddItem(column);
			slider.setSliderSize();
		}
	}


	/// <summary>
	/// Builds the bonus table from mGatchaOmakeMenu, skipping null entries and other categories. A
	/// null list yields an empty table.
	/// </summary>
	IEnumerator updateAdded(_NetTask.GatchaInfo info)
	{
		_NetTask.UserData	userData = GameContext.instance.mUserData;

		var slider = scroll_.GetComponent<CustomSlider>();
		var items = new GameObject[6];
		int count = 0;
		if( userData.mGatchaOmakeMenu != null )
		{
			foreach (var menu in userData.mGatchaOmakeMenu)
			{
				if( menu == null )
				{
					continue;
				}

				if (menu.mCategory != info.mCategory)
				{
					continue;
				}
				items[count] = createItem(menu);
				items[count].transform.parent = transform;
				count++;
				if (count >= 5)
				{
					var column = Instantiate(columnPrefab_) as GameObject;
					column.GetComponent<ShopGatchaColumn>().setGatchaItem(items, count);
					count = 0;

					scroll_.AddItem(column);
					slider.setSliderSize();
					yield return 0;
				}

			}
		}
		if (count > 0)
		{
			var column = Instantiate(columnPrefab_) as GameObject;
			column.GetComponent<ShopGatchaColumn>().setGatchaItem(items, count);

			scroll_.AddItem(column);
			slider.setSliderSize();
		}
	}

	/// <summary>
	/// Makes the same choice as the other createItem overload, keyed on the bought object of a shop
	/// menu.
	/// </summary>
	private GameObject createItem(_NetTask.ShoppingMenu menu)
	{
		if (ObjectUtil.isItemHorse(menu.mBuy.mObjectType))
		{
			var shopGatcha = Instantiate(shopGatchaSRAPrefab_) as GameObject;
			var horseData = ObjectUtil.getHorseDataFromItemID(menu.mBuy.mObjectType);
			shopGatcha.GetComponent<ShopGatchaItem>().set(horseData, this);
			return shopGatcha;
		}
		else
		{
			var shopGatcha = Instantiate(shopGatchaItemPrefab_) as GameObject;
			shopGatcha.GetComponent<ShopGatchaItem>().set(menu.mBuy, this);
			return shopGatcha;
		}

	}
	/// <summary>
	/// Shows a shop set using the item layout, with a title built by ItemSP from all the menus and
	/// the fixed subtitle; the chance button is hidden.
	/// </summary>
	public void setForShopSet(_NetTask.ShoppingMenu[] menus, LotteryList.OnCloseDelegate closeDelegate, CategoryIconHolder categoryIconHolder)
	{
		closeDelegate_ = closeDelegate;

		probability_.Text = string.Empty;
		probability_.gameObject.SetActive(false);
		categoryIconObject_ = categoryIconHolder.gameObject;

		horseBase_.SetActive(false);
		itemTitle_.Text = ItemSP.createMenuSetName(menus);
		itemSubtitle_.Text = ShopSetSubtitle;
		DOCMStringUtil.raceNameAutoScale(itemTitle_.Text, itemTitle_.gameObject, 10);

		chanceVal_.gameObject.SetActive( false );

		StartCoroutine(loadShopSet(menus));
	}

	/// <summary>
	/// Lists every non-null menu in the given order, in columns of five, in the same way as the
	/// gatcha coroutines.
	/// </summary>
	IEnumerator loadShopSet(_NetTask.ShoppingMenu[] menus)
	{
		var slider = scroll_.GetComponent<CustomSlider>();
		var items = new GameObject[6];
		int count = 0;
		foreach (var menu in menus)
		{
			if (menu == null)
			{
				continue;
			}
			items[count] = createItem(menu);
			items[count].transform.parent = transform;
			count++;
			if (count >= 5)
			{
				var column = Instantiate(columnPrefab_) as GameObject;
				column.GetComponent<ShopGatchaColumn>().setGatchaItem(items, count);
				count = 0;

				scroll_.AddItem(column);
				slider.setSliderSize();
				yield return 0;
			}

		}
		if (count > 0)
		{
			var column = Instantiate(columnPrefab_) as GameObject;
			column.GetComponent<ShopGatchaColumn>().setGatchaItem(items, count);

			scroll_.AddItem(column);
			slider.setSliderSize();
		}
	}
}
