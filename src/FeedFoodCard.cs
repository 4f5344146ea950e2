/*
 * Shows one food item as a card in the feed menu: its name, held count and icon. The menu fills a
 * card with set, or with setDummy for the card that has no food. A press passes the card and its
 * list container to the owning FeedMenu. copyTo copies the card's name, icon and food onto another
 * card.
 */
using UnityEngine;

using _NetTask;
using static ObjectParam;

public class FeedFoodCard : MonoBehaviour {
	public SpriteText name_;
	public SpriteText number_;
	public SimpleSprite icon_;
	public UIButton feedButton_;
	
	private FeedMenu parent_;
	
	public ObjectData food_;
	public ObjectInfo info_;
	public Texture2D texture_;
	private bool isDummy_;
	public bool IsDummy { get { return isDummy_; } }
	
	/// <summary>
	/// Loads the icon from the item info, and keeps the texture in texture_ so that copyTo and
	/// FeedFoodCard3D can reuse it.
	/// </summary>
	void set(ObjectInfo info, uint num)
	{
		name_.Text = info.mName;
		number_.Text = DOCMStringUtil.getItemNumString(num, true);
		texture_ = IconTextureLoader.loadIcon(info);
		ObjectUtil.setTextureToSprite(icon_, texture_);
	}
	
	public void set(ObjectData food, ObjectInfo info, FeedMenu parent)
	{
		food_ = food;
		info_ = info;
		parent_ = parent;
		// The labels and icon are filled only when mObjectType is positive, but the data, info and
		// parent are stored in every case.
		if(food.mObjectType>0){
			set(info, food.mNum);
		}
	}
	
	/// <summary>
	/// A dummy card keeps food_ null, so setNum and setDecNum leave its number label untouched.
	/// </summary>
	public void setDummy(FeedMenu parent)
	{
		parent_ = parent;
		isDummy_ = true;
		food_ = null;
		name_.Text = "水";
		texture_ = IconTextureLoader.loadFoodDummyIcon();
		ObjectUtil.setTextureToSprite(icon_, texture_);
	}
	
	void setNum()
	{
		if(null!=food_){
			number_.Text = DOCMStringUtil.getItemNumString(food_.mNum, true);
		}
	}
	
	/// <summary>
	/// Shows the held count minus one, the number left after one is fed.
	/// </summary>
	void setDecNum() {
		if(null!=food_){
			number_.Text = DOCMStringUtil.getItemNumString(food_.mNum - 1, true);
		}
	}
	
	// Use this for initialization
	void Start() {
		if(null != feedButton_) {
			AudioDB audioDB = GameContext.instance.mAudioDB;
			AudioSource se = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
			
			feedButton_.soundOnClick = se;
			feedButton_.SetValueChangedDelegate(OnClick);
		}
	}
	
	/// <summary>
	/// The list container is taken from the card's transform parent, so the card must sit directly
	/// under a UIListItemContainer.
	/// </summary>
	public void OnClick(IUIObject obj) {
		if(null!=parent_){
			if (IsDummy) {
				parent_.toggleAbilityPanel(true, food_);
				parent_.OnFoodCardPress(transform.parent.GetComponent<UIListItemContainer>(), this);
			} else {
				parent_.toggleAbilityPanel(true, food_);
				parent_.OnFoodCardPress(transform.parent.GetComponent<UIListItemContainer>(), this);
			}
		}
	}
	
	/// <summary>
	/// Copies only the name, icon and food reference. The number, info_ and the dummy flag stay
	/// unchanged on rhs, and the icon object is hidden when this card has no texture.
	/// </summary>
	public void copyTo(FeedFoodCard rhs) {
		rhs.name_.Text = name_.Text;
		if (null!=texture_) {
			rhs.icon_.gameObject.SetActive(true);
			ObjectUtil.setTextureToSprite(rhs.icon_, texture_);
		}
		else {
			rhs.icon_.gameObject.SetActive(false);
		}
		rhs.food_ = food_;
	}
}
