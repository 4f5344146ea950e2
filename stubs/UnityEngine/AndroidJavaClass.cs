// Stands in for the Unity engine: UnityEngine.AndroidJavaClass, a Java class of the Android device, for its
// static members (logged, empty values: see AndroidJavaObject).
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
