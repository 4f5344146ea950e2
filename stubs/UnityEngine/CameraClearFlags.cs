// Stands in for the Unity engine: UnityEngine.CameraClearFlags, what a camera clears before it draws.
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Depth = 3,
		Nothing = 4
	}
}
