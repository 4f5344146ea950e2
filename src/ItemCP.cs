/*
 * Wires a shop button. When noah_ is set, a press opens a Noah offer for the current user ID;
 * otherwise it closes the shop and changes to the Invite scene. Presses do nothing until set has
 * supplied a parent.
 */
using UnityEngine;

public class ItemCP : MonoBehaviour
{
	public UIButton buy_;
	
	Scene_Shop parent_;
	bool noah_;

	public void set(Scene_Shop parent, bool noah)
	{
		parent_ = parent;
		noah_ = noah;

		buy_.SetValueChangedDelegate(MyInputDelegate);
		buy_.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
	}

	protected void MyInputDelegate(IUIObject obj)
	{
		if (parent_ != null)
		{
			if (noah_) {
				string userId = GameContext.instance.mUserData.mUserID.ToString();
				NoahUnity.Noah.Instance.Offer(
					userId,
					NoahUnity.Noah.Orientation.AUTO_ROTATION,
					null);
			} else {
				parent_.close();
				GameContext.instance.ChangeScene(GameContext.Scene.Invite);
			}
		}
	}
}
