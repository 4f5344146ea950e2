/*
 * Slides a UI RectTransform to EndPos by tweening anchoredPosition3D, so positions are measured
 * relative to its anchors.
 */
using UnityEngine;
using DG.Tweening;

public class SlideNode2D : AnimNode
{
	[SerializeField, Header("Slide")]
	protected RectTransform m_target;
	[SerializeField]
	protected Vector3 m_startPos = Vector3.zero;
	[SerializeField]
	protected Vector3 m_endPos = Vector3.zero;

    public RectTransform Target { get { return m_target; } set { m_target = value; } }
	public Vector3 StartPos { get { return m_startPos; } set { m_startPos = value; } }
	public Vector3 EndPos { get { return m_endPos; } set { m_endPos = value; } }

	public override void Init()
	{
        if (Target == null)
        {
            // If this object has no RectTransform, Target stays null and Init, the resets and
            // DoAnim all do nothing.
            Target = GetComponent<RectTransform>();
        }
        if (Target && FreeAnim == false)
        {
            // With FreeAnim off, the element's laid-out anchored position, including z, becomes
            // EndPos.
            EndPos = Target.anchoredPosition3D;
        }
	}

	public override void ResetToStart()
	{
        if (Target)
        {
            Target.anchoredPosition3D = StartPos;
        }
	}

	public override void ResetToEnd()
	{
        if (Target)
        {
            Target.anchoredPosition3D = EndPos;
        }
	}

	public override Tween DoAnim()
	{
        if(Target)
        {
            // A custom curve replaces the ease type when HasCurve is set.
            var tween = Target.DOAnchorPos3D(EndPos, Duration);
            if (HasCurve)
            {
                tween.SetEase(Curve);
            }
            else
            {
                tween.SetEase(EaseType);
            }
            return tween;
        }
        return null;
	}
}
