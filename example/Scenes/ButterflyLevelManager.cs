/*
 * Builds ButterflyLevelManager with two level children of the game object, both created inactive.
 * Level 1 holds four growth stages, each a selectable ObjectSequence of four pictures, and a
 * target box above each stage. Level 2 holds four paint boxes, three set sprites and four wings
 * whose sequences mix a blank with three colours. Each level points back to the game through
 * mainScript and is assigned to game.level1 or game.level2 at the end.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using static Kit;

static partial class Scenes {

	public static void ButterflyLevelManager(){
		Cam();
		global::ButterflyLevelManager game = Add<global::ButterflyLevelManager>(Obj("ButterflyLevelManager"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.badFX = Clip("badFX");
		game.clickFX = Clip("clickFX", 0.2f);
		game.fillFX = Clip("fillFX");
		game.finishFX = Clip("finishFX", 1.5f);
		game.lifeHUD = HudWithLives(3);

		GameObject level1 = Obj("level1", game.transform);
		// level1 is a child rather than a root, so Kit.Activate does not wake it.
		level1.SetActive(false);
		ButterFlyGameLevel1 one = Add<ButterFlyGameLevel1>(level1);
		one.mainScript = game;
		one.oneGoodEffectPrefab = CleanerPrefab("oneGoodEffect", 0.5f);
		one.allGoodEffectPrefab = CleanerPrefab("allGoodEffect", 1);
		string[] growth = { "egg", "caterpillar", "pupa", "butterfly" };
		one.stages = new ObjectSequence[4];
		one.stagesSelectable = new SelectableGameObject[4];
		one.targets = new GameObject[4];
		for(int i = 0; i < 4; i++){
			// Stages lie at x -6, -2, 2 and 6 on y -2.5. Target i sits straight above stage i at y
			// 2.
			GameObject stage = Obj("stage" + (i + 1), level1.transform, -6 + 4 * i, -2.5f);
			foreach(string picture in growth)
				Sprite(Obj(picture, stage.transform), 2);
			one.stages[i] = Add<ObjectSequence>(stage);
			one.stagesSelectable[i] = Add<SelectableGameObject>(stage);
			Box(stage, 1.5f, 1.5f);
			// Target i is named after growth[i], so the target above stage1 is target_egg.
			one.targets[i] = Obj("target_" + growth[i], level1.transform, -6 + 4 * i, 2);
			Box(one.targets[i], 1.5f, 1.5f);
		}

		GameObject level2 = Obj("level2", game.transform);
		level2.SetActive(false);
		ButterFlyGameLevel2 two = Add<ButterFlyGameLevel2>(level2);
		two.mainScript = game;
		string[] colours = { "red", "yellow", "blue", "green" };
		two.paints = new ButterflyPaintSelectable[4];
		for(int i = 0; i < 4; i++){
			// The paints lie at x -4.5, -1.5, 1.5 and 4.5 on y -3.5. The wings share these x
			// values at y 1.5.
			GameObject paint = Obj(colours[i], level2.transform, -4.5f + 3 * i, -3.5f);
			Sprite(paint);
			Box(paint, 1.5f, 1.5f);
			two.paints[i] = Add<ButterflyPaintSelectable>(paint);
			two.paints[i].selectionOffset = new Vector3(0, 0.5f, 0);
		}
		two.sets = new GameObject[3];
		for(int s = 0; s < 3; s++){
			two.sets[s] = Obj("set" + (s + 1), level2.transform, 0, 1.5f);
			Sprite(two.sets[s]);
		}
		two.clickableBlobs = new ObjectSequence[4];
		for(int k = 0; k < 4; k++){
			GameObject blob = Obj("wing" + (k + 1), level2.transform, -4.5f + 3 * k, 1.5f);
			GameObject blank = Obj("blank", blob.transform);
			Sprite(blank, 1);
			// Only the blank child carries a collider. The wing object itself has none.
			Box(blank, 1.5f, 1.5f);
			for(int s = 0; s < 3; s++)
				Sprite(Obj(colours[(s + k) % 4], blob.transform), 1);
			two.clickableBlobs[k] = Add<ObjectSequence>(blob);
		}

		game.level1 = one;
		game.level2 = two;
	}
}
