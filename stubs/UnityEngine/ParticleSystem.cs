// Stand-in for UnityEngine.ParticleSystem (Unity engine): nothing is emitted; it holds its loop
// flag and whether it plays.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool loop = true;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }
	}
}
