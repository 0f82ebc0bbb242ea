/*
 * Setting eyesOpen false shows the closed-eyes head; true hides it.
 */
using UnityEngine;

public class BeeGameHorikControler : MonoBehaviour {
	public GameObject eyesCloseddHead;

	public bool eyesOpen {
		get { return !eyesCloseddHead.activeSelf; }
		set { eyesCloseddHead.SetActive (!value); }
	}

		
}
