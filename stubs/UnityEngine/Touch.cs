// Stands in for the Unity engine: UnityEngine.Touch, one finger on the screen.
namespace UnityEngine
{
	public struct Touch
	{
		internal Vector2 mPosition;
		internal TouchPhase mPhase;
		internal int mTapCount;

		public Vector2 position {
			get { return mPosition; }
		}

		public TouchPhase phase {
			get { return mPhase; }
		}

		public int tapCount {
			get { return mTapCount; }
		}
	}
}
