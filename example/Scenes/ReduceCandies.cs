/*
 * Builds the candy scene: a controller with sounds and a grid, a bag with a top point, two levels
 * each holding a bag meter and a candy prefab of its own kind, and two effects.
 */
using UnityEngine;
using static Kit;

static partial class Scenes {

	public static void ReduceCandies(){
		Cam();
		global::ReduceCandies game = Add<global::ReduceCandies>(Obj("ReduceCandies"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.popFX = Clip("popFX");
		game.grid = Grid("grid", null, 5, 7, 1.1f, -3, -0.5f, false);

		GameObject bag = Obj("bag", null, 5.5f, -1);
		Sprite(bag);
		game.Level1BagTop = Obj("bagTop", bag.transform, 0, 2.5f).transform;
		string[] kinds = { "candy", "sweet" };
		game.levels = new GameObject[2];
		game.bagMeters = new GameObject[2];
		game.candyPrefabs = new GameObject[2];
		for(int l = 0; l < 2; l++){
			game.levels[l] = Obj("level" + l, bag.transform);
			// Only level0 starts active; the level objects are named level0 and level1, matching
			// their indexes in the arrays.
			game.levels[l].SetActive(l == 0);
			game.bagMeters[l] = Obj("bagMeter", game.levels[l].transform, 0, -1.5f);
			game.bagMeters[l].transform.localScale = new Vector3(1, 0.9f, 1);
			Sprite(game.bagMeters[l], 1);
			GameObject candy = Prefab(kinds[l]);
			Box(candy);
			Looks(candy, kinds[l], 5, 2);
			Add<CandyController>(candy);
			game.candyPrefabs[l] = candy;
		}
		game.candyEffectPrefab = CleanerPrefab("candyEffect", 0.3f);
		game.goodEffectPrefab = CleanerPrefab("goodEffect", 1);
	}
}
