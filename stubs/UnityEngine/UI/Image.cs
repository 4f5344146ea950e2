// Stands in for the Unity engine: UnityEngine.UI.Image, a UI image: its sprite kept.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		public Sprite sprite;
	}
}
