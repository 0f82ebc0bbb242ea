/*
 * Builds the BatDragonGame scene. It sets up a camera and a game object with clips, a three-life
 * HUD and a bad-effect prefab. It adds a horik character with ArrowKeyMover, a wave prefab of
 * three sprite parts, and a map holding six trigger obstacles. The map is tweened left and calls
 * game.endGameGood when the tween completes.
 */
using UnityEngine;
using DG.Tweening;
using EduUtils.Characters;
using static Kit;

static partial class Scenes {

	public static void BatDragonGame(){
		Cam();
		global::BatDragonGame game = Add<global::BatDragonGame>(Obj("BatDragonGame"));
		game.bg = Clip("bg", 20);
		game.waveFX = Clip("waveFX");
		game.badFX = Clip("badFX");
		game.lifeHUD = HudWithLives(3);
		game.badEffectPrefab = CleanerPrefab("badEffect", 0.5f);
		game.waveInternval = 1.2f;
		game.waveDuration = 1;

		GameObject horik = Obj("horik", null, -6, 0);
		Sprite(horik, 2);
		Box(horik);
		Add<Animator>(horik);
		Obj("headTarget", horik.transform, 0.4f, 0.3f);
		game.horik = Add<ArrowKeyMover>(horik);
		game.horik.speed = 6;
		// endPoint is a child of horik, 9 units to its right, so it moves with horik and starts at
		// world x 3.
		game.endPoint = Obj("endPoint", horik.transform, 9, 0).transform;

		GameObject wave = Prefab("wave");
		HorikSoundWave soundWave = Add<HorikSoundWave>(wave);
		soundWave.waves = new SpriteRenderer[3];
		for(int i = 0; i < 3; i++)
			soundWave.waves[i] = Sprite(Obj("wavePart", wave.transform, 1.5f + 0.4f * i, 0), 1);
		// Only the first wave part gets a trigger box.
		Box(soundWave.waves[0].gameObject, 0.4f, 1.5f, true);
		game.wavePrefab = wave;

		GameObject map = Obj("map");
		// Each entry puts an obstacle above (+2.25) or below (-2.25) the centre line. x = 6 + 7i
		// places them at 6, 13, up to 41 within the map.
		float[] obstacles = { 1, -1, -1, 1, -1, 1 };
		for(int i = 0; i < obstacles.Length; i++){
			GameObject obstacle = Obj("obstacle", map.transform, 6 + 7 * i, 2.25f * obstacles[i]);
			InvisibleObstacle invisible = Add<InvisibleObstacle>(obstacle);
			invisible.spriteRenderer = Sprite(obstacle, 1);
			Box(obstacle, 1, 5.5f, true);
		}
		// With a linear ease from x 0 to -50 over 16 s, the map moves 3.125 units per second. The
		// last obstacle at 41 reaches horik's start x of -6 after about 15 s.
		map.transform.DOMoveX(-50, 16).SetEase(Ease.Linear).SetId("MAP_ANIMATION").OnComplete(game.endGameGood);
	}
}
