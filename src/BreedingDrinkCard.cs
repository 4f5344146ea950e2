/*
 * Shows one drink item as a tappable card in the breeding drink picker. set fills in the icon,
 * name and remaining count from the item data. Each tap reserves one more unit through the parent
 * BreedingSelectDrink, which decides whether another pick is allowed. The card keeps its own count
 * of used units, and reset clears it.
 */
using UnityEngine;

public class BreedingDrinkCard : MonoBehaviour {

	public SimpleSprite imageIcon_;
	public UIButton		background_;
	public SpriteText	name_;
	public SpriteText	num_;

	public _NetTask.ObjectData data_;

	private BreedingSelectDrink parent_;

	private uint numUsed_;
	
	public _NetTask.ObjectData Data {
		get { return data_; }
	}

	public void setNumText() {
		// The shown count is stock minus the units picked on this card; for example, mNum 3 with 1
		// picked shows 2.
		num_.Text = DOCMStringUtil.getItemNumString( data_.mNum - numUsed_, true );
	}

	// Use this for initialization
	void Start () {
		background_.SetValueChangedDelegate( OnInput );

		AudioDB audioDb = GameContext.instance.mAudioDB;
		background_.soundOnClick = audioDb.get ( AudioDB.Category.System , 3 );
	}

	public void set( _NetTask.ObjectData data, BreedingSelectDrink parent ) {
		data_ = data;
		parent_ = parent;
		numUsed_ = 0;
		setNumText();

		ObjectParam.ObjectInfo info;
		if ( ! GameContext.instance.mObjectParam.TryGetObjectInfo( (_NetTask.OBJECT_TYPE)data_.mObjectType, out info ) ) {
			return;
		}
		name_.Text = info.mName;
		
		Texture2D icon = IconTextureLoader.loadIcon ( info );
		ObjectUtil.setTextureToSprite ( imageIcon_, icon );
	}

	public void reset() {
		numUsed_ = 0;
		setNumText();
	}

	void setUse ( bool use ) {
		if ( use ) {
			if ( parent_.canSelectOneMore() && numUsed_ < data_.mNum ) {
				parent_.addSelected( data_.mObjectType );
				numUsed_++;
				setNumText();
			}
		} else {
			if ( numUsed_ > 0 ) {
				parent_.removeSelected( data_.mObjectType );
				numUsed_--;
				setNumText();
			}
		}
	}

	public void OnInput( IUIObject obj ) {
		setUse( true );
	}
}
