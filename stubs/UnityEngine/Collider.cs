// Stand-in for UnityEngine.Collider (Unity engine): no physics; only its enabled flag is kept.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	// Unity's BoxCollider: no physics; it keeps its size (1,1,1 until set, as in Unity).
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}
}
