/*
 * Lets an animation call dispatchAnimDoneEvent, raising AnimDone with this object when a handler
 * is attached.
 */
using UnityEngine;

public class ExplosionEvent : MonoBehaviour
{
    public delegate void GameObjectDelegate(GameObject target);

    public event GameObjectDelegate AnimDone;

    public void dispatchAnimDoneEvent()
    {
        if(AnimDone != null)
        {
            AnimDone(this.gameObject);
        }
    }
}
