using UnityEngine;

namespace EduUtils.Events
{
	/// <summary>
	/// What MouseEventProccessor finds on an object under the pointer: a component that takes
	/// mouse events unless canProces is off.
	/// </summary>
	public abstract class MouseEventReceiver : MonoBehaviour
	{
		public bool canProces = true;

		internal abstract void raise(MouseEventType type);
	}

	/// <summary>
	/// Raises MouseEvent for the pointer's events on its object's collider, with the T on the same
	/// object (the object itself for GameObject) as the target.
	/// </summary>
	public class GenericMouseEvent<T> : MouseEventReceiver where T : Object
	{
		public delegate void MouseDelegate(T target, MouseEventType type);

		public event MouseDelegate MouseEvent;

		void Awake()
		{
			// Makes sure the processor that feeds this component exists.
			MouseEventProccessor.Instance.enabled = true;
		}

		internal override void raise(MouseEventType type)
		{
			if (MouseEvent == null)
				return;
			T target = typeof(T) == typeof(GameObject) ? gameObject as T : GetComponent(typeof(T)) as T;
			MouseEvent(target, type);
		}
	}

	/// <summary>
	/// Mouse events with the object as the target.
	/// </summary>
	public class MouseEventSystem : GenericMouseEvent<GameObject>
	{
	}
}
