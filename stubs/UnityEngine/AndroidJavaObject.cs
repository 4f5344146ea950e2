// Stands in for the Unity engine: UnityEngine.AndroidJavaObject, a Java object of the Android device. There
// is no Java here: each call is logged and gives an empty value (0, false, "", an empty array, or a new blank
// Java object standing for the returned one); a Java class that a plug-in stand-in stands for (a class of the same
// full name) takes the calls that it has a method for.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string mClassName;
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
			}
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Log(methodName, args);
			MethodInfo m = mStandIn != null ? mStandIn.GetType().GetMethod(methodName) : null;
			return m != null ? (T)m.Invoke(mStandIn, args) : Empty<T>(methodName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Log(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Log(methodName, args);
			return Empty<T>(methodName);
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
