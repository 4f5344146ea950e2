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

	public Texture2D[] categoryIcons_;

	public Texture2D getCategoryIcon(ObjectParam.OBJECT_CATEGORY category)
	{
		Texture2D	tex = categoryIcons_[(int)CategoryIcon.Item];

		switch (category)
		{
		case ObjectParam.OBJECT_CATEGORY.EAT:
			tex = categoryIcons_[(int)CategoryIcon.Food];
			break;
		case ObjectParam.OBJECT_CATEGORY.GP:
			tex = categoryIcons_[(int)CategoryIcon.Point];
			break;
		case ObjectParam.OBJECT_CATEGORY.TRAIN:
			tex = categoryIcons_[(int)CategoryIcon.Facility];
			break;
		case ObjectParam.OBJECT_CATEGORY.TRAIN_BASE:
		case ObjectParam.OBJECT_CATEGORY.TRAINING_FACILITY_SPEED:
		case ObjectParam.OBJECT_CATEGORY.TRAINING_FACILITY_DIST:
		case ObjectParam.OBJECT_CATEGORY.TRAINING_FACILITY_BOTH:
		case ObjectParam.OBJECT_CATEGORY.TRAINING_FACILITY_SPEED_BASE:
		case ObjectParam.OBJECT_CATEGORY.TRAINING_FACILITY_DIST_BASE:
		case ObjectParam.OBJECT_CATEGORY.TRAINING_FACILITY_BOTH2:
		case ObjectParam.OBJECT_CATEGORY.CORRECT:
			tex = categoryIcons_[(int)CategoryIcon.Facility];
			break;
		case ObjectParam.OBJECT_CATEGORY.TRAIN_DOUBLES:
			tex = categoryIcons_[(int)CategoryIcon.Land];
			break;
		case ObjectParam.OBJECT_CATEGORY.JUDGE:
			tex = categoryIcons_[(int)CategoryIcon.Mask];
			break;
		case ObjectParam.OBJECT_CATEGORY.HORSESHOE:
		case ObjectParam.OBJECT_CATEGORY.HORSESHOE2:
			tex = categoryIcons_[(int)CategoryIcon.Plate];
			break;
		case ObjectParam.OBJECT_CATEGORY.PECULIAR:
			tex = categoryIcons_[(int)CategoryIcon.Bandage];
			break;
		case ObjectParam.OBJECT_CATEGORY.SHADOW:
			tex = categoryIcons_[(int)CategoryIcon.Shadow];
			break;
		default:
			break;
		}
		return tex;
	}
}
