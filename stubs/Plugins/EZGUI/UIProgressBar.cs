// Stands in for the EZ GUI plug-in: UIProgressBar, a bar filled from its left edge to Value (0 to 1).
using UnityEngine;

public class UIProgressBar : AutoSpriteControlBase
{
	float m_value;

	public float Value {
		get { return m_value; }
		set {
			m_value = Mathf.Clamp01(value);
			TruncateRight(m_value);
		}
	}
}
