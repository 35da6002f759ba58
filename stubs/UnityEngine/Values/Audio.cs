// Stand-in for UnityEngine.AudioSource and AudioClip: nothing is heard; the source keeps its settings and a list of the clips it played.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public bool isPlaying;
		// every clip started by Play or PlayOneShot, in order (for hosts and tests)
		public List<AudioClip> played = new List<AudioClip>();

		public void Play()
		{
			if (clip == null) return;
			isPlaying = true;
			played.Add(clip);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale) { played.Add(clip); }

		public void Stop() { isPlaying = false; }
	}
}
