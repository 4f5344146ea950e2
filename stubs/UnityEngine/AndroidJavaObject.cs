// Stands in for the Unity engine: UnityEngine.AndroidJavaObject, a Java object of the Android device. There
// is no Java here: each call is logged and gives an empty value (0, false, "", an empty array, or a new blank
// Java object standing for the returned one). Two of the device's services answer: the image picker
// (openPluginImagePicker) picks a blank picture, PickedSize pixels square, and tells the game as UnitySendMessage
// does ("handle" with "pick", to the root objects that take it: no code names the object), getImage* give it; the
// push service's (un)registerInBackground answers the object and method given with "" (done), getRegistrationId
// gives the device's id. A Java class that a plug-in stand-in stands for (a class of the same full name) takes
// the calls that it has a method for.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string mClassName;
		const int PickedSize = 128;
		readonly object mStandIn;

		public AndroidJavaObject(string className, params object[] args) : this(className)
		{
			Debug.Log("Android: new " + className + "(" + string.Join(", ", args) + ")");
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type standIn = a.GetType(className);
				if (standIn != null) {
					mStandIn = Activator.CreateInstance(standIn);
					break;
				}
			}
		}

		// A class, or an object that a call returned.
		internal AndroidJavaObject(string name)
		{
			mClassName = name;
		}

		public void Call(string methodName, params object[] args)
		{
			Log(methodName, args);
			MethodInfo m = mStandIn != null ? mStandIn.GetType().GetMethod(methodName) : null;
			if (m != null) {
				m.Invoke(mStandIn, args);
			} else if (methodName == "registerInBackground" || methodName == "unregisterInBackground") {
				GameObject receiver = GameObject.Find((string)args[0]);
				if (receiver != null) {
					receiver.SendMessage((string)args[1], "");
				}
			}
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Log(methodName, args);
			MethodInfo m = mStandIn != null ? mStandIn.GetType().GetMethod(methodName) : null;
			return m != null ? (T)m.Invoke(mStandIn, args) : Answer<T>(methodName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Log(methodName, args);
			if (methodName == "openPluginImagePicker") {
				foreach (GameObject go in Engine.sObjects.ToArray()) {
					if (!go.mDestroyed && go.activeInHierarchy && go.transform.parent == null) {
						Engine.Message(go, "handle", "pick");
					}
				}
			}
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Log(methodName, args);
			return Answer<T>(methodName);
		}

		public T Get<T>(string fieldName)
		{
			Log(fieldName, null);
			return Empty<T>(fieldName);
		}

		public T GetStatic<T>(string fieldName)
		{
			Log(fieldName, null);
			return Empty<T>(fieldName);
		}

		public void Dispose()
		{
		}

		void Log(string member, object[] args)
		{
			Debug.Log("Android: " + mClassName + "." + member + (args != null ? "(" + string.Join(", ", args) + ")" : ""));
		}

		static T Answer<T>(string member)
		{
			switch (member) {
			case "getImageWidth":
			case "getImageHeight":
				return (T)(object)PickedSize;
			case "getImageRowBytes":
				return (T)(object)(PickedSize * 4);
			case "getImageRawBytes":
				return (T)(object)new byte[PickedSize * PickedSize * 4];
			case "getRegistrationId":
				return (T)(object)"device-registration-id";
			}
			return Empty<T>(member);
		}

		static T Empty<T>(string member)
		{
			Type t = typeof(T);
			if (t == typeof(string)) {
				return (T)(object)"";
			}
			if (t.IsArray) {
				return (T)(object)Array.CreateInstance(t.GetElementType(), 0);
			}
			if (t == typeof(AndroidJavaObject)) {
				return (T)(object)new AndroidJavaObject(member + "()");
			}
			return default(T);
		}
	}
}
