/*
 * Tweens a TextMesh's color as an AnimNode. Init finds the TextMesh and, unless FreeAnim is set,
 * adopts its current color as the end color. The reset methods snap to either color, and DoAnim
 * builds a tween that blends the color itself.
 */
using UnityEngine;
using DG.Tweening;

public class Text3DColorNode : AnimNode {

    [SerializeField, Header("Text3D")] protected TextMesh m_target;
    [SerializeField] protected Color m_startColor = Color.white;
    [SerializeField] protected Color m_endColor = Color.white;

    public Color StartColor { get { return m_startColor; } set { m_startColor = value; } }
    public Color EndColor { get { return m_endColor; } set { m_endColor = value; } }
    public TextMesh Target { get { return m_target; } set { m_target = value; } }

    public override void Init ()
    {
        if(Target == null)
        {
            Target = GetComponent<TextMesh>();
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
            // A plain 0-to-1 float tween drives the blend, so unlike a DOColor tween it always
            // begins at StartColor rather than the current color; with no TextMesh the result is
            // null.
            Tween t = DOVirtual.Float(0f, 1f, Duration, (value)=>{
                
                Color c = StartColor;

                // Each channel is eased on its own with the same progress: black to white under a
                // linear ease at 0.5 gives gray 0.5 with alpha staying 1.
                if(HasCurve)
                {
                    c.r = DOVirtual.EasedValue(StartColor.r, EndColor.r, value, Curve);
                    c.g = DOVirtual.EasedValue(StartColor.g, EndColor.g, value, Curve);
                    c.b = DOVirtual.EasedValue(StartColor.b, EndColor.b, value, Curve);
                    c.a = DOVirtual.EasedValue(StartColor.a, EndColor.a, value, Curve);
                }
                else
                {
                    c.r = DOVirtual.EasedValue(StartColor.r, EndColor.r, value, EaseType);
                    c.g = DOVirtual.EasedValue(StartColor.g, EndColor.g, value, EaseType);
                    c.b = DOVirtual.EasedValue(StartColor.b, EndColor.b, value, EaseType);
                    c.a = DOVirtual.EasedValue(StartColor.a, EndColor.a, value, EaseType);
                }

                // StartColor and EndColor are read on every update, so changing them mid-tween
                // changes the blend at once.
                Target.color = c;
            });

            return t;
        }

        return null;
    }

}
