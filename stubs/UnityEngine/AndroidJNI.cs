// Stands in for the Unity engine: UnityEngine.AndroidJNI, the Java native interface. No Java runs here, so
// no Java exception is ever pending.
using System;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		public static IntPtr ExceptionOccurred()
		{
			return IntPtr.Zero;
		}

		public static void ExceptionClear()
		{
		}

		public static void ExceptionDescribe()
		{
		}
	}
}
