/*
 * Component that gives Crush the element it clones for each new candy.
 */
using UnityEngine;

public abstract class ICandyGenerator : MonoBehaviour {

    public abstract CrushCandyElement getElement();
}
