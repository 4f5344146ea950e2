// Stands in for the Unity engine: UnityEngine.Gizmos, the editor's debug drawing; nothing is drawn here.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}
}
