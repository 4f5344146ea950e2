// Stands in for DOTween: DG.Tweening.DOVirtual, tweens of a plain value and the easing maths.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOVirtual
	{
		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			return new Tweener(null, duration, () => e => onVirtualUpdate(from + (to - from) * e));
		}

		/// <summary>
		/// The value between from and to at lifetimePercentage (0 to 1) of the way, eased.
		/// </summary>
		public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
		{
			float t = Mathf.Clamp01(lifetimePercentage);
			float e;
			switch (easeType)
			{
				case Ease.Linear:
					e = t;
					break;
				case Ease.InSine:
					e = 1f - (float)Math.Cos(t * Math.PI / 2);
					break;
				case Ease.OutSine:
					e = (float)Math.Sin(t * Math.PI / 2);
					break;
				case Ease.InOutSine:
					e = -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
					break;
				case Ease.InQuad:
					e = t * t;
					break;
				case Ease.InOutQuad:
					e = t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
					break;
				case Ease.InCubic:
					e = t * t * t;
					break;
				case Ease.OutCubic:
					e = 1f - (1f - t) * (1f - t) * (1f - t);
					break;
				case Ease.InOutCubic:
					e = t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
					break;
				default:
					// OutQuad, also for Unset.
					e = 1f - (1f - t) * (1f - t);
					break;
			}
			return from + (to - from) * e;
		}

		public static float EasedValue(float from, float to, float lifetimePercentage, AnimationCurve easeCurve)
		{
			return from + (to - from) * easeCurve.Evaluate(Mathf.Clamp01(lifetimePercentage));
		}
	}
}
