/*
 * Runs a two-level butterfly game. It registers a looping background track and the sound effects,
 * starts level 1 and listens to the events of both levels. When level 1 ends well it switches to
 * level 2, and when level 2 ends well it finishes the game after the finish sound. Wrong clicks in
 * either level cost a life and end the game badly once none remain.
 */
using UnityEngine;
using EduUtils.Events;
using EduUtils.Util;
using EduUtils.Visual;
using EduUtils.Sound;


public class ButterflyLevelManager : EduUtils.Interface.MainGameScript {

    public EduUtils.GameUtil.LifeHUD lifeHUD;
    public AudioClip bg, goodFX, badFX, clickFX, fillFX, finishFX;
    public ButterFlyGameLevel1 level1;
    public ButterFlyGameLevel2 level2;

    public SoundManager sManager;

    public SoundClip goodFXClip, badFXClip, clickFXClip, fillFXClip, finishFXClip;
    private SoundClip bgClip;
    // Start is called before the first frame update
    void Start() {
        SoundManager.reset();
        this.sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        fillFXClip = sManager.addSound(fillFX, "SFX");
        finishFXClip = sManager.addSound(finishFX, "SFX");

        // Only the background layer is turned down; the SFX layer keeps its volume.
        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        sManager.Play(bgClip).loop = true;


        // Only level 1 is switched on here; level 2 is activated by level1_EndLevelGood.
        level1.gameObject.SetActive(true);

        level1.EndLevelGood += level1_EndLevelGood;
        level2.EndLevelGood += level2_EndLevelGood;

        level1.BadClick += level1_BadClick;
        level2.BadClick += level2_BadClick;
    }

    private void level2_BadClick() {
        // The value returned after a life is taken is compared with zero: above zero only the bad
        // sound plays, otherwise the game ends as BAD.
        if (this.lifeHUD.decreaseLifes() > 0) {
            this.sManager.Play(badFXClip);
            UnityEngine.Debug.Log("Level2 bad click");
        } else {
            die(GameState.BAD);
        }
    }

    private void level1_BadClick() {
        if (this.lifeHUD.decreaseLifes() > 0) {
            this.sManager.Play(badFXClip);
            UnityEngine.Debug.Log("Level1 bad click");
        } else {
            die(GameState.BAD);
        }
    }

    private void level1_EndLevelGood() {
        UnityEngine.Debug.Log("End level1 good, go level2");
        level1.gameObject.SetActive(false);
        level2.gameObject.SetActive(true);
    }

    private void level2_EndLevelGood() {
        // The game ends only when the finish clip completes, through its SoundComplete event. All
        // handlers are removed at once, so further level ends or bad clicks are not handled during
        // the sound.
        this.finishFXClip.Play().SoundComplete += endGame;
        UnityEngine.Debug.Log("End game good!");
        level1.EndLevelGood -= level1_EndLevelGood;
        level2.EndLevelGood -= level2_EndLevelGood;

        level1.BadClick -= level1_BadClick;
        level2.BadClick -= level2_BadClick;
    }

    /// <summary>
    /// The sound parameter is there only to match the SoundComplete signature.
    /// </summary>
    private void endGame(AudibleSound sound) {
        die(GameState.GOOD);
    }
}
