// Stand-in for UnityEngine.Collider2D (Unity engine): a 2D collider; no physics runs, so triggers
// fire only when a caller sends OnTriggerEnter2D.
namespace UnityEngine
{
	public class Collider2D : Behaviour { }
}
