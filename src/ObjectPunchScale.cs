/*
 * Punches an object's scale away from its original and back, shaping the blend with an animation
 * curve over m_animTime seconds of unscaled time, like ObjectPunchColor does with a colour. Play
 * starts it from the original scale, and the scale captured in Awake is restored at the end.
 */
using UnityEngine;

public class ObjectPunchScale : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_punchValue = Vector3.one;
    private Vector3 m_original = Vector3.one;
    [SerializeField]
    private AnimationCurve m_animCurve;
    [SerializeField]
    private float m_animTime = 0.5f;

    private float m_timer;
    private bool m_isPlaying;

    void Awake()
    {
        m_original = transform.localScale;
    }

    public void Play()
    {
        transform.localScale = m_original;
        m_timer = 0;
        m_isPlaying = true;
    }

    void Update()
    {
        if (!m_isPlaying)
        {
            return;
        }

        m_timer += Time.unscaledDeltaTime;
        if (m_timer >= m_animTime || m_animCurve == null)
        {
            m_isPlaying = false;
            transform.localScale = m_original;
            return;
        }

        // Curve 0 gives the original scale and 1 the punch scale.
        float t = m_animCurve.Evaluate(m_timer / m_animTime);
        transform.localScale = m_original + (m_punchValue - m_original) * t;
    }
}
