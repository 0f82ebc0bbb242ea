/*
 * A colouring level: one set picked at random is shown, the player picks a paint, then clicks
 * blobs. A blob accepts a paint only when the paint's name equals the name of the blob's child at
 * index setRandom.randomRule.getLastBlock() + 1; it then switches to that child. A blob counts as
 * coloured once its child index is not 0, and when all are coloured EndLevelGood fires. A wrong
 * paint raises BadClick. Start calls putQ before attaching the blob handlers, so the handlers land
 * on each blob's child 0.
 */
using DG.Tweening;
using EduUtils;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;


public class ButterFlyGameLevel2 : MonoBehaviour
{
    public ButterflyLevelManager mainScript;

    public ButterflyPaintSelectable[] paints;
    public ObjectSequence[] clickableBlobs;
    public GameObject[] sets;

    /// <summary>
    /// Chooses which set is shown; its last drawn value, plus one, also selects the coloured blob
    /// child that counts as correct.
    /// </summary>
    Randomizer setRandom;

    private bool canClick = false;
    /// <summary>
    /// The paint currently chosen, or null when none is chosen; clicking the same paint twice
    /// toggles it off.
    /// </summary>
    private ButterflyPaintSelectable lastSelected;

    public event UnityEngine.Events.UnityAction BadClick;
    public event UnityEngine.Events.UnityAction EndLevelGood;

    void Start()
    {
        setRandom = new Randomizer(sets);
        putQ();

        foreach (var blob in clickableBlobs)
        {
            // CurrentChild is child 0 at this point because putQ ran first, so clicks register on
            // the uncoloured child.
            blob.CurrentChild.AddComponent<MouseEventSystem>().MouseEvent += blobClicked;
        }

        foreach (var paint in paints)
        {
            paint.gameObject.AddComponent<PaintMouseEvent>().MouseEvent += paintClick;
        }
    }

    void paintClick(ButterflyPaintSelectable target, MouseEventType type)
    {
        if (type == MouseEventType.MouseUp && canClick)
        {
            foreach (var paint in paints)
            {
                paint.selected = false;
            }

            mainScript.sManager.Play(mainScript.clickFXClip);

            // For example, clicking paint A selects it, and clicking A again leaves every paint
            // deselected with lastSelected null.
            if (target != lastSelected)
            {
                target.selected = true;
                lastSelected = target;
            }
            else
            {
                lastSelected = null;
            }
        }
    }

    void blobClicked(GameObject targetGO, MouseEventType type)
    {
        // Blob clicks are ignored until a paint is chosen.
        if (type == MouseEventType.MouseUp && canClick && lastSelected != null)
        {
            // The handler sits on a child, so the ObjectSequence is read from its parent.
            ObjectSequence blobSequence = targetGO.transform.parent.gameObject.GetComponent<ObjectSequence>();
            if (lastSelected.name == blobSequence.children[setRandom.randomRule.getLastBlock() + 1].name)
            {
                Debug.Log("Good click");
                mainScript.sManager.Play(mainScript.fillFXClip);
                // The new index is at least 1, so this blob now counts as coloured in the check
                // below.
                blobSequence.setCurrentChildIndex(setRandom.randomRule.getLastBlock() + 1);

                bool allBlobsColored = true;

                foreach (var blob in clickableBlobs)
                {
                    if (blob.CurrentChildIndex == 0)
                        allBlobsColored = false;
                }

                if (allBlobsColored)
                {
                    Debug.Log("All blobs colored!");
                    if(EndLevelGood != null)
                    {
                        EndLevelGood.Invoke();
                    }
                }
            }
            else
            {
                if(BadClick != null)
                    BadClick.Invoke();
            }
        }
    }

    /// <summary>
    /// Resets every blob to uncoloured child 0, hides all sets, clears the paint selection, then
    /// shows one set drawn from setRandom.
    /// </summary>
    void putQ()
    {
        foreach (var blob in clickableBlobs)
        {
            blob.setCurrentChildIndex(0);
        }

        foreach (var set in sets)
        {
            set.SetActive(false);
        }

        foreach (var paint in paints)
        {
            paint.selected = false;
        }
        sets[setRandom.getRandom()].SetActive(true);

        canClick = true;

        lastSelected = null;

    }
}
