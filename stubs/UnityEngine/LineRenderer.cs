// Stands in for the Unity engine: UnityEngine.LineRenderer, a line renderer: its points kept (two to start, as in Unity), nothing drawn.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		Vector3[] mPositions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			mPositions[index] = position;
		}
	}
}
