/*
 * A symbol-finding game: one set chosen at random is shown, and each round speaks a form and waits
 * for four correct element clicks. Each correct element switches its sequence to child 1. After
 * four correct clicks a new form is drawn from rndForm. Once rndForm has no numbers left, the set
 * and door are hidden, a finish effect plays, and its completion calls die(1). Wrong clicks cost a
 * life, and die(0) ends the game at zero.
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
using UnityEngine;

public class MatchSymbols : MainGameScript
{
    public LifeHUD lifeHUD;

    public AudioClip bg;
    public AudioClip goodFX;
    public AudioClip setDoneFX;
    public AudioClip badFX;
    public AudioClip[] speechFX;

    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip setDoneFXClip;
    SoundClip badFXClip;
    SoundClip[] speechFXClip;
    SoundClip bgClip;


    /// <summary>
    /// Each set's elements are grouped four per form, as PutQ assumes when it reads elements[index
    /// * 4].
    /// </summary>
    public MultiDimensionalGameObjectArray[] sets;
    public GameObject door;

    private int currentSet = 0;
    /// <summary>
    /// The name prefix clicked children must equal exactly to count.
    /// </summary>
    private string currentForm = "";
    public bool canClick = false;

    private Randomizer rndForm;
    private int currentFormIndex;
    /// <summary>
    /// Correct clicks for the current form; four finish it.
    /// </summary>
    private int currentFormClickedCount;

    public ParticleSystemCleaner clickEffectPrefab;
    public ParticleSystemCleaner goodEffectPrefab;

    public GameObject reListen;

    public void Start()
    {

        SoundManager.reset();
        sManager = SoundManager.getInstance();


        bgClip = sManager.addSound(bg, "BACKGROUND");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        setDoneFXClip = sManager.addSound(setDoneFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        speechFXClip = new SoundClip[speechFX.Length];
        for (int i = 0; i < speechFX.Length; i++)
        {
            speechFXClip[i] = sManager.addSound(speechFX[i], "VOICE");
        }

        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        sManager.Play(bgClip).loop = true;

        for (int i = 0; i < sets.Length; i++)
        {
            for (int j = 0; j < sets[i].elements.Length; j++)
            {
                // Handlers go on each element's first child, so the clicked object is that child
                // and its parent holds the ObjectSequence.
                sets[i].elements[j].transform.GetChild(0).gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += FormClicked;
            }
        }

        // Form indices come from getRandom() - 1; speechFX is indexed by the same value.
        rndForm = new Randomizer(1, 4);
        reListen.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReListenSpeech;

        currentSet = UnityEngine.Random.Range(0, sets.Length);

        // The parent of the first element is the set's container, shown only for the chosen set.
        sets[currentSet].elements[0].transform.parent.gameObject.SetActive(true);
        PutQ();


    }

    void ReListenSpeech(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseUp && canClick)
        {
            Debug.Log("form to click: " + currentForm);
            sManager.Play(speechFXClip[currentFormIndex]);
        }
    }

    void FormClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseUp && canClick)
        {
            if (target.name == currentForm)
            {
                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);

                Instantiate(clickEffectPrefab, target.transform.position, Quaternion.identity);
                target.transform.parent.gameObject.GetComponent<ObjectSequence>().setCurrentChildIndex(1);
                currentFormClickedCount++;

                // Once rndForm has nothing left, this was the last form and the level ends.
                if (currentFormClickedCount >= 4)
                {
                    canClick = false;
                    if (!rndForm.randomRule.hasNumbersLeft())
                    {
                        sets[currentSet].elements[0].transform.parent.gameObject.SetActive(false);
                        door.SetActive(false);
                        sManager.Play(setDoneFXClip);
                        // die(1) waits until the finish effect reports it is done.
                        Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity).ParticleSystemDone += EndGame;
                    }
                    else
                    {
                        Debug.Log("CHANGE FORM");
                        currentFormClickedCount = 0;
                        PutQ();
                    }
                }
            }
			else
			{
                if (lifeHUD.decreaseLifes() > 0)
                {
                    Debug.Log("BAD CLICK");
                    sManager.Play(badFXClip);
                }
				else
				{
                    Debug.Log("END GAME BAD");
                    canClick = false;
                    die(0);
				}
			}
        }
    }

	void EndGame(ParticleSystemEvent target)
	{
        Debug.Log("END GAME GOOD");
        die(1);
    }

	void PutQ()
	{
        currentFormIndex = rndForm.getRandom() - 1;
        // For example, form index 2 reads elements[8], the first element of the third group of
        // four, and keeps the text before '_'.
        currentForm = sets[currentSet].elements[currentFormIndex * 4].name.Split('_')[0];
        Debug.Log("form to click: " + currentForm);
        sManager.Play(speechFXClip[currentFormIndex]);

        canClick = true;
    }
}
