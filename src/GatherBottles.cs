/*
 * Runs a grid level in which horik moves one cell per arrow or WASD key press to collect bottles,
 * while randomly placed obstacles cost a life on contact. PutQ builds each level: it resets the
 * counters, puts horik back on its start cell, picks random sprites for the level's bottles and
 * fills part of the free cells with obstacles. Each touched bottle with a good writing flies into
 * the box, and DestroyTarget counts it when it lands. Once every bottle of a level is counted, the
 * next level is built through GoodEffectDone and PutQ, or the game ends with die(1) after the last
 * one. Running out of lives ends it with die(0).
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GatherBottles : MainGameScript
{
    public AudioClip bg;
    public AudioClip goodFX;
    public AudioClip boopFX;
    public AudioClip badFX;
    public LifeHUD lifeHUD;

    public GameObject[] randomObjectPrefabs;
    public GameObject horik;
    public Transform boxTransform;

    public MultiDimensionalGameObjectArray[] levels;
    public GridRep grid;
    public ParticleSystemCleaner pickupEffectPrefab;
    public ParticleSystemCleaner goodEffectPrefab;
    public bool canClick;

    public int horikInitialXCoord = 3;
    public int horikInitialYCoord;

    private int currentLevel;
    private int currentLevelScore;
    private Randomizer rndBottle;
    private Randomizer rndWriting;
    private Randomizer rndBadWriting;
    private int horikXCoord;
    private int horikYCoord;
    private Quaternion originalHorikRotation;
    private TimeCalculator timeCalc = new TimeCalculator(1f, 0.1f);
    private List<GameObject> badObjects;
    private bool levelEnd;
    private int goodObjectCount;
    private KeyboardEventSystem keyboard;
    [ReadOnly]
    public bool moveLeft;
    [ReadOnly]
    public bool moveRight;
    [ReadOnly]
    public bool moveUp;
    [ReadOnly]
    public bool moveDown;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip boopFXClip;
    private SoundClip badFXClip;
    private SoundClip bgClip;

    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        boopFXClip = sManager.addSound(boopFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        sManager.Play(bgClip).loop = true;

        keyboard = KeyboardEventSystem.getInstance();
        keyboard.addKey(KeyCode.LeftArrow);
        keyboard.addKey(KeyCode.RightArrow);
        keyboard.addKey(KeyCode.UpArrow);
        keyboard.addKey(KeyCode.DownArrow);
        keyboard.addMap(KeyCode.A, KeyCode.LeftArrow);
        keyboard.addMap(KeyCode.D, KeyCode.RightArrow);
        keyboard.addMap(KeyCode.W, KeyCode.UpArrow);
        keyboard.addMap(KeyCode.S, KeyCode.DownArrow);
        keyboard.KeyBoardEvent += keyboard_KeyBoardEvent;
        originalHorikRotation = horik.transform.rotation;
        // The draw runs from 1 to the number of bottle sprites under the first element's first
        // child, and PutQ subtracts one to get a child index, so every level must use the same
        // bottle sequence.
        rndBottle = new Randomizer(1, levels[0].elements[0].transform.
            GetChild(0).gameObject.GetComponent<ObjectSequence>().children.Length);
        // PutQ turns these draws into writing indices from 0 upward, and BottleEntered treats any
        // index up to 15 as a good writing.
        rndWriting = new Randomizer(1, 16);
        // Starts at 17, so obstacle writings get indices from 16 up, above the range BottleEntered
        // accepts as good.
        rndBadWriting = new Randomizer(17, levels[0].elements[0].transform.
            GetChild(1).gameObject.GetComponent<ObjectSequence>().children.Length);
        PutQ();
    }

    private void keyboard_KeyBoardEvent(KeyboardEventType keyboardEventType, KeyCode keyCode)
    {
        // Held keys arrive as PRESSED and are ignored, so one press moves exactly one cell. Input
        // is also dropped while a move tween is running (canClick false) and after a level is
        // finished.
        if (keyboardEventType == KeyboardEventType.PRESSED || !canClick || levelEnd) { return; }
        if (keyCode == KeyCode.LeftArrow && keyboardEventType == KeyboardEventType.DOWN)
        {
            GoLeft();
        }
        if (keyCode == KeyCode.RightArrow && keyboardEventType == KeyboardEventType.DOWN)
        {
            GoRight();
        }
        if (keyCode == KeyCode.UpArrow && keyboardEventType == KeyboardEventType.DOWN)
        {
            GoUp();
        }
        if (keyCode == KeyCode.DownArrow && keyboardEventType == KeyboardEventType.DOWN)
        {
            GoDown();
        }
    }

    /// <summary>
    /// X is the row, so going up lowers horikXCoord. Row 0 is the top limit, except in column 12,
    /// where the top limit is row 1.
    /// </summary>
    private void GoUp()
    {
        int max = 0;
        if (horikYCoord == 12)
        {
            max = 1;
        }
        if (horikXCoord - 1 >= max)
        {
            canClick = false;
            horikXCoord--;
            // Horik is reparented to the target cell before it moves. This marks the cell as
            // occupied for the childCount check in PutQ and lets BadObjectClick reparent it back.
            horik.transform.parent = grid[horikXCoord][horikYCoord].transform;
            horik.transform.LookAt2D(grid[horikXCoord][horikYCoord].transform.position);
            // CanClick runs only when the 0.2 s move finishes. BadObjectClick kills the tween
            // before that can happen, so it sets canClick itself.
            horik.transform.DOMove(grid[horikXCoord][horikYCoord].transform.position, 0.2f).SetEase(Ease.Linear).OnComplete(CanClick);
        }
    }

    /// <summary>
    /// The column limit depends on the row: 11 in row 0, 9 below row 4, otherwise 12. For example,
    /// from row 5, column 9 a right press does nothing.
    /// </summary>
    private void GoRight()
    {
        int max = 12;
        if (horikXCoord == 0)
        {
            max = 11;
        }
        else if (horikXCoord > 4)
        {
            max = 9;
        }
        if (horikYCoord + 1 <= max)
        {
            canClick = false;
            horikYCoord++;
            horik.transform.parent = grid[horikXCoord][horikYCoord].transform;
            horik.transform.LookAt2D(grid[horikXCoord][horikYCoord].transform.position);
            horik.transform.DOMove(grid[horikXCoord][horikYCoord].transform.position, 0.2f).SetEase(Ease.Linear).OnComplete(CanClick);
        }
    }

    /// <summary>
    /// The bottom row is 6, or 4 when the column is above 9. For example, from row 4, column 10 a
    /// down press does nothing.
    /// </summary>
    private void GoDown()
    {
        int max = 6;
        if (horikYCoord > 9)
        {
            max = 4;
        }
        if (horikXCoord + 1 <= max)
        {
            canClick = false;
            horikXCoord++;
            horik.transform.parent = grid[horikXCoord][horikYCoord].transform;
            horik.transform.LookAt2D(grid[horikXCoord][horikYCoord].transform.position);
            horik.transform.DOMove(grid[horikXCoord][horikYCoord].transform.position, 0.2f).SetEase(Ease.Linear).OnComplete(CanClick);
        }
    }

    /// <summary>
    /// Column 0 is the only limit when moving left, whatever the row.
    /// </summary>
    private void GoLeft()
    {
        if (horikYCoord - 1 >= 0)
        {
            canClick = false;
            horikYCoord--;
            horik.transform.parent = grid[horikXCoord][horikYCoord].transform;
            horik.transform.LookAt2D(grid[horikXCoord][horikYCoord].transform.position);
            horik.transform.DOMove(grid[horikXCoord][horikYCoord].transform.position, 0.2f).SetEase(Ease.Linear).OnComplete(CanClick);
        }
    }

    private void CanClick()
    {
        canClick = true;
    }

    /// <summary>
    /// Builds the current level and is called again by GoodEffectDone for each later level. It
    /// expects currentLevel to be a valid index into levels.
    /// </summary>
    private void PutQ()
    {
        levelEnd = false;
        currentLevelScore = 0;
        goodObjectCount = 0;
        badObjects = new List<GameObject>();
        horikXCoord = horikInitialXCoord;
        horikYCoord = horikInitialYCoord;
        horik.transform.parent = grid[horikInitialXCoord][horikInitialYCoord].transform;
        horik.transform.localPosition = Vector3.zero;
        horik.transform.rotation = originalHorikRotation;
        for (int kk = 0; kk < levels[currentLevel].elements.Length; kk++)
        {
            GameObject bottle = levels[currentLevel].elements[kk].transform.GetChild(0).gameObject;
            GameObject writing = levels[currentLevel].elements[kk].transform.GetChild(1).gameObject;

            // Once every value has been drawn, the Randomizer rule is reset so that drawing can go
            // on when there are more bottles than sprites.
            if (!rndBottle.randomRule.hasNumbersLeft())
            {
                rndBottle.randomRule.Reset();
            }
            bottle.GetComponent<ObjectSequence>().setCurrentChildIndex(rndBottle.getRandom() - 1);

            if (!rndWriting.randomRule.hasNumbersLeft())
            {
                rndWriting.randomRule.Reset();
            }
            int writingIndex = rndWriting.getRandom() - 1;
            writing.GetComponent<ObjectSequence>().setCurrentChildIndex(writingIndex);

            // Every placed element counts toward goodObjectCount. DestroyTarget compares the
            // landed count against it to decide that a level is complete.
            goodObjectCount++;

            levels[currentLevel].elements[kk].GetOrAddComponent<ColliderEventSystem>().TriggerEntered += BottleEntered;
            BottleController controller = levels[currentLevel].elements[kk].GetComponent<BottleController>();
            // Parenting each bottle to its cell gives the cell a child, so the obstacle loop below
            // never picks that cell.
            levels[currentLevel].elements[kk].transform.parent = grid[controller.xCoord][controller.yCoord].transform;
        }
        // Worked example with 7 rows, 13 columns and 5 bottles: 91 - 6 - 5 = 80 free cells. Level
        // 0 then gets ceil(80 * 0.2) = 16 obstacles, and later levels get ceil(80 * 0.5) = 40.
        int freeCellCount = grid.rows * grid.cols - 6 - levels[currentLevel].elements.Length;
        float maxPercentage = 0.5f;
        if (currentLevel == 0)
        {
            maxPercentage = 0.2f;
        }
        int maxRandomObstacles = Mathf.CeilToInt(freeCellCount * maxPercentage);
        int prefabIndex = 0;
        int x = 0;
        int y = 0;
        for (int cc = 0; cc < maxRandomObstacles; cc++)
        {
            do
            {
                // Integer Random.Range excludes its upper bound, so x and y always fall inside the
                // grid. Cells that already hold horik, a bottle or an earlier obstacle are drawn
                // again.
                x = Random.Range(0, grid.rows);
                y = Random.Range(0, grid.cols);
            }
            while (grid[x][y].transform.childCount > 0);

            // Picks one of the first three obstacle prefabs. Only prefab 2 has a writing child,
            // and it gets a bad writing.
            prefabIndex = Random.Range(0, 3);
            GameObject obstacle = Instantiate(randomObjectPrefabs[prefabIndex], grid[x][y].transform.position, Quaternion.identity);
            if (prefabIndex == 2)
            {
                if (!rndBadWriting.randomRule.hasNumbersLeft())
                {
                    rndBadWriting.randomRule.Reset();
                }
                obstacle.transform.GetChild(1).gameObject.GetComponent<ObjectSequence>().setCurrentChildIndex(rndBadWriting.getRandom() - 1);
            }
            obstacle.transform.parent = grid[x][y].transform;
            // GetOrAddComponent keeps it to one ColliderEventSystem per obstacle. BadObjectEntered
            // reacts only to an object named horik.
            obstacle.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += BadObjectEntered;
            badObjects.Add(obstacle);
        }
        // Input is turned back on only after the whole level, with its obstacles, has been built.
        canClick = true;
    }

    private void BadObjectEntered(ColliderEventSystem trigger, Collider2D other)
    {
        if (other.name == "horik")
        {
            BadObjectClick();
        }
    }

    private void BottleEntered(ColliderEventSystem trigger, Collider2D other)
    {
        if (other.name == "horik")
        {
            // The writing sequence sits at child 1 of the bottle. Its current index tells a good
            // writing (0 to 15) from a bad one.
            int symbolIndex = (int)trigger.transform.GetChild(1).gameObject.GetComponent<ObjectSequence>().CurrentChildIndex;
            if (symbolIndex <= 15)
            {
                Debug.Log("GOOD OBJECT");
                sManager.Play(boopFXClip);
                // A bottle is counted once, so it stops listening while it flies to the box.
                trigger.TriggerEntered -= BottleEntered;
                // The flight time comes from timeCalc, based on how far the bottle is from the
                // box. The same time drives the move, the shrink and the delay before the bottle
                // is counted.
                float time = timeCalc.calcTime(trigger.transform.position, boxTransform.position);
                // The target point sits 0.5 to the left of and 1 above the box. DestroyTarget
                // spawns the pickup effect at the same point.
                Vector3 position = new Vector3(boxTransform.position.x - 0.5f, boxTransform.position.y + 1f, boxTransform.position.z);

                // The bottle sprite and its writing go to two separate foreground sorting layers
                // for the flight.
                trigger.transform.GetChild(0).gameObject.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground5";
                trigger.transform.GetChild(1).gameObject.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground6";

                trigger.transform.DOMove(position, time).SetEase(Ease.Linear);
                trigger.transform.DOScale(Vector3.zero, time).SetEase(Ease.Linear);

                StartCoroutine(DestroyTarget(trigger.gameObject, time));
            }
            else
            {
                BadObjectClick();
                badObjects.Remove(trigger.gameObject);
                Destroy(trigger.gameObject);
            }
        }
    }

    private void BadObjectClick()
    {
        Debug.Log("BAD OBJECT");
        // Stops any move tween that is running so horik does not slide on from where it was hit
        // before being reset to its start cell.
        horik.transform.DOKill();
        int remainingLives = lifeHUD.decreaseLifes();
        if (remainingLives > 0)
        {
            sManager.Play(badFXClip);
            horikXCoord = horikInitialXCoord;
            horikYCoord = horikInitialYCoord;
            horik.transform.parent = grid[horikInitialXCoord][horikInitialYCoord].transform;
            horik.transform.localPosition = Vector3.zero;
            horik.transform.rotation = originalHorikRotation;
            // Needed because the killed tween never calls CanClick, and without this the keys
            // would stay locked.
            canClick = true;
        }
        else
        {
            die(0);
        }
    }

    /// <summary>
    /// Waits for the flight to end, then spawns the pickup effect, removes the bottle and counts
    /// it. The last count of a level locks input and picks between the next level and a won game.
    /// </summary>
    IEnumerator DestroyTarget(GameObject target, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Instantiate(pickupEffectPrefab, new Vector3(boxTransform.position.x - 0.5f, boxTransform.position.y + 1f, boxTransform.position.z), Quaternion.identity);
        Destroy(target);
        currentLevelScore++;
        if (currentLevelScore >= goodObjectCount)
        {
            Debug.Log("GOOD LEVEL");
            sManager.Play(goodFXClip);
            canClick = false;
            levelEnd = true;
            // For example, with 3 levels, finishing level 0 or 1 loads the next one, and finishing
            // level 2 calls die(1).
            if (currentLevel + 1 < levels.Length)
            {
                Debug.Log("LOAD NEXT LEVEL");
                Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
            }
            else
            {
                Debug.Log("END GAME GOOD");
                die(1);
            }
        }
    }

    /// <summary>
    /// Runs after the level-complete effect ends. It removes the old obstacles and moves to the
    /// next level.
    /// </summary>
    private void GoodEffectDone(ParticleSystemEvent target)
    {
        foreach (GameObject obstacle in badObjects)
        {
            Destroy(obstacle);
        }
        currentLevel++;
        // Activates the object that holds the next level's elements before PutQ builds that level
        // inside it.
        levels[currentLevel].elements[0].transform.parent.gameObject.SetActive(true);
        PutQ();
    }
}
