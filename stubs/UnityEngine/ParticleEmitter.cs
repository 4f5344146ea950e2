// Stands in for the Unity engine: UnityEngine.ParticleEmitter, the legacy particle emitter: its emit switch kept, no particles.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}
}
