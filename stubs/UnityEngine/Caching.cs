// Stands in for the Unity engine: UnityEngine.Caching, the cache of downloaded asset bundles. Nothing is
// cached here (each load reads or downloads again), so no version is cached and cleaning has nothing to do.
namespace UnityEngine
{
	public static class Caching
	{
		public static bool IsVersionCached(string url, int version)
		{
			return false;
		}

		public static bool CleanCache()
		{
			return true;
		}
	}
}
