// Stands in for the Unity engine: UnityEngine.PlayMode, which animations Animation.Play stops.
namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0
	}
}
