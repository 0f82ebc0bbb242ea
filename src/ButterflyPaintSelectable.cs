/*
 * Moves an object between its starting position and that position plus selectionOffset whenever
 * the public selected flag changes, checked once per frame. While Selectable is false, the flag is
 * forced off.
 */
using UnityEngine;
using EduUtils.Events;

public class ButterflyPaintSelectable : MonoBehaviour
{
    public bool selected;
    public bool Selectable = true;
    public Vector3 selectionOffset;


    private bool oldSelectedValue;
    private Vector3 unSelectedPosition;
    private Vector3 selectedPosition;
    void Awake()
    {
        // Both positions are captured once in Awake, so later movement of the object is
        // overwritten by the next change.
        this.unSelectedPosition = transform.position;
        this.selectedPosition = transform.position + this.selectionOffset;
    }
    // Update is called once per frame
    void Update()
    {
        if (!Selectable)
        {
            this.selected = false;
        }
        // The transform is set only on a change, not every frame.
        if (this.selected != this.oldSelectedValue)
        {
            this.oldSelectedValue = this.selected;
            if (this.selected)
            {
                transform.position = this.selectedPosition;
            }
            else
            {
                transform.position = this.unSelectedPosition;
            }
        }
    }

}
