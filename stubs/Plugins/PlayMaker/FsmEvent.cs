// Stands in for PlayMaker: HutongGames.PlayMaker.FsmEvent, a named event that moves an FSM along a transition.
namespace HutongGames.PlayMaker
{
	public class FsmEvent
	{
		/// <summary>
		/// Sent by the FSM itself once every action of the active state has finished.
		/// </summary>
		public static readonly FsmEvent Finished = new FsmEvent("FINISHED");

		public string Name;

		public FsmEvent(string name)
		{
			Name = name;
		}
	}
}
