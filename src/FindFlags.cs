/*
 * Runs a memory game in rounds: random flags are shown, hidden behind closing curtains, then shown
 * again in new slots together with one extra flag, and the player must click the extra one. PutQ
 * resets the per-round lists and starts GenerateFlags, which enables clicking only after every
 * flag is placed. A correct click plays an effect whose completion either ends the game or clears
 * the round and calls PutQ again with one more flag and one more second to memorize. A wrong click
 * costs a HUD life, at most once per flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.Sound;

using DG.Tweening;

public class FindFlags : MainGameScript {
	public LifeHUD lifeHUD;
	public AudioClip bg, goodFX, badFX, moveFX, curtainsClosingFX, curtainsOpeningFX;
	public GameObject flagPrefab;
	public Transform[] curtains;
	public ParticleSystemCleaner goodEffectPrefab;
	public ParticleSystemCleaner startEffectPrefab;
	public bool canClick;

	/// <summary>
	/// Start sets numberOfFlags to 1, so the first PutQ round shows 2 flags.
	/// currentFlagPositionsIndex selects the slot set in flagPositions and advances once per round.
	/// </summary>
	int numberOfFlags = 2, currentFlagPositionsIndex;
	float waitTimeToMemorize = 2f;
	float curtain0OriginalXPos, curtain1OriginalXPos;
	Randomizer rndFlag;
	List<GameObject> flags;
	GameObject goodFlag;
	List<GameObject> clickedFlags;
	/// <summary>
	/// Each set is used for one round's reveal and again for the next round's first showing, which
	/// has the same number of flags. Set 0 therefore needs 2 elements and set k needs at least k +
	/// 2, and the six rounds use sets 0 to 6.
	/// </summary>
	public MultiDimensionalGameObjectArray[] flagPositions;

	SoundManager sManager;
	SoundClip goodFXClip;
	SoundClip badFXClip;
	SoundClip moveFXClip;
	SoundClip curtainsClosingFXClip;
	SoundClip curtainsOpeningFXClip;
	SoundClip bgClip;

	
	public void Start(){

		SoundManager.reset();
	
		sManager = SoundManager.getInstance();

		bgClip = sManager.addSound(bg,"BACKGROUND");
		goodFXClip = sManager.addSound(goodFX,"SFX");
		badFXClip = sManager.addSound(badFX,"SFX");
		moveFXClip = sManager.addSound(moveFX,"SFX");
		curtainsClosingFXClip = sManager.addSound(curtainsClosingFX,"SFX");
		curtainsOpeningFXClip = sManager.addSound(curtainsOpeningFX,"SFX");

		sManager.getLayerByName("BACKGROUND").Volume = 0.126f;

		sManager.Play(bgClip).loop = true;

		numberOfFlags = 1;

		curtain0OriginalXPos = curtains[0].transform.position.x;
		curtain1OriginalXPos = curtains[1].transform.position.x;

		PutQ();
	}

	void PutQ(){
		numberOfFlags ++;
		clickedFlags = new List<GameObject>();
		flags = new List<GameObject>();
		goodFlag = null;
		StartCoroutine(GenerateFlags(numberOfFlags));

	}
	
	IEnumerator GenerateFlags(int flagCount){

		yield return new WaitForSeconds(0.5f);

		Instantiate(startEffectPrefab,Vector3.zero,Quaternion.identity);
		
		// Values run from 1 to 30, and subtracting 1 turns them into child indexes for the flag's
		// ObjectSequence.
		rndFlag = new Randomizer(1,30);

		for (int i = 0; i < flagCount; i++)
		{
			GameObject newFlag = Instantiate(flagPrefab,Vector3.zero,Quaternion.identity);
			newFlag.GetComponent<ObjectSequence>().setCurrentChildIndex(rndFlag.getRandom()-1);
			newFlag.GetOrAddComponent<MouseEventSystem>().MouseEvent += BadFlagClicked;
			Vector3 newPos = flagPositions[currentFlagPositionsIndex].elements[i].transform.position;
	
			newFlag.transform.DOMove(newPos,0.2f).SetEase(Ease.Linear);
			sManager.Play(moveFXClip);
			flags.Add(newFlag);

			yield return new WaitForSeconds(0.4f);
		}

		// The memorizing pause is 2 seconds in the first round and grows by one second each round.
		yield return new WaitForSeconds(waitTimeToMemorize);

		sManager.Play(curtainsClosingFXClip);

		curtains[0].transform.DOMoveX(-2.84f,1).SetEase(Ease.Linear);
		curtains[1].transform.DOMoveX(2.8f,1).SetEase(Ease.Linear);

		yield return new WaitForSeconds(1.5f);

		// The flags are hidden while the curtains cover them, so they can be moved without being
		// seen.
		foreach (GameObject item in flags)
		{
			item.SetActive(false);
		}

		sManager.Play(curtainsOpeningFXClip);

		curtains[0].transform.DOMoveX(curtain0OriginalXPos,1).SetEase(Ease.Linear);
		curtains[1].transform.DOMoveX(curtain1OriginalXPos,1).SetEase(Ease.Linear);

		yield return new WaitForSeconds(1);

		Instantiate(startEffectPrefab,Vector3.zero,Quaternion.identity);
		
		// goodFlagIndex lies in 0 to flags.Count - 1, so the new flag is always placed during the
		// loop.
		int goodFlagIndex = Random.Range (0, flags.Count);
		int index = -1;

		currentFlagPositionsIndex++;

		// index always equals i here. Slots before goodFlagIndex keep their number, and later ones
		// shift up by one to leave room for the good flag. With 3 old flags and goodFlagIndex 1,
		// the old flags go to slots 0, 2 and 3 and the good flag goes to slot 1.
		for (int i = 0; i < flags.Count; i++)
		{
			index++;
			if(index == goodFlagIndex){
				goodFlag = Instantiate(flagPrefab,Vector3.zero,Quaternion.identity);
				goodFlag.GetComponent<ObjectSequence>().setCurrentChildIndex(rndFlag.getRandom()-1);
				goodFlag.GetOrAddComponent<MouseEventSystem>().MouseEvent += GoodFlagClicked;
				Vector3 goodFlagPos = flagPositions[currentFlagPositionsIndex].elements[goodFlagIndex].transform.position;
	
				goodFlag.transform.DOMove(goodFlagPos,0.2f).SetEase(Ease.Linear);
				sManager.Play(moveFXClip);
				yield return new WaitForSeconds(0.4f);
			}


			int slotIndex = i;
			if(index >= goodFlagIndex)
				slotIndex ++;

			// Returning flags fly in from (1, 1, 1) rather than from where they were hidden.
			flags[i].transform.position = Vector3.one;
			flags[i].SetActive(true);

			Vector3 newPos = flagPositions[currentFlagPositionsIndex].elements[slotIndex].transform.position;

			flags[i].transform.DOMove(newPos,0.2f).SetEase(Ease.Linear);
			sManager.Play(moveFXClip);

			yield return new WaitForSeconds(0.4f);
		}

		canClick = true;
	}

	void GoodFlagClicked(GameObject target, MouseEventType type){
		if(type == MouseEventType.MOUSE_CLICK && canClick){
			Debug.Log("GOOD CLICK");
			sManager.Play(goodFXClip);
			canClick = false;
			Instantiate(goodEffectPrefab,target.transform.position,Quaternion.identity).ParticleSystemDone+=GoodEffectDone;
		}
	}

	void GoodEffectDone(ParticleSystemEvent target){
		// The game ends after the round with 7 flags, which is the sixth round.
		if(numberOfFlags + 1 > 7){
			Debug.Log("END GAME GOOD");
			die(1);
		}
		else{
			foreach (GameObject item in flags)
			{
				Destroy(item);
			}

			Destroy(goodFlag);
			waitTimeToMemorize ++;
			PutQ();
		}
	}

	void BadFlagClicked(GameObject target, MouseEventType type){
		// clickedFlags makes each wrong flag cost at most one life per round.
		if(type == MouseEventType.MOUSE_CLICK && canClick && !clickedFlags.Contains(target)){
			if(lifeHUD.decreaseLifes() > 0){
				Debug.Log("BAD CLICK");
				sManager.Play(badFXClip);
				clickedFlags.Add(target);
			}
			else{
				die(0);
			}
		}
	}

	Vector3 GetFlagCoords(){
		Vector3 point = Vector3.zero;
		bool tooClose = false;
		do{
			point = new Vector3(Random.Range(-2.6f,3.14f),Random.Range(-3.84f,3.27f),0);
			tooClose = false;

			foreach (GameObject item in flags)
			{
				Vector3 diff = item.transform.position - point;

				if(diff.sqrMagnitude < 4){
					tooClose = true;
					break;
				}
			}
			if(!tooClose && goodFlag != null){
				Vector3 diff = goodFlag.transform.position - point;

				if(diff.sqrMagnitude < 4){
					tooClose = true;
				}
			}

		}while(tooClose);

		

		return point;

	}
}
