// Stands in for the Unity engine: UnityEngine.AudioListener, the ears of the scene: the master volume kept.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
