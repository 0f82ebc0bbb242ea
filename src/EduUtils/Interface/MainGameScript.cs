using EduUtils.Util;
using UnityEngine;

namespace EduUtils.Interface
{
	/// <summary>
	/// Base of each game's main script: die reports the result once.
	/// </summary>
	public class MainGameScript : MonoBehaviour
	{
		public bool gameIsDead;

		/// <summary>
		/// Ends the game with 1 (won) or 0 (lost); only the first call counts.
		/// </summary>
		public void die(int state)
		{
			if (gameIsDead)
				return;
			gameIsDead = true;
			Debug.Log("GAME OVER: " + (state == (int)GameState.GOOD ? "GOOD" : "BAD"));
		}

		public void die(GameState state)
		{
			die((int)state);
		}
	}
}
