/*
 * Shared base for animation components, plus a lookup for them. Each concrete node holds a target
 * and start and end values, builds one DOTween tween in DoAnim, and can snap its target to either
 * end. Its delay, duration, easing and Append or Join setting are read by a sequence that strings
 * nodes together.
 */
using DG.Tweening;
using veldedex;
using UnityEngine;

public static class AnimUtils
{
    /// <summary>
    /// Returns the first T on the object whose ID equals id, or null; with several matches,
    /// component order decides. The default id of 1 equals the default m_id, so a lone node is
    /// found without passing an id.
    /// </summary>
    public static T AnimNode<T>(this GameObject go, int id = 1) where T : AnimNode
    {
        T[] animNodes = go.GetComponents<T>();
        if (animNodes != null)
        {
            for (int i = 0; i < animNodes.Length; i++)
            {
                T animNode = animNodes[i];
                if (animNode.ID == id)
                {
                    return animNode;
                }
            }
        }
        return null;
    }

    public static T AnimNode<T>(this Component go, int id = 1) where T : AnimNode
    {
        T[] animNodes = go.GetComponents<T>();
        if (animNodes != null)
        {
            for (int i = 0; i < animNodes.Length; i++)
            {
                T animNode = animNodes[i];
                if (animNode.ID == id)
                {
                    return animNode;
                }
            }
        }
        return null;
    }
}

public abstract class AnimNode : MonoBehaviour
{
    public enum AnimType
    {
        /// <summary>
        /// Append starts the node after everything added before it; Join starts it at the same time
        /// as the entry added just before.
        /// </summary>
        Append = 0,
        Join = 1,
    }

    [SerializeField]
    protected int m_id = 1;

    [SerializeField]
    protected AnimType m_animType;

    [SerializeField]
    protected bool m_hasCurve;

    [SerializeField, Condition("m_hasCurve", false)]
    protected Ease m_easeType;

    [SerializeField]
    protected float m_startDelay;

    [SerializeField]
    protected float m_duration;

    [SerializeField, Condition("m_hasCurve", true)]
    protected AnimationCurve m_curve = new AnimationCurve();

    /// <summary>
    /// When false, Init overwrites the node's end value with the target's current state, so the
    /// layout in the scene becomes the destination.
    /// </summary>
    [SerializeField]
    protected bool m_freeAnim = true;

    public AnimType Type { get { return m_animType; } set { m_animType = value; } }
    public float StartDelay { get { return m_startDelay; } set { m_startDelay = value; } }
    public Ease EaseType { get { return m_easeType; } set { m_easeType = value; } }
    public float Duration { get { return m_duration; } set { m_duration = value; } }
    public bool HasCurve { get { return m_hasCurve; } set { m_hasCurve = value; } }
    public AnimationCurve Curve { get { return m_curve; } set { m_curve = value; } }
    public bool FreeAnim { get { return m_freeAnim; } set { m_freeAnim = value; } }
    public int ID { get { return m_id; } }

    public abstract void Init();
    public abstract void ResetToStart();
    public abstract void ResetToEnd();

    public virtual Tween DoAnim()
    {
        return null;
    }

    public virtual Sequence DoSequence()
    {
        return null;
    }
}
