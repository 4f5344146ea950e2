// Stands in for the Unity engine: UnityEngine.AnimationClip, an animation clip: name and length kept, no curves.
// Clip data can't be read here, so a clip's length is 0 unless known.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		internal float mLength;

		public float length {
			get { return mLength; }
		}
	}
}
