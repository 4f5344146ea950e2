// Stands in for the Unity engine: UnityEngine.SceneManagement.SceneManager, loading scenes by name.
// Scenes can't be read from files here: the player registers, for each scene name, a builder that creates
// the scene's objects (Register, internal). A load happens at the start of the next frame: Single destroys
// every object not kept with DontDestroyOnLoad, Additive adds to what is there. After the builder ran,
// serialized references left null get placeholders, then Awake and OnEnable run on the active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		sealed class Load
		{
			internal string mName;
			internal LoadSceneMode mMode;
			internal AsyncOperation mOperation;
		}

		static readonly Dictionary<string, Action> sTable = new Dictionary<string, Action>();
		static readonly List<Load> sPending = new List<Load>();
		static int sLastScene = 1;
		internal static readonly List<string> sLoaded = new List<string>();	// names of the loaded scenes, in order

		internal static void Register(string name, Action build)
		{
			sTable[name] = build;
		}

		internal static bool isLoading {
			get { return sPending.Count > 0; }
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			LoadSceneAsync(sceneName, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			Load load = new Load();
			load.mName = sceneName;
			load.mMode = mode;
			load.mOperation = new AsyncOperation();
			sPending.Add(load);
			return load.mOperation;
		}

		internal static void ProcessLoads()
		{
			while (sPending.Count > 0) {
				Load load = sPending[0];
				sPending.RemoveAt(0);
				LoadNow(load.mName, load.mMode);
				load.mOperation.Done();
			}
		}

		// Loads at once (the player's first scene, tests).
		internal static void LoadNow(string name, LoadSceneMode mode)
		{
			Action build;
			if (!sTable.TryGetValue(name, out build)) {
				Debug.LogWarning("Scene '" + name + "' is not in the player's scene table; it loads empty.");
			}
			if (mode == LoadSceneMode.Single) {
				foreach (GameObject go in Roots()) {
					if (go.mScene != 0 && go.mOwner == null) {
						Engine.DestroyNow(go);
					}
				}
				foreach (GameObject go in Roots()) {
					if (go.mScene != 0 && !go.mOwner) {
						Engine.DestroyNow(go);
					}
				}
				sLoaded.Clear();
				Time.LevelLoaded();
			}
			sLoaded.Add(name);
			int previous = Engine.sScene;
			int scene = ++sLastScene;
			Engine.sScene = scene;
			Engine.sDefer++;
			try {
				if (build != null) {
					build();
				}
				Placeholder.FillScene(Roots().FindAll(go => go.mScene == scene));
			} catch (Exception e) {
				Debug.LogException(e);
			} finally {
				Engine.sDefer--;
			}
			if (mode == LoadSceneMode.Additive) {
				Engine.sScene = previous;
			}
			foreach (GameObject go in Roots()) {
				if (go.mScene == scene) {
					Engine.Refresh(go);
				} else if (go.activeInHierarchy) {
					// the objects kept from before hear that a level was loaded
					Engine.Message(go, "OnLevelWasLoaded", scene);
				}
			}
		}

		static List<GameObject> Roots()
		{
			return Engine.sObjects.FindAll(go => !go.mDestroyed && go.transform.mParent == null);
		}
	}
}
