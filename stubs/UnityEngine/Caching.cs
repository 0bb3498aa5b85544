// Stand-in for UnityEngine.Caching (Unity engine): the cache of downloaded asset bundles. This
// build downloads none, so the cache is always empty and cleaning it succeeds.
namespace UnityEngine
{
	public static class Caching
	{
		public static bool CleanCache() { return true; }
	}
}
