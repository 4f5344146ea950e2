// Stands in for the EZ GUI plug-in: UIRadioBtn, one of a group of buttons of which one at a time is on. The group
// is the buttons with the same radioGroup number under the same object (the one given to SetGroup, else the
// button's parent). A tap turns the button on and, when that changes it, calls its delegates.
using UnityEngine;

public class UIRadioBtn : AutoSpriteControlBase, IRadioButton
{
	public int radioGroup;
	public AudioSource soundToPlay;

	protected bool btnValue;
	GameObject mGroupRoot;

	public virtual bool Value {
		get { return btnValue; }
		set {
			btnValue = value;
			PlayAnim(value ? 1 : 0);
			if (value) {
				Transform root = mGroupRoot != null ? mGroupRoot.transform : transform.parent;
				if (root != null) {
					foreach (UIRadioBtn other in root.GetComponentsInChildren<UIRadioBtn>(true)) {
						if (other != this && other.radioGroup == radioGroup && other.btnValue) {
							other.btnValue = false;
							other.PlayAnim(0);
						}
					}
				}
			}
		}
	}

	public void SetGroup(GameObject parent)
	{
		mGroupRoot = parent;
	}

	protected override void OnTap()
	{
		if (btnValue) {
			return;
		}
		Value = true;
		PlaySound(soundToPlay);
		ValueChanged();
	}
}
