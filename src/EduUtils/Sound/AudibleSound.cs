using UnityEngine;

namespace EduUtils.Sound
{
	/// <summary>
	/// One play of a SoundClip; SoundComplete is raised when it ends by itself, not when stopped.
	/// </summary>
	public class AudibleSound
	{
		public delegate void SoundCompleteDelegate(AudibleSound sound);

		public event SoundCompleteDelegate SoundComplete;

		public readonly SoundClip clip;
		internal readonly AudioSource source;
		bool ended;

		internal AudibleSound(SoundClip clip, AudioSource source)
		{
			this.clip = clip;
			this.source = source;
		}

		public bool loop
		{
			get { return !ended && source.loop; }
			set
			{
				if (!ended)
					source.loop = value;
			}
		}

		public bool isPlaying
		{
			get { return !ended && source.isPlaying; }
		}

		public void Stop()
		{
			if (ended)
				return;
			ended = true;
			source.Stop();
			clip.manager.release(this);
		}

		internal void complete()
		{
			ended = true;
			if (SoundComplete != null)
				SoundComplete(this);
		}
	}
}
