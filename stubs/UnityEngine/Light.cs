// Stands in for the Unity engine: UnityEngine.Light, a light: its intensity kept, nothing is lit.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public float intensity = 1f;
	}
}
