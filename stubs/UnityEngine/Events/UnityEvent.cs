// Stands in for the Unity engine: UnityEngine.Events.UnityEvent, an event with listeners (a UI button's click).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<UnityAction> mListeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			mListeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in mListeners.ToArray()) {
				call();
			}
		}
	}
}
