// Stands in for the Unity engine: UnityEngine.MonoBehaviour, the base of scripts: coroutines, Invoke, print.
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines and delayed Invoke calls go to Engine's lists; StartCoroutine resumes at once.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!mGameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Engine.sCoroutines.Add(co);
			co.Resume();
			return co;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.mOwner == this) {
				routine.mDone = true;
			}
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.sInvokes.Add(new Engine.Invocation(this, methodName, Time.time + time));
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
