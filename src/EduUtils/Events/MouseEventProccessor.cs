using UnityEngine;
using EduUtils.Common;

namespace EduUtils.Events
{
	/// <summary>
	/// The one pointer reader, on its own object: each frame it finds the front-most object under the
	/// pointer that has mouse event components (highest sortingOrder, then nearest the camera) and
	/// raises DOWN, UP and CLICK for the left button on them, and ENTER and EXIT while
	/// captureMouseMouveEvents is on.
	/// </summary>
	public class MouseEventProccessor : MonoBehaviour
	{
		static MouseEventProccessor instance;

		public bool captureMouseMouveEvents;

		GameObject pressed;
		GameObject hovered;

		public static MouseEventProccessor Instance
		{
			get
			{
				if (instance == null)
					instance = new GameObject("MouseEventProccessor").AddComponent<MouseEventProccessor>();
				return instance;
			}
		}

		void Update()
		{
			GameObject top = frontMost();
			if (captureMouseMouveEvents && top != hovered)
			{
				if (hovered != null)
					raise(hovered, MouseEventType.EXIT);
				hovered = top;
				if (top != null)
					raise(top, MouseEventType.ENTER);
			}
			if (Input.GetMouseButtonDown(0))
			{
				pressed = top;
				if (top != null)
					raise(top, MouseEventType.DOWN);
			}
			if (Input.GetMouseButtonUp(0))
			{
				if (top != null)
				{
					raise(top, MouseEventType.UP);
					if (top == pressed)
						raise(top, MouseEventType.CLICK);
				}
				pressed = null;
			}
		}

		GameObject frontMost()
		{
			Camera cam = EDUCam.Instance != null ? EDUCam.Instance.attachedCamera : Camera.main;
			if (cam == null)
				return null;
			Vector3 point = cam.ScreenToWorldPoint(Input.mousePosition);
			GameObject best = null;
			int bestOrder = 0;
			float bestDistance = 0;
			foreach (Collider2D collider in Physics2D.OverlapPointAll(point))
			{
				GameObject candidate = collider.gameObject;
				if (candidate.GetComponent<MouseEventReceiver>() == null)
					continue;
				SpriteRenderer renderer = candidate.GetComponentInChildren<SpriteRenderer>();
				int order = renderer != null ? renderer.sortingOrder : 0;
				float distance = Mathf.Abs(candidate.transform.position.z - cam.transform.position.z);
				if (best == null || order > bestOrder || (order == bestOrder && distance < bestDistance))
				{
					best = candidate;
					bestOrder = order;
					bestDistance = distance;
				}
			}
			return best;
		}

		static void raise(GameObject target, MouseEventType type)
		{
			foreach (MouseEventReceiver receiver in target.GetComponents<MouseEventReceiver>())
				if (receiver.enabled && receiver.canProces)
					receiver.raise(type);
		}
	}
}
