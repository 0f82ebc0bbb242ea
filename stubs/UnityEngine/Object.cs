// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour and Instantiate; plain, no drawing or sound output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal string objName = "";
		internal bool destroyed;
		static int nextId;
		readonly int id = ++nextId;

		public string name {
			get => this is Component c ? (c.go == null ? objName : c.go.objName) : objName;
			set { if (this is Component c && c.go != null) c.go.objName = value; else objName = value; }
		}

		public static bool operator ==(Object a, Object b) {
			if ((object)a == null) return (object)b == null || b.destroyed;
			if ((object)b == null) return a.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
		public override int GetHashCode() => id;
		public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Engine.DestroyLater(obj);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, Vector3.zero, Quaternion.identity);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, true, position, rotation);

		/// <summary>
		/// Only components are searched, so T as GameObject gives an empty array, unlike Unity,
		/// which returns the game objects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object {
			var list = new List<T>();
			foreach (GameObject g in Engine.ActiveObjects())
				foreach (Component c in g.comps)
					if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}

		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is Component oc ? oc.go : (GameObject)original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, map);
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
			copy.objName = src.objName + "(Clone)";
			Transform t = copy.transform, st = src.transform;
			Engine.roots.Add(copy);
			t.lp = placed ? position : st.position;
			t.la = placed ? rotation.angle : st.worldAngle;
			if (!placed) t.ls = st.lossyScale;
			if (copy.activeInHierarchy) Engine.ActivateTree(copy);
			return original is Component ? (Object)map[original] : copy;
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map) {
			var g = new GameObject(src.objName, false) { active = src.active };
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.lp = src.transform.lp;
			g.transform.la = src.transform.la;
			g.transform.ls = src.transform.ls;
			foreach (Component c in src.comps) {
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = g;
				g.comps.Add(nc);
				map[c] = nc;
				if (c is Behaviour b) ((Behaviour)nc).en = b.en;
			}
			foreach (Transform k in src.transform.kids) {
				GameObject kc = CopyTree(k.go, map);
				kc.transform.par = g.transform;
				g.transform.kids.Add(kc.transform);
			}
			return g;
		}

		/// <summary>
		/// Every instance field is copied, private ones without SerializeField included, unlike
		/// Unity, which copies only serialized fields. Delegates and enumerables other than arrays
		/// and List keep what the new instance's constructor set.
		/// </summary>
		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(from);
					if (!Copyable(f.FieldType, v)) continue;
					f.SetValue(to, Remap(v, map));
				}
		}

		static bool Copyable(Type ft, object v) {
			if (v == null || ft.IsValueType || v is string || v is Object || v is Array) return true;
			if (v is Delegate) return false;
			Type vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) return true;
			return !(v is IEnumerable);
		}

		static object Remap(object v, Dictionary<object, object> map) {
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array a) {
				var na = (Array)a.Clone();
				map[v] = na;
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < na.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
				return na;
			}
			Type vt = v.GetType();
			if (v is IList list && vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
				var nl = (IList)Activator.CreateInstance(vt);
				map[v] = nl;
				foreach (object e in list) nl.Add(Remap(e, map));
				return nl;
			}
			// Only Serializable classes with a parameterless constructor are deep-copied. Any
			// other class instance is shared by reference with the original, where Unity would not
			// copy a non-serialized reference at all.
			if (vt.IsDefined(typeof(SerializableAttribute), false) && !(vt.Namespace ?? "").StartsWith("System") && vt.GetConstructor(Type.EmptyTypes) != null) {
				object n = Activator.CreateInstance(vt);
				map[v] = n;
				CopyFields(v, n, vt, map);
				return n;
			}
			return v;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal bool active = true;
		public Transform transform { get; }

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool root) {
			objName = name;
			transform = new Transform { go = this };
			comps.Add(transform);
			if (root) Engine.roots.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.par is null || transform.par.go.activeInHierarchy);

		public void SetActive(bool value) {
			if (active == value || destroyed) return;
			bool was = activeInHierarchy;
			active = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (activeInHierarchy) Engine.Wake(c);
			return c;
		}

		public static GameObject Find(string name) {
			// Only an exact object name matches, unlike Unity, which also accepts a hierarchy path
			// with slashes.
			foreach (GameObject g in Engine.ActiveObjects()) if (g.objName == name) return g;
			return null;
		}

		public T GetComponent<T>() {
			foreach (Component c in comps) if (c is T t && !c.destroyed) return t;
			return default;
		}
		public Component GetComponent(Type type) {
			foreach (Component c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() {
			var list = new List<T>();
			foreach (Component c in comps) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { T[] all = GetComponentsInChildren<T>(includeInactive); return all.Length > 0 ? all[0] : default; }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			var list = new List<Component>();
			Collect(this, typeof(T), includeInactive, list);
			return list.ConvertAll(c => (T)(object)c).ToArray();
		}
		static void Collect(GameObject g, Type type, bool includeInactive, List<Component> list) {
			if (!g.active && !includeInactive) return;
			foreach (Component c in g.comps) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			foreach (Transform k in g.transform.kids) Collect(k.go, type, includeInactive, list);
		}
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.par) { T c = t.go.GetComponent<T>(); if (c != null) return c; }
			return default;
		}
	}

	public class Component : Object {
		internal GameObject go;
		internal bool awoken, started, live;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	}

	public class Behaviour : Component {
		internal bool en = true;
		public bool enabled {
			get => en;
			set { if (en == value) return; en = value; Engine.EnabledChanged(this); }
		}
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == (object)this);

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!go.activeInHierarchy) {
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCo(routine); }
		public void StopAllCoroutines() {
			foreach (Coroutine c in Engine.coroutines.ToArray()) if (c.owner == (object)this) Engine.StopCo(c);
		}
	}
}
