// Stands in for the Unity engine: UnityEngine.AssetBundle, a downloaded pack of assets. Its file can't be
// read here: the bundle is blank and holds no asset (LoadAsset gives null, so callers fall back to Resources).
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal AssetBundle()
		{
		}

		public Object LoadAsset(string name)
		{
			return null;
		}

		public Object LoadAsset(string name, Type type)
		{
			return null;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			Destroy(this);
		}
	}
}
