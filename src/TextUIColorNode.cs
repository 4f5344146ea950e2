/*
 * Tweens a UI Text's color as an AnimNode. Init finds the Text and, unless FreeAnim is set, adopts
 * its current color as the end color. The reset methods snap to either color, and DoAnim returns a
 * DOTween tween shaped by Curve or EaseType.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TextUIColorNode : AnimNode {

    [SerializeField, Header("TextUI")] protected Text m_target;
    [SerializeField] protected Color m_startColor = Color.white;
    [SerializeField] protected Color m_endColor = Color.white;

    public Color StartColor { get { return m_startColor; } set { m_startColor = value; } }
    public Color EndColor { get { return m_endColor; } set { m_endColor = value; } }
    public Text Target { get { return m_target; } set { m_target = value; } }

    public override void Init ()
    {
        if(Target == null)
        {
            Target = GetComponent<Text>();
        }

        if(Target && FreeAnim == false)
        {
            m_endColor = Target.color;
        }
    }

    public override void ResetToStart()
    {
        if(Target)
        {
            Target.color = m_startColor;
        }
    }

    public override void ResetToEnd()
    {
        if(Target)
        {
            Target.color = m_endColor;
        }
    }

    public override Tween DoAnim ()
    {
        if(Target)
        {
            // DOColor runs from the Text's current color, not from m_startColor, so the start
            // color only shows if ResetToStart ran first; with no Text the result is null.
            Tween t = Target.DOColor(EndColor, Duration);

            if(HasCurve)
            {
                t.SetEase(Curve);
            }
            else
            {
                t.SetEase(EaseType);
            }

            return t;
        }

        return null;
    }

}
