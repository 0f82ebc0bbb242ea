// Stand-in for the Unity engine (UnityEngine): AudioClip and AudioSource, playing for the clip's length in game time; plain, no sound output.
namespace UnityEngine {
	public class AudioClip : Object {
		public float length { get; private set; }

		AudioClip() { }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		float start;
		bool playing;

		public bool isPlaying => playing && clip != null && (loop || Time.time < start + clip.length);

		public void Play() {
			playing = true;
			start = Time.time;
		}
		public void Stop() { playing = false; }

		void OnDisable() => Stop();
	}
}
