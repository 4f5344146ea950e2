// Stands in for the EZ GUI plug-in: UIButton, a push button. It shows ACTIVE while pressed and takes no touch
// while DISABLED; a tap plays soundOnClick and calls the value-changed delegates and methodToInvoke.
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		ACTIVE,
		DISABLED,
	}

	public AudioSource soundOnClick;

	CONTROL_STATE m_ctrlState;

	public CONTROL_STATE controlState {
		get { return m_ctrlState; }
	}

	public override bool controlIsEnabled {
		get { return m_controlIsEnabled; }
		set {
			m_controlIsEnabled = value;
			SetControlState(value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED);
		}
	}

	public void SetControlState(CONTROL_STATE s)
	{
		m_ctrlState = s;
		PlayAnim((int)s);
	}

	protected override bool TakesInput {
		get { return base.TakesInput && m_ctrlState != CONTROL_STATE.DISABLED; }
	}

	protected override void OnPress()
	{
		SetControlState(CONTROL_STATE.ACTIVE);
	}

	protected override void OnTap()
	{
		SetControlState(CONTROL_STATE.NORMAL);
		PlaySound(soundOnClick);
		ValueChanged();
	}

	public override void Copy(SpriteRoot s)
	{
		base.Copy(s);
		UIButton b = s as UIButton;
		if (b != null) {
			soundOnClick = b.soundOnClick;
			m_ctrlState = b.m_ctrlState;
		}
	}
}
