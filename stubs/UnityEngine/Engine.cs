// Stands in for the Unity engine: the player loop. Not a Unity type; internal, called by the player
// (stubs/UnityPlayer) and the tests. Step runs one frame: pending scene loads, FixedUpdate, Start, Update,
// coroutines and Invoke, LateUpdate, end-of-frame coroutines, then the destroys of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Engine
	{
		internal sealed class Invocation
		{
			internal readonly MonoBehaviour mOwner;
			internal readonly string mName;
			internal readonly float mTime;

			internal Invocation(MonoBehaviour owner, string name, float time)
			{
				mOwner = owner;
				mName = name;
				mTime = time;
			}
		}

		const float FixedStep = 0.02f;
		const int Awake = 0, Start = 1, Update = 2, LateUpdate = 3, FixedUpdate = 4, OnEnable = 5, OnDisable = 6, OnDestroy = 7, OnApplicationPause = 8, OnApplicationQuit = 9;
		static readonly string[] sMessages = { "Awake", "Start", "Update", "LateUpdate", "FixedUpdate", "OnEnable", "OnDisable", "OnDestroy", "OnApplicationPause", "OnApplicationQuit" };
		static readonly Dictionary<Type, MethodInfo[]> sMethods = new Dictionary<Type, MethodInfo[]>();

		internal static readonly List<GameObject> sObjects = new List<GameObject>();
		internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static readonly List<Invocation> sInvokes = new List<Invocation>();
		internal static readonly List<Object> sDestroys = new List<Object>();
		internal static int sScene = 1;		// scene that new objects go to
		internal static int sDefer;			// > 0 while a scene is built or an object copied: Awake/OnEnable wait
		internal static bool sEndOfFrame;
		static float sFixedTime;

		// ---- the frame ----

		internal static void Step(float deltaTime)
		{
			SceneManager.ProcessLoads();
			Time.Advance(deltaTime);
			sFixedTime += Time.deltaTime;
			for (int i = 0; sFixedTime >= FixedStep && i < 5; i++) {
				sFixedTime -= FixedStep;
				SendAll(FixedUpdate);
			}
			sFixedTime = Math.Min(sFixedTime, FixedStep);
			foreach (Component c in Live()) {
				if (!c.mStarted && c.mAwoken && Running(c)) {
					c.mStarted = true;
					Send(c, Start, null);
				}
			}
			SendAll(Update);
			RunCoroutines(false);
			RunInvokes();
			SendAll(LateUpdate);
			sEndOfFrame = true;
			RunCoroutines(true);
			sEndOfFrame = false;
			RunDestroys();
		}

		// Runs frames of the given length until the condition holds or the count is reached.
		internal static bool StepUntil(Func<bool> condition, int maxFrames, float deltaTime)
		{
			for (int i = 0; i < maxFrames; i++) {
				if (condition()) {
					return true;
				}
				Step(deltaTime);
			}
			return condition();
		}

		// Destroys every object, kept ones too, and drops what waits and the loaded assets (a test's fresh start).
		internal static void Reset()
		{
			foreach (GameObject go in sObjects.ToArray()) {
				if (!go.mDestroyed && go.transform.mParent == null) {
					DestroyNow(go);
				}
			}
			sCoroutines.Clear();
			sInvokes.Clear();
			sDestroys.Clear();
			Resources.Reset();
		}

		// The player's quit: OnApplicationQuit to every script.
		internal static void Quit()
		{
			foreach (Component c in Live()) {
				if (c.mAwoken) {
					Send(c, OnApplicationQuit, null);
				}
			}
		}

		internal static void Pause(bool paused)
		{
			foreach (Component c in Live()) {
				if (c.mAwoken) {
					Send(c, OnApplicationPause, paused);
				}
			}
		}

		static List<Component> Live()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in sObjects) {
				foreach (Component c in go.mComponents) {
					if (!(c is Transform)) {
						list.Add(c);
					}
				}
			}
			return list;
		}

		static bool Running(Component c)
		{
			Behaviour b = c as Behaviour;
			return !c.mDestroyed && (b == null || b.mEnabled) && c.mGameObject.activeInHierarchy;
		}

		static void SendAll(int message)
		{
			foreach (Component c in Live()) {
				if (c.mStarted && Running(c)) {
					Send(c, message, null);
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in sCoroutines.ToArray()) {
				if (!co.mDone && co.mOwner.mDestroyed) {
					co.mDone = true;
				}
				if (!co.mDone && co.Ready(endOfFrame)) {
					co.Resume();
				}
			}
			sCoroutines.RemoveAll(co => co.mDone);
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in sInvokes.ToArray()) {
				if (inv.mTime <= Time.time && sInvokes.Remove(inv) && !inv.mOwner.mDestroyed) {
					Call(inv.mOwner, inv.mName, null);
				}
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in sCoroutines) {
				if (co.mOwner == owner) {
					co.mDone = true;
				}
			}
		}

		// ---- activation: Awake, OnEnable, OnDisable ----

		internal static void Refresh(GameObject go)
		{
			if (sDefer > 0 || go.mDestroyed || go.mScene < 0) {
				return;
			}
			foreach (GameObject g in go.transform.Subtree()) {
				foreach (Component c in g.mComponents.ToArray()) {
					Refresh(c);
				}
			}
		}

		internal static void Refresh(Component c)
		{
			GameObject go = c.mGameObject;
			if (sDefer > 0 || c.mDestroyed || go.mScene < 0 || c is Transform) {
				return;
			}
			bool active = go.activeInHierarchy;
			if (active && !c.mAwoken) {
				c.mAwoken = true;
				Send(c, Awake, null);
			}
			Behaviour b = c as Behaviour;
			bool on = !c.mDestroyed && go.activeInHierarchy && (b == null || b.mEnabled);
			if (on && !c.mEnabledCalled) {
				c.mEnabledCalled = true;
				Send(c, OnEnable, null);
			} else if (!on && c.mEnabledCalled) {
				c.mEnabledCalled = false;
				Send(c, OnDisable, null);
			}
			if (!go.activeInHierarchy && c is MonoBehaviour) {
				StopCoroutines((MonoBehaviour)c);
			}
		}

		// ---- destroying ----

		static void RunDestroys()
		{
			while (sDestroys.Count > 0) {
				Object obj = sDestroys[0];
				sDestroys.RemoveAt(0);
				if (obj) {
					DestroyNow(obj);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null) {
				// as in Unity, each component is told before any goes, so OnDestroy still finds its siblings
				List<GameObject> tree = new List<GameObject>(go.transform.Subtree());
				foreach (GameObject g in tree) {
					foreach (Component c in g.mComponents.ToArray()) {
						TellDestroy(c);
					}
				}
				foreach (GameObject g in tree) {
					foreach (Component c in g.mComponents.ToArray()) {
						DestroyComponent(c);
					}
					g.mDestroyed = true;
					sObjects.Remove(g);
				}
				Transform t = go.transform;
				if (t.mParent != null) {
					t.mParent.mChildren.Remove(t);
				}
				// the placeholders at the root made for a destroyed object go with it
				foreach (GameObject owned in sObjects.FindAll(o => (object)o.mOwner != null && o.mOwner.mDestroyed && o.transform.mParent == null)) {
					if (!owned.mDestroyed) {
						DestroyNow(owned);
					}
				}
			} else if (comp != null) {
				if (comp is Transform) {
					Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
					return;
				}
				DestroyComponent(comp);
				comp.mGameObject.mComponents.Remove(comp);
			} else {
				obj.mDestroyed = true;
			}
		}

		// OnDisable and OnDestroy, once
		static void TellDestroy(Component c)
		{
			if (c.mDestroyed || c.mDestroyTold) {
				return;
			}
			c.mDestroyTold = true;
			if (c.mEnabledCalled) {
				c.mEnabledCalled = false;
				Send(c, OnDisable, null);
			}
			if (c.mAwoken) {
				Send(c, OnDestroy, null);
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.mDestroyed) {
				return;
			}
			TellDestroy(c);
			c.mDestroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				StopCoroutines(mb);
				sInvokes.RemoveAll(i => i.mOwner == mb);
			}
		}

		// ---- messages by reflection ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) {
						return m;
					}
				}
			}
			return null;
		}

		static void Send(Component c, int message, object arg)
		{
			MethodInfo[] methods;
			Type type = c.GetType();
			if (!sMethods.TryGetValue(type, out methods)) {
				methods = new MethodInfo[sMessages.Length];
				for (int i = 0; i < methods.Length; i++) {
					methods[i] = FindMethod(type, sMessages[i]);
				}
				sMethods[type] = methods;
			}
			if (methods[message] != null) {
				Invoke(c, methods[message], arg);
			}
		}

		static void Invoke(Component c, MethodInfo m, object arg)
		{
			object result;
			try {
				result = m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (result is IEnumerator && mb != null) {
				mb.StartCoroutine((IEnumerator)result);
			}
		}

		// Calls the method of that name on the component; false when it has none.
		internal static bool Call(Component c, string name, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null || (m.GetParameters().Length == 1 && arg == null && m.GetParameters()[0].ParameterType.IsValueType)) {
				return false;
			}
			Invoke(c, m, arg);
			return true;
		}

		// SendMessage: every script of the object that has the method receives it.
		internal static bool Message(GameObject go, string name, object arg)
		{
			bool received = false;
			foreach (Component c in go.mComponents.ToArray()) {
				if (c is MonoBehaviour && !c.mDestroyed) {
					received |= Call(c, name, arg);
				}
			}
			return received;
		}
	}
}
