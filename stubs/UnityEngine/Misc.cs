// Stand-in for the Unity engine (UnityEngine): Time, Input and KeyCode set by the host, Screen, Application, Debug, Camera, attributes and UnityAction; plain, no drawing or sound output.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		/// <summary>
		/// deltaTime is always the fixed 0.02 here, unlike Unity, where it is the measured time of
		/// the last frame.
		/// </summary>
		public static float deltaTime => fixedDeltaTime;
		public static float fixedDeltaTime => 0.02f;
	}

	public static class Screen {
		/// <summary>
		/// The screen size is fixed at 1280 by 720, whatever the host window is.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
	}

	public static class Application {
		public static bool isEditor => false;
	}

	public static class Debug {
		public static void Log(object message) => Engine.Log?.Invoke(message == null ? "Null" : message.ToString());
		public static void LogWarning(object message) => Log(message);
		public static void LogError(object message) => Log(message);
	}

	public enum KeyCode {
		Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		LeftShift = 304
	}

	public static class Input {
		static Vector3 mouse;
		static readonly bool[] hostButtons = new bool[3], buttons = new bool[3], downs = new bool[3], ups = new bool[3];
		static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		public static void SetMousePosition(Vector3 screenPos) { mouse = screenPos; }
		public static void SetMouseButton(int button, bool down) { hostButtons[button] = down; }
		public static void SetKey(KeyCode key, bool down) { if (down) hostKeys.Add(key); else hostKeys.Remove(key); }

		internal static void NewFrame() {
			for (int b = 0; b < 3; b++) {
				downs[b] = hostButtons[b] && !buttons[b];
				ups[b] = !hostButtons[b] && buttons[b];
				buttons[b] = hostButtons[b];
			}
			keysDown.Clear();
			keysUp.Clear();
			foreach (KeyCode k in hostKeys) if (!keys.Contains(k)) keysDown.Add(k);
			foreach (KeyCode k in keys) if (!hostKeys.Contains(k)) keysUp.Add(k);
			keys.Clear();
			keys.UnionWith(hostKeys);
		}
		internal static void Clear() {
			mouse = Vector3.zero;
			Array.Clear(hostButtons);
			Array.Clear(buttons);
			Array.Clear(downs);
			Array.Clear(ups);
			hostKeys.Clear();
			keys.Clear();
			keysDown.Clear();
			keysUp.Clear();
		}

		public static Vector3 mousePosition => mouse;
		public static bool GetMouseButtonDown(int button) => downs[button];
		public static bool GetMouseButtonUp(int button) => ups[button];
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
	}

	public class Camera : Behaviour {
		static readonly List<Camera> all = new List<Camera>();
		public float orthographicSize = 5;

		public Camera() { all.Add(this); }

		public static Camera main {
			get {
				// Unity returns the enabled camera tagged MainCamera; this stub returns the first
				// enabled camera on an active object, in creation order.
				all.RemoveAll(c => c.destroyed);
				foreach (Camera c in all) if (c.en && c.go != null && c.go.activeInHierarchy) return c;
				return null;
			}
		}
		public float aspect => (float)Screen.width / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
		}
	}

	[AttributeUsage(AttributeTargets.All)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.All)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.All)] public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
}
