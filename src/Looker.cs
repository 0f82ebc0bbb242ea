/*
 * Each frame turns the first eye toward the mouse pointer and copies its rotation to the second
 * eye. Each eye's first child is kept at zero world rotation.
 */
using UnityEngine;

public class Looker : MonoBehaviour {

	public Transform[] eyes;

	// Update is called once per frame
	void Update () {
		var mousePosition = EduUtils.Common.EDUCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);
		mousePosition.z = 0;
		eyes [0].LookAt2D (mousePosition);
		eyes [1].eulerAngles = eyes [0].eulerAngles;
		eyes [0].GetChild (0).transform.eulerAngles = new Vector3(0, 0, 0);
		eyes [1].GetChild (0).transform.eulerAngles = new Vector3(0, 0, 0);
	}
}
