/*
 * Fills one list tile from either item data or horse data and routes clicks back to the owning
 * list. Each set overload records the parent list and clears the other kind of data, so OnClick
 * shows details for whichever of horseData_ or objData_ is non-null. Item tiles look up display
 * info by object type and return early if that type is unknown, which leaves the tile unfilled and
 * with no click handler. Horse tiles either show the horse or, when it is not owned, overlay a
 * lock mask and get no click handler.
 */
using System;
using UnityEngine;

public class ShopGatchaItem : HorseCardBase
{
	public SpriteText paramText_;

	public SpriteText category_;

	public SpriteText num_;

	public SpriteText rarity_;

	public SpriteText specialIcon_;

	public GameObject lockMaskPrefab_;

	public GameObject specialCardIconObj;

	public GameObject drawInfoObject_;

	public SpriteText drawInfoText_;

	protected static readonly Vector3 SRAIconPos = new Vector3(45f, -32f, -0.4f);

	private global::_NetTask.ObjectData objData_;

	private HorseListBase parent_;

	public void set(global::_NetTask.GatchaObjMenu menu, HorseListBase parent)
	{
		set(menu.mObjectData, parent);
	}

	public void set(global::_NetTask.ObjectData obj, HorseListBase parent)
	{
		parent_ = parent;
		objData_ = obj;
		horseData_ = null;
		GameContext instance = GameContext.instance;
		ObjectParam.ObjectInfo info;
		if (!instance.mObjectParam.TryGetObjectInfo((global::_NetTask.OBJECT_TYPE)obj.mObjectType, out info))
		{
			return;
		}
		name_.Text = info.mName;
		// A count of zero leaves whatever num_ already shows unchanged.
		if (obj.mNum > 0u)
		{
			num_.Text = DOCMStringUtil.getItemNumString(obj.mNum, true);
		}
		// Present items show bonus, rarity and reliance text. Other categories remove the bonus
		// panel and move the icon to x = 0.
		if (info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD)
		{
			AddParams.AddParamInfo addParamInfo;
			if (instance.mAddParams.TryGetAddParamInfo((global::_NetTask.OBJECT_TYPE)obj.mObjectType, out addParamInfo))
			{
				paramText_.Text = DOCMStringUtil.getItemAddParamString(addParamInfo);
			}
			ObjectUtil.setItemRarity(rarity_, info);
			ObjectUtil.setItemRelianceAddString(category_, info.mRelianceValue);
		}
		else
		{
			if ((bool)paramText_)
			{
				// The panel is unparented before Destroy, which only takes effect at frame end, so
				// the tile no longer holds it as a child from this point on.
				paramText_.transform.parent.parent = null;
				UnityEngine.Object.Destroy(paramText_.transform.parent.gameObject);
			}
			Vector3 localPosition = texMark_.transform.localPosition;
			localPosition.x = 0f;
			texMark_.transform.localPosition = localPosition;
			category_.Text = DOCMStringUtil.getCategoryName(info.mObjectCategory);
		}
		setIcon(info);
		IconTextureLoader.setIconSizeLimited(texMark_, obj);
		GetComponent<UIButton>().SetValueChangedDelegate(OnClick);
	}

	public void setG_icon()
	{
		specialCardIconObj.SetActive(value: true);
	}

	public void SetDrawInfo(bool show, string text, Texture2D drawTexture)
	{
		if ((bool)drawInfoObject_)
		{
			drawInfoObject_.SetActive(show);
		}
		if ((bool)drawInfoText_)
		{
			drawInfoText_.Text = text;
		}
		// The texture is applied only when showing, so hiding the notice leaves the previous
		// texture in place.
		if ((bool)drawInfoObject_ && show)
		{
			drawInfoObject_.GetComponent<Renderer>().material.mainTexture = drawTexture;
		}
	}

	private void setHorseData(global::_NetTask.HorseData horseData)
	{
		horseData_ = horseData;
		if (horseData_ != null)
		{
			name_.Text = horseData_.mName;
			setHorseIcon();
			setHorseSubText(category_);
			setSRAIcon(SRAIconPos);
			setRarityIcon(new Vector3(-56.18134f, 80.36243f, -0.2f), new Vector3(0.7f, 0.7f, 0f));
			if (specialCardIconObj != null)
			{
				specialCardIconObj.SetActive(setSpecialCardHorse());
			}
		}
	}

	public void set(global::_NetTask.HorseData horseData, HorseListBase parent)
	{
		parent_ = parent;
		objData_ = null;
		setHorseData(horseData);
		GetComponent<UIButton>().SetValueChangedDelegate(OnClick);
	}

	/// <summary>
	/// When got is false, horseData_ stays as it was and no click handler is set. In both cases the
	/// tile is scaled to 0.84.
	/// </summary>
	public void set(global::_NetTask.HorseData horseData, HorseListBase parent, bool got)
	{
		parent_ = parent;
		objData_ = null;
		if (got)
		{
			setHorseData(horseData);
			GetComponent<UIButton>().SetValueChangedDelegate(OnClick);
		}
		else
		{
			GameObject lockMask = UnityEngine.Object.Instantiate(lockMaskPrefab_);
			lockMask.transform.parent = base.transform;
			lockMask.transform.localPosition = new Vector3(0f, 0f, -0.6f);
		}
		base.transform.localScale = new Vector3(0.84f, 0.84f, 1f);
	}

	protected void setIcon(ObjectParam.ObjectInfo info)
	{
		// With no parent list or no shop component, the background sprite is left untouched.
		if (null != parent_)
		{
			CategoryIconHolder shopComponent = parent_.getShopComponent();
			if (shopComponent != null)
			{
				Texture2D categoryIcon = shopComponent.getCategoryIcon(info.mObjectCategory);
				ObjectUtil.setTextureToSprite(texBase_, categoryIcon);
			}
		}
	}

	private void OnClick(IUIObject obj)
	{
		if (null != parent_)
		{
			// Horse data is checked first, but each set overload clears the other kind, so at most
			// one is normally set.
			if (horseData_ != null)
			{
				parent_.showInfo(horseData_);
			}
			else if (objData_ != null)
			{
				parent_.showInfo(objData_);
			}
		}
	}
}
