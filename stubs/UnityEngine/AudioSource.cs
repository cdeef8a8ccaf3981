// Stand-in for Unity's AudioSource: holds what was set and remembers the last clip played and its one-shot volume.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		// Not in Unity: the clip last started by Play or PlayOneShot, for the host to read back.
		public AudioClip lastPlayed { get; private set; }
		// Not in Unity: the volume scale of the last PlayOneShot.
		public float lastVolumeScale { get; private set; }

		public void Play() { isPlaying = true; lastPlayed = clip; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { lastPlayed = clip; lastVolumeScale = volumeScale; }
	}
}
