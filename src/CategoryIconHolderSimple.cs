/*
 * Performs the same category-to-texture lookup as CategoryIconHolder, without any popup handling:
 * each object category maps to one of nine icons in categoryIcons_, and categories not listed fall
 * back to the Item icon.
 */
using UnityEngine;

public class CategoryIconHolderSimple : MonoBehaviour
{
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

	/// <summary>
	/// Must be filled in CategoryIcon order with at least nine entries; a shorter array throws as
	/// soon as an index beyond its end is read.
	/// </summary>
	public Texture2D[] categoryIcons_;

	public Texture2D getCategoryIcon(ObjectParam.OBJECT_CATEGORY category)
	{
		// Default for every category not matched below.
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
		// These eight categories share the Facility icon with training facilities, index 2.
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
		// Upper and lower nickname categories both use the Plate icon.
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
}
