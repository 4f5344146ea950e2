// Stands in for the Unity engine: UnityEngine.Compass. The device has none: it can be switched on and off
// and points north.
namespace UnityEngine
{
	public class Compass
	{
		public bool enabled;

		public float magneticHeading {
			get { return 0f; }
		}
	}
}
