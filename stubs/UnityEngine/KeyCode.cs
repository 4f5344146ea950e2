// Stands in for the Unity engine: UnityEngine.KeyCode, the keys the game asks for.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		A = 97,
		D = 100,
		S = 115,
		W = 119
	}
}
