// Stands in for the Unity engine: UnityEngine.WaitUntil, a coroutine wait until the predicate is true.
using System;

namespace UnityEngine
{
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> mPredicate;

		public WaitUntil(Func<bool> predicate)
		{
			mPredicate = predicate;
		}

		public override bool keepWaiting {
			get { return !mPredicate(); }
		}
	}
}
