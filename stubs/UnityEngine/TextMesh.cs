// Stands in for the Unity engine: UnityEngine.TextMesh, 3D text: its text and colour kept, nothing drawn.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}
}
