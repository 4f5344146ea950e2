/*
 * Tweens a UI Image's colour toward EndColor as one node of a sequence.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ImageColorNode : AnimNode
{
    [SerializeField, Header("Image")]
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
        if (Target == null)
        {
            Target = GetComponent<Image>();
        }
        // With FreeAnim off, the colour the image already has becomes the end colour, so the
        // designed look is where the tween lands.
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
            // DOColor starts from whatever colour the image has at play time; StartColor takes
            // effect only if ResetToStart ran first. A custom curve replaces the ease type when
            // HasCurve is set.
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
