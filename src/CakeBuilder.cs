/*
 * Runs a two-part cake game. In part one the player alternates between two clicks: first the layer
 * circle whose shown child index equals currentCircleToClick (counting 4 down to 0), then the
 * cream named by a voice prompt. Each success puts a layer or cream on the cake, and
 * particle-effect callbacks or timed Invoke calls turn input back on. A wrong click costs a life
 * and locks that target until the next prompt, and losing the last life calls die(0). Placing
 * layer 0 swaps the handlers for part two, where decorations are dragged onto a trigger-tracked
 * cake and the OK button ends the game with die(1).
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Interface;

public class CakeBuilder : MainGameScript {

    public LifeHUD lifeHUD;

    // Audio
    public AudioClip bg;
    public AudioClip goodFX;
    public AudioClip badFX;
    /// <summary>
    /// Index order matters: 0 is the opening layer prompt, 1 the next-layer prompt, 2 onward one
    /// prompt per cream index, and the last entry the part-two prompt.
    /// </summary>
    public AudioClip[] speechFX;

    public GameObject[] levels;
    public GameObject[] creams;
    /// <summary>
    /// cakeCreams[i] is revealed once layer i+1 has been placed, showing the chosen cream as its
    /// child.
    /// </summary>
    public ObjectSequence[] cakeCreams;
    public ObjectSequence[] circles;
    public GameObject[] cakeCircles;
    public GameObject[] decorations;
    public GameObject[] decorationPrefabs;
    public GameObject level2Button;
    public GameObject level2ClickedButton;
    public ParticleSystemCleaner circleDownEffectPrefab;
    public ParticleSystemCleaner creamDownEffectPrefab;
    public ParticleSystemCleaner goodEffectPrefab;

    public GameObject level2Cake;

    public bool canClick;

    public GameObject reListen, reset;

    bool isPartTwo, circleClicked, isMousePressed;
    /// <summary>
    /// Layers are placed from index 4 down to 0, so cakeCircles is used at indices 0 to 4 and
    /// cakeCreams at 0 to 3.
    /// </summary>
    int currentCircleToClick = 4, currentCreamToClick, previousDecorationIndex = -1;
    int currentLevel;
    Randomizer rndCircle, rndCream;
    Vector3 mousePos;
    /// <summary>
    /// Targets that already cost a life since the last prompt; they are ignored until the list is
    /// replaced.
    /// </summary>
    List<GameObject> alreadyClicked;
    List<GameObject> levelTwoDecorations;
    int currentDecorationIndex;
    

    /// <summary>
    /// Static, so every instance shares it. It is false while a decoration is being dragged, so
    /// only one can be picked up at a time.
    /// </summary>
    [HideInInspector] public static bool canPickup;
    GameObject currentDecoration;
    public bool isDecorationOnCake;

    // Sounds
    SoundManager sManager;
    SoundClip goodFXClip, badFXClip;
    SoundClip[] speechFXClip;
    SoundClip bgClip;

    public void Start() {
        // The manager is reset before clips are added, then the background layer is turned down
        // and set to loop.
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        speechFXClip = new SoundClip[speechFX.Length];
        for (int i = 0; i < speechFX.Length; i++){
            speechFXClip[i] = sManager.addSound(speechFX[i], "VOICE");
        }
        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        sManager.Play(bgClip).loop = true;

        reListen.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReListenSpeech;
        reset.GetOrAddComponent<MouseEventSystem>().MouseEvent += ResetButtonClicked;

        PutQ();
    }

    /// <summary>
    /// Replays the current prompt. In part two that is the last clip. While a circle is awaited it
    /// is clip 0 if currentCircleToClick is still 4 and clip 1 otherwise. After a circle is placed
    /// it is the requested cream's clip.
    /// </summary>
    void ReListenSpeech(GameObject target, MouseEventType type) {
        if(type == MouseEventType.Down && canClick){
            if(isPartTwo){
                sManager.Play(speechFXClip[speechFXClip.Length-1]);
            }
            else{
                if(!circleClicked){
                    if(currentCircleToClick == 4){
                        sManager.Play(speechFXClip[0]);                        
                    }else{
                        sManager.Play(speechFXClip[1]);
                    }

                }else{
                    Debug.Log("currentCreamToClick: " + currentCreamToClick);
                    sManager.Play(speechFXClip[currentCreamToClick + 2]);
                }
            }
        }
    }

    void PutQ() {
        // Each circle gets a child index drawn from rndCircle. The Randomizer starts at 1, so
        // subtracting 1 gives a zero-based child index.
        rndCircle = new Randomizer(1, circles[0].children.Length, false);
        rndCream = new Randomizer(1, creams.Length, false);
        foreach (ObjectSequence circle in circles) {
            circle.setCurrentChildIndex(rndCircle.getRandom(false) - 1);
            circle.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += CircleClicked;
        }
        foreach (GameObject cream in creams) {
            cream.GetOrAddComponent<MouseEventSystem>().MouseEvent += CreamClicked;
        }

        sManager.Play(speechFXClip[0]);
        alreadyClicked = new List<GameObject>();
        // Input stays off for 2 seconds after the opening prompt starts.
        Invoke("CanClick", 2f);
    }

    void CreamClicked(GameObject target, MouseEventType type) {
        // Creams respond only after a circle has been placed (circleClicked), and each wrong cream
        // can cost a life only once per prompt.
        if(type == MouseEventType.Down && canClick && circleClicked && !alreadyClicked.Contains(target)){
            int clickedIndex = System.Array.IndexOf(creams, target);

            if (clickedIndex == currentCreamToClick){
                canClick = false;

                sManager.Play(goodFXClip);
                // currentCircleToClick still points at the layer just placed, so the cream goes at
                // index currentCircleToClick - 1.
                Instantiate(creamDownEffectPrefab, cakeCircles[currentCircleToClick - 1].transform.position, Quaternion.identity);
                cakeCreams[currentCircleToClick - 1].setCurrentChildIndex(clickedIndex);
                cakeCreams[currentCircleToClick - 1].gameObject.SetActive(true);
                // Example: with currentCircleToClick 4 and cream 2 requested, cakeCreams[3] shows
                // child 2 and the counter drops to 3, so the next circle wanted shows index 3.
                currentCircleToClick--;
                StartCoroutine(CreamDownEffectDone(clickedIndex, 0.8f));

            }else{
                // decreaseLifes returns the lives left. At zero the game ends with die(0) instead
                // of the target being marked.
                if (lifeHUD.decreaseLifes() > 0) {
                    Debug.Log("BAD CLICK");
                    sManager.Play(badFXClip);
                    alreadyClicked.Add(target);
                }else{
                    die(0);
                }
            }
        }
    }

    /// <summary>
    /// After the cream effect, clearing circleClicked reopens circle clicks. The method then plays
    /// the next-layer prompt and empties the wrong-click list before input returns 2 seconds later.
    /// </summary>
    IEnumerator CreamDownEffectDone(int targetIndex, float waitTime) {
        yield return new WaitForSeconds(waitTime);
        circleClicked = false;
        sManager.Play(speechFXClip[1]);
        alreadyClicked = new List<GameObject>();
        Invoke("CanClick", 2f);
    }

    void CircleClicked(GameObject target, MouseEventType type) {
        if(type == MouseEventType.Down && canClick && !circleClicked && !alreadyClicked.Contains(target)){
            // A circle is right when the child it shows matches the layer index being built.
            if(target.GetComponent<ObjectSequence>().CurrentChildIndex == currentCircleToClick){
                circleClicked = true;
                // The clicked circle is hidden and the matching cake layer is shown. circleClicked
                // now blocks further circle clicks until a cream is placed.
                target.SetActive(false);
                cakeCircles[currentCircleToClick].SetActive(true);
                // Layers above 0 lead to a cream prompt through CircleDownEffectDone. Layer 0
                // completes part one through GoodEffectDone.
                if(currentCircleToClick > 0){
                    canClick = false;
                    Debug.Log("GOOD CLICK");
                    sManager.Play(goodFXClip);
                    Instantiate(circleDownEffectPrefab, cakeCircles[currentCircleToClick].transform.position, Quaternion.identity).ParticleSystemDone += CircleDownEffectDone;
                }else{
                    canClick = false;
                    Debug.Log("FIRST PART DONE");
                    sManager.Play(goodFXClip);
                    Instantiate(goodEffectPrefab, cakeCircles[currentCircleToClick].transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
                }
            }else{
                if(lifeHUD.decreaseLifes() > 0){
                    Debug.Log("BAD CLICK");
                    sManager.Play(badFXClip);
                    alreadyClicked.Add(target);
                }else{
                    die(0);
                }
            }
        }
    }

    void CircleDownEffectDone(ParticleSystemEvent target) {
        // Picks the cream to ask for. Its prompt is speechFXClip[index + 2], so cream 0 plays clip
        // 2.
        currentCreamToClick = rndCream.getRandom(false) - 1;
        Debug.Log("currentCreamToClick: " + currentCreamToClick);
        sManager.Play(speechFXClip[currentCreamToClick + 2]);
        alreadyClicked = new List<GameObject>();
        Invoke("CanClick", 2f);
    }

    void CanClick() {
        canClick = true;
    }

    /// <summary>
    /// Switches to part two. It hides the life HUD, swaps levels[currentLevel] for the next entry,
    /// removes the circle and cream handlers, and attaches the decoration and cake-trigger
    /// handlers. levels needs at least two entries.
    /// </summary>
    void GoodEffectDone(ParticleSystemEvent target) {
        Debug.Log("ACTIVATE LEVEL 2");
        levelTwoDecorations = new List<GameObject>();
        previousDecorationIndex = -1;
        currentDecorationIndex = -1;
        lifeHUD.gameObject.SetActive(false);
        sManager.Play(speechFXClip[speechFXClip.Length - 1]);       

        level2Button.GetOrAddComponent<MouseEventSystem>().MouseEvent += LevelTwoOkButtonClick;
        canClick = false;
        levels[currentLevel].SetActive(false);
        currentLevel += 1;
        levels[currentLevel].SetActive(true);

        foreach (ObjectSequence circle in circles)
        {
            circle.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent -= CircleClicked;
        }
        foreach (GameObject cream in creams)
        {
            cream.GetOrAddComponent<MouseEventSystem>().MouseEvent -= CreamClicked;
        }
        foreach (GameObject decoration in decorations)
        {
            decoration.GetOrAddComponent<MouseEventSystem>().MouseEvent += DecorationClicked;
        }

        level2Cake.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += LevelTwoCakeEntered;
        level2Cake.GetOrAddComponent<ColliderEventSystem>().TriggerExited += LevelTwoCakeExited;
        
        canClick = true;

        isPartTwo = true;
        canPickup = true;
    }

    /// <summary>
    /// Spawns a copy of the prefab at the same index as the clicked decoration. canPickup stays
    /// false until the mouse is released in Update.
    /// </summary>
    void DecorationClicked(GameObject target, MouseEventType type) {
        if(type == MouseEventType.Down && canPickup){
            isMousePressed = true;
            currentDecorationIndex = System.Array.IndexOf(decorations, target);
            canPickup = false;
            currentDecoration = Instantiate(decorationPrefabs[currentDecorationIndex], target.transform.position, Quaternion.identity);
        }
    }

    void Update() {
        if(isPartTwo){
            if (Input.GetMouseButtonUp(0))
            {
                isMousePressed = false;
                if (!isDecorationOnCake)
                {
                    Destroy(currentDecoration);
                }
                levelTwoDecorations.Add(currentDecoration);
                isDecorationOnCake = false;

                currentDecoration = null;
                canPickup = true;
            }
            if (isMousePressed && currentDecoration != null)
            {
                // With the mouse position's z at 0, the world point lies at the camera's depth, so
                // z is zeroed to keep the decoration in the scene plane.
                mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                mousePos.z = 0;

                currentDecoration.transform.position = mousePos;
            }
        }
        
    }

    /// <summary>
    /// The level2Cake trigger callbacks keep isDecorationOnCake current for any collider entering
    /// or leaving, and the drop check in Update reads it.
    /// </summary>
    void LevelTwoCakeExited(ColliderEventSystem trigger, Collider2D other) {
        isDecorationOnCake = false;
    }

    void LevelTwoCakeEntered(ColliderEventSystem trigger, Collider2D other) {
        isDecorationOnCake = true;
    }

    /// <summary>
    /// Unsubscribes itself first so part two ends only once. It then shows the pressed button for
    /// 0.2 seconds, removes the drag and trigger handlers, and ends with die(1) after the success
    /// effect.
    /// </summary>
    public void LevelTwoOkButtonClick(GameObject target, MouseEventType type) {
        if(type == MouseEventType.Down && canClick && isPartTwo){

            level2Button.GetOrAddComponent<MouseEventSystem>().MouseEvent -= LevelTwoOkButtonClick;
            level2Button.SetActive(false);
            level2ClickedButton.SetActive(true);
            Invoke("ReSetActiveLevel2Button", 0.2f);

            canClick = false;
            isPartTwo = false;

            foreach (GameObject decoration in decorations)
            {
                decoration.GetOrAddComponent<MouseEventSystem>().MouseEvent -= DecorationClicked;
            }

            level2Cake.GetOrAddComponent<ColliderEventSystem>().TriggerEntered -= LevelTwoCakeEntered;
            level2Cake.GetOrAddComponent<ColliderEventSystem>().TriggerExited -= LevelTwoCakeExited;

            sManager.Play(goodFXClip);
            Instantiate(goodEffectPrefab, level2Cake.transform.position, Quaternion.identity).ParticleSystemDone += LevelTwoGoodEffectDone;
        }
    }

    void LevelTwoGoodEffectDone(ParticleSystemEvent target) {
        Debug.Log("END GAME GOOD");
        die(1);
    }

    void ReSetActiveLevel2Button() {
        level2ClickedButton.SetActive(false);
        level2Button.SetActive(true);
    }

    /// <summary>
    /// Works only in part two. It destroys every recorded decoration and empties the list so
    /// placing can start over.
    /// </summary>
    void ResetButtonClicked(GameObject target, MouseEventType type) {
        if(type == MouseEventType.Down && canClick && isPartTwo){
            foreach (GameObject decoration in levelTwoDecorations)
            {
                Destroy(decoration);
            }
            levelTwoDecorations.Clear();
        }
    }
}
