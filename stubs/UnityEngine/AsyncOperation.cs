// Stands in for the Unity engine: UnityEngine.AsyncOperation, a load that a coroutine can wait for.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		bool mDone;

		public bool isDone {
			get { return Finished; }
		}

		internal virtual bool Finished {
			get { return mDone; }
		}

		internal void Done()
		{
			mDone = true;
		}
	}
}
