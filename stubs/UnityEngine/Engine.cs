// Stand-in for the Unity engine (UnityEngine): the host-driven frame loop, lifecycle messages, Destroy, Invoke and coroutines; plain, no drawing or sound output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static Action<string> Log = s => Console.Out.WriteLine(s);
		public static IEnumerable<GameObject> Roots => roots.FindAll(g => !g.destroyed);
		internal static event Action LateTick;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		internal static int frame;
		const float Eps = 1e-4f;

		public static void Reset() {
			for (int i = 0; i < 5 && roots.Count > 0; i++)
				foreach (GameObject g in roots.ToArray()) DestroyGameObject(g, false);
			roots.Clear();
			invokes.Clear();
			coroutines.Clear();
			doomed.Clear();
			frame = 0;
			Time.time = 0;
			Input.Clear();
			Physics2D.ResetState();
		}

		public static void Frame() {
			frame++;
			// Exactly one FixedUpdate and one physics step run per frame, and time advances by
			// fixedDeltaTime each frame. Unity instead runs as many fixed steps as elapsed time
			// needs, possibly none or several in one frame.
			Time.time = frame * Time.fixedDeltaTime;
			Input.NewFrame();
			foreach (Component c in LiveComponents())
				if (!c.started && c.live && !c.destroyed) { c.started = true; Call(c, "Start", null); }
			Broadcast("FixedUpdate");
			RunCoroutines(Wait.Fixed);
			Physics2D.Step();
			Broadcast("Update");
			RunInvokes();
			RunCoroutines(Wait.Frame);
			Broadcast("LateUpdate");
			LateTick?.Invoke();
			RunCoroutines(Wait.EndOfFrame);
			foreach (Object d in doomed.ToArray()) DestroyNow(d);
			doomed.Clear();
		}

		internal static void Send(GameObject go, string message, object arg) {
			if (go == null || !go.activeInHierarchy) return;
			foreach (Component c in go.comps.ToArray())
				if (c.live && !c.destroyed) Call(c, message, arg);
		}

		internal static IEnumerable<GameObject> ActiveObjects() {
			var list = new List<GameObject>();
			foreach (GameObject r in roots.ToArray()) AddActive(r, list);
			return list;
		}
		static void AddActive(GameObject g, List<GameObject> list) {
			if (!g.active || g.destroyed) return;
			list.Add(g);
			foreach (Transform k in g.transform.kids) AddActive(k.go, list);
		}
		static List<Component> LiveComponents() {
			var list = new List<Component>();
			foreach (GameObject g in ActiveObjects()) foreach (Component c in g.comps) if (c.live && !(c is Transform)) list.Add(c);
			return list;
		}

		static void Broadcast(string message) {
			foreach (Component c in LiveComponents())
				if (c.live && !c.destroyed && c.started) Call(c, message, null);
		}

		static MethodInfo[] Find(Type type, string name) {
			if (methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
			found = Array.Empty<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				var list = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) list.Add(m);
				if (list.Count > 0) { found = list.ToArray(); break; }
			}
			return methods[(type, name)] = found;
		}

		internal static bool Call(Component c, string name, object arg) {
			MethodInfo[] ms = Find(c.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo best = null;
			foreach (MethodInfo m in ms) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { if (arg != null || best == null) best = m; }
				else if (ps.Length == 0 && (best == null || arg == null)) best = m;
			}
			if (best == null) return false;
			try {
				object result = best.Invoke(c, best.GetParameters().Length == 1 ? new[] { arg } : null);
				// Any message method that returns an IEnumerator is started as a coroutine here,
				// Update included. Unity starts one only from the messages it allows to be
				// coroutines, such as Start.
				if (result is IEnumerator e && c is MonoBehaviour mb && mb.go.activeInHierarchy) mb.StartCoroutine(e);
			} catch (TargetInvocationException e) {
				Log("Exception: " + e.InnerException);
			}
			return true;
		}

		internal static void Wake(Component c) {
			if (c.destroyed || !c.go.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; Call(c, "Awake", null); }
			if (!c.live && !c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.en)) { c.live = true; Call(c, "OnEnable", null); }
		}

		internal static void ActiveChanged(GameObject g, bool was) {
			bool now = g.activeInHierarchy;
			if (now && !was) ActivateTree(g);
			else if (was && !now) DeactivateTree(g);
		}
		internal static void ActivateTree(GameObject g) {
			if (!g.activeInHierarchy) return;
			foreach (Component c in g.comps.ToArray()) Wake(c);
			foreach (Transform k in g.transform.kids.ToArray()) if (k.go.active) ActivateTree(k.go);
		}
		static void DeactivateTree(GameObject g) {
			foreach (Component c in g.comps.ToArray()) {
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
				if (c.live) { c.live = false; Call(c, "OnDisable", null); }
			}
			foreach (Transform k in g.transform.kids.ToArray()) if (k.go.active) DeactivateTree(k.go);
		}
		internal static void EnabledChanged(Behaviour b) {
			if (b.destroyed || !b.awoken || !b.go.activeInHierarchy) return;
			if (b.en && !b.live) { b.live = true; Call(b, "OnEnable", null); }
			else if (!b.en && b.live) { b.live = false; Call(b, "OnDisable", null); }
		}

		internal static void DestroyLater(Object obj) {
			if (obj is null || obj.destroyed) return;
			doomed.Add(obj);
		}
		internal static void DestroyNow(Object obj) {
			if (obj is null || obj.destroyed) return;
			// Destroying a Transform here destroys its whole GameObject, whereas Unity refuses to
			// destroy a Transform component and logs an error.
			if (obj is GameObject g) DestroyGameObject(g, true);
			else if (obj is Transform t) DestroyGameObject(t.go, true);
			else if (obj is Component c) {
				if (c.live) { c.live = false; Call(c, "OnDisable", null); }
				if (c.awoken) Call(c, "OnDestroy", null);
				Drop(c);
				c.go.comps.Remove(c);
			}
			else obj.destroyed = true;
		}
		static void DestroyGameObject(GameObject g, bool disable) {
			if (g.destroyed) return;
			if (disable && g.activeInHierarchy) DeactivateTree(g);
			Kill(g);
			Transform t = g.transform;
			if (t.par is not null) t.par.kids.Remove(t); else roots.Remove(g);
		}
		static void Kill(GameObject g) {
			foreach (Component c in g.comps.ToArray()) if (c.awoken && !c.destroyed) Call(c, "OnDestroy", null);
			foreach (Transform k in g.transform.kids.ToArray()) Kill(k.go);
			foreach (Component c in g.comps) Drop(c);
			g.destroyed = true;
		}
		static void Drop(Component c) {
			c.destroyed = true;
			c.live = false;
			invokes.RemoveAll(i => i.owner == (object)c);
			foreach (Coroutine co in coroutines) if (co.owner == (object)c) co.done = true;
			coroutines.RemoveAll(co => co.owner == (object)c);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) {
			invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, rate = rate, frame = frame });
		}
		static void RunInvokes() {
			foreach (Invocation i in invokes.ToArray()) {
				if (i.frame >= frame || i.due > Time.time + Eps || !invokes.Contains(i)) continue;
				if (i.rate > 0) { i.due += i.rate; i.frame = frame; } else invokes.Remove(i);
				if (!Call(i.owner, i.method, null))
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		internal enum Wait { Frame, Seconds, EndOfFrame, Fixed }

		internal static void Step(Coroutine co) {
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception ex) { Log("Exception: " + ex); more = false; }
			if (co.done) return;
			if (!more) {
				StopCo(co);
				return;
			}
			object y = co.routine.Current;
			co.frame = frame;
			// Only these three yield types wait specially. Any other value, a nested Coroutine or
			// IEnumerator included, just resumes on the next frame, whereas Unity waits for a
			// yielded coroutine to finish.
			if (y is WaitForSeconds ws) { co.wait = Wait.Seconds; co.until = Time.time + ws.seconds; }
			else if (y is WaitForEndOfFrame) co.wait = Wait.EndOfFrame;
			else if (y is WaitForFixedUpdate) co.wait = Wait.Fixed;
			else co.wait = Wait.Frame;
		}
		internal static void StopCo(Coroutine co) {
			co.done = true;
			coroutines.Remove(co);
		}
		static void RunCoroutines(Wait phase) {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done || co.owner.destroyed) continue;
				bool due = phase == Wait.Frame
					? (co.wait == Wait.Frame || co.wait == Wait.Seconds && co.until <= Time.time + Eps) && co.frame < frame
					: co.wait == phase;
				if (due) Step(co);
			}
		}
	}

	internal sealed class Invocation {
		public MonoBehaviour owner;
		public string method;
		public float due, rate;
		public int frame;
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal Engine.Wait wait;
		internal float until;
		internal int frame;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
