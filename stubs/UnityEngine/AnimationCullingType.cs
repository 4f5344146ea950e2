// Stands in for the Unity engine: UnityEngine.AnimationCullingType, when an off-screen Animation still plays.
namespace UnityEngine
{
	public enum AnimationCullingType
	{
		AlwaysAnimate = 0
	}
}
