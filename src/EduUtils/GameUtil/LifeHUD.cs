using UnityEngine;

namespace EduUtils.GameUtil
{
	/// <summary>
	/// The lives left, shown by the HUD's children: one icon per life, in order.
	/// </summary>
	public class LifeHUD : MonoBehaviour
	{
		public int lifes = 3;

		/// <summary>
		/// Takes one life, hides its icon, and returns how many are left.
		/// </summary>
		public int decreaseLifes()
		{
			if (lifes > 0)
			{
				lifes--;
				if (lifes < transform.childCount)
					transform.GetChild(lifes).gameObject.SetActive(false);
			}
			return lifes;
		}
	}
}
