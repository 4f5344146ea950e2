/*
 * Fills a popup that shows one gacha result, either an item or a horse. Each SetHorse overload
 * sets the name, count, card base, icons and category text, then hands a rarity to the
 * BAP_GachaItemAnimtion on the same GameObject, so that component must be present. The object-data
 * and info overloads first load the icon texture and then forward to the full item overload. The
 * button handlers report a Return code through the stored delegate, and the OK and Close handlers
 * stop the card sound first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BAP_GachaItemPopup : MonoBehaviour
{
	public const float DefaultPosY = 40f;
	public const float ItemHorseIconOffsetY = -3f;
	public const float ItemIconOffsetX = 14f;

	/// <summary>
	/// These are bit flags, so several results can be combined with OR; for example PerfectWin plus
	/// ContinueWin gives 9.
	/// </summary>
	public const int VSBonusType_None       = 0;
	public const int VSBonusType_PerfectWin	= 1 << 0;		// 完全勝利
	public const int VSBonusType_Win		= 1 << 1;		// 勝利
	public const int VSBonusType_Lose		= 1 << 2;		// 敗北
	public const int VSBonusType_ContinueWin= 1 << 3;		// 連勝

	public SimpleSprite categoryIcon_;
	public SimpleSprite imageIcon_;
	public SimpleSprite markIcon_;
	public SimpleSprite base_;
	public SpriteText nameText_;
	public SpriteText category_;
	public SpriteText categoryHorse_;
	public SpriteText numText_;
	public SpriteText rarity_;

	public Texture2D foodIcon_;
	public Texture2D pointIcon_;
	public Texture2D facilityIcon_;
	public Texture2D landIcon_;
	public Texture2D decoIcon_;
	public Texture2D itemIcon_;
	public Texture2D nicknameIcon_;
	public Texture2D harnessIcon_;
	public Texture2D bandageIcon_;
	public Texture2D shadowIcon_;
	public Texture2D itemBase_;

	public Texture2D[] CardTextures_;
	public Texture2D[] Card2HTextures_;
	public Texture2D[] CardRealTextures_;
	
	public Texture2D[] CardRetireTextures_;

	public Texture2D CardUmaoTexture_;
	public Texture2D CardLongTexture_;
	
	public GameObject specialHorseIcon_;

	public GameObject paramObject_;
	public GameObject repletion;
	public SpriteText repletion_text;
	public bool is_repletion;
	public string repletion_string_text;

	/// <summary>
	/// These are the codes passed as buttonNo: a mask tap reports -1, OK reports 1 and Close
	/// reports 2.
	/// </summary>
	public enum Return
	{
		Mask = -1,
		Cancel = 0,
		OK,
		Close,
	}

	public enum BackType
	{
		Normal,
		Rich,
		Black,
	}

	public delegate void OnClickButton(GameObject dialog, int buttonNo);
	private OnClickButton onClickButtonDelegate_;

	[Header("BAP")]
	public SpriteRenderer m_leftSprite;
	public SpriteRenderer m_rightSprite;

	public Sprite m_leftSpriteState1;
	public Sprite m_leftSpriteState2;
	public Sprite m_rightSpriteState1;
	public Sprite m_rightSpriteState2;

	/// <summary>
	/// True selects the second pair of sprites and false the first; a missing renderer is skipped.
	/// </summary>
	public void SetGachaState( bool isExitState )
	{
		if (isExitState)
		{
			if (m_leftSprite)
			{ //アニメーターにしておいたほうが安全だったのかも・・・
				m_leftSprite.sprite = m_leftSpriteState2;
			}
			if (m_rightSprite)
			{
				m_rightSprite.sprite = m_rightSpriteState2;
			}
		}
		else
		{
			if ( m_leftSprite )
			{ //アニメーターにしておいたほうが安全だったのかも・・・
				m_leftSprite.sprite = m_leftSpriteState1;
			}
			if ( m_rightSprite )
			{
				m_rightSprite.sprite = m_rightSpriteState1;
			}
		}

	}

	/// <summary>
	/// The card sound is stopped before the OK code goes out, so the wipe sound does not run on
	/// after the popup is answered.
	/// </summary>
	public void OnClickButton1(IUIObject obj)
	{
	    GetComponent<BAP_GachaItemAnimtion>().StopSound();
		if (onClickButtonDelegate_ != null)	 onClickButtonDelegate_(gameObject, (int)Return.OK);
	}

	public void OnClickClose(IUIObject obj)
	{
		GetComponent<BAP_GachaItemAnimtion>().StopSound();
		if (onClickButtonDelegate_ != null)	 onClickButtonDelegate_(gameObject, (int)Return.Close);
	}

	/// <summary>
	/// Unlike the two buttons, a mask tap leaves the card sound playing.
	/// </summary>
	public void OnClickMask(IUIObject obj)
	{
		if (onClickButtonDelegate_ != null)	onClickButtonDelegate_(gameObject, (int)Return.Mask);
	}

	/// <summary>
	/// Plays the sound one tenth of a second after the coroutine starts.
	/// </summary>
	IEnumerator playSE(AudioSource se)
	{
		yield return new WaitForSeconds(0.1f);
		ObjectUtil.PlayOneShot(se);
	}

	IEnumerator delayClick(int code)
	{
		yield return new WaitForSeconds(0.1f);
		onClickButtonDelegate_(gameObject, code);
	}

	private void setSE()
	{
		AudioDB db = GameContext.instance.mAudioDB;
		var se = db.get(AudioDB.Category.System, (int)AudioDB.System.window_open_b);
		StartCoroutine(playSE(se));
	}

	/// <summary>
	/// CP amounts of 100 or more are shrunk to 70% width and height, so 150 CP shows smaller than
	/// 99 CP; other types use the plain item count format.
	/// </summary>
	protected void setItemNumText(SpriteText sprite, uint num, _NetTask.OBJECT_TYPE type)
	{
		if (type == _NetTask.OBJECT_TYPE.CP)
		{
			if (num >= 100)
			{
				sprite.transform.localScale = new Vector3(0.7f, 0.7f, 1);
			}
			sprite.Text = DOCMStringUtil.getRealCPNumString(num, true);
		}
		else
		{
			sprite.Text = DOCMStringUtil.getItemNumString(num, true);
		}
	}

	private void setBackType(BackType type)
	{
		switch (type)
		{
			case BackType.Normal:
				break;

			case BackType.Rich:
				break;

			case BackType.Black:
				break;
		}
	}

	private void setItemName( string name )
	{
		// Names over 15 characters are squeezed in width only, so a 16-character name gets scale
		// (0.8, 1, 1).
		if (name.Length > 15)
		{
			nameText_.gameObject.transform.localScale = new Vector3(0.8f, 1, 1);
		}
		nameText_.Text = name;
	}
	
	/// <summary>
	/// This is the full item path: the caller supplies the already loaded texture and UV rectangle,
	/// and the card gets the normal wipe through SetRarity(1) whatever the item is.
	/// </summary>
	public void SetHorse(ObjectParam.ObjectInfo info, uint num, Texture2D image, Rect uvRect, float texWidth, float texHeight, Material material, BackType type)
	{
		setItemName(info.mName);
		
		setItemNumText(numText_, num, info.mObjectType);
	    
		ObjectUtil.setTextureToSprite(base_, itemBase_);

		setIcon(info.mObjectCategory, info.mObjectType);
		markIcon_.gameObject.SetActive(false);
		categoryHorse_.gameObject.SetActive(false);

        // A null material keeps whatever material the icon sprite already has.
        if (null != material)
        {
            imageIcon_.SetMaterial(material);
        }

		ObjectUtil.setTextureToSpriteSizeLimited(imageIcon_, image, uvRect, texWidth, texHeight);

		// Food shows its extra parameters, rarity and reliance text. Other categories move the
		// icon to x = 14, hide the parameter panel and show the category name instead.
		if (info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD)
		{
			AddParams.AddParamInfo paramInfo;
			if (GameContext.instance.mAddParams.TryGetAddParamInfo(info.mObjectType, out paramInfo))
			{
				// This expects paramObject_ to have a child named "para" that holds a SpriteText.
				SpriteText comp = paramObject_.transform.Find("para").GetComponent<SpriteText>();
				comp.Text = DOCMStringUtil.getItemAddParamString(paramInfo);
			}
			ObjectUtil.setItemRarity(rarity_, info);
		    ObjectUtil.setItemRelianceAddString(category_, info.mRelianceValue);
		}
		else
		{
			Vector3 pos = imageIcon_.transform.localPosition;
			pos.x = BAP_GachaItemPopup.ItemIconOffsetX;
			imageIcon_.transform.localPosition = pos;

			paramObject_.SetActive( false );
			category_.Text = DOCMStringUtil.getCategoryName(info.mObjectCategory);
		}

        // The repletion notice appears only when is_repletion is set; this method never hides it.
        if ( is_repletion )
        {
			repletion.SetActive(is_repletion);
			repletion_text.Text = repletion_string_text;
		}

		setBackType(type);
		GetComponent<BAP_GachaItemAnimtion>().SetRarity(1);
	}



	private static readonly Vector3 SRAIconPos = new Vector3(50.0f, -35.0f, -0.6f);

	/// <summary>
	/// This is the horse path: it clears the count text, hides the category label and builds the
	/// card from the horse data.
	/// </summary>
	public void SetHorse( _NetTask.HorseData horse, BackType type )
	{
		setItemName(horse.mName);
		numText_.Text = string.Empty;
		HorseCardBase.setHorseSubText(categoryHorse_, horse);
        specialHorseIcon_.SetActive(false);

		setHorseIcon(horse);
	    setRarityIcon(horse);
	    setSRAIcon(horse);
		paramObject_.SetActive( false );
		category_.gameObject.SetActive(false);

		setBackType(type);

		// Rarity 4 or more turns the back to Black unless Rich was asked for; for example, rarity
		// 4 with Normal becomes Black, while rarity 4 with Rich stays Rich. The same rarity then
		// picks the card wipe.
		int rarity = ObjectUtil.getHorseRarity(horse);
		if (type != BackType.Rich && rarity >= 4)
		{
			setBackType(BackType.Black);
		}
		GetComponent<BAP_GachaItemAnimtion>().SetRarity( rarity );

		if ( is_repletion )
		{
			repletion.SetActive(is_repletion);
			repletion_text.Text = repletion_string_text;
		}

	}

	public void SetHorse(_NetTask.ObjectData obj, BackType type)
	{
		ObjectParam.ObjectInfo info;
		// An unknown object type returns at once and leaves the popup as it was.
		if ( ! GameContext.instance.mObjectParam.TryGetObjectInfo( (_NetTask.OBJECT_TYPE)(int)obj.mObjectType, out info ) ) {
			return;
		}

		Rect uvRect;
		float texWidth, texHeight;
		Material material;
		var image = IconTextureLoader.loadIcon(info, out uvRect, out texWidth, out texHeight, obj.mNum, out material);
		SetHorse(info, obj.mNum, image, uvRect, texWidth, texHeight, material, type);
	}

	public void SetHorse(ObjectParam.ObjectInfo info, BackType type)
	{
		Rect uvRect;
		float texWidth, texHeight;
		Material material;
		// Passes 0 as the icon count and shows a quantity of 1.
		var image = IconTextureLoader.loadIcon(info, out uvRect, out texWidth, out texHeight, 0, out material);
		SetHorse(info, 1, image, uvRect, texWidth, texHeight, material, type);
	}

	// アイコンを設定
	private void setIcon(ObjectParam.OBJECT_CATEGORY category, _NetTask.OBJECT_TYPE type)
	{
		// Maps the full texture width and all but one pixel row of its height, so a 64x64 icon
		// gives a 64 by 63 area.
		Texture2D icon = getIcon(category, type);

		categoryIcon_.SetTexture(icon);
		categoryIcon_.SetLowerLeftPixel(0, icon.height);
		categoryIcon_.SetPixelDimensions(icon.width, icon.height - 1);
		categoryIcon_.UpdateUVs();
	}

	// カテゴリ名から画像を取得
	public Texture2D getIcon(ObjectParam.OBJECT_CATEGORY category, _NetTask.OBJECT_TYPE type)
	{
		// Any category not listed falls back to the general item icon, except the CP and JC types,
		// which use the point icon.
		Texture2D icon = itemIcon_;
		switch (category)
		{
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_POINT: icon = pointIcon_; break;

			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_OTHER_FACILITY:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DATACENTER:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_COMMUNICATION: icon = facilityIcon_; break;
			
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_SELL_LAND: icon = landIcon_; break;

			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_AP_EFF:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_FLOWER:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_TREE:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_OTHER: icon = decoIcon_; break;

			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD: icon = foodIcon_; break;

			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_MASK: icon = harnessIcon_; break;
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BANDAGE: icon = bandageIcon_; break;
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_SHADOW: icon = shadowIcon_; break;

			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_UPPER:
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_LOWER: icon = nicknameIcon_; break;

			default:
				if (type == _NetTask.OBJECT_TYPE.CP || type == _NetTask.OBJECT_TYPE.JC)
				{
					icon = pointIcon_;
				}
				break;
		}

		return icon;
	}

	/// <summary>
	/// Lowers the icon to y = -3 after ObjectUtil places it. The special-horse badge is shown only
	/// when DOCMParam flags this horse ID.
	/// </summary>
	private void setHorseIcon( _NetTask.HorseData horseData )
	{
		ObjectUtil.setHorseIcon( imageIcon_, markIcon_, horseData );
		Vector3 pos = imageIcon_.transform.localPosition;
		pos.y = BAP_GachaItemPopup.ItemHorseIconOffsetY;
		imageIcon_.transform.localPosition = pos;

		specialHorseIcon_.SetActive(DOCMParam.checkSpecialHorse(horseData.mItemHorseID));
	}

	private void setRarityIcon( _NetTask.HorseData horseData )
	{
		ObjectUtil.setHorseCardTexture(base_, horseData
			, CardTextures_, Card2HTextures_, CardRealTextures_, CardRetireTextures_, CardUmaoTexture_, CardLongTexture_);
		// Power icons are parented under the card base so they move with it. When the S+ check
		// passes, the alternate icon is raised 2 units above the shared rarity position and scaled
		// to 0.9; otherwise it uses the shared position and scale.
		if (horseData.IsGatchaRaceHorse ()) {
			// ガチャ馬の場合のみガチャ馬判定アイコンを表示する.
			GameObject gachaPowerObj;
			// S+1枚目判定
			if (IconTextureLoader.checkLoadHorsePowerIcon (horseData)) {
				gachaPowerObj = IconTextureLoader.loadHorsePowerIconSLEPlus (horseData);
				gachaPowerObj.transform.parent = base_.transform;
				gachaPowerObj.transform.localPosition = HorseCardBase.HorseRarityIconPos;
				// アイコン位置を上へあげる.
				gachaPowerObj.transform.localPosition += new Vector3(0.0f, 2.0f, 0.0f);
				gachaPowerObj.transform.localScale = new Vector3 (0.9f, 0.9f, 1.0f);
			} else {
				gachaPowerObj = IconTextureLoader.loadHorsePowerIcon (horseData);
				gachaPowerObj.transform.parent = base_.transform;
				gachaPowerObj.transform.localPosition = HorseCardBase.HorseRarityIconPos;
				gachaPowerObj.transform.localScale = HorseCardBase.HorseRarityIconScale;
			}
		}
	}

	/// <summary>
	/// Creates a new icon object under the card base at SRAIconPos on every call, and repeats the
	/// special-horse badge check done in setHorseIcon.
	/// </summary>
	private void setSRAIcon( _NetTask.HorseData horseData )
	{
		GameObject iconObj = IconTextureLoader.loadHorseIconObject(horseData);
		iconObj.transform.parent = base_.gameObject.transform;
		iconObj.transform.localPosition = SRAIconPos;
		iconObj.transform.localScale = Vector3.one;
		specialHorseIcon_.SetActive(DOCMParam.checkSpecialHorse(horseData.mItemHorseID));
	}
}
