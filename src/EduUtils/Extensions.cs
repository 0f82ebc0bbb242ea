using System;
using UnityEngine;

/// <summary>
/// Helpers the game scripts call on engine objects with only UnityEngine in scope.
/// </summary>
public static class EduExtensions
{
	/// <summary>
	/// The T on the object, added first when it has none.
	/// </summary>
	public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
	{
		T component = gameObject.GetComponent<T>();
		return component != null ? component : gameObject.AddComponent<T>();
	}

	/// <summary>
	/// Turns the object about z so its x axis points at the target.
	/// </summary>
	public static void LookAt2D(this Transform transform, Vector3 target)
	{
		Vector3 direction = target - transform.position;
		transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
	}

	/// <summary>
	/// Sets the local z angle, in degrees.
	/// </summary>
	public static void setLocal2DRotation(this Transform transform, float angle)
	{
		Vector3 euler = transform.localEulerAngles;
		euler.z = angle;
		transform.localEulerAngles = euler;
	}

	/// <summary>
	/// The same angle brought into 0..360.
	/// </summary>
	public static float normalRotation(this float angle)
	{
		angle %= 360;
		return angle < 0 ? angle + 360 : angle;
	}
}

/// <summary>
/// Marks a field shown but not editable in the inspector; nothing at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyAttribute : Attribute
{
}
