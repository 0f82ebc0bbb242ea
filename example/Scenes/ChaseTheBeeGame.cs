/*
 * Builds ChaseTheBeeGame. It places a horik with a hidden closed-eyes head, a HorikTarget point,
 * and two eyes with pupils wired into a Looker. It adds a beeEffect object with
 * BeeEffectMouseFollower, four spawn points near the corners, and a bee prefab whose box collider
 * is handed to its controller.
 */
using UnityEngine;
using static Kit;

static partial class Scenes {

	public static void ChaseTheBeeGame(){
		Cam();
		global::ChaseTheBeeGame game = Add<global::ChaseTheBeeGame>(Obj("ChaseTheBeeGame"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.badFX = Clip("badFX");
		game.buzzFX = Clip("buzzFX");
		game.lifeHUD = HudWithLives(3);
		game.minDelay = 1;
		game.maxDelay = 3;
		game.beeToleranceDistance = 2.5f;
		game.gameLengthInSeconds = 20;
		game.badEffectPrefab = CleanerPrefab("badEffect", 0.5f);

		GameObject horik = Obj("horik", null, 0, -1);
		Sprite(horik);
		BeeGameHorikControler controler = Add<BeeGameHorikControler>(horik);
		controler.eyesCloseddHead = Obj("eyesClosedHead", horik.transform);
		// The closed-eyes head draws at order 2, above the horik body at 0. It is hidden right
		// after.
		Sprite(controler.eyesCloseddHead, 2);
		controler.eyesCloseddHead.SetActive(false);
		game.horik = controler;
		game.horikTarget = Obj("HorikTarget", horik.transform, 0, 0.5f).transform;
		Looker looker = Add<Looker>(horik);
		looker.eyes = new Transform[2];
		for(int i = 0; i < 2; i++){
			// The eyes sit at x -0.4 and 0.4, 0.8 above horik, each with a pupil 0.1 to the right.
			GameObject eye = Obj("eye", horik.transform, -0.4f + 0.8f * i, 0.8f);
			Sprite(eye, 1);
			Sprite(Obj("pupil", eye.transform, 0.1f, 0), 2);
			looker.eyes[i] = eye.transform;
		}
		Add<BeeEffectMouseFollower>(Obj("beeEffect"));

		game.spawnPoints = new Transform[4];
		for(int i = 0; i < 4; i++)
			game.spawnPoints[i] = Obj("spawnPoint", null, i < 2 ? -8.5f : 8.5f, i % 2 == 0 ? 3 : -3).transform;

		GameObject bee = Prefab("bee");
		Sprite(bee, 3);
		BeeControler beeControler = Add<BeeControler>(bee);
		beeControler.colliderObject = Box(bee, 1.2f, 1.2f);
		beeControler.chaseAwayTime = 0.3f;
		game.beePrefab = beeControler;
	}
}
