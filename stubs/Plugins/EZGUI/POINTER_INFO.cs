// Stands in for the EZ GUI plug-in: POINTER_INFO, one pointer (touch or mouse) event as a control's input
// delegates get it. A delegate may set evt to NO_CHANGE to keep the control from acting on it.
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		MOVE_OFF,
		RELEASE_OFF,
		DRAG,
	}

	public INPUT_EVENT evt;
	public Ray ray;			// the pointer's ray into the scene now
	public Ray prevRay;		// and at the last event
	public Vector3 inputDelta;	// how far the pointer moved since the last event
}
