/*
 * Runs a two-level bottle puzzle. Each question spawns one bottle on level 1 or two on level 2.
 * Each child whose name starts with "sprite" is hidden in place as a slot, and a visible copy of
 * it is placed at a random position kept apart from the others. The player selects a copy and then
 * clicks the slot with the same name: a match flies the copy in and reveals the slot, and a
 * mismatch plays an error sound. When all of a bottle's slots are shown, the slots and contour are
 * removed and the whole bottle sprite appears. When every bottle is done, the end of the particle
 * effect calls questionComplete, which advances the question and level and finally calls die(1).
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

public class PerfumeBottleGame : MainGameScript
{
    /// <summary>
    /// Either 1 or 2 during play; it sets how many bottles are spawned and which spawnPoints child
    /// they use.
    /// </summary>
    public int currentLevel = 1;

    public AudioClip bg, goodFX, clickFX, flyFX, badFX;

    private SoundManager sManager;

    private SoundClip badFXClip, goodFXClip,clickFXClip,flyFXClip, bgClip;

    /// <summary>
    /// Gates both click handlers; it is false while the final effect of a question plays.
    /// </summary>
    [ReadOnly]
    public bool canClick = false;

    public ParticleSystemCleaner goodEffectPrefab;

    public GameObject[] bottlePrefabs;

    public Transform spawnPoints;
    public Transform upperLimit, lowerLimit;

    public float minDistance = 1f;

    private Randomizer bottleRandom;

    /// <summary>
    /// Slots are the hidden originals inside the bottles, and visible pieces are the scattered
    /// copies; both are rebuilt by each putQ.
    /// </summary>
    private List<GameObject> assembledPieces, visiblePieces;

    /// <summary>
    /// Scatter positions already used in the current question, across all its bottles, checked by
    /// checkRange.
    /// </summary>
    private List<Vector3> positions;

    private SelectableGameObject currentSelected;
    private GameObject selectedVisiblePiece;

    [ReadOnly]
    public int asked = 0;
    /// <summary>
    /// Two questions per level over two levels gives four questions in a full game.
    /// </summary>
    int questionsPerLevel = 2;


    private int completedBottles;

    public GameObject[] currentBottles;

    /// <summary>
    /// Slots already answered with a wrong-sound for the current selection; reset on every
    /// selection click, and always created before a slot click can pass the currentSelected check.
    /// </summary>
    private List<GameObject> badClicks;


    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        flyFXClip = sManager.addSound(flyFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        sManager.Play(bgClip).loop = true;

        bottleRandom = new Randomizer(0, bottlePrefabs.Length - 1);
        putQ();
    }


    private void putQ()
    {
        // Bottles of the previous question are destroyed before new ones are spawned.
        if (currentBottles != null)
        {
            foreach (GameObject go in currentBottles)
            {
                Destroy(go);
            }
            currentBottles = null;
        }
      

        if(currentLevel == 1)
        {
            currentBottles = new GameObject[1];
        }else
        {
            currentBottles = new GameObject[2];
        }

        completedBottles = 0;

        visiblePieces = new List<GameObject>();
        assembledPieces = new List<GameObject>();
        positions = new List<Vector3>();
        for (int i = 0; i < currentBottles.Length; i++)
        {
            // The spawn point is child i of spawnPoints child currentLevel - 1; for example, the
            // second bottle on level 2 uses GetChild(1).GetChild(1).
            currentBottles[i] = Instantiate(bottlePrefabs[bottleRandom.getRandom()],
                spawnPoints.GetChild(currentLevel - 1).GetChild(i).position,
                Quaternion.identity);

            //Do assembled pieces
            foreach (Transform t in currentBottles[i].transform)
            {
                // Copies keep the original name, so a copy matches its slot by name alone.
                if (t.name.StartsWith("sprite"))
                {
                    GameObject visiblePiece = Instantiate(t.gameObject);
                    visiblePiece.name = t.gameObject.name;
                    visiblePieces.Add(visiblePiece);
                    // The slot stays in place with its renderer off and only becomes visible when
                    // its copy lands.
                    t.gameObject.GetComponent<SpriteRenderer>().enabled = false;
                    assembledPieces.Add(t.gameObject);
                    Vector3 randomPos = Vector3.zero;
                    bool goodPosition = false;

                    // Keeps drawing positions until one is at least minDistance from every earlier
                    // piece of this question.
                    while (!goodPosition)
                    {
                        randomPos = new Vector3(Random.Range(upperLimit.position.x, lowerLimit.position.x),
                    Random.Range(upperLimit.position.y, lowerLimit.position.y));
                        goodPosition = checkRange(randomPos);
                    }
                    positions.Add(randomPos);
                    visiblePiece.transform.position = randomPos;
                    t.gameObject.AddComponent<MouseEventSystem>().MouseEvent += assembledPieceClicked;
                    visiblePiece.AddComponent<SelectableMouseEvent>().MouseEvent += visiblePieceClicked;
                }
            }
        }
        canClick = true;

        asked++;
    }



    private void visiblePieceClicked(SelectableGameObject target, MouseEventType type)
    {
        if(type == MouseEventType.CLICKED)
        {
            if(canClick && target.Selectable)
            {
                badClicks = new List<GameObject>();
                // On the first pick, the piece is selected and raised to a higher sorting layer.
                if (currentSelected == null)
                {
                    sManager.Play(clickFXClip);
                    currentSelected = target;
                    currentSelected.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground8";
                    currentSelected.selected = true;
                    return;
                }


                currentSelected.selected = false;
                currentSelected.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground7";
                // Clicking a different piece moves the selection to it; clicking the same piece
                // again falls through and clears the selection.
                if (currentSelected != target)
                {
                    currentSelected = target;
                    currentSelected.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground8";
                    currentSelected.selected = true;
                    return;
                }

                currentSelected = null;
            }
        }
    }
    private void assembledPieceClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICKED)
        {
            if (canClick && currentSelected != null)
            {
                // Any slot with the copy's name accepts it, so pieces with equal names are
                // interchangeable.
                if (target.name == currentSelected.name)
                {
                    sManager.Play(flyFXClip);
                    // The flying copy cannot be selected again before it is destroyed.
                    currentSelected.Selectable = false;
                    StartCoroutine(doFly(target, currentSelected));
                    currentSelected = null;
                    return;
                }

                // Each wrong slot plays the error sound only once until another piece is clicked.
                if (!badClicks.Contains(target))
                {
                    badClicks.Add(target);
                    badFXClip.Play();
                }
            }
        }
    }



    public IEnumerator doFly(GameObject targetChild, SelectableGameObject selection)
    {
        // The tween and the wait both last 0.5 s, so the copy reaches the slot before it is
        // destroyed and the slot is shown.
        selection.transform.DOMove(targetChild.transform.position, 0.5f);
        yield return new WaitForSeconds(0.5f);
        selection.transform.DOKill();
        Destroy(selection.gameObject);
        targetChild.GetComponent<SpriteRenderer>().enabled = true;
        // The bottle counts as complete only when every "sprite" sibling of this slot has its
        // renderer enabled.
        bool done = true;
        GameObject parent = targetChild.transform.parent.gameObject;
        foreach (Transform t in parent.transform)
        {
            if (t.name.StartsWith("sprite"))
            {
                if (!t.gameObject.GetComponent<SpriteRenderer>().enabled)
                {
                    done = false;
                    break;
                }
            }
        }

        if (done)
        {
            foreach (Transform t in parent.transform)
            {
                if (t.name.StartsWith("sprite"))
                {
                    Destroy(t.gameObject);
                }
            }

            // Expects each bottle to have children named "contour" and "bottle".
            Destroy(parent.transform.Find("contour").gameObject);
            parent.transform.Find("bottle").GetComponent<SpriteRenderer>().enabled = true;
            completedBottles++;
            sManager.Play(goodFXClip);
            ParticleSystemCleaner goodEffect = Instantiate(goodEffectPrefab, parent.transform.position, Quaternion.identity);
            // Level 1 finishes after one bottle and level 2 after two, matching the array length.
            if(completedBottles == currentBottles.Length)
            {
                Debug.Log("All bottles complete!");
                canClick = false;
                // The next question waits until this particle effect reports that it is done.
                goodEffect.ParticleSystemDone += questionComplete;


            }
            else
            {
                Debug.Log("A bottle is complete, but one still remains");
            }
           
        }
    }

    private void questionComplete(ParticleSystemEvent target)
    {
        // Trace: on level 1, putQ sets asked to 1, so the first completion asks again; after the
        // second, asked 2 meets the limit, resets to 0 and moves to level 2; after level 2's
        // second question, currentLevel becomes 3 and the game ends.
        if(asked >= questionsPerLevel)
        {
            asked = 0;
            currentLevel++;
            if(currentLevel > 2)
            {
                Debug.Log("end game good!");
                canClick = false;
                die(1);
            }
            else
            {
                Debug.Log("Level finished, creating new level!");
                putQ();
            }
          
        }
        else
        {
            Debug.Log("Completed one question, moving on");
            putQ();
        }
    }

    /// <summary>
    /// Returns false as soon as any recorded position is closer than minDistance, and true when the
    /// list is empty.
    /// </summary>
    private bool checkRange(Vector3 newPosition)
    {
        foreach(Vector3 v in positions)
        {
            if(Vector3.Distance(newPosition,v) < minDistance)
            {
                return false;
            }
        }

        return true;
    }
}
