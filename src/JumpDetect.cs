/*
 * Collisions with any object not named "horik" tell the runner it has landed.
 */
using UnityEngine;

public class JumpDetect : MonoBehaviour
{
   public JepuRuning reference;
    void OnCollisionEnter2D(Collision2D other) {
        if(!other.gameObject.name.Contains("horik"))
        {
          reference.backToWalk();
        }
     }
}
