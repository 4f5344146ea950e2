/*
 * Tweens a transform's local scale toward EndScale as one node of a sequence, with StartScale and
 * EndScale used for snapping to either end.
 */
using UnityEngine;
using DG.Tweening;

public class ScaleNode : AnimNode
{
	[SerializeField, Header("Scale")]
	protected Transform m_target;
	[SerializeField]
	protected Vector3 m_startScale = Vector3.one;
	[SerializeField]
	protected Vector3 m_endScale = Vector3.one;

	public Transform Target { get { return m_target; } set { m_target = value; } }
	public Vector3 StartScale { get { return m_startScale; } set { m_startScale = value; } }
	public Vector3 EndScale { get { return m_endScale; } set { m_endScale = value; } }

	public override void Init()
	{
        if (Target == null)
        {
            Target = transform;
        }
        // With FreeAnim off, the scale the object has in the scene becomes EndScale, so the tween
        // returns to the designed size; both vectors default to one.
        if (Target && FreeAnim == false)
        {
            EndScale = Target.transform.localScale;
        }
	}

	public override void ResetToStart()
	{
        if (Target)
        {
            Target.transform.localScale = StartScale;
        }
    }

	public override void ResetToEnd()
	{
        if (Target)
        {
            Target.transform.localScale = EndScale;
        }
    }

	public override Tween DoAnim()
	{
        if (Target)
        {
            // DOScale drives localScale, the same value the reset methods write.
            var tween = Target.DOScale(EndScale, Duration);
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
