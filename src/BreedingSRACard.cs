/*
 * Fills a breeding card from one horse and shows the affinity with a chosen partner. set needs a
 * non-null horse before setAffinity runs, because setAffinity reads horseData_.
 */
using System;
using UnityEngine;
using _NetTask;

public class BreedingSRACard : HorseCardBase {
	protected static readonly Vector3 SRAIconPos = new Vector3(40.5f, -21f, -0.6f);
	protected static readonly Vector3 SRAIconScale = new Vector3(0.55f, 0.55f, 0.55f);

	public SpriteText breedNum_;
	public SpriteText category_;
	public SpriteText affinity_;
	public UIButton button_;
	public GameObject specialHorseIcon_;
	
	public void set(HorseData horse,  EZValueChangedDelegate clickDelegate) {
		horseData_ = horse;

		// A null horse leaves the card unchanged.
		if (horseData_ != null) {
			StatusStringSetter t_status_setter = GameStatic.instance.statusStringSetter_;

			t_status_setter[StatusStringSetter.Type.Name] = name_;
			t_status_setter.set(horseData_);
			specialHorseIcon_.SetActive(DOCMParam.checkSpecialHorse(horseData_.mItemHorseID));
			
			setHorseIcon();
			setRarityIcon();
			// The icon is placed at a fixed offset, then scaled to 0.55.
			GameObject obj = setSRAIcon(SRAIconPos);
			obj.transform.localScale = SRAIconScale;
		
			setHorseSubText(category_);

			// A null delegate keeps the button's current handler.
			if (clickDelegate != null) {
				button_.SetValueChangedDelegate(clickDelegate);
			}
		}
	}


	public void setAffinity(HorseData horse) {
		// No partner clears the label.
		if (horse == null) {
			affinity_.Text = string.Empty;
		} else {
			// The partner's unique ID is combined with this horse's item ID and charm, so a score
			// of 72 shows as "72%".
			int t_score = BreedingParam.GetAffinity(horse.mUniqueID, horseData_.mItemHorseID, (int)horseData_.mBreedCharm);
			
			affinity_.Text = string.Format("{0}%", t_score);
		}			
	}
}
