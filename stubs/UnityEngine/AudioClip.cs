// Stands in for the Unity engine: UnityEngine.AudioClip, a sound clip: name and length kept, no samples.
// Clips come from assets that can't be read here, so their length is 0 unless known.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float mLength;

		public float length {
			get { return mLength; }
		}
	}
}
