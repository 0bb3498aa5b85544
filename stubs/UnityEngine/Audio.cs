// Stand-in for Unity's audio (AudioClip, AudioSource): no sound is made. A clip is named after its
// asset; a source keeps the names of the clips it was asked to play.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		/// <summary>The clips played, by name, in order (nothing is heard).</summary>
		public readonly List<string> played = new List<string>();

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) played.Add(clip.name);
		}
	}
}
