/*
 * Runs a salad game. Each round picks a salad at random, plays its voice clip and reshuffles the
 * faces of the item buttons. The player must click items in the order of that salad's empty slots,
 * and each slot's required item index comes from its name. A right click reveals the bowl item and
 * moves the slot highlight, while a wrong one costs a life and locks that item until the next
 * right click. After toAsk finished salads die(1) ends the game, and running out of lives calls
 * die(0).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Interface;

public class PrepareSalad : MainGameScript {

    public LifeHUD lifeHUD;

    // Audio
    public AudioClip bg;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip[] saladSounds;

    /// <summary>
    /// Number of salads asked before the game ends successfully.
    /// </summary>
    public int toAsk = 3;

    public ObjectSequence[] items;
    public GameObject[] salads;
    /// <summary>
    /// Per salad, the empty slots in answer order. emptyItems and saladinBowlItems are indexed in
    /// parallel.
    /// </summary>
    public MultiDimensionalGameObjectArray[] emptyItems;
    public MultiDimensionalGameObjectArray[] saladinBowlItems;

    public Transform itemCircle, emptyItemCircle;

    public Transform bowl;

    public ParticleSystemCleaner goodClickEffectPrefab, badClickEffectPrefab, goodEffectPrefab;

    public bool canClick;

    int asked, currentSalad, currentEmptyItem;
    Randomizer rndSalad, rndItem;
    List<GameObject> itemsAlreadyClicked;

    // Sounds
    SoundManager sManager;
    SoundClip goodFXClip, badFXClip;
    SoundClip bgClip;
    SoundClip[] saladClips;

    public void Start() {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        saladClips = sManager.addSounds(saladSounds, sManager.getLayerByName("VOICE")).ToArray();
        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        sManager.Play(bgClip).loop = true;

        foreach (var item in items)
        {
            item.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += ItemClicked;
        }
        rndSalad = new Randomizer(1, salads.Length, false);
        PutQ();

    }

    void ItemClicked(GameObject target, MouseEventType type) {
        if(type == MouseEventType.Down && canClick && !itemsAlreadyClicked.Contains(target)){
            // The required index is the integer before the first underscore of the slot's name.
            // For example, a slot named 3_a needs the item showing child 3.
            var neededItemIndex = int.Parse(emptyItems[currentSalad].elements[currentEmptyItem].name.Split('_')[0]);
            if(target.GetComponent<ObjectSequence>().CurrentChildIndex == neededItemIndex){
                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);
                // A right click unlocks items that were clicked wrongly before.
                itemsAlreadyClicked.Clear();

                Instantiate(goodClickEffectPrefab, target.transform.position, Quaternion.identity);

                saladinBowlItems[currentSalad].elements[currentEmptyItem].SetActive(true);
                currentEmptyItem++;
                // Once every slot of this salad is filled, input stays off until GoodEffectDone.
                if(currentEmptyItem >= saladinBowlItems[currentSalad].elements.Length){
                    Debug.Log("SALAD READY");
                    canClick = false;
                    Instantiate(goodEffectPrefab, bowl.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
                }else{
                    emptyItemCircle.transform.position = emptyItems[currentSalad].elements[currentEmptyItem].transform.position;
                }
            }else{
                if (lifeHUD.decreaseLifes() > 0) {
                    Debug.Log("BAD CLICK");
                    sManager.Play(badFXClip);

                    Instantiate(badClickEffectPrefab, target.transform.position, Quaternion.identity);

                    itemsAlreadyClicked.Add(target);
                }else{
                    die(0);
                }
            }
        }
    }

    void GoodEffectDone(ParticleSystemEvent target) {
        // asked is incremented in PutQ, so with toAsk 3 the game ends after the third salad is
        // completed.
        if(asked >= toAsk) {
            Debug.Log("END GAME GOOD");
            die(1);
        }else{
            salads[currentSalad].SetActive(false);
            PutQ();
        }
    }

    void PutQ() {
        asked++;
        currentEmptyItem = 0;
        itemsAlreadyClicked = new List<GameObject>();
        currentSalad = rndSalad.getRandom(false) - 1;
        Debug.Log("currentSalad: " + currentSalad);
        saladClips[currentSalad].Play();
        salads[currentSalad].SetActive(true);
        // A new Randomizer each round reshuffles which child every item button shows. Subtracting
        // 1 turns a draw that starts at 1 into a zero-based index.
        rndItem = new Randomizer(1, items[0].children.Length, false);
        foreach (var item in items)
        {
            item.setCurrentChildIndex(rndItem.getRandom(false) - 1);
        }
        itemCircle.transform.position = items[0].transform.position;
        emptyItemCircle.transform.position = emptyItems[currentSalad].elements[currentEmptyItem].transform.position;

        canClick = true;
    }

    /// <summary>
    /// Called by ItemController on hover to move the highlight circle.
    /// </summary>
    public void MouseOnItem(Vector3 itemPosition) {
        itemCircle.transform.position = itemPosition;
    }
}
