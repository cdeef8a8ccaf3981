// Stand-in for Unity's ParticleSystem: holds startSize and whether it plays.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public float startSize { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
