/*
 * Runs the flower round. Start sets up sounds and hooks the bag's trigger, then putQ spawns a
 * flower whose petals are shaken and launched one at a time in random order while the player
 * steers the bag toward them. A petal entering the bag stops the current shot and launches the
 * next one. A petal whose flight ends uncaught costs a life and another petal is launched, or the
 * game ends with die(0) when no lives remain. Once the petals run out, a new flower follows after
 * half a second, until toAsk flowers have been shown; then the bag is tweened to the origin and an
 * end effect plays before die(1).
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class FlowerPetalGame : MainGameScript
{
    public PetalControler petalPrefab;
    public float petalRotationDuration = 3f;
    public int toAsk = 3;
    public LifeHUD lifeHUD;

    public AudioClip bg, goodFX, badFX;

    public BagControler bagControler;

    public Randomizer petalRandom;

    public GameObject bagHitEffectPrefab;

    public ParticleSystemCleaner endGameEffect;

    /// <summary>
    /// Counts flowers spawned by putQ, and shootRandomPetal compares it with toAsk to choose
    /// between the next flower and the end.
    /// </summary>
    [ReadOnly]
    public int asked = 0;


    /// <summary>
    /// Handle of the running shootPetal coroutine, so a catch can stop it before it raises
    /// PetalShootDone for the caught petal.
    /// </summary>
    private Coroutine currentShootRoutine;

    private SoundManager sManager;

    private SoundClip badFXClip, goodFXClip, bgClip;

    private PetalControler petalControler;



    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;

        bagControler.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += bagHit;
        sManager.Play(bgClip).loop = true;

        putQ();
    }

    private void putQ()
    {
        // The old flower's handler is removed before it is destroyed, so a stale flower cannot
        // report a missed shot.
        if (petalControler != null)
        {
            petalControler.PetalShootDone -= petalControler_PetalShootDone;
            Destroy(petalControler.gameObject);
        }
        petalControler = Instantiate(petalPrefab);
        petalControler.Init();
        // Draws petal indices from 0 to Count - 1, for example 0 to 4 for a flower with five
        // petals.
        petalRandom = new Randomizer(0, petalControler.petale.Count - 1);
        shootRandomPetal();
        // Subscribing after the shot starts still works, because shootPetal yields before it
        // raises the event.
        petalControler.PetalShootDone += petalControler_PetalShootDone;
        asked++;
    }

    private void petalControler_PetalShootDone(GameObject petal)
    {
        // The game continues only while the count returned after the decrement is above zero.
        if(lifeHUD.decreaseLifes() > 0)
        {
            Debug.Log("Petal not caught! BAD!");
            sManager.Play(badFXClip);
            shootRandomPetal();
        }
        else
        {
            die(0);
        }
    }

    private void bagHit(ColliderEventSystem trigger, Collider2D other)
    {
        // Stopping the shot here keeps the caught petal from also counting as a miss.
        StopCoroutine(currentShootRoutine);

        Debug.Log("Good Colled!");
        sManager.Play(goodFXClip);
        Destroy(other.gameObject);

        // The hit effect is skipped on the last petal, where the end tween or the next flower
        // follows instead.
        if(petalRandom.randomRule.hasNumbersLeft())
        {
            GameObject hitEffect = Instantiate(bagHitEffectPrefab, bagControler.gameObject.transform.GetChild(0).position, Quaternion.identity);
            hitEffect.transform.parent = bagControler.gameObject.transform.GetChild(0);
        }
        shootRandomPetal();
    }

    private void shootRandomPetal()
    {
        if (petalRandom.randomRule.hasNumbersLeft())
        {
            Debug.Log("Will shoot random petal!");
            currentShootRoutine = StartCoroutine(petalControler.shootPetal(petalControler.petale[petalRandom.getRandom()]
                , petalRotationDuration));
        }
        else
        {
            // With toAsk 3, this branch runs only when the third flower's petals are exhausted.
            if(asked >= toAsk)
            {
                // Disabling the bag stops it from following the mouse while its child is
                // straightened and moved to the origin.
                bagControler.enabled = false;
                Debug.Log("All collected, starting effect");
                bagControler.transform.GetChild(0).eulerAngles = Vector3.zero;
                bagControler.transform.GetChild(0).DOMove(Vector3.zero, 0.5f).SetEase(Ease.Linear).OnComplete(goodEndTweenDone);
            }else
            {
                Invoke("putQ", 0.5f);
            }
        }
    }

    private void goodEndTweenDone()
    {
        sManager.Play(goodFXClip);
        ParticleSystemCleaner endEffect = Instantiate(endGameEffect, bagControler.gameObject.transform.GetChild(0).position, Quaternion.identity);
        endEffect.transform.parent = bagControler.gameObject.transform.GetChild(0);
        endEffect.ParticleSystemDone += endEffectDone;
    }

    private void endEffectDone(ParticleSystemEvent target)
    {
        Debug.Log("End game good");
        die(1);
    }
}
