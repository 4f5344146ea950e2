// Stands in for DOTween: DG.Tweening.Tweener, a tween of one value from where it is when the tween starts
// to an end value.
using System;

namespace DG.Tweening
{
	public class Tweener : Tween
	{
		/// <summary>
		/// Called when the tween starts: reads the start value and returns what sets the value for an eased
		/// position from 0 (start) to 1 (end).
		/// </summary>
		readonly Func<Action<float>> startup;
		Action<float> setter;

		internal Tweener(object target, float duration, Func<Action<float>> startup)
		{
			this.target = target;
			this.duration = duration;
			this.startup = startup;
			DOTween.Add(this);
		}

		internal override void Apply(float time)
		{
			if (setter == null)
			{
				setter = startup();
			}
			setter(Evaluate(time));
		}
	}
}
