/*
 * Animates a UIProgressBar toward a target value. Assigning Value clamps the target to 0..1 and
 * computes a per-second step from the gap to the displayed value. Update then moves the displayed
 * value by that step each frame, clamped so it never passes the target. set jumps straight to a
 * value with no animation.
 */
using UnityEngine;

[RequireComponent (typeof (UIProgressBar))]
public class BreedingProgressBar : MonoBehaviour {
    public const float DefaultTime = 0.5f;

    private UIProgressBar bar_;
    private float value_;
    private float prevValue_;
    private float unit_; // 徐々に加算するための 数
    private float invAnimTime_; // 加算にかかる時間

    public float Value {
        get {
            return value_;
        }

        set {
            value_ = Mathf.Clamp01(value);
            // The step is the gap times 1/DefaultTime, so any change finishes in about DefaultTime
            // seconds. For example, moving from 0.2 to 0.8 gives a step of 1.2 per second.
            unit_ = (value_ - prevValue_) * invAnimTime_;
        }
    }

    /**
     * 途中で 値 が える場合 は アニメーションを えません。
     */
    public void set(float value) {
        value_ = Mathf.Clamp01(value);
        prevValue_ = value_;
        unit_ = 0.0f;
        updateProgress(value_);
    }

    private void updateProgress(float value) {
        bar_.Value = value;
    }

    // 初期化
    void Awake() {
        value_ = 0.0f;
        prevValue_ = 0.0f;
        bar_ = GetComponent<UIProgressBar>();
        unit_ = 0.0f;
        invAnimTime_ = (1.0f / DefaultTime); // アニメーションの時間は0.5秒 とする

        updateProgress(value_);
    }

    void Update() {
        // Within 0.001 of the target, the display snaps to it and stops moving.
        if (Mathf.Abs(prevValue_ - value_) < 0.001f) {
            prevValue_ = value_;
        } else if (0 < unit_) {
            prevValue_ = Mathf.Clamp(prevValue_ + unit_ * Time.deltaTime, 0.0f, value_);
        } else if (unit_ < 0) {
            prevValue_ = Mathf.Clamp(prevValue_ + unit_ * Time.deltaTime, value_, 1.0f);
        }
        updateProgress(prevValue_);
    }
}
