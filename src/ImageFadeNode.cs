/*
 * Fades or tints a UI Image from its current colour to EndColor, with StartColor and EndColor also
 * used to snap the image to either end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ImageFadeNode : AnimNode
{
    [SerializeField, Header("Fade")]
    protected Image m_target;
    [SerializeField]
    protected Color m_startColor = Color.white;
    [SerializeField]
    protected Color m_endColor = Color.white;

    public Color StartColor { get { return m_startColor; } set { m_startColor = value; } }
    public Color EndColor { get { return m_endColor; } set { m_endColor = value; } }
    public Image Target { get { return m_target; } set { m_target = value; } }

    public override void Init()
    {
        // Falls back to an Image on this object; if there is none, Target stays null and every
        // method below does nothing.
        if (Target == null)
        {
            Target = GetComponent<Image>();
        }
        if (Target && FreeAnim == false)
        {
            m_endColor = Target.color;
        }
    }

    public override void ResetToStart()
    {
        if (Target)
        {
            Target.color = m_startColor;
        }
    }

    public override void ResetToEnd()
    {
        if (Target)
        {
            Target.color = m_endColor;
        }
    }

    public override Tween DoAnim()
    {
        if (Target)
        {
            // Alpha is tweened along with the RGB channels, so a fade is set up by giving
            // StartColor and EndColor different alpha values.
            var tween = Target.DOColor(EndColor, Duration);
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
