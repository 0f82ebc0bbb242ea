using UnityEngine;
using UnityEngine.Events;

namespace EduUtils.Characters
{
	/// <summary>
	/// A character flown by stored jumps: while canMove, Space or a click spends one as an upward
	/// push (the body's vertical speed becomes jumpForce) and the left and right arrow keys steer.
	/// Controls are read in FixedUpdate, so a subclass may have its own Update.
	/// </summary>
	public class RocketChar : MonoBehaviour
	{
		public Rigidbody2D body;
		public bool canMove = true;
		public float jumpForce = 6;
		public float steerSpeed = 3;

		public event UnityAction<RocketChar, Collider2D> RocketCharTriggered;
		public event UnityAction<RocketChar, Collider2D, Collision2D> RocketCharHit;

		int jumps;

		/// <summary>
		/// Stores one jump.
		/// </summary>
		public void addJump()
		{
			jumps++;
		}

		void Awake()
		{
			body = GetComponent<Rigidbody2D>();
		}

		void FixedUpdate()
		{
			if (!canMove || body == null)
				return;
			Vector2 velocity = body.velocity;
			velocity.x = 0;
			if (Input.GetKey(KeyCode.LeftArrow))
				velocity.x -= steerSpeed;
			if (Input.GetKey(KeyCode.RightArrow))
				velocity.x += steerSpeed;
			if ((Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0)) && jumps > 0)
			{
				jumps--;
				velocity.y = jumpForce;
			}
			body.velocity = velocity;
		}

		void OnTriggerEnter2D(Collider2D other)
		{
			if (RocketCharTriggered != null)
				RocketCharTriggered(this, other);
		}

		void OnCollisionEnter2D(Collision2D collision)
		{
			if (RocketCharHit != null)
				RocketCharHit(this, collision.collider, collision);
		}
	}
}
