/*
 * A matching level in which the player selects one of several stage objects and then clicks the
 * target whose position in the targets array equals that stage's current child index. A correct
 * match tweens the stage onto the target. Awake records the stages' starting positions and
 * attaches the mouse handlers. OnEnable resets and reshuffles the stages each time the level is
 * shown. After a correct click, input stays blocked until the tween and its particle effect
 * finish; stageFlyComplete and then oneGoodEffectDone either reopen input or, once every stage is
 * matched, play the finish effect and raise EndLevelGood.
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
using System.Collections.Generic;


public class ButterFlyGameLevel1 : MonoBehaviour
{
    /// <summary>
    /// Supplies the sound manager and the click, good and finish clips played here.
    /// </summary>
    public ButterflyLevelManager mainScript;

    public ParticleSystemCleaner oneGoodEffectPrefab;
    public ParticleSystemCleaner allGoodEffectPrefab;

    /// <summary>
    /// Parallel to stagesSelectable: the same index refers to the same stage object and its
    /// selection state.
    /// </summary>
    public ObjectSequence[] stages;
    public SelectableGameObject[] stagesSelectable;

    /// <summary>
    /// A target's index in this array is the answer checked against a stage's CurrentChildIndex; it
    /// is read with the stage's index in Awake and OnEnable, so it needs at least as many entries
    /// as stages.
    /// </summary>
    public GameObject[] targets;

    /// <summary>
    /// Filled in Awake so OnEnable can put back stages that earlier flew onto their targets.
    /// </summary>
    private Vector3[] originalStagePositions;

    /// <summary>
    /// False while a matched stage is flying or its effect is playing, so clicks in that window are
    /// ignored.
    /// </summary>
    private bool canClick = false;
    /// <summary>
    /// Matched stages this round; the round ends when it reaches stages.Length.
    /// </summary>
    private int goods;
    /// <summary>
    /// Targets already reported as wrong, so clicking the same wrong target again raises BadClick
    /// only once.
    /// </summary>
    private List<GameObject> badClicks;

    public event UnityEngine.Events.UnityAction BadClick;
    public event UnityEngine.Events.UnityAction EndLevelGood;

    void Awake()
    {
        originalStagePositions = new Vector3[stages.Length];
        for (int i = 0; i < stages.Length; i++)
        {
            originalStagePositions[i] = stages[i].transform.position;
            // Only stages get a selectable mouse event; targets use the plain MouseEventSystem
            // below.
            stages[i].gameObject.AddComponent<SelectableMouseEvent>().MouseEvent += stageClick;
            targets[i].AddComponent<MouseEventSystem>().MouseEvent += targetClick;
        }
    }

    void targetClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseUp && canClick)
        {
            // If several stages were flagged, the last one wins; stageClick normally leaves only
            // one flagged.
            int selectedStage = -1;
            for (int i = 0; i < stages.Length; i++)
            {
                if (stagesSelectable[i].selected)
                    selectedStage = i;
            }

            if (selectedStage == -1)
            {
                Debug.Log("No stage selected!");
                return;
            }

            // For example, if the selected stage shows child 3, only targets[3] matches. A target
            // missing from the array gives IndexOf -1, which as uint is 4294967295 and matches no
            // index.
            if (stages[selectedStage].CurrentChildIndex == (uint)Array.IndexOf(targets, target))
            {
                Debug.Log("Good click!");
                mainScript.sManager.Play(mainScript.goodFXClip);
                canClick = false;

                goods++;

                // Clearing the list lets earlier wrong targets count as new mistakes for the next
                // stage.
                badClicks = new List<GameObject>();

                // The matched target and stage are switched off so neither can be used again this
                // round.
                target.GetComponent<MouseEventSystem>().canProces = false;
                stagesSelectable[selectedStage].Selectable = false;

                stages[selectedStage].transform.DOMove(target.transform.position, 0.5f)
                    .OnComplete(() =>
                    {
                        stageFlyComplete(target);
                    });
            }
            else
            {
                if (!badClicks.Contains(target))
                {
                    badClicks.Add(target);
                    if (BadClick != null)
                        BadClick.Invoke();
                }
            }
        }
    }

    void stageFlyComplete(GameObject target)
    {
        // The effect's done event, not the tween, decides when play continues.
        ParticleSystemCleaner paticle = Instantiate(oneGoodEffectPrefab, target.transform.position, Quaternion.identity);
        paticle.ParticleSystemDone += oneGoodEffectDone;
    }

	void oneGoodEffectDone(ParticleSystemEvent target)
	{
		// Checked only after the effect, so the last match's effect plays before the finish sound
		// and effect.
		if (goods == stages.Length)
		{
            mainScript.sManager.Play(mainScript.finishFXClip);
            ParticleSystemCleaner particle = Instantiate(allGoodEffectPrefab);
            particle.ParticleSystemDone += endGameEffectDone;
        }
        else
        {
            canClick = true;
        }
    }

    void endGameEffectDone(ParticleSystemEvent target)
    {
        if(EndLevelGood != null)
            EndLevelGood.Invoke();
    }

    void stageClick(SelectableGameObject target, MouseEventType type)
    {
        // Runs on every mouse event, even when clicks are blocked, so any stage interaction clears
        // the wrong-target history.
        badClicks = new List<GameObject>();
        if (type == MouseEventType.MouseUp && canClick)
        {
            // Deselects all stages first so only the clicked one stays selected.
            for (int i = 0; i < stages.Length; i++)
            {
                stagesSelectable[i].selected = false;
            }
            mainScript.sManager.Play(mainScript.clickFXClip);
            target.selected = true;
        }
    }

    void OnEnable()
    {
        bool shuffleAccepted = false;

        goods = 0;

        for (int i = 0; i < stages.Length; i++)
        {
            // Re-enables targets and stages that earlier matches switched off.
            targets[i].GetComponent<MouseEventSystem>().canProces = true;
            stagesSelectable[i].Selectable = true;
        }

        while (!shuffleAccepted)
        {
            shuffleAccepted = true;

            // Child indices for every stage are drawn from stages[0]'s children, so all stages
            // need the same child count.
            Randomizer rnd = new Randomizer(stages[0].children);

            for (int i = 0; i < stages.Length; i++)
            {
                var stage = stages[i];
                // Stages go back to their starting positions inside the loop, so a rejected
                // shuffle leaves them in place.
                stage.transform.position = originalStagePositions[i];
                stage.setCurrentChildIndex(rnd.getRandom());
                stagesSelectable[i].selected = false;
            }

            // Counts stages whose shown child equals their own index.
            int stagesAtOwnIndex = 0;

            for (int i = 0; i < stages.Length; i++)
            {
                if (stages[i].CurrentChildIndex == i)
                    stagesAtOwnIndex++;
            }

            // Reshuffles while more than two stages already sit at their own index.
            if (stagesAtOwnIndex > 2)
                shuffleAccepted = false;
        }

        // Input opens only after an accepted shuffle.
        canClick = true;
    }
}
