// Stands in for PlayMaker: HutongGames.PlayMaker.FsmTransition, an event of a state and the state it leads to.
namespace HutongGames.PlayMaker
{
	public class FsmTransition
	{
		public string EventName;
		public string ToState;

		public FsmTransition(string eventName, string toState)
		{
			EventName = eventName;
			ToState = toState;
		}
	}
}
