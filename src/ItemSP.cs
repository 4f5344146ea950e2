/*
 * Shows one shop entry, which is either a single menu or a set of menus, together with its sale
 * window and purchase limits. setup picks a layout: set, horse item, or other object. It then
 * derives the start and end times from the first menu and calls setBuyText. setBuyText chooses the
 * status, the labels and whether the price button is enabled. Update polls only while the status
 * is Before or Normal, refreshes the countdown and calls setBuyText again once the relevant time
 * is reached. Clicks go to the per-item delegates for a single menu, or to the set delegates with
 * the whole array for a set.
 */
using System;
using _NetTask;
using UnityEngine;

/// <summary>
/// SPアイテムの表示制御
/// </summary>
public class ItemSP : Item
{
	/// <summary>
	/// セット購入ボタンを押した時の処理を設定するデリゲート
	/// </summary>
	/// <param name="data"></param>
	public delegate void OnBuySetDelegate(ShoppingMenu[] data);

	/// <summary>
	/// 商品情報を表示するボタンを押した時の処理を設定するデリゲート
	/// </summary>
	/// <param name="data"></param>
	public delegate void OnShowInfoSetDelegate(ShoppingMenu[] data);

	/// <summary>
	/// setup assigns these. Sets and horse items get Other, food gets Feed, items and breeding
	/// items get Item, and anything else gets Other.
	/// </summary>
	public const int Category_Item = 0;
	public const int Category_Feed = 1;
	public const int Category_Other = 2;

	// SP表記の位置
	protected static readonly Vector3 DPSPPos = new Vector3(-52.6049f, -3.0f, -0.2f);
	/// <summary>
	/// Also used for the currency icon. GP and ticket icons use the inherited CPPos instead.
	/// </summary>
	protected static readonly Vector3 CPSPPos = new Vector3(-57.00491f, -3.0f, -0.2f);

	// 変更後パラメータ表記の位置
	protected static readonly Vector3 ParamPosSP = new Vector3(-127.0f, 1.5f, -0.4f);

	// 非表示、表示時の位置
	private static readonly Vector3 HidePos = new Vector3(193.7049f, -45.0f, 0.8f);
	private static readonly Vector3 ShowPos = new Vector3(193.7049f, -45.0f, -0.4f);

	// レアリティアイコン表示位置
	private static readonly Vector3 RarityIconPos = new Vector3(-122.6921f, -51.01706f, -0.2f);
	private static readonly Vector3 RarityIconScale = new Vector3(1.4f, 1.4f, 1.0f);

	// SRAアイコン表示位置
	private static readonly Vector3 SRAIconPos = new Vector3(-61.0f, 51f, -0.2f);
	private static readonly Vector3 SRAIconScale = new Vector3(0.7f, 0.7f, 1.0f);

	// 馬アイコンの位置
	private static readonly Vector3 HorseIconPos = new Vector3(-186.6271f, 7.5f, -0.15f);

	// 馬アイコンのスケール
	private static readonly Vector3 HorseIconScale = new Vector3(1.1f, 1.23f, 1.0f);

	public SpriteText timeText_;
	public SpriteText message1_;
	public SpriteText message2_;
	public SpriteText message3_;
	public SpriteText labelNum_;

	public SpriteText itemNumText_;
	public SpriteText itemNumSafix_;
    public SpriteText horseTime_;
    public SpriteText reliancePrefix_;  //※別オブジェクト参照につき、使用する事前にnullチェックすること。
    public SpriteText relianceAdd_;     //※別オブジェクト参照につき、使用する事前にnullチェックすること。
    public SpriteText touchComment_;

	public UIButton iconClick_;

	public int category_;

	/// <summary>
	/// Seconds accumulated since the last countdown refresh in Update.
	/// </summary>
	private float count_;
	private const float UpdateDuration = 0.5f;

	/// <summary>
	/// Only Before and Normal are polled by Update. The other values stop the periodic refresh.
	/// </summary>
	private enum Status
	{
		Before,
		Normal,
		Expired,
		AlreadyBuy,
		SoldOut,
	}

	/// <summary>
	/// 残り時間などの表示管理のためのステータス
	/// </summary>
	private Status status_;

	/// <summary>
	/// 購入期限
	/// </summary>
	private DateTime timeTo_;

	/// <summary>
	/// 販売開示日時
	/// </summary>
	private DateTime timeFrom_;

	/// <summary>
	/// セット情報
	/// </summary>
	private ShoppingMenu[] menuSet_ = null;

	/// <summary>
	/// セットの購入ボタンを押した時の処理
	/// </summary>
	protected OnBuySetDelegate        onBuySetDelegate_        = null;

	/// <summary>
	/// セットの情報ボタンを押した時の処理
	/// </summary>
	protected OnShowInfoSetDelegate   onShowInfoSetDelegate_   = null;

	protected override void      Awake()
	{
		base.Awake();
		// These values hold until setup or reset replaces the times and status from menu data.
		count_ = 0.0f;
		status_ = Status.Normal;
		timeTo_ = DOCMTimeUtil.UTCNow();
		timeFrom_ = DOCMTimeUtil.UTCNow();
	}

	/// <summary>
	/// 一定間隔で残り時間表示を更新する
	/// </summary>
	private void Update()
	{
		switch (status_) {
		case Status.Before:
			count_ += Time.deltaTime;
			// Subtracting UpdateDuration instead of resetting to zero keeps the cadence steady.
			// For example, a count of 0.53 carries 0.03 into the next interval.
			if (count_ > UpdateDuration) {
				count_ -= UpdateDuration;
				// 販売開始時刻を過ぎたら表示を切り替え
				if (DOCMTimeUtil.UTCNow().CompareTo(timeFrom_) >= 0) {
					// setBuyText re-evaluates the status, usually moving it to Normal, so the
					// countdown switches to the end time.
					setBuyText();
				}
				else {
					TimeSpan timeLeft = DOCMTimeUtil.SpanFromNow(timeFrom_);
					timeText_.Text = DOCMStringUtil.getShopLimitTimeString(timeLeft);
				}
			}
			break;
		case Status.Normal:
			count_ += Time.deltaTime;
			if (count_ > UpdateDuration) {
				count_ -= UpdateDuration;
				// 販売期限を過ぎたら表示を切り替え
				if (DOCMTimeUtil.UTCNow().CompareTo(timeTo_) >= 0) {
					// Once the end time has passed, setBuyText sets a non-polled status, and this
					// branch stops running.
					setBuyText();
				}
				else {
					TimeSpan timeLeft = DOCMTimeUtil.SpanFromNow(timeTo_);
					timeText_.Text = DOCMStringUtil.getShopLimitTimeString(timeLeft);
				}
			}
			break;
		}
	}

	/// <summary>
	/// SP表記のオブジェクトを作成し、
	/// 任意の位置におき、any(priceButton_)の子にする
	/// </summary>
	/// <param name="prefab"></param>
	/// <param name="pos"></param>
	protected GameObject createObjectSP(GameObject prefab, Vector3 pos)
	{
		// The clone is parented to the price button, so pos is relative to that button.
		GameObject obj = Instantiate(prefab);
		obj.transform.parent = priceButton_.transform;
		obj.transform.localPosition = pos;

		return obj;
	}

	/// <summary>
	/// Three cases. SLE+ gacha race horses get the SLE+ icon at 0.8 scale. Other gacha race horses
	/// get the power icon. All other horses get the plain rarity icon. Every case uses the same
	/// position.
	/// </summary>
	protected GameObject setRarityIcon(HorseData horseData)
	{
		GameObject rarityIconObj;
	
		//ウマ娘のときは選択画面と同様の仕様にする
		if (horseData.IsGatchaRaceHorse()) {
			
			//SLE+のみ選択画面と同様の仕様にする
			if(IconTextureLoader.checkLoadHorsePowerIcon(horseData)) {
				rarityIconObj = IconTextureLoader.loadHorsePowerIconSLEPlus(horseData);
				rarityIconObj.transform.parent = this.transform;
				rarityIconObj.transform.localPosition = RarityIconPos;
				rarityIconObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
            } else {
				rarityIconObj = IconTextureLoader.loadHorsePowerIcon(horseData);
				rarityIconObj.transform.parent = this.transform;
				rarityIconObj.transform.localPosition = RarityIconPos;
				rarityIconObj.transform.localScale = RarityIconScale;
			}
		}
		else
		{
			rarityIconObj = IconTextureLoader.loadHorseRarityIcon(horseData);
			rarityIconObj.transform.parent = this.transform;
			rarityIconObj.transform.localPosition = RarityIconPos;
			rarityIconObj.transform.localScale = RarityIconScale;
		}
		return rarityIconObj;
	}

	protected GameObject    setSRAIcon(HorseData horseData)
	{
		GameObject sraIconObj = IconTextureLoader.loadHorseIconObject(horseData);
		sraIconObj.transform.parent = this.transform;
		sraIconObj.transform.localPosition = SRAIconPos;
		sraIconObj.transform.localScale = SRAIconScale;
		return sraIconObj;
	}

	/// <summary>
	/// 信頼度表示を消す
	/// </summary>
	public void removeReliance()
	{
		// The fields are set to null afterwards, so this must run at most once per entry; a second
		// call would dereference null.
		reliancePrefix_.transform.parent = null;    //PositionのリセットしないでDestroyすると誤動作するので先に空にしとく
		Destroy(reliancePrefix_.gameObject);
		reliancePrefix_ = null;     //SpriteTextClass nullで空にしとく

		relianceAdd_.transform.parent = null;
		Destroy(relianceAdd_.gameObject);
		relianceAdd_ = null;
	}

	/// <summary>
	/// Only the first menu's ID is used. The first ShoppingInfo with a matching ID supplies the
	/// name; if none matches, an empty string is returned. The array must have at least one
	/// element.
	/// </summary>
	public static string createMenuSetName(ShoppingMenu[] menuSet)
	{
		GameContext gameContext = GameContext.instance;

		// 各ショップのショップリストのMenuIDを取得
		uint menuID = menuSet[0].mShoppingMenuID;
		// ショップ情報を取得
		ShoppingInfo[] shoppingInfos = gameContext.mUserData.mShoppingInfo;

		foreach (ShoppingInfo info in shoppingInfos) {
			if (menuID == info.mShoppingMenuID) {
				return info.mComment;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// 初期化設定  @Override
	/// </summary>
	/// <param name="data"></param>
	/// <param name="shopLevelBreedingItem"></param>
	/// <param name="shopLevelFeed"></param>
	/// <param name="shopLevelLand"></param>
	/// <param name="isInTutorial"></param>
	/// <param name="iconHolder"></param>
	/// <param name="onBuyDelegate"></param>
	/// <param name="onBuySetDelegate"></param>
	/// <param name="onShowInfoDelegate"></param>
	/// <param name="onShowInfoSetDelegate"></param>
	/// <param name="trainDoublesIconPrefab"></param>
	/// <param name="omake"></param>
	public void setup(
		ShoppingMenu[] data,
		int shopLevelBreedingItem,
		int shopLevelFeed,
		int shopLevelLand,
		bool isInTutorial,
		CategoryIconHolder iconHolder,
		OnBuyDelegate onBuyDelegate,
		OnBuySetDelegate onBuySetDelegate,
		OnShowInfoDelegate onShowInfoDelegate,
		OnShowInfoSetDelegate onShowInfoSetDelegate,
		GameObject trainDoublesIconPrefab,
		ObjectData omake)
	{
        // The first menu drives the price, limits, sale times and payment icon, even when data is
        // a set.
        this.data_ = data[0];
		this.menuSet_ = data;
		this.iconHolder_ = iconHolder;
		this.onBuyDelegate_ = onBuyDelegate;
		this.onBuySetDelegate_ = onBuySetDelegate;
		this.onShowInfoDelegate_ = onShowInfoDelegate;
		this.onShowInfoSetDelegate_ = onShowInfoSetDelegate;

		GameContext gameContext = GameContext.instance;

		// セットの場合
		if (1 < menuSet_.Length) {
			category_ = Category_Other;
			removeReliance();
			// アイテム出走表示非表示
			horseTime_.gameObject.SetActive(false);

			nameText_.Text = createMenuSetName(data);
			itemNumText_.gameObject.SetActive(false);

            bool flag = false;
            ShoppingMenu menuItem = null;
			int ix=0;
            // Takes the first menu that is paid in currency and buys CP, if there is one.
            foreach (var menu in menuSet_) {
				ix++;
                // 購入条件が通貨で、購入アイテムがCPのもの
                if (menu.mPay.mObjectType == (uint)OBJECT_TYPE.CURRENCY && menu.mBuy.mObjectType == (uint)OBJECT_TYPE.CP) {
                    flag = true;
                    menuItem = menu;
                    break;
                }
            }

            // タマテボックスイラストを生成
            Texture2D tex = flag ? IconTextureLoader.loadCPT(menuItem.mBuy.mNum) : IconTextureLoader.loadItem("TAMATEBAKO");
            // A set that contains such a menu shows the CP image for that amount. Any other set
            // shows the generic treasure-box item image.
            ObjectUtil.setTextureToSprite(imageIcon_, tex);
			setIcon(ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM);
		}
		// セットでない場合
		else {

			// ウマアイテム
			if (ObjectUtil.isItemHorse(data_.mBuy.mObjectType)) {
				// ウマ情報
				category_ = Category_Other;
				HorseData putHorse = ObjectUtil.getHorseDataFromItemID(data_.mBuy.mObjectType);
                // If no horse is found, all horse visuals are skipped, but the reliance labels are
                // still removed below.
                if(putHorse != null) {
                    horseTime_.Text = DOCMStringUtil.getHorseTimeString(putHorse);

                    nameText_.Text = putHorse.mName;
                    setItemNumText(itemNumText_, omake);

                    // 画像初期化
                    Texture2D tmpTex, markTex;
                    ObjectUtil.getHorseTexture(out tmpTex, out markTex, putHorse);
                    ObjectUtil.setTextureToSprite(imageIcon_, tmpTex);
                    imageIcon_.transform.localPosition = HorseIconPos;
                    imageIcon_.transform.localScale = HorseIconScale;

                    if (markTex) {
                        // The mark is a copy of the icon sprite placed as its child, 0.1 in front,
                        // so it inherits the icon's position and scale.
                        GameObject tmpObj = Instantiate(imageIcon_.gameObject);
                        // オブジェクトの重なりがおかしくならないよう親を新しく作成したオブジェクトに
                        tmpObj.transform.parent = imageIcon_.transform;
                        tmpObj.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
                        ObjectUtil.setTextureToSprite(tmpObj.GetComponent<SimpleSprite>(), markTex);
                    }

                    //SRAアイコン表示
                    this.setSRAIcon(putHorse);

                    // レアリティアイコン
                    this.setRarityIcon(putHorse);
                }

				// 信頼度表示を消す
                removeReliance();
			}
            // ウマアイテム以外
            else {
                ObjectParam.ObjectInfo objectParam;
                if (!gameContext.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)data_.mBuy.mObjectType, out objectParam)) {
                    // If the object type is unknown, setup stops here. Timing, price, payment icon
                    // and click callbacks are never set for this entry.
                    return;
                }

                // 出走時間非表示
				horseTime_.gameObject.SetActive(false);
                
                if (omake != null && objectParam.mObjectType == OBJECT_TYPE.CP) { //おまけが付いていたらCP表示を変更
                    nameText_.Text = "おまけ付きCP";
                } else {
                    nameText_.Text = objectParam.mName;
                }

                setItemNumText(itemNumText_, omake);

				// アイコン設定
				setIcon(objectParam.mObjectCategory);
				IconTextureLoader.setIconSizeLimited(imageIcon_, data_.mBuy);

                // 変更後パラメータの表示
                if (objectParam.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD) {
                    // 変更後アイコン表示
                    GameObject obj = Instantiate(paramObject_);
                    obj.transform.parent = this.transform;
                    obj.transform.localPosition = ParamPosSP;
                    obj.transform.localScale = Vector3.one;

                    // パラメータ設定
                    AddParams.AddParamInfo aInfo;
                    if (gameContext.mAddParams.TryGetAddParamInfo((OBJECT_TYPE)data_.mBuy.mObjectType, out aInfo)) {
                        SpriteText text = obj.transform.FindChild("para").GetComponent<SpriteText>();
                        text.Text = DOCMStringUtil.getItemAddParamString(aInfo);
                    }

                    Vector3 pos = imageIcon_.transform.localPosition;
                    pos.x -= 25;
                    imageIcon_.transform.localPosition = pos;

                    // レアリティアイコン 
                    ObjectUtil.setItemRarity(rarity_, objectParam);

                    // 信頼度増加
                    relianceAdd_.Text = ObjectUtil.getItemRelianceAdd(objectParam.mRelianceValue);
                } else {
                    // Every non-food object drops the reliance labels.
                    removeReliance();
                }

                // タグ表記
                switch (objectParam.mObjectCategory) {
					// FEED
				case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD:
					category_ = Category_Feed;
                    break;
                // ITEM
                case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM:
                case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_BREEDING_ITEM:
                    category_ = Category_Item;
                    break;
				// OTHERS 
				default:
					category_ = Category_Other;
					break;
				}
			}
		}
        
        // 名前の自動縮小
        DOCMStringUtil.raceNameAutoScale(this.nameText_.Text, this.nameText_.gameObject, 11);

		// 販売期間終了
		timeTo_ = DOCMTimeUtil.fromUTC(data_.mTimeTwrd).ToUniversalTime();
		// 販売開始予告
		timeFrom_ = DOCMTimeUtil.fromUTC(data_.mTimeFrom).ToUniversalTime();
		// This must come after both times are set, because setBuyText compares the current time
		// against them.
		setBuyText();

		// 購入金額設定
		priceButton_.Text = data_.mPay.mNum.ToString();

		// 購入アイコン生成
		if (data_.mPay.mObjectType == (uint)OBJECT_TYPE.CP) {
			// The payment icon is chosen by the pay type. Any unrecognised type is treated as a
			// ticket and looked up in the object table.
			createObjectSP(cpIconPrefab_, CPSPPos);
		} else if (data_.mPay.mObjectType == (uint)OBJECT_TYPE.DP) {
			createObjectSP(dpIconPrefab_, DPSPPos);
		} else if (data_.mPay.mObjectType == (uint)OBJECT_TYPE.CURRENCY) {
			createObjectSP(currencyIconPrefab_, CPSPPos);
		} else if (data_.mPay.mObjectType == (uint)OBJECT_TYPE.GP) {
			createObjectSP(gpIconPrefab_, CPPos);
		} else {
				// その他のチケットの場合
				ObjectParam.ObjectInfo objectParam;
				if (gameContext.mObjectParam.TryGetObjectInfo((OBJECT_TYPE)data_.mPay.mObjectType, out objectParam)) {
				
					// チケット画像取得
					Texture2D tex = IconTextureLoader.loadIcon(objectParam);
					GameObject priceObj = Instantiate(ticketIconPrefab_);
					priceObj.transform.parent = priceButton_.transform;
					priceObj.transform.localPosition = CPPos;

					ObjectUtil.setTextureToSprite(priceObj.GetComponent<SimpleSprite>(), tex);

					// チケット数
					numTickets_ = priceObj.GetComponentInChildren<SpriteText>();
					updateNumTicketText();
				}
			
		}

		// リアクションイベント
		if (menuSet_.Length <= 1) {
			touchComment_.gameObject.SetActive(false);
			priceButton_.SetValueChangedDelegate(OnClickBuy);
			iconClick_.SetValueChangedDelegate(OnClickIcon);
		}
		else {
			priceButton_.SetValueChangedDelegate(OnClickBuyForSet);
			iconClick_.SetValueChangedDelegate(OnClickIconForSet);
		}

		priceButton_.soundOnClick = gameContext.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.kokuchi);
	}

    /// <summary>
    /// Swaps in new menu data and recomputes the times and purchase status. The icons, name and
    /// callbacks from setup are left unchanged.
    /// </summary>
    public void reset(ShoppingMenu menu) {
        data_ = menu;
 
        // 販売期間終了
        timeTo_ = DOCMTimeUtil.fromUTC(data_.mTimeTwrd).ToUniversalTime();
        // 販売開始予告
        timeFrom_ = DOCMTimeUtil.fromUTC(data_.mTimeFrom).ToUniversalTime();
        this.setBuyText();
    }

	private void setTimeText(DateTime now)
	{
		// Expiry is checked first, so if the end time comes before the start time, the entry shows
		// as expired rather than upcoming.
		if (now.CompareTo(timeTo_) >= 0) {
			timeText_.Text = string.Empty;
			message1_.Text = DOCMStringUtil.getBuyStatusString(DOCMStringUtil.BuyStatus.Expired);
		}
		else if (now.CompareTo(timeFrom_) < 0) {
			TimeSpan timeLeft = DOCMTimeUtil.SpanFromNow(timeFrom_);
			timeText_.Text = DOCMStringUtil.getShopLimitTimeString(timeLeft);
			message1_.Text = DOCMStringUtil.getBuyStatusString(DOCMStringUtil.BuyStatus.Before);
		}
		else {
			TimeSpan timeLeft = DOCMTimeUtil.SpanFromNow(timeTo_);

			timeText_.Text = DOCMStringUtil.getShopLimitTimeString(timeLeft);
			message1_.Text = DOCMStringUtil.getBuyStatusString(DOCMStringUtil.BuyStatus.Buy);
		}
	}

	public void setBuyText()
	{
		DateTime now = DOCMTimeUtil.UTCNow();

		setTimeText(now);

		// 個人購入上限到達
		if (data_.mUserLimitNum <= 0) {
			status_ = Status.AlreadyBuy;

			// A total stock of 65535 or more is shown as unlimited, with no "set" suffix.
			if (65535 <= data_.mAllLimitNum)
			{
				numText_.Text = "　　制限なし";
				itemNumSafix_.Text = string.Empty;
			}
			else
			{
				numText_.Text = data_.mAllLimitNum.ToString();
				itemNumSafix_.Text = "セット";
			}
			message2_.Text = "購入済み";
			message3_.Text = "購入済み";

			enablePriceButton(false);
			// This overwrites AlreadyBuy with a time-based status. Update therefore keeps polling
			// during the sale window, and each re-run of setBuyText disables the button again.
			setTimeState(now);
		}
		// 在庫なし
		else if (data_.mAllLimitNum <= 0) {
			status_ = Status.SoldOut;

			numText_.Text = data_.mAllLimitNum.ToString();
			itemNumSafix_.Text = "セット";
			message2_.Text = "売り切れ";
			message3_.Text = "売り切れ";

			enablePriceButton(false);
			setTimeState(now);
		}
		else {
			// Only an entry with both limits left gets its button enabled, and only inside
			// [timeFrom_, timeTo_).
			if (now.CompareTo(timeTo_) >= 0) {
				status_ = Status.Expired;

				message3_.Text = "販売終了";
				enablePriceButton(false);
			}
			else if (now.CompareTo(timeFrom_) < 0) {
				status_ = Status.Before;

				message3_.Text = " 販売予告";
				enablePriceButton(false);
			}
			else {
				status_ = Status.Normal;

				message3_.Text = string.Empty;
				enablePriceButton(true);
			}

			if (65535 <= data_.mAllLimitNum)
			{
				numText_.Text = "　　制限なし";
				itemNumSafix_.Text = string.Empty;
			}
			else
			{
				numText_.Text = data_.mAllLimitNum.ToString();
				itemNumSafix_.Text = "セット";
			}
			// A per-user limit of 255 or more hides the remaining count. For example, a limit of 3
			// shows "お一人様残り3点".
			if (255 <= data_.mUserLimitNum)
			{
				message2_.Text = string.Empty;
			}
			else
			{
				message2_.Text = "お一人様残り" + data_.mUserLimitNum.ToString() + "点";
			}
		}
	}

	/// <summary>
	/// Uses the same time ranges and the same expiry-first order as setTimeText.
	/// </summary>
	private void setTimeState(DateTime now)
	{
		if (now.CompareTo(timeTo_) >= 0) {
			status_ = Status.Expired;
		}
		else if (now.CompareTo(timeFrom_) < 0) {
			status_ = Status.Before;
		}
		else {
			status_ = Status.Normal;
		}
	}

	/// <summary>
	/// [Buy]ボタンを押した時、デリゲートを発動
	/// </summary>
	/// <param name="obj"></param>
	protected void OnClickBuyForSet(IUIObject obj)
	{
		// Does nothing if no set delegate was given or setup has not run.
		if (onBuySetDelegate_ != null && menuSet_ != null) {
			onBuySetDelegate_(menuSet_);
		}
	}

	/// <summary>
	/// アイコンを押したとき
	/// </summary>
	/// <param name="obj"></param>
	protected void OnClickIconForSet(IUIObject obj)
	{
		if (onShowInfoSetDelegate_ != null && menuSet_ != null) {
			onShowInfoSetDelegate_(menuSet_);
		}
	}
}
