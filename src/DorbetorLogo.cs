/*
 * Shows a full-screen logo through a frame-driven state machine. proc_ holds the current step and
 * Update calls it: fade-in, a fixed display period, fade-out, then a short wait before the object
 * destroys itself. The fades tint GUI.color between black and white while OnGUI draws the texture.
 * onFinishDelegate_ fires once, at the end of the display period or on an early startFadeOut;
 * onDestroyed_ fires just before destruction.
 */
using UnityEngine;

public class DorbetorLogo : MonoBehaviour {
    public enum State
    {
        FadeIn,
        Proc,
        FadeOut
    }

    public Texture2D texture_;
    Rect rect_;
    /// <summary>
    /// Counted in frames, not seconds: procShow adds 1 per Update.
    /// </summary>
    const int ShowCount = 60;
    const float FadeTime = 0.2f;

    float count_ = 0.0f;

    const float InvFadeTime = 1.0f / FadeTime;

    public delegate void OnFinishDelegate();
    public OnFinishDelegate onFinishDelegate_;

    public delegate void OnDestroyed();
    public OnDestroyed onDestroyed_;

    Color color_;

    delegate void UpdateProc();
    UpdateProc proc_;

    /// <summary>
    /// Compares the delegate against method groups; both procFadeOut and procFinish report FadeOut.
    /// </summary>
    public State getState()
    {
        if (proc_ == procFadeIn)
            return State.FadeIn;
        if (proc_ == procShow)
            return State.Proc;

        return State.FadeOut;
    }

	// Use this for initialization
	void Awake () {
        onFinishDelegate_ = null;
        onDestroyed_ = null;
	}

    void Start()
    {
        // Covers the whole screen; ScaleToFit in OnGUI keeps the texture's aspect ratio inside it.
        rect_.Set(0, 0, Screen.width, Screen.height);

        color_ = Color.black;
        count_ = 0.0f;
        proc_ = procFadeIn;
    }

	// Update is called once per frame
	void Update () {
        proc_();
    }

    void OnGUI()
    {
        GUI.color = color_;
        GUI.DrawTexture(rect_, texture_, ScaleMode.ScaleToFit, false);
    }

    void OnDestroy()
    {
        // Restores the global GUI tint so later GUI drawing is not left dimmed.
        GUI.color = Color.white;
    }

    void procShow()
    {
        count_ += 1.0f;

        if (count_ > ShowCount)
        {
            if (onFinishDelegate_ != null)
            {
                onFinishDelegate_();
                // Cleared after the call so startFadeOut cannot fire it a second time.
                onFinishDelegate_ = null;
            }

            count_ = 0.0f;
            proc_ = procFadeOut;
        }
    }

    void procFadeIn()
    {
        count_ += Time.deltaTime;
        // Example: 0.1 s into the fade gives 0.1 * 5 = 0.5, mid grey; Lerp clamps at 1.
        float w = Mathf.Lerp(0.0f, 1.0f, count_ * InvFadeTime);
        color_.r = color_.g = color_.b = w;

        if (count_ > FadeTime)
        {
            count_ = 0.0f;
            proc_ = procShow;
        }
    }

    public void startFadeOut() {
        if (onFinishDelegate_ != null)
        {
            onFinishDelegate_();
            onFinishDelegate_ = null;
        }

        count_ = 0.0f;
        // Works from any state and restarts the fade-out at full brightness, even during fade-in.
        proc_ = procFadeOut;
    }

    void procFadeOut()
    {
        count_ += Time.deltaTime;
        float w = Mathf.Lerp(1.0f, 0.0f, count_ * InvFadeTime);
        color_.r = color_.g = color_.b = w;

        if (count_ > FadeTime)
        {
            count_ = 0.0f;
            proc_ = procFinish;
        }
    }

    void procFinish()
    {
        count_ += 1.0f;
        // Waits 11 frames after the fade-out before notifying and destroying.
        if (count_ > 10)
        {
            if (onDestroyed_ != null)
                onDestroyed_();

            UnityEngine.Object.Destroy (this.gameObject);
        }
    }
}
