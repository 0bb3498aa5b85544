// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset.
namespace UnityEngine
{
	public class ScriptableObject : Object { }
}
