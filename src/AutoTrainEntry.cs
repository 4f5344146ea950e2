/*
 * Shows one selectable item in the auto-train list, either a food object or an item horse, and
 * tracks how many of it are still available. set binds a Scene_AutoTrain.Entry to this view, links
 * the entry back to it, fills the name, icon and time labels for whichever of food_ or horse_ is
 * set, and registers the click handler. Each click asks the parent scene to accept one unit and
 * lowers the count if it does, while returnOne and reset raise the count again. Every change
 * rewrites the number label.
 */
using UnityEngine;

public class AutoTrainEntry : MonoBehaviour
{
	public static readonly Vector3 SRAIconPos  = new Vector3(35.16161f, -34.17844f, -0.8f);
	public static readonly Vector3 SRAIconSize = new Vector3(0.5f, 0.5f, 1.0f);

	private static readonly Vector3 RarityIconPos   = new Vector3(-41.5015f, 16.16904f, -0.8f);
	private static readonly Vector3 RarityIconScale = new Vector3(0.7f, 0.7f, 1.0f);

	public SpriteText 		name_;
	public SimpleSprite		icon_;
	public SpriteText		number_;
	public SpriteText 		horseTime_;

	public Scene_AutoTrain.Entry	entry_;

	private Scene_AutoTrain	parent_;

	/// <summary>
	/// Restores the full count: the food's own mNum, or 1 for a horse. If neither food_ nor horse_
	/// is set, num_ keeps its value.
	/// </summary>
	public void reset()
	{
		if (entry_.food_ != null) {
			entry_.num_ = entry_.food_.mNum;
		}
		else if (entry_.horse_ != null) {
			entry_.num_ = 1;
		}

		number_.Text = DOCMStringUtil.getItemNumString(entry_.num_, true);
	}

	public void returnOne()
	{
		if (entry_.food_ != null) {
			++entry_.num_;
			// Example: with mNum 3, a count of 2 becomes 3, and a count of 3 becomes 4 and is
			// clamped back to 3.
			entry_.num_ = entry_.num_ < entry_.food_.mNum ? entry_.num_ : entry_.food_.mNum;	// 最大数を超えないようにする
		}
		else if (entry_.horse_ != null) {
			entry_.num_ = 1;
		}

		number_.Text = DOCMStringUtil.getItemNumString(entry_.num_, true);
	}

	public void set(Scene_AutoTrain.Entry entry, Scene_AutoTrain parent)
	{
		entry_ = entry;
		// Back-reference so the entry can reach its row. set must run before reset, returnOne or
		// any click, because parent_ is assigned only here.
		entry_.entry_ = this;
		parent_ = parent;
		if (entry_.food_ != null) {
			set(entry_.food_);
		}
		else if(entry_.horse_ != null) {
			set(entry_.horse_);
		}
		number_.Text = DOCMStringUtil.getItemNumString(entry_.num_, true);
		GetComponent<UIButton>().SetValueChangedDelegate(OnClickIcon);
	}

	private void set(_NetTask.ObjectData food)
	{
		ObjectParam.ObjectInfo objectInfo;
		// The labels and icon are filled only when the object type is known; otherwise they keep
		// their prefab contents.
		if (GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)food.mObjectType, out objectInfo)) {
			name_.Text = objectInfo.mName;
			horseTime_.Text = string.Empty;
			IconTextureLoader.setIconSizeLimited(icon_, objectInfo);
		}
	}

	private void set(_NetTask.ItemHorseData horse)
	{
		var paramItem = GameContext.instance.mItemHorseDataParam;
		_NetTask.HorseData horseData;
		paramItem.TryGetItemHorseData(horse.mItemHorseID, out horseData);

		horseTime_.Text = DOCMStringUtil.getHorseTimeString(horseData);
		name_.Text = horseData.mName;

		Texture2D fTexture, bTexture;
		ObjectUtil.getHorseTexture(out fTexture, out bTexture, horseData);
		ObjectUtil.setTextureToSprite(icon_, fTexture);
		if (bTexture) {
			// A clone of the icon, parented to it and placed 0.2 in front, layers the second horse
			// texture over the first.
			var go = Instantiate(icon_.gameObject) as GameObject;
			go.transform.parent = icon_.transform;
			go.transform.localPosition = new Vector3(0, 0, -0.2f);
			ObjectUtil.setTextureToSprite(go.GetComponent<SimpleSprite>(), bTexture);
		}
		setSRAIcon(horseData);
		setRarityIcon(horseData);
	}

	private GameObject setSRAIcon(_NetTask.HorseData horseData)
	{
		var go = IconTextureLoader.loadHorseIconObject(horseData);
		go.transform.parent = transform;
		go.transform.localPosition = SRAIconPos;
		go.transform.localScale = SRAIconSize;
		return go;
	}

	private GameObject setRarityIcon(_NetTask.HorseData horseData)
	{
		var go = IconTextureLoader.loadHorseRarityIcon(horseData);
		go.transform.parent = transform;
		go.transform.localPosition = RarityIconPos;
		go.transform.localScale = RarityIconScale;
		return go;
	}

	private void OnClickIcon(IUIObject obj)
	{
		// A unit is taken only if some remain, the parent's type check passes and parent_.add
		// accepts the entry. The count drops only after all three succeed.
		if (entry_.num_ > 0) {
			var isOK = false;
			if (entry_.food_ != null) {
				isOK = parent_.checkFeed(entry_.food_.mObjectType);
			}
			else if(entry_.horse_ != null) {
				isOK = parent_.checkHorse();
			}

			if (isOK && parent_.add(entry_)) {
				--entry_.num_;
				number_.Text = DOCMStringUtil.getItemNumString(entry_.num_, true);
			}
		}
	}
}
