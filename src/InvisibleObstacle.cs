using UnityEngine;
using DG.Tweening;

/// <summary>
/// Manages the visibility of the invisible obstacle.
/// </summary>
public class InvisibleObstacle : MonoBehaviour {
    /// <summary>
    /// Instance of the spriteRenderer (the element that changes color).
    /// </summary>
    public SpriteRenderer spriteRenderer;


    /// <summary>
    /// Duration of the dissapearance.
    /// </summary>
    public float dissapearanceDuration = 0.5f;

    /// <summary>
    /// If this element can desappear.
    /// </summary>
    [ReadOnly]
    public bool canHide = true;

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    void Start () 
    {
        // Starts fully transparent, so the obstacle is hidden until resetAlpha or permaShow is
        // called.
        Color color = spriteRenderer.color;
        color.a = 0;
        spriteRenderer.color = color;
    }

    /// <summary>
    /// Make the obstacle permanently visible.
    /// </summary>
    public void permaShow()
    {
        Color color = spriteRenderer.color;
        color.a = 1;
        spriteRenderer.color = color;
        // Kills any running fade so it cannot pull alpha back toward zero after this call.
        spriteRenderer.DOKill();
        // Once false, resetAlpha returns early, so the obstacle stays visible for good.
        canHide = false;
    }


    /// <summary>
    /// Stops the fading, shows the obstacle again and fades it out.
    /// </summary>
    public void resetAlpha()
    {
        if(!canHide)
            return;
        // Kills the previous fade first so repeated calls restart from full alpha instead of
        // stacking tweens.
        spriteRenderer.DOKill();
        Color color = spriteRenderer.color;
        color.a = 1;
        spriteRenderer.color = color;
        // Linear fade from 1 to 0 over dissapearanceDuration seconds, e.g. 0.5 s.
        spriteRenderer.DOFade(0, dissapearanceDuration).SetEase(Ease.Linear);
        
    }


}
