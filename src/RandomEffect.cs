/*
 * Keeps all listed particle systems stopped except one picked at random, and picks again each time
 * more than intervarlBetweenEffects seconds have passed.
 */
using UnityEngine;
using EduUtils.GameUtil;

public class RandomEffect : MonoBehaviour {

	public ParticleSystem [] effects;
	public float intervarlBetweenEffects = 1;
	float lastEffectTime;
	Randomizer effectRandom;

	void Awake() {
		foreach (ParticleSystem p in effects)
		{
			p.Stop();
		}

		effectRandom = new Randomizer(1,effects.Length);
		lastEffectTime = Time.time;
	}

	void Update () {
		if(lastEffectTime + intervarlBetweenEffects < Time.time){
			foreach (ParticleSystem p in effects)
			{
				p.Stop();
			}

			lastEffectTime = Time.time;

			// The Randomizer yields values from 1 to effects.Length, hence the subtraction.
			effects[effectRandom.getRandom(true)-1].Play();
		}
	}
}
