// Stand-in for Unity's Renderer: holds enabled and its material.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material ownMaterial;

		public bool enabled { get; set; } = true;
		public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } set { ownMaterial = value; } }
	}
}
