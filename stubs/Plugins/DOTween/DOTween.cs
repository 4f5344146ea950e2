// Stands in for DOTween: DG.Tweening.DOTween, makes sequences and keeps the playing tweens, which a hidden
// runner object moves on every frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> sTweens = new List<Tween>();
		static DOTweenRunner sRunner;

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		/// <summary>
		/// Kills every tween without completing it; no OnComplete is called.
		/// </summary>
		public static int KillAll()
		{
			int count = sTweens.Count;
			foreach (Tween t in sTweens)
			{
				t.isKilled = true;
			}
			sTweens.Clear();
			return count;
		}

		internal static void Add(Tween tween)
		{
			sTweens.Add(tween);
			if (sRunner == null)
			{
				GameObject go = new GameObject("[DOTween]");
				go.hideFlags = HideFlags.HideAndDontSave;
				Object.DontDestroyOnLoad(go);
				sRunner = go.AddComponent<DOTweenRunner>();
			}
		}

		internal static void Remove(Tween tween)
		{
			sTweens.Remove(tween);
		}

		/// <summary>
		/// Kills the tweens whose target is the given object, first moving them to their end when complete
		/// is set.
		/// </summary>
		internal static int Kill(object target, bool complete)
		{
			int count = 0;
			foreach (Tween t in sTweens.ToArray())
			{
				if (t.target != null && t.target.Equals(target) && !t.isKilled)
				{
					if (complete)
					{
						t.Goto(t.duration);
					}
					t.isKilled = true;
					sTweens.Remove(t);
					count++;
				}
			}
			return count;
		}

		internal static void Update()
		{
			foreach (Tween t in sTweens.ToArray())
			{
				if (t.isKilled || !t.isPlaying)
				{
					continue;
				}
				float dt = t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
				t.Goto(t.elapsed + dt);
				if (t.isComplete)
				{
					t.isKilled = true;
					sTweens.Remove(t);
				}
			}
		}
	}
}
