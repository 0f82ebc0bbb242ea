using UnityEngine;

namespace EduUtils.Visual
{
	/// <summary>
	/// Turns distances into durations at a fixed speed: seconds per distance.
	/// </summary>
	public class TimeCalculator
	{
		float distance;
		float seconds;

		public TimeCalculator(float distance, float seconds = 1)
		{
			this.distance = distance;
			this.seconds = seconds;
		}

		/// <summary>
		/// The time to go from a to b.
		/// </summary>
		public float calcTime(Vector3 a, Vector3 b)
		{
			return Vector3.Distance(a, b) * seconds / distance;
		}
	}
}
