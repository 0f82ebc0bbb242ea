// Stand-in for the tweening library DOTween (DG.Tweening): Tweener, one running tween and its settings (ease, loops, delay, id, callback).
using System;
using UnityEngine;

namespace DG.Tweening
{
	public class Tweener
	{
		const float Eps = 1e-4f;
		internal readonly Component target;
		internal object id;
		internal bool paused, killed;
		readonly float duration;
		readonly Func<Action<float>> begin;
		Action<float> apply;
		float delay, waited, position;
		int loops = 1;
		LoopType loopType;
		Ease ease = Ease.OutQuad;
		TweenCallback onComplete;

		internal Tweener(Component target, float duration, Func<Action<float>> begin)
		{
			this.target = target;
			this.duration = Mathf.Max(duration, 0);
			this.begin = begin;
			DOTween.Add(this);
		}

		public Tweener SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
		{
			this.loops = loops < 0 ? -1 : Mathf.Max(loops, 1);
			this.loopType = loopType;
			return this;
		}

		public Tweener SetDelay(float delay)
		{
			this.delay = delay;
			return this;
		}

		public Tweener SetId(object id)
		{
			this.id = id;
			return this;
		}

		public Tweener OnComplete(TweenCallback action)
		{
			onComplete = action;
			return this;
		}

		public void Kill(bool complete = false)
		{
			if (killed)
				return;
			if (complete && loops > 0)
				Complete();
			killed = true;
		}

		public void Goto(float to, bool andPlay = false)
		{
			if (killed || target == null)
				return;
			if (apply == null)
				apply = begin();
			position = Mathf.Max(to, 0);
			paused = !andPlay;
			Apply();
		}

		internal void Update(float dt)
		{
			if (killed || target == null)
			{
				killed = true;
				return;
			}
			if (paused)
				return;
			if (apply == null)
			{
				waited += dt;
				if (waited < delay - Eps)
					return;
				dt = Mathf.Max(waited - delay, 0);
				apply = begin();
			}
			position += dt;
			if (loops > 0 && position >= duration * loops - Eps)
				Complete();
			else
				Apply();
		}

		void Apply()
		{
			float d = Mathf.Max(duration, Eps);
			int k = (int)(position / d);
			float t = position / d - k;
			if (loops > 0 && k >= loops)
			{
				k = loops - 1;
				t = 1;
			}
			if (loopType == LoopType.Yoyo && k % 2 == 1)
				t = 1 - t;
			apply(Evaluate(t));
		}

		void Complete()
		{
			killed = true;
			if (target != null)
			{
				if (apply == null)
					apply = begin();
				apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
			}
			if (onComplete != null)
				onComplete();
		}

		float Evaluate(float t)
		{
			if (ease == Ease.Linear)
				return t;
			if (ease != Ease.OutBounce)
				return 1 - (1 - t) * (1 - t);
			if (t < 1 / 2.75f)
				return 7.5625f * t * t;
			if (t < 2 / 2.75f)
				return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
			if (t < 2.5f / 2.75f)
				return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
			return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
		}
	}
}
