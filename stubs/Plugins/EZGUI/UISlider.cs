// Stands in for the EZ GUI plug-in: UISlider, a knob moved along a bar; Value (0 to 1) is where it stands, and
// a change of it calls the value-changed delegates.
using UnityEngine;

public class UISlider : AutoSpriteControlBase
{
	public Vector2 knobSize;
	public float stopKnobFromEdge;

	float m_value;

	public float Value {
		get { return m_value; }
		set {
			float v = Mathf.Clamp01(value);
			if (v != m_value) {
				m_value = v;
				ValueChanged();
			}
		}
	}

	public UIScrollKnob GetKnob()
	{
		return GetComponentInChildren<UIScrollKnob>();
	}
}
