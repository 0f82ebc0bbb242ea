/*
 * Resets the object's world rotation to identity every frame, cancelling any rotation from its
 * parents.
 */
using UnityEngine;

public class SymbolController : MonoBehaviour
{
    private void Update()
    {
        if(transform.rotation != Quaternion.identity)
        {
            transform.rotation = Quaternion.identity;
        }
    }
}
