// Stand-in for the Unity engine (UnityEngine): Renderer, SpriteRenderer, Sprite, Animator and ParticleSystem; plain, no drawing or sound output.
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		static readonly List<string> layers = new List<string> { "Default" };
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";

		public int sortingLayerID {
			get {
				if (!layers.Contains(sortingLayerName)) layers.Add(sortingLayerName);
				return layers.IndexOf(sortingLayerName);
			}
			set { sortingLayerName = value >= 0 && value < layers.Count ? layers[value] : "Default"; }
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Sprite : Object { }

	public class Animator : Behaviour {
		/// <summary>
		/// The empty body leaves every state unchanged, unlike Unity, which switches to the named
		/// state.
		/// </summary>
		public void Play(string stateName, int layer = -1) { }
	}

	public class ParticleSystem : Component {
		public float duration = 1;
		float start;
		bool playing;

		void Awake() {
			playing = false;
			Play();
		}

		public void Play() {
			if (!isPlaying) start = Time.time;
			playing = true;
		}
		public void Stop() { playing = false; }

		public bool isPlaying => playing && Time.time < start + duration;

		public bool IsAlive() {
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p.isPlaying) return true;
			return false;
		}
	}
}
