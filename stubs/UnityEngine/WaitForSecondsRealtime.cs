// Stands in for the Unity engine: UnityEngine.WaitForSecondsRealtime, a coroutine wait of unscaled time.
namespace UnityEngine
{
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float mUntil;

		public WaitForSecondsRealtime(float time)
		{
			mUntil = Time.realtimeSinceStartup + time;
		}

		public override bool keepWaiting {
			get { return Time.realtimeSinceStartup < mUntil; }
		}
	}
}
