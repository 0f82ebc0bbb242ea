// Stand-in for the Unity engine (UnityEngine): Transform, the 2D hierarchy (z rotation and scale through the parents); plain, no drawing or sound output.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform par;
		internal readonly List<Transform> kids = new List<Transform>();
		internal Vector3 lp;
		internal float la;
		internal Vector3 ls = Vector3.one;

		internal Transform() { }

		public Transform parent { get => par; set => SetParent(value, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			if (p is not null && p.destroyed) p = null;
			if (p == (object)par || destroyed) return;
			for (Transform t = p; t != null; t = t.par) if (t == (object)this) return;
			Vector3 wp = position, sc = lossyScale;
			float wa = worldAngle;
			bool was = go.activeInHierarchy;
			if (par is not null) par.kids.Remove(this); else Engine.roots.Remove(go);
			par = p;
			if (p is not null) p.kids.Add(this); else Engine.roots.Add(go);
			if (worldPositionStays) {
				position = wp;
				la = wa - (p is null ? 0 : p.worldAngle);
				Vector3 ps = p is null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
			}
			Engine.ActiveChanged(go, was);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		/// <summary>
		/// Only direct children with that exact name match, unlike Unity, which also takes a path
		/// with slashes down the hierarchy.
		/// </summary>
		public Transform Find(string n) {
			foreach (Transform k in kids) if (k.go.objName == n) return k;
			return null;
		}
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 position {
			get => par is null ? lp : par.TransformPoint(lp);
			set => lp = par is null ? value : par.InverseTransformPoint(value);
		}
		internal float worldAngle => par is null ? la : par.worldAngle + la;
		public Quaternion rotation { get => Quaternion.Euler(0, 0, worldAngle); set => la = value.angle - (par is null ? 0 : par.worldAngle); }
		public Vector3 localEulerAngles { get => new Vector3(0, 0, Mathf.Repeat360(la)); set => la = value.z; }
		public Vector3 eulerAngles { get => new Vector3(0, 0, Mathf.Repeat360(worldAngle)); set => la = value.z - (par is null ? 0 : par.worldAngle); }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);

		public void Rotate(Vector3 eulers) => la += eulers.z;

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = lp + Mathf.Rot(Vector3.Scale(ls, p), la);
			return par is null ? v : par.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 q = par is null ? p : par.InverseTransformPoint(p);
			Vector3 v = Mathf.Rot(q - lp, -la);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}
	}
}
