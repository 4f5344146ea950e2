// Stands in for the Unity engine: UnityEngine.Sprite, a sprite asset; nothing is drawn from it.
namespace UnityEngine
{
	public class Sprite : Object
	{
	}
}
