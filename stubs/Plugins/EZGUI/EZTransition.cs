// Stands in for the EZ GUI plug-in: EZTransition, the animations a control or panel runs on a change of state
// (a panel's bringing in or dismissal); its end delegates are told when it has ended. Its animations come with
// the scene, which can't be read here, so a transition ends as it starts.
public class EZTransition
{
	public delegate void OnTransitionEndDelegate(EZTransition transition);

	OnTransitionEndDelegate endDelegate;

	public void AddTransitionEndDelegate(OnTransitionEndDelegate del)
	{
		endDelegate += del;
	}

	public void Start()
	{
		End();
	}

	// An animation of the transition has ended.
	public void OnAnimEnd(EZAnimation anim)
	{
		End();
	}

	void End()
	{
		if (endDelegate != null) {
			endDelegate(this);
		}
	}
}
