// Stand-in for the Unity engine: audio clips and sources (silent; a source plays for the clip's length in game time).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip() { }
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1;
		public float volume { get; set; } = 1;
		public bool loop { get; set; }
		[System.NonSerialized] bool playing;
		[System.NonSerialized] float end, pausedLeft = -1;

		public bool isPlaying { get { return playing && (loop || Time.time < end); } }

		// Resumes after Pause, else starts the clip from its beginning.
		public void Play()
		{
			end = Time.time + (pausedLeft >= 0 ? pausedLeft : clip != null ? clip.length / pitch : 0);
			pausedLeft = -1;
			playing = true;
		}

		public void Pause()
		{
			if (!isPlaying) return;
			pausedLeft = loop ? 0 : end - Time.time;
			playing = false;
		}

		public void Stop() { playing = false; pausedLeft = -1; }
	}
}
