/*
 * Fires state machine events on the assigned Fsm, either by Event enum value or by raw event name.
 */
using UnityEngine;

namespace PlayMakerCustom
{
	public abstract class ActionBase : MonoBehaviour
	{
		protected enum Event {
			ok,
			cancel,
			error,

			not_yet,
			already,

			num
		}

		public HutongGames.PlayMaker.Fsm Fsm { set; get; }

		/// <summary>
		/// send indexes this by enum value, so order must match the enum; num has no entry.
		/// </summary>
		protected static readonly string[] EventNames = new string[] {
			Event.ok.ToString(),
			Event.cancel.ToString(),
			Event.error.ToString(),

			Event.not_yet.ToString(),
			Event.already.ToString(),
		};

		protected ActionBase()
		{}
		protected void send(Event ev)
		{
			Fsm.Event(EventNames[(int)ev]);
		}
		public void send(string ev)
		{
			Fsm.Event(ev);
		}
	}
}
