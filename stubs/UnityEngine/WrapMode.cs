// Stands in for the Unity engine: UnityEngine.WrapMode, how an animation or curve goes on past its end.
namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}
}
