/*
 * Runs a flying level where horik is steered by an ArrowKeyMover while a sound wave is fired from
 * horik toward endPoint every waveInternval seconds. Start sets up the sounds, schedules the waves
 * and puts a trigger listener on horik. Each hit costs a life, freezes horik and pauses the tweens
 * with the id MAP_ANIMATION; poofDone lifts that freeze when the hit effect ends. Losing the last
 * life ends the game through die(0), and endGameGood ends it through die(1). The gameEnded flag
 * keeps a late poofDone from letting horik move again after endGameGood.
 */
using DG.Tweening;
using EduUtils.Characters;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using System.Collections;
using UnityEngine;

public class BatDragonGame : MainGameScript
{
    public LifeHUD lifeHUD;

    public AudioClip bg;
    public AudioClip waveFX;
    public AudioClip badFX;
    public ParticleSystemCleaner badEffectPrefab;

    public ArrowKeyMover horik;

    public float waveInternval;
    public float waveDuration;

    public GameObject wavePrefab;

    public Transform endPoint;

    private bool gameEnded = false;

    private SoundManager sManager;
    private SoundClip waveFXClip;
    private SoundClip badFXClip;
    private SoundClip bgClip;

    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        waveFXClip = sManager.addSound(waveFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        sManager.Play(bgClip).loop = true;

        // The first wave fires at once, then one every waveInternval seconds. Each call starts its
        // own coroutine, so waves overlap when waveDuration is longer than the interval.
        InvokeRepeating("spawnWave", 0.0f, waveInternval);
        horik.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += BatDragonGame_TriggerEntered;
    }

    private void BatDragonGame_TriggerEntered(ColliderEventSystem trigger, Collider2D other)
    {
        if(gameIsDead)
        {
            return;
        }

        // decreaseLifes returns the lives left after this hit. Zero or fewer skips the hit
        // reaction and ends the game.
        int remainingLives = lifeHUD.decreaseLifes();
        if (remainingLives > 0)
        {
            Debug.Log("Bump goes the dragon!");
            sManager.Play(badFXClip);
            DOTween.Pause("MAP_ANIMATION");
            Instantiate(badEffectPrefab, horik.transform.Find("headTarget").position, Quaternion.identity).ParticleSystemDone += poofDone;
            // Expects every collider horik can touch to carry an InvisibleObstacle.
            other.gameObject.GetComponent<InvisibleObstacle>().permaShow();
            horik.canMove = false;
            horik.GetComponent<Animator>().Play("wrong_horik", 0);
        }
        else
        {
            die(0);
        }
    }

    public void endGameGood()
    {
        horik.canMove = false;
        gameEnded = true;
        Debug.Log("End game good!");
        die(1);
    }

    private void poofDone(ParticleSystemEvent target)
    {
        if (gameEnded) { return; }
        horik.GetComponent<Animator>().Play("flying_horik", 0);
        horik.canMove = true;
        DOTween.Play("MAP_ANIMATION");
    }

    private void spawnWave()
    {
        StartCoroutine(shootWave());
    }

    IEnumerator shootWave()
    {
        sManager.Play(waveFXClip);
        GameObject wave = Instantiate(wavePrefab, horik.transform.position, wavePrefab.transform.rotation);
        // The linear tween reaches endPoint exactly as the wait below ends, and then the wave is
        // destroyed.
        wave.transform.DOMove(endPoint.position, waveDuration).SetEase(Ease.Linear);
        yield return new WaitForSeconds(waveDuration);
        Destroy(wave);
    }
}
