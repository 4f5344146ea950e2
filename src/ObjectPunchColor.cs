/*
 * Pulses a UI Image's colour away from its original and back, shaping the blend with an animation
 * curve over m_animTime seconds of unscaled time. Play and Stop can be called from outside. Stop
 * restores the colour captured in Awake, and a finished non-looping run does the same.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ObjectPunchColor : MonoBehaviour
{
    [SerializeField]
    private Image m_render;
    [SerializeField]
    private Color m_punchValue = Color.white;
    private Color m_original = Color.white;
    [SerializeField]
    private AnimationCurve m_animCurve;
    [SerializeField]
    private bool m_autoStart;
    [SerializeField]
    private bool m_loop;

    private float m_timer;
    private bool m_isPlaying;

    void Awake()
    {
        m_isPlaying = false;
        m_timer = 0;

        if (m_render == false)
        {
            m_render = GetComponent<Image>();
        }
        if(m_render)
        {
            m_original = m_render.color;
        }
    }

    private void OnEnable()
    {
        // Calling Stop before Play makes each re-enable restart the pulse from the beginning,
        // starting from the original colour.
        if(m_autoStart)
        {
            Stop();
            Play();
        }
    }

    public void Play()
    {
        if (m_render == null)
        {
            m_render = GetComponent<Image>();
        }

        if (m_render)
        {
            m_timer = 0;
            m_isPlaying = true;
        }
    }

    public void Stop()
    {
        m_timer = 0;
        m_isPlaying = false;
        if(m_render)
        {
            m_render.color = m_original;
        }
    }

    [SerializeField]
    private bool m_debug;
    [SerializeField]
    private float m_animTime = 1.5f;
    void Update()
    {
        if (m_isPlaying)
        {
            bool complete = false; 
            if (m_timer < m_animTime)
            {
                m_timer += Time.unscaledDeltaTime;
            }
            else
            {
                if(m_loop)
                {
                    // Subtracting keeps the overshoot, e.g. a timer of 1.53 with a 1.5 second
                    // cycle continues at 0.03.
                    m_timer -= m_animTime;
                }
                else
                {
                    m_timer = m_animTime;
                    complete = true;
                }
            }

            if(m_isPlaying)
            {
                float norm = m_animTime > 0 ? m_timer / m_animTime : 0;

                // Each channel is the original plus the curve value times the gap to m_punchValue.
                // Curve 0 gives the original and 1 gives the punch colour; 0.5 between white and
                // red (1,0,0,1) gives (1,0.5,0.5,1).
                Color delta = m_punchValue - m_original;

                float r = m_original.r + (delta.r * m_animCurve.Evaluate(norm));
                float g = m_original.g + (delta.g * m_animCurve.Evaluate(norm));
                float b = m_original.b + (delta.b * m_animCurve.Evaluate(norm));
                float a = m_original.a + (delta.a * m_animCurve.Evaluate(norm));

                Color color = m_render.color;
                color.r = r;
                color.g = g;
                color.b = b;
                color.a = a;

                m_render.color = color;
            }

            if (complete)
            {
                m_isPlaying = false;
                m_render.color = m_original;
            }
        }

        // Ticking m_debug in the inspector triggers one Play.
        if (m_debug)
        {
            m_debug = false;
            Play();
        }
    }
}
