/*
 * Flies a bee in a straight line toward the object named HorikTarget and reports through
 * BeeFlightComplete whether it arrived there (true) or finished a flight started by moveAway
 * (false). Until it is chased away, each frame checks whether the mouse pointer lies inside
 * colliderObject. Once the pointer has stayed there for chaseAwayTime seconds, it raises
 * ChaseAwayTriggered, and ChaseTheBeeGame answers by calling moveAway.
 */
using UnityEngine;
using DG.Tweening;
using EduUtils.Visual;

public class BeeControler : MonoBehaviour {
	public event UnityEngine.Events.UnityAction <BeeControler , bool > BeeFlightComplete;
	public event UnityEngine.Events.UnityAction <BeeControler> ChaseAwayTriggered;
	public Collider2D colliderObject;
	public float androidChaseAwayTime = .2f;
	Vector3 target;
	public float flyDuration;
	public float chaseAwayTime;
	/// <summary>
	/// -1 means the pointer is not over the collider. Any other value is the Time.time at which it
	/// entered.
	/// </summary>
	float mouseEnterTime = -1;
	bool chasedAway = false;

	TimeCalculator tCalc;

	// Use this for initialization
	void Start () {
		tCalc = new TimeCalculator (9f, 4f);
		target = GameObject.Find ("HorikTarget").transform.position;
		// A bee starting right of the target gets y scale -1. ChaseTheBeeGame reads this to send
		// it to a spawn point on its left.
		if (transform.position.x > target.x) {
			transform.localScale = new Vector3 (1, -1, 1);
		}
		transform.LookAt2D (target);
		transform.DOMove (target, tCalc.calcTime(transform.position, target) ).SetEase (Ease.Linear).OnComplete (beeAtFace);	
	}
	
	// Update is called once per frame
	void Update () {
		if (!chasedAway) {
			Vector3 mousePosition = EduUtils.Common.EDUCam.Instance.attachedCamera.ScreenToWorldPoint (Input.mousePosition);
			mousePosition.z = 0;

			if (colliderObject.OverlapPoint (mousePosition)) {
				if (mouseEnterTime == -1) {
					mouseEnterTime = Time.time;
				} else {
					if (Time.time - mouseEnterTime >= chaseAwayTime) {
						// Set before invoking, so the event fires only once per bee and Update
						// stops checking.
						chasedAway = true;						
						if(ChaseAwayTriggered!=null)
							ChaseAwayTriggered.Invoke(this);
					}
				}
			} else {
				if (mouseEnterTime != -1) {
					// Leaving resets the timer, so the hover must be unbroken: with chaseAwayTime
					// 0.5 and entry at 3.0, the event fires on the first frame at or after 3.5.
					mouseEnterTime = -1;
				}
			}
		}
	}

	public void stopAllAnim() {
		transform.DOKill ();
	}

	
	public void moveAway(Vector3 target) {
		// Killing the approach tween first keeps its OnComplete (beeAtFace) from later reporting a
		// face hit for a chased bee.
		transform.DOKill ();			
		transform.LookAt2D (target);
		transform.DOMove (target, tCalc.calcTime(transform.position, target) ).SetEase (Ease.Linear).OnComplete (doneFlyAway);
	}

	void doneFlyAway() {
		if(BeeFlightComplete != null)
			BeeFlightComplete.Invoke(this , false);
	}

	void beeAtFace() {
		if(BeeFlightComplete != null)
			BeeFlightComplete.Invoke(this , true);
	}
}
