/*
 * Builds CakeBuilder with reListen and reset buttons at the top right and two level children.
 * Level 1 has five circle sequences of five layers, five hidden cake-layer sprites, four cream
 * buttons and four hidden cream slots. Level 2 starts inactive. It has a cake with a trigger box,
 * four decoration buttons each paired with a decoration prefab, and an ok button plus a hidden
 * pressed copy.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using static Kit;

static partial class Scenes {

	public static void CakeBuilder(){
		Cam();
		global::CakeBuilder game = Add<global::CakeBuilder>(Obj("CakeBuilder"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.badFX = Clip("badFX");
		string[] creams = { "chocolate", "vanilla", "strawberry", "lemon" };
		// creams.Length + 3 gives seven one-second clips, named speech0 to speech6.
		game.speechFX = Clips("speech", creams.Length + 3, 1);
		game.lifeHUD = HudWithLives(3);
		game.circleDownEffectPrefab = CleanerPrefab("circleDownEffect", 0.5f);
		game.creamDownEffectPrefab = CleanerPrefab("creamDownEffect", 0.5f);
		game.goodEffectPrefab = CleanerPrefab("goodEffect", 1);
		game.reListen = Obj("reListen", null, 7.5f, 4.4f);
		Sprite(game.reListen);
		Box(game.reListen);
		game.reset = Obj("reset", null, 5.5f, 4.4f);
		Sprite(game.reset);
		Box(game.reset);

		// Both levels are children of the game. Only level2 is deactivated later, so level1 wakes
		// with the game.
		GameObject level1 = Obj("level1", game.transform), level2 = Obj("level2", game.transform);
		game.levels = new[] { level1, level2 };
		game.circles = new ObjectSequence[5];
		game.cakeCircles = new GameObject[5];
		for(int i = 0; i < 5; i++){
			// Circles lie at x -7.5, -5.5, -3.5, -1.5 and 0.5 along y -3.8.
			GameObject circle = Obj("circle" + (i + 1), level1.transform, -7.5f + 2 * i, -3.8f);
			for(int k = 0; k < 5; k++)
				Sprite(Obj("layer" + k, circle.transform), 1);
			Box(circle, 1.6f, 1);
			game.circles[i] = Add<ObjectSequence>(circle);
			// Cake layers stack downwards at x 3 with y = 1.1 - 0.9i, giving 1.1, 0.2, -0.7, -1.6
			// and -2.5.
			game.cakeCircles[i] = Obj("cakeLayer" + i, level1.transform, 3, 1.1f - 0.9f * i);
			Sprite(game.cakeCircles[i]);
			game.cakeCircles[i].SetActive(false);
		}
		game.creams = new GameObject[creams.Length];
		game.cakeCreams = new ObjectSequence[4];
		for(int i = 0; i < creams.Length; i++){
			// The cream buttons form a column at x 7.5 with y 2.5, 0.9, -0.7 and -2.3. Level 2's
			// decoration buttons reuse these spots.
			game.creams[i] = Obj(creams[i], level1.transform, 7.5f, 2.5f - 1.6f * i);
			Sprite(game.creams[i]);
			Box(game.creams[i], 1.2f, 1.2f);
		}
		for(int i = 0; i < 4; i++){
			// Each cream slot sits 0.45 below cake layer i, halfway to layer i+1. Slot 0 is at
			// 0.65, between 1.1 and 0.2.
			GameObject cream = Obj("cakeCream" + i, level1.transform, 3, 0.65f - 0.9f * i);
			foreach(string name in creams)
				Sprite(Obj(name + "Cream", cream.transform), 1);
			game.cakeCreams[i] = Add<ObjectSequence>(cream);
			cream.SetActive(false);
		}

		level2.SetActive(false);
		game.level2Cake = Obj("cake", level2.transform, 0, -0.5f);
		Sprite(game.level2Cake);
		Box(game.level2Cake, 4, 4, true);
		string[] decorations = { "cherry", "candle", "flower", "star" };
		game.decorations = new GameObject[4];
		game.decorationPrefabs = new GameObject[4];
		for(int i = 0; i < 4; i++){
			game.decorations[i] = Obj(decorations[i], level2.transform, 7.5f, 2.5f - 1.6f * i);
			Sprite(game.decorations[i]);
			Box(game.decorations[i], 1.2f, 1.2f);
			// Prefabs are named, for example, cherryDecoration and get a smaller 0.8 box.
			game.decorationPrefabs[i] = Prefab(decorations[i] + "Decoration");
			Sprite(game.decorationPrefabs[i], 2);
			Box(game.decorationPrefabs[i], 0.8f, 0.8f);
		}
		game.level2Button = Obj("ok", level2.transform, 7.5f, -4);
		Sprite(game.level2Button);
		Box(game.level2Button);
		// okPressed shares the ok button's position but has no collider and starts hidden.
		game.level2ClickedButton = Obj("okPressed", level2.transform, 7.5f, -4);
		Sprite(game.level2ClickedButton);
		game.level2ClickedButton.SetActive(false);
	}
}
