/*
 * Slides an icon along x from its initial position, using an AnimationCurve chosen by its state
 * and scaled by length_. Every TrainingIcon reads one shared one-second clock, so all icons move
 * in step. setState picks the curve and the sprite animation, and reset restarts the shared clock.
 */
using UnityEngine;

public class	TrainingIcon : MonoBehaviour {
    private const float TotalTime = 1.0f;
    public const float Length = 28f;
    /// <summary>
    /// These are static so all instances share one clock; frame_ stops the clock advancing more
    /// than once per frame when several icons update.
    /// </summary>
    static int frame_;
    static float count_;

    public float length_ = Length;
    public AnimationCurve anim0_;
    public AnimationCurve anim1_;

    private Vector3     pos_;
    private int         state_;

    public void setInitPos(UnityEngine.Vector3 position) {
				pos_					=	position;
				transform.localPosition	=	position;
		}

    void Update()
    {
        if (frame_ != Time.frameCount)
        {
            frame_ = Time.frameCount;

            count_ += Time.deltaTime;
            // The clock drops back to 0 at one second, so the curves are evaluated over roughly
            // [0, 1).
            if (count_ >= TotalTime)
            {
                count_ = 0.0f;
            }
        }

        AnimationCurve animation;
        switch (state_)
        {
            case 0: animation = anim0_; break;
            case 1: animation = anim1_; break;
            // Any other state leaves the icon where it is.
            default: return;
        }

        float x = animation.Evaluate(count_);

        Vector3 pos = pos_;
        pos.x += x * length_;

        transform.localPosition = pos;
    }

    public void setState(int state)
    {
        state_ = state;

        UIAutoSpriteAnim anim = GetComponent<UIAutoSpriteAnim>();
        anim.PlayAnim(state);
    }

    public void reset()
    {
        // This zeroes the shared clock, so it restarts every icon's motion, not just this one.
        count_ = 0f;
        AnimationCurve animation;
        switch (state_)
        {
            case 0: animation = anim0_; break;
            case 1: animation = anim1_; break;
            default:
                transform.localPosition = pos_;

                return;
        }

        float x = animation.Evaluate(count_);

        Vector3 pos = pos_;
        pos.x += x * length_;

        transform.localPosition = pos;
    }
}
