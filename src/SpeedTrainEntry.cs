/*
 * Fills one list row with a food item's formatted count, name and icon. It also stores the item
 * data on the row's button, so the shared onClick handler can tell which row was pressed.
 */
using UnityEngine;

public class SpeedTrainEntry : MonoBehaviour
{
	public SpriteText	name_;
	public SimpleSprite	icon_;
	public SpriteText	number_;

	public ObjectParam.ObjectInfo info_;

	//--------------------------------------------------------------------------------
	public void			set (
		_NetTask.ObjectData food,
		AudioSource		ok,
		ObjectParam.ObjectInfo	info,
		EZValueChangedDelegate	onClick )
	{
		number_.Text		= DOCMStringUtil.getItemNumString(food.mNum, true);
		name_.Text			= info.mName;
		IconTextureLoader.setIconSizeLimited(icon_, info, 0);

		UIButton b	= GetComponentInChildren<UIButton>();
		b.Data				= food;
		b.soundOnClick	= ok;
		b.SetValueChangedDelegate( onClick );

		info_	= info;
	}

}
