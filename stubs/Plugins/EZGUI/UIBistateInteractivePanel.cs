// Stands in for the EZ GUI plug-in: UIBistateInteractivePanel, a panel that is either showing or hidden and is
// switched between the two.
public class UIBistateInteractivePanel : UIPanelBase
{
	public enum STATE
	{
		SHOWING,
		HIDDEN,
	}

	STATE mState = STATE.SHOWING;

	public STATE State {
		get { return mState; }
	}

	public override void BringIn()
	{
		mState = STATE.SHOWING;
		base.BringIn();
	}

	public override void Dismiss()
	{
		mState = STATE.HIDDEN;
		base.Dismiss();
	}

	public void ToggleState()
	{
		if (mState == STATE.SHOWING) {
			Dismiss();
		} else {
			BringIn();
		}
	}
}
