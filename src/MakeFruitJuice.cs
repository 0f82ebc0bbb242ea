/*
 * A juice-making round: a spoken prompt names a fruit, and the player clicks a fruit whose name
 * prefix (text before '_') matches it, then the machine opening with that same name. The fruit
 * tweens into the opening, and FillTheGlass grows the flowing and full juice, slides the glass
 * away and back, and schedules RestartGame. RestartGame calls die(1) after toAsk rounds or
 * otherwise calls PutQ for the next round. Wrong fruits or openings each cost one life through
 * lifeHUD, and die(0) ends the game when none remain. goodFruitIndex, isFruitClicked and canClick
 * carry the round's state between the click handlers and coroutines.
 */
using DG.Tweening;
using EduUtils;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


public class MakeFruitJuice : MainGameScript
{
    public int toAsk = 5;
    /// <summary>
    /// Incremented at the start of each round by PutQ, so it counts the round in progress.
    /// </summary>
    private int asked = 0;
    public LifeHUD lifeHUD;
    private Randomizer rndLeguma;
    private Randomizer rndFruit;

    public AudioClip bg;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip enterFX;
    public AudioClip fillFX;
    public AudioClip[] speechFX;

    public GameObject[] fruits;
    public GameObject[] entries;
    public Transform[] entriesTop;
    public GameObject glass;

    public ObjectSequence flowingJuice;
    public ObjectSequence fullJuice;

	public ParticleSystemCleaner fruitEffectPrefab;
	public ParticleSystemCleaner entryEffectPrefab;

    public bool canClick = false;
    /// <summary>
    /// Set after a correct fruit, which enables opening clicks and blocks further fruit clicks this
    /// round.
    /// </summary>
    private bool isFruitClicked;
    /// <summary>
    /// Set to the prompted fruit by PutQ, then replaced by the clicked fruit when it matches, since
    /// several fruits can share a prefix.
    /// </summary>
    private int goodFruitIndex;

    private Vector3[] originalFruitPositions;
    private float originalGlassPositionX;

    /// <summary>
    /// Wrong fruits and openings already penalised this round; clicking them again costs no extra
    /// life.
    /// </summary>
    private List<GameObject> clickedFruits;
    private List<GameObject> clickedEntries;

    TimeCalculator timeCalc = new TimeCalculator(1.0f);

    AudibleSound waterSoundClip;

    //sound stuff

    SoundManager sManager;

	SoundClip goodFXClip;
	SoundClip badFXClip;
	SoundClip enterFXClip;
	SoundClip fillFXClip;
	SoundClip[] speechFXClip;

    SoundClip bgClip;

    public GameObject reListen;

	public void Start ()
	{

		// Resetting before getInstance means clips from an earlier scene are not kept in the
		// layers used here.
		SoundManager.reset();
		sManager = SoundManager.getInstance();

        
        bgClip = sManager.addSound(bg, "BACKGROUND");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        enterFXClip = sManager.addSound(enterFX, "SFX");
        fillFXClip = sManager.addSound(fillFX, "SFX");

        speechFXClip = new SoundClip[speechFX.Length];
		for (int i = 0; i < speechFX.Length; i++)
		{
            speechFXClip[i] = sManager.addSound(speechFX[i], "VOICE");
        }

        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        sManager.Play(bgClip).loop = true;

        foreach (GameObject fruit in fruits)
		{
			MouseEventSystem mes = fruit.GetOrAddComponent<MouseEventSystem>();
            mes.MouseEvent += FruitClicked;
		}

        foreach (GameObject entry in entries)
        {
            MouseEventSystem mes = entry.GetOrAddComponent<MouseEventSystem>();
            mes.MouseEvent += EntryClicked;
        }

        originalFruitPositions = new Vector3[fruits.Length];
        for (int i = 0; i < fruits.Length; i++)
        {
            originalFruitPositions[i] = fruits[i].transform.position;
        }

        // Only x is stored because the glass leaves and returns along x.
        originalGlassPositionX = glass.transform.position.x;

        reListen.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReListenSpeech;

        // Starts the first round, which makes asked equal 1.
        PutQ();
    }

    void ReListenSpeech(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseUp && canClick)
        {
            Debug.Log("fruit to find: "+fruits[goodFruitIndex].GetComponent<ObjectSequence>().CurrentChild.name);
            // The speech clip is indexed by the fruit's child index, so speechFX must be ordered
            // like the fruit sequence children.
            sManager.Play(speechFXClip[fruits[goodFruitIndex].GetComponent<ObjectSequence>().CurrentChildIndex]);
        }
    }

	void EntryClicked(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.MouseUp && canClick && isFruitClicked && !clickedEntries.Contains(target))
		{
            // For example, a child named "name_x" needs an opening named "name".
            string fruitName = fruits[goodFruitIndex].GetComponent<ObjectSequence>().CurrentChild.name.Split('_')[0];
			if (target.name == fruitName)
			{
                Debug.Log("GOOD ENTRY CLICKED");
                sManager.Play(goodFXClip);

                // Stays false through the whole animation; PutQ sets it true again.
                canClick = false;
                Instantiate(entryEffectPrefab, target.transform.position, Quaternion.identity);

                int entryIndex = Array.IndexOf(entries, target);

                // Order 3 keeps the fruit in front while it moves. The move's completion calls
                // EnterMachine, which drops it to 0 so it passes behind the machine. The drop's
                // completion below then sets 2.
                ChangeLayer(3);
                //vars
                float timeTweening = timeCalc.calcTime(fruits[goodFruitIndex].transform.position, entriesTop[entryIndex].position);

                //tweening the fruit and sorting the fruit layers to touch the entry top and surpass it
                fruits[goodFruitIndex].transform.DOMove(entriesTop[entryIndex].position, timeTweening)
                    .SetEase(Ease.Linear).OnComplete(EnterMachine);

                // Shrinks the fruit back from the 1.5 scale set in FruitClicked during the move.
                fruits[goodFruitIndex].transform.DOScale(Vector3.one, timeTweening)
                    .SetEase(Ease.Linear);

                // Starts just after the move ends: the fruit drops to y 2.2 over 0.3 s while a
                // second tween shrinks it to zero.
                fruits[goodFruitIndex].transform.DOMoveY(2.2f, 0.3f).SetEase(Ease.Linear).SetDelay(timeTweening+0.01f).OnComplete(() =>
                {
                    ChangeLayer(2);
                });

                //tween the scale of the fruit down
                fruits[goodFruitIndex].transform.DOScale(Vector3.zero, 0.3f)
                    .SetEase(Ease.Linear).SetDelay(timeTweening + 0.01f);

                //juice spawning
                StartCoroutine(FillTheGlass(entryIndex, timeTweening + 0.31f));

            }
			else
			{
                Debug.Log("BAD ENTRY CLICKED");
                clickedEntries.Add(target);
                if(lifeHUD.decreaseLifes() > 0)
				{
                    sManager.Play(badFXClip);
                }
				else
				{
                    die(0);
				}
			}
		}
	}

    /// <summary>
    /// Changes the sprite on the fruit's current child, so it must run while that child is still
    /// shown.
    /// </summary>
    void ChangeLayer(int newLayer)
    {
        //change the sorting layer of the fruit for the timing
        fruits[goodFruitIndex].GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().sortingOrder = newLayer;
    }

    void EnterMachine()
    {
        sManager.Play(enterFXClip);
        ChangeLayer(0);
    }

    IEnumerator FillTheGlass(int entryIndex, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        waterSoundClip = sManager.Play(fillFXClip);

        flowingJuice.setCurrentChildIndex(entryIndex);
        Transform flowingJuiceTransform = flowingJuice.CurrentChild.transform;

        // The flowing juice is the child matching the chosen opening, started at zero height.
        flowingJuiceTransform.localScale = new Vector3(flowingJuiceTransform.localScale.x, 0, flowingJuiceTransform.localScale.z);
        flowingJuice.gameObject.SetActive(true);

        // Each step adds 0.05 and waits at least a frame, so the stream grows over about 20
        // frames; the full juice below takes about 100 steps of 0.01.
        while (flowingJuiceTransform.localScale.y < 1)
        {
            flowingJuiceTransform.localScale = new Vector3(flowingJuiceTransform.localScale.x, flowingJuiceTransform.localScale.y + 0.05f, flowingJuiceTransform.localScale.z);
            yield return new WaitForSeconds(0.0001f);
        }

        fullJuice.setCurrentChildIndex(entryIndex);
        Transform fullJuiceTransform = fullJuice.CurrentChild.transform;

        fullJuiceTransform.localScale = new Vector3(fullJuiceTransform.localScale.x, 0, fullJuiceTransform.localScale.z);
        fullJuice.gameObject.SetActive(true);

        // Reset to unit scale before the endless x wobble, which is killed once the glass is full.
        flowingJuiceTransform.localScale = Vector3.one;

        flowingJuiceTransform.DOScaleX(1.5f, 0.1f)
                      .SetEase(Ease.Linear)
                      .SetLoops(-1, LoopType.Yoyo);

        while (fullJuiceTransform.localScale.y < 1)
        {
            fullJuiceTransform.localScale = new Vector3(fullJuiceTransform.localScale.x, fullJuiceTransform.localScale.y + 0.01f, fullJuiceTransform.localScale.z);
            yield return new WaitForSeconds(0.0001f);
        }

        DOTween.Kill(flowingJuiceTransform);

        if (waterSoundClip != null && waterSoundClip.isPlaying)
        {
            waterSoundClip.Stop();
        }

        flowingJuice.gameObject.SetActive(false);

        // The glass slides out in 1 s, the full juice is hidden at 1 s, the glass returns from 1.1
        // s to 2.1 s, and RestartGame runs at 2.5 s after both slides.
        glass.transform.DOMoveX(-13, 1.0f).SetEase(Ease.Linear);
        StartCoroutine(HideFullJuice(1.0f));
        glass.transform.DOMoveX(originalGlassPositionX, 1.0f).SetEase(Ease.Linear).SetDelay(1.1f);

        StartCoroutine(RestartGame(2.5f));
    }

    IEnumerator HideFullJuice(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        fullJuice.gameObject.SetActive(false);
    }

    IEnumerator RestartGame(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

		// With toAsk 5, the fifth round has asked 5, so after it the game ends with die(1) instead
		// of starting a sixth.
		if (asked >= toAsk)
		{
            Debug.Log("END GAME GOOD");
            die(1);
        }
		else
		{
            // The fruit was scaled to zero and moved into the machine, so it is restored before
            // the next round reuses it.
            fruits[goodFruitIndex].transform.localScale = Vector3.one;
            fruits[goodFruitIndex].transform.position = originalFruitPositions[goodFruitIndex];
            PutQ();
        }
	}

	void FruitClicked(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.MouseUp && canClick && !isFruitClicked && !clickedFruits.Contains(target))
		{
            // Fruits match on the text before '_', as the openings do.
            string clickedFruitName = target.GetComponent<ObjectSequence>().CurrentChild.name.Split('_')[0];
            string goodFruitName = fruits[goodFruitIndex].GetComponent<ObjectSequence>().CurrentChild.name.Split('_')[0];

			if (clickedFruitName == goodFruitName)
			{
                Debug.Log("GOOD FRUIT CLICK");
                sManager.Play(goodFXClip);

                isFruitClicked = true;
                // The clicked fruit becomes the one animated and restored later, even if it is not
                // the prompted fruit.
                goodFruitIndex = Array.IndexOf(fruits, target);
                Instantiate(fruitEffectPrefab, target.transform.position, Quaternion.identity);
                // Enlarged to mark the pick; the move tween brings it back to one.
                target.transform.localScale = Vector3.one*1.5f;


            }
			else
			{
                Debug.Log("BAD FRUIT CLICK");
                clickedFruits.Add(target);
                if (lifeHUD.decreaseLifes() > 0)
                {
                    sManager.Play(badFXClip);
                }
                else
                {
                    die(0);
                }
            }
		}
	}

	void PutQ()
	{
        asked++;

        clickedFruits = new List<GameObject>();
        clickedEntries = new List<GameObject>();
        isFruitClicked = false;
        flowingJuice.gameObject.SetActive(false);
        fullJuice.gameObject.SetActive(false);

        // Two separate ranges of child indices are drawn from: rndLeguma sets the first fruits,
        // rndFruit supplies children from index 10 upward for the copies.
        rndLeguma = new Randomizer(1, 9);
        rndFruit = new Randomizer(10, fruits[0].GetComponent<ObjectSequence>().children.Length);

        // Four fruits drawn from fruitRandom each get a child from rndLeguma.
        int[] fruitOrder = new int[4];
        var fruitRandom = new Randomizer(1, 8);
        for (int i = 0; i < fruitOrder.Length; i++)
        {
            fruitOrder[i] = fruitRandom.getRandom() - 1;
            fruits[fruitOrder[i]].GetComponent<ObjectSequence>().setCurrentChildIndex(rndLeguma.getRandom() - 1);
        }

        int[] copyFruitOrder = new int[4];

        // Four more fruits from the same fruitRandom each get a child from rndFruit, retried until
        // its prefix equals the paired original's. rndFruit is reset whenever it runs out of
        // numbers.
        for (int i = 0; i < copyFruitOrder.Length; i++)
        {
            copyFruitOrder[i] = fruitRandom.getRandom() - 1;
            //SEQUENCE
            string originalFruitName = fruits[fruitOrder[i]].GetComponent<ObjectSequence>().CurrentChild.name.Split('_')[0];
            string copyFruitName = "";
            var sequence = fruits[copyFruitOrder[i]].GetComponent<ObjectSequence>();
            do
            {

                if (!rndFruit.randomRule.hasNumbersLeft())
                    rndFruit.randomRule.Reset();

                sequence.setCurrentChildIndex(rndFruit.getRandom() - 1);
                copyFruitName = sequence.CurrentChild.name.Split('_')[0];
            } while (originalFruitName != copyFruitName);
        }

        // Any fruit may be the prompted one, including fruits no draw above changed this round.
        goodFruitIndex = UnityEngine.Random.Range(0, fruits.Length);
        Debug.Log("fruit to find: " + fruits[goodFruitIndex].GetComponent<ObjectSequence>().CurrentChild.name);
        sManager.Play(speechFXClip[fruits[goodFruitIndex].GetComponent<ObjectSequence>().CurrentChildIndex]);

        canClick = true;
	}
}
