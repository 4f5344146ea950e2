// Stands in for the Unity engine: UnityEngine.AnimationBlendMode, how an animation state mixes with others.
namespace UnityEngine
{
	public enum AnimationBlendMode
	{
		Blend = 0
	}
}
