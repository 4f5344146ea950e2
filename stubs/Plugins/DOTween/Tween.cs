// Stands in for DOTween: DG.Tweening.Tween, the base of tweens and sequences.
// A tween plays by itself from the frame after it is made, moved on by the frame time (unscaled time when
// SetUpdate(true)), calls OnComplete when it reaches its end, and is then killed. A tween put into a
// sequence is moved by the sequence instead.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal object target;
		internal bool isIndependentUpdate;
		internal Ease ease = Ease.Unset;
		internal AnimationCurve easeCurve;
		internal TweenCallback onComplete;
		internal float duration;
		internal float elapsed;
		internal bool isPlaying = true;
		internal bool isComplete;
		internal bool isKilled;
		internal bool isNested;

		/// <summary>
		/// Moves the tween to the given time from its start, setting its value and calling OnComplete on
		/// reaching the end.
		/// </summary>
		internal void Goto(float time)
		{
			if (isKilled || isComplete)
			{
				return;
			}
			elapsed = Math.Min(time, duration);
			Apply(elapsed);
			if (elapsed >= duration)
			{
				isComplete = true;
				if (onComplete != null)
				{
					onComplete();
				}
			}
		}

		internal abstract void Apply(float time);

		internal float Evaluate(float time)
		{
			float t = duration > 0f ? time / duration : 1f;
			if (easeCurve != null)
			{
				return easeCurve.Evaluate(t);
			}
			return DOVirtual.EasedValue(0f, 1f, t, ease);
		}
	}
}
