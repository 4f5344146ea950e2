// Stands in for the Unity engine: UnityEngine.Object, the base of every engine object.
// A destroyed object compares equal to null, as in Unity. Instantiate copies a GameObject tree with its
// components' serialized fields; references into the copied tree point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string mName;
		internal bool mDestroyed;

		public string name {
			get {
				Component c = this as Component;
				return c != null && c.mGameObject != null ? c.mGameObject.name : mName;
			}
			set {
				Component c = this as Component;
				if (c != null && c.mGameObject != null) {
					c.mGameObject.name = value;
				} else {
					mName = value;
				}
			}
		}

		public HideFlags hideFlags { get; set; }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.mDestroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) {
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Reference equality only, so a destroyed object's Equals(null) is false here, unlike
		/// Unity, where Equals follows the same null rule as ==.
		/// </summary>
		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Clone(original, parent, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, null, true, position, rotation);
		}

		static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null) {
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>(), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject src = go != null ? go : comp.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			Engine.sDefer++;
			GameObject root;
			try {
				root = CopyTree(src, map);
				foreach (KeyValuePair<Object, Object> pair in map) {
					if (pair.Key is Component && !(pair.Key is Transform)) {
						CopyFields(pair.Key, pair.Value, map, pair.Key.GetType().Assembly == typeof(Object).Assembly);
					}
				}
			} finally {
				Engine.sDefer--;
			}
			root.name = src.name + "(Clone)";
			if (root.mPlaceholder) {
				// a prefab is whole: its copy's blank components get placeholders as deep as a scene's
				root.mDepth = Placeholder.SceneDepth;
			}
			if (parent != null) {
				root.transform.SetParent(parent, false);
			}
			if (placed) {
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			Engine.Refresh(root);
			return go != null ? (Object)root : map[comp];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name);
			map[src] = dst;
			dst.mActiveSelf = src.mActiveSelf;
			dst.mPlaceholder = src.mPlaceholder;
			dst.mDepth = src.mDepth;
			dst.tag = src.tag;
			dst.layer = src.layer;
			Transform st = src.transform;
			if (st.GetType() != typeof(Transform)) {
				dst.Attach(st.GetType(), false);
				foreach (FieldInfo f in st.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					f.SetValue(dst.transform, f.GetValue(st));
				}
			}
			dst.transform.localPosition = st.localPosition;
			dst.transform.localRotation = st.localRotation;
			dst.transform.localScale = st.localScale;
			map[st] = dst.transform;
			foreach (Component c in src.mComponents) {
				if (c is Transform || c.mDestroyed) {
					continue;
				}
				Component n = dst.Attach(c.GetType(), false);
				if (c is Behaviour) {
					((Behaviour)n).mEnabled = ((Behaviour)c).mEnabled;
				}
				map[c] = n;
			}
			foreach (Transform child in st.mChildren) {
				GameObject copy = CopyTree(child.gameObject, map);
				copy.transform.SetParent(dst.transform, false);
			}
			return dst;
		}

		// Copies the serialized fields (all fields for the engine's own types); objects of the copied tree are
		// replaced by their copies, arrays, lists and serializable classes are copied deeply.
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool allFields)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || (!allFields && !IsSerialized(f))) {
						continue;
					}
					f.SetValue(dst, CopyValue(f.GetValue(src), map, allFields));
				}
			}
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsStatic) {
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, bool shallow)
		{
			// A null value stays null in the copy here, even in a field of a serializable class,
			// which Unity's Instantiate fills with a new instance.
			if (v == null) {
				return null;
			}
			Object o = v as Object;
			if (o != null) {
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			// A delegate in a public field is carried over to the copy here, while Unity
			// serializes no delegates, so its copy keeps what the field's initializer gave.
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) {
				return v;
			}
			if (v is Array) {
				Array a = (Array)((Array)v).Clone();
				if (a.Rank == 1) {
					for (int i = 0; i < a.Length; i++) {
						a.SetValue(CopyValue(a.GetValue(i), map, shallow), i);
					}
				}
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) {
					list.Add(CopyValue(e, map, shallow));
				}
				return list;
			}
			if (!shallow && t.IsSerializable && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
				object copy = Activator.CreateInstance(t, true);
				CopyFields(v, copy, map, false);
				return copy;
			}
			// Any other value, such as an object of a class without [Serializable] in a public
			// field, is shared with the original here, whereas Unity's copy keeps such a field as
			// its initializer left it.
			return v;
		}

		// ---- Destroy ----

		// The object goes at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) {
				Engine.sDestroys.Add(obj);
			}
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj)) {
				Engine.DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) {
				go = ((Component)target).gameObject;
			}
			if (go != null) {
				go.transform.root.gameObject.mScene = 0;
			}
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.sObjects) {
				if (go.mDestroyed || !go.activeInHierarchy) {
					continue;
				}
				if (type.IsInstanceOfType(go)) {
					found.Add(go);
				}
				foreach (Component c in go.mComponents) {
					if (!c.mDestroyed && type.IsInstanceOfType(c)) {
						found.Add(c);
					}
				}
			}
			if (!typeof(Object).IsAssignableFrom(type)) {
				return found.ToArray();
			}
			// as Unity's, the array is of the asked type (callers take it "as T[]")
			Object[] typed = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(typed);
			return typed;
		}
	}
}
