// Stand-in for UnityEngine.Renderer (Unity engine): holds its material; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material sharedMaterial { get; set; }

		/// <summary>This renderer's own copy of the shared material, made on first use, as in Unity.</summary>
		public Material material
		{
			get
			{
				if (ownMaterial == null)
				{
					ownMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
					sharedMaterial = ownMaterial;
				}
				return ownMaterial;
			}
			set { ownMaterial = sharedMaterial = value; }
		}

		Material ownMaterial;
	}
}
