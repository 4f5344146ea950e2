/*
 * Tweens a transform's rotation to EndRotation as one node of a sequence, using DOTween's local
 * rotation with the chosen RotateMode.
 */
using UnityEngine;
using DG.Tweening;

public class RotateNode : AnimNode
{
	[SerializeField, Header("Rotate")]
	protected Transform m_target;
	[SerializeField]
	protected Vector3 m_startRotation = Vector3.zero;
	[SerializeField]
	protected Vector3 m_endRotation = Vector3.zero;
	/// <summary>
	/// Fast takes the shortest route and never turns past 360 degrees; FastBeyond360 and the
	/// axis-add modes can.
	/// </summary>
	[SerializeField]
	private RotateMode m_rotateMode;

	public Transform Target { get { return m_target; } set { m_target = value; } }
	public Vector3 StartRotation { get { return m_startRotation; } set { m_startRotation = value; } }
	public Vector3 EndRotation { get { return m_endRotation; } set { m_endRotation = value; } }

	public override void Init()
	{
        if (Target == null)
        {
            // Falls back to this object's own transform, so Target is set after Init.
            Target = transform;
        }
        if (Target && FreeAnim == false)
        {
            EndRotation = Target.transform.localEulerAngles;
        }
    }

	public override void ResetToStart()
	{
        if (Target)
        {
            Target.transform.eulerAngles = StartRotation;
        }
    }

	public override void ResetToEnd()
	{
        if (Target)
        {
            Target.transform.localEulerAngles = EndRotation;
        }
    }

	public override Tween DoAnim()
	{
        if (Target)
        {
            // Rotation starts from the current angles, so StartRotation applies only when
            // ResetToStart ran before playing.
            var tween = Target.DOLocalRotate(EndRotation, Duration, m_rotateMode);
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
