using System;
using EduUtils.Events;
using UnityEngine;

/// <summary>
/// Swaps the sprite on mouse enter and exit and holds the green and red result markers.
/// </summary>
public class TrainButton : MonoBehaviour
{
    /// <summary>
    /// The state of the button without mouseover.
    /// </summary>
    public Sprite normalState;

    /// <summary>
    /// The state of the button with mouseover.
    /// </summary>
    public Sprite overState;

    /// <summary>
    /// The on screen status of the button.
    /// </summary>
    public SpriteRenderer sRenderer;

    [NonSerialized]
    private MouseEventSystem mEventSystem;

    public GameObject green;
    public GameObject red;

    protected void Awake()
    {
        if (sRenderer != null)
        {
            mEventSystem = gameObject.GetOrAddComponent<MouseEventSystem>();
            // Enter and exit events depend on mouse move capture being on.
            MouseEventProccessor.Instance.captureMouseMouveEvents = true;
            mEventSystem.MouseEvent += HandleMouseEvent;

        }
    }

    void HandleMouseEvent(GameObject target, MouseEventType type)
    {
        if (sRenderer == null)
            return;

        if (type == MouseEventType.ENTER && overState != null)
        {
            sRenderer.sprite = overState;
        }

        if (type == MouseEventType.EXIT && normalState != null)
        {
            sRenderer.sprite = normalState;
        }
    }
}
