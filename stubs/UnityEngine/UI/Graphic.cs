// Stands in for the Unity engine: UnityEngine.UI.Graphic, the base of UI graphics: colour kept, nothing drawn.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}
}
