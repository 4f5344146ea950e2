// Stands in for the Unity engine: UnityEngine.AnimationState, the play state of one clip in an Animation.
// Time runs on from the moment the state was set going (game time times speed); a clip that neither
// loops nor clamps stops after its end.
namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public AnimationBlendMode blendMode;
		public int layer;
		public float weight;
		public WrapMode wrapMode;
		bool mEnabled;
		float mTime;
		float mSpeed = 1f;
		float mStamp;	// game time when mTime was taken

		void Advance()
		{
			if (mEnabled) {
				mTime += (Time.time - mStamp) * mSpeed;
				if (wrapMode == WrapMode.Default && (mTime > length || mTime < 0f)) {
					mEnabled = false;
					mTime = 0f;
				}
			}
			mStamp = Time.time;
		}

		public float length {
			get { return clip != null ? clip.length : 0f; }
		}

		public float time {
			get { Advance(); return mTime; }
			set { Advance(); mTime = value; }
		}

		public float normalizedTime {
			get { return length > 0f ? time / length : 0f; }
		}

		public float speed {
			get { return mSpeed; }
			set { Advance(); mSpeed = value; }
		}

		public bool enabled {
			get { Advance(); return mEnabled; }
			set { Advance(); mEnabled = value; }
		}
	}
}
