/*
 * Animates a camera in three kinds of phase, each advanced by Update: an intro rotation from
 * m_inRotate to m_normalRotate, an outro rotation from m_normalRotate to m_outRotate, and a
 * field-of-view widen or narrow between m_normalFOV and m_expandFOV. Each phase is started by its
 * Play method, which sets a flag and zeroes a timer. Update then adds Time.deltaTime to the timer,
 * maps the elapsed fraction through an AnimationCurve, and clears the flag once the timer reaches
 * its duration. Expand and collapse share one timer and cancel each other. Intro and outro each
 * have their own timer and can run in the same frame, in which case the outro's rotation, written
 * later, wins.
 */
using UnityEngine;

public class BAP_GachaCamera : MonoBehaviour {

    [SerializeField] Camera m_target;
    [SerializeField] float m_normalFOV;
    [SerializeField] float m_expandFOV;
    [SerializeField] Vector3 m_inRotate;
    [SerializeField] Vector3 m_normalRotate;
    [SerializeField] Vector3 m_outRotate;
    [SerializeField] float m_expandTime = 1.5f;
    [SerializeField] float m_collapseTime = 1.5f;
    [SerializeField] float m_inTime = 1.5f;
    [SerializeField] float m_outTime = 1.5f;

    [SerializeField] AnimationCurve m_expandFOVCurve;
    [SerializeField] AnimationCurve m_collapseFOVCurve;

    [SerializeField] AnimationCurve m_inCurve;
    [SerializeField] AnimationCurve m_outCurve;

    /// <summary>
    /// Elapsed seconds per phase; m_expandTimer serves both expand and collapse, which never run
    /// together because starting one clears the other's flag.
    /// </summary>
    float m_inTimer = 0;
    float m_outTimer = 0;
    float m_expandTimer = 0;

    [SerializeField] bool m_playingIntro = false;
    [SerializeField] bool m_playingOutro = false;
    [SerializeField] bool m_playingExpand = false;
    [SerializeField] bool m_playingCollapse = false;

    public bool PlayingIntro { get { return m_playingIntro; } }
    public bool PlayingOutro { get { return m_playingOutro; } }
    public bool PlayingExpand { get { return m_playingExpand; } }
    public bool PlayingCollapse { get { return m_playingCollapse; } }

    void Awake () {
        
    }
   
    /// <summary>
    /// Puts the camera at its starting pose, with the normal field of view, the intro's first
    /// rotation and all timers at zero; the play flags are left as they are.
    /// </summary>
    void Reset () {
        
        m_target.fieldOfView = this.m_normalFOV;

        transform.localEulerAngles = this.m_inRotate;

        m_inTimer = 0;
        m_outTimer = 0;
        m_expandTimer = 0;
    }

    /// <summary>
    /// Only restores the starting pose and starts no phase, so nothing moves until PlayIntro or
    /// another Play method is called.
    /// </summary>
    public void Play () {
        
        Reset();

        m_inTimer = 0;
        m_outTimer = 0;
        m_expandTimer = 0;
    }

    public void PlayIntro () {
        
        m_playingIntro = true;

        m_inTimer = 0;
    }

    public void PlayOutro () {
        
        m_playingOutro = true;

        m_outTimer = 0;
    }

    /// <summary>
    /// Starting expand cancels a running collapse, and the field of view is then animated from
    /// m_normalFOV rather than from its current value.
    /// </summary>
    public void PlayExpand () {
        
        m_playingExpand = true;
        m_playingCollapse = false;

        m_expandTimer = 0;
    }

    public void PlayCollapse () {
        
        m_playingExpand = false;
        m_playingCollapse = true;

        m_expandTimer = 0;
    }

    void Update () {

        if(m_playingIntro)
        {
            bool done = false;

            // The timer is clamped only on the frame after it passes the duration, so the curve
            // can be sampled slightly past 1 once: with m_inTime 1.5, 1.48 + 0.05 gives per 1.02,
            // and the next frame writes per 1.0 and finishes.
            if(m_inTimer < m_inTime)
            {
                m_inTimer += Time.deltaTime;
            }
            else
            {
                m_inTimer = m_inTime;

                done = true;
            }

            // A zero duration gives per 0, so the phase ends on its first frame holding the
            // curve's value at 0 rather than its end.
            float per = m_inTime > 0f ? (m_inTimer / m_inTime) : (0f);

            // Each axis moves from m_inRotate by the full Euler difference times the curve value,
            // so a curve ending at 1 lands exactly on m_normalRotate; angles are not wrapped, so
            // 350 to 10 turns through -340 degrees.
            Vector3 rdis = m_normalRotate - m_inRotate;
            float xdis = rdis.x;
            float ydis = rdis.y;
            float zdis = rdis.z;

            float x = m_inRotate.x + (xdis * m_inCurve.Evaluate(per));
            float y = m_inRotate.y + (ydis * m_inCurve.Evaluate(per));
            float z = m_inRotate.z + (zdis * m_inCurve.Evaluate(per));

            Vector3 r = transform.localEulerAngles;
            r.x = x;
            r.y = y;
            r.z = z;
            transform.localEulerAngles = r;

            if(done == true)
            {
                // Clearing the flag stops further writes and leaves the last pose in place.
                m_playingIntro = false;
                m_inTimer = 0;
            }
        }

        if(m_playingOutro)
        {
            bool done = false;

            if(m_outTimer < m_outTime)
            {
                m_outTimer += Time.deltaTime;
            }
            else
            {
                m_outTimer = m_outTime;

                done = true;
            }

            float per = m_outTime > 0f ? (m_outTimer / m_outTime) : (0f);

            // The outro starts from m_normalRotate, not from the current rotation, and eases
            // toward m_outRotate in the same way.
            Vector3 rdis = m_outRotate - m_normalRotate;
            float xdis = rdis.x;
            float ydis = rdis.y;
            float zdis = rdis.z;

            float x = m_normalRotate.x + (xdis * m_outCurve.Evaluate(per));
            float y = m_normalRotate.y + (ydis * m_outCurve.Evaluate(per));
            float z = m_normalRotate.z + (zdis * m_outCurve.Evaluate(per));

            Vector3 r = transform.localEulerAngles;
            r.x = x;
            r.y = y;
            r.z = z;
            transform.localEulerAngles = r;

            if(done == true)
            {
                m_playingOutro = false;
                m_outTimer = 0;
            }
        }

        if(m_playingExpand)
        {
            bool done = false;

            if(m_expandTimer < m_expandTime)
            {
                m_expandTimer += Time.deltaTime;
            }
            else
            {
                m_expandTimer = m_expandTime;

                done = true;
            }

            float per = m_expandTime > 0f ? (m_expandTimer / m_expandTime) : (0f);

            // Example: normal 60, expand 80 and a curve value of 0.5 give 60 + 20 × 0.5 = 70
            // degrees.
            float dis = m_expandFOV - m_normalFOV;

            float fov = m_normalFOV + (dis * m_expandFOVCurve.Evaluate(per));

            m_target.fieldOfView = fov;

            if(done == true)
            {
                m_playingExpand = false;
                m_expandTimer = 0;
            }
        }

        if(m_playingCollapse)
        {
            bool done = false;

            // Collapse reuses m_expandTimer, measured against m_collapseTime, and runs from
            // m_expandFOV back to m_normalFOV.
            if(m_expandTimer < m_collapseTime)
            {
                m_expandTimer += Time.deltaTime;
            }
            else
            {
                m_expandTimer = m_collapseTime;

                done = true;
            }

            float per = m_collapseTime > 0f ? (m_expandTimer / m_collapseTime) : (0f);

            float dis = m_normalFOV - m_expandFOV;
            
            float fov = m_expandFOV + (dis * m_collapseFOVCurve.Evaluate(per));

            m_target.fieldOfView = fov;

            if(done == true)
            {
                m_playingCollapse = false;
                m_expandTimer = 0;
            }
        }
    }
}
