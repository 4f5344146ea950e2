// Stands in for the Unity engine: UnityEngine.RuntimePlatform (values as the game's UNITY_RUNTIME_PLATFORM).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}
}
