// Stands in for the Unity engine: UnityEngine.GameObject, a node of the scene tree holding components.
// A placeholder object (standing for an object of a scene or an asset that can't be read) answers
// GetComponent with a blank component of the asked type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal Transform mTransform;
		internal bool mActiveSelf = true;
		internal bool mPlaceholder;
		internal int mDepth;			// a placeholder's components get placeholders this many levels deep
		internal GameObject mOwner;		// a placeholder at the root lives as long as the object it was made for
		internal int mScene;			// scene handle; 0 = kept on load, -1 = asset (not in the world)

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, Engine.sScene)
		{
		}

		internal GameObject(string name, int scene)
		{
			this.name = name;
			mScene = scene;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (scene >= 0) {
				Engine.sObjects.Add(this);
			}
		}

		public GameObject gameObject {
			get { return this; }
		}

		public Transform transform {
			get { return mTransform; }
		}

		public bool activeSelf {
			get { return mActiveSelf; }
		}

		public bool activeInHierarchy {
			get {
				for (Transform t = mTransform; t != null; t = t.mParent) {
					if (!t.mGameObject.mActiveSelf) {
						return false;
					}
				}
				return mScene >= 0 && !mDestroyed;
			}
		}

		public bool GetActive()
		{
			return mActiveSelf;
		}

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) {
				return;
			}
			mActiveSelf = value;
			Engine.Refresh(this);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform child in mTransform.mChildren.ToArray()) {
				child.gameObject.SetActiveRecursively(state);
			}
			SetActive(state);
		}

		// ---- components ----

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		// Adds the component (after the ones it requires, unless it is a copy), without Awake.
		internal Component Attach(Type type, bool requirements = true)
		{
			foreach (RequireComponent r in requirements ? type.GetCustomAttributes(typeof(RequireComponent), true) : new object[0]) {
				if (GetComponent(r.mType) == null) {
					Attach(r.mType);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = this;
			if (c is Transform) {
				mTransform.Replace((Transform)c);
			} else {
				mComponents.Add(c);
			}
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			if (mPlaceholder) {
				// a placeholder stands for an object of the scene: what is added to it is as blank as what it holds
				return Placeholder.Blank(this, componentType);
			}
			Component c = Attach(componentType);
			Engine.Refresh(this);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents) {
				if (!c.mDestroyed && type.IsInstanceOfType(c)) {
					return c;
				}
			}
			if (mPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) {
				return Placeholder.Blank(this, type);
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in mComponents) {
				if (!c.mDestroyed && c.GetType().Name == type) {
					return c;
				}
			}
			if (mPlaceholder) {
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					Type t = a.GetType(type);
					if (t != null) {
						return GetComponent(t);
					}
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in mComponents) {
				if (!c.mDestroyed && c is T) {
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) {
				return null;
			}
			Component c = GetComponent(type);
			if (c != null) {
				return c;
			}
			// below, only what the objects hold: a blank child answers no search with a blank of its own
			foreach (GameObject g in mTransform.Subtree()) {
				if (g != this && g.activeInHierarchy) {
					foreach (Component held in g.mComponents) {
						if (!held.mDestroyed && type.IsInstanceOfType(held)) {
							return held;
						}
					}
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			if (list.Count == 0 && mPlaceholder && Placeholder.Children(this, typeof(T))) {
				Collect(list, includeInactive);
			}
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) {
				return;
			}
			list.AddRange(GetComponents<T>());
			foreach (Transform child in mTransform.mChildren) {
				child.gameObject.Collect(list, includeInactive);
			}
		}

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		public void SendMessage(string methodName, object value)
		{
			if (!Engine.Message(this, methodName, value)) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// ---- finding ----

		// "name" finds an active object of that name anywhere; "A/B" an object B under A; "/A/B" starts at a root.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.sObjects) {
				if (go.mDestroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) {
					continue;
				}
				Transform t = go.mTransform;
				int i = parts.Length - 2;
				for (; i >= 0; i--) {
					t = t.mParent;
					if (t == null || t.name != parts[i]) {
						break;
					}
				}
				if (i < 0 && (!rooted || t.mParent == null)) {
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.sObjects) {
				if (!go.mDestroyed && go.activeInHierarchy && go.tag == tag) {
					list.Add(go);
				}
			}
			return list.ToArray();
		}
	}
}
