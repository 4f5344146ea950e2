/*
 * Fills one inventory card from an item record, a bare ObjectInfo, a nickname type or a horse
 * record, and sends its clicks back to a MenuUserItemInterface parent. Each set overload records
 * its source in data_ or horseData_ and in objectCategory_, and OnClick later reads those fields
 * to choose which parent_.showInfo overload to call. An optional child button made by setButton
 * either uses an item or reports a sale to the parent when that parent is a SellItemInterface.
 * resetButton, resetButtonHorse, canSell and the sell-check methods act on that child button, so
 * they only matter after a set call has created it.
 */
using UnityEngine;
using System;

using static AddParams;
using static ObjectParam;
using _NetTask;

public class DepotItem : HorseCardBase
{
	/// <summary>
	/// Local positions relative to the card: the SRA icon, the item button, the button on horse
	/// cards, and the instantiated parameter object.
	/// </summary>
	static public readonly Vector3 SRAIconPos  = new Vector3(50,-34,-0.4f);
	static public readonly Vector3 ButtonPos = new Vector3(0.3675842f ,-101.7589f,-0.2f);
	static public readonly Vector3 SRAButtonPos = new Vector3(26,-101.7589f,-0.2f);
	static public readonly Vector3 ParamPos = new Vector3(55 ,5,-0.4f);

	public SpriteText number_;
	public SpriteText category_;
	public SpriteText rarity_;

	public GameObject buttonPrefab_;
	public GameObject paramObjectPrefab_;
	public GameObject specialHorseIcon_;

	/// <summary>
	/// Moves the button backwards in z when it is disabled in resetButton and resetButtonHorse.
	/// </summary>
	private const float HideOffsetZ = 1f;	//だいたいいい感じに消えて無い風に見えるZ値
	private const float ShowOffsetZ = -1f;

	private const string ButtonNameUse		= "使用";
	private const string ButtonNameSell		= "売却";
	private const string ButtonNameSelect	= "選択";

	// UIStateToggleBtn の StateNum (売却チェック)
	public enum SellCheckResult { UNCHECKED = 0, CHECKED = 1 }

	/// <summary>
	/// Null on horse cards and on cards filled from a bare ObjectInfo, so OnClick has no item to
	/// report for them.
	/// </summary>
	private ObjectData data_;
	private OBJECT_CATEGORY objectCategory_;
	/// <summary>
	/// Written only by the horse overload that takes a parent.
	/// </summary>
	public	ulong horseUniqueID_;
	/// <summary>
	/// Both are overwritten by each setButton call. checkButton_ is null when the button prefab has
	/// no UIStateToggleBtn child.
	/// </summary>
	private UIButton useButton_;
	private UIStateToggleBtn checkButton_;
	
	private MenuUserItemInterface parent_;

	public ObjectData Data {
		get { return data_; }
	}

	public ObjectParam.OBJECT_CATEGORY Caregory {
		get { return objectCategory_; }
	}


	/// <summary>
	/// Rewrites the count from data_.mNum alone and does nothing when the card holds no item
	/// record.
	/// </summary>
	public void reset()
	{
		if( data_ != null )
		{
			number_.Text = DOCMStringUtil.getItemNumString( data_.mNum, true );
		}
	}

	/// <summary>
	/// If the ObjectInfo lookup fails, it returns after assigning parent_ and data_, so the icons,
	/// texts, button and click handler stay as they were.
	/// </summary>
	public void	set( ObjectData data, MenuUserItemInterface parent )
	{
		this.parent_ = parent;
		data_ = data;
		horseData_ = null;
		GameContext instance = GameContext.instance;

		ObjectParam.ObjectInfo objectInfo;
		bool ret = instance.mObjectParam.TryGetObjectInfo( (OBJECT_TYPE)data_.mObjectType, out objectInfo );

		if( ret == false ) {
			return;
		}

		objectCategory_ = objectInfo.mObjectCategory;

		Texture2D categoryIcon = parent.getCategoryIcon( objectInfo.mObjectCategory );
		ObjectUtil.setTextureToSprite( this.texBase_, categoryIcon );
		IconTextureLoader.setIconSizeLimited( this.texMark_, objectInfo, 0 );

		name_.Text = objectInfo.mName;

		bool showAdd = false;
		bool enableButton = false;
		bool isSellButton = false;

		uint num      = data_.mNum;
		// The category decides three flags: showAdd (parameter panel), enableButton (use button)
		// and isSellButton (sell button).
		switch( objectInfo.mObjectCategory )
		{
		// Currency, resources and points show only their count and get no button.
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_CURRENCY:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RESOURCE:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_POINT:
			break;

		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_BREEDING_ITEM:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RACE_TICKET:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ICON_TICKET:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_GATCHA_TICKET:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_UPPER:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_LOWER:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_PIECES:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RANKING_CENTER:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_GROW_CENTER:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_UNLOCK:
			enableButton = true;
			break;

		// Decoration items get a button only when their object type is outside the ranges checked
		// below.
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_OTHER:	//マニア用
			switch(objectInfo.mObjectType)
			{
			// Only this one type gets a sell button.
			case OBJECT_TYPE.BT_COLLECTION_ITEM_MANIA_BUILDING_S_PARK:	//売却
				isSellButton = true;
				break;
				
			default:
				// Types 2423–2427, 2468, 2470 and 2473–2768 get no button. The next check covers
				// 2769–2969, so all of 2473–2969 is excluded. For example, type 2500 gets no
				// button, while type 2970 gets a use button.
				if(((2423 <= (int)objectInfo.mObjectType) && ((int)objectInfo.mObjectType <= 2427)) ||
				   ((int)objectInfo.mObjectType == 2468) || ((int)objectInfo.mObjectType == 2470) ||
				   ((2473 <= (int)objectInfo.mObjectType) && ((int)objectInfo.mObjectType <= 2768))) {
					break;
				}
				if((2768 < (int)objectInfo.mObjectType) && ((int)objectInfo.mObjectType < 2970)) {
					break;
				}
				enableButton = true;
				break;
			}
			break;
		// Example: with mNum 2 and getHarnessUseNum reporting 1, the card shows 3. These
		// categories get no button.
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_MASK:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BANDAGE:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_SHADOW:
			//持ち替えしているハーネスを数に含める
			num += parent_.getHarnessUseNum(data_.mObjectType);
			break;

		// Food is the only category that shows the parameter panel, and it gets a sell button.
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD:
			showAdd      = true;
			isSellButton = true;
			break;
		default:
			break;
		}

		number_.Text = DOCMStringUtil.getItemNumString( num, true );

		// The panel is created under the card on every call. Its "para" text is filled only when
		// AddParams has an entry for the type. In this branch category_ shows the reliance string
		// instead of the category name.
		if( showAdd )
		{
			GameObject paramObject = GameObject.Instantiate( paramObjectPrefab_ );
			paramObject.transform.parent        = this.transform;
			paramObject.transform.localPosition = ParamPos;
			
			AddParamInfo addParamInfo;
			if( instance.mAddParams.TryGetAddParamInfo( (OBJECT_TYPE)data.mObjectType, out addParamInfo ) )
			{
				SpriteText paramText = paramObject.transform.FindChild( "para" ).GetComponent< SpriteText >();
				
				paramText.Text = DOCMStringUtil.getItemAddParamString( addParamInfo );
			}
			
			ObjectUtil.setItemRarity( this.rarity_, objectInfo );
			ObjectUtil.setItemRelianceAddString( this.category_, objectInfo.mRelianceValue );
		}
		else
		{
			// Without the panel, the mark icon is moved to x = 0 and category_ shows the category
			// name.
			Vector3 texMarkPos = texMark_.transform.localPosition;
			texMarkPos.x = 0;
			texMark_.transform.localPosition = texMarkPos;

			category_.Text = DOCMStringUtil.getCategoryName( objectInfo.mObjectCategory );
		}
		
		if( enableButton || isSellButton )
		{
			// No case sets both flags. enableButton gives a use button wired to OnClickUse;
			// otherwise the button is labelled as a sell button and wired to OnClickSell.
			this.setButton( enableButton, ButtonPos, (enableButton?ButtonNameUse:ButtonNameSell) );
		}

		//クリックコールバックの登録
		UIButton itemButton = this.GetComponent<UIButton>();
		itemButton.SetValueChangedDelegate( OnClick );

		//名前が長い時は表示を小さくする
		if( name_.Text.Length > LIMIT_NAME_STR_NUM )
		{
			// Example: a 13-character name gives sub = 3, so the x scale drops by 0.12, from 1.0
			// to 0.88. The y and z scales are unchanged.
			int sub = name_.Text.Length - LIMIT_NAME_STR_NUM;
			name_.transform.localScale = name_.transform.localScale - new Vector3( (float)(sub * ADJUST_DEF_NUM), 0.0f, 0.0f );
		}
	}

	private const int	LIMIT_NAME_STR_NUM = 10;
	private const float	ADJUST_DEF_NUM = 0.04f;

	/// <summary>
	/// Uses the same lookup and display as set but skips the category switch. The count is the raw
	/// mNum, the mark takes the no-panel layout, and no button or click delegate is registered.
	/// </summary>
	public	void	setCardSet( ObjectData data, MenuUserItemInterface parent )
	{
		this.parent_ = parent;
		data_ = data;
		horseData_ = null;
		GameContext instance = GameContext.instance;
		
		ObjectParam.ObjectInfo objectInfo;
		bool ret = instance.mObjectParam.TryGetObjectInfo( (OBJECT_TYPE)data_.mObjectType, out objectInfo );
		
		if( ret == false ) {
			return;
		}
		
		objectCategory_ = objectInfo.mObjectCategory;
		
		Texture2D categoryIcon = parent.getCategoryIcon( objectInfo.mObjectCategory );
		ObjectUtil.setTextureToSprite( this.texBase_, categoryIcon );
		IconTextureLoader.setIconSizeLimited( this.texMark_, objectInfo, 0 );
		
		name_.Text = objectInfo.mName;
		
		bool showAdd = false;
		bool enableButton = false;
		bool isSellButton = false;
		
		uint num      = data_.mNum;

		number_.Text = DOCMStringUtil.getItemNumString( num, true );
		
		if( showAdd )
		{
			GameObject paramObject = GameObject.Instantiate( paramObjectPrefab_ );
			paramObject.transform.parent        = this.transform;
			paramObject.transform.localPosition = ParamPos;
			
			AddParamInfo addParamInfo;
			if( instance.mAddParams.TryGetAddParamInfo( (OBJECT_TYPE)data.mObjectType, out addParamInfo ) )
			{
				SpriteText paramText = paramObject.transform.FindChild( "para" ).GetComponent< SpriteText >();
				
				paramText.Text = DOCMStringUtil.getItemAddParamString( addParamInfo );
			}
			
			ObjectUtil.setItemRarity( this.rarity_, objectInfo );
			ObjectUtil.setItemRelianceAddString( this.category_, objectInfo.mRelianceValue );
		}
		else
		{
			Vector3 texMarkPos = texMark_.transform.localPosition;
			texMarkPos.x = 0;
			texMark_.transform.localPosition = texMarkPos;

			category_.Text = DOCMStringUtil.getCategoryName( objectInfo.mObjectCategory );
		}
		
		if( enableButton || isSellButton )
		{
			this.setButton( enableButton, ButtonPos, (enableButton?ButtonNameUse:ButtonNameSell) );
		}
		
		UIButton itemButton = this.GetComponent<UIButton>();
		
		//名前が長い時は表示を小さくする
		if( name_.Text.Length > LIMIT_NAME_STR_NUM )
		{
			int sub = name_.Text.Length - LIMIT_NAME_STR_NUM;
			name_.transform.localScale = name_.transform.localScale - new Vector3( (float)(sub * ADJUST_DEF_NUM), 0.0f, 0.0f );
		}
	}
	
	/// <summary>
	/// The count is written before the lookup, so it appears even when the lookup fails. The
	/// ObjectInfo overload then sets data_ to null, so the card keeps no item record.
	/// </summary>
	public void	set( ObjectData objData, CategoryIconHolderSimple iconHolder )
	{
		number_.Text = DOCMStringUtil.getItemNumString( objData.mNum, true );
		ObjectParam.ObjectInfo objectInfo;
		bool ret = GameContext.instance.mObjectParam.TryGetObjectInfo( (OBJECT_TYPE)objData.mObjectType, out objectInfo );

		if( ret == false ) {
			return;
		}
		
		this.set( objectInfo, iconHolder );
	}


	/// <summary>
	/// Clears data_, horseData_ and parent_, and registers neither a button nor a click delegate.
	/// Food again gets the parameter panel.
	/// </summary>
	public void	set( ObjectParam.ObjectInfo info, CategoryIconHolderSimple iconHolder )
	{
		data_				= null;
		horseData_			= null;
		parent_ = null;
		
		objectCategory_ = info.mObjectCategory;
		
		Texture2D categoryIcon = iconHolder.getCategoryIcon( info.mObjectCategory );
		ObjectUtil.setTextureToSprite( this.texBase_, categoryIcon );
		
		IconTextureLoader.setIconSizeLimited( texMark_, info, 0 );

		if( info.mObjectCategory == OBJECT_CATEGORY.OBJ_CATEGORY_FOOD )
		{
			GameObject paramObject = GameObject.Instantiate( paramObjectPrefab_ );
			paramObject.transform.parent        = this.transform;
			paramObject.transform.localPosition = ParamPos;
			
			AddParams.AddParamInfo addParamInfo;
			if( GameContext.instance.mAddParams.TryGetAddParamInfo( info.mObjectType, out addParamInfo ) )
			{
				SpriteText paramText = paramObject.transform.FindChild( "para" ).GetComponent< SpriteText >();			
				paramText.Text = DOCMStringUtil.getItemAddParamString( addParamInfo );
			}
			
			ObjectUtil.setItemRarity( this.rarity_, info );
			ObjectUtil.setItemRelianceAddString( this.category_, info.mRelianceValue );
		}
		else
		{
			Vector3 texMarkPos = texMark_.transform.localPosition;
			texMarkPos.x = 0;
			texMark_.transform.localPosition = texMarkPos;

			category_.Text = DOCMStringUtil.getCategoryName( info.mObjectCategory );
		}

		name_.Text = info.mName;
		
		//名前が長い時は表示を小さくする
		if( name_.Text.Length > LIMIT_NAME_STR_NUM )
		{
			int sub = name_.Text.Length - LIMIT_NAME_STR_NUM;
			name_.transform.localScale = name_.transform.localScale - new Vector3( (float)(sub * ADJUST_DEF_NUM), 0.0f, 0.0f );
		}
	}

	/// <summary>
	/// parent_ is null here, so if the optional button is clicked, OnClickSell's `is
	/// SellItemInterface` test fails and nothing is reported.
	/// </summary>
	public void	set(  HorseData horseData, CategoryIconHolderSimple iconHolder, bool button )
	{
		data_                  = null;
		horseData_             = null;
		parent_ = null;
		
		objectCategory_        = OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE;
		horseData_             = horseData;

		name_.Text = horseData_.mName;

		this.setHorseIcon();

		this.setRarityIcon();
		this.setSRAIcon( SRAIconPos );
		this.setHorseSubText( this.category_ );


		// Shows the special-horse marker only when DOCMParam.checkSpecialHorse accepts the horse's
		// item ID.
		specialHorseIcon_.SetActive( DOCMParam.checkSpecialHorse( horseData.mItemHorseID ) );

		if( button ) {
			this.setButton( false, SRAButtonPos, ButtonNameSelect );
		}
	}

	/// <summary>
	/// Always adds a select-labelled button wired to OnClickSell. A SellItemInterface parent then
	/// receives onClickHorseSellButton with the toggle state when the prefab has a toggle.
	/// </summary>
	public	void	set( _NetTask.HorseData horseData, UInt64 horseUniqueID, MenuUserItemInterface parent )
	{
		horseData_   = horseData;
		data_        = null;
		parent_ = parent;
		
		objectCategory_ = OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE;
		horseUniqueID_ = horseUniqueID;

		name_.Text = horseData_.mName;
		
		this.setHorseIcon();
		this.setRarityIcon();
		this.setSRAIcon( SRAIconPos );
		this.setHorseSubText( this.category_ );

		//クリックコールバックの登録
		UIButton itemButton = this.GetComponent<UIButton>();
		itemButton.SetValueChangedDelegate( OnClick );
		
		
		specialHorseIcon_.SetActive( DOCMParam.checkSpecialHorse( horseData.mItemHorseID ) );
		
		this.setButton( false, SRAButtonPos, ButtonNameSelect );
	}

	/// <summary>
	/// Leaves parent_ and horseUniqueID_ as they were. It uses the mix-horse SRA icon and routes
	/// card clicks to OnclickMixHorse instead of OnClick.
	/// </summary>
	public	void	set( _NetTask.HorseData horseData, UInt64 horseUniqueIDt )
	{
		horseData_   = horseData;
		data_        = null;
		objectCategory_ = OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE;

		name_.Text = horseData_.mName;
		
		this.setHorseIcon();
		this.setRarityIcon();
		this.setSRAIconMixHorse( SRAIconPos );
		this.setHorseSubText( this.category_ );
		
		//クリックコールバックの登録
		UIButton itemButton = this.GetComponent<UIButton>();
		itemButton.SetValueChangedDelegate( OnclickMixHorse );
		
		
		specialHorseIcon_.SetActive( DOCMParam.checkSpecialHorse( horseData.mItemHorseID ) );
	}

	private void	OnclickMixHorse( IUIObject obj )
	{
	}

	/// <summary>
	/// When the type has no ObjectInfo, it returns without changing the card.
	/// </summary>
	public	void	setNickName( OBJECT_TYPE type, MenuUserItemInterface parent )
	{
		ObjectParam.ObjectInfo objectInfo;
		bool ret = GameContext.instance.mObjectParam.TryGetObjectInfo( (OBJECT_TYPE)type, out objectInfo );
		
		if( ret == false ) {
			return;
		}
		
		setNickName( type, objectInfo, parent );
	}

	/// <summary>
	/// Builds a stand-alone ObjectData with a count of 1 so that OnClick's mNum &gt; 0 test passes
	/// and showInfo receives the nickname. The count text stays blank.
	/// </summary>
	public	void	setNickName( OBJECT_TYPE type, ObjectParam.ObjectInfo info, MenuUserItemInterface parent )
	{
		this.parent_ = parent;
		
		data_      = new ObjectData();
		data_.mNum = 1;
		data_.mObjectType = (ushort)type;

		objectCategory_ = info.mObjectCategory;

		Texture2D categoryIcon = parent.getCategoryIcon( info.mObjectCategory );
		ObjectUtil.setTextureToSprite( this.texBase_, categoryIcon );
		
		IconTextureLoader.setIconSizeLimited( texMark_, info, 0 );
	
		name_.Text     = info.mName;
		number_.Text = string.Empty;

		category_.Text = DOCMStringUtil.getCategoryName( info.mObjectCategory );

		//クリックコールバックの登録
		UIButton itemButton = this.GetComponent<UIButton>();
		itemButton.SetValueChangedDelegate( OnClick );
	}


	/// <summary>
	/// Instantiates a new button from the prefab on each call and parents it to the card. The `use`
	/// flag selects the click handler, and the click sound is entry 3 of the System audio category.
	/// </summary>
	private	void	setButton( bool use, Vector3 buttonPos, string buttonName )
	{
		//ボタン追加
		GameObject button = GameObject.Instantiate( buttonPrefab_ );
		button.transform.parent        = this.transform;
		button.transform.localPosition = buttonPos;
		useButton_                     = button.GetComponent<UIButton>();
		checkButton_                   = button.GetComponentInChildren<UIStateToggleBtn>();


		useButton_.Text = buttonName;

		if( use ) {
			useButton_.SetValueChangedDelegate( this.OnClickUse );
		}
		else {
			useButton_.SetValueChangedDelegate( this.OnClickSell );
		}

	  AudioDB		audioDB = GameContext.instance.mAudioDB;


	  int i = 3;
	  useButton_.soundOnClick   = audioDB.get( AudioDB.Category.System, i );


	}

	/// <summary>
	/// When the item's count is 0, the button is pushed back and disabled, so canSell then returns
	/// false. Nothing here re-enables it, but the count text is refreshed in both cases.
	/// </summary>
	public void	resetButton()
	{
		if( this.data_ != null )
		{
			if( data_.mNum <= 0 && null != useButton_ )
			{
				ObjectUtil.setLocalPosZ( useButton_.gameObject, HideOffsetZ );
				useButton_.controlIsEnabled = false;
			}

			number_.Text = DOCMStringUtil.getItemNumString( data_.mNum, true );
		} 
			
	}

	/// <summary>
	/// Requires useButton_ to exist, because there is no null check. It replaces the label, moves
	/// the label's x and z, pushes the button back and disables it.
	/// </summary>
	public void	resetButtonHorse()
	{
		useButton_.Text = "売却済";
		
		Vector3 pos = useButton_.gameObject.transform.localPosition;
		pos.z = HideOffsetZ;
		useButton_.gameObject.transform.localPosition = pos;

		pos = useButton_.spriteText.transform.localPosition;
		pos.x = -26f;
		pos.z = -1.6f;
		useButton_.spriteText.transform.localPosition = pos;

		useButton_.controlIsEnabled = false;
	}
	
	/// <summary>
	/// Passes the card's item record to parent_.useItem and does nothing when there is none.
	/// </summary>
	private void OnClickUse( IUIObject obj )
	{
		if( data_ != null )
		{
			parent_.useItem( data_ );
		}
	}

    /// <summary>
    /// Does nothing when the button has no toggle.
    /// </summary>
    public void toggleSellCheck()
	{
		if( null != checkButton_ )
		{
			checkButton_.ToggleState();
		}
	}

	public void setSellCheck( bool check )
	{
		UIStateToggleBtn button = useButton_.GetComponentInChildren< UIStateToggleBtn >();
		if( null != checkButton_ )
		{
			// State 1 is CHECKED and state 0 is UNCHECKED, matching SellCheckResult.
			checkButton_.SetState( check? 1: 0 );
		}
	}

	/// <summary>
	/// True only while a button exists and is still enabled; resetButton and resetButtonHorse both
	/// disable it.
	/// </summary>
	public bool	canSell()
	{
		if( null == useButton_ )
		{
			return false;
		}
		if( ! useButton_.controlIsEnabled )
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Parents that are not SellItemInterface, including a null parent, receive nothing. With a
	/// toggle, the parent also gets its StateNum.
	/// </summary>
	public void OnClickSell( IUIObject obj )
	{
		if( parent_ is SellItemInterface )
		{
			SellItemInterface sellItemInterface = (SellItemInterface)parent_ as SellItemInterface;
			if( null != checkButton_ )
			{
				sellItemInterface.onClickHorseSellButton( this, checkButton_.StateNum );
			}
			else {
		  		sellItemInterface.onClickSellButton( this );
			}
		}
	}
	
	/// <summary>
	/// Horse records take priority. Harness items open their info even when the count is 0 (the
	/// shown count also includes held harnesses); other items open it only when mNum &gt; 0.
	/// </summary>
	private void	OnClick( IUIObject obj )
	{
		if( horseData_ != null )
		{
			parent_.showInfo( horseData_ );
		}
		else if( data_ != null )
		{
			if (objectCategory_ == OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_MASK ||
				objectCategory_ == OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BANDAGE ||
				objectCategory_ == OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_SHADOW) {

				parent_.showInfo( data_ );
				return;
			}

			if( data_.mNum > 0 )
			{
				parent_.showInfo( data_ );
			}
		}
	}
}
