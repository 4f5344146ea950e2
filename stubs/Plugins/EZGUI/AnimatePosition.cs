// Stands in for the EZ GUI plug-in: AnimatePosition, an animation that moves an object (its local position) to
// or by a point, eased by an interpolator.
using UnityEngine;

public class AnimatePosition : EZAnimation
{
	GameObject mSubject;
	Vector3 mStart;
	Vector3 mDelta;
	Vector3 mDest;
	Interpolator mInterpolator;

	public AnimatePosition()
	{
		type = ANIM_TYPE.AnimatePosition;
	}

	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		AnimatePosition anim = (AnimatePosition)EZAnimator.instance.GetAnimation(ANIM_TYPE.AnimatePosition);
		anim.Start(sub, mode, dest, interp, dur, delay, startDel, del);
		return anim;
	}

	public void Start(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		mSubject = sub;
		m_mode = mode;
		mDest = dest;
		mInterpolator = interp != null ? interp : GetInterpolator(EASING_TYPE.Linear);
		duration = dur;
		m_wait = delay;
		startDelegate = startDel;
		completedDelegate = del;
		StartCommon();
		EZAnimator.instance.AddAnimation(this);
	}

	public override object GetSubject()
	{
		return mSubject;
	}

	// The move starts from where the object is when the delay ends.
	protected override void WaitDone()
	{
		if (mSubject != null) {
			mStart = mSubject.transform.localPosition;
			mDelta = m_mode == ANIM_MODE.To ? mDest - mStart : mDest;
		}
		base.WaitDone();
	}

	protected override void DoAnim()
	{
		if (mSubject == null) {
			_stop();
			return;
		}
		mSubject.transform.localPosition = new Vector3(
			mInterpolator(timeElapsed, mStart.x, mDelta.x, interval),
			mInterpolator(timeElapsed, mStart.y, mDelta.y, interval),
			mInterpolator(timeElapsed, mStart.z, mDelta.z, interval));
	}
}
