/*
 * Each frame, sets x and y scale to one plus the curve at Time.time times m_scale.
 */
using UnityEngine;

public class GeneralAnim : MonoBehaviour 
{
	public AnimationCurve	m_curve;
	public float		m_scale = 1.0f;
	float		m_x;

	public void Start()
	{
		m_x = 1.0f;
	}

	public void Update()
	{
		Vector3		scale;
		scale.x = scale.y = 1.0f + m_curve.Evaluate(Time.time) * m_scale;
		scale.z = 1.0f;

		transform.localScale = scale;
	}
	
	
}
