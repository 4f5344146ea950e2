/*
 * Slides a transform to EndPos in its parent's local space as one node of a sequence; the reset
 * methods write the same localPosition the tween drives.
 */
using UnityEngine;
using DG.Tweening;

public class SlideNode : AnimNode
{
	[SerializeField, Header("Slide")]
    protected Transform m_target;
    [SerializeField]
    protected Vector3 m_startPos = Vector3.zero;
    [SerializeField]
	protected Vector3 m_endPos = Vector3.zero;
	public Vector3 StartPos { get { return m_startPos; } set { m_startPos = value; } }
	public Vector3 EndPos { get { return m_endPos; } set { m_endPos = value; } }
    public Transform Target { get { return m_target; } set { m_target = value; } }

	public override void Init()
	{
		if (Target == null)
        {
            Target = transform;
        }
        // With FreeAnim off, the placed position becomes the destination, so the object is laid
        // out where it should land and StartPos is set elsewhere.
        if (Target && FreeAnim == false)
        {
            EndPos = Target.localPosition;
        }
	}

	public override void ResetToStart()
	{
        if(Target)
        {
            Target.localPosition = StartPos;
        }
	}

	public override void ResetToEnd()
	{
        if (Target)
        {
            Target.localPosition = EndPos;
        }
	}

	public override Tween DoAnim()
	{
        if (Target)
        {
            // The move starts from wherever the object is at play time.
            var tween = Target.DOLocalMove(EndPos, Duration);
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
