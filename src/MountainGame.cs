/*
 * Runs a climbing game: each click or Space press moves the character along a rope to the next
 * target and drops it onto the following one, while rocks and birds fly across on repeating
 * timers. A ColliderEventSystem on the character reports obstacle hits, which cost a HUD life only
 * while a move is in progress. Update keeps the camera at the character's height, moveToNext
 * chains the tweens of one move, and moveDone re-enables input. Reaching the last rope wins and
 * running out of lives loses; both outcomes stop spawning and all tweens through cleanUp.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.Sound;

using DG.Tweening;

public class MountainGame : MainGameScript {
	public LifeHUD lifeHUD;
	public AudioClip bgSound, slideFxSound, badFxSound, rockFxSound, wingsFxSound;
	/// <summary>
	/// Each move uses two entries: the rope end it crosses to and the landing point it falls onto.
	/// </summary>
	public Transform [] targets;
	public GameObject character;
	public GameObject followingCamera;
	public float ropeCrossDuration = 2;
	public float fallToNextRopeDuration = 0.2f;
	public float roationPunchDuration = 0.1f;
	public float rockInterval = 4;
	public float rockFlySpeed;
	public float birdInterval;
	public float birdFlySpeed;
	public MountainObstacle[] rockPrefabs;
	public MountainObstacle[] birdPrefabs;
	public Transform[] spawnPoints;
	public Transform[] targetPoints;
	public ParticleSystemCleaner hitEffectPrefab;

	public Transform[] birdSpawnPoints;
	public Transform[] birdTargetPoints;


	bool canMove;
	int currentPosition;
	float initialOffSet;
	List<MountainObstacle> currentObstacles = new List<MountainObstacle>();
	Randomizer rockSpawnRandom;
	Randomizer rockRandom;
	Randomizer birdSpawnRandom;
	Randomizer birdRandom;

	SoundManager sManager;
	SoundClip slideFXClip;
	SoundClip badFXClip;
	SoundClip rockFXClip;
	SoundClip wingsFXClip;
	SoundClip bgClip;

	void Start () {

		SoundManager.reset();
		
		sManager = SoundManager.getInstance();

		bgClip = sManager.addSound(bgSound,"BACKGROUND");
		slideFXClip = sManager.addSound(slideFxSound,"SFX");
		badFXClip = sManager.addSound(badFxSound,"SFX");
		rockFXClip = sManager.addSound(rockFxSound,"SFX");
		wingsFXClip = sManager.addSound(wingsFxSound,"SFX");

		sManager.getLayerByName("BACKGROUND").Volume = 0.126f;

		sManager.Play(bgClip).loop = true;

		character.transform.position = targets[0].position;

		// The camera's y is kept at the character's y minus this starting height, so it starts at
		// 0 and follows from there.
		initialOffSet = character.transform.position.y;

		canMove = true;

		InvokeRepeating("spawnRock",0,rockInterval);	
		InvokeRepeating("spawnBird",0,birdInterval);

		rockSpawnRandom = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(spawnPoints);
		rockRandom = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(rockPrefabs);
		birdSpawnRandom = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(birdSpawnPoints);
		birdRandom = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(birdPrefabs);

		character.AddComponent<ColliderEventSystem>().TriggerEntered += Rock_TriggerEntered;
	}

	void spawnRock(){
		MountainObstacle rock = Instantiate(rockPrefabs[rockRandom.getRandom()],spawnPoints[rockSpawnRandom.getRandom()].position,Quaternion.identity);
		
		// The target point is taken from rockSpawnRandom's last block rather than being drawn
		// separately.
		rock.DoMove(targetPoints[rockSpawnRandom.randomRule.getLastBlock()].position,rockFlySpeed);
		rock.ObstacleMoveDone += obstacleDone;
		currentObstacles.Add(rock);
		sManager.Play(rockFXClip);
	}
	void spawnBird(){
		// One index picks both the spawn point and the target point, so birdSpawnPoints and
		// birdTargetPoints are paired by index.
		int randomIndex = birdSpawnRandom.getRandom(true);
		MountainObstacle bird = Instantiate(birdPrefabs[birdRandom.getRandom()],birdSpawnPoints[randomIndex].position,Quaternion.identity);
		
		bird.DoMove(birdTargetPoints[randomIndex].position, birdFlySpeed );
		bird.ObstacleMoveDone += obstacleDone;
		currentObstacles.Add(bird);
		sManager.Play(wingsFXClip);
	}

	void Rock_TriggerEntered (ColliderEventSystem trigger, Collider2D other)
	{
		// Hits are ignored while canMove is true, that is, while the character rests between
		// moves.
		if( canMove)
			return;

		if(lifeHUD.decreaseLifes() > 0){
			sManager.Play(badFXClip);
			Instantiate(hitEffectPrefab,other.transform.position,Quaternion.identity);
		}
		else
			endGameBad();
	}

	void obstacleDone(MountainObstacle obstacle){
		currentObstacles.Remove(obstacle);
	}
	void Update () {
		Vector3 followingOrigin = followingCamera.transform.position;
		followingOrigin.y = character.transform.position.y - initialOffSet;
		followingCamera.transform.position = followingOrigin;

		if(Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0)){
			if(canMove){
				moveToNext();
			}
		}
	}

	void moveToNext(){
		
		sManager.Play(slideFXClip);
		Tweener crossTween = character.transform.DOMove(targets[currentPosition + 1].position,ropeCrossDuration).SetEase(Ease.Linear);

		// Example with 7 targets: moves from 0 and from 2 end on targets 2 and 4. From 4, 4 + 3 is
		// not below 7, so the character only crosses to target 5, and the game is won when that
		// tween completes.
		if(currentPosition + 3 < targets.Length){

			// The fall and the two rotation punches are delayed so they play one after another
			// once the crossing ends. Only the last punch calls moveDone.
			character.transform.DOMove(targets[currentPosition+2].position,fallToNextRopeDuration).SetDelay(ropeCrossDuration).SetEase(Ease.OutBounce);
			character.transform.DOPunchRotation(new Vector3(0,0,10),roationPunchDuration,10,1).SetDelay(ropeCrossDuration + fallToNextRopeDuration).SetEase(Ease.Linear);
			character.transform.DOPunchRotation(new Vector3(0,0,-10),roationPunchDuration,10,1).SetDelay(ropeCrossDuration + fallToNextRopeDuration + roationPunchDuration).SetEase(Ease.Linear).OnComplete(moveDone);
			canMove = false;
		}
		else{
			crossTween.OnComplete(endGameGood);
		}
	}

	void endGameBad(){
		cleanUp();
		Debug.Log("End game bad!");
		die(0);
	}

	void endGameGood(){
		cleanUp();
		Debug.Log("End Game");
		die(1);
	}	

	void cleanUp(){
		CancelInvoke();
		character.transform.DOKill();

		// Killing a tween without completing it means obstacleDone does not fire. currentObstacles
		// is therefore not changed during this loop, and the obstacles stay where they stopped.
		foreach (var obstacle in currentObstacles)
		{
			obstacle.killTween();
		}
		
	}
	
	void moveDone(){
		canMove = true;
		currentPosition+=2;
		// The character takes the scale of the target it lands on.
		character.transform.localScale = targets[currentPosition].localScale;
	}
}
