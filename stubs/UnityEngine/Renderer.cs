// Stand-in for UnityEngine.Renderer and TrailRenderer (Unity engine): nothing is drawn; a renderer
// holds its enabled flag and material, and a trail its lifetime in seconds.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		Material shared = new Material();
		bool ownCopy;

		public Material sharedMaterial { get { return shared; } set { shared = value; ownCopy = false; } }

		/// <summary>As in Unity, the first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (!ownCopy && shared != null)
				{
					shared = new Material(shared) { name = shared.name + " (Instance)" };
					ownCopy = true;
				}
				return shared;
			}
			set { shared = value; ownCopy = true; }
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}
}
