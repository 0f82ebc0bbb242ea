/*
 * Forwards its object's 2D trigger enter and exit messages to subscribers of two events.
 */
using UnityEngine;

namespace EduUtils.Events
{
	/// <summary>
	/// Passes its object's trigger messages on as events.
	/// </summary>
	public class ColliderEventSystem : MonoBehaviour
	{
		/// <summary>
		/// The sender is passed along, so one handler subscribed on several objects can tell which
		/// one fired.
		/// </summary>
		public delegate void ColliderDelegate(ColliderEventSystem trigger, Collider2D other);

		public event ColliderDelegate TriggerEntered;
		public event ColliderDelegate TriggerExited;

		void OnTriggerEnter2D(Collider2D other)
		{
			// Raising an event with no subscribers would throw, so it is checked for null first.
			if (TriggerEntered != null)
				TriggerEntered(this, other);
		}

		void OnTriggerExit2D(Collider2D other)
		{
			if (TriggerExited != null)
				TriggerExited(this, other);
		}
	}
}
