// Stands in for the Unity engine: UnityEngine.Animator, the Mecanim animator: parameters and speed kept, nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;
		List<string> mNames = new List<string>();
		List<bool> mValues = new List<bool>();

		public void SetBool(string name, bool value)
		{
			int i = mNames.IndexOf(name);
			if (i < 0) {
				mNames.Add(name);
				mValues.Add(value);
			} else {
				mValues[i] = value;
			}
		}

		// No state machine runs to use the trigger up, so it stays set.
		public void SetTrigger(string name)
		{
			SetBool(name, true);
		}
	}
}
