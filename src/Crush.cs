/*
 * Runs a two-stage board game: a falling-candy match-three grid whose cleared fruits fill four
 * bottles, then a stage where number cards are placed by clicking a card and then a shelf whose
 * jar count equals its value. Start sets up sounds, hooks cell clicks and seeds the grid, and
 * cellClick swaps two neighbors only when the swap would line up three. Each Update frame drops
 * new candies in from invisibleGrid, explodes one matched group, lets candies fall into gaps, and
 * refills once nothing moves. Exploded candies send their fruit to a bottle through removeMe and
 * FillTheJar, and when every bottle is full CheckWin starts ActivateLevelTwo, whose NumberClicked
 * and ShelfClick handlers finish the game. game_enabled gates stage one and level2CanClick gates
 * stage two.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Events;

/// <summary>
/// die, called by both end paths, is not defined here and comes from the MainGameScript base.
/// </summary>
public class Crush : EduUtils.Interface.MainGameScript
{
    public AudioClip bg;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;
    public AudioClip matchFX;
    public AudioClip finishFX;

    /// <summary>
    /// Indexed by currentLevel; ActivateLevelTwo hides entry 0 and shows entry 1, so at least two
    /// are needed.
    /// </summary>
    public GameObject[] levels;

    /// <summary>
    /// Cells are addressed grid[row][column], and row indices grow downward, since getElements
    /// treats x - 1 as above and x + 1 as below.
    /// </summary>
    public GridRep grid;
    /// <summary>
    /// New candies are first parented to the cell here that matches their target, and Update moves
    /// them into grid; its cells must sit two transform levels below it for Update's parent check
    /// to spot them.
    /// </summary>
    public GridRep invisibleGrid;
    public Sprite normalCell;
    public Sprite highlightCell;

    /// <summary>
    /// Backing field for selectedCandy; assigning it directly skips the Selected and UnSelected
    /// calls the property makes.
    /// </summary>
    public CrushCandyElement _selectedCandy;

    private List<CrushCandyElement> candyElements = new List<CrushCandyElement>();

    /// <summary>
    /// One flag per bottle, indexed by the number at the front of a fruit's name, so that number
    /// must be 0 to 3; all four set means stage one is won.
    /// </summary>
    private bool[] isBottleFull = new bool[4];

    public TimeCalculator timeCalc = new TimeCalculator(6.02f, 1.0f);

    /// <summary>
    /// Supplies the element cloned for every new candy in fillEmptySpaces.
    /// </summary>
    public ICandyGenerator generator;

    public static Crush instance;

    /// <summary>
    /// False stops clicks, Update and refilling; endGame and CheckWin clear it.
    /// </summary>
    public bool game_enabled = true;

    /// <summary>
    /// These three arrays are indexed by bottle number, like isBottleFull.
    /// </summary>
    public GameObject[] bottleJams;
    public GameObject[] bottleGoodEffects;
    public GameObject[] bottleOkSigns;

    /// <summary>
    /// Each card shows one child, and its child index plus one is the card's value; at most four
    /// cards fit, since ActivateLevelTwo records them in a four-slot array.
    /// </summary>
    public ObjectSequence[] numbers;
    /// <summary>
    /// shelfs[i] is judged against jars[i] in ShelfClick, so the two arrays must line up by index.
    /// </summary>
    public GameObject[] shelfs;
    public MultiDimensionalGameObjectArray[] jars;

    public GameObject levelTwoEffectPrefab;

    private int currentLevel;
    /// <summary>
    /// Card picked and waiting for a shelf click, or null when none is picked.
    /// </summary>
    private SelectableGameObject numberClicked;
    /// <summary>
    /// Correct placements in stage two; reaching shelfs.Length ends it.
    /// </summary>
    private int level2Score;
    /// <summary>
    /// True during stage two, and it also makes CheckWin return early so a late bottle fill cannot
    /// start stage two again.
    /// </summary>
    private bool level2CanClick;

    /// <summary>
    /// Every value is tried in turn by cellClick, checkHasValidMoves and getMach; single directions
    /// look two cells away, paired ones one cell each side, so a candy in the middle of a line is
    /// caught.
    /// </summary>
    private enum CheckDirection
    {
        UP,
        DOWN,
        UP_DOWN,
        LEFT,
        RIGHT,
        LEFT_RIGHT
    }

    /// <summary>
    /// Moves the highlight: the old candy gets UnSelected, the new one Selected, and setting the
    /// same candy again does nothing.
    /// </summary>
    public CrushCandyElement selectedCandy
    {
        get
        {
            return _selectedCandy;
        }

        set
        {
            if (value == _selectedCandy) return;
            if (_selectedCandy != null) _selectedCandy.UnSelected();
            _selectedCandy = value;
            if (value != null) _selectedCandy.Selected();
        }
    }

    private EduUtils.Sound.AudibleSound currentSoundPlaying;
    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;
    SoundClip clickFXClip;
    SoundClip matchFXClip;
    SoundClip finishFXClip;
    SoundClip bgClip;
    /// <summary>
    /// Set in Update to match whether any candy was falling that frame.
    /// </summary>
    public bool hasAnim;
    // Use this for initialization
    public void Start()
    {
        EduUtils.Sound.SoundManager.reset();
        sManager = EduUtils.Sound.SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        matchFXClip = sManager.addSound(matchFX, "SFX");
        finishFXClip = sManager.addSound(finishFX, "SFX");
        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        sManager.Play(bgClip).loop = true;

        instance = this;
        for (int i = grid.rows - 1; i >= 0; i--)
        {
            for (int j = grid.cols - 1; j >= 0; j--)
            {
                // Each grid cell gets its own MouseEventSystem, so a click arrives as the cell
                // object and cellClick finds the candy among its children.
                grid[i][j].AddComponent<MouseEventSystem>().MouseEvent += cellClick;
            }
        }
        // The board starts empty, so every cell has nothing above it and each one receives a candy
        // waiting in invisibleGrid.
        fillEmptySpaces();
    }

    /// <summary>
    /// Two-click swap: the first click picks a movable candy, the same candy again cancels, a
    /// neighbor triggers the swap test, and any other candy just clears the pick; falling or
    /// blocking candies ignore clicks.
    /// </summary>
    private void cellClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && game_enabled)
        {
            CrushCandyElement candy = target.GetComponentInChildren<CrushCandyElement>();
            if (candy != null && !candy.isFalling && !candy.isBlocking)
            {
                if (selectedCandy == null)
                {
                    if (candy.movable == true)
                    {
                        selectCell(target);
                        selectedCandy = candy;
                    }
                }
                else if (selectedCandy == candy)
                {
                    selectedCandy = null;
                    selectCell(null);
                }
                else if (grid.isNeighbor(candy.position, selectedCandy.position))
                {
                    // Asks whether selectedCandy would complete a line of three around candy's
                    // cell; the Contains check stops it being counted twice when it already lies
                    // in that direction.
                    bool firstTest = false;
                    foreach (CheckDirection direction in System.Enum.GetValues(typeof(CheckDirection)))
                    {
                        List<CrushCandyElement> matches = getElements(candy.position, direction);
                        if (!matches.Contains(selectedCandy))
                            matches.Add(selectedCandy);
                        if (isMatch(matches)) firstTest = true;
                    }
                    // Mirror case: candy moved into selectedCandy's cell.
                    bool secondTest = false;
                    foreach (CheckDirection direction in System.Enum.GetValues(typeof(CheckDirection)))
                    {
                        List<CrushCandyElement> matches = getElements(selectedCandy.position, direction);
                        if (!matches.Contains(candy))
                            matches.Add(candy);
                        if (isMatch(matches)) secondTest = true;
                    }
                    if (firstTest || secondTest)
                    {
                        selectedCandy.UnSelected();
                        // Swapping parents makes hasCandy see both cells held by their new owners
                        // at once; the visible slide happens in Update, which tweens any candy
                        // whose position differs from its target.
                        Transform parrent = selectedCandy.transform.parent;
                        selectedCandy.transform.parent = candy.transform.parent;
                        candy.transform.parent = parrent;
                        selectedCandy.target = candy.position;
                        candy.target = selectedCandy.position;
                        // willMoveToMatch keeps the moving candy out of isMatch until doneFall
                        // clears it at the end of its tween, so no match fires mid-slide.
                        if (firstTest && !secondTest) selectedCandy.willMoveToMatch = true;
                        if (secondTest && !firstTest) candy.willMoveToMatch = true;
                        if (firstTest && secondTest)
                        {
                            selectedCandy.willMoveToMatch = true;
                            candy.willMoveToMatch = true;
                        }
                        selectedCandy = null;
                        selectCell(null);
                    }
                    else
                    {
                        selectedCandy = null;
                        selectCell(null);
                        Debug.Log("Bad click!");
                        sManager.Play(badFXClip);
                    }
                }
                else
                {
                    selectedCandy = null;
                    selectCell(null);
                }
            }
        }
    }

    private void selectCell(GameObject cell)
    {

    }

    /// <summary>
    /// True when no cell above target in its column holds a candy, row 0 being the top; for target
    /// (3,2) it checks (0,2), (1,2) and (2,2).
    /// </summary>
    private bool canGoDown(GridPoint target)
    {
        for (int i = 0; i < target.x; i++)
            if (hasCandy(new GridPoint(i, target.y))) return false;
        return true;
    }

    /// <summary>
    /// Scans from the bottom-right upward; a cell gets a new candy when it and every cell above it
    /// are empty. New candies sit in invisibleGrid, so grid stays empty above, and a column with
    /// rows 0 to 2 empty and row 3 full gets three candies in one call.
    /// </summary>
    private void fillEmptySpaces()
    {
        if (!game_enabled) return;
        for (int i = grid.rows - 1; i >= 0; i--)
            for (int j = grid.cols - 1; j >= 0; j--)
            {
                if ((!hasCandy(new GridPoint(i, j))) && canGoDown(new GridPoint(i, j)))
                {
                    CrushCandyElement newCandy = GameObject.Instantiate<CrushCandyElement>(generator.getElement());
                    newCandy.target = new GridPoint(i, j);
                    newCandy.DOPause();
                    newCandy.position = new GridPoint(i, j);
                    newCandy.transform.parent = invisibleGrid[i][j].transform;
                    newCandy.transform.localPosition = Vector3.zero;
                    this.candyElements.Add(newCandy);
                    newCandy.name = "candy" + candyElements.Count;
                }
            }
    }

    // Update is called once per frame
    void Update()
    {
        if (!game_enabled) return;
        bool hasAnim = false;
        bool hasMove = false;
        List<CrushCandyElement> matches = null;
        foreach (CrushCandyElement candy in candyElements)
        {
            // Still parked in invisibleGrid: reparent it to its real grid cell and tween its local
            // offset to zero, so it visibly drops from the hidden cell's spot into place.
            if (candy.transform.parent.parent.parent == invisibleGrid.transform)
            {
                hasAnim = true;
                candy.isFalling = true;
                candy.transform.parent = grid[candy.target.x][candy.target.y].transform;
                candy.position = candy.target;
                candy.transform.DOBlendableLocalMoveBy((Vector3.zero - candy.transform.localPosition), timeCalc.calcTime(candy.transform.localPosition,Vector3.zero)).SetEase(Ease.Linear).OnComplete(() => { doneFall(candy); });
            }
            else if (!hasAnim && checkHasValidMoves(candy))
            {
                hasAnim = true;
            }
            // matches keeps only the group of the last candy checked with three or more; other
            // groups are picked up on later frames.
            List<CrushCandyElement> candyMatches = getMach(candy);
            if (candyMatches.Count >= 3)
            {
                matches = candyMatches;
            }
        }

        if (matches != null)
        {
            // Restarts the match sound instead of layering copies when matches come quickly.
            if (currentSoundPlaying == null)
            {
                currentSoundPlaying = sManager.Play(goodFXClip);
            }
            else
            {
                if (currentSoundPlaying.isPlaying) currentSoundPlaying.Stop();
                currentSoundPlaying = sManager.Play(goodFXClip);
            }
            // The cast requires every matched candy to be an BrarilinCrushElement; any other kind
            // would throw here.
            foreach (BrarilinCrushElement brarilin in matches)
            {
                // Explode plays the candy's effect, while removeMe waits 0.8 s before taking it
                // off the board; until then it still occupies its cell.
                brarilin.Explode();
                StartCoroutine(removeMe(brarilin.gameObject,0.8f));
            }
        }

        // Bottom-row candies that report BottomedOut; removed after the loop, because changing
        // candyElements inside its foreach would throw.
        List<CrushCandyElement> movers = new List<CrushCandyElement>();

        foreach (CrushCandyElement candy in candyElements)
        {
            if (!candy.isFalling && !candy.isBlocking)
            {
                // Walks target down one row at a time while the cell below is empty, stopping at
                // the first occupied cell or the bottom row; a candy at row 2 above empty rows 3
                // and 4 and a filled row 5 ends with target row 4.
                if (grid.hasBelow(candy.position))
                {
                    bool validMove = false;
                    while (!validMove)
                    {
                        if (grid.hasBelow(candy.target))
                        {
                            GridPoint target = new GridPoint(candy.target.x + 1, candy.target.y);
                            if (hasCandy(target))
                            {
                                validMove = true;
                            }
                            else
                            {
                                candy.target = target;
                            }
                        }
                        else
                        {
                            validMove = true;
                        }
                    }
                }
                else
                {
                    // A candy already on the bottom row leaves the list when BottomedOut says so;
                    // its object is not destroyed here.
                    if (candy.BottomedOut())
                    {
                        movers.Add(candy);
                    }
                }
                // Serves both gravity and swaps from cellClick; reparenting first makes the target
                // cell count as occupied for candies handled later in this loop.
                if (candy.position != candy.target)
                {
                    candy.position = candy.target;
                    candy.transform.parent = grid[candy.position.x][candy.position.y].transform;
                    candy.isFalling = true;
                    candy.transform.DOBlendableLocalMoveBy((Vector3.zero - candy.transform.localPosition), timeCalc.calcTime(candy.transform.localPosition, Vector3.zero)).SetEase(Ease.Linear).OnComplete(() => { doneFall(candy); });
                }
            }
            if (candy.isFalling) hasMove = true;
        }
        foreach (CrushCandyElement candy in movers)
        {
            candyElements.Remove(candy);
        }

        // Refills only on a frame where no candy is falling.
        if (!hasMove)
        {
            this.hasAnim = false;
            fillEmptySpaces();
        }
        else
        {
            this.hasAnim = true;
        }

        // this.hasAnim was just set to hasMove, so this fires when nothing is falling and no candy
        // has a possible swap; endGame then clears game_enabled, so Update stops and this runs
        // once.
        if (!hasAnim && !hasMove && !this.hasAnim)
        {
            Debug.Log("No moves!------------------------------------------------------------");
            endGame();
        }
    }

    private IEnumerator removeMe(GameObject target, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        candyElements.Remove(target.GetComponent<CrushCandyElement>());

        // The fruit must be the candy's third child, and its name up to the first underscore is
        // the bottle index: a fruit named 2_x fills bottle 2, and a prefix that is not a number
        // makes int.Parse throw.
        GameObject fruit = target.transform.GetChild(2).gameObject;
        Debug.Log("fruit.name: " + fruit.name);

        int fruitIndex = int.Parse(fruit.name.Split('_')[0]);

        Debug.Log("fruitIndex: " + fruitIndex);

        // A full bottle takes no more fruit, and the fruit is then destroyed along with the candy.
        if (!isBottleFull[fruitIndex])
        {
            // Detached so Destroy(target) below leaves it alive; it flies to the bottle's sign in
            // 1 s, shrinking to nothing over the last 0.2 s after a 0.8 s delay, and FillTheJar
            // runs at 1.01 s, just after it lands.
            fruit.transform.parent = null;
            fruit.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground11";
            fruit.transform.DOMove(bottleOkSigns[fruitIndex].transform.position, 1.0f).SetEase(Ease.Linear);
            fruit.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.Linear).SetDelay(0.8f);
            StartCoroutine(FillTheJar(fruit, fruitIndex, 1.01f));            
        }

        Destroy(target);
    }

    /// <summary>
    /// Counts one fruit into its bottle: the first shows the jam, and each later one raises it 0.05
    /// in world space until its local y reaches -0.1, which marks the bottle full.
    /// </summary>
    private IEnumerator FillTheJar(GameObject fruit, int fruitIndex, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        Destroy(fruit);

        if (!bottleJams[fruitIndex].activeSelf)
        {
            bottleJams[fruitIndex].SetActive(true);
        }
        else
        {
            bottleJams[fruitIndex].transform.position = new Vector3(bottleJams[fruitIndex].transform.position.x
                                                                , bottleJams[fruitIndex].transform.position.y + 0.05f
                                                                , bottleJams[fruitIndex].transform.position.z);

            if (bottleJams[fruitIndex].transform.localPosition.y >= -0.1f)
            {
                isBottleFull[fruitIndex] = true;
                bottleGoodEffects[fruitIndex].SetActive(true);
                bottleOkSigns[fruitIndex].SetActive(true);

                // Fruits already in flight can still land after a bottle fills and reach CheckWin
                // again; its level2CanClick guard makes those later calls return.
                CheckWin();
            }
        }
    }

    /// <summary>
    /// Stage one is won only when all four flags are set; then input and Update stop, and
    /// ActivateLevelTwo runs after 2 s, found by name through Invoke, so the string must match the
    /// method name.
    /// </summary>
    private void CheckWin()
    {
        if (level2CanClick) return;

        bool end = true;
        for (int i = 0; i < isBottleFull.Length; i++)
        {
            if (!isBottleFull[i])
            {
                end = false;
                break;
            }
        }

        if (end)
        {
            level2CanClick = true;
            game_enabled = false;
            Invoke("ActivateLevelTwo", 2.0f);
        }

    }

    /// <summary>
    /// Any child object counts, not just a candy.
    /// </summary>
    private bool hasCandy(GridPoint position)
    {
        return grid[position.x][position.y].transform.childCount > 0;
    }

    /// <summary>
    /// Places candy in each neighboring cell in turn and asks whether it would line up there,
    /// returning on the first hit; falling, blocking or mid-swap candies fail isMatch, so a board
    /// in motion can report no moves.
    /// </summary>
    private bool checkHasValidMoves(CrushCandyElement candy)
    {
        foreach (GridPoint neighbor in grid.getNeighbors(candy.position, false))
        {
            foreach (CheckDirection direction in System.Enum.GetValues(typeof(CheckDirection)))
            {
                List<CrushCandyElement> matches = getElements(neighbor, direction);
                if (!matches.Contains(candy))
                    matches.Add(candy);
                if (isMatch(matches))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Collects candies near position in one direction, without the candy at position itself; empty
    /// cells are skipped but the walk goes on, so UP from row 4 with row 3 empty and row 2 filled
    /// returns one candy, which isMatch then rejects as too few.
    /// </summary>
    private List<CrushCandyElement> getElements(GridPoint position, CheckDirection direction)
    {
        List<CrushCandyElement> elements = new List<CrushCandyElement>();
        GridPoint lastCell = position;
        if (direction == CheckDirection.UP)
        {
            for (int i = 1; i <= 2; i++)
            {
                GridPoint matcher = new GridPoint(position.x - i, position.y);

                // Bounds are checked from the last cell reached, so the walk stops at the grid
                // edge instead of indexing past it.
                if (grid.hasAbove(lastCell))
                {
                    if (hasCandy(matcher))
                    {
                        elements.Add(grid[matcher.x][matcher.y].GetComponentInChildren<CrushCandyElement>());
                    }
                    lastCell = matcher;
                }
            }
        }

        if (direction == CheckDirection.DOWN)
        {
            for (int i = 1; i <= 2; i++)
            {
                GridPoint matcher = new GridPoint(position.x + i, position.y);
                if (grid.hasBelow(lastCell))
                {
                    if (hasCandy(matcher))
                    {
                        elements.Add(grid[matcher.x][matcher.y].GetComponentInChildren<CrushCandyElement>());
                    }
                    lastCell = matcher;
                }
            }
        }

        if (direction == CheckDirection.LEFT)
        {
            for (int i = 1; i <= 2; i++)
            {
                GridPoint matcher = new GridPoint(position.x, position.y - i);
                if (grid.hasToLeft(lastCell))
                {
                    if (hasCandy(matcher))
                    {
                        elements.Add(grid[matcher.x][matcher.y].GetComponentInChildren<CrushCandyElement>());
                    }
                    lastCell = matcher;
                }
            }
        }

        if (direction == CheckDirection.RIGHT)
        {
            for (int i = 1; i <= 2; i++)
            {
                GridPoint matcher = new GridPoint(position.x, position.y + i);
                if (grid.hasToRight(lastCell))
                {
                    if (hasCandy(matcher))
                    {
                        elements.Add(grid[matcher.x][matcher.y].GetComponentInChildren<CrushCandyElement>());
                    }
                    lastCell = matcher;
                }
            }
        }

        // Paired directions look one cell each way, catching a candy that would sit in the middle
        // of a line.
        if (direction == CheckDirection.UP_DOWN)
        {
            if (grid.hasAbove(position))
            {
                GridPoint matcher = new GridPoint(position.x - 1, position.y);
                if (hasCandy(matcher))
                {
                    elements.Add(grid[matcher.x][matcher.y].GetComponentInChildren<CrushCandyElement>());
                }
            }
            if (grid.hasBelow(position))
            {
                GridPoint matcher = new GridPoint(position.x + 1, position.y);
                if (hasCandy(matcher))
                {
                    elements.Add(grid[matcher.x][matcher.y].GetComponentInChildren<CrushCandyElement>());
                }
            }
        }

        if (direction == CheckDirection.LEFT_RIGHT)
        {
            if (grid.hasToLeft(position))
            {
                GridPoint matcher = new GridPoint(position.x, position.y - 1);
                if (hasCandy(matcher))
                {
                    elements.Add(grid[matcher.x][matcher.y].GetComponentInChildren<CrushCandyElement>());
                }
            }
            if (grid.hasToRight(position))
            {
                GridPoint matcher = new GridPoint(position.x, position.y + 1);
                if (hasCandy(matcher))
                {
                    elements.Add(grid[matcher.x][matcher.y].GetComponentInChildren<CrushCandyElement>());
                }
            }
        }

        return elements;
    }

    /// <summary>
    /// Needs three or more candies, all of the first one's type, matchable, and not blocking,
    /// falling or mid-swap; a shorter list, including an empty one, gives false.
    /// </summary>
    private bool isMatch(List<CrushCandyElement> elements)
    {
        if (elements.Count < 3) return false;
        foreach (CrushCandyElement element in elements)
        {
            if (element.type != elements[0].type || !element.matchable || element.isBlocking || element.isFalling || element.willMoveToMatch)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Flood fill over connected lines: finds every line of three through element, then recurses
    /// from each new, non-falling member, adding to the shared elements list so each candy joins
    /// once. The result is the whole connected group, such as an L of five, or empty when element
    /// forms no line.
    /// </summary>
    private List<CrushCandyElement> getMach(CrushCandyElement element, List<CrushCandyElement> elements = null)
    {
        if (elements == null) elements = new List<CrushCandyElement>();
        List<CrushCandyElement> matches = new List<CrushCandyElement>();
        foreach (CheckDirection direction in System.Enum.GetValues(typeof(CheckDirection)))
        {
            List<CrushCandyElement> matchesCandies = getElements(element.position, direction);
            if (!matchesCandies.Contains(element))
                matchesCandies.Add(element);
            if (isMatch(matchesCandies))
            {
                matches.AddRange(matchesCandies);
            }
        }
        foreach (CrushCandyElement match in matches)
        {
            if (!elements.Contains(match) && !match.isFalling)
            {
                elements.Add(match);
                getMach(match, elements);
            }
        }
        return elements;
    }

    /// <summary>
    /// Tween completion callback: clears the motion flags so the candy can match and be clicked
    /// again.
    /// </summary>
    private void doneFall(CrushCandyElement candy)
    {
        candy.willMoveToMatch = false;
        candy.isFalling = false;
    }

    /// <summary>
    /// Stops the board, then reports through die: 1 when some candy still has a possible swap, 0
    /// when none does.
    /// </summary>
    public void endGame()
    {
        bool hasMoves = false;
        game_enabled = false;
        foreach (CrushCandyElement candy in candyElements)
        {
            if (checkHasValidMoves(candy))
            {
                hasMoves = true;
                break;
            }
        }
        if (hasMoves)
        {
            Debug.Log("end game good");
            die(1);
        }
        else
        {
            Debug.Log("end game bad!");
            die(0);
        }
    }

    /// <summary>
    /// Switches to stage two, deals random card values, wires card and shelf clicks, and fills the
    /// jars.
    /// </summary>
    private void ActivateLevelTwo()
    {
        Debug.Log("ACTIVATE LEVEL 2");
        level2Score = 0;
        levels[currentLevel].SetActive(false);
        currentLevel++;
        levels[currentLevel].SetActive(true);
        int[] randoms = new int[4];

        // Draws values from 1 to the number of card faces; subtracting 1 turns each into a
        // zero-based child index, which randoms keeps per card.
        Randomizer numberRandomizer = new Randomizer(1, numbers[0].children.Length);

        int childIndex;
        int seqIndex = 0;
        foreach (ObjectSequence seq in numbers)
        {
            childIndex = numberRandomizer.getRandom(false) - 1;
            seq.setCurrentChildIndex(childIndex);
            randoms[seqIndex] = childIndex;
            seqIndex++;
            seq.gameObject.GetOrAddComponent<SelectableMouseEvent>().MouseEvent += NumberClicked;
        }

        foreach (GameObject shelf in shelfs)
        {
            shelf.GetOrAddComponent<MouseEventSystem>().MouseEvent += ShelfClick;
        }

        Randomizer jarRandomizer = new Randomizer(1, randoms.Length);

        int jarFillNumber;

        // Each jar copies a randomly chosen card's index and activates elements 0 through it, so
        // its active count equals that card's value; a card showing child 2 has value 3, and a jar
        // given 2 lights elements 0, 1 and 2.
        for (int i = 0; i < jars.Length; i++)
        {
            jarFillNumber = randoms[jarRandomizer.getRandom(false) - 1];

            for (int k = 0; k <= jarFillNumber; k++)
            {
                jars[i].elements[k].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Toggles the pending card: a first click selects, a different card moves the selection, and
    /// the same card clears it; placed cards are not Selectable and are ignored.
    /// </summary>
    private void NumberClicked(SelectableGameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && level2CanClick && target.Selectable)
        {
            if (numberClicked == null)
            {
                sManager.Play(clickFXClip);
                numberClicked = target;
                numberClicked.selected = true;
            }
            else
            {
                numberClicked.selected = false;
                if(numberClicked != target)
                {
                    sManager.Play(clickFXClip);
                    numberClicked = target;
                    numberClicked.selected = true;
                }
                else
                {
                    numberClicked = null;
                }
            }
        }

    }

    /// <summary>
    /// Compares the pending card's value, its child index plus one, with the active jar count under
    /// the clicked shelf; either way the card is deselected afterward.
    /// </summary>
    private void ShelfClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && level2CanClick && numberClicked != null)
        {
            int shelfIndex = System.Array.IndexOf(shelfs, target);
            int firstClickedNumber = (int)numberClicked.GetComponent<ObjectSequence>().CurrentChildIndex + 1;

            Debug.Log("firstClickedNumber: " + firstClickedNumber);

            int secondClickedNumber = GetActiveJarCount(shelfIndex);

            Debug.Log("secondClickedNumber: " + secondClickedNumber);

            if (firstClickedNumber == secondClickedNumber)
            {
                Debug.Log("GOOD CLICK");
                sManager.Play(matchFXClip);
                numberClicked.selected = false;
                // A card that matched can't be selected again, so each card is placed once.
                numberClicked.Selectable = false;
                // The card snaps onto the shelf's position.
                numberClicked.transform.position = shelfs[shelfIndex].transform.position;
                level2Score++;

                // Filling every shelf ends stage two: handlers are detached, the effect spawns,
                // and EndGame runs after 2 s through Invoke by name.
                if (level2Score >= shelfs.Length)
                {
                    Debug.Log("END GAME GOOD");
                    level2CanClick = false;
                    sManager.Play(finishFXClip);

                    foreach (ObjectSequence seq in numbers)
                    {
                        seq.gameObject.GetOrAddComponent<SelectableMouseEvent>().MouseEvent -= NumberClicked;
                    }

                    foreach (GameObject shelf in shelfs)
                    {
                        shelf.GetOrAddComponent<MouseEventSystem>().MouseEvent -= ShelfClick;
                    }

                    Instantiate(levelTwoEffectPrefab, Vector3.zero, Quaternion.identity);
                    Invoke("EndGame", 2.0f);
                }

            }
            else
            {
                Debug.Log("BAD CLICK");
                sManager.Play(badFXClip);
            }

            numberClicked.selected = false;
            numberClicked = null;
        }
    }


    /// <summary>
    /// Stage-two finish, reached only through Invoke("EndGame"); separate from endGame, which
    /// judges stage one.
    /// </summary>
    private void EndGame()
    {
        die(1);
    }

    /// <summary>
    /// Counts active jar objects for ShelfClick, which accepts a card only when this count equals
    /// its value.
    /// </summary>
    private int GetActiveJarCount(int index)
    {
        int count = 0;
        for (int i = 0; i < jars[index].elements.Length; i++)
        {
            if (jars[index][i].activeSelf)
            {
                count++;
            }
        }
        return count;
    }
}
