/*
 * Per-item data: good flag, sprites, and reel-back speed divisor.
 */
using UnityEngine;

public class GoldMinerItem : MonoBehaviour {

    public bool good;
    public EduUtils.Visual.ObjectSequence sprites;
    public float speedModif = 2;
	
}
