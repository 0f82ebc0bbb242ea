using UnityEngine;

public class BeeEffectMouseFollower : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Z is zeroed so the follower stays in the 2D sprite plane.
		Vector3 mousePosition = EduUtils.Common.EDUCam.Instance.attachedCamera.ScreenToWorldPoint (Input.mousePosition);
		mousePosition.z = 0;
		transform.position = mousePosition;

	}
}
