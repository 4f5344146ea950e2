/*
 * Moves an object along a hop from m_start to m_stop over m_animTime seconds of scaled game time,
 * stepped in Update while Playing is true. Three curves share one normalised time: one blends the
 * x and y travel, one adds a vertical offset scaled by m_jumpHeight, and one grows the scale from
 * the size recorded in Awake.
 */
using UnityEngine;

public class BallFirstJump : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_start;
    [SerializeField]
    private Vector3 m_stop;
    [SerializeField]
    private float m_jumpHeight;
    [SerializeField]
    private AnimationCurve m_moveCurve;
    [SerializeField]
    private AnimationCurve m_jumpCurve;
    [SerializeField]
    private AnimationCurve m_scaleCurve;

    public Vector3 Start { get { return m_start; } set { m_start = value; } }
    public Vector3 Stop { get { return m_stop; } set { m_stop = value; } }

    private float m_timer;
    private bool m_playing;
    public bool Playing { get { return m_playing; } set { if (value && m_timer >= m_animTime) m_timer = 0; m_playing = value; } }

    private Vector3 m_scale;

    void Awake()
    {
        m_timer = 0;
        m_scale = transform.localScale;
    }

    [SerializeField]
    private bool m_debug;
    [SerializeField]
    private float m_animTime = 1.5f;

    [SerializeField]
    private Transform m_startTm;
    [SerializeField]
    private Transform m_stopTm;

    void Update()
    {
        if (m_playing)
        {
            if (m_timer < m_animTime)
            {
                m_timer += Time.deltaTime;
            }
            else
            {
                m_timer = m_animTime;
                m_playing = false;
            }

            // The timer is advanced before this runs, so the overshooting frame can evaluate just
            // past 1, e.g. (1.49 + 0.05) / 1.5 ≈ 1.027; the next frame clamps to exactly 1 and
            // stops.
            float norm = m_animTime > 0 ? m_timer / m_animTime : 0;

            float moveX = m_stop.x - m_start.x;
            float moveY = m_stop.y - m_start.y;

            float x = m_start.x + moveX * m_moveCurve.Evaluate(norm);
            float y = m_start.y + moveY * m_moveCurve.Evaluate(norm) + m_jumpHeight * m_jumpCurve.Evaluate(norm);

            // A curve value of 0 keeps the Awake scale and 1 doubles it.
            Vector3 scale = m_scale + m_scale * m_scaleCurve.Evaluate(norm);

            // Only x and y are replaced; z keeps its current value.
            Vector3 pos = transform.localPosition;
            pos.x = x;
            pos.y = y;

            transform.localPosition = pos;
            transform.localScale = scale;
        }

        // Ticking m_debug in the inspector starts one run, taking start and stop from the marker
        // transforms' local positions when they are set.
        if (m_debug)
        {
            m_debug = false;

            m_timer = 0;
            m_playing = true;

            if (m_startTm)
            {
                m_start = m_startTm.localPosition;
            }
            if (m_stopTm)
            {
                m_stop = m_stopTm.localPosition;
            }
        }
    }
}
