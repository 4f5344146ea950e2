/*
 * Wraps Unity touch input in a small polling interface. update() runs once per frame: it derives a
 * pinch zoom value from the first two touches and a per-frame drag vector from touch 0. The
 * getters then report counts, taps, positions and phases. Every getter except getDeltaPosition and
 * Zooming reads Input directly, so only those two depend on update() having run this frame. The
 * methods are virtual, so a subclass can supply the same interface from another device.
 */
using UnityEngine;

public class CustomInput
{
    /// <summary>
    /// Set once getTapCount has reported a multi-tap, so a tap count of two or more yields 2 only
    /// once, until a single tap clears it; the flag is shared by all indices.
    /// </summary>
    protected bool secondTapped_;

    /// <summary>
    /// Pixel spacing between touches 0 and 1 on the previous frame, used as the baseline for the
    /// pinch change.
    /// </summary>
    protected float prevDelta_;

    protected float zooming_;
    /// <summary>
    /// Drag vector of touch 0 for this frame: previous position minus current, times
    /// Time.deltaTime, so it points opposite to the finger's motion.
    /// </summary>
    protected Vector2 duration_;
    protected Vector2 prevPosition_;

    public CustomInput()
    {
        prevDelta_ = 0.0f;
        prevPosition_ = Vector2.zero;
        duration_ = Vector2.zero;
    }

    virtual public void update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.multiTouchEnabled && 1 < Input.touchCount)
            {
                float length = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;

                // The baseline is reset when either finger lands, so the first Moved frame
                // measures from the new spacing and not from a stale one.
                if (Input.GetTouch(0).phase == TouchPhase.Began || 
                    Input.GetTouch(1).phase == TouchPhase.Began)
                {
                    prevDelta_ = length;
                }

                if (Input.GetTouch(0).phase == TouchPhase.Moved || 
                    Input.GetTouch(1).phase == TouchPhase.Moved)
                {   
                    // Example: spacing shrinking from 200 to 180 px gives 0.0025 * 20 = 0.05;
                    // spreading the fingers gives a negative value.
                    zooming_ = 0.0025f * (prevDelta_ - length);
                }
                else
                {
                    zooming_ = 0.0f;
                }

                // Stored every frame, so the next frame's change is per frame and not cumulative.
                prevDelta_ = length;
            }
            else
            {
                zooming_ = 0.0f;
            }

            switch (Input.GetTouch(0).phase)
            {
                case TouchPhase.Began:
                case TouchPhase.Stationary:
                    prevPosition_ = Input.GetTouch(0).position;
                    duration_ = Vector2.zero;
                    break;

                case TouchPhase.Moved:
                    Vector2 current = Input.GetTouch(0).position;
                    // Example: the finger moves from (100,100) to (110,100) at deltaTime 0.016,
                    // giving (-0.16, 0).
                    duration_ = (prevPosition_ - current) * Time.deltaTime;
                    prevPosition_ = current;
                    break;

                case TouchPhase.Canceled:
                case TouchPhase.Ended:
                    prevPosition_ = Input.GetTouch(0).position;
                    duration_ = Vector2.zero;
                    break;
            }
        }
        else
        {
            duration_ = Vector2.zero;
        }
    }

    virtual public int getTouchCount()
    {
        return Input.touchCount;
    }

    /// <summary>
    /// Returns 0 when index has no touch and 1 for a single tap. It returns 2 only the first time a
    /// count of two or more is seen, then 0 until a single tap resets secondTapped_.
    /// </summary>
    virtual public int getTapCount(int index)
    {
        if (Input.touchCount <= index)
        {
            return 0;
        }

        if (Input.GetTouch(index).tapCount == 1)
        {
            secondTapped_ = false;
            return 1;
        }
        else if (!secondTapped_)
        {
            if (Input.GetTouch(index).tapCount >= 2)
            {
                secondTapped_ = true;
                return 2;
            }
        }
        return 0;
    }

    virtual public Vector2 getPosition(int index)
    {
        if (Input.touchCount <= index)
        {
            return Vector2.zero;
        }

        return Input.GetTouch(index).position;
    }

    virtual public TouchPhase getTouchPhase(int index)
    {
        if (Input.touchCount <= index)
        {
            // An index with no touch reports Began rather than failing.
            return TouchPhase.Began;
        }

        return Input.GetTouch(index).phase;
    }

    virtual public Vector2 getDeltaPosition(int index)
    {
        if (Input.touchCount <= index)
        {
            return Vector2.zero;
        }

        // Returns the touch-0 vector computed in update() for any index; the index only decides
        // whether a touch exists.
        return duration_;
    }

    public float Zooming
    {
        get{ return zooming_;}
    }

    /// <summary>
    /// Static and independent of update(); true only in the frame the Escape key is released.
    /// </summary>
    public static bool isEscapeOn()
    {
        return Input.GetKeyUp(KeyCode.Escape);
    }
}
