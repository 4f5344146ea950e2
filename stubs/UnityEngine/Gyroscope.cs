// Stands in for the Unity engine: UnityEngine.Gyroscope. The device has none (SystemInfo.supportsGyroscope
// is false): it can be switched on and off and reports no rotation.
namespace UnityEngine
{
	public class Gyroscope
	{
		public bool enabled;

		public Vector3 rotationRate {
			get { return Vector3.zero; }
		}
	}
}
