/*
 * Runs a feeding game: bamboo pieces spawn on a timer and drift right, clicking one stores it in
 * the next free collected slot, and clicking a panda spends the most recently stored piece to
 * refill that panda's life bar. Each panda's LifeBarController drains its own bar and calls
 * RemoveLife when the bar empties, which costs a HUD life. The game is won after 21 feedings and
 * lost once decreaseLifes no longer returns a value above zero.
 */
using UnityEngine;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.Sound;

using DG.Tweening;

public class FeedPandas : MainGameScript {
	public AudioClip bg, goodFX, clickFX, badFX;
	public LifeHUD lifeHUD;
	public Transform bambooSpawnPoint;
	public Transform[] lifeBars;
	public GameObject[] pandas;
	public GameObject bambooPrefab;
	public ObjectSequence[] collectedBamboos;
	public ParticleSystemCleaner goodEffectPrefab;
	public bool canClick;
	public float bambooSpawnSpeed = 2f;

	/// <summary>
	/// -1 means nothing is held. Otherwise it is the top of a stack over collectedBamboos, so at
	/// most collectedBamboos.Length pieces can be carried.
	/// </summary>
	int currentCollectedBambooIndex = -1;
	int score;

	public SoundManager sManager;
	SoundClip goodFXClip;
	SoundClip clickFXClip;
	public SoundClip badFXClip;
	SoundClip bgClip;

	
	public void Start(){

		SoundManager.reset();
			
		sManager = SoundManager.getInstance();

		bgClip = sManager.addSound(bg,"BACKGROUND");
		goodFXClip = sManager.addSound(goodFX,"SFX");
		clickFXClip = sManager.addSound(clickFX,"SFX");
		badFXClip = sManager.addSound(badFX,"SFX");

		sManager.getLayerByName("BACKGROUND").Volume = 0.126f;

		sManager.Play(bgClip).loop = true;

		foreach (var panda in pandas)
		{
			panda.GetOrAddComponent<MouseEventSystem>().MouseEvent += PandaClicked;
		}

		PutQ();
	}

	void PandaClicked(GameObject target, MouseEventType type){
		// Clicking a panda with nothing held does nothing. Example: with two pieces held (index
		// 1), slot 1 is shown empty again and the index drops to 0.
		if(type == MouseEventType.MOUSE_CLICK && canClick && currentCollectedBambooIndex > -1){
			collectedBamboos[currentCollectedBambooIndex].setCurrentChildIndex(0);
			currentCollectedBambooIndex--;
			int pandaIndex = System.Array.IndexOf(pandas,target);

			sManager.Play(goodFXClip);
			lifeBars[pandaIndex].GetComponent<LifeBarController>().ResetLifeToFull();
			
			score ++;
			// The 21st feeding wins. Spawning, every bar's drain and all tweens are stopped before
			// die(1), so no bar can take a life afterwards.
			if(score > 20){
				CancelInvoke();

				foreach (Transform lifeBar in lifeBars)
				{
					lifeBar.GetComponent<LifeBarController>().StopGettingHungry();
				}

				DOTween.KillAll();

				canClick = false;
				Debug.Log("END GAME GOOD");
				die(1);
			}
		}
	}

	void PutQ(){
		currentCollectedBambooIndex = -1;
		InvokeRepeating("SpawnBamboo",0.5f,bambooSpawnSpeed);
		canClick = true;
	}
	
	void SpawnBamboo(){
		GameObject bamboo = Instantiate(bambooPrefab,bambooSpawnPoint.position,Quaternion.identity);
		bamboo.GetOrAddComponent<MouseEventSystem>().MouseEvent += BambooClicked;
		bamboo.transform.Rotate(new Vector3(0,0,Random.Range(0f,360f)));
		// A bamboo that is never clicked reaches x = 9 after 10 seconds and is destroyed there.
		// BambooClicked kills this tween first, so this OnComplete does not run for a clicked
		// piece.
		bamboo.transform.DOMoveX(9,10).SetEase(Ease.Linear).OnComplete (()=>{ DestroyBamboo(bamboo); });
	}
	void BambooClicked(GameObject target, MouseEventType type){
		if(type == MouseEventType.MOUSE_CLICK && canClick && currentCollectedBambooIndex < collectedBamboos.Length - 1){
			
			DOTween.Kill(target.transform);

			sManager.Play(clickFXClip);
			
			currentCollectedBambooIndex ++;

			collectedBamboos[currentCollectedBambooIndex].setCurrentChildIndex(1);

			Destroy(target);
		}
	}
	
	void DestroyBamboo(GameObject bamboo){
		Destroy(bamboo);
	}

	public void RemoveLife(){
		
		// Bars that empty after the game has ended are ignored.
		if(gameIsDead)
			return;

		if(lifeHUD.decreaseLifes() > 0){
			Debug.Log("STARVING PANDA");
			sManager.Play(badFXClip);
	
		}
		else{
			Debug.Log("END GAME BAD");
			canClick = false;
			die(0);
		}
	}
}
