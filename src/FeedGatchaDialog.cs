/*
 * Gacha dialog built on Scene_Shop and fixed to the FOOD gacha type. Start wires up the category
 * menu. When a shop update task exists it is run first, otherwise postStart follows at once.
 * postStart sets labels and starts updateLoad, which fills panel 0 with Lottery items over several
 * frames. Snapping the menu to panel 1 for the first time runs loadCP, which fills that panel with
 * purchase items in rows of three. seqBuy_ is shared by the button handlers and the close handler:
 * while a gacha sequence object exists, new sequences and closing are refused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using _NetTask;

public class FeedGatchaDialog : Scene_Shop, IScene_Gatcha {
	
	public GameObject seqGatchaPrefab_;
	public GameObject lotteryPrefab_;
	public GameObject horseGatchaExplainPrefab_;
	public GameObject gatchaStepupTicketPrefab_;
	public GameObject gatchaStepupExplainPrefab_;
	
	protected ObjectUtil.OnFinishDelegate	onFinishDelegate_ = null;
	public UIButton close_;
	
	/// <summary>
	/// In the tutorial, this prefab is put over every lottery except the first one paid with object
	/// type 1.
	/// </summary>
	public GameObject maskPrefab_; // チュートの時はガシャのとこ以外にマスク入れようね☆
	
	/// <summary>
	/// The code fills this label with the user's game point total mGP.
	/// </summary>
	public SpriteText textNumSRATicket_;	// GachaTicket。でかいぞ。
	
	// Gatcha
	protected	DOCMParam.GatchaType	targetGatchaType_ = DOCMParam.GatchaType.FOOD;
	/// <summary>
	/// Holds the first non-empty banner URL among the gacha infos of the target type.
	/// </summary>
	private		string					 bannerURL_ = null;
	/// <summary>
	/// Makes sure loadCP runs only once, on the first snap to panel 1.
	/// </summary>
	private		bool					 loadCP_;
	
	/// <summary>
	/// Holds ticket counts and the lotteries registered through addLottery, so both can be
	/// refreshed after a draw.
	/// </summary>
	Scene_Gatcha.GatchaTickets gatchaTickets_ = new Scene_Gatcha.GatchaTickets();
	
	int IScene_Gatcha.NumSRAHorses {
		get { return numSRAHorses_; }
		set { numSRAHorses_ = value; }
	}
	
	public void setOnFinishDelegate(ObjectUtil.OnFinishDelegate onFinishDelegate)
	{
		onFinishDelegate_ = onFinishDelegate;
	}
	
	public void enableClose(bool enable)
	{
		close_.controlIsEnabled = enable;
	}
	
	void IScene_Gatcha.updateGathaPoint() {
		if (null!=textNumSRATicket_) {
			textNumSRATicket_.Text = GameContext.instance.mUserData.mGamePoint.mGP.ToString();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Assigned after base.Awake, so it holds FOOD from here on.
		targetGatchaType_ = DOCMParam.GatchaType.FOOD;
	}
	
	protected override void Start()
	{
		LogObject.addEnterLog(LogObject.LogPrefKey.LogGatchaFeed);
		
		// Without user data, Start sets up nothing, including the close button.
		if (null == GameContext.instance.mUserData) { return; }
		
		seqBuy_ = null;
		lastSnapped_ = -1;
		lastSnappedTexture_ = null;

		checkScrollDelegate_ = checkScrollDummy;
		// In the tutorial, the menu scroll and every menu button are disabled, so the user cannot
		// leave the gacha panel. Outside it, each button is routed to OnClickMenu.
		if (inTutorial_) {
			menuScroll_.controlIsEnabled = false;
			foreach (GameObject item in menuItems_) {
				UIButton button = item.GetComponentInChildren<UIButton>();
				button.controlIsEnabled = false;
			}
		}
		else {
			foreach (GameObject item in menuItems_) {
				UIButton button = item.GetComponentInChildren<UIButton>();
				button.SetValueChangedDelegate(OnClickMenu);
			}
		}
		
		foreach (GameObject item in menuItems_){
			menuScroll_.AddItem(item);
			}
		
		// Gives the slider one tick per menu item.
		menuSlider_.setTick(menuItems_.Length);
		
		gatchaTickets_.updateNumGatchaTicket();	// ガチャチケット数取得

		InAppBilling.getInstance().restart();
		
		TaskBase task = Scene_Shop.createShopUpdateTask();
		// With no update task, postStart runs right away. Otherwise it is left to the updateTask
		// coroutine.
		if (task == null) {
			postStart();
		}
		else {
			StartCoroutine(updateTask(task));
		}
	}
	
	protected override void postStart() {
		
		close_.SetValueChangedDelegate(OnClickClose);
		close_.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		
		shopLevelFeed_		= OwnerRankExpTable.GetShopLevelFeed(GameContext.instance.mUserData);
		shopLevelBreedingItem_	= OwnerRankExpTable.GetShopLevelBreedingItem(GameContext.instance.mUserData);
		shopLevelLand_		= OwnerRankExpTable.GetShopLevelLand(GameContext.instance.mUserData);
		
		// ガチャポイント数取得
		textNumSRATicket_.Text = GameContext.instance.mUserData.mGamePoint.mGP.ToString();
		
		// The labels and shop levels are set before init and bringIn(0) show the first panel.
		init();
		
		bringIn(0);
		
		// Stores the SRA horse count that IScene_Gatcha.NumSRAHorses exposes.
		numSRAHorses_ = Scene_Gatcha.countSRAHorses(GameContext.instance.mUserData.mItemHorse);
		
		StartCoroutine(updateLoad());
	}
	
	IEnumerator updateLoad()
	{
		int count = 0;
		
		UserData userData = GameContext.instance.mUserData;
		
		// Creates one empty list per panel scroll.
		menuLists_ = new List<ShoppingMenu> [panelScrolls_.Length];
		for (int i=0; i<panelScrolls_.Length; i++) {
			menuLists_[i] = new List<ShoppingMenu>();
		}

		
		ShoppingInfo[] infos = userData.mShoppingInfo;
		count = 0;
		foreach (ShoppingInfo info in infos) {
			// Copies shop comments into the subtitle table in order and stops once the table is
			// full. Extra infos are ignored.
			CategorySubtitleTable[count++] = info.mComment;
			if (CategorySubtitleTable.Length <= count) break;
		}
		
		menuScroll_.AddItemSnappedDelegate(MyMenuScrollSnappedDelegate);
		
		// The yields spread the building of the list over several frames.
		yield return 0;
		
		GatchaInfo[] infoes = userData.mGatchaInfo;
		
		GatchaStepUp gatchaStepUp = ((targetGatchaType_ == DOCMParam.GatchaType.SPECIAL) ? new GatchaStepUp() : null);
		
		// ガチャリスト作成
		foreach (GatchaInfo info in infoes) {
			DOCMParam.GatchaType gatchaType = DOCMParam.getGatchaType(info);
			if ( gatchaType != targetGatchaType_ ) { continue; }
			
			// The first non-empty URL wins, and later ones are ignored.
			if (!string.IsNullOrEmpty(info.mBannerURL) && string.IsNullOrEmpty(bannerURL_)) {
				bannerURL_ = info.mBannerURL;
			}
		}
		
		Scene_Gatcha.createBanner(bannerURL_, panelScrolls_[0], transform, horseGatchaExplainPrefab_);
		
		GatchaPair gatchaPair = new GatchaPair(infoes.Length);
		
		yield return 0;
		
		uint level;
		float gaugeValue;
		DOCMStringUtil.getOwnerRankExpString(userData.mGamePoint.mEXP, out level, out gaugeValue);
		
		int noMask = 0;
		CustomSlider slider = panelScrolls_[0].GetComponent<CustomSlider>();
		foreach (GatchaInfo info in infoes) {
			// Skips step-up entries, rank-limited entries (flag 128) above the user's owner rank,
			// and flag-256 entries. Also skipped are other gacha types and, in the tutorial,
			// entries not paid with object type 1.
			if (0 < info.mStepupID) { continue; }
			if ((((int)info.mGatchaType & 128) != 0) && (level < info.mOwnerRankLimit)) { continue; }
			if ((((int)info.mGatchaType & 256) == 256)) { continue; }
			
			DOCMParam.GatchaType gatchaType = DOCMParam.getGatchaType(info);
			if ( gatchaType != targetGatchaType_ ) { continue; }
			if (inTutorial_ && (info.mPay.mObjectType != 1 || noMask > 0)) { continue; }
			
			count = 0;
			
			// GatchaObjMenu	Category
			// GatchaHorseMenu	Category
			// GatchaMenuHorse	HorseType
			if (targetGatchaType_ == DOCMParam.GatchaType.FOOD) {
				// Counts at most one match. An entry is kept only when some food gacha menu has
				// the same category.
				foreach (GatchaObjMenu gatchaObjMenu in userData.mGatchaObjMenu) {
					if (gatchaObjMenu.mCategory == info.mCategory) {
						count++;
						break;
					}
				}
			}
			else {
				foreach (GatchaHorseMenu gatchaHorseMenu in userData.mGatchaHorseMenu) {
					if (gatchaHorseMenu.mCategory == info.mCategory) {
						count++;
						break;
					}
				}
			}
			if (count == 0) { continue; }
			
			gatchaPair.add(info, targetGatchaType_, lotteryPrefab_);
		}
		
		yield return 0;
		
		slider = panelScrolls_[0].GetComponent<CustomSlider>();
		// Creates one Lottery per pair and registers it with gatchaTickets_ so that later
		// refreshes reach it.
		for ( int i = 0 ; i < gatchaPair.Size ; ++i ) {
			GatchaPair.Pair pair = gatchaPair.get(i);
			
			GameObject item = (GameObject)Instantiate(pair.prefab_);
			Lottery lottery = item.GetComponent<Lottery>();
			lottery.set(pair.info0_, pair.info1_, this);
			gatchaTickets_.addLottery(lottery);	// アクション差し替え用に追加
			
			// noMask counts the items left unmasked. In the tutorial, with pay types [1, 1, 2],
			// only the first item stays unmasked. The second is masked because noMask is already
			// 1, and the third because its type is not 1. The mask sits one unit nearer the camera
			// in z.
			if (inTutorial_ && (pair.info0_.mPay.mObjectType != 1 || noMask > 0)) {
				GameObject mask = (GameObject)Instantiate(maskPrefab_);
				mask.transform.parent = item.transform;
				mask.transform.localPosition = new Vector3(0, 0, -1.0f);
			}
			if (inTutorial_ && (pair.info0_.mPay.mObjectType == 1 && noMask == 0)) {
				noMask++;
			}

			panelScrolls_[0].AddItem(item);
		}
		// The slider is sized once, after every item has been added.
		slider.setSliderSize();
		
		GameContext.GC();
	}
	
	/// <summary>
	/// Maps a panel index to the category index that createWarnMessage takes: panel 0 → 0, panel 1
	/// → 3.
	/// </summary>
	protected static int[] CategoryIndexTable = {
		0,		// GatchaTitle
		3,		// CategoryGatcha,
	};
	
	/// <summary>
	/// Only panels 0 and 1 change the title. Any other index leaves it as it is.
	/// </summary>
	protected override void setTitleText(int panel)
	{
		switch (panel) {
		case 0:
			categoryTitle_.Text = CategoryGatchaTitleTable[1];	// NOTICE:[banner]
			categorySubtitle_.Text = CategorySubtitleTable[3];
			break;
		case 1:
			categoryTitle_.Text = CategoryTitleTable[4];
			categorySubtitle_.Text = CategorySubtitleTable[4];
			break;
		}
	}
	
	protected override void OnClickClose(IUIObject obj)
	{
		// Closing is ignored while a gacha sequence exists. The finish delegate is cleared after
		// its call so it cannot fire twice.
		if (seqBuy_ == null) {
			if (onFinishDelegate_ != null) {
				onFinishDelegate_();
				onFinishDelegate_ = null;
			}
			
			Destroy(gameObject);
		}
	}
	
	public override void scrollToPointMenu()
	{
		// Panel 1 is the one that loadCP fills.
		scrollTo(1);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		GameContext.unloadAssets();
	}
	
	/// <summary>
	/// Highlights menu item 0. It saves that item's texture in lastSnapped_ and lastSnappedTexture_
	/// so that snapped can restore it later.
	/// </summary>
	protected override void init()
	{
		// とりあえず
		int index = 0;
		IUIListObject snapped = menuScroll_.GetItem(index);
		
		lastSnapped_ = index;
		lastSnappedTexture_ = snapped.gameObject.GetComponent<Renderer>().material.mainTexture;
		snapped.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;
		SpriteText spriteText = snapped.gameObject.GetComponent<UIListItemContainer>().spriteText;
		spriteText.Color = Color.white;
		
		// 最初のスクロールが無いとタイトルがずーっと下にいるので、ちょっとスクロールさせてやる。
		// （あまり小さいと正しくスクロールされない）
		setTitleText(index);
		menuScroll_.ScrollToItem(index, 0.1f);
	}
	
	protected override void snapped()
	{
		IUIListObject snapped = menuScroll_.SnappedItem;
		if (null == snapped) {
			return;
		}
		
		// Restores the original texture and black text of the item that was highlighted before.
		if (lastSnapped_ >= 0 && null != lastSnappedTexture_) {
			GameObject lastObject = menuScroll_.GetItem(lastSnapped_).gameObject;
			lastObject.GetComponent<Renderer>().material.mainTexture = lastSnappedTexture_;
			
			SpriteText spriteText = lastObject.GetComponent<UIListItemContainer>().spriteText;
			spriteText.Color = Color.black;
		}
		
		lastSnapped_ = snapped.Index;
		lastSnappedTexture_ = snapped.gameObject.GetComponent<Renderer>().material.mainTexture;

		snapped.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;
		SpriteText snappedText = snapped.gameObject.GetComponent<UIListItemContainer>().spriteText;
		snappedText.Color = Color.white;
		
		bringIn(snapped.Index);
		setTitleText(lastSnapped_);
		
		checkScrollDelegate_ = checkScrollDummy;
		
		// On the first snap to panel 1, loadCP is started and gives the warning itself once the
		// items exist. Any other snap gives the warning at once, using the panel's current item
		// count.
		if (lastSnapped_ == 1 && loadCP_ == false) {	// NOTICE:[CP index]
			loadCP_ = true;
			StartCoroutine(loadCP());
		}
		else {
			createWarnMessage(CategoryIndexTable[lastSnapped_], panelScrolls_[lastSnapped_].Count);
		}
	}
	
	private void onClickStepUpDetail(IUIObject obj)
	{
		WebView.openWebView(GameContext.createGatchaStepUpHelpURL(), false, false, null, null);
	}
	
	void IScene_Gatcha.OnClickGatchaListButton(IGatchaInfo info)
	{
		// The three gacha handlers differ only in the SeqGatcha mode. Each refuses to start while
		// another sequence object exists.
		if (seqBuy_ != null) {
			return;
		}
		
		seqBuy_ = (GameObject)Instantiate(seqGatchaPrefab_);
		SeqGatcha seq = seqBuy_.GetComponent<SeqGatcha>();
		seq.set(SeqGatcha.Mode.List, info, this, this);
	}
	
	void IScene_Gatcha.OnClickGatchaAddedButton(IGatchaInfo info)
	{
		if (seqBuy_ != null) {
			return;
		}
		
		seqBuy_ = (GameObject)Instantiate(seqGatchaPrefab_);
		SeqGatcha seq = seqBuy_.GetComponent<SeqGatcha>();
		seq.set(SeqGatcha.Mode.Added, info, this, this);
	}
	
	void IScene_Gatcha.OnClickGatchaButton(IGatchaInfo info)
	{
		if (seqBuy_ != null) {
			return;
		}
		
		seqBuy_ = (GameObject)Instantiate(seqGatchaPrefab_);
		SeqGatcha seq = seqBuy_.GetComponent<SeqGatcha>();
		seq.set(SeqGatcha.Mode.Gatcha, info, this, this);
	}
	
	/// <summary>
	/// Always frees seqBuy_ so that new draws and closing work again. Only with a non-null info are
	/// ticket counts, the info and the lotteries refreshed.
	/// </summary>
	protected virtual void localEndSeqGatcha(IGatchaInfo info, DrawGatchaRepPacket result)
	{
		ObjectUtil.destroyGameObject(ref seqBuy_);
		if (info != null) {
			gatchaTickets_.updateNumGatchaTicket();	// ガチャチケット数取得
			
			info.update();
			gatchaTickets_.updateLotteries();		// 他のガチャ戻ったら、ガチャチケット枚数と獲得メダル数更新。
		}
	}
	
	void IScene_Gatcha.endSeqGatcha(IGatchaInfo info, DrawGatchaRepPacket result)
	{
		localEndSeqGatcha(info, result);
	}
	
	void IScene_Gatcha.endSeqList()
	{
		ObjectUtil.destroyGameObject(ref seqBuy_);
	}
	
	uint IScene_Gatcha.getNumGatchaTicket(ushort type)
	{
		return gatchaTickets_.getNum(type);
	}
	
	
	IEnumerator loadCP()
	{
		UserData userData = GameContext.instance.mUserData;
		ShoppingMenu[] shoppingMenus = userData.mShoppingMenu;
		
		// コイン
		UIScrollList scroll = panelScrolls_[1];
		CustomSlider slider = scroll.GetComponent<CustomSlider>();
		
		GameObject[] items = new GameObject[3];
		int count = 0;
		
		MakePayments makePayments = new MakePayments();
		
		foreach (ShoppingMenu loop_menu in shoppingMenus) {
			
			// 購入方法がDOCMPay.Typeの方法で購入できるものしか読み込まない
			if (loop_menu.mBuy.mObjectType != 1) {
				continue;
			}
			
			// ユーザー限定count指定＆比較時刻がfar future以前
			// --仮想通貨でのガチャとかの可能性を考えて、販売限定のデータは入れれるように。
			if (loop_menu.mUserLimitNum <= 0 && loop_menu.mTimeTwrd >= 4102412400ul) {
				continue;
			}
			
			ShoppingMenu menu = loop_menu;
			
			// コピックス者の判別
			if (!makePayments.convert( ref menu, omakeMap_ )) {
				continue;
			}
			
			// おまけ情報を設定
			ObjectData omake = null;

			// アイテム作成
			items[count] = createItem(menu, omake);
			count++;
			
			// Each full row of three goes into an ItemColumn, and the coroutine waits a frame
			// after each one.
			if (count >= 3) {
				GameObject item = (GameObject)Instantiate(itemColumnPrefab_);
				ItemColumn column = item.GetComponent<ItemColumn>();
				column.set(items[0], items[1], items[2]);
				
				scroll.AddItem(item);
				slider.setSliderSize();
				
				count = 0;
				yield return 0;
			}
		}
		
		// The leftover slots are filled with null. For example, 7 menus give rows of 3, 3 and then
		// 1 item followed by two nulls.
		if (count > 0) {
			for (int i = count ; i < 3 ; ++i) {
				items[i] = null;
			}
			GameObject item = (GameObject)Instantiate(itemColumnPrefab_);
			ItemColumn column = item.GetComponent<ItemColumn>();
			column.set(items[0], items[1], items[2]);
			
			scroll.AddItem(item);
			slider.setSliderSize();
		}
		
		createCPLine(scroll);
		
		createWarnMessage(CategoryIndexTable[lastSnapped_], panelScrolls_[lastSnapped_].Count);
	}
	
	/// <summary>
	/// Category 5 belongs to panel 1, and every other category to panel 0.
	/// </summary>
	protected override int getCategoryIndex(byte category)
	{
		switch (category) {
		case 5:
			return 1;
		}
		
		return 0;
	}
		
	// IScene_Gatcha ここから
	bool IScene_Gatcha.canMoveToDepot() {
		// Moving to the depot is not offered from this dialog, and the related calls do nothing.
		return false;
	}
	void IScene_Gatcha.toDepot() { }
	
	void IScene_Gatcha.updateNumMedals() {
		// Returns quietly when the dialog has no medal label.
		if (null == numMedals_) {
			return;
		}
		GameContext gameContext = GameContext.instance;
		uint medals = gameContext.getNumMedals();
		numMedals_.Text = medals.ToString();
	}
	void IScene_Gatcha.moveToSellHorse() { }
	void IScene_Gatcha.moveToMedalShop() { }
	// IScene_Gatcha ここまで
}
