/*
 * Runs the bee game. Start spawns a bee at a random spawn point, and each bee schedules the next
 * after a random delay, until 8 or fewer seconds of play remain. Each bee's events come back here:
 * a chase-away sends it to a spawn point on one side of it, and a finished flight removes and
 * destroys it, costing a life if it reached the face. Update ends the game with die(1) after
 * gameLengthInSeconds and closes the character's eyes while any bee is near horikTarget.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.GameUtil;
using EduUtils.Visual;

public class ChaseTheBeeGame : MainGameScript {
	public EduUtils.GameUtil.LifeHUD lifeHUD;
	
	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip buzzFX;
	public Transform horikTarget;
	public BeeControler beePrefab;
	public BeeGameHorikControler horik;
	public int minDelay;
	public int maxDelay;
	public ParticleSystemCleaner badEffectPrefab;
	public float beeToleranceDistance;
	public Transform[] spawnPoints;
	Randomizer spawnRandom;
	Randomizer delayRandom;
	
	// sound
	SoundManager sManager;
	SoundClip badFXClip;
	SoundClip buzzFXClip;
	SoundClip bgClip;
	
	public List<BeeControler > bees = new List<BeeControler>();

	public float gameLengthInSeconds;
	float gameStartTime;

	[ReadOnly]public bool gameEnded;

	// Use this for initialization
	void Start () {
		// sound
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		
		// bg sound
		bgClip = sManager.addSound( bg, "BACKGROUND" );
		
		// sound fx clips
		badFXClip = sManager.addSound( badFX, "SFX" );
		buzzFXClip = sManager.addSound( buzzFX, "SFX" );
		
		// setting up soundarea
		sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
		
		// play bg music
		sManager.Play( bgClip ).loop = true;

		gameStartTime = Time.time;
		spawnRandom = new Randomizer (0, spawnPoints.Length - 1, false);
		delayRandom = Randomizer.CreateRandomizer<EduUtils.GameUtil.RandomizerRules.SemiRandom  >( minDelay , maxDelay , false );
		addBee ();
	}

	IEnumerator delayedAddBee() {
		yield return new WaitForSeconds (delayRandom.getRandom ());
		addBee ();
	}

	void addBee() {
		if (gameEnded)
			return;

		// An exhausted spawn randomizer is reset so spawning can continue.
		if( !spawnRandom.randomRule.hasNumbersLeft() )
			spawnRandom.randomRule.Reset();
			
		BeeControler bee = Instantiate (beePrefab);
		bee.transform.position = spawnPoints [spawnRandom.getRandom()].position;
		bee.BeeFlightComplete += beeDone;
		bee.ChaseAwayTriggered += bee_ChaseAwayTriggered;
		bees.Add (bee);
		// Another bee is scheduled only while more than 8 seconds remain: with a 60-second game
		// started at 0, a bee added at 51.9 schedules one, but a bee added at 52.1 does not.
		if((gameStartTime + gameLengthInSeconds - Time.time) > 8f){
			StartCoroutine (delayedAddBee ());
		}else {
			Debug.Log ("Will add no more bees!");
		}
	}

	void bee_ChaseAwayTriggered (BeeControler targetBee)
	{
		Vector3 pos = Vector3.zero;
		bool foundSpawnPoint = false;
		
		// A y scale of -1 means the bee came from the right, so it needs a point left of it.
		// Otherwise it needs a point at or right of it. Each loop ends only once a drawn point
		// qualifies.
		if (targetBee.transform.localScale.y == -1)
		{
			while (!foundSpawnPoint)
			{
				pos = spawnPoints [spawnRandom.getRandom (true)].position;
				if (pos.x < targetBee.transform.position.x)
				{
					foundSpawnPoint = true;
				}
			}
		}
		else
		{
			do
			{
				pos = spawnPoints [spawnRandom.getRandom (true)].position;
				if (pos.x >= targetBee.transform.position.x)
				{
					foundSpawnPoint = true;
				}
			} while (!foundSpawnPoint);
		}
		
		sManager.Play (buzzFXClip);
		targetBee.moveAway (pos);
	}

	void beeDone(BeeControler targetBee, bool hitFace){
		// The bee leaves the list before it is destroyed, so Update and checkForBeesArroundHead do
		// not reach it. Its position is kept for the hit effect.
		bees.Remove (targetBee);
		Vector3 pos = targetBee.transform.position;
		Destroy (targetBee.gameObject);
		if (hitFace) {
			// A result above 0 plays the hit sound and effect. A result of 0 or less ends the game
			// with die(0).
			if(lifeHUD.decreaseLifes () > 0){
				Debug.Log ("bad hit!");
				sManager.Play( badFXClip );
				Instantiate (badEffectPrefab , pos , Quaternion.identity);
			} else {
				die (0);
			}
		}
	}

	void Update () {
		if (!gameEnded) {
			if (Time.time >= gameStartTime + gameLengthInSeconds) {
				//End game!
				gameEnded = true;
				Debug.Log ("End game good!");
				die (1);
				foreach (BeeControler bee in bees) {
					bee.stopAllAnim ();
					Destroy(bee.gameObject);
				}
				// The list is replaced after every bee in it has been destroyed.
				bees = new List<BeeControler> ();
			}
			checkForBeesArroundHead ();
		}
	}

	void checkForBeesArroundHead() {
		foreach (BeeControler bee in bees) {
			// A single bee within range closes the eyes. They reopen only when no bee is in range.
			if (Vector3.Distance (bee.transform.position, horikTarget.position) < beeToleranceDistance ) {
				horik.eyesOpen = false;
				return;
			}
		}
		horik.eyesOpen = true;
	}
}
