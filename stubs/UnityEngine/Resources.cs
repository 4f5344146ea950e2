// Stands in for the Unity engine: UnityEngine.Resources, the assets built into the player.
// The only asset files are the text and data files of the player's Resources folder (sFolder): a TextAsset is
// read from <path>.bytes or <path>.txt there. Else Load gives a blank placeholder of the asked type (a
// GameObject when no type is asked, or what the player says the folder holds), the same object for the same path
// and type, and never null.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();
		internal static string sFolder;

		// What the asset folders hold, by path prefix (the player fills it): an untyped load there gives a blank of
		// that type, as the asset file would be.
		internal static readonly Dictionary<string, Type> sFolderTypes = new Dictionary<string, Type>();

		public static Object Load(string path)
		{
			foreach (KeyValuePair<string, Type> folder in sFolderTypes) {
				if (path.StartsWith(folder.Key)) {
					return Load(path, folder.Value);
				}
			}
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object asset;
			if (sLoaded.TryGetValue(key, out asset) && asset) {
				return asset;
			}
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject)) {
				asset = Placeholder.Asset(name);
			} else if (typeof(Component).IsAssignableFrom(systemTypeInstance)) {
				asset = Placeholder.Asset(name).GetComponent(systemTypeInstance);
			} else if (systemTypeInstance == typeof(TextAsset) && (asset = ReadFile(path)) != null) {
				asset.name = name;
			} else {
				asset = Blank(systemTypeInstance);
				asset.name = name;
				if (systemTypeInstance == typeof(TextAsset)) {
					return asset;	// a data file not there is looked for again next time
				}
			}
			sLoaded[key] = asset;
			return asset;
		}

		// Forgets the loaded assets (Engine.Reset: a new start reads the files again).
		internal static void Reset()
		{
			sLoaded.Clear();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Done();
			return op;
		}

		static TextAsset ReadFile(string path)
		{
			foreach (string ext in new string[] { ".bytes", ".txt" }) {
				string file = sFolder != null ? System.IO.Path.Combine(sFolder, path + ext) : null;
				if (file != null && System.IO.File.Exists(file)) {
					return new TextAsset(System.IO.File.ReadAllBytes(file));
				}
			}
			return null;
		}

		// A new object of the type as an asset file would give it: the parameterless constructor when there is one.
		internal static Object Blank(Type type)
		{
			try {
				return (Object)Activator.CreateInstance(type, true);
			} catch (MissingMethodException) {
				return (Object)RuntimeHelpers.GetUninitializedObject(type);
			}
		}
	}
}
