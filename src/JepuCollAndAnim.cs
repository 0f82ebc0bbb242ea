/*
 * When an object whose name contains "turture" or "Toon Fire" is entered by one named "horik", it
 * reports the ice hit or fire pickup to the runner script.
 */
using UnityEngine;

public class JepuCollAndAnim : MonoBehaviour
{
public JepuRuning mainReference;
    
    void OnTriggerEnter2D(Collider2D other) {

      if(gameObject.name.Contains("turture") && other.gameObject.name.Contains("horik"))
      {
          Debug.Log(gameObject.name);
          mainReference.hitIce(gameObject);
          // This is set after hitIce, so the runner halts in both outcomes; putQ clears it when a
          // fireball was spent.
          mainReference.stopped = true;
      }
      if(gameObject.name.Contains("Toon Fire") && other.gameObject.name.Contains("horik"))
      {
          Debug.Log(gameObject.name);
          mainReference.hitFire(gameObject);
          
      }
          
     }
   
}
