using UnityEngine;

namespace EduUtils.Visual
{
	/// <summary>
	/// Plane geometry helpers.
	/// </summary>
	public static class Geom
	{
		/// <summary>
		/// Gives the object's Rigidbody2D the speed velocity, from from toward to.
		/// </summary>
		public static void launchObj(GameObject obj, Vector3 from, Vector3 to, float velocity)
		{
			Vector2 direction = to - from;
			obj.GetComponent<Rigidbody2D>().velocity = direction.normalized * velocity;
		}
	}
}
