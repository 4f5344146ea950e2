/*
 * Presents the mouse through CustomInput's interface as one virtual touch. update() must run each
 * frame to set the click flags, the drag vector and the wheel zoom. getTapCount and getTouchPhase
 * then map left-button state onto tap counts and touch phases.
 */
using UnityEngine;

public class CustomInputMouse : CustomInput
{
    /// <summary>
    /// Seconds allowed between two left-button releases for the second one to count as a double
    /// click.
    /// </summary>
    const float DoubleClickDuration = 0.3f;

    const string MouseWheelKey = "Mouse ScrollWheel";

    bool singleClick_;
    bool doubleClick_;
    float prevTimeStamp_;

    bool moved_;

    public CustomInputMouse()
    {
        doubleClick_ = false;
        singleClick_ = false;

        prevTimeStamp_ = Time.time;

        // Seeded with the current cursor, so the first update() reports no jump from the origin.
        prevPosition_ = Input.mousePosition;
        duration_ = Vector2.zero;
        zooming_ = 0.0f;
    }

    public override void update()
    {
        // Cleared each frame, so a click is reported for one frame only.
        doubleClick_ = false;
        singleClick_ = false;

        if (Input.GetMouseButtonUp(0))
        {
            singleClick_ = true;
            // Example: releases at 1.00 s and 1.25 s give 0.25 < 0.3, which is a double click. The
            // timestamp moves on every release, so a third quick release also counts as a double.
            float time = Time.time - prevTimeStamp_;
            if (time < DoubleClickDuration)
            {
                doubleClick_ = true;
            }

            prevTimeStamp_ = Time.time;
        }

        Vector2 current = Input.mousePosition;
        duration_ = (prevPosition_ - current) * Time.deltaTime;
        // This threshold on the scaled vector decides between Moved and Stationary in
        // getTouchPhase.
        moved_ = duration_.magnitude > 0.1f ? true : false;
        prevPosition_ = Input.mousePosition;

        // Negated, so wheel-forward gives a negative zoom, the same sign that spreading fingers
        // gives in the base class.
        zooming_ = -0.15f * Input.GetAxis(MouseWheelKey);
    }

    public override int getTouchCount()
    {
        // Always one virtual touch, even with no button pressed.
        return 1;
    }

    public override int getTapCount(int index)
    {
        return (doubleClick_)
            ? 2 : singleClick_ 
            ? 1 : 0;
    }

    public override Vector2 getPosition(int index)
    {
        return Input.mousePosition;
    }

    public override TouchPhase getTouchPhase(int index)
    {
        if (Input.GetMouseButtonDown(0))
        {
            return TouchPhase.Began;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            return TouchPhase.Ended;
        }
        else if (Input.GetMouseButton(0))
        {
            if (moved_)
                return TouchPhase.Moved;
            else
                return TouchPhase.Stationary;
        } 

        // Reported when the left button is neither pressed, released nor held.
        return TouchPhase.Canceled;
    }

    public override Vector2 getDeltaPosition(int index)
    {
        return duration_;
    }
}
