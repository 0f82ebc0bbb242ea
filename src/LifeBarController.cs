/*
 * Drains one panda's life bar by shrinking its x scale every 0.1 seconds, plays the hungry
 * animation once the bar reaches 0.4, and calls FeedPandas.RemoveLife once when the bar reaches
 * zero. FeedPandas refills the bar through ResetLifeToFull and halts it through StopGettingHungry.
 */
using UnityEngine;

public class LifeBarController : MonoBehaviour {

	public Animator thisPandaAnimator;
	public FeedPandas mainScript;
	
	float decreaseAmount;
	bool isHungry;
	bool hasPointedForFood;
	bool hasBadSoundPlayed;

	void Start () {

		hasBadSoundPlayed = false;
		ResetLifeToFull(true);
		InvokeRepeating("GetHungry",0f,0.1f);
	}
	
	void GetHungry(){
		if(isHungry){

			if(transform.localScale.x <= 0.4f && !hasPointedForFood){
				thisPandaAnimator.Play("hungry",0);
				hasPointedForFood = true;
			}

			if(transform.localScale.x > 0){
				transform.localScale = new Vector3(transform.localScale.x - decreaseAmount,transform.localScale.y,transform.localScale.z);
			}

			if(transform.localScale.x <= 0  && !hasBadSoundPlayed){
				hasBadSoundPlayed = true;
				mainScript.RemoveLife();
			}

		}
		
	}

	public void ResetLifeToFull(bool isStarting = false){

		if(isStarting)
			isHungry = true;
		else{
			// After a feeding the bar stays full for 3 seconds before draining resumes.
			isHungry = false;
			hasBadSoundPlayed = false;
			thisPandaAnimator.Play("eat",0);
			Invoke("StartGettingHungryAgain",3);
		}
		
		transform.localScale = Vector3.one;
		// Each refill picks a new drain rate. At 0.003 to 0.006 per tick, a full bar empties in
		// roughly 17 to 33 seconds.
		decreaseAmount = Random.Range(0.003f,0.006f);
		hasPointedForFood = false;
	}

	void StartGettingHungryAgain(){
		isHungry = true;
	}

	public void StopGettingHungry(){
		// Cancels both the repeating GetHungry and any pending StartGettingHungryAgain.
		CancelInvoke();
	}
}
