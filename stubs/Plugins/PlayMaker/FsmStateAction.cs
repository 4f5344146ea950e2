// Stands in for PlayMaker: HutongGames.PlayMaker.FsmStateAction, the base of the actions a state runs.
// The Fsm calls OnEnter when the state is entered, OnUpdate every frame until the action calls Finish,
// and OnExit when the state is left.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class FsmStateAction
	{
		internal bool finished;

		public Fsm Fsm { get; internal set; }
		public FsmState State { get; internal set; }

		public GameObject Owner
		{
			get { return Fsm != null ? Fsm.Owner : null; }
		}

		public virtual void Reset()
		{
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnUpdate()
		{
		}

		public virtual void OnExit()
		{
		}

		public void Finish()
		{
			finished = true;
		}

		public void LogWarning(string text)
		{
			Debug.LogWarning(GetType().Name + ": " + text);
		}

		protected static void Destroy(Object obj)
		{
			Object.Destroy(obj);
		}

		protected static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Object.Instantiate(original, position, rotation);
		}
	}
}
