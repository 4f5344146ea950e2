/*
 * Maps object categories to icon textures and manages one info popup, a child of this object, that
 * toggles for each clicked object. showInfo picks a popup kind from the object and then closes the
 * open popup, refreshes it in place, or destroys it and builds a new one. The kinds are a gacha
 * race horse, an SRA horse (active or retired) or a plain item. prevType_ and objectPopup_
 * together record which popup is open. Every popup gets closeInfo as its close callback, and
 * closeInfo resets prevType_ to None before destroying objectPopup_, which keeps the pair in step.
 * Real horse popups can also swap between active and retired views through onChangeRetire and
 * onChangeActive.
 */
using UnityEngine;

public class CategoryIconHolder : MonoBehaviour
{
	public static readonly Vector3 LoadTmpPos = new Vector3(1000f, 1000f,100f);

	public delegate void CheckScrollDelegate();

	public enum CategoryIcon
	{
		Food = 0,
		Point,
		Facility,
		Land,
		Item,
		Mask,
		Plate,
		Bandage,
		Shadow,
	}

	public enum Type
	{
		None,
		Item,
		SRA_Retire,
		SRA_Active,
		Real_Retire,
		Real_Active,
	}

	/// <summary>
	/// Indexed by CategoryIcon values, so it needs at least nine textures in that order; index 4
	/// (Item) is read on every call to getCategoryIcon.
	/// </summary>
	public Texture2D[] categoryIcons_;

	public GameObject trainFacilityDoublesIcon_ = null;

	public GameObject objectPopupPrefab_ = null;
	public GameObject sraActivePopupPrefab_ = null;
	public GameObject sraParentPopupPrefab_ = null;
	public GameObject horseInfoPrefab_ = null;
	public GameObject retireInfoPrefab_ = null;

	/// <summary>
	/// The single popup instance this holder tracks; showInfo reads a component from it to compare
	/// the stored object with the newly clicked one.
	/// </summary>
	protected GameObject objectPopup_ = null;
	/// <summary>
	/// Kind of popup held in objectPopup_, None after closeInfo; showInfo uses it to decide which
	/// component to fetch from objectPopup_.
	/// </summary>
	private Type prevType_ = Type.None;

	//========================================================================
	// public
	//========================================================================

	public Texture2D getCategoryIcon(ObjectParam.OBJECT_CATEGORY category)
	{
		// The Item icon is the fallback for any category not listed below, as in the default
		// branch.
		Texture2D	tex = categoryIcons_[(int)CategoryIcon.Item];

		switch (category)
		{
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD:
			tex = categoryIcons_[(int)CategoryIcon.Food];
			break;
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_POINT:
			tex = categoryIcons_[(int)CategoryIcon.Point];
			break;
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY:
			tex = categoryIcons_[(int)CategoryIcon.Facility];
			break;
		// Example: OBJ_CATEGORY_PARKING falls into this facility group and returns
		// categoryIcons_[2], the same texture as a training facility.
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TUTORIAL:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DATACENTER:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_COMMUNICATION:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_OTHER_FACILITY:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_PARKING:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BUS:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RANKING_CENTER:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_GROW_CENTER:
			tex = categoryIcons_[(int)CategoryIcon.Facility];
			break;
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_SELL_LAND:
			tex = categoryIcons_[(int)CategoryIcon.Land];
			break;
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_MASK:
			tex = categoryIcons_[(int)CategoryIcon.Mask];
			break;
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_UPPER:
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_LOWER:
			tex = categoryIcons_[(int)CategoryIcon.Plate];
			break;
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BANDAGE:
			tex = categoryIcons_[(int)CategoryIcon.Bandage];
			break;
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_SHADOW:
			tex = categoryIcons_[(int)CategoryIcon.Shadow];
			break;
		default:
			break;
		}
		return tex;
	}

	//========================================================================
	// protected
	//========================================================================

	protected virtual void Awake()
	{
	}

	/// <summary>
	/// Destroying this holder also resets the tracked type and destroys the open popup.
	/// </summary>
	protected virtual void OnDestroy()
	{
		closeInfo();
	}

	//========================================================================
	// private
	//========================================================================

	private void createRealActiveInfo(_NetTask.HorseData horseData)
	{
		// Does not parent the new popup; each caller sets the parent after this returns.
		prevType_ = Type.Real_Active;
		objectPopup_ = (GameObject)GameObject.Instantiate(horseInfoPrefab_);
		HorseInfoPopup info = objectPopup_.GetComponent<HorseInfoPopup>();
		info.set(horseData, false, false, true);
		// Closing the popup calls closeInfo, and its change callback swaps this popup for the
		// retired view of the same horse.
		info.closeDelegate_ = new HorseInfoPopup.OnCloseDelegate(closeInfo);
		info.onChangeDelegate_ = new HorseInfoPopup.OnChange(onChangeRetire);
	}

	private void createRealRetireInfo(_NetTask.HorseData horseData)
	{
		prevType_ = Type.Real_Retire;
		objectPopup_ = (GameObject)GameObject.Instantiate(retireInfoPrefab_);
		RetireInfoPopup	info = objectPopup_.GetComponent<RetireInfoPopup>();
		info.set(horseData, null, null, closeInfo, true);
		// The retired view's change callback swaps back to the active view, so the two can
		// alternate any number of times.
		info.onChangeDelegate_ = new RetireInfoBase.OnChange(onChangeActive);
	}

	private void createHorseInfoPopup(_NetTask.HorseData horseData)
	{
		// Gacha race horses are checked before mRetired, so such a horse always gets the active
		// Real popup here, retired or not.
		if (horseData.IsGatchaRaceHorse())
		{
			createRealActiveInfo(horseData);
		}
		else
		{
			if (1 == horseData.mRetired)
			{
				prevType_ = Type.SRA_Retire;
				objectPopup_ = (GameObject)GameObject.Instantiate(sraParentPopupPrefab_);

				MainMenuSRARetirePopup info = objectPopup_.GetComponent<MainMenuSRARetirePopup>();
				info.set(horseData, closeInfo);
			}
			else
			{
				prevType_ = Type.SRA_Active;
				objectPopup_ = (GameObject)GameObject.Instantiate(sraActivePopupPrefab_);

				MainMenuSRAActivePopup info = objectPopup_.GetComponent<MainMenuSRAActivePopup>();
				info.set(horseData, closeInfo);
			}
		}
		// One parenting step covers all three branches, including the one delegated to
		// createRealActiveInfo.
		objectPopup_.transform.parent = gameObject.transform;
	}

	private void onChangeRetire(_NetTask.HorseData horseData)
	{
		// The old popup is destroyed before the new one is created so only one exists;
		// createRealRetireInfo sets prevType_ itself.
		ObjectUtil.destroyGameObject(ref objectPopup_);

		createRealRetireInfo(horseData);

		objectPopup_.transform.parent = gameObject.transform;
	}

	private void onChangeActive(_NetTask.HorseData horseData)
	{
		ObjectUtil.destroyGameObject(ref objectPopup_);

		createRealActiveInfo(horseData);

		objectPopup_.transform.parent = gameObject.transform;
	}

	//========================================================================
	// public
	//========================================================================

	public void showInfo(_NetTask.ObjectData obj)
	{
		// 馬表示の場合
		if (ObjectUtil.isItemHorse(obj.mObjectType))
		{
			_NetTask.HorseData horseData = ObjectUtil.getHorseDataFromItemID(obj.mObjectType);

			// 前回ウィンドウを出していない場合
			if (Type.None == prevType_ || Type.Item == prevType_)
			{
				// Nothing horse-related was open, so any item popup is removed and a fresh horse
				// popup is built.
				closeInfo();

				createHorseInfoPopup(horseData);
			}
			else //前回の中身を見ていた
			{
				// Here mRetired is checked before the gacha flag, while createHorseInfoPopup
				// checks the gacha flag first.
				if (1 == horseData.mRetired)
				{
					// 今回が馬の引退情報ではない場合
					if (Type.SRA_Retire != prevType_)
					{
						closeInfo();

						createHorseInfoPopup(horseData);
					}
					else
					{
						// The same retired SRA horse clicked twice closes the popup; a different
						// one reuses the popup through set.
						MainMenuSRARetirePopup info = objectPopup_.GetComponent<MainMenuSRARetirePopup>();
						// 今回開いた馬と前回開いた馬が一緒なら閉じるだけ
						if (info.Data == horseData)
						{
							closeInfo();
						}
						else // 前回開いた馬と違うなら更新する
						{
							info.set(horseData, closeInfo);
						}
					}
				}
				else
				{
					if (horseData.IsGatchaRaceHorse())
					{
						// 今回が正規の引退・現役ではない場合
						if (Type.Real_Retire != prevType_  && Type.Real_Active != prevType_)
						{
							closeInfo();

							createHorseInfoPopup(horseData);
						}
						else
						{
							// The Data property is read from whichever component matches
							// prevType_.
							_NetTask.HorseData info = prevType_ == Type.Real_Retire ? objectPopup_.GetComponent<RetireInfoPopup>().Data : objectPopup_.GetComponent<HorseInfoPopup>().Data;
							// 今回開いた馬と前回開いた馬が一緒なら閉じるだけ
							if (info == horseData)
							{
								closeInfo();
							}
							else // 前回開いた馬と違うなら更新する
							{
								// Unlike the SRA branches, a different Real horse is not refreshed
								// in place; the popup is destroyed and rebuilt through
								// createHorseInfoPopup.
								closeInfo();

								createHorseInfoPopup(horseData);
							}
						}
					}
					else
					{
						// 今回がSRAの現役情報ではない場合
						if (Type.SRA_Active != prevType_)
						{
							closeInfo();

							createHorseInfoPopup(horseData);
						}
						else
						{
							MainMenuSRAActivePopup info = objectPopup_.GetComponent<MainMenuSRAActivePopup>();
							// 今回開いた馬と前回開いた馬が一緒なら閉じるだけ
							if (info.Data == horseData)
							{
								closeInfo();
							}
							else // 前回開いた馬と違うなら更新する
							{
								info.set(horseData, closeInfo);
							}
						}
					}
				}
			}
		}
		// 馬ではない場合
		else
		{
			// 前回もアイテム表示の場合
			if (Type.Item == prevType_)
			{
				// Clicking the same object twice closes the popup; a different object refreshes it
				// in place.
				MainMenuObjectPopup info = objectPopup_.GetComponent<MainMenuObjectPopup>();
				_NetTask.ObjectData prevObj = info.Data;
				// 今回開いた物と前回開いた物が一緒なら閉じるだけ
				if (obj == prevObj)
				{
					closeInfo();
				}
				else // 前回開いた物と違うなら更新する
				{
					info.set(obj, closeInfo);
				}
			}
			else
			{
				// Closes any horse popup first; prevType_ is set to Item only after closeInfo,
				// because closeInfo resets it to None.
				closeInfo();
				prevType_ = Type.Item;

				objectPopup_ = (GameObject)GameObject.Instantiate(objectPopupPrefab_);
				objectPopup_.transform.parent = gameObject.transform;

				MainMenuObjectPopup info = objectPopup_.GetComponent<MainMenuObjectPopup>();
				info.set(obj, closeInfo);
			}
		}
	}

	/// <summary>
	/// Passed to every popup as its close callback, so closing from the popup's own UI also clears
	/// prevType_.
	/// </summary>
	public void closeInfo()
	{
		prevType_ = Type.None;
		ObjectUtil.destroyGameObject(ref objectPopup_);
	}

	//========================================================================
	// public virtual
	//========================================================================

	public virtual uint getNumTickets(ushort type)
	{
		// The base version always reports zero; subclasses can override it.
		return 0;
	}

}
