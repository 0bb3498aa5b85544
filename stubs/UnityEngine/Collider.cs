// Stand-in for UnityEngine.Collider (Unity engine): no physics; only its enabled flag is kept.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
}
