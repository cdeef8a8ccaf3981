// Stand-in for Unity's Light: holds its intensity.
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}
}
