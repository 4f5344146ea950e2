// Stands in for the Unity engine: UnityEngine.AudioSource, a sound player: clip, volume and play state kept, nothing is heard.
// A sound plays from Play until Stop, or until its clip's length has passed when it doesn't loop.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		bool mPlaying;
		float mStart;	// real time the clip starts (later than now while delayed)

		float Now {
			get { return Time.realtimeSinceStartup; }
		}

		public float time {
			get { return mPlaying ? Mathf.Max(0f, Now - mStart) : 0f; }
			set { mStart = Now - value; }
		}

		public bool isPlaying {
			get {
				if (mPlaying && !loop && clip != null && Now - mStart >= clip.length) {
					mPlaying = false;
				}
				return mPlaying;
			}
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			mPlaying = clip != null;
			mStart = Now + delay;
		}

		// A one-shot plays beside the source's own clip and leaves its state alone.
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
		}

		public void Stop()
		{
			mPlaying = false;
		}
	}
}
