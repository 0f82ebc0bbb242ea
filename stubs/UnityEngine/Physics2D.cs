// Stand-in for the Unity engine (UnityEngine): 2D colliders, Rigidbody2D, Collision2D, Bounds and Physics2D, every collider an axis-aligned box; plain, no drawing or sound output.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Bounds {
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents => size * 0.5f;
		public Vector3 max => center + extents;
	}

	public abstract class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;

		internal abstract Vector2 Size { get; }
		internal virtual Vector2 Center => offset;
		internal bool Live => this != null && en && go.activeInHierarchy;

		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

		public Bounds bounds {
			get {
				Box(out Vector2 min, out Vector2 max);
				return new Bounds(new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, transform.position.z), max - min);
			}
		}

		// The world box: the local box scaled, its centre turned with the object; a turned box grows to hold its corners.
		internal void Box(out Vector2 min, out Vector2 max) {
			Transform t = transform;
			Vector3 p = t.position, k = t.lossyScale;
			double angle = t.eulerAngles.z * Math.PI / 180;
			float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
			Vector2 c = Center, s = Size;
			float cx = c.x * k.x, cy = c.y * k.y, hx = Math.Abs(s.x * k.x) / 2, hy = Math.Abs(s.y * k.y) / 2;
			float x = p.x + cx * cos - cy * sin, y = p.y + cx * sin + cy * cos;
			float ex = hx * Math.Abs(cos) + hy * Math.Abs(sin), ey = hx * Math.Abs(sin) + hy * Math.Abs(cos);
			min = new Vector2(x - ex, y - ey);
			max = new Vector2(x + ex, y + ey);
		}

		public bool OverlapPoint(Vector2 point) {
			if (!Live) return false;
			Box(out Vector2 min, out Vector2 max);
			return Physics2D.Inside(point, min, max);
		}

		public bool IsTouching(Collider2D other) {
			if (!Live || other == null || !other.Live || other == this) return false;
			Box(out Vector2 a0, out Vector2 a1);
			other.Box(out Vector2 b0, out Vector2 b1);
			return Physics2D.Overlap(a0, a1, b0, b1, Physics2D.Reach);
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;
		internal override Vector2 Size => size;
	}

	public class PolygonCollider2D : Collider2D {
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		void Extent(out Vector2 min, out Vector2 max) {
			min = max = points.Length > 0 ? points[0] : Vector2.zero;
			foreach (Vector2 p in points) {
				min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
				max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
			}
		}
		internal override Vector2 Size { get { Extent(out Vector2 min, out Vector2 max); return max - min; } }
		internal override Vector2 Center { get { Extent(out Vector2 min, out Vector2 max); return offset + (min + max) / 2; } }
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float gravityScale = 1;
		public bool isKinematic;

		public float rotation {
			get { float z = transform.eulerAngles.z; return z > 180 ? z - 360 : z; }
			set { if (value != rotation) transform.rotation = Quaternion.Euler(0, 0, value); }
		}

		public void AddForce(Vector2 force) {
			// There is no mass, so the force acts as if the mass were 1, where Unity divides by
			// the body's mass.
			velocity += force * Time.fixedDeltaTime;
		}

		internal bool Dynamic => !isKinematic;
	}

	public class Collision2D {
		public Collider2D collider { get; }
		public GameObject gameObject { get; }

		internal Collision2D(Collider2D other) {
			collider = other;
			Rigidbody2D body = other.attachedRigidbody;
			gameObject = body != null ? body.gameObject : other.gameObject;
		}
	}

	public static class Physics2D {
		internal const float Reach = 0.01f, Gap = 1e-4f, Gravity = -9.81f;
		static List<(Collider2D a, Collider2D b)> triggers = new List<(Collider2D, Collider2D)>(), contacts = new List<(Collider2D, Collider2D)>();
		static GameObject hovered;

		public static Collider2D[] OverlapPointAll(Vector2 point) => Array.FindAll(Object.FindObjectsOfType<Collider2D>(), c => c.OverlapPoint(point));

		internal static bool Inside(Vector2 p, Vector2 min, Vector2 max) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;

		// Boxes overlap by more than -margin on both axes (a positive margin also takes boxes that nearly touch).
		internal static bool Overlap(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1, float margin) =>
			a0.x < b1.x + margin && b0.x < a1.x + margin && a0.y < b1.y + margin && b0.y < a1.y + margin;

		internal static void ResetState() {
			triggers.Clear();
			contacts.Clear();
			hovered = null;
		}

		// One fixed step: move the dynamic bodies and stop them on solid colliders, then the trigger, collision and mouse messages.
		internal static void Step() {
			float dt = Time.fixedDeltaTime;
			var colliders = new List<Collider2D>();
			var bodies = new List<Rigidbody2D>();
			foreach (Component c in Object.FindObjectsOfType<Component>())
				if (c is Collider2D k && k.en) colliders.Add(k);
				else if (c is Rigidbody2D r) bodies.Add(r);
			Collider2D[] all = colliders.ToArray();
			int n = all.Length;
			var owner = new Rigidbody2D[n];
			for (int i = 0; i < n; i++) owner[i] = all[i].attachedRigidbody;
			foreach (Rigidbody2D body in bodies) {
				if (!body.Dynamic) continue;
				body.velocity.y += Gravity * body.gravityScale * dt;
				Vector3 p = body.transform.position;
				body.transform.position = new Vector3(p.x + body.velocity.x * dt, p.y + body.velocity.y * dt, p.z);
				for (int i = 0; i < n; i++)
					if (!all[i].isTrigger && owner[i] == (object)body)
						for (int j = 0; j < n; j++)
							if (!all[j].isTrigger && owner[j] != (object)body && (owner[j] is null || !owner[j].Dynamic)) Push(body, all[i], all[j]);
			}

			var min = new Vector2[n];
			var max = new Vector2[n];
			var dynamic = new bool[n];
			var sorted = new int[n];
			var left = new float[n];
			for (int i = 0; i < n; i++) {
				all[i].Box(out min[i], out max[i]);
				dynamic[i] = owner[i] is not null && owner[i].Dynamic;
				sorted[i] = i;
				left[i] = min[i].x;
			}
			Array.Sort(left, sorted);
			var found = new List<(int, int)>();
			for (int s = 0; s < n; s++)
				for (int t = s + 1; t < n && left[t] < max[sorted[s]].x + Reach; t++) {
					int i = Math.Min(sorted[s], sorted[t]), j = Math.Max(sorted[s], sorted[t]);
					bool trigger = all[i].isTrigger || all[j].isTrigger;
					// Trigger pairs are kept even when neither collider has a Rigidbody2D, unlike
					// Unity, which needs one for trigger messages. Non-trigger pairs need exactly
					// one dynamic side.
					if (!trigger && dynamic[i] == dynamic[j] || !Overlap(min[i], max[i], min[j], max[j], trigger ? -Gap : Reach)) continue;
					if (all[i].go != all[j].go && (owner[i] is null || owner[i] != (object)owner[j])) found.Add((i, j));
				}
			found.Sort();
			var nowTriggers = new List<(Collider2D, Collider2D)>();
			var nowContacts = new List<(Collider2D, Collider2D)>();
			foreach (var (i, j) in found)
				if (all[i].isTrigger || all[j].isTrigger) nowTriggers.Add((all[i], all[j]));
				else nowContacts.Add(dynamic[i] ? (all[i], all[j]) : (all[j], all[i]));

			var old = triggers;
			triggers = nowTriggers;
			foreach (var (a, b) in old)
				if (!Has(triggers, a, b) && a != null && b != null) { Send(a, "OnTriggerExit2D", b); Send(b, "OnTriggerExit2D", a); }
			foreach (var (a, b) in triggers)
				if (!Has(old, a, b)) { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); }
			old = contacts;
			contacts = nowContacts;
			// Only the entering messages are sent for contacts, and no Stay messages for triggers,
			// unlike Unity, which also sends OnCollisionStay2D, OnCollisionExit2D and
			// OnTriggerStay2D.
			foreach (var (a, b) in contacts)
				if (!Has(old, a, b)) { Send(a, "OnCollisionEnter2D", new Collision2D(b)); Send(b, "OnCollisionEnter2D", new Collision2D(a)); }

			GameObject top = null;
			Camera cam = Camera.main;
			if (cam != null) {
				Vector2 point = cam.ScreenToWorldPoint(Input.mousePosition);
				int bestOrder = 0;
				float bestDistance = 0;
				for (int i = 0; i < n; i++) {
					if (!Inside(point, min[i], max[i]) || !all[i].Live) continue;
					SpriteRenderer renderer = all[i].GetComponentInChildren<SpriteRenderer>();
					int order = renderer != null ? renderer.sortingOrder : 0;
					float distance = Math.Abs(all[i].transform.position.z - cam.transform.position.z);
					if (top == null || order > bestOrder || order == bestOrder && distance < bestDistance) {
						top = all[i].gameObject;
						bestOrder = order;
						bestDistance = distance;
					}
				}
			}
			GameObject last = hovered;
			hovered = top;
			// Only OnMouseEnter is sent, unlike Unity, which also sends OnMouseOver, OnMouseExit,
			// OnMouseDown and OnMouseUp.
			if (top != null && top != last) Engine.Send(top, "OnMouseEnter", null);
		}

		// Pushes the body out of the wall along the axis of least penetration and stops its motion into the wall.
		static void Push(Rigidbody2D body, Collider2D own, Collider2D wall) {
			own.Box(out Vector2 a0, out Vector2 a1);
			wall.Box(out Vector2 b0, out Vector2 b1);
			float px = Math.Min(a1.x - b0.x, b1.x - a0.x), py = Math.Min(a1.y - b0.y, b1.y - a0.y);
			if (px <= Gap || py <= Gap) return;
			Vector3 p = body.transform.position;
			if (px < py) {
				float side = a0.x + a1.x < b0.x + b1.x ? -1 : 1;
				p.x += side * px;
				if (body.velocity.x * side < 0) body.velocity.x = 0;
			} else {
				float side = a0.y + a1.y < b0.y + b1.y ? -1 : 1;
				p.y += side * py;
				if (body.velocity.y * side < 0) body.velocity.y = 0;
			}
			body.transform.position = p;
		}

		static bool Has(List<(Collider2D a, Collider2D b)> pairs, Collider2D a, Collider2D b) {
			foreach (var pair in pairs)
				if ((object)pair.a == a && (object)pair.b == b || (object)pair.a == b && (object)pair.b == a) return true;
			return false;
		}

		// A message goes to the collider's object and to the object of the Rigidbody2D it belongs to.
		static void Send(Collider2D c, string message, object arg) {
			Engine.Send(c.gameObject, message, arg);
			Rigidbody2D body = c.attachedRigidbody;
			if (body != null && body.gameObject != c.gameObject) Engine.Send(body.gameObject, message, arg);
		}
	}
}
