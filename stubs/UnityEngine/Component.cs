// Stands in for the Unity engine: UnityEngine.Component, the base of everything attached to a GameObject.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mAwoken;
		internal bool mDestroyTold;	// OnDisable and OnDestroy have been sent
		internal bool mEnabledCalled;
		internal bool mStarted;

		public GameObject gameObject {
			get { return mGameObject; }
		}

		public Transform transform {
			get { return mGameObject.mTransform; }
		}

		public string tag {
			get { return mGameObject.tag; }
			set { mGameObject.tag = value; }
		}

		/// The Camera on the same object (older scripts read it as a property).
		public Camera camera {
			get { return GetComponent<Camera>(); }
		}

		public Component GetComponent(Type type)
		{
			return mGameObject.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return mGameObject.GetComponent<T>();
		}

		public Component GetComponent(string type)
		{
			return mGameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return mGameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return mGameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return mGameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return mGameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			mGameObject.SendMessage(methodName, null);
		}

		public void SendMessage(string methodName, object value)
		{
			mGameObject.SendMessage(methodName, value);
		}
	}
}
