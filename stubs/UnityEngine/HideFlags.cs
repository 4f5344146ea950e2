// Stands in for the Unity engine: UnityEngine.HideFlags (kept, without effect).
namespace UnityEngine
{
	public enum HideFlags
	{
		None = 0,
		HideAndDontSave = 61
	}
}
