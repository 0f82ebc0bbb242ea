/*
 * Builds FeedPandas with a bamboo spawn point and bamboo prefab, and three pandas each with a life
 * bar above it. A row of five collected-bamboo slots completes the scene. Each bar's
 * LifeBarController receives the game and an Animator that is added to its panda.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using static Kit;

static partial class Scenes {

	public static void FeedPandas(){
		Cam();
		global::FeedPandas game = Add<global::FeedPandas>(Obj("FeedPandas"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.clickFX = Clip("clickFX");
		game.badFX = Clip("badFX");
		game.lifeHUD = HudWithLives(3);

		game.bambooSpawnPoint = Obj("bambooSpawnPoint", null, -8, 2).transform;
		GameObject bamboo = Prefab("bamboo");
		Sprite(bamboo, 2);
		Box(bamboo, 1.5f, 1.5f);
		game.bambooPrefab = bamboo;

		game.pandas = new GameObject[3];
		game.lifeBars = new Transform[3];
		for(int i = 0; i < 3; i++){
			// Pandas stand at x -5, 0 and 5 on y -2.5. Their bars share those x values at y -0.6.
			GameObject panda = Obj("panda", null, -5 + 5 * i, -2.5f);
			Sprite(panda);
			Box(panda, 2, 2.5f);
			game.pandas[i] = panda;
			GameObject bar = Obj("lifeBar", null, -5 + 5 * i, -0.6f);
			Sprite(bar);
			LifeBarController controller = Add<LifeBarController>(bar);
			// The Animator goes on the panda, not on the bar that holds the controller.
			controller.thisPandaAnimator = Add<Animator>(panda);
			controller.mainScript = game;
			game.lifeBars[i] = bar.transform;
		}

		game.collectedBamboos = new ObjectSequence[5];
		for(int i = 0; i < 5; i++){
			// Slots run from x 3.5 to 7.5 along y 4.2. Each holds an empty child first and a
			// bamboo sprite second, in that sequence order.
			GameObject slot = Obj("slot", null, 3.5f + i, 4.2f);
			Obj("empty", slot.transform);
			Sprite(Obj("bamboo", slot.transform), 1);
			game.collectedBamboos[i] = Add<ObjectSequence>(slot);
		}
	}
}
