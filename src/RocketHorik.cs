/*
 * Drives the player character of a rocket game built on RocketChar. Start sets up sounds and
 * grants one jump, each collected trigger object grants another, and Update keeps the camera at
 * the character's height. Touching the trigger named final wins. Any collision other than the
 * first one with Ground loses, after the ghost animation rises for one second.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Characters;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.Sound;

using DG.Tweening;

public class RocketHorik : RocketChar {

	public AudioClip bg, goodFX, powerUpFX, badFX;
	Animator animator;
	public GameObject followingCamera;

	SoundManager sManager;
	SoundClip goodFXClip;
	SoundClip powerUpFXClip;
	SoundClip badFXClip;
	SoundClip bgClip;

	MainGameScript mainScript;
	float initialOffSet;
	
	bool canHitGround = true;
	
	void Start(){

		// A MainGameScript is added to this object so that its die method can end the game.
		mainScript = gameObject.AddComponent<MainGameScript>();

		SoundManager.reset();
			
		sManager = SoundManager.getInstance();

		bgClip = sManager.addSound(bg,"BACKGROUND");
		goodFXClip = sManager.addSound(goodFX,"SFX");
		powerUpFXClip = sManager.addSound(powerUpFX,"SFX");
		badFXClip = sManager.addSound(badFX,"SFX");

		sManager.getLayerByName("BACKGROUND").Volume = 0.126f;

		sManager.Play(bgClip).loop = true;

		initialOffSet = transform.position.y;

		sManager.Play(powerUpFXClip);
		addJump();

		animator = gameObject.GetComponent<Animator>();

		RocketCharTriggered += RocketHorik_RocketCharTriggered;
		RocketCharHit += RocketHorik_RocketCharHit;
	}

	void RocketHorik_RocketCharHit (RocketChar targetChar, Collider2D targetCollider, Collision2D colision)
	{
		Debug.Log(targetChar.name);
		// Only the first Ground collision is forgiven. A second one, or a collision with any other
		// collider, calls doDie.
		if(targetCollider.name=="Ground" && canHitGround){
			canHitGround = false;
			return;
		}
		
		doDie();
	}

	protected void Update () {
		Vector3 followingOrigin = followingCamera.transform.position;
		followingOrigin.y = transform.position.y - initialOffSet;
		followingCamera.transform.position = followingOrigin;
	}

	void doDie(){
		sManager.Play(badFXClip);

		canMove = false;

		animator.Play("ghost_horik",0);

		Vector3 target = transform.position;
		target.y += 1;

		transform.DOMove(target,1).OnComplete(badTweenDone).SetEase(Ease.Linear);

		// Making the body kinematic keeps physics from moving it, so the rising tween alone sets
		// its position.
		body.isKinematic = true;
	}

	void badTweenDone(){
		Debug.Log("End game bad!");
		mainScript.die(0);
	}

	void RocketHorik_RocketCharTriggered (RocketChar targetChar, Collider2D targetCollider)
	{
		if(targetCollider.name != "final"){
			// Destroying the collected object keeps it from triggering again.
			Destroy(targetCollider.gameObject);
			sManager.Play(powerUpFXClip);
			addJump();
			Debug.Log("good element take");
		}
		else{	
			sManager.Play(goodFXClip);
			body.isKinematic = true;
			mainScript.die(1);
			Debug.Log("End game good!");
		}
	}

}
