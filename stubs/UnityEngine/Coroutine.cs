// Stands in for the Unity engine: UnityEngine.Coroutine, a running coroutine that a MonoBehaviour started.
// It runs to its first yield at once; the frame loop resumes it when what it yielded is done:
// null next frame, WaitForSeconds after that much game time, WaitForEndOfFrame at the end of the frame,
// a WWW or AsyncOperation when isDone, an IEnumerator or Coroutine when it has finished.
using System;
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour mOwner;
		internal readonly IEnumerator mRoutine;
		internal bool mDone;
		object mWait;
		int mFrame;
		float mUntil;
		bool mEndOfFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			mOwner = owner;
			mRoutine = routine;
		}

		internal bool Ready(bool endOfFrame)
		{
			if (mEndOfFrame) {
				return endOfFrame && Time.frameCount >= mFrame;
			}
			if (endOfFrame || Time.frameCount <= mFrame) {
				return false;
			}
			if (mWait is WaitForSeconds) {
				return Time.time >= mUntil;
			}
			if (mWait is Coroutine) {
				return ((Coroutine)mWait).mDone;
			}
			if (mWait is AsyncOperation) {
				return ((AsyncOperation)mWait).isDone;
			}
			return true;
		}

		internal void Resume()
		{
			bool more;
			try {
				more = mRoutine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (!more) {
				mDone = true;
				return;
			}
			mWait = mRoutine.Current;
			mFrame = Time.frameCount;
			mEndOfFrame = mWait is WaitForEndOfFrame;
			if (mEndOfFrame && Engine.sEndOfFrame) {
				mFrame++;
			}
			if (mWait is WaitForSeconds) {
				mUntil = Time.time + ((WaitForSeconds)mWait).mSeconds;
			} else if (mWait is IEnumerator) {
				Coroutine child = new Coroutine(mOwner, (IEnumerator)mWait);
				Engine.sCoroutines.Add(child);
				child.Resume();
				mWait = child;
			}
		}
	}
}
