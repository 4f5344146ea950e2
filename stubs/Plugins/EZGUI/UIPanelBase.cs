// Stands in for the EZ GUI plug-in: UIPanelBase, a group of controls shown and hidden together. Bringing it in
// shows its object and runs its bring-in transition; dismissing it runs its dismiss transition and hides its object.
using UnityEngine;

public abstract class UIPanelBase : MonoBehaviour
{
	public int index;

	readonly EZTransitionList mTransitions = new EZTransitionList(new EZTransition[] { new EZTransition(), new EZTransition() });

	public EZTransitionList Transitions {
		get { return mTransitions; }
	}

	public virtual void BringIn()
	{
		gameObject.SetActive(true);
		mTransitions.list[0].Start();
	}

	public virtual void Dismiss()
	{
		mTransitions.list[1].Start();
		gameObject.SetActive(false);
	}
}
