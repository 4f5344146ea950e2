/*
 * Base of the tutorial scripts that a PlayMaker FSM on the same object drives through
 * ActionProxy. callStart binds the FSM, so that send works before the first proxied state.
 */
public class TutorialBase : PlayMakerCustom.ActionBase
{
	public virtual void callStart()
	{
		PlayMakerFSM fsm = GetComponent<PlayMakerFSM>();
		if (fsm != null) {
			Fsm = fsm.Fsm;
		}
	}
}
