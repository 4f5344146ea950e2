// Stands in for PlayMaker: HutongGames.PlayMaker.FsmState, one state of an FSM: its actions and its transitions.
namespace HutongGames.PlayMaker
{
	public class FsmState
	{
		public string Name;
		public FsmStateAction[] Actions;
		public FsmTransition[] Transitions;

		public FsmState(string name, FsmStateAction[] actions, FsmTransition[] transitions)
		{
			Name = name;
			Actions = actions ?? new FsmStateAction[0];
			Transitions = transitions ?? new FsmTransition[0];
		}
	}
}
