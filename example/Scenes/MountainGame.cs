/*
 * Builds the climbing scene: a controller tuned with rock and bird intervals and speeds, six
 * targets for the character, spawn and target points placed under the camera, and obstacle prefabs
 * made by Obstacle.
 */
using UnityEngine;
using static Kit;

static partial class Scenes {

	public static void MountainGame(){
		Camera cam = Cam();
		global::MountainGame game = Add<global::MountainGame>(Obj("MountainGame"));
		game.bgSound = Clip("bg", 20);
		game.slideFxSound = Clip("slideFX");
		game.badFxSound = Clip("badFX");
		game.rockFxSound = Clip("rockFX");
		game.wingsFxSound = Clip("wingsFX");
		game.lifeHUD = HudWithLives(3);
		game.followingCamera = cam.gameObject;
		game.rockInterval = 5;
		game.rockFlySpeed = 2;
		game.birdInterval = 10;
		game.birdFlySpeed = 2;
		game.hitEffectPrefab = CleanerPrefab("hitEffect", 0.5f);

		// The x values run -5, 5, 5, -5, -5, 5, while y rises overall from -3 to 2.
		Vector2[] targets = { new Vector2(-5, -3), new Vector2(5, -1), new Vector2(5, -1.5f), new Vector2(-5, 0.5f), new Vector2(-5, 0), new Vector2(5, 2) };
		game.targets = new Transform[targets.Length];
		for(int i = 0; i < targets.Length; i++)
			game.targets[i] = Obj("target", null, targets[i].x, targets[i].y).transform;
		game.character = Obj("character");
		Sprite(game.character, 2);
		Box(game.character, 1, 1.5f);

		game.spawnPoints = new Transform[3];
		game.targetPoints = new Transform[3];
		for(int i = 0; i < 3; i++){
			// Three rock lanes sit at camera-local x -2, 0 and 2, each spawning at y 7 with its
			// target straight below at y -7, all under the camera's transform.
			game.spawnPoints[i] = Obj("rockSpawn", cam.transform, -2 + 2 * i, 7).transform;
			game.targetPoints[i] = Obj("rockTarget", cam.transform, -2 + 2 * i, -7).transform;
		}
		// The two arrays line up by index: index 0 spawns at x 10 against a target at -10, and
		// index 1 is the reverse, both at y -2.5.
		game.birdSpawnPoints = new[] { Obj("birdSpawn", cam.transform, 10, -2.5f).transform, Obj("birdSpawn", cam.transform, -10, -2.5f).transform };
		game.birdTargetPoints = new[] { Obj("birdTarget", cam.transform, -10, -2.5f).transform, Obj("birdTarget", cam.transform, 10, -2.5f).transform };
		game.rockPrefabs = new[] { Obstacle("rock", 1, 1), Obstacle("bigRock", 1.5f, 1.5f) };
		game.birdPrefabs = new[] { Obstacle("bird", 1.5f, 1) };
	}

	static MountainObstacle Obstacle(string name, float w, float h){
		GameObject obstacle = Prefab(name);
		Sprite(obstacle, 3);
		Box(obstacle, w, h, true);
		return Add<MountainObstacle>(obstacle);
	}
}
