/*
 * Moves the salad game's highlight circle onto this item when it is hovered.
 */
using UnityEngine;

public class ItemController : MonoBehaviour {

    public PrepareSalad mainScript;

    void OnMouseEnter() {
        mainScript.MouseOnItem(gameObject.transform.position);
    }

}
