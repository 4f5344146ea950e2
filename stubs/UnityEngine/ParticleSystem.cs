// Stands in for the Unity engine: UnityEngine.ParticleSystem, a particle system: settings and play state kept, no particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public float startLifetime = 5f;
		bool mPlaying;
		bool mPaused;

		public bool isPlaying {
			get { return mPlaying; }
		}

		public bool isStopped {
			get { return !mPlaying && !mPaused; }
		}

		public void Play()
		{
			mPlaying = true;
			mPaused = false;
		}

		public void Pause()
		{
			mPaused = mPlaying || mPaused;
			mPlaying = false;
		}

		public void Stop()
		{
			mPlaying = false;
			mPaused = false;
		}
	}
}
