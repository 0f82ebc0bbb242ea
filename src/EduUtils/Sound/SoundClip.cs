using UnityEngine;

namespace EduUtils.Sound
{
	/// <summary>
	/// An audio clip added to the manager on a layer.
	/// </summary>
	public class SoundClip
	{
		public readonly AudioClip clip;
		public readonly SoundLayer layer;
		internal readonly SoundManager manager;

		internal SoundClip(AudioClip clip, SoundLayer layer, SoundManager manager)
		{
			this.clip = clip;
			this.layer = layer;
			this.manager = manager;
		}

		public AudibleSound Play()
		{
			return manager.Play(this);
		}
	}
}
