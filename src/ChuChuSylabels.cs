using System.Collections;
using EduUtils;
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.Sound;
using EduUtils.GameUtil;
using EduUtils.GameUtil.RandomizerRules;

/// <summary>
/// Each round plays a word; the player loads one crystal per syllable into wagons and presses the
/// train button to check.
/// </summary>
public class ChuChuSylabels : MainGameScript {


    #region Inspector fields

    public LifeHUD lifeHUD;

    /// <summary>
    /// The object that is holding the buttom to replay the sound of the next element to clean.
    /// </summary>
    public GameObject soundReplayButton;

    /// <summary>
    /// The bg sound.
    /// </summary>
    public AudioClip bg;

    /// <summary>
    /// The good fx sound.
    /// </summary>
    public AudioClip goodFX;

    /// <summary>
    /// The wagon click fx sound.
    /// </summary>
    public AudioClip wagonClickFX;

    /// <summary>
    /// The train fx sound.
    /// </summary>
    public AudioClip trainFX;

    /// <summary>
    /// The bad fx sound.
    /// </summary>
    public AudioClip badFX;

    /// <summary>
    /// The train.
    /// </summary>
    public GameObject train;

    /// <summary>
    /// The train button.
    /// </summary>
    public TrainButton trainButton;

    /// <summary>
    /// If the player can click.
    /// </summary>
    public bool canClick;

    /// <summary>
    /// The questions to ask.
    /// </summary>
    public int toAsk;

    /// <summary>
    /// The amount of asked questions.
    /// </summary>
    [ReadOnly]
    public int asked;

    /// <summary>
    /// The options of elements.
    /// </summary>
    public ObjectSequence[] elementHolders;

    /// <summary>
    /// The sounds for the one syllable items.
    /// </summary>
    public AudioClip[] oneSilableSounds;

    /// <summary>
    /// The sounds for the two syllable items.
    /// </summary>
    public AudioClip[] twoSilableSounds;

    /// <summary>
    /// The sounds for the Three syllable items.
    /// </summary>
    public AudioClip[] threeSilableSounds;

    /// <summary>
    /// The sounds for the four syllable items.
    /// </summary>
    public AudioClip[] fourSilableSounds;

    #endregion

    #region private fields

    /// <summary>
    /// Index 0 to 3 holds one- to four-syllable clips, matching the elementHolders index.
    /// </summary>
    private List<SoundClip[]> allClips = new List<SoundClip[]>();
    private SoundClip[] oneSilableClips;
    private SoundClip[] twoSilableClips;
    private SoundClip[] threeSilableClips;
    private SoundClip[] fourSilableClips;

    /// <summary>
    /// The crystal prefab.
    /// </summary>
    public ObjectSequence crystalPrefab;

    /// <summary>
    /// The wagons.
    /// </summary>
    public GameObject[] wagons;

    private Randomizer[] itemRandoms;

    private Randomizer elementHolderRandom;

    private ObjectSequence currentItemHolder;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip wagonClickFXClip;
    private SoundClip trainFXClip;
    private SoundClip badFXClip;
    private SoundClip bgClip;
    private SoundClip itemSound;

    #endregion

    // Use this for initialization
    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg,"BACKGROUND");
        goodFXClip = sManager.addSound(goodFX,"SFX");
        wagonClickFXClip = sManager.addSound(wagonClickFX,"SFX");
        trainFXClip = sManager.addSound(trainFX,"SFX");
        badFXClip = sManager.addSound(badFX,"SFX");
        oneSilableClips = sManager.addSounds(oneSilableSounds,sManager.getLayerByName("VOICE")).ToArray();
        twoSilableClips = sManager.addSounds(twoSilableSounds,sManager.getLayerByName("VOICE")).ToArray();
        threeSilableClips = sManager.addSounds(threeSilableSounds,sManager.getLayerByName("VOICE")).ToArray();
        fourSilableClips = sManager.addSounds(fourSilableSounds,sManager.getLayerByName("VOICE")).ToArray();
        allClips.Add(oneSilableClips);
        allClips.Add(twoSilableClips);
        allClips.Add(threeSilableClips);
        allClips.Add(fourSilableClips);
        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        sManager.Play(bgClip).loop = true;

        elementHolderRandom = Randomizer.CreateRandomizer<DefaultRandomRule>(elementHolders);
        itemRandoms = new Randomizer[elementHolders.Length];
        for (int i = 0; i < itemRandoms.Length; i++)
        {
            // One randomizer per holder picks which of its children is shown.
            itemRandoms[i] = Randomizer.CreateRandomizer<DefaultRandomRule>(elementHolders[i].children);
        }
        foreach (GameObject w in wagons)
        {
            w.AddComponent<MouseEventSystem>().MouseEvent += wagonClick;
        }

        trainButton.gameObject.AddComponent<TrainButtonMouseEvent>().MouseEvent += trainClickEvent;
        putQ();
        soundReplayButton.AddComponent<MouseEventSystem>().MouseEvent += doReplaySound;
    }
    /// <summary>
    /// Handles the sound replaying
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="type">Type.</param>
    private void doReplaySound(GameObject target, MouseEventType type)
    {
        if (MouseEventType.DOWN == type)
        {
            if (canClick)
            {
                if (itemSound != null)
                    itemSound.Play();
            }
        }
    }

    /// <summary>
    /// Handles the mouse click events on the train button.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="type">Type.</param>
    private void trainClickEvent(TrainButton target, MouseEventType type)
    {
        if (MouseEventType.DOWN == type)
        {
            if (canClick)
            {
                int fullWagons = 0;
                foreach (GameObject g in wagons)
                {
                    // A wagon with three children counts as loaded; an empty one has two.
                    if (g.transform.childCount == 3)
                    {
                        fullWagons++;
                    }
                }
                // The holder's name is parsed as the expected syllable count, so holder names must
                // be integers.
                if (fullWagons == int.Parse(currentItemHolder.name))
                {
                    canClick = false;
                    sManager.Play(goodFXClip);
                    StartCoroutine(doClean());
                    target.green.SetActive(true);
                    target.red.SetActive(false);

                }
                else
                {
                    canClick = false;
                    // Losing the last life ends the game with die(0) instead of allowing a retry.
                    if (lifeHUD.decreaseLifes() > 0)
                    {
                        target.green.SetActive(false);
                        target.red.SetActive(true);
                        Debug.Log("Bad click!");
                        sManager.Play(badFXClip);
                        StartCoroutine(delayedReset(0.5f));
                    }else
                    {
                        die(0);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Delays the reable of clicking
    /// </summary>
    /// <returns>The reset.</returns>
    /// <param name="delay">Delay.</param>
    private IEnumerator delayedReset(float delay)
    {
        yield return new WaitForSeconds(delay);
        canClick = true;
    }

    /// <summary>
    /// Clears the items in the train
    /// </summary>
    /// <returns>The clean up an advances to the next level.</returns>
    private IEnumerator doClean()
    {
        foreach (GameObject g in wagons)
        {
            DOTween.Play(g.transform.Find("game4_9"));
        }
        sManager.Play(trainFXClip);
        train.transform.DOMove(new Vector3(21.38f, 2.6f, 0), 2).SetEase(Ease.Linear);

        yield return new WaitForSeconds(2);
        // Jumps the train back to the left edge so it can drive in again empty.
        train.transform.position = new Vector3(-12.6f, 2.6f, 0);

        foreach (GameObject w in wagons)
        {
            if (w.transform.Find("crystal") != null)
            {
                Destroy(w.transform.Find("crystal").gameObject);
            }
        }

        train.transform.DOMove(new Vector3(2.5f, 2.6f, 0), 2).SetEase(Ease.Linear);
        trainButton.green.SetActive(false);
        trainButton.red.SetActive(true);
        yield return new WaitForSeconds(2);

        // asked is already raised by putQ, so the game ends once toAsk rounds are played.
        if (asked < toAsk)
        {
            putQ();
        }
        else
        {
            die(1);
        }
    }

    private void wagonClick(GameObject target, MouseEventType type)
    {
        if (MouseEventType.DOWN == type)
        {
            if (canClick)
            {
                // An empty wagon gets a crystal; clicking a loaded one removes its crystal.
                if (target.transform.childCount == 2)
                {
                    sManager.Play(wagonClickFXClip);
                    ObjectSequence crystal = Instantiate<ObjectSequence>(crystalPrefab);
                    crystal.name = "crystal";
                    
                    crystal.transform.position = elementHolders[0].transform.position;
                    // Clicks stay blocked until the crystal lands, so one wagon cannot get two.
                    canClick = false;
                    StartCoroutine(doFly(crystal, target));
                }
                else
                {
                    Destroy(target.transform.Find("crystal").gameObject);
                }
            }
        }
    }

    private IEnumerator doFly(ObjectSequence crystal, GameObject wagon)
    {
        Vector3 abovePos = new Vector3(wagon.transform.position.x, 4.32f, wagon.transform.position.z);
        crystal.transform.DOMove(abovePos, 1).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1f);
        crystal.CurrentChild.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground1";

        // Parenting makes the crystal count toward the wagon's child total and move with the
        // train.
        crystal.transform.parent = wagon.transform;

        Vector3 landingPos = wagon.transform.position;
        landingPos.y += 0.6f;
        crystal.transform.DOMove(landingPos, 0.2f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.3f);

        canClick = true;

    }

    private void putQ()
    {
        foreach (ObjectSequence o in elementHolders)
        {
            o.gameObject.SetActive(false);
        }

        foreach (GameObject w in wagons)
        {
            DOTween.Pause(w.transform.Find("game4_9"));
        }
        // Resets once all holders are used, so holders repeat only after each has been shown.
        if (!elementHolderRandom.randomRule.hasNumbersLeft())
        {
            elementHolderRandom.randomRule.Reset();
        }
        int holderIndex = elementHolderRandom.getRandom();
        ObjectSequence holder = elementHolders[holderIndex];
        currentItemHolder = holder;
        Randomizer itemRandom = itemRandoms[holderIndex];

        holder.gameObject.SetActive(true);

        if (!itemRandom.randomRule.hasNumbersLeft())
        {
            itemRandom.randomRule.Reset();
        }
        holder.setCurrentChildIndex(itemRandom.getRandom());

        
        //Playing the element sound
        itemSound = allClips[holderIndex][itemRandom.randomRule.getLastBlock()];
        itemSound.Play();
        

        canClick = true;
        asked++;
    }

}
