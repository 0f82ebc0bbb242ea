using UnityEngine;

namespace EduUtils.Characters
{
	/// <summary>
	/// Moves its object with the arrow keys, speed units a second, while canMove.
	/// </summary>
	public class ArrowKeyMover : MonoBehaviour
	{
		public bool canMove = true;
		public float speed = 3;

		void Update()
		{
			if (!canMove)
				return;
			Vector3 direction = Vector3.zero;
			if (Input.GetKey(KeyCode.LeftArrow))
				direction.x -= 1;
			if (Input.GetKey(KeyCode.RightArrow))
				direction.x += 1;
			if (Input.GetKey(KeyCode.UpArrow))
				direction.y += 1;
			if (Input.GetKey(KeyCode.DownArrow))
				direction.y -= 1;
			transform.position += direction * speed * Time.deltaTime;
		}
	}
}
