/*
 * Runs a memory game of 25 rock pairs scattered over the cave. The two rocks of a pair share a
 * rock sprite and a symbol. PutQ places all 50 rocks, and RockClicked handles the clicks: the
 * first click selects a rock, and the second one either removes both rocks when their symbols
 * match or clears the selection. The game ends with die(1) once the effect that follows the last
 * match finishes.
 */
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using System.Collections.Generic;
using UnityEngine;

public class MatchSymbolsInCave : MainGameScript
{
    public AudioClip bg;
    public AudioClip finishFX;
    public AudioClip goodFX;
    public AudioClip clickFX;
    public AudioClip badFX;

    public GameObject symbolPrefab;
    public GameObject rockPrefab;
    public ParticleSystemCleaner matchEffectPrefab;
    public ParticleSystemCleaner goodEffectPrefab;
    public bool canClick;

    private Randomizer rndRock;
    private Randomizer rndSymbol;
    private List<GameObject> rocks;
    private GameObject firstRockClicked;

    private SoundManager sManager;
    private SoundClip finishFXClip;
    private SoundClip goodFXClip;
    private SoundClip clickFXClip;
    private SoundClip badFXClip;
    private SoundClip bgClip;

    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        finishFXClip = sManager.addSound(finishFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        sManager.Play(bgClip).loop = true;

        PutQ();
    }

    private void PutQ()
    {
        // The list must exist before GetRockCoords runs, because that method checks new positions
        // against every rock already placed.
        rocks = new List<GameObject>();
        rndRock = new Randomizer(1, 10);
        rndSymbol = new Randomizer(1, 25);
        for (int ii = 0; ii < 25; ii++)
        {
            // The first rock of a pair gets random picks. The second rock, placed below, copies
            // both indices so the two match.
            Vector3 pos1 = GetRockCoords();

            //rock1
            GameObject rock1 = Instantiate(rockPrefab, pos1, Quaternion.identity);
            ObjectSequence rock1Seq = rock1.GetComponent<ObjectSequence>();
            if (!rndRock.randomRule.hasNumbersLeft())
            {
                rndRock.randomRule.Reset();
            }
            rock1Seq.setCurrentChildIndex(rndRock.getRandom() - 1);

            GameObject rock1symbol = Instantiate(symbolPrefab, pos1, Quaternion.identity);
            // The symbol is parented to the chosen child of the rock, the same object that gets
            // the click listener. This lets GetSymbolIndex find the symbol among the children of
            // the click target.
            rock1symbol.transform.parent = rock1Seq.CurrentChild.transform;
            ObjectSequence rock1SymbolSeq = rock1symbol.GetComponent<ObjectSequence>();
            rock1Seq.CurrentChild.GetOrAddComponent<MouseEventSystem>().MouseEvent += RockClicked;
            if (!rndSymbol.randomRule.hasNumbersLeft())
            {
                rndSymbol.randomRule.Reset();
            }
            rock1SymbolSeq.setCurrentChildIndex(rndSymbol.getRandom() - 1);

            rocks.Add(rock1);

            //rock2
            Vector3 pos2 = GetRockCoords();

            GameObject rock2 = Instantiate(rockPrefab, pos2, Quaternion.identity);
            ObjectSequence rock2Seq = rock2.GetComponent<ObjectSequence>();
            rock2Seq.setCurrentChildIndex((int)rock1Seq.CurrentChildIndex);

            GameObject rock2symbol = Instantiate(symbolPrefab, pos2, Quaternion.identity);
            rock2symbol.transform.parent = rock2Seq.CurrentChild.transform;
            ObjectSequence rock2SymbolSeq = rock2symbol.GetComponent<ObjectSequence>();
            rock2Seq.CurrentChild.GetOrAddComponent<MouseEventSystem>().MouseEvent += RockClicked;
            rock2SymbolSeq.setCurrentChildIndex((int)rock1SymbolSeq.CurrentChildIndex);

            rocks.Add(rock2);
        }
        canClick = true;
    }

    /// <summary>
    /// Draws points in the rectangle x -6.44 to 6.74, y 6.8 to 30 until one lies at least
    /// sqrt(3.3), about 1.82 units, from every rock in the list, and keeps drawing with no limit.
    /// </summary>
    private Vector3 GetRockCoords()
    {
        Vector3 position = Vector3.zero;
        bool retry = false;
        do
        {
            position = new Vector3(Random.Range(-6.44f, 6.74f), Random.Range(6.8f, 30.0f), 0f);
            retry = false;
            foreach (GameObject rock in rocks)
            {
                if ((rock.transform.position - position).sqrMagnitude < 3.3f)
                {
                    retry = true;
                    break;
                }
            }
        }
        while (retry);

        return position;
    }

    /// <summary>
    /// target is the clicked child of a rock, not the rock root stored in rocks. Clicking the
    /// selected rock again only clears the selection.
    /// </summary>
    private void RockClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICKED && canClick)
        {
            if (firstRockClicked == null)
            {
                sManager.Play(clickFXClip);
                firstRockClicked = target;
                // Tints the selected rock so that it shows as picked until the second click.
                target.GetComponent<SpriteRenderer>().color = new Color(0f, 1f, 0.9568628f); //aqua
            }
            else
            {
                if (target != firstRockClicked)
                {
                    int firstSymbolIndex = GetSymbolIndex(firstRockClicked.transform);
                    int secondSymbolIndex = GetSymbolIndex(target.transform);
                    // -1 means no child named with symbols was found, so a rock without a symbol
                    // never counts as a match.
                    if (firstSymbolIndex != -1 && secondSymbolIndex != -1 && firstSymbolIndex == secondSymbolIndex)
                    {
                        Debug.Log("GOOD CLICK");
                        sManager.Play(goodFXClip);
                        Instantiate(matchEffectPrefab, firstRockClicked.transform.position, Quaternion.identity);
                        // rocks holds the root objects, so the parent of each clicked child is
                        // what gets removed. The clicked child is destroyed together with its
                        // symbol.
                        rocks.Remove(firstRockClicked.transform.parent.gameObject);
                        Destroy(firstRockClicked);

                        Instantiate(matchEffectPrefab, target.transform.position, Quaternion.identity);
                        rocks.Remove(target.transform.parent.gameObject);
                        Destroy(target);

                        // When both rocks of the last pair are gone, the list is empty and the end
                        // effect starts.
                        if (rocks.Count == 0)
                        {   //GOOD LEVEL
                            sManager.Play(finishFXClip);
                            Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
                        }
                    }
                    else
                    {
                        Debug.Log("BAD CLICK");

                        sManager.Play(badFXClip);
                        firstRockClicked.GetComponent<SpriteRenderer>().color = Color.white;
                    }
                }
                // Every second click, match or not, clears the selection and resets the tint of
                // the clicked rock.
                firstRockClicked = null;
                target.GetComponent<SpriteRenderer>().color = Color.white;
            }
        }
    }

    /// <summary>
    /// Returns the CurrentChildIndex of the first child whose name contains symbols, or -1 when no
    /// child's name does.
    /// </summary>
    private int GetSymbolIndex(Transform target)
    {
        int index = -1;
        foreach (Transform child in target)
        {
            if (child.name.Contains("symbols"))
            {
                index = (int)child.gameObject.GetComponent<ObjectSequence>().CurrentChildIndex;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Locks input before ending, so clicks that come during die(1) are ignored.
    /// </summary>
    private void GoodEffectDone(ParticleSystemEvent target)
    {
        Debug.Log("END GAME GOOD");
        canClick = false;
        die(1);
    }
}
