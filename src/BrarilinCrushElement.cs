/*
 * A board element that stops matching and shows an explosion object when it explodes, and shakes
 * while the mouse hovers over it. Tool types leave the board along a fixed path once they reach
 * the bottom. The static bottomedOutTools counter is shared by every instance:
 * BrarilinCandyGenerator resets it in Awake, and each finished tool flight adds one, ending the
 * game on the fourth.
 */
using UnityEngine;
using DG.Tweening;

public class BrarilinCrushElement : CrushCandyElement
{
    public GameObject explosionObject;

    public SpriteRenderer bgSpriteRenderer;

    // The rotate and position tweenings.
    private Tweener shakePosition;
    private Tweener shakeRotation;

    /// <summary>
    /// Static, so all tool elements add to one total; static values persist across scene loads,
    /// which is why it must be reset before a new game.
    /// </summary>
    public static int bottomedOutTools = 0;

    // This function is called when the match explodes.
    public override void Explode()
    {

        // The element is not destroyed here; only its flags change, its background is hidden and
        // the explosion object is shown.
        this.matchable = false;
        this.isBlocking = true;

        this.bgSpriteRenderer.enabled = false;
        this.explosionObject.SetActive(true);
    }

    // This funciton is called when the mouse starts hovering on this candy element.
    public override void Selected()
    {
        // Both shakes loop forever with linear ease and run until UnSelected kills them. Selected
        // must be followed by UnSelected before it is called again, because these fields hold only
        // the latest tweens.
        this.shakePosition = ShortcutExtensions.DOShakePosition(this.transform, 0.5f, new Vector3(0, 0.08f), 1, 200, false).SetEase(Ease.Linear).SetLoops(-1);
        this.shakeRotation = ShortcutExtensions.DOShakeRotation(this.transform, 0.2f, new Vector3(0, 0, 10), 1, 200).SetEase(Ease.Linear).SetLoops(-1);
    }
    // This funciton is called when the mouse stops hovering on this candy element.
    public override void UnSelected()
    {
        if (this.shakePosition != null)
        {
            // Goto(0) rewinds the shake to its start before the kill, so the element is left at
            // its resting pose rather than mid-shake.
            this.shakePosition.Goto(0, false);
            this.shakePosition.Kill(true);
        }

        if (this.shakeRotation != null)
        {
            this.shakeRotation.Goto(0, false);
            this.shakeRotation.Kill(true);
        }

        // Clearing the references lets a repeated UnSelected call skip tweens that are already
        // killed.
        this.shakePosition = null;
        this.shakeRotation = null;
    }

    // This function is called when the element is already at the board's bottom, and it cannot move down anymore.
    public override bool BottomedOut()
    {
        // Only types above 3 are tools, and tool types must be 4 to 7, because paths[type - 4]
        // picks one of the four paths below.
        if (type > 3)
        {
            // Four world-space waypoint lists with six, six, eight and ten points. Each starts
            // near the bottom centre and ends out to the left or right of the board.
            Vector3[] toolPath1 = new Vector3[6];
            Vector3[] toolPath2 = new Vector3[6];
            Vector3[] toolPath3 = new Vector3[8];
            Vector3[] toolPath4 = new Vector3[10];

            toolPath1[0] = new Vector3(-0.7458082f, -4.819166f);
            toolPath1[1] = new Vector3(-4.991108f, -5.028747f);
            toolPath1[2] = new Vector3(-6.356556f, -3.693386f);
            toolPath1[3] = new Vector3(-6.675596f, -2.067705f);
            toolPath1[4] = new Vector3(-6.643221f, -1.253918f);
            toolPath1[5] = new Vector3(-6.517903f, 0.03483992f);

            toolPath2[0] = new Vector3(0.9070262f, -4.897545f);
            toolPath2[1] = new Vector3(6.662451f, -4.962032f);
            toolPath2[2] = new Vector3(6.597965f, -3.543328f);
            toolPath2[3] = new Vector3(6.340019f, -2.463178f);
            toolPath2[4] = new Vector3(6.64633f, -1.270176f);
            toolPath2[5] = new Vector3(6.694695f, 0.08404172f);

            toolPath3[0] = new Vector3(-0.8763762f, -4.881782f);
            toolPath3[1] = new Vector3(-7.870615f, -5.005696f);
            toolPath3[2] = new Vector3(-8.393806f, -2.981772f);
            toolPath3[3] = new Vector3(-8.14598f, -1.839013f);
            toolPath3[4] = new Vector3(-8.614098f, 0.1023017f);
            toolPath3[5] = new Vector3(-8.201053f, 1.561729f);
            toolPath3[6] = new Vector3(-7.650325f, 3.172608f);
            toolPath3[7] = new Vector3(-7.567716f, 3.957395f);

            toolPath4[0] = new Vector3(1.533704f, -5.021936f);
            toolPath4[1] = new Vector3(7.470529f, -4.893495f);
            toolPath4[2] = new Vector3(8.344519f, -4.146955f);
            toolPath4[3] = new Vector3(8.3396f, -2.756252f);
            toolPath4[4] = new Vector3(8.844994f, -0.6081978f);
            toolPath4[5] = new Vector3(8.723935f, 0.6663718f);
            toolPath4[6] = new Vector3(6.81996f, 1.996551f);
            toolPath4[7] = new Vector3(6.267811f, 2.971911f);
            toolPath4[8] = new Vector3(7.185105f, 4.026014f);
            toolPath4[9] = new Vector3(8.597956f, 4.068828f);

            Vector3[][] paths = new Vector3[4][] { toolPath1, toolPath2, toolPath3, toolPath4 };

            // Detaching from the parent lets the tweens move the element in world space, so the
            // board's transform no longer carries it along.
            this.transform.parent = null;
            ShortcutExtensions.DOMove(transform, new Vector3(0, -3.65f), 0.7f);
            // The path tween is delayed by 0.7 s, the length of the move to (0, -3.65), so the two
            // tweens run back to back. The element then follows a smooth curve through the
            // waypoints for 2 s, and doneMove counts it at the end.
            ShortcutExtensions.DOPath(transform, paths[type - 4], 2, PathType.CatmullRom, PathMode.TopDown2D).SetDelay(0.7f).OnComplete(doneMove);
            // True marks the bottoming out as handled by this element; non-tool types return
            // false.
            return true;
        }
        return false;
    }

    private void doneMove()
    {
        bottomedOutTools += 1;
        // The test is equality with 4, one for each path, so endGame is called once; later
        // increments pass 4 and never match again.
        if (bottomedOutTools == 4)
        {
            Crush.instance.endGame();
        }
    }
}
