// Stands in for the Unity engine: UnityEngine.SpriteRenderer, a sprite renderer: sprite and colour kept, nothing drawn.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
