// Stands in for the Unity engine: UnityEngine.Animation, legacy animation: states by name and their play state kept, nothing moves.
// Clips can't be read from the scene or prefab, so a state is made, with a blank clip, the first time a name is asked for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		public AnimationCullingType cullingType;
		readonly List<AnimationState> mStates = new List<AnimationState>();

		AnimationState Find(string name)
		{
			foreach (AnimationState s in mStates) {
				if (s.name == name) {
					return s;
				}
			}
			return null;
		}

		AnimationState State(string name)
		{
			AnimationState s = Find(name);
			if (s == null) {
				s = new AnimationState();
				s.name = name;
				s.clip = clip != null && clip.name == name ? clip : new AnimationClip();
				s.clip.name = name;
				s.wrapMode = wrapMode;
				mStates.Add(s);
			}
			return s;
		}

		public AnimationState this[string name] {
			get { return State(name); }
		}

		public IEnumerator GetEnumerator()
		{
			return mStates.GetEnumerator();
		}

		public AnimationClip GetClip(string name)
		{
			return State(name).clip;
		}

		public bool isPlaying {
			get {
				foreach (AnimationState s in mStates) {
					if (s.enabled) {
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.enabled;
		}

		// Plays the default clip.
		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = State(animation);
			foreach (AnimationState other in mStates) {
				if (other != s && other.layer == s.layer) {
					other.enabled = false;
					other.time = 0f;
				}
			}
			s.time = 0f;
			s.enabled = true;
			s.weight = 1f;
			return true;
		}

		// Nothing is blended, so a cross-fade switches at once.
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			Play(animation, mode);
		}

		// With no clip data to wait for, a queued clip starts at once.
		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			Play(animation);
			return State(animation);
		}

		public void Stop()
		{
			foreach (AnimationState s in mStates) {
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if (s != null) {
				s.enabled = false;
				s.time = 0f;
			}
		}

		// Applies the current poses; nothing moves here.
		public void Sample()
		{
		}
	}
}
