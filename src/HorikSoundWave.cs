/*
 * Fades a row of wave sprites by their distance from the object named horik. A wave reaches its
 * full starting alpha at 2.05 units or more and is hidden when it lies left of horik. Awake
 * records each sprite's starting alpha and applies the first fade, Update repeats it every frame,
 * and a touch on the first wave makes an InvisibleObstacle visible again only while that wave is
 * visible enough.
 */
using EduUtils.Events;
using UnityEngine;

public class HorikSoundWave : MonoBehaviour
{
	public SpriteRenderer[] waves;
	public float distanceFromChar = 2.05f;
	public float alphaTolerance = 0.5f;

	private float[] originalAlpha;
	private Transform horik;

	private void Awake()
	{
		horik = GameObject.Find("horik").transform;
		originalAlpha = new float[waves.Length];
		for (int ii = 0; ii < originalAlpha.Length; ii++)
		{
			originalAlpha[ii] = waves[ii].color.a;
		}

		waves[0].gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += HorikSoundWave_TriggerEntered;

		for (int ii = 0; ii < waves.Length; ii++)
		{
			// Example: a wave 1.025 units to the right of horik gives percent 50, so its alpha
			// becomes half the recorded one.
			float percent = Vector3.Distance(horik.position, waves[ii].transform.position) * 100f / 2.05f;

			if (waves[ii].transform.position.x < horik.position.x)
			{
				percent = 0f;
			}
			if (percent < 0)
			{
				percent *= -1;
			}
			if (percent > 100)
			{
				percent = 100f;
			}

			float alpha = percent * originalAlpha[ii] / 100f;
			Color color = waves[ii].color;
			color.a = alpha;
			waves[ii].color = color;
		}
	}

	private void HorikSoundWave_TriggerEntered(ColliderEventSystem trigger, Collider2D other)
	{
		// Below alphaTolerance the first wave counts as too faint to reveal anything. The touched
		// collider must carry an InvisibleObstacle.
		if (waves[0].color.a < alphaTolerance) { return; }
		other.gameObject.GetComponent<InvisibleObstacle>().resetAlpha();
	}

	// Update is called once per frame
	void Update()
	{
		// Same fade as in Awake, recomputed each frame from the alphas recorded there.
		for (int ii = 0; ii < waves.Length; ii++)
		{
			float percent = Vector3.Distance(horik.position, waves[ii].transform.position) * 100f / 2.05f;

			if (waves[ii].transform.position.x < horik.position.x)
			{
				percent = 0f;
			}
			if (percent < 0)
			{
				percent *= -1;
			}
			if (percent > 100)
			{
				percent = 100f;
			}

			float alpha = percent * originalAlpha[ii] / 100f;
			Color color = waves[ii].color;
			color.a = alpha;
			waves[ii].color = color;
		}
	}
}
