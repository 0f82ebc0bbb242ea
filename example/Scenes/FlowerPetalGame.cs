/*
 * Builds FlowerPetalGame with a flower prefab of six petals spaced evenly around its centre. It
 * adds a kinematic bag with a trigger mouth, and bag-hit and end-game effect prefabs.
 */
using UnityEngine;
using static Kit;

static partial class Scenes {

	public static void FlowerPetalGame(){
		Cam();
		global::FlowerPetalGame game = Add<global::FlowerPetalGame>(Obj("FlowerPetalGame"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.badFX = Clip("badFX");
		game.petalRotationDuration = 1.5f;
		game.lifeHUD = HudWithLives(3);

		GameObject flower = Prefab("flower");
		Sprite(flower);
		PetalControler petals = Add<PetalControler>(flower);
		petals.shakeAmmount = 20;
		petals.shotVelocity = 8;
		for(int i = 0; i < 6; i++){
			// Petal i points at 60i + 30 degrees (30, 90 and so on to 330) and sits one unit out.
			// i = 1 lands at (0, 1).
			Vector2 dir = Quaternion.Euler(0, 0, 60 * i + 30) * Vector3.right;
			GameObject petal = Obj("petal" + (i + 1), flower.transform, dir.x, dir.y);
			// Each petal is turned to face outward, so its aim child, 1 unit along local x, lies
			// further out on the same line.
			petal.transform.eulerAngles = new Vector3(0, 0, 60 * i + 30);
			Sprite(petal, 1);
			Box(petal, 0.6f, 0.6f, true);
			// The Rigidbody2D gravity is set to zero.
			Add<Rigidbody2D>(petal).gravityScale = 0;
			Obj("aim", petal.transform, 1, 0);
		}
		game.petalPrefab = petals;

		GameObject bag = Obj("bag");
		game.bagControler = Add<BagControler>(bag);
		Add<Rigidbody2D>(bag).isKinematic = true;
		// The mouth trigger sits 3.2 units right of the bag origin.
		GameObject mouth = Obj("mouth", bag.transform, 3.2f, 0);
		Sprite(mouth, 2);
		Box(mouth, 1.4f, 1.4f, true);

		game.bagHitEffectPrefab = CleanerPrefab("bagHitEffect", 0.5f).gameObject;
		game.endGameEffect = CleanerPrefab("endGameEffect", 1);
	}
}
