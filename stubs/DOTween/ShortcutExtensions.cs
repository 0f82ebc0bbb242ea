// Stand-in for the tweening library DOTween (DG.Tweening): the shortcut methods on Transform, SpriteRenderer and Component.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return To(target, duration, () => target.position, v => target.position = v, endValue, true, true);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration)
		{
			return To(target, duration, () => target.position, v => target.position = v, new Vector3(endValue, 0, 0), true, false);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return To(target, duration, () => target.position, v => target.position = v, new Vector3(0, endValue, 0), false, true);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return To(target, duration, () => target.localPosition, v => target.localPosition = v, new Vector3(endValue, 0, 0), true, false);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return To(target, duration, () => target.localPosition, v => target.localPosition = v, new Vector3(0, endValue, 0), false, true);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return To(target, duration, () => target.localScale, v => target.localScale = v, endValue, true, true);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return To(target, duration, () => target.localScale, v => target.localScale = v, new Vector3(endValue, 0, 0), true, false);
		}

		public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
		{
			return By(target, duration, byValue, v => target.localPosition += v);
		}

		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			// The randomness and snapping arguments are ignored here. The shake follows a fixed
			// zigzag whose points flip sign along strength, whereas DOTween picks random
			// directions within randomness degrees.
			return Around(target, duration, () => target.localPosition, v => target.localPosition = v, Shake(strength, vibrato, duration, fadeOut));
		}

		public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{
			// randomness is ignored here too, so every rotation shake with the same arguments
			// repeats identically.
			return Around(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, Shake(strength, vibrato, duration, fadeOut));
		}

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			return Around(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, p =>
			{
				float s = Mathf.Sin(p * Mathf.PI * Mathf.Max(vibrato, 1)) * (1 - p);
				return punch * (s < 0 ? s * elasticity : s);
			});
		}

		/// <summary>
		/// pathType and pathMode are ignored in this stub. The object always moves along straight
		/// segments from its current position through each point, with progress shared out by
		/// segment length, whereas DOTween curves a CatmullRom path.
		/// </summary>
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3[] points = new Vector3[path.Length + 2];
				float[] at = new float[points.Length];
				points[0] = points[1] = target.position;
				for (int i = 2; i < points.Length; i++)
				{
					points[i] = path[i - 2];
					at[i] = at[i - 1] + (points[i] - points[i - 1]).magnitude;
				}
				return p =>
				{
					int i = 1;
					float d = p * at[at.Length - 1];
					while (i < at.Length - 1 && at[i] < d)
						i++;
					float f = p >= 1 || at[i] <= at[i - 1] ? 1 : Mathf.Clamp01((d - at[i - 1]) / (at[i] - at[i - 1]));
					target.position = points[i - 1] + (points[i] - points[i - 1]) * f;
				};
			});
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float a = target.color.a;
				return p =>
				{
					Color c = target.color;
					c.a = a + (endValue - a) * p;
					target.color = c;
				};
			});
		}

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Color a = target.color;
				return p => target.color = new Color(a.r + (endValue.r - a.r) * p, a.g + (endValue.g - a.g) * p, a.b + (endValue.b - a.b) * p, a.a + (endValue.a - a.a) * p);
			});
		}

		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		public static int DOPause(this Component target)
		{
			return DOTween.Pause(target);
		}

		static Tweener To(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end, bool x, bool y)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 a = get();
				return p =>
				{
					Vector3 now = get(), v = a + (end - a) * p;
					set(new Vector3(x ? v.x : now.x, y ? v.y : now.y, x && y ? v.z : now.z));
				};
			});
		}

		static Tweener By(Transform target, float duration, Vector3 by, Action<Vector3> add)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 done = Vector3.zero;
				return p =>
				{
					add(by * p - done);
					done = by * p;
				};
			});
		}

		static Tweener Around(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Func<float, Vector3> offset)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 a = get();
				return p => set(p <= 0 || p >= 1 ? a : a + offset(p));
			});
		}

		static Func<float, Vector3> Shake(Vector3 strength, int vibrato, float duration, bool fadeOut)
		{
			int n = Mathf.Max(2, Mathf.RoundToInt(vibrato * duration));
			Func<int, Vector3> point = i => i <= 0 || i >= n ? Vector3.zero
				: strength * ((i % 2 == 0 ? -1 : 1) * (0.6f + 0.4f * Mathf.Repeat(i * 0.618f, 1)) * (fadeOut ? 1 - (float)i / n : 1));
			return p =>
			{
				int k = (int)(p * n);
				float f = p * n - k;
				return point(k) + (point(k + 1) - point(k)) * f;
			};
		}
	}
}
