// Stands in for the Unity engine: UnityEngine.Events.UnityAction, a listener of a UnityEvent.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
