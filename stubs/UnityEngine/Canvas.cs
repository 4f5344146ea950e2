// Stands in for the Unity engine: UnityEngine.Canvas, the UI canvas: its camera kept, nothing drawn.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}
}
