/*
 * Moves its transform from the current local position by a relative offset over a set time, easing
 * x and y in and out. UI input is locked from set until the move ends. At the end the transform
 * snaps exactly to start + offset, input is unlocked, the callback runs and the component removes
 * itself. set must run in the same frame the component is added: with time_ still 0, the first
 * Update goes straight to the finish branch.
 */
using UnityEngine;
using _NetTask;


public class StableMenuMover : MonoBehaviour
{
	public OnFinish onFinishDelegate_;
	private Vector3 fromPos_;
	/// <summary>
	/// A relative offset from fromPos_, not an absolute target.
	/// </summary>
	private Vector3 toDeleta_;
	private float count_;
	private AnimationCurve animX_;
	private AnimationCurve animY_;
	private float time_;
	
	void Awake()
	{
		onFinishDelegate_ = null;
		count_ = 0;
		time_ = 0;
		animX_ = null;
		animY_ = null;
	}
	
	void Update()
	{
		if (count_ < time_)
		{
			count_ += Time.deltaTime;
			// The curves return offsets from the start position, rising from 0 to the full offset
			// over time_.
			float x = animX_.Evaluate(count_);
			float y = animY_.Evaluate(count_);

			Vector3 move = transform.localPosition;
			move.x = fromPos_.x + x;
			move.y = fromPos_.y + y;
			transform.localPosition = move;
		}
		else
		{
			UIManager.instance.UnlockInput();

			// Assigning the exact end point avoids any leftover from the last curve sample.
			Vector3 ss = fromPos_ + toDeleta_;
			transform.localPosition = ss;
			
			if (onFinishDelegate_ != null)
			{
				onFinishDelegate_();
			}
			// Only this mover component is destroyed; the GameObject remains.
			Destroy(this);
		}
	}
	
	public void set(Vector3 to, float time, OnFinish onFinishDelegate)
	{
		UIManager.instance.LockInput();
		
		onFinishDelegate_ = onFinishDelegate;

		time_ = time;
		fromPos_ = transform.localPosition;

		count_ = 0;
		toDeleta_ = to;

		animX_ = AnimationCurve.EaseInOut(0, 0, time_, toDeleta_.x);
		animY_ = AnimationCurve.EaseInOut(0, 0, time_, toDeleta_.y);
	}

	public void reset(Vector3 to, float time, OnFinish onFinishDelegate)
	{
		// Unlocks first because set locks input again, which keeps a single lock outstanding.
		UIManager.instance.UnlockInput();
		this.set(to, time, onFinishDelegate);
	}
	
	public delegate void OnFinish();

}
