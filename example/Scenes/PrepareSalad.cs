/*
 * Builds the salad scene: a controller with sounds and effects, six item slots that each hold
 * every ingredient sprite, two circles and a bowl, and three hidden salads whose recipe rows the
 * controller keeps in parallel arrays.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using static Kit;

static partial class Scenes {

	public static void PrepareSalad(){
		Cam();
		global::PrepareSalad game = Add<global::PrepareSalad>(Obj("PrepareSalad"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.badFX = Clip("badFX");
		game.saladSounds = Clips("salad", 3, 1);
		game.toAsk = 3;
		game.lifeHUD = HudWithLives(3);
		game.goodClickEffectPrefab = CleanerPrefab("goodClickEffect", 0.3f);
		game.badClickEffectPrefab = CleanerPrefab("badClickEffect", 0.3f);
		game.goodEffectPrefab = CleanerPrefab("goodEffect", 1);

		string[] ingredients = { "tomato", "cucumber", "pepper", "onion", "lettuce", "carrot" };
		game.items = new ObjectSequence[6];
		// Slots are 2.5 apart, from x -6.25 to 6.25, each with its six children in ingredients
		// order and an ItemController pointing back at the controller.
		for(int i = 0; i < 6; i++){
			GameObject item = Obj("item" + (i + 1), null, -6.25f + 2.5f * i, -3.5f);
			foreach(string ingredient in ingredients)
				Sprite(Obj(ingredient, item.transform), 1);
			Box(item, 1.5f, 1.5f);
			Add<ItemController>(item).mainScript = game;
			game.items[i] = Add<ObjectSequence>(item);
		}
		game.itemCircle = Obj("itemCircle").transform;
		Sprite(game.itemCircle.gameObject);
		game.emptyItemCircle = Obj("emptyItemCircle").transform;
		Sprite(game.emptyItemCircle.gameObject);
		game.bowl = Obj("bowl", null, 4, 1).transform;
		Sprite(game.bowl.gameObject);

		// Each recipe lists indexes into ingredients, so the values must stay within 0..5: salad 1
		// is tomato, cucumber and onion, salad 2 lettuce, tomato and pepper, and salad 3 carrot,
		// cucumber and lettuce.
		int[][] recipes = { new[] { 0, 1, 3 }, new[] { 4, 0, 2 }, new[] { 5, 1, 4 } };
		GameObject salads = Obj("salads");
		game.salads = new GameObject[3];
		game.emptyItems = new MultiDimensionalGameObjectArray[3];
		game.saladinBowlItems = new MultiDimensionalGameObjectArray[3];
		for(int s = 0; s < 3; s++){
			GameObject salad = game.salads[s] = Obj("salad" + (s + 1), salads.transform);
			salad.SetActive(false);
			int n = recipes[s].Length;
			GameObject[] empty = new GameObject[n], inBowl = new GameObject[n];
			for(int k = 0; k < n; k++){
				string ingredient = ingredients[recipes[s][k]];
				// Index k matches in empty and inBowl; for salad 1 the empty markers are 0_tomato,
				// 1_cucumber and 3_onion at x -6, -4 and -2, and their bowl copies sit hidden at x
				// 3.5, 4 and 4.5.
				empty[k] = Obj(recipes[s][k] + "_" + ingredient, salad.transform, -6 + 2 * k, 2);
				Sprite(empty[k]);
				inBowl[k] = Obj(ingredient, salad.transform, 3.5f + 0.5f * k, 1.2f);
				Sprite(inBowl[k], 1);
				inBowl[k].SetActive(false);
			}
			game.emptyItems[s] = new MultiDimensionalGameObjectArray { elements = empty };
			game.saladinBowlItems[s] = new MultiDimensionalGameObjectArray { elements = inBowl };
		}
	}
}
