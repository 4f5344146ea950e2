// Stands in for the EZ GUI plug-in: EZAnimation, the base of its animations. An animation waits its delay (then
// its start delegate is told), runs for its duration stepped by EZAnimator each frame (DoAnim sets the subject
// from timeElapsed), and at its end tells its completion delegate. Stop takes it to its end at once. Also the
// easing functions (time, start, delta, duration) that animations and the game use.
using UnityEngine;

public abstract class EZAnimation
{
	// Each value names the class of the animation (EZAnimator.GetAnimation makes one of that class).
	public enum ANIM_TYPE
	{
		AnimatePosition,
		PunchSprite,
	}

	public enum ANIM_MODE
	{
		To,		// to the value given
		By,		// by the value given from where the subject is
	}

	public enum EASING_TYPE
	{
		Linear,
		ExponentialOut,
		Spring,
	}

	public delegate void CompletionDelegate(EZAnimation anim);
	public delegate float Interpolator(float time, float start, float delta, float duration);

	public ANIM_TYPE type;
	public bool pingPong;
	public bool restartOnRepeat;
	public float repeatDelay;

	protected ANIM_MODE m_mode;
	protected float duration;
	protected float m_wait;			// delay left before the animation runs
	protected float interval;		// the length of a run
	protected float timeElapsed;
	protected CompletionDelegate startDelegate;
	protected CompletionDelegate completedDelegate;

	bool mRunning;
	bool mWaitDone;

	public abstract object GetSubject();

	// Starts the animation on an object from a transition's settings; false if this kind can't be.
	public virtual bool Start(GameObject sub, AnimParams parms)
	{
		return false;
	}

	protected abstract void DoAnim();

	protected void StartCommon()
	{
		timeElapsed = 0f;
		interval = duration;
		mWaitDone = false;
		mRunning = true;
	}

	protected virtual void WaitDone()
	{
		mWaitDone = true;
		if (startDelegate != null) {
			startDelegate(this);
		}
	}

	// Moves the animation on by time seconds; false once it has ended.
	public bool Step(float time)
	{
		if (!mRunning) {
			return false;
		}
		if (!mWaitDone) {
			m_wait -= time;
			if (m_wait > 0f) {
				return true;
			}
			time = -m_wait;
			m_wait = 0f;
			WaitDone();
		}
		timeElapsed = Mathf.Min(timeElapsed + time, interval);
		DoAnim();
		if (mRunning && timeElapsed >= interval) {
			_end();
		}
		return mRunning;
	}

	// Ends the animation at once, its subject set as at its end.
	public void Stop()
	{
		if (!mRunning) {
			return;
		}
		if (!mWaitDone) {
			WaitDone();
		}
		timeElapsed = interval;
		DoAnim();
		if (mRunning) {
			_end();
		}
	}

	public virtual void _end()
	{
		mRunning = false;
		if (completedDelegate != null) {
			completedDelegate(this);
		}
	}

	// Ends the animation where it is, telling no one.
	protected void _stop()
	{
		mRunning = false;
	}

	public static Interpolator GetInterpolator(EASING_TYPE easing)
	{
		switch (easing) {
		case EASING_TYPE.ExponentialOut:
			return expOut;
		case EASING_TYPE.Spring:
			return spring;
		default:
			return Linear;
		}
	}

	static float Linear(float time, float start, float delta, float duration)
	{
		return duration <= 0f ? start + delta : start + delta * time / duration;
	}

	public static float expOut(float time, float start, float delta, float duration)
	{
		if (time >= duration) {
			return start + delta;
		}
		return start + delta * (1f - Mathf.Pow(2f, -10f * time / duration));
	}

	// Overshoots the end and swings back to it, the swings dying away.
	public static float spring(float time, float start, float delta, float duration)
	{
		if (time >= duration) {
			return start + delta;
		}
		float t = time / duration;
		return start + delta * (1f - Mathf.Cos(t * Mathf.PI * 4.5f) * Mathf.Exp(-6f * t));
	}

	// Falls to the end and bounces on it, each bounce lower.
	public static float bounceOut(float time, float start, float delta, float duration)
	{
		if (time >= duration) {
			return start + delta;
		}
		float t = time / duration;
		float f;
		if (t < 1f / 2.75f) {
			f = 7.5625f * t * t;
		} else if (t < 2f / 2.75f) {
			t -= 1.5f / 2.75f;
			f = 7.5625f * t * t + 0.75f;
		} else if (t < 2.5f / 2.75f) {
			t -= 2.25f / 2.75f;
			f = 7.5625f * t * t + 0.9375f;
		} else {
			t -= 2.625f / 2.75f;
			f = 7.5625f * t * t + 0.984375f;
		}
		return start + delta * f;
	}

	// A punch over value 0 to 1: a swing out by amplitude that dies away to 0.
	public static float punch(float amplitude, float value)
	{
		if (value <= 0f || value >= 1f) {
			return 0f;
		}
		return amplitude * Mathf.Exp(-5f * value) * Mathf.Sin(value * Mathf.PI * 4f);
	}
}
