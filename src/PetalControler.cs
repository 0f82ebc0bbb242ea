/*
 * Init gathers the direct children as petals, and must run before petale is indexed. shootPetal
 * shakes a petal for the given duration, launches it from its position toward its first child's
 * position at shotVelocity, and raises PetalShootDone half a second later.
 */
using EduUtils.Visual;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;

public class PetalControler : MonoBehaviour
{
    public List<GameObject> petale;
    public float shakeAmmount;
    public float shotVelocity;

    public event UnityAction<GameObject> PetalShootDone;

    public void Init()
    {
        petale = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            petale.Add(transform.GetChild(i).gameObject);
        }
    }


    public IEnumerator shootPetal(GameObject petal, float shakeDuration)
    {
        Debug.Log("Shooting:" + petal.name);
        petal.transform.DOShakeRotation(shakeDuration,new Vector3(0, 0, shakeAmmount), 10, 90).SetEase(Ease.Linear);
        yield return new WaitForSeconds(shakeDuration);
        Geom.launchObj(petal, petal.transform.position, petal.transform.GetChild(0).position, shotVelocity);
        yield return new WaitForSeconds(0.5f);
        PetalShootDone?.Invoke(petal);
    }


}
