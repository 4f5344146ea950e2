// Stands in for the Unity engine: what a scene or an asset file would hold. Not a Unity type; internal.
// Scenes and prefabs can't be read here, so each serialized reference (public or [SerializeField]) of a
// Component or GameObject type that a loaded scene's component leaves null gets a blank placeholder object (of
// a texture or material type a blank one, a material drawing a blank texture), and a placeholder object answers GetComponent with a blank component of the
// asked type and Find with a blank child of that name. As Unity's
// loading does, null serialized arrays and lists become empty (or as long as the player says the scene holds
// them), strings "", serializable classes new.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholder
	{
		internal const int SceneDepth = 3;

		// The scripts on the root objects that the player's scene builders made, by type: a reference of such a
		// type is that object (the one the scene would have wired), not a blank copy.
		static readonly Dictionary<Type, Component> sSceneScripts = new Dictionary<Type, Component>();

		// The lengths of the serialized arrays that scenes and prefabs hold, by "Class.field" (the player fills it
		// as the scenes hold them); any other serialized array is empty.
		internal static readonly Dictionary<string, int> sArrayLengths = new Dictionary<string, int>();

		// The clips that a prefab's Animation holds, in order, by its object's name (the player fills it as the
		// prefabs hold them); any other blank Animation holds none until a clip is asked for by name.
		internal static readonly Dictionary<string, string[]> sClips = new Dictionary<string, string[]>();

		// The values that a prefab's script holds in a field, by "Class.field" (the player fills it as the prefabs
		// hold them; a Func<GameObject, object> gives the value for the script's object); any other field keeps its
		// initializer's value.
		internal static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();
		// A blank object standing for an asset (a prefab): outside the world until instantiated.
		internal static GameObject Asset(string name)
		{
			GameObject go = new GameObject(name, -1);
			go.mPlaceholder = true;
			go.mDepth = SceneDepth;
			return go;
		}

		// A child that the player builds into a placeholder object, as the scene or prefab holds it.
		internal static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name, parent.mScene);
			go.mPlaceholder = true;
			go.mDepth = Math.Max(parent.mDepth - 1, 0);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		// A scene object's array slot of a serializable class: its objects stand at the root under one of the slot's
		// name, each in a blank parent of its own (as a panel's parts sit in their frames).
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<GameObject, object> sPanels = new System.Runtime.CompilerServices.ConditionalWeakTable<GameObject, object>();

		static GameObject Panel(GameObject owner, string name)
		{
			GameObject go = new GameObject(name, owner.transform.root.gameObject.mScene);
			go.mPlaceholder = true;
			go.mDepth = owner.mDepth;
			go.mOwner = owner;
			sPanels.Add(go, null);
			return go;
		}

		// The blank parents made below: each stands at the root of its scene.
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<GameObject, object> sParents = new System.Runtime.CompilerServices.ConditionalWeakTable<GameObject, object>();

		// A placeholder that a scene's script holds stands for an object of that scene, which sits under a parent:
		// asked for, a blank parent takes its place at the root.
		internal static void Parent(GameObject go)
		{
			object made;
			if (sParents.TryGetValue(go, out made)) {
				return;
			}
			GameObject parent = new GameObject(go.name + "Parent", go.mScene);
			parent.mPlaceholder = true;
			parent.mDepth = go.mDepth;
			parent.mOwner = go.mOwner;
			sParents.Add(parent, null);
			go.transform.SetParent(parent.transform, false);
		}

		// Fills the components of a freshly loaded scene's objects.
		internal static void FillScene(IEnumerable<GameObject> roots)
		{
			foreach (GameObject root in roots) {
				foreach (Component c in root.mComponents) {
					if (!root.mPlaceholder && !(c is Transform)) {
						sSceneScripts[c.GetType()] = c;
					}
				}
			}
			foreach (GameObject root in roots) {
				foreach (GameObject go in root.transform.Subtree()) {
					foreach (Component c in go.mComponents.ToArray()) {
						if (!(c is Transform)) {
							Fill(c, go, SceneDepth);
						}
					}
				}
			}
		}

		// The blank component that a placeholder object gives for GetComponent.
		internal static Component Blank(GameObject go, Type type)
		{
			// Unity holds no bare Collider, only one of a shape: a blank box stands for it.
			if (type == typeof(Collider)) {
				type = typeof(BoxCollider);
			}
			// the script of a scene's root object: the placeholder stands for that object (an engine component,
			// such as a camera, is the placeholder's own)
			Component live;
			if (type.Assembly != typeof(Object).Assembly && sSceneScripts.TryGetValue(type, out live) && !live.mDestroyed) {
				return live;
			}
			Engine.sDefer++;
			Component c;
			try {
				c = go.Attach(type);
				Fill(c, go, go.mDepth);
				int materials;
				if (c is Renderer && sArrayLengths.TryGetValue("Renderer.materials", out materials)) {
					// a scene's renderer holds as many blank materials as its mesh has parts
					Material[] blank = new Material[materials];
					for (int i = 0; i < materials; i++) {
						blank[i] = new Material();
					}
					((Renderer)c).sharedMaterials = blank;
				}
				if (c is AudioSource) {
					// a sound object's prefab holds its clip, named as the prefab (a copy's clip too)
					((AudioSource)c).clip = new AudioClip { name = go.name.Replace("(Clone)", "") };
				}
				string[] clips;
				if (c is Animation && sClips.TryGetValue(go.name, out clips)) {
					foreach (string clip in clips) {
						// a second long: the race's motions loop by taking their clip's length off their time
						((Animation)c)[clip].clip.mLength = 1f;
					}
				}
				if (c is MeshCollider) {
					// a prefab's mesh collider holds its mesh
					((MeshCollider)c).sharedMesh = new Mesh { name = "" };
				}
			} finally {
				Engine.sDefer--;
			}
			Engine.Refresh(go);
			return c;
		}

		// The children of a placeholder that a script of it finds by their type, as many as the player says the
		// prefab holds ("Script.Type"): each a blank child with a blank component of the type.
		internal static bool Children(GameObject go, Type type)
		{
			int length = 0;
			foreach (Component c in go.mComponents.ToArray()) {
				if (sArrayLengths.TryGetValue(c.GetType().Name + "." + type.Name, out length)) {
					break;
				}
			}
			for (int i = 0; i < length; i++) {
				Transform child = go.transform.BlankChild(type.Name + i);
				if (child != null) {
					child.gameObject.GetComponent(type);
				}
			}
			return length > 0;
		}

		static void Fill(object target, GameObject owner, int depth)
		{
			for (Type t = target.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				if (t.Assembly == typeof(Object).Assembly) {
					continue;
				}
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || !Object.IsSerialized(f)) {
						continue;
					}
					object given;
					if (sValues.TryGetValue(target.GetType().Name + "." + f.Name, out given)) {
						Func<GameObject, object> of = given as Func<GameObject, object>;
						f.SetValue(target, of != null ? of(owner) : given);
						continue;
					}
					object old = f.GetValue(target);
					int length;
					if (f.FieldType.IsArray && (old == null || ((Array)old).Length == 0) && sArrayLengths.TryGetValue(t.Name + "." + f.Name, out length)) {
						old = Array.CreateInstance(f.FieldType.GetElementType(), length);
						f.SetValue(target, old);
					}
					IList list = old as IList;
					if (list != null && !(old is Array) && list.Count == 0 && sArrayLengths.TryGetValue(t.Name + "." + f.Name, out length)) {
						// a list that the player sized as the scene holds it, a placeholder a slot
						for (int i = 0; i < length; i++) {
							list.Add(Make(f.FieldType.GetGenericArguments()[0], f.Name, owner, depth));
						}
					}
					Array sized = old as Array;
					if (sized != null) {
						// an array that the player sized as the scene holds it: its empty slots filled, each named by its index
						for (int i = 0; i < sized.Length; i++) {
							object slot = sized.GetValue(i);
							if (slot == null) {
								// a slot of a serializable class holds its objects under one of its own, named by its index
								Type element = f.FieldType.GetElementType();
								bool group = element.IsClass && !typeof(Object).IsAssignableFrom(element) && element != typeof(string);
								sized.SetValue(Make(element, f.Name + i, !group ? owner : owner.mPlaceholder ? Child(owner, f.Name + i) : Panel(owner, f.Name + i), depth), i);
							} else if (slot.GetType().IsValueType && slot.GetType().IsSerializable && !slot.GetType().IsPrimitive && !slot.GetType().IsEnum
									&& slot.GetType().Assembly != typeof(object).Assembly && slot.GetType().Assembly != typeof(Object).Assembly && depth > 0) {
								// a serializable struct holds what the scene gives its fields
								Fill(slot, owner, depth - 1);
								sized.SetValue(slot, i);
							}
						}
					}
					if (old != null) {
						// a serializable class that the initializer made holds what the scene gives its fields
						Type ot = old.GetType();
						if (ot.IsClass && ot.IsSerializable && !(old is Object) && ot.Assembly != typeof(object).Assembly && !(old is Delegate) && !(old is Array) && depth > 0) {
							Nested(old, owner, depth);
						}
						continue;
					}
					object v = Make(f.FieldType, f.Name, owner, depth);
					if (v != null) {
						f.SetValue(target, v);
					}
				}
			}
		}

		// A serializable class is part of the object that holds it (its fields take no level of their own), filled
		// as deep in such classes as Unity serializes them.
		static int sNesting;

		static void Nested(object target, GameObject owner, int depth)
		{
			if (sNesting >= 10) {
				return;
			}
			sNesting++;
			try {
				Fill(target, owner, depth);
			} finally {
				sNesting--;
			}
		}

		// Unity keeps an array or list of a type it doesn't serialize (a plain class without [Serializable]) as the
		// field's initializer left it.
		static bool Serializable(Type element)
		{
			return element.IsPrimitive || element.IsEnum || element == typeof(string) || typeof(Object).IsAssignableFrom(element)
				|| element.Assembly == typeof(Object).Assembly || element.IsSerializable;
		}

		static object Make(Type type, string name, GameObject owner, int depth)
		{
			if (type == typeof(string)) {
				return "";
			}
			if (type == typeof(AnimationCurve)) {
				return new AnimationCurve();	// a curve the scene holds, without keys
			}
			if (type.IsArray) {
				return Serializable(type.GetElementType()) ? Array.CreateInstance(type.GetElementType(), 0) : null;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				return Serializable(type.GetGenericArguments()[0]) ? Activator.CreateInstance(type) : null;
			}
			if ((typeof(Texture).IsAssignableFrom(type) && !type.IsAbstract) || type == typeof(Material)) {
				// a texture or material asset the scene names: blank, named as the reference (a material drawing a
				// blank texture of that name)
				Object texture = Resources.Blank(type);
				texture.name = name;
				if (texture is Material) {
					((Material)texture).mainTexture = (Texture)Make(typeof(Texture2D), name, owner, depth);
				}
				return texture;
			}
			bool component = typeof(Component).IsAssignableFrom(type);
			Component live;
			if (component && sSceneScripts.TryGetValue(type, out live) && !live.mDestroyed) {
				return live;
			}
			if (component || type == typeof(GameObject)) {
				// a child of a scene object named as the reference is the object the scene wired
				Transform child = owner.mPlaceholder ? null : owner.transform.Find(name);
				if (child != null) {
					return component ? (object)child.GetComponent(type) : child.gameObject;
				}
				if (depth <= 0 || (component && type.IsAbstract)) {
					return null;
				}
				GameObject go = new GameObject(name, owner.mPlaceholder ? owner.mScene : owner.transform.root.gameObject.mScene);
				go.mPlaceholder = true;
				go.mDepth = depth - 1;
				object panel;
				if (sPanels.TryGetValue(owner, out panel)) {
					go.transform.SetParent(Child(owner, name + "Parent").transform, false);
				} else if (owner.mPlaceholder) {
					go.transform.SetParent(owner.transform, false);
				} else {
					go.mOwner = owner;
				}
				return component ? (object)Blank(go, type) : go;
			}
			if (!typeof(Object).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly && type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type)
					&& type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null && depth > 0) {
				object o = Activator.CreateInstance(type, true);
				Nested(o, owner, depth);
				return o;
			}
			return null;
		}
	}
}
