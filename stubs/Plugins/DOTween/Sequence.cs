// Stands in for DOTween: DG.Tweening.Sequence, tweens, intervals and callbacks laid on one timeline.
// Append puts an entry at the end of the timeline, Join at the start of the entry added before it.
using System.Collections.Generic;

namespace DG.Tweening
{
	public class Sequence : Tween
	{
		class Entry
		{
			public float start;
			public Tween tween;
			public TweenCallback callback;
			public bool called;
		}

		readonly List<Entry> entries = new List<Entry>();
		float lastStart;

		internal Sequence()
		{
			DOTween.Add(this);
		}

		internal void AddTween(Tween tween, bool isJoin)
		{
			float start = isJoin ? lastStart : duration;
			lastStart = start;
			tween.isNested = true;
			DOTween.Remove(tween);
			if (start + tween.duration > duration)
			{
				duration = start + tween.duration;
			}
			AddEntry(start, tween, null);
		}

		internal void AddInterval(float interval)
		{
			lastStart = duration;
			duration += interval;
		}

		internal void AddCallback(TweenCallback callback)
		{
			lastStart = duration;
			AddEntry(duration, null, callback);
		}

		void AddEntry(float start, Tween tween, TweenCallback callback)
		{
			Entry entry = new Entry();
			entry.start = start;
			entry.tween = tween;
			entry.callback = callback;
			// Kept in timeline order, so a frame that passes several entries runs them in order.
			int i = entries.Count;
			while (i > 0 && entries[i - 1].start > start)
			{
				i--;
			}
			entries.Insert(i, entry);
		}

		internal override void Apply(float time)
		{
			foreach (Entry entry in entries.ToArray())
			{
				if (isKilled)
				{
					return;
				}
				if (time < entry.start)
				{
					continue;
				}
				if (entry.tween != null)
				{
					entry.tween.Goto(time - entry.start);
				}
				else if (!entry.called)
				{
					entry.called = true;
					entry.callback();
				}
			}
		}
	}
}
