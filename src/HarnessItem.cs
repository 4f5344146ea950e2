/*
 * Shows one harness entry of the mask, bandage or shadow category in a list, with its icons, name,
 * category and a remaining/total count, and sends taps back to the owning Scene_Harness. setMask
 * must run first, because it stores the entry and parent that update and both click handlers read.
 * The scene can then call update again with the current horse. Each update refreshes the count,
 * picks which of the two buttons is live from whether the horse already wears this type, and
 * covers the item with a mask when none remain.
 */
using UnityEngine;


public class HarnessItem : MonoBehaviour
{
	public SimpleSprite icon_;
	public SimpleSprite categoryIcon_;
	public SpriteText name_;
	public SpriteText number_;
	public SpriteText category_;
	public UIButton button_;
	public UIButton button2_;
	public GameObject maskPrefab_;
	public Scene_Harness.Entry entry_;

	private Scene_Harness parent_;
	private GameObject mask_;

	private const float MaskScale = 1.1f;

	private const float HideOffsetZ = 1f;
	private const float ShowOffsetZ = -1f;

	public void setMask(Scene_Harness.Entry entry, _NetTask.HorseData currentHorse, Scene_Harness parent)
	{
		parent_ = parent;
		entry_ = entry;
		ObjectParam.ObjectInfo info;
		if( ! GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)entry_.type_, out info))
		{
			// An unknown type leaves the item blank, with no click handlers wired.
			return;
		}

		Texture2D tex = parent.getCategoryIcon(info.mObjectCategory);
		ObjectUtil.setTextureToSprite(categoryIcon_, tex);
		IconTextureLoader.setIconSizeLimited(icon_, info, 0);

		name_.Text = info.mName;
		category_.Text = DOCMStringUtil.getCategoryName(info.mObjectCategory);

		update(currentHorse);

		// Both buttons send the entry to useHarness, and update enables only one of them at a
		// time.
		button_.SetValueChangedDelegate(OnClickUse);
		button2_.SetValueChangedDelegate(OnClickUse);

		AudioSource data0 = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		button_.soundOnClick = data0;
		button2_.soundOnClick = data0;
		UIButton button = GetComponent<UIButton>();
		button.SetValueChangedDelegate(OnClick);
	}

	public void update(_NetTask.HorseData currentHorse)
	{
		ObjectParam.ObjectInfo info;
		if (!GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)entry_.type_, out info))
		{
			return;
		}

		ObjectUtil.GetHarnessTypeId getId;
		switch (info.mObjectCategory)
		{
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_MASK: getId = ObjectUtil.getMaskId; break;
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BANDAGE: getId = ObjectUtil.getBandageId; break;
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_SHADOW: getId = ObjectUtil.getShadowId; break;
		default: return;
		}

		System.Text.StringBuilder sb = GameStatic.TempStrBuilder;
		sb.Length = 0;
		// For example, total 5 with 2 equipped shows "3/5".
		uint remain = entry_.total_ - entry_.equiped_;
		sb.AppendFormat("{0}/{1}", remain, entry_.total_);
		number_.Text = sb.ToString();

		// When the horse already wears this type, the second button is brought forward and the
		// first is pushed back and disabled; otherwise the reverse happens.
		if( getId(currentHorse) == entry_.type_ )
		{
			ObjectUtil.setLocalPosZ(button_.gameObject, HideOffsetZ);
			button_.controlIsEnabled = false;

			ObjectUtil.setLocalPosZ(button2_.gameObject, ShowOffsetZ);
			button2_.controlIsEnabled = true;
		}
		else
		{
			ObjectUtil.setLocalPosZ(button_.gameObject, ShowOffsetZ);
			button_.controlIsEnabled = true;

			ObjectUtil.setLocalPosZ(button2_.gameObject, HideOffsetZ);
			button2_.controlIsEnabled = false;
		}


		// When none are left and this horse does not wear the type, the mask is created once as a
		// child, moved in front, and the first button is disabled as well; in every other case the
		// mask is destroyed.
		if (remain <= 0 && getId(currentHorse) != entry_.type_ )
		{
			if (null == mask_)
			{
				mask_ = (GameObject)Instantiate(maskPrefab_);
				mask_.transform.parent = transform;
				mask_.transform.localScale = new Vector2(MaskScale, MaskScale);
			}
			mask_.transform.localPosition = new Vector3(0f, 0f, ShowOffsetZ);
			ObjectUtil.setLocalPosZ(button_.gameObject, HideOffsetZ);
			button_.controlIsEnabled = false;
		}
		else
		{
			ObjectUtil.destroyGameObject(ref mask_);
		}
	}

	private void OnClick(IUIObject obj)
	{
		parent_.showInfo(entry_.type_);
	}

	private void OnClickUse(IUIObject obj)
	{
		parent_.useHarness(entry_);
	}
}
