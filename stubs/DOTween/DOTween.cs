// Stand-in for the tweening library DOTween (DG.Tweening): DOTween's static controls, its enums and its hidden ticking component.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, OutQuad, OutBounce }

	public enum LoopType { Restart, Yoyo }

	public enum PathType { Linear, CatmullRom }

	public enum PathMode { Full3D, TopDown2D }

	public static class DOTween
	{
		static readonly List<Tweener> tweens = new List<Tweener>();
		static readonly object all = new object();
		static DOTweenComponent host;

		public static int Play(object targetOrId)
		{
			return Each(targetOrId, t => t.paused = false);
		}

		public static int Pause(object targetOrId)
		{
			return Each(targetOrId, t => t.paused = true);
		}

		public static int Kill(object targetOrId, bool complete = false)
		{
			return Each(targetOrId, t => t.Kill(complete));
		}

		public static int KillAll(bool complete = false)
		{
			return Each(all, t => t.Kill(complete));
		}

		static int Each(object targetOrId, Action<Tweener> action)
		{
			int n = 0;
			foreach (Tweener t in tweens.ToArray())
			{
				if (t.killed || !(targetOrId == all || ReferenceEquals(t.target, targetOrId) || (t.id != null && t.id.Equals(targetOrId))))
					continue;
				action(t);
				n++;
			}
			return n;
		}

		internal static void Add(Tweener t)
		{
			if (host == null)
			{
				tweens.Clear();
				host = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
			}
			tweens.Add(t);
		}

		internal static void Tick(DOTweenComponent from)
		{
			if (from != host)
				return;
			float dt = Time.deltaTime;
			foreach (Tweener t in tweens.ToArray())
				t.Update(dt);
			tweens.RemoveAll(t => t.killed);
		}

		internal static void Drop(DOTweenComponent from)
		{
			if (!ReferenceEquals(from, host))
				return;
			host = null;
			tweens.Clear();
		}
	}

	internal sealed class DOTweenComponent : MonoBehaviour
	{
		void Awake()
		{
			// Tweens advance once per frame, after every LateUpdate, whereas DOTween by default
			// updates them during Update.
			Engine.LateTick += Tick;
		}

		void Tick()
		{
			DOTween.Tick(this);
		}

		void OnDestroy()
		{
			Engine.LateTick -= Tick;
			DOTween.Drop(this);
		}
	}
}
