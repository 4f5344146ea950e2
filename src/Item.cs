/*
 * Builds one row of the shop list from a ShoppingMenu record. setup looks up the bought object's
 * info and fills the name, count and category icon. It then decides whether the row is locked,
 * either by owner rank or by a menu set with no stock left, and adds a stats panel for unlocked
 * feed. Finally it writes the price, spawns a payment icon under the price button to match the pay
 * type, and wires the price button to the buy callback and the row's own button to the info
 * callback. When a menu set is given, checkSoldOut may swap data_ for the first set entry that
 * still has stock.
 */
using UnityEngine;
using _NetTask;
using System.Collections.Generic;

public class Item : MonoBehaviour 
{
    //ボタンをクリックした時に反応させるデリゲートイベント
    public delegate void OnBuyDelegate(ShoppingMenu data);
    //アイコンをクリックしたときに詳細を表示するデリゲート
    public delegate void OnShowInfoDelegate(ObjectData data);

    /// <summary>
    /// DPPos is used only for the DAMA_ITEM pay icon, and CPPos for every other pay icon; both are
    /// local positions under the price button.
    /// </summary>
    protected static readonly Vector3 DPPos = new Vector3(-55.96759f, -2.941132f, -0.2f);
    protected static readonly Vector3 CPPos = new Vector3(-57.96758f, -2.941132f, -0.2f);

    //パラメータのアイテムの位置
    public static readonly Vector3 ParamPos = new Vector3(55, +5, -0.4f);

    public SimpleSprite categoryIcon_;

    public SimpleSprite imageIcon_;

    public UIButton priceButton_;

    public SpriteText nameText_;

    public SpriteText typeText_;

    public SpriteText numText_;

    public SpriteText rarity_;

    public GameObject paramObject_;

    public GameObject dpIconPrefab_;
    public GameObject cpIconPrefab_;
    public GameObject gpIconPrefab_;

    public GameObject lockMaskPrefab_;
    public GameObject currencyIconPrefab_;
    public GameObject ticketIconPrefab_;

    /// <summary>
    /// checkMenuSetSoldOut can replace this with a member of rc, so buy taps send whichever entry
    /// is current at tap time.
    /// </summary>
    public ShoppingMenu data_ = null;
    protected CategoryIconHolder iconHolder_ = null;

    protected OnBuyDelegate onBuyDelegate_;
    protected OnShowInfoDelegate onShowInfoDelegate_;

    /// <summary>
    /// Stays null unless createPayIcon took the ticket branch, which turns updateNumTicketText into
    /// a no-op for all other rows.
    /// </summary>
    protected SpriteText numTickets_;

    /// <summary>
    /// Optional menu set from setup; when it is non-null, sold-out and some locks are judged across
    /// its entries instead of data_ alone.
    /// </summary>
    protected List<ShoppingMenu> rc;

    // Use this for initialization
	protected virtual void Awake () 
	{
	
	}

    protected void enablePriceButton(bool enable)
    {
        ObjectUtil.enableButton(enable, priceButton_);
    }

    /// <summary>
    /// Only disables buying and shows a count of zero; it adds no lock mask and leaves the row
    /// visible.
    /// </summary>
    public void setSoldOut()
    {
        enablePriceButton(false);
        numText_.Text = DOCMStringUtil.getItemNumString(0, true);

    }

    /// <summary>
    /// Without a set, a limit of zero or below, such as 0 or -1, counts as sold out.
    /// </summary>
    public void checkSoldOut()
    {
        if (rc != null)
        {
            checkMenuSetSoldOut();
        }
        else
        {
            if (data_.mUserLimitNum <= 0) {
                setSoldOut();
            }
        }
    }

    /// <summary>
    /// For example, limits 0, 2 and 0 sum to 2, so callers that lock on a sum of zero or below
    /// leave the row unlocked. A missing set returns 0, so those callers lock the row.
    /// </summary>
    private int getMenuSetUserLimitNum()
    {
        if (rc == null)
        {
            return 0;
        }
        int ret = 0;
        foreach (ShoppingMenu menu in rc)
        {
            ret += menu.mUserLimitNum;
        }
        return ret;
    }

    /// <summary>
    /// With limits 0, 3 and 1, the second entry becomes data_. The price text and pay icon that
    /// setup already built are not redone. Only when no entry has stock is the row marked sold out.
    /// This is reached only through checkSoldOut once rc is known to be non-null.
    /// </summary>
    private void checkMenuSetSoldOut()
    {
        foreach (ShoppingMenu menu in rc)
        {
            if (0 < menu.mUserLimitNum)
            {
                data_ = menu;
                return;
            }
        }
        setSoldOut();
    }

    /// <summary>
    /// Must run before the other members, since nearly all of them read data_, iconHolder_ or the
    /// prefabs it instantiates. Each shop level is compared with mOwnerRankLimit only for its own
    /// category.
    /// </summary>
    public virtual void setup(ShoppingMenu data, int shopLevelBreedingItem, int shopLevelFeed, int shopLevelLand, bool isInTutorial, CategoryIconHolder iconHolder, OnBuyDelegate onBuyDelegate, OnShowInfoDelegate onShowInfoDelegate, GameObject trainDoublesIconPrefab, ObjectData omake, List<ShoppingMenu> menuSet)
    {
        data_ = data;
        iconHolder_ = iconHolder;
        onBuyDelegate_ = onBuyDelegate;
        onShowInfoDelegate_ = onShowInfoDelegate;
        rc = menuSet;

        GameContext gameContext = GameContext.instance;

        ObjectParam.ObjectInfo iteminfo;
        // The type is stored as an int and cast through int to the enum for the lookup.
        gameContext.mObjectParam.TryGetObjectInfo((OBJECT_TYPE)(int)data_.mBuy.mObjectType, out iteminfo);

        // Runs before the lock decision, so locked rows still show their name, count and icons.
        setItem(iteminfo, omake);

        bool isLock = false;    
        bool isParams = false;

        switch (iteminfo.mObjectCategory)
        {
            case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_BREEDING_ITEM:
                // For example, a limit of 5 locks the row at level 4 but not at level 5.
                isLock = data.mOwnerRankLimit > shopLevelBreedingItem ? true : false;
                break;

            case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD:
                isLock = data.mOwnerRankLimit > shopLevelFeed ? true : false;
                isParams = true;
                break;

            case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_SELL_LAND:
            case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_UNLOCK:
                // In these two categories only RACE_LAND and MENU_1019 can lock; every other type
                // stays unlocked.
                if (data.mBuy.mObjectType == (int)OBJECT_TYPE.RACE_LAND)
                {
                    isLock = data.mOwnerRankLimit > shopLevelLand;
                }
                else if (data.mBuy.mObjectType == (int)OBJECT_TYPE.MENU_1019)
                {
                    // This type locks on set stock alone, with no rank check.
                    isLock = getMenuSetUserLimitNum() <= 0;
                }
                break;


            case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM:
                switch (iteminfo.mObjectType)
                {
                    case OBJECT_TYPE.ITEM_TRIAN_NARROW:
                    case OBJECT_TYPE.ITEM_TRIAN_HEART:
                    case OBJECT_TYPE.ITEM_TRIAN_WAKU:
                    case OBJECT_TYPE.ITEM_TRIAN_SPADE:
                        // Training items get an extra badge parented to the item image, placed one
                        // unit above it.
                        GameObject objTrainDoubles = GameObject.Instantiate(trainDoublesIconPrefab) as GameObject;
                        objTrainDoubles.transform.parent = imageIcon_.transform;
                        objTrainDoubles.transform.localPosition = new Vector3(0.0f, 1.0f, -0.2f);
                        break;

                    case OBJECT_TYPE.ITEM_823:
                        // This item locks on set stock only when it is paid for in COIN.
                        if (data.mPay.mObjectType == (int)OBJECT_TYPE.COIN)
                        {
                            isLock = getMenuSetUserLimitNum() <= 0;
                        }
                        break;
                }
                
                break;
        }

        if (isLock == true)
        {
            GameObject lockMask = GameObject.Instantiate(lockMaskPrefab_) as GameObject;
            // The position is set before parenting, and Unity keeps world position on reparenting,
            // so (0,0,-1) acts as a world position here.
            lockMask.transform.localPosition = new Vector3(0, 0, -1);
            lockMask.transform.parent = transform;

            SpriteText rank = lockMask.transform.FindChild("level").GetComponent<SpriteText>();
            // Shows the required rank followed by a suffix meaning "or above".
            rank.Text = data.mOwnerRankLimit.ToString() + "以上";
        }
        

        // Rarity and reliance text are filled only on this path, so locked feed rows and other
        // categories leave them as they were.
        if ((false == isLock) && (true == isParams))
        {
            GameObject paramObj = GameObject.Instantiate(paramObject_) as GameObject;
            paramObj.transform.parent = transform;
            paramObj.transform.localPosition = ParamPos;
            
            AddParams.AddParamInfo addParamInfo;
            if (gameContext.mAddParams.TryGetAddParamInfo((OBJECT_TYPE)(int)data_.mBuy.mObjectType, out addParamInfo))
            {
                SpriteText para = paramObj.transform.FindChild("para").GetComponent<SpriteText>();
                para.Text = DOCMStringUtil.getItemAddParamString(addParamInfo);
            }
            
            ObjectUtil.setItemRarity(rarity_, iteminfo);
            ObjectUtil.setItemRelianceAddString(typeText_, iteminfo.mRelianceValue);
        }
        else
        {
            // Without the stats panel, the image is moved to x = 0 and the type text shows the
            // category name instead.
            Vector3 pos = imageIcon_.transform.localPosition;
            pos.x = 0;  //位置調整
            imageIcon_.transform.localPosition = pos;
            typeText_.Text = DOCMStringUtil.getCategoryName(iteminfo.mObjectCategory);
        }

        priceButton_.Text = data_.mPay.mNum.ToString();
        createPayIcon();

        // The price button buys, while the UIButton on this row's own GameObject opens the
        // details.
        priceButton_.SetValueChangedDelegate(OnClickBuy);
        GetComponent<UIButton>().SetValueChangedDelegate(this.OnClickIcon);
        priceButton_.soundOnClick = gameContext.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
    }
    
    //アイテムのデータをセットする
    protected void setItem(ObjectParam.ObjectInfo info, ObjectData omake)
    {
        // The bonus coin label replaces the name only for a coin pack that has a bonus.
        if( ( null != omake ) && ( OBJECT_TYPE.COIN == info.mObjectType ) )
        {
            nameText_.Text = "おまけ付きCP";
        }else{
            nameText_.Text = info.mName;
        }
        
        setItemNumText(numText_, omake);
        setIcon(info.mObjectCategory);

        IconTextureLoader.setIconSizeLimited(imageIcon_, data_.mBuy);
    }

    //アイテムの数のテキストをセット
    protected void setItemNumText(SpriteText sprite, ObjectData omake)
    {
        //CPは値を変える
        if (data_.mBuy.mObjectType == (int)OBJECT_TYPE.COIN)
        {
            // Coin counts use their own formatter. With a bonus, a second line is appended and the
            // text is scaled to 0.7, presumably so both lines fit.
            sprite.Text = DOCMStringUtil.getRealCPNumString(data_.mBuy.mNum, true);
            if (null != omake)
            {
                sprite.Text += "\n+" + omake.mNum.ToString() + "CP(おまけ)";
                sprite.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
            }
        }
        else
        {
            sprite.Text = DOCMStringUtil.getItemNumString(data_.mBuy.mNum, true);
        }
    }

    public void updateNumTicketText()
    {
        // Unity's object test is false both for null and for a destroyed text.
        if (!numTickets_)
        {
            return;
        }

        if (ObjectUtil.isGatchaTicket(data_.mPay.mObjectType) || ObjectUtil.isRaceTicket(data_.mPay.mObjectType) ||
            data_.mPay.mObjectType == (int)OBJECT_TYPE.CHOCO || data_.mPay.mObjectType == (int)OBJECT_TYPE.COOKIE)
        {
            System.Text.StringBuilder sb = GameStatic.getTempStrBuilder();

            ObjectParam.ObjectInfo info;
            if (GameContext.instance.mObjectParam.TryGetObjectInfo((OBJECT_TYPE)(int)data_.mPay.mObjectType,out info))
            {
                // Only argument index 1 appears in the format, so 3 owned tickets gives "x3". The
                // text changes only when the object info lookup succeeds.
                sb.AppendFormat("x{1}", info.mName, iconHolder_.getNumTickets(data_.mPay.mObjectType));
                numTickets_.Text = sb.ToString();
            }
        }
        else
        {
            // Other pay types clear the count.
            numTickets_.Text = string.Empty;
        }
    }

    //お金アイコンを作る
	protected void createPayIcon()
	{
        // Any pay type other than COIN, DAMA_ITEM, CURRENCY or GP falls through to the ticket
        // prefab, which gets a loaded icon and an owned-count text.
        if (data_.mPay.mObjectType == (int)OBJECT_TYPE.COIN)
        {
            createObject(cpIconPrefab_, CPPos, priceButton_.transform);
        }
        else if (data_.mPay.mObjectType == (int)OBJECT_TYPE.DAMA_ITEM)
        {
            createObject(dpIconPrefab_, DPPos, priceButton_.transform);            
        }
        else if (data_.mPay.mObjectType == (int)OBJECT_TYPE.CURRENCY)
        {
            createObject(currencyIconPrefab_, CPPos, priceButton_.transform);
        }
        else if (data_.mPay.mObjectType == (int)OBJECT_TYPE.GP)
        {
            createObject(gpIconPrefab_, CPPos, priceButton_.transform);            
        }
        else
        {
            GameObject t = createObject(ticketIconPrefab_, CPPos, priceButton_.transform);            
            Texture2D icon = null;
            // Choco and cookie use their own icon loaders, and other types use the object info's
            // icon; if that lookup fails, a null texture is passed on.
            if (data_.mPay.mObjectType == (int)OBJECT_TYPE.CHOCO)
            {
                icon = IconTextureLoader.loadUmakoChoco();
            }
            else if (data_.mPay.mObjectType == (int)OBJECT_TYPE.COOKIE)
            {
                icon = IconTextureLoader.loadUmaoCookie();
            }
            else
            {
                ObjectParam.ObjectInfo info;
                if (GameContext.instance.mObjectParam.TryGetObjectInfo((OBJECT_TYPE)(int)data_.mPay.mObjectType, out info))
                {
                    icon = IconTextureLoader.loadIcon(info);
                }
            }            
            ObjectUtil.setTextureToSprite(t.GetComponent<SimpleSprite>(), icon);
            // Kept so updateNumTicketText can refresh the owned count later without rebuilding the
            // icon.
            numTickets_ = t.GetComponentInChildren<SpriteText>();
            updateNumTicketText();
        }
	}

    //お金アイコンを動的にロード
    protected GameObject createObject(GameObject prefab, Vector3 pos,Transform parent)
    {
        GameObject obj = GameObject.Instantiate(prefab) as GameObject;
        // The parent is set before the position, so pos is taken relative to parent.
        obj.transform.parent = parent;
        obj.transform.localPosition = pos;
        return obj;
    }

    //カテゴリーアイコンを作る
    protected void setIcon(ObjectParam.OBJECT_CATEGORY category)
	{
        // The texture comes from the shared holder given to setup.
        Texture2D icontex = iconHolder_.getCategoryIcon(category);
        ObjectUtil.setTextureToSprite(categoryIcon_, icontex);
	}

    protected void OnClickBuy(IUIObject obj)
    {
        if (onBuyDelegate_ != null)
        {
            onBuyDelegate_(data_);
        }
    }
    
    protected void OnClickIcon(IUIObject obj)
    {
        // Only the bought ObjectData is passed, not the whole menu entry.
        if ((onShowInfoDelegate_ != null) && (null != data_))
        {
            onShowInfoDelegate_(data_.mBuy);
        }
    }
}
