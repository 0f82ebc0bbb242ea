using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Sound
{
	/// <summary>
	/// The one sound manager, on its own object: sounds are added to a layer (BACKGROUND, SFX, VOICE)
	/// and play on AudioSources of its object at their layer's volume.
	/// </summary>
	public class SoundManager : MonoBehaviour
	{
		static SoundManager instance;

		List<SoundLayer> layers = new List<SoundLayer>();
		List<AudibleSound> playing = new List<AudibleSound>();
		List<AudioSource> idle = new List<AudioSource>();

		public static SoundManager getInstance()
		{
			if (instance == null)
			{
				instance = new GameObject("SoundManager").AddComponent<SoundManager>();
				instance.makeLayers();
			}
			return instance;
		}

		/// <summary>
		/// Stops and forgets every sound; the layers start again at full volume.
		/// </summary>
		public static void reset()
		{
			if (instance == null)
				return;
			foreach (AudibleSound sound in instance.playing.ToArray())
				sound.Stop();
			instance.makeLayers();
		}

		void makeLayers()
		{
			layers.Clear();
			foreach (string name in new[] { "BACKGROUND", "SFX", "VOICE" })
				layers.Add(new SoundLayer(name, this));
		}

		public SoundLayer getLayerByName(string name)
		{
			return layers.Find(layer => layer.name == name);
		}

		public SoundClip addSound(AudioClip clip, string layerName)
		{
			return new SoundClip(clip, getLayerByName(layerName), this);
		}

		public List<SoundClip> addSounds(AudioClip[] clips, SoundLayer layer)
		{
			List<SoundClip> sounds = new List<SoundClip>();
			foreach (AudioClip clip in clips)
				sounds.Add(new SoundClip(clip, layer, this));
			return sounds;
		}

		/// <summary>
		/// Starts the clip on a free AudioSource and returns the playing sound.
		/// </summary>
		public AudibleSound Play(SoundClip clip)
		{
			AudioSource source;
			if (idle.Count > 0)
			{
				source = idle[idle.Count - 1];
				idle.RemoveAt(idle.Count - 1);
			}
			else
				source = gameObject.AddComponent<AudioSource>();
			AudibleSound sound = new AudibleSound(clip, source);
			source.clip = clip.clip;
			source.loop = false;
			source.volume = clip.layer != null ? clip.layer.Volume : 1;
			source.Play();
			playing.Add(sound);
			return sound;
		}

		internal void applyVolume(SoundLayer layer)
		{
			foreach (AudibleSound sound in playing)
				if (sound.clip.layer == layer)
					sound.source.volume = layer.Volume;
		}

		internal void release(AudibleSound sound)
		{
			if (playing.Remove(sound))
				idle.Add(sound.source);
		}

		void Update()
		{
			foreach (AudibleSound sound in playing.ToArray())
				if (!sound.source.isPlaying)
				{
					release(sound);
					sound.complete();
				}
		}
	}
}
