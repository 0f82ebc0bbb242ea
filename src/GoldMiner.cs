/*
 * Runs the hook-and-catch round loop. putQ fades a black screen in, spawns itemsToGenPerLevel good
 * or bad items and places them one at a time at random spots. Update fires the hook on click or
 * Space while it swings, and hook_TriggerEntered attaches whatever the hook touches. Update scores
 * the item once the hook has reeled it in: good items fill the progress bar, and a particle
 * effect's done event decides between the next round, ending the game, or swinging again.
 * canClick, the hook's state flags and canPlaceNext are the shared state that orders these steps.
 */
using System.Collections;
using EduUtils;
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.GameUtil.RandomizerRules;

public class GoldMiner : MainGameScript {

    public AudioClip bg;
    public AudioClip goodFX;
    public AudioClip hookDownFX;
    public AudioClip hookUpFX;
    public AudioClip badFX;

    [ReadOnly]
    public int asked = 0;

    public int toAsk = 1;
    public int itemsToGenPerLevel = 5;

    public Animator character;

    public Transform progressBar;

    public Transform upperLimit;

    public Transform lowerLimit;

    public GoldMinerHook hook;

    public Collider2D badZone;

    public GoldMinerItem[] goodItems;

    public GoldMinerItem[] badItems;

    public SpriteRenderer blackScreen;

    public List<GoldMinerItem> itemsOnScreen;
    public bool canClick;
    /// <summary>
    /// One draw per spawned item: 50 or below picks a bad item, anything higher a good one.
    /// </summary>
    private Randomizer procRandom = Randomizer.CreateRandomizer<SemiRandom>(1, 100);
    private Randomizer goodRandom;
    private Randomizer badRandom;
    private bool originalScaleSpeed;
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip hookDownFXClip;
    private SoundClip hookUpFXClip;
    private SoundClip badFXClip;
    private SoundClip bgClip;
    /// <summary>
    /// Handshake between putQ and positionItem: putQ waits while this is false, so items are placed
    /// one by one and each overlap check sees the items placed before it.
    /// </summary>
    private bool canPlaceNext = true;
    public ParticleSystemCleaner goodEffectPrefab;

    /// <summary>
    /// Kept so the reel-in sound can be cut off when the carried item is scored.
    /// </summary>
    private AudibleSound currentPlayingHookUpSound;

    /// <summary>
    /// Set to 1 / totalGoods each round, e.g. 4 good items give 0.25 of the bar per catch.
    /// </summary>
    private float proggresBarrIncreaseAmount;

    /// <summary>
    /// The first round shows the black screen at full opacity at once, with no fade-in.
    /// </summary>
    private bool firstLoad = true;
    
    // Use this for initialization
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        hookDownFXClip = sManager.addSound(hookDownFX, "SFX");
        hookUpFXClip = sManager.addSound(hookUpFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        sManager.Play(bgClip).loop = true;
        goodRandom = Randomizer.CreateRandomizer<SemiRandom>(goodItems);
        badRandom = Randomizer.CreateRandomizer<SemiRandom>(badItems);
        StartCoroutine(putQ());
        hook.TriggerEntered += hook_TriggerEntered;
    }

    private void hook_TriggerEntered(ColliderEventSystem trigger, Collider2D other)
    {
        // Touches are ignored unless the hook is shooting, so items brushed while swinging or
        // reeling in stay put.
        if(hook.isShooting)
        {
            GoldMinerItem item = other.gameObject.GetComponent<GoldMinerItem>();
            if (item == null)
            {
                // The collider can sit on a sprite child of the item, so the item component is
                // searched upward.
                item = other.gameObject.GetComponentInParent<GoldMinerItem>();
            }
            if(null != item)
            {
                // Parenting to hookTarget makes the item travel with the hook, and Update detects
                // the catch through hookTarget.childCount.
                item.transform.parent = hook.hookTarget;
                item.transform.localPosition = Vector3.zero;
                item.transform.localEulerAngles = Vector3.zero;
                hook.isShooting = false;
                hook.isComingBack = true;
                currentPlayingHookUpSound = sManager.Play(hookUpFXClip);
                canClick = false;
                character.enabled = true;
                // Items that do not start on a random sprite switch to their second sprite once
                // hooked.
                if(!item.sprites.startRandom)
                    item.sprites.setCurrentChildIndex(1);
            }

        }
    }

    /// <summary>
    /// Put the next question in the level
    /// </summary>
    /// <returns></returns>
    private IEnumerator putQ()
    {
        blackScreen.gameObject.SetActive(true);

        canClick = false;

        if (firstLoad)
        {
            firstLoad = false;
            blackScreen.color = new Color(1, 1, 1, 1);
        }
        else
        {
            // Fades to opaque before the old items are destroyed, hiding the rebuild.
            blackScreen.DOColor(new Color(1, 1, 1, 1), 0.5f).SetEase(Ease.Linear);

            yield return new WaitForSeconds(0.5f);
        }
        // Removes everything left from the previous round, including uncaught bad items.
        if(itemsOnScreen != null)
        {
            foreach (GoldMinerItem goldItem in itemsOnScreen)
            {
                Destroy(goldItem.gameObject);
            }
        }
        
        itemsOnScreen = new List<GoldMinerItem>();
        int totalGoods = 0;
        
        for (int i = 0; i < itemsToGenPerLevel; i++)
        {
            canPlaceNext = true;
            Randomizer rand;
            GoldMinerItem[] items;
            if(procRandom.getRandom() <= 50)
            {
                rand = badRandom;
                items = badItems;
            }
            else
            {
                rand = goodRandom;
                items = goodItems;
                // Counts good items for the minimum check below and for the progress step.
                totalGoods++;
            }
            GoldMinerItem item = Instantiate<GoldMinerItem>(items[rand.getRandom()]);
            ObjectSequence sprites = item.gameObject.GetComponent<ObjectSequence>();
            // Items that start on a random sprite are positioned only after CurrentChildChanged
            // reports the chosen sprite, so the handler uses that sprite's collider; canPlaceNext
            // stays false until then.
            if (!sprites.startRandom)
            {
                // The coroutine runs to its first yield at once, so canPlaceNext is already false
                // when the wait below checks it.
                StartCoroutine(positionItem(item, sprites.CurrentChild.GetComponent<Collider2D>()));
                itemsOnScreen.Add(item);
            }
            else
            {
                sprites.CurrentChildChanged += itemSprites_CurrentChildChanged;
                canPlaceNext = false;
            }
            while (!canPlaceNext)
            {
                yield return new WaitForEndOfFrame();
            }

        }

        // A round needs at least two good items; e.g. 5 items with only 1 good start generation
        // over, and asked is not raised for the discarded set.
        if (totalGoods < 2)
        {
            StartCoroutine(putQ());
            yield break;
        }
       
        // e.g. 3 good items give about 0.333 per catch.
        proggresBarrIncreaseAmount = 1f / totalGoods;
        

        blackScreen.DOColor(new Color(1, 1, 1, 0), 0.5f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.5f);

        blackScreen.gameObject.SetActive(false);
        canClick = true;
        // Starts the hook swinging, which lets Update accept a shot.
        hook.isRotating = true;

        progressBar.localScale = new Vector3(0, 1, 1);

        // Raised only once a round is accepted, so doneness checks in
        // goodEffect_ParticleSystemDone count real rounds.
        asked++;
    }

    /// <summary>
    /// If the new item has a multiple sprite, this code calls again the coroutine to position it.
    /// </summary>
    /// <param name="sprite">Sprite.</param>
    /// <param name="index">Index.</param>
    private void itemSprites_CurrentChildChanged(ObjectSequence sprite, uint index)
    {
        // GetComponentInParent also checks the sequence's own object, so the item is found whether
        // the sequence sits on it or below it.
        GoldMinerItem item = sprite.GetComponentInParent<GoldMinerItem>();
        StartCoroutine(positionItem(item, sprite.CurrentChild.GetComponent<Collider2D>()));
        // Added here because putQ does not list random-sprite items itself.
        itemsOnScreen.Add(item);
    }

    /// <summary>
    /// Positions the item on screen, waiting for it to be set in a good position.
    /// </summary>
    /// <param name="item">Item.</param>
    /// <param name="itemCollider">Item collider.</param>
    private IEnumerator positionItem(GoldMinerItem item,Collider2D itemCollider)
    {
        // Set before the first yield so putQ keeps waiting until a spot is found.
        canPlaceNext = false;
        bool spotFound= false;
        while (!spotFound)
        {
            spotFound = true;
            // Random point in the rectangle between lowerLimit and upperLimit, with z at 0.
            Vector3 newPos = new Vector3(UnityEngine.Random.Range(lowerLimit.position.x, upperLimit.position.x), UnityEngine.Random.Range(lowerLimit.position.y, upperLimit.position.y));
            item.transform.position = newPos;
            // Out of rope reach: retries at once, without waiting a frame.
            if (Vector3.Distance(newPos, hook.transform.position) > hook.maxHookDistance)
            {
                spotFound = false;
            }
            else
            {
                // Waits for a physics step so the collider's contacts reflect the new position
                // before IsTouching is checked.
                yield return new WaitForFixedUpdate();
                if (itemCollider.IsTouching(badZone))
                {
                    spotFound = false;
                }
                else
                {
                    spotFound = !isOverlapping(itemCollider);
                }
            }
        }
        canPlaceNext = true;
    }

    /// <summary>
    /// Determines whether the item is touching other items.
    /// </summary>
    /// <returns><c>true</c> if this instance is overlapping the specified itemCollider; otherwise, <c>false</c>.</returns>
    /// <param name="itemCollider">Item collider.</param>
    private bool isOverlapping(Collider2D itemCollider)
    {
        foreach (GoldMinerItem item in itemsOnScreen)
        {
            // Compares against the collider of each placed item's current sprite.
            if (item.sprites.CurrentChild.GetComponent<Collider2D>().IsTouching(itemCollider))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Controls the main logic of the game: Putting more questions, catch the items, detect good and bad item collected, etc.
    /// </summary>
    void Update () {
        if(canClick && hook.isRotating)
        {
            // Put in update instead of trigger event
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
            {
                // Switching the flags hands control to GoldMinerHook.Update, which stretches the
                // rope.
                hook.isRotating = false;
                hook.isShooting = true;
                sManager.Play(hookDownFXClip);
            }
        }
        // A child on hookTarget with isComingBack cleared means the hook has finished reeling in
        // with an item; the hook does not resume swinging on its own in that case, so this block
        // or the particle handler must restart it.
        if (hook.hookTarget.childCount > 0 && !hook.isComingBack)
        {
            character.enabled = false;
            GoldMinerItem item = hook.hookTarget.GetChild(0).gameObject.GetComponent<GoldMinerItem>();
            if(item.good)
            {
                Debug.Log("good item collected");
                sManager.Play(goodFXClip);

                if(null != currentPlayingHookUpSound && currentPlayingHookUpSound.isPlaying)
                {
                    currentPlayingHookUpSound.Stop();
                    currentPlayingHookUpSound = null;
                }
              
                // For good items, the hook stays still until this effect's done event runs
                // goodEffect_ParticleSystemDone.
                Instantiate<ParticleSystemCleaner>(goodEffectPrefab).ParticleSystemDone += goodEffect_ParticleSystemDone;
                float nextValue = progressBar.localScale.x + proggresBarrIncreaseAmount;
                // Clamps the bar so rounding over several steps cannot push it past full.
                if(nextValue > 1)
                    nextValue = 1;
                progressBar.localScale = new Vector3(nextValue,1,1);

            }
            else
            {
                Debug.Log("Bad item collected!");
                sManager.Play(badFXClip);
                if(null != currentPlayingHookUpSound && currentPlayingHookUpSound.isPlaying)
                {
                    currentPlayingHookUpSound.Stop();
                    currentPlayingHookUpSound = null;
                }
                // A bad catch lets the player shoot again at once.
                hook.isRotating = true;
                canClick = true;
            }
            // Removed before the particle event fires, so allGoodCollectected no longer counts it.
            itemsOnScreen.Remove(item);
            Destroy(item.gameObject);

        }
    }

    private void goodEffect_ParticleSystemDone(ParticleSystemEvent target)
    {
        if(allGoodCollectected())
        {          
            Debug.Log("All good collected");
            // asked is raised when a round starts, so with toAsk 1 the first cleared round ends
            // the game.
            if(asked < toAsk)
            {
                StartCoroutine(putQ());
              
            }
            else
            {
                Debug.Log("End game good!");
                canClick = false;
                die(1);
            }
        }else
        {
            // Good items remain, so swinging resumes.
            hook.isRotating = true;
            canClick = true;
        }
    }

    /// <summary>
    /// Ses if all the good items in screen have been collected.
    /// </summary>
    /// <returns><c>true</c>, if good collected was allved, <c>false</c> otherwise.</returns>
    private bool allGoodCollectected()
    {
        // An empty list means nothing good is left.
        if(itemsOnScreen.Count == 0)
        {
            return true;
        }
        foreach(GoldMinerItem item in itemsOnScreen)
        {
            if(item.good)
            {
                return false;
            }
        }
        return true;
    }
}
