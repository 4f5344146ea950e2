// Stands in for PlayMaker: HutongGames.PlayMaker.Fsm, a state machine of states that run actions.
// Start enters the start state; Event follows the active state's transition of that name at once (exit
// actions, enter the next state's actions); Update runs the unfinished actions; when every action of the
// active state has finished, the FSM sends FINISHED itself.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		public FsmState[] States = new FsmState[] { new FsmState("State 1", null, null) };
		public string StartState = "State 1";
		public FsmVariables Variables = new FsmVariables();

		public GameObject Owner { get; internal set; }
		public FsmState ActiveState { get; private set; }

		public void Start()
		{
			foreach (FsmState state in States)
			{
				foreach (FsmStateAction action in state.Actions)
				{
					action.Fsm = this;
					action.State = state;
				}
			}
			EnterState(FindState(StartState));
		}

		public void Stop()
		{
			if (ActiveState != null)
			{
				ExitState();
				ActiveState = null;
			}
		}

		public void Update()
		{
			FsmState state = ActiveState;
			if (state == null)
			{
				return;
			}
			foreach (FsmStateAction action in state.Actions)
			{
				if (!action.finished)
				{
					action.OnUpdate();
				}
				if (ActiveState != state)
				{
					return;
				}
			}
			CheckFinished(state);
		}

		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent != null)
			{
				Event(fsmEvent.Name);
			}
		}

		public void Event(string eventName)
		{
			if (ActiveState == null || string.IsNullOrEmpty(eventName))
			{
				return;
			}
			foreach (FsmTransition transition in ActiveState.Transitions)
			{
				if (transition.EventName == eventName)
				{
					FsmState next = FindState(transition.ToState);
					if (next != null)
					{
						ExitState();
						EnterState(next);
					}
					return;
				}
			}
		}

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null)
			{
				return null;
			}
			return ownerDefault.GameObject != null ? ownerDefault.GameObject : Owner;
		}

		FsmState FindState(string name)
		{
			foreach (FsmState state in States)
			{
				if (state.Name == name)
				{
					return state;
				}
			}
			return null;
		}

		void EnterState(FsmState state)
		{
			ActiveState = state;
			if (state == null)
			{
				return;
			}
			foreach (FsmStateAction action in state.Actions)
			{
				action.finished = false;
			}
			foreach (FsmStateAction action in state.Actions)
			{
				action.OnEnter();
				if (ActiveState != state)
				{
					return;
				}
			}
			CheckFinished(state);
		}

		void ExitState()
		{
			foreach (FsmStateAction action in ActiveState.Actions)
			{
				action.OnExit();
			}
		}

		void CheckFinished(FsmState state)
		{
			foreach (FsmStateAction action in state.Actions)
			{
				if (!action.finished)
				{
					return;
				}
			}
			Event(FsmEvent.Finished);
		}
	}
}
